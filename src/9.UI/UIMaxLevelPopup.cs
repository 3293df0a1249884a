/*
 * Shows a popup when one of the user's heroes reaches its maximum level: a monster card, its stats
 * at the previous level beside its stats at max level, and an optional follow-up reward popup.
 * SetActive(true, ...) creates the prefab through Inst and stores the hero id, previous level,
 * first-time flag and reward amount. Start runs later and reads those fields to draw everything.
 * Closing through the confirm button or OnEscapeKey destroys the object, and OnDisable then clears
 * s_inst.
 */
using UnityEngine;
using System;


public class UIMaxLevelPopup : MonoBehaviour {

	private static UIMaxLevelPopup s_inst = null;

	#region - Property
	static UIMaxLevelPopup Inst
	{
		get
		{
			if(s_inst == null)
			{
				GameObject go = (GameObject)Instantiate(Resources.Load("UI/UIMaxLevelPopup", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				go.name = "UIMaxLevelPopup";
				CFunc.UIChildAttach(go);
				go.gameObject.transform.localPosition = new Vector3(0, 0, -10f);
				go.gameObject.transform.localScale = Vector3.one;
			}
			return s_inst;
		}
	}
	#endregion

	/// <summary>
	/// 확인 버튼
	/// </summary>
	public GameObject confirmBtn;

	void OnEnable()
	{
		s_inst = this;
	}
	void OnDisable()
	{
		s_inst = null;
	}

	/// <summary>
	/// SetActive writes this before Start reads it; it stays -1 until then.
	/// </summary>
	int iMobAccountID = -1;
	UserManager.HeroInfo hCurrentInfo;

	int iBeforeLevel = -1;
	/// <summary>
	/// A value of 1 makes OnEscapeKey also open the reward popup, passing GetOhoo as its amount.
	/// </summary>
	int IsFirst20LV;
	int GetOhoo;

	GameObject effect;

	// Use this for initialization
	void Start ()
	{
		// Returns without drawing anything if the hero or its monster data is missing.
		hCurrentInfo = SingletonMono<Managers>.I.UserInfo.GetHero(iMobAccountID);
		if(hCurrentInfo == null)	return;

		MobData.MobInfo? mInfo = MobData.I.GetMobInfo(hCurrentInfo.MobIndex);
		if(mInfo == null)	return;

		SingletonMono<Managers>.I.Sound.EffectSoundPlay(CM_SOUND.SFX_MaxLevel);

		Transform main = transform.FindChild("UICardItem").FindChild("main");

		Texture tex = (Texture) Resources.Load(CFunc.SetString("Image/Mon/Mon" + mInfo.Value.Icon), typeof(Texture));
		main.FindChild("Image").GetComponent<UITexture>().mainTexture = tex;	// mon icon
		main.FindChild("Property").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture(mInfo.Value.eProperty);	// type icon
		main.FindChild("Level").FindChild("Label").GetComponent<UILabel>().text = "LV." + hCurrentInfo.MobLevel.ToString();
		// Levels at or above EtcData.MonsterBasicMAXLevel are drawn in red.
		if (hCurrentInfo.MobLevel >= EtcData.MonsterBasicMAXLevel) {
			main.FindChild("Level").FindChild("Label").GetComponent<UILabel>().color = Color.red;
				}
		Transform stars = main.FindChild("Stars");
		// There are seven star slots, and the first Rating of them are shown. For example, Rating
		// 4 shows stars 0–3 and hides 4–6.
		for(int i = 0; i < 7; i++)
		{
			if(i < mInfo.Value.Rating)	stars.FindChild((i).ToString()).gameObject.SetActive(true);
			else						stars.FindChild((i).ToString()).gameObject.SetActive(false);
		}

		transform.FindChild("ConfirmBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_48");

		transform.FindChild("Name").GetComponent<UILabel>().text = LangData.Get("Text_Level") + hCurrentInfo.MobLevel.ToString() + " " + LangData.Get(mInfo.Value.Name);
		Transform bg3 = transform.FindChild("bg3");
		bg3.FindChild("abil").GetComponent<UILabel>().text = LangData.Get("Text_1030");

		Transform bef = bg3.FindChild("info0");
		Transform next = bg3.FindChild("info1");

		bef.FindChild("0").GetComponent<UILabel>().text = LangData.Get("Text_99");
		bef.FindChild("1").GetComponent<UILabel>().text = LangData.Get("Text_100");
		bef.FindChild("2").GetComponent<UILabel>().text = LangData.Get("Text_101");
		bef.FindChild("3").GetComponent<UILabel>().text = LangData.Get("Text_102");
		bef.FindChild("4").GetComponent<UILabel>().text = LangData.Get("Text_103");

		// The left column uses the stored previous level, and the right column uses the hero's
		// MaxLevel.
		MobData.MobInfo? mInfoBeforeLv = MobData.I.GetMobInfo(hCurrentInfo.MobIndex, iBeforeLevel);
		bef.FindChild("Label0").GetComponent<UILabel>().text = mInfoBeforeLv.Value.Hp.ToString();
		bef.FindChild("Label1").GetComponent<UILabel>().text = mInfoBeforeLv.Value.Attack.ToString();
		bef.FindChild("Label2").GetComponent<UILabel>().text = mInfoBeforeLv.Value.Defense.ToString();
		bef.FindChild("Label3").GetComponent<UILabel>().text = mInfoBeforeLv.Value.CriticalPercent.ToString() + "%";
		bef.FindChild("Label4").GetComponent<UILabel>().text = mInfoBeforeLv.Value.CriticalDamage.ToString() + "%";

	

		MobData.MobInfo? mInfoAfter = MobData.I.GetMobInfo(hCurrentInfo.MobIndex, hCurrentInfo.MaxLevel);
		next.FindChild("Label0").GetComponent<UILabel>().text = mInfoAfter.Value.Hp.ToString();
		next.FindChild("Label1").GetComponent<UILabel>().text = mInfoAfter.Value.Attack.ToString();
		next.FindChild("Label2").GetComponent<UILabel>().text = mInfoAfter.Value.Defense.ToString();
		next.FindChild("Label3").GetComponent<UILabel>().text = mInfoAfter.Value.CriticalPercent.ToString() + "%";
		next.FindChild("Label4").GetComponent<UILabel>().text = mInfoAfter.Value.CriticalDamage.ToString() + "%";

		effect = transform.FindChild("ui_newscap_ef").gameObject;

	}
	
	// Update is called once per frame
	void Update () {

		// The effect is hidden whenever UIAssignmentPopup is active and shown again once it
		// closes.
		if(effect != null)
			effect.SetActive(!UIAssignmentPopup.GetActive());
	}

	/// <summary>
	/// 버튼 클릭 리스너
	/// </summary>
	public void OnBtnClick()
	{
		if(UIButton.current.name.Equals("ConfirmBtn"))
		{

			OnEscapeKey();
		}
	}

	/// <summary>
	/// The confirm button calls this too. The reward popup opens before this popup destroys itself.
	/// </summary>
	public void OnEscapeKey()
	{
		if (IsFirst20LV == 1) { // 20level 클리어시 팝업

			MobData.MobInfo? mInfo = MobData.I.GetMobInfo(hCurrentInfo.MobIndex);
			if(mInfo == null)	return;
			UIGetOhooPopup.SetActive(true, LangData.Get("Text_889"), LangData.Get("Text_891"), mInfo.Value.Index, GetOhoo, LangData.Get("Text_892"), LangData.Get("Text_48"));
		}
		Destroy(gameObject);
	}

	public static bool GetActive() {
		if(s_inst == null)
			return false;
		return s_inst.gameObject.activeSelf;
	}
	
	public static UIMaxLevelPopup GetInst()
	{
		return s_inst;
	}
	/// <summary>
	/// 팝업 표시 여부 설정
	/// </summary>
	/// <param name="AccountID">몹 AccountID</param>
	/// <param name="iBeforeLevel">이전 레벨</param>
	public static void SetActive(bool bActive, int AccountID, int iBeforeLevel, int IsFirst20LV,int GetOhoo)
	{
		UIMaxLevelPopup inst = null;
		if(bActive)
		{
			inst = Inst;
			inst.iMobAccountID = AccountID;
			inst.iBeforeLevel = iBeforeLevel;
			inst.IsFirst20LV = IsFirst20LV;
			inst.GetOhoo = GetOhoo;
		}
		else
		{
			inst = s_inst;
			if(inst){
				if(inst.gameObject.activeSelf)
					inst.gameObject.SetActive(false);
				Destroy(inst.gameObject);	
			}
		}
	}
}
