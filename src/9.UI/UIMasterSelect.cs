/*
 * Shows the master-character selection screen. It builds one 3D model for each non-AI master under
 * the UI 3D point and lets the player switch between masters through the numbered Master buttons.
 * For the master in focus, it fills the active skill, passive buff, name and description panels.
 * The static SetActive/Inst pair creates the prefab on demand and destroys it, while OnEnable and
 * OnDisable keep the static instance current. masterIndexs, pMasters and button Master{i} share
 * one position i, and currentSelectIndex is the cursor into all three. Select and buy requests go
 * to the web layer, and BuyComplete redraws the bought slot afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIMasterSelect : MonoBehaviour {
	

	private const int MoveNext = 100;
	#region - Field
	/// <summary>
	/// Master 좌표
	/// </summary>
	Vector3 masterPos = new Vector3(-0.5f, 0f, -1f);

	/// <summary>
	/// 캐릭터 리스트
	/// </summary>
	List<GameObject> pMasters;

	/// <summary>
	/// The live screen. OnEnable sets it and OnDisable clears it, so it is null whenever no screen
	/// is enabled.
	/// </summary>
	private static UIMasterSelect s_inst = null;

	float tempMoveX;
	#endregion
	#region - Property
	/// <summary>
	/// Creates the prefab when no screen exists and attaches it under the UI root. For an active
	/// prefab, Instantiate runs OnEnable on the new object, which sets s_inst, so the getter then
	/// returns the new component instead of null.
	/// </summary>
	static UIMasterSelect Inst
	{
		get
		{
			if(s_inst == null)
			{
				GameObject go = (GameObject)Instantiate(Resources.Load("UI/UIMasterSelect", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				go.name = "UIMasterSelect";
				CFunc.UIChildAttach(go);
				go.gameObject.transform.localPosition = Vector3.zero;
				go.gameObject.transform.localScale = Vector3.one;
			}
			return s_inst;
		}
	}
	/// <summary>
	/// Unlike Inst, this never creates the screen and returns null when none is open.
	/// </summary>
	public static UIMasterSelect GetInst()
	{
		return s_inst;
	}
	#endregion

	void OnEnable()
	{
		s_inst = this;
	}
	/// <summary>
	/// Stops iTween animations and destroys every model in pMasters immediately. The models are
	/// parented to the transform from CFunc.GetUI3DPoint, not to this screen.
	/// </summary>
	void OnDisable()
	{
		StansAssets.Animation.iTween.Stop();
		if(pMasters.Count > 0)
		{
			for(int i = 0; i < pMasters.Count; i++)
			{
				DestroyImmediate(pMasters[i]);
			}
		}
		s_inst = null;
	}

	public static bool GetActive() {
		if(s_inst == null)
			return false;
		return s_inst.gameObject.activeSelf;
	}

	/// <summary>
	/// True only makes sure the screen exists through Inst. False closes any skill description
	/// popup, then deactivates the screen so OnDisable removes the models and clears s_inst before
	/// the object is destroyed.
	/// </summary>
	public static void SetActive(bool bActive)
	{
		UIMasterSelect inst = null;
		if(bActive)
		{
			inst = Inst;	
		}
		else
		{
			UIDescPopup.SetActive(false, null);
			inst = s_inst;
			if(inst){
				if(inst.gameObject.activeSelf)
					inst.gameObject.SetActive(false);
				Destroy(inst.gameObject);	
			}
		}
	}


	// Use this for initialization
	void Start ()
	{
		InitString();

		// The order matters. pMasters must exist before CreateMasters fills it. CreateMasters also
		// sets currentSelectIndex, which UpdateBottomButtons reads at the end of
		// RefreshMasterInfo.
		pMasters = new List<GameObject>();

		CreateMasters();

		// The screen opens on the master the user currently has selected.
		RefreshMasterInfo(SingletonMono<Managers>.I.UserInfo.SelectMasterIndex);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// 출력 문자열 초기화
	/// </summary>
	void InitString()
	{
		// Fixed captions come from LangData keys. Each child path must match the prefab hierarchy,
		// because FindChild returns null when a name is not found.
		transform.FindChild("DetailTop").FindChild("topname").GetComponent<UILabel>().text = LangData.Get("Text_1020");
		transform.FindChild("Passive").FindChild("Title").GetComponent<UILabel>().text = LangData.Get("Text_160");
		transform.FindChild("Desc").FindChild("Title").GetComponent<UILabel>().text = LangData.Get("Text_1027");
		transform.FindChild("Bottom").FindChild("SelectBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1028");
		transform.FindChild("Active").FindChild("Title").GetComponent<UILabel>().text = LangData.Get("Text_106");
		transform.FindChild("BuyBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1320");
	}
	/// <summary>
	/// Holds a slot position into masterIndexs, pMasters and the Master{n} buttons, not a master
	/// index. For example, with masterIndexs [101, 105, 110], picking Master2 sets this to 2 and
	/// the screen shows master 110.
	/// </summary>
	int currentSelectIndex = 0;
	/// <summary>
	/// 정보 갱신
	/// </summary>
	/// <param name="MasterIndex"></param>
	void RefreshMasterInfo(int MasterIndex)
	{
		UIDescPopup.SetActive(false, null);
		StopAllCoroutines();

		MasterData.MasterInfo mInfo = MasterData.I.GetMasterInfo(MasterIndex).Value;

		// A value of -1 means there is no first active skill. The else branch then hides the
		// slot's icon, level label and frame sprite and clears its name and text.
		if(mInfo.ActiveSkillIndex1 != -1)
		{
			UITexture texture = transform.FindChild("Active").FindChild("SkillBox1").FindChild("Texture").GetComponent<UITexture>();
			texture.gameObject.SetActive(true);
			transform.FindChild("Active").FindChild("SkillBox1").FindChild("Label").gameObject.SetActive(true);
			transform.FindChild("Active").FindChild("SkillSprite1").gameObject.SetActive(true);
			Texture tex = (Texture) Resources.Load("Image/MasterSkill/" + mInfo.ActiveSkillIcon1, typeof(Texture));
			texture.mainTexture = tex;
			SkillData.SkillInfo? sInfo1 = SkillData.I.GetSkill(mInfo.ActiveSkillIndex1);
			if(sInfo1 != null)
			{
				transform.FindChild("Active").FindChild("SkillName1").GetComponent<UILabel>().text = LangData.Get(sInfo1.Value.SkillName);
				transform.FindChild("Active").FindChild("SkillText1").GetComponent<UILabel>().text = LangData.Get(sInfo1.Value.SkillContent);
			}

			// Buff and debuff skills show no level. Other skills show the user's level capped by
			// EtcData.MAXMasterRefUserLevel; for example, a cap of 30 with user level 42 gives
			// "Lv.30".
			if(sInfo1.Value.attackType == EUtil.AttackType.BuffAttack 
			   || sInfo1.Value.attackType == EUtil.AttackType.DeBuffAttack)
			{
				transform.FindChild("Active").FindChild("SkillBox1").FindChild("Label").GetComponent<UILabel>().text = string.Empty;
			}
			else
			{
				transform.FindChild("Active").FindChild("SkillBox1").FindChild("Label").GetComponent<UILabel>().text 
					= string.Format("Lv.{0}", Mathf.Min(EtcData.MAXMasterRefUserLevel, SingletonMono<Managers>.I.UserInfo.UserLevel));
			}
		}
		else
		{
			transform.FindChild("Active").FindChild("SkillBox1").FindChild("Texture").gameObject.SetActive(false);
			transform.FindChild("Active").FindChild("SkillBox1").FindChild("Label").gameObject.SetActive(false);
			transform.FindChild("Active").FindChild("SkillSprite1").gameObject.SetActive(false);
			transform.FindChild("Active").FindChild("SkillName1").GetComponent<UILabel>().text = string.Empty;
			transform.FindChild("Active").FindChild("SkillText1").GetComponent<UILabel>().text = string.Empty;
		}

		// The second active skill slot follows the same rules as the first, using SkillBox2,
		// SkillSprite2, SkillName2 and SkillText2.
		if(mInfo.ActiveSkillIndex2 != -1)
		{
			UITexture texture = transform.FindChild("Active").FindChild("SkillBox2").FindChild("Texture").GetComponent<UITexture>();
			texture.gameObject.SetActive(true);
			transform.FindChild("Active").FindChild("SkillBox2").FindChild("Label").gameObject.SetActive(true);
			transform.FindChild("Active").FindChild("SkillSprite2").gameObject.SetActive(true);
			Texture tex = (Texture) Resources.Load("Image/MasterSkill/" + mInfo.ActiveSkillIcon2, typeof(Texture));
			texture.mainTexture = tex;
			SkillData.SkillInfo? sInfo2 = SkillData.I.GetSkill(mInfo.ActiveSkillIndex2);
			if(sInfo2 != null)
			{
				transform.FindChild("Active").FindChild("SkillName2").GetComponent<UILabel>().text = LangData.Get(sInfo2.Value.SkillName);
				transform.FindChild("Active").FindChild("SkillText2").GetComponent<UILabel>().text = LangData.Get(sInfo2.Value.SkillContent);
			}

			if(sInfo2.Value.attackType == EUtil.AttackType.BuffAttack 
			   || sInfo2.Value.attackType == EUtil.AttackType.DeBuffAttack)
			{
				transform.FindChild("Active").FindChild("SkillBox2").FindChild("Label").GetComponent<UILabel>().text = string.Empty;
			}
			else
			{
				transform.FindChild("Active").FindChild("SkillBox2").FindChild("Label").GetComponent<UILabel>().text 
					= string.Format("Lv.{0}", Mathf.Min(EtcData.MAXMasterRefUserLevel, SingletonMono<Managers>.I.UserInfo.UserLevel));
			}
		}
		else
		{
			transform.FindChild("Active").FindChild("SkillBox2").FindChild("Texture").gameObject.SetActive(false);
			transform.FindChild("Active").FindChild("SkillBox2").FindChild("Label").gameObject.SetActive(false);
			transform.FindChild("Active").FindChild("SkillSprite2").gameObject.SetActive(false);
			transform.FindChild("Active").FindChild("SkillName2").GetComponent<UILabel>().text = string.Empty;
			transform.FindChild("Active").FindChild("SkillText2").GetComponent<UILabel>().text = string.Empty;
		}

		UIPanel uip = transform.FindChild("Passive").FindChild("Panel").GetComponent<UIPanel>();
		// Four passive slots pair Skill{n} labels inside the panel with One{n} markers. A Buffs
		// entry of -1 hides the marker and clears the scrolling label.
		for(int i = 0; i < 4; i++)
		{
			ScrollLabel sLabel = uip.transform.FindChild(string.Format("Skill{0}", i+1)).GetComponent<ScrollLabel>();
			GameObject objOne = transform.FindChild("Passive").FindChild(string.Format("One{0}", i+1)).gameObject;
			if(mInfo.Buffs[i] != -1)
			{
				objOne.SetActive(true);
				BuffData.BuffInfo bInfo = BuffData.I.GetBuffInfo(mInfo.Buffs[i]).Value;
				string labelString = LangData.GetBuff(bInfo.Desc);
				sLabel.Set(labelString);
			}
			else
			{
				objOne.SetActive(false);
				sLabel.Set(string.Empty);
			}
		}
		transform.FindChild("Name").GetComponent<UILabel>().text = LangData.Get(mInfo.Name);
		transform.FindChild("Desc").FindChild("Desc").GetComponent<UILabel>().text = LangData.Get(mInfo.Desc);

		UpdateBottomButtons();
	}

	/// <summary>
	/// Ownership decides the buttons. An owned master shows Select. Any other master shows Buy with
	/// its price and currency icon, plus the DefaultMasterText line when its status is IsQuestHave.
	/// </summary>
	void UpdateBottomButtons()
	{
		int MasterIndex = masterIndexs[currentSelectIndex];
		MasterData.MasterInfo mInfo = MasterData.I.GetMasterInfo(MasterIndex).Value;
		bool bIsHave = SingletonMono<Managers>.I.UserInfo.MasterIndexs.Contains(MasterIndex);

		transform.FindChild("Bottom").FindChild("SelectBtn").gameObject.SetActive(bIsHave);
		transform.FindChild("BuyBtn").gameObject.SetActive(!bIsHave);
		transform.FindChild("DefaultMasterText").GetComponent<UILabel>().text = string.Empty;

		if(!bIsHave)
		{
			Transform trmBtn = transform.FindChild("BuyBtn");

			EUtil.MoneyType moneyType = (EUtil.MoneyType)mInfo.MoneyType;
			int iIndex = 0;
			// Maps the currency to an icon file name under Image/RewardIcon. Gold, Cash and any
			// currency not listed here all end up with 0.
			switch(moneyType)
			{
			case EUtil.MoneyType.DuelCoin:		iIndex = 106; break;
			case EUtil.MoneyType.FriendShipPoint:		iIndex = 103; break;
			case EUtil.MoneyType.Gold:			iIndex =  0; break;
			case EUtil.MoneyType.Ohoo:			iIndex =  1; break;
			case EUtil.MoneyType.RaidCoin:		iIndex = 108; break;
			case EUtil.MoneyType.Cash:			iIndex =  0; break;
			}

			transform.FindChild("DefaultMasterText").GetComponent<UILabel>().text = mInfo.Status == (int)MasterStatus.IsQuestHave ? LangData.Get("Text_1322") : string.Empty;

			Texture tex = (Texture) Resources.Load(string.Format("Image/RewardIcon/{0}", iIndex), typeof(Texture));
			trmBtn.FindChild("Texture").GetComponent<UITexture>().mainTexture = tex;
			trmBtn.FindChild("Count").GetComponent<UILabel>().text = mInfo.BuyPrice.ToString();
		}

	}

	/// <summary>
	/// 마스터 캐릭 생성
	/// </summary>
	void CreateMasters()
	{
		// Builds masterIndexs in the enumeration order of MasterInfos.Values, skipping AI masters.
		// It then creates one model per entry, so masterIndexs[i], pMasters[i] and button
		// Master{i} always describe the same master.
		Transform ui3dPoint = CFunc.GetUI3DPoint();
		ui3dPoint.transform.localPosition = new Vector3(-2.4f, 2.4f, -1f);

		masterIndexs = new List<int>();

		foreach(MasterData.MasterInfo mInfo in MasterData.I.MasterInfos.Values)
		{
			if(mInfo.MasterType == MasterData.MasterType.AI)
				continue;
			masterIndexs.Add(mInfo.MasterIndex);
		}

		for(int i = 0; i < masterIndexs.Count; i++)
		{
			//Get the next info
			MasterData.MasterInfo mInfo = MasterData.I.GetMasterInfo(masterIndexs[i]).Value;
			GameObject mon = (GameObject)Instantiate(Resources.Load(CFunc.SetString("Player/" + mInfo.Resources), typeof(GameObject)));
			Transform masterTrm = transform.FindChild("MasterSelect").FindChild(string.Format("Master{0}", i));
			UISprite backTex = masterTrm.FindChild("Back").GetComponent<UISprite>();

			mon.GetComponent<Player>().UIInit(mInfo.Resources, 0, mInfo.Texture, string.Empty);
			// Owned masters use their normal sprite. Unowned masters use the sprite name with a
			// "b" suffix, plus a NEW or EVENT badge when their status is New or Sale.
			if(SingletonMono<Managers>.I.UserInfo.MasterIndexs.Contains(masterIndexs[i]))
			{
				backTex.spriteName = mInfo.Texture;
			}
			else
			{
				backTex.spriteName = mInfo.Texture + "b";
				switch((MasterStatus)mInfo.Status)
				{
				case MasterStatus.New:	
					masterTrm.FindChild("Status").gameObject.SetActive(true);
					masterTrm.FindChild("Status").GetComponent<UISprite>().spriteName = "ico_new";
					masterTrm.FindChild("Status").FindChild("Label").GetComponent<UILabel>().text = "NEW";
					break;
				case MasterStatus.Sale:	
					masterTrm.FindChild("Status").gameObject.SetActive(true);
					masterTrm.FindChild("Status").GetComponent<UISprite>().spriteName = "ico_event";
					masterTrm.FindChild("Status").FindChild("Label").GetComponent<UILabel>().text = "EVENT";
					break;
				}
			}

			mon.transform.parent = ui3dPoint;
			mon.transform.rotation = Quaternion.Euler (new Vector3 (20f, 180f, 0f));

			// Only the user's selected master stays active, and its slot becomes
			// currentSelectIndex. If no entry matches, the cursor keeps its current value and
			// every model stays hidden.
			if( SingletonMono<Managers>.I.UserInfo.SelectMasterIndex == masterIndexs[i])
			{
				masterTrm.FindChild("Select").gameObject.SetActive(true);
				currentSelectIndex = i;
				mon.gameObject.SetActive(true);
			}
			else
			{
				masterTrm.FindChild("Select").gameObject.SetActive(false);
				mon.gameObject.SetActive(false);
			}

			mon.transform.localPosition = masterPos;
			mon.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);

			mon.GetComponent<CapsuleCollider>().radius = 1f;
			mon.GetComponent<CapsuleCollider>().height = 3f;
			pMasters.Add(mon);
		}

		//setting disabled for buttons
		for(int i = masterIndexs.Count; i <= 17; i++)
		{
			// Disables the leftover slot buttons up to Master17, so the layout has 18 slots
			// (0–17). For example, with 5 masters, Master5 through Master17 are disabled.
			transform.FindChild("MasterSelect").FindChild(string.Format("Master{0}", i)).GetComponent<UIButton>().isEnabled = false;
		}

		UpdateBottomButtons();
	}

	/// <summary>
	/// 버튼 클릭 리스트너
	/// </summary>
	public void OnBtnClick()
	{
		// One handler serves the select, buy and both skill buttons, telling them apart by the
		// clicked UIButton's name.
		if(UIButton.current.name.Equals("SelectBtn"))
		{
			if(UIDescPopup.GetActive())
				UIDescPopup.SetActive(false, null);

			int masterIndex = masterIndexs[currentSelectIndex];
			MasterData.MasterInfo? pInfo = MasterData.I.GetMasterInfo(masterIndex);
			MasterData.MasterInfo mInfo = pInfo.Value;
			// Re-initialises the focused model with 3 (CreateMasters uses 0) and resets its
			// transform before sending the choice to the server.
			pMasters[currentSelectIndex].GetComponent<Player>().UIInit(mInfo.Resources, 3, mInfo.Texture, string.Empty);
			pMasters[currentSelectIndex].transform.localPosition = masterPos;
			pMasters[currentSelectIndex].transform.localRotation = Quaternion.Euler (new Vector3 (20f, -180f, 0f));
			pMasters[currentSelectIndex].transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);

			SingletonMono<Managers>.I.Web.SendSelectMaster(masterIndex);
		}
		else if(UIButton.current.name.Equals("BuyBtn"))
		{
			if(UIDescPopup.GetActive())
				UIDescPopup.SetActive(false, null);
			int iId = masterIndexs[currentSelectIndex];
			MasterData.MasterInfo mInfo = MasterData.I.GetMasterInfo(iId).Value;
			// Gold and Ohoo are checked locally: too little of either offers to open the matching
			// shop tab instead of buying. Any other case asks for confirmation at the price, and a
			// yes sends the buy request.
			if(mInfo.MoneyType == (int)EUtil.MoneyType.Gold && SingletonMono<Managers>.I.UserInfo.Gold < mInfo.BuyPrice)
			{
				PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.None, LangData.Get("Text_419"), LangData.Get("Text_1173"), delegate(bool result) {
					if(result){
						CFunc.GetUICM().SelectShopTab = EUtil.ShopTab.Charge;
						CFunc.GetUICM().SetUICommand(UIManager.UICommand.Shop, EUtil.MainUIMode.TopMenu);	
					}});
			}
			else if(mInfo.MoneyType == (int)EUtil.MoneyType.Ohoo && SingletonMono<Managers>.I.UserInfo.Ohoo < mInfo.BuyPrice)
			{
				PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.NoneGold, LangData.Get("Text_48"), LangData.Get("Text_474"), delegate(bool result) {
					if(result){
						CFunc.GetUICM().SelectShopTab = EUtil.ShopTab.Ohoo;
						CFunc.GetUICM().SetUICommand(UIManager.UICommand.Shop, EUtil.MainUIMode.TopMenu);	
					}});
			}
			else
			{
				PopupManager.P.ShowPopup((EUtil.MoneyType)mInfo.MoneyType, mInfo.BuyPrice, EUtil.PopupID.None, LangData.Get("Text_572"), LangData.Get("Text_1323"), delegate(bool result) {
					if(result){
						SingletonMono<Managers>.I.Web.SendBuyMaster(iId);
					}});
			}
		}
		else if(UIButton.current.name.Equals("SkillBox1"))
		{
			// Each skill box toggles the description popup, so a click while any popup is open
			// only closes it. Box 1 places the popup to the right and box 2 to the left.
			if(UIDescPopup.GetActive())
				UIDescPopup.SetActive(false, null);
			else
			{
				MasterData.MasterInfo mInfo = MasterData.I.GetMasterInfo(masterIndexs[currentSelectIndex]).Value;
				SkillData.SkillInfo? sInfo1 = SkillData.I.GetSkill(mInfo.ActiveSkillIndex1);
				if(sInfo1 != null)
				{
					SkillData.SkillInfo sInfo = sInfo1.Value;
					UIDescPopup.SetActive(true, UIButton.current.gameObject, LangData.Get(sInfo.SkillName), LangData.Get(sInfo.SkillContent), string.Empty, UIDescPopup.PosDir.Right);
				}
			}
		}
		else if(UIButton.current.name.Equals("SkillBox2"))
		{
			if(UIDescPopup.GetActive())
				UIDescPopup.SetActive(false, null);
			else
			{
				MasterData.MasterInfo mInfo = MasterData.I.GetMasterInfo(masterIndexs[currentSelectIndex]).Value;
				SkillData.SkillInfo? sInfo2 = SkillData.I.GetSkill(mInfo.ActiveSkillIndex2);
				if(sInfo2 != null)
				{
					SkillData.SkillInfo sInfo = sInfo2.Value;
					UIDescPopup.SetActive(true, UIButton.current.gameObject, LangData.Get(sInfo.SkillName), LangData.Get(sInfo.SkillContent), string.Empty, UIDescPopup.PosDir.Left);
				}
			}
		}
	}

	/// <summary>
	/// 마스터 캐릭 선택
	/// </summary>
	public void OnMasterSelect()
	{
		// Derives the slot from the button name; for example, "Master3" becomes 3. It hides the
		// old model and highlight, shows the new ones, then refreshes using masterIndexs at that
		// slot.
		string trmMaster = UIButton.current.name;
		trmMaster = trmMaster.Replace("Master", string.Empty);
		int index = int.Parse(trmMaster);

		pMasters[currentSelectIndex].gameObject.SetActive(false);

		Transform masterTrm = transform.FindChild("MasterSelect").FindChild(string.Format("Master{0}", currentSelectIndex));
		masterTrm.FindChild("Select").gameObject.SetActive(false);

		currentSelectIndex = index;
		masterTrm = transform.FindChild("MasterSelect").FindChild(string.Format("Master{0}", currentSelectIndex));
		masterTrm.FindChild("Select").gameObject.SetActive(true);
		


		pMasters[currentSelectIndex].gameObject.SetActive(true);
		pMasters[currentSelectIndex].GetComponent<Player>().SetAni("BattleStand");

		RefreshMasterInfo(masterIndexs[index]);
	}

	/// <summary>
	/// 캐릭 구입 완료
	/// </summary>
	public void BuyComplete()
	{
		// The callback ignores the popup result. Whenever it fires, the slot switches to the owned
		// look: normal sprite, no badge, and the model re-initialised with 3. UpdateBottomButtons
		// then shows Select instead of Buy only if UserInfo.MasterIndexs already contains the
		// master.
		PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.Shop, LangData.Get("Text_572"), LangData.Get("Text_744"), delegate(bool result) {
			MasterData.MasterInfo mInfo = MasterData.I.GetMasterInfo(masterIndexs[currentSelectIndex]).Value;
			pMasters[currentSelectIndex].GetComponent<Player>().UIInit(mInfo.Resources, 3, mInfo.Texture, string.Empty);
			pMasters[currentSelectIndex].transform.localPosition = masterPos;
			pMasters[currentSelectIndex].transform.localRotation = Quaternion.Euler (new Vector3 (20f, -180f, 0f));
			pMasters[currentSelectIndex].transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);

			Transform masterTrm = transform.FindChild("MasterSelect").FindChild(string.Format("Master{0}", currentSelectIndex));
			masterTrm.FindChild("Back").GetComponent<UISprite>().spriteName = mInfo.Texture;
			masterTrm.FindChild("Status").gameObject.SetActive(false);

			UpdateBottomButtons();
		});
	}

	/// <summary>
	/// Master indices of every non-AI master in slot order, filled in CreateMasters.
	/// </summary>
	List<int> masterIndexs;


	/// <summary>
	/// Compared against MasterInfo.Status. New and Sale choose the badge on unowned slots, and
	/// IsQuestHave adds the DefaultMasterText line on the buy side.
	/// </summary>
	public enum MasterStatus
	{
		None,
		New,
		Sale,
		IsQuestHave
	}
}
