/*
 * Hides effect in every frame where UIRewardPopup is active, and shows it otherwise.
 */
using UnityEngine;

public class UIResultPieceCardEffect : MonoBehaviour
{
	public GameObject effect;

	private void Start()
	{
	}

	private void Update()
	{
		if (UIRewardPopup.GetActive())
		{
			effect.SetActive(false);
		}
		else
		{
			effect.SetActive(true);
		}
	}
}
