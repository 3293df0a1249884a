using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
#if UNITY_ANDROID
using GooglePlayGames;
#endif

public class UIAssignmentPopup : MonoBehaviour
{
	private static UIAssignmentPopup s_inst = null;
	
	AchievementData.AchievementInfo data;

	private int count;
	private int assignmentIndex = -1;

	private static UIAssignmentPopup Inst
	{
		get
		{
			if (s_inst == null)
			{
				GameObject prefabs = (GameObject)Instantiate(Resources.Load("UI/UIAssignmentPopup", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				prefabs.name = "UIAssignmentPopup";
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
	
	public static void SetActive(bool bActive, int index = -1, int count = 1)
	{
		UIAssignmentPopup _inst = null;
		if (bActive)
		{
			_inst = Inst;
			_inst.assignmentIndex = index;
			_inst.count = count;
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
	
	public static UIAssignmentPopup GetInst() 
	{
		return s_inst;
	}
																
	void OnEnable()
	{
		s_inst = this;
	}
	
	void OnDisable()
	{ 
		s_inst = null;
	}
	
	// Use this for initialization
	void Start () 
	{
		SingletonMono<Managers>.I.Sound.EffectSoundPlay(CM_SOUND.SFX_MaxLevel);
		
		Transform t = transform.FindChild ("main");
		
		t.FindChild ("yes").FindChild ("Label").GetComponent <UILabel> ().text = LangData.Get ("Text_828");
		t.FindChild ("no").FindChild ("Label").GetComponent <UILabel> ().text = LangData.Get ("Text_490");
		t.FindChild ("Label1").GetComponent <UILabel> ().text = LangData.Get ("Text_829");

		if (count > 1) {
			t.FindChild ("Label2").GetComponent <UILabel> ().text = string.Format (LangData.Get("Text_859"), count-1);
		} else {
			t.FindChild ("Label2").GetComponent <UILabel> ().text = LangData.Get ("Text_827");
		}

		Transform t2 = t.FindChild ("UIAssignmentItem");
		data = AchievementData.I.GetAchievementInfo (assignmentIndex).Value;
		
		RewardData.RewardInfo rewardData = RewardData.I.GetRewardInfo(data.RewardIndex).Value;
		
		string cate = string.Empty;
		switch (data.Category) {
		case EUtil.AssignCategory.Day:
			cate = LangData.Get("Text_529");
			break;
		case EUtil.AssignCategory.Month:
			cate = LangData.Get("Text_531");
			break;
		case EUtil.AssignCategory.Week:
			cate = LangData.Get("Text_530");
			break;
		}
		
		t2.FindChild ("Text").GetComponent <UILabel> ().text = cate;
		t2.FindChild ("Title").GetComponent <UILabel> ().text = LangData.Get (data.Name);
		t2.FindChild ("Desc").GetComponent <UILabel> ().text = string.Format (LangData.Get(data.Desc), data.MaxCount);
		
		StartCoroutine (ShowPopup ());
	}
	
	IEnumerator ShowPopup()
	{
		Transform tMain = transform.FindChild ("main");
		tMain.gameObject.SetActive(false);
		
		GameObject popupEffect = (GameObject)Instantiate (Resources.Load("Effect/ui_popup", typeof(GameObject)));
		popupEffect.name = "ui_popup";
		popupEffect.transform.parent = this.transform;
		popupEffect.transform.localScale = Vector3.one;
		popupEffect.transform.localPosition = Vector3.zero;
		yield return new WaitForSeconds (0.25f);
		
		tMain.gameObject.SetActive(true);
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	public void OnBtnClick()
	{
		if (UIButton.current.name.Equals ("yes")) {
			SetActive (false, -1, 1);
			CFunc.GetUICM ().AssignCategory = data.Category;
			CFunc.GetUICM().SetUICommand(UIManager.UICommand.Assignment, EUtil.MainUIMode.TopMenu);
		} else if (UIButton.current.name.Equals ("no")) {
			SetActive (false, -1, 1);
		}
	}
}
