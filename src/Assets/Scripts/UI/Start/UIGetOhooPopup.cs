/*
 * Shows a single popup whose labels are filled in by SetActive. The popup is built on demand from
 * a Resources prefab and tracked through s_inst, which OnEnable sets and OnDisable clears. It is
 * removed by the decide button, by the escape handler, or by SetActive(false).
 */
using System;
using UnityEngine;

public class UIGetOhooPopup : MonoBehaviour
{
	private static UIGetOhooPopup s_inst;
	public GameObject gDecide;

	static private UIGetOhooPopup Inst
	{
		get
		{
			// Instantiate runs OnEnable on the new object when it is active, and OnEnable stores
			// it in s_inst; this is why the getter returns s_inst and not the local gPopup.
			if(s_inst == null)
			{
				GameObject gPopup = Instantiate(Resources.Load("UI/UIGetOhooPopup", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
				gPopup.name = "UIGetOhooPopup";

				CFunc.UIChildAttach(gPopup);
				gPopup.gameObject.transform.localPosition = new Vector3(0f, 0f, -200f);
				gPopup.gameObject.transform.localScale = Vector3.one;
			}

			return s_inst;
		}
	}

	void OnEnable()
	{ s_inst = this; }

	void OnDisable()
	{ s_inst = null; }

	// Use this for initialization
	void Start()
	{}

	// Update is called once per frame
	void Update()
	{}

	public void OnSubmit(string sz)
	{}

	public void OnBtnClick()
	{
		if(UIButton.current.name.Equals("decide"))
		{
			Destroy(this.gameObject);
		}
	}

	static public UIGetOhooPopup GetInst()
	{ return s_inst; }

	static public bool GetActive()
	{
		if(s_inst == null)
		{
			return false;
		}

		return s_inst.gameObject.activeSelf;
	}

	static public void SetActive(bool bActive, string szTitle, string szSubject, int MobIndex, int OhooCnt, string desc, string szDecide = "OK" )
	{
		UIGetOhooPopup inst = null;

		if( bActive )
		{
			inst = Inst;
			inst.gDecide.gameObject.transform.Find("Label").GetComponent<UILabel>().text = szDecide;
			inst.transform.FindChild("Label1").GetComponent<UILabel>().text = szTitle;
			inst.transform.FindChild("Label2").GetComponent<UILabel>().text = szSubject;
			// The count is joined to a localized word, so OhooCnt 5 gives the Text_1109 string
			// followed by " x 5".
			inst.transform.FindChild("Label3").GetComponent<UILabel>().text = LangData.Get("Text_1109") + " x " + OhooCnt;
			inst.transform.FindChild("Desc").GetComponent<UILabel>().text = desc;
		}
		else
		{
			inst = s_inst;
			if(inst)
			{
				// Deactivating first runs OnDisable, which clears s_inst at once instead of at the
				// end of the frame when Destroy takes effect.
				if( inst.gameObject.activeSelf )
					inst.gameObject.SetActive( false );

				Destroy( inst.gameObject );
			}
		}
	}

	public void OnEscapekey()
	{
		Destroy(this.gameObject);
	}
}
