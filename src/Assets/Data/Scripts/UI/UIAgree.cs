/*
 * Shows a terms-of-use and privacy-notice popup built from a prefab, filling two scrolling text
 * lists from bundled text resources. Static SetActive creates the popup on demand or destroys it,
 * while OnEnable and OnDisable keep the static instance pointing at the live object. When opened
 * with check boxes shown, the OK button stays disabled until both toggles are on, and accepting
 * saves options; otherwise OK or Escape just closes it.
 */
using UnityEngine;
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Collections;
using System.IO;

public class UIAgree : MonoBehaviour
{
	private UIToggle infoCheck = null;
	private UIToggle personCheck = null;
	private UIButton okBtn = null;
	private bool isCheckBoxShow = false;

	private static UIAgree s_inst = null;
	private static UIAgree Inst
	{
		get
		{
			if (s_inst == null)
			{
				// s_inst is not assigned here; the new object's OnEnable sets it during
				// Instantiate, which the return below relies on.
				GameObject prefabs = (GameObject)Instantiate(Resources.Load("UI/UIAgree", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				prefabs.name = "UIAgree";
				CFunc.UIChildAttach(prefabs);
				prefabs.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
				prefabs.gameObject.transform.localScale = Vector3.one;
			}
			return s_inst;
		}
	}

	public static bool GetActive()
	{
		if (s_inst == null) return false;
		return s_inst.gameObject.activeSelf;
	}

	public static void SetActive(bool bActive, bool isCheckBoxShow)
	{
		UIAgree _inst = null;
		if (bActive)
		{
			_inst = Inst;
			// Set right after creation and before Start runs on a later frame, so Start reads this
			// flag when laying out the check boxes.
			_inst.isCheckBoxShow = isCheckBoxShow;
		}
		else
		{
			_inst = s_inst;
			if(_inst) {
				if (_inst.gameObject.activeSelf) {
					_inst.gameObject.SetActive(false);
				}
				Destroy (_inst.gameObject);
			}
		}
	}

	public static UIAgree GetInst() {return s_inst;}

	void OnEnable()
	{
		s_inst = this;
	}

	void OnDisable()
	{
		s_inst = null;
	}

	void Start()
	{
		okBtn = transform.FindChild ("OkBtn").GetComponent<UIButton> ();
		okBtn.transform.FindChild("Label").GetComponent<UILabel> ().text = LangData.Get ("Text_48");
		// In check-box mode OK starts disabled, and OnBtnClick enables it only once both toggles
		// are on.
		okBtn.isEnabled = (!isCheckBoxShow);

		Transform tInfo = transform.FindChild("InfoAgree");
		tInfo.FindChild ("Title").GetComponent <UILabel> ().text = "개인정보(취급) 안내";
		infoCheck = tInfo.FindChild ("CheckBoxInfo").GetComponent<UIToggle> ();
		infoCheck.value = false;
		infoCheck.gameObject.SetActive (isCheckBoxShow);
		infoCheck.transform.FindChild ("Label").GetComponent<UILabel> ().text = "개인정보(취급)방침에 동의하십니까?";
		tInfo.FindChild ("Slider").FindChild ("Thumb").GetComponent<BoxCollider> ().size = new Vector3 (50, 50, 0);

		Transform tPerson = transform.FindChild("PersonAgree");
		tPerson.FindChild ("Title").GetComponent <UILabel> ().text = "이용약관 수집 안내";
		personCheck = tPerson.FindChild ("CheckBoxPerson").GetComponent<UIToggle> ();
		personCheck.value = false;
		personCheck.gameObject.SetActive (isCheckBoxShow);
		personCheck.transform.FindChild ("Label").GetComponent<UILabel> ().text = "이용약관에 동의하십니까?";
		tPerson.FindChild ("Slider").FindChild ("Thumb").GetComponent<BoxCollider> ().size = new Vector3 (50, 50, 0);

		UITextList info = tInfo.FindChild ("TextList").GetComponent <UITextList> ();
		TextAsset txt = Resources.Load("Data/TermsNConditions1_kr") as TextAsset;
		string text = System.Text.Encoding.UTF8.GetString(txt.bytes);
		// Splits only on CRLF pairs, and each resulting line becomes one list entry.
		string[] lines = Regex.Split (text, "\r\n");
		for (int i=0; i<lines.Length; i++) {
			info.Add(lines[i]);
		}

		UITextList person = tPerson.FindChild ("TextList").GetComponent <UITextList> ();
		txt = Resources.Load("Data/TermsNConditions2_kr") as TextAsset;
		text = System.Text.Encoding.UTF8.GetString(txt.bytes);
		lines = Regex.Split (text, "\r\n");
		for (int i=0; i<lines.Length; i++) {
			person.Add(lines[i]);
		}
	}
	
	void Update()
	{
	}

	IEnumerator DownloadTermsNConditions(UITextList textList, string FileName, bool force = true)
	{
		string urlpath = SingletonMono<Managers>.I.Loader.WebPath + FileName + ".txt";
		string filepath = NetUtil.s_localurl + FileName + ".txt";

		// With force false and a local copy already present, the cached file is shown without a
		// download.
		if (force || !File.Exists (filepath)) {
			WWW www = new WWW (urlpath);
			yield return www;
			
			if (www.error != null) {
				// A failed download adds nothing to the list and writes no file.
				yield break;
			}

			FileStream txt = new FileStream (filepath, FileMode.Create);
			txt.Write (www.bytes, 0, www.bytes.Length);
			txt.Close ();
		}

		string[] lines = File.ReadAllLines (filepath);
		for (int i = 0; i < lines.Length; i++)
			textList.Add(lines[i]);
	}

	public void OnBtnClick()
	{
		if (UIButton.current.name.Equals ("OkBtn")) {
			// Options are saved only when the user had to tick both boxes.
			if(isCheckBoxShow) CFunc.GetOption ().SaveEtc ();
			SetActive(false, false);
		} else if(UIButton.current.name.Equals("CheckBoxPerson") || UIButton.current.name.Equals("CheckBoxInfo")) {
			if(infoCheck.value && personCheck.value) {
				okBtn.isEnabled = true;
			} else {
				okBtn.isEnabled = false;
			}
		}
	}

	public bool OnEscapeKey()
	{
		// Returning false leaves the popup open, so Escape cannot skip the agreement while check
		// boxes are shown.
		if (isCheckBoxShow) return false;
		SetActive(false, false);
		return true;
	}
}
