using UnityEngine;

// 2D 이펙트 쓰기..
public class UIEffect : MonoBehaviour
{
	/// <summary>
	/// Both callbacks are empty, so this component does nothing at runtime.
	/// </summary>
	void Start ()
	{
	}

	void Update ()
	{
	}
}
