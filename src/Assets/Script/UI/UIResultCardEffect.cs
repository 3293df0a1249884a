/*
 * Shows a result card with a localized label and an effect prefab placed at the card's own origin.
 * cardInfo reveals the info child and starts a 2.4-second timer, after which the whole card
 * destroys itself. cardInfo needs Start to have run first, because Start is what finds info.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIResultCardEffect : MonoBehaviour
{
	private GameObject info;

	private void Start()
	{
		CFunc.UIChildAttach(base.gameObject);
		base.transform.localScale = Vector3.one;
		base.transform.localPosition = new Vector3(0f, 80f, -2f);
		info = base.transform.FindChild("info").gameObject;
		base.transform.FindChild("Label0").GetComponent<UILabel>().text = LangData.Get("Text_1127");
		GameObject gameObject = Resources.Load("Effect/ui_newscap_ef") as GameObject;
		GameObject gameObject2 = UnityEngine.Object.Instantiate(gameObject, Vector3.zero, Quaternion.identity) as GameObject;
		gameObject2.transform.parent = base.transform;
		gameObject2.transform.localPosition = Vector3.zero;
		gameObject2.transform.localScale = Vector3.one;
	}

	private void Update()
	{
	}

	public void cardInfo()
	{
		info.SetActive(true);
		// Each call starts its own timer, so calling this twice schedules two Destroy calls on the
		// same object.
		StartCoroutine(EndCheck());
	}

	private IEnumerator EndCheck()
	{
		yield return new WaitForSeconds(2.4f);
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
