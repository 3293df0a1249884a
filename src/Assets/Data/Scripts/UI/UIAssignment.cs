using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
#if UNITY_ANDROID
using GooglePlayGames;
#endif
using GooglePlayGames.BasicApi;

public class UIAssignment : MonoBehaviour
{
	private EUtil.AssignCategory category = EUtil.AssignCategory.Day;
	private UIButton dailyTab = null;
	private UIButton weekTab = null;
	private UIButton monthTab = null;
	private UIPanel scrollView = null;
	private UIGrid grid = null;

	private int allClearIndex = -1;

	private static UIAssignment s_inst = null;
	private static UIAssignment Inst
	{
		get
		{
			if (s_inst == null)
			{
				GameObject prefabs = (GameObject)Instantiate(Resources.Load("UI/UIAssignment", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				prefabs.name = "UIAssignment";
				CFunc.UIChildAttach(prefabs);
				prefabs.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
				prefabs.gameObject.transform.localScale = Vector3.one;
			}
			return s_inst;
		}
	}




	void OnEnable()
	{
		s_inst = this;
	}

	void OnDisable()
	{
		s_inst = null;
	}

	public static bool GetActive()
	{
		if (s_inst == null) return false;
		return s_inst.gameObject.activeSelf;
	}

	public static void SetActive(bool bActive, EUtil.AssignCategory category)
	{
		UIAssignment _inst = null;
		if (bActive)
		{
			_inst = Inst;
			_inst.category = category;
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

	public static UIAssignment GetInst() {return s_inst;}


	void Start()
	{
		InitString ();
		ChangeCategory (category);
	}
	
	void Update()
	{
	}
	
	private void InitString ()
	{
		dailyTab = transform.FindChild ("Top").FindChild ("TabDaily").GetComponent <UIButton> ();
		dailyTab.transform.FindChild ("Label").GetComponent <UILabel> ().text = LangData.Get ("Text_529");

		weekTab = transform.FindChild ("Top").FindChild ("TabWeek").GetComponent <UIButton> ();
		weekTab.transform.FindChild ("Label").GetComponent <UILabel> ().text = LangData.Get ("Text_530");

		monthTab = transform.FindChild ("Top").FindChild ("TabMonth").GetComponent <UIButton> ();
		monthTab.transform.FindChild ("Label").GetComponent <UILabel> ().text = LangData.Get ("Text_531");

		scrollView = transform.FindChild ("Top").FindChild ("ScrollView").GetComponent <UIPanel> ();
		grid = scrollView.transform.FindChild ("Grid").GetComponent <UIGrid> ();

		if(!Social.localUser.authenticated)
			transform.FindChild ("Bottom").gameObject.SetActive (false);
	}

	private void ChangeCategory(EUtil.AssignCategory ctg)
	{
		category = ctg;
		
		dailyTab.isEnabled = category != EUtil.AssignCategory.Day;
		weekTab.isEnabled = category != EUtil.AssignCategory.Week;
		monthTab.isEnabled = category != EUtil.AssignCategory.Month;
		
		RefreshCategory ();
	}

	public void RefreshCategory()
	{
		SetNewTab ();

		for (int i=grid.transform.childCount-1; i>=0; i--) {
			DestroyImmediate (grid.transform.GetChild (i).gameObject);
		}

		string cateStr = string.Empty;

		switch (category) {
		case EUtil.AssignCategory.Day:
			cateStr = LangData.Get ("Text_529");
			break;
		case EUtil.AssignCategory.Month:
			cateStr = LangData.Get ("Text_531");
			break;
		case EUtil.AssignCategory.Week:
			cateStr = LangData.Get ("Text_530");
			break;
		}

		List<AchievementData.AchievementInfo> datas = AchievementData.I.GetAchievementList (category);
		for (int i=0; i<datas.Count; i++) {
			AchievementData.AchievementInfo data = datas [i];

			if (data.Type == AchievementData.Type.ALLCLEAR) {
				Transform trans = transform.FindChild ("Top").FindChild ("AllClear");
				trans.transform.FindChild ("Title").GetComponent <UILabel> ().text = LangData.Get (data.Name);

				RewardData.RewardInfo rewardData = RewardData.I.GetRewardInfo (data.RewardIndex).Value;
				string rewardTexName = string.Format ("Image/RewardIcon/{0}", (int)rewardData.PrizeDatas [0].Type);
				Texture tex = Resources.Load (rewardTexName, typeof(Texture)) as Texture;
				trans.FindChild ("RewardTexture").GetComponent <UITexture> ().mainTexture = tex;
				trans.FindChild ("RewardText").GetComponent <UILabel> ().color = CFunc.GetRewardColorText (rewardData.PrizeDatas [0].Type);
				trans.FindChild ("RewardText").GetComponent <UILabel> ().text = CFunc.GetRewardText (rewardData.PrizeDatas [0].Type) + "[FFFFFF] X " + rewardData.PrizeDatas [0].Value.ToString ();
				trans.FindChild ("RewardCount").GetComponent <UILabel> ().text = string.Format ("({0} / {1})", data.Count, data.MaxCount);

				UIButton btn = trans.FindChild ("RewardClearAllBtn").GetComponent <UIButton> ();
				Transform cover = trans.FindChild ("Cover");

				if (data.IsReward) {
					allClearIndex = -1;
					btn.isEnabled = false;
					cover.gameObject.SetActive (true);
					cover.transform.FindChild ("Label").GetComponent <UILabel> ().text = LangData.Get ("Text_532");
					btn.transform.FindChild ("Label").GetComponent <UILabel> ().text = string.Empty;
				} else {
					cover.gameObject.SetActive (false);
					allClearIndex = data.Index;
					btn.isEnabled = data.Count == data.MaxCount;
					btn.transform.FindChild ("Label").GetComponent <UILabel> ().text = LangData.Get ("Text_67");
				}
			} else {
				RewardData.RewardInfo rewardData = RewardData.I.GetRewardInfo (data.RewardIndex).Value;

				GameObject prefabs = (GameObject)Instantiate (Resources.Load ("UI/UIAssignmentItem")) as GameObject;
				prefabs.name = data.Index.ToString();
				prefabs.transform.parent = grid.transform;
				prefabs.transform.localPosition = Vector3.zero;
				prefabs.transform.localScale = Vector3.one;

				prefabs.transform.FindChild ("Text").GetComponent <UILabel> ().text = cateStr;
				prefabs.transform.FindChild ("Title").GetComponent <UILabel> ().text = LangData.Get (data.Name);
				prefabs.transform.FindChild ("Desc").GetComponent <UILabel> ().text = string.Format (LangData.Get(data.Desc), data.MaxCount);

				string rewardTexName = string.Format ("Image/RewardIcon/{0}", (int)rewardData.PrizeDatas [0].Type);
				Texture tex = Resources.Load (rewardTexName, typeof(Texture)) as Texture;

				prefabs.transform.FindChild ("RewardTexture").GetComponent <UITexture> ().mainTexture = tex;
				prefabs.transform.FindChild ("RewardText").GetComponent <UILabel> ().text = rewardData.PrizeDatas [0].Value.ToString ();
				prefabs.transform.FindChild ("RewardText").GetComponent <UILabel> ().color = CFunc.GetRewardColorText (rewardData.PrizeDatas [0].Type);

				prefabs.transform.FindChild ("ProgressBar").GetComponent <UISlider> ().value = (float)data.Count / (float)data.MaxCount;
				prefabs.transform.FindChild ("ProgressBar").FindChild ("Label").GetComponent <UILabel> ().text = string.Format ("({0} / {1})", data.Count, data.MaxCount);

				UIButton btn = prefabs.transform.FindChild ("RewradBtn").GetComponent <UIButton> ();

				if (data.IsReward) {
					Transform t = prefabs.transform.FindChild ("Cover");
					t.gameObject.SetActive (true);
					t.FindChild ("Label").GetComponent <UILabel> ().text = LangData.Get ("Text_532");
					btn.isEnabled = false;
					btn.transform.FindChild ("Label").GetComponent <UILabel> ().text = string.Empty;
				} else {
					prefabs.transform.FindChild ("Cover").gameObject.SetActive (false);
					btn.isEnabled = data.Count == data.MaxCount;
					if (btn.isEnabled) {
						EventDelegate ed = new EventDelegate (this, "OnItemClick");
						btn.onClick.Add (ed);
					}
					btn.transform.FindChild ("Label").GetComponent <UILabel> ().text = LangData.Get ("Text_67");
				}
			}
		}

		grid.Reposition ();
		scrollView.GetComponent <UIScrollView> ().ResetPosition();

		scrollView.Refresh ();
	}

	public void OnBtnClick()
	{
		if(UIButton.current.gameObject.name.Equals("RewardClearAllBtn")) {
			if (allClearIndex == -1)
				return;

			switch(category) {
			case EUtil.AssignCategory.Day:
				SingletonMono<Managers>.I.Web.SendRewardAchievement (allClearIndex);
				break;
			case EUtil.AssignCategory.Month:
				SingletonMono<Managers>.I.Web.SendRewardAchievement (allClearIndex);
				break;
			case EUtil.AssignCategory.Week:
				SingletonMono<Managers>.I.Web.SendRewardAchievement (allClearIndex);
				break;
			}
		} else if (UIButton.current.gameObject.name.Equals ("TabDaily")) {
			ChangeCategory(EUtil.AssignCategory.Day);
		} else if (UIButton.current.gameObject.name.Equals ("TabWeek")) {
			ChangeCategory(EUtil.AssignCategory.Week);
		} else if (UIButton.current.gameObject.name.Equals ("TabMonth")) {
			ChangeCategory(EUtil.AssignCategory.Month);
		} else if (UIButton.current.gameObject.name.Equals ("GoogleMissionBtn")) {
			Social.ShowAchievementsUI();
		}
	}

	public void OnItemClick() {
		int index = int.Parse (UIButton.current.transform.parent.name);
		SingletonMono<Managers>.I.Web.SendRewardAchievement (index);
	}

	public void RefreshAssignItem(int index)
	{
		SetNewTab ();

		AchievementData.AchievementInfo data = AchievementData.I.GetAchievementInfo (index).Value;

		if (data.Type == AchievementData.Type.ALLCLEAR) {
			Transform trans = transform.FindChild ("Top").FindChild ("AllClear");
			UIButton btn = trans.FindChild ("RewardClearAllBtn").GetComponent <UIButton> ();
			Transform cover = trans.FindChild ("Cover");

			if (data.IsReward) {
				btn.isEnabled = false;
				cover.gameObject.SetActive (true);
				cover.transform.FindChild ("Label").GetComponent <UILabel> ().text = LangData.Get ("Text_532");
				btn.transform.FindChild ("Label").GetComponent <UILabel> ().text = string.Empty;
			} else {
				cover.gameObject.SetActive (false);
				btn.isEnabled = data.Count == data.MaxCount;
				btn.transform.FindChild ("Label").GetComponent <UILabel> ().text = LangData.Get ("Text_67");
			}
		} else {
			for (int i=grid.transform.childCount-1; i>=0; i--) {
				Transform t = grid.transform.GetChild (i);
				if (t.gameObject.name.Equals (index.ToString ())) {

					UIButton btn = t.FindChild ("RewradBtn").GetComponent <UIButton> ();
					
					if (data.IsReward) {
						Transform t1 = t.FindChild ("Cover");
						t1.gameObject.SetActive (true);
						t1.FindChild ("Label").GetComponent <UILabel> ().text = LangData.Get ("Text_532");
						btn.isEnabled = false;
						btn.transform.FindChild ("Label").GetComponent <UILabel> ().text = string.Empty;
					} else {
						t.FindChild ("Cover").gameObject.SetActive (false);
						btn.isEnabled = data.Count == data.MaxCount;
						if (btn.isEnabled) {
							EventDelegate ed = new EventDelegate (this, "OnItemClick");
							btn.onClick.Add (ed);
						}
						btn.transform.FindChild ("Label").GetComponent <UILabel> ().text = LangData.Get ("Text_67");
					}

					break;
				}
			}
		}
	}

	private void SetNewTab()
	{
		bool isNewDay = false;
		bool isNewWeek = false;
		bool isNewMonth = false;

		List<AchievementData.AchievementInfo> datas = AchievementData.I.GetAchievementList (EUtil.AssignCategory.Day);
		for (int i=0; i<datas.Count; i++) {
			if(datas[i].Count == datas[i].MaxCount) {
				if(!datas[i].IsReward) {
					isNewDay = true;
					break;
				}
			}
		}
		
		datas = AchievementData.I.GetAchievementList (EUtil.AssignCategory.Week);
		for (int i=0; i<datas.Count; i++) {
			if(datas[i].Count == datas[i].MaxCount) {
				if(!datas[i].IsReward) {
					isNewWeek = true;
					break;
				}
			}
		}
		
		datas = AchievementData.I.GetAchievementList (EUtil.AssignCategory.Month);
		for (int i=0; i<datas.Count; i++) {
			if(datas[i].Count == datas[i].MaxCount) {
				if(!datas[i].IsReward) {
					isNewMonth = true;
					break;
				}
			}
		}

		dailyTab.transform.FindChild ("New").gameObject.SetActive (isNewDay);
		weekTab.transform.FindChild ("New").gameObject.SetActive (isNewWeek);
		monthTab.transform.FindChild ("New").gameObject.SetActive (isNewMonth);
	}
}
