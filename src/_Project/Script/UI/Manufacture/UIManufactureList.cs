/*
 * A singleton production-list screen: a scrolling grid of cards built from TrainingProductionData,
 * plus a detail pane for the selected card. SetActive(true) creates the screen from a prefab and
 * stores the index to preselect; Start then fills the labels, builds the grid and calls SetData
 * with that index. Clicking a card turns the slot's name back into an index, stores it in the UI
 * manager and redraws the detail pane. The bottom buttons pass the selection to other screens
 * through the UI manager or confirmation popups. Closing destroys the object, and OnDisable clears
 * the static reference.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIManufactureList : MonoBehaviour {
	static UIManufactureList s_inst;
	/// <summary>
	/// Lazily creates the screen from its prefab. s_inst is never set here; it is expected to be
	/// assigned by OnEnable while Instantiate runs, so an inactive prefab would leave this
	/// returning null.
	/// </summary>
	static UIManufactureList Inst {
		get {
			if (s_inst == null) {
				GameObject g = GameObject.Instantiate(Resources.Load ("UI/UIManufactureList", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
				g.name = "UIManufactureList";
				CFunc.UIChildAttach(g);
				// Position and scale are reset after CFunc.UIChildAttach so the panel sits at the
				// parent's origin at unit scale.
				g.gameObject.transform.localPosition = new Vector3(0, 0, 0);
				g.gameObject.transform.localScale = Vector3.one;
			}
			return s_inst;
		}
	}

	////////////////////////////////////////
	/// MonoBehaviour overrides
	void OnEnable() {
		// Keeps the static reference in step with the active instance; Inst and GetActive rely on
		// it.
		s_inst = this;
	}
	void OnDisable() {
		// Hides any open description popup so it does not outlive the screen that opened it.
		UIDescPopup.SetActive(false, null, string.Empty, string.Empty, string.Empty);
		s_inst = null;
	}
	void OnDestroy() {
		UIDescPopup.SetActive(false, null, string.Empty, string.Empty, string.Empty);
	}

	// 다른 곳에서 인스턴스가 필요한 곳이 있으면 이 함수를 이용.
	public static UIManufactureList GetInst() {
		return s_inst;
	}
	/// <summary>
	/// Returns false when no instance exists, so callers need no null check.
	/// </summary>
	public static bool GetActive() {
		if (s_inst == null) return false;
		return s_inst.gameObject.activeSelf;
	}
	/// <summary>
	/// Opening stores SelectMIndex before Start runs, so Start's SetData call draws that entry.
	/// Closing deactivates the object first, which runs OnDisable at once (clearing s_inst and the
	/// popup). Destroy itself only completes later in the frame.
	/// </summary>
	public static void SetActive(bool bActive, int SelectMIndex) {
		UIManufactureList inst = null;
		if (bActive) {
			inst = Inst;
			// Setting this on an instance whose Start has already run does not redraw the pane;
			// only Start and OnCardClick call SetData.
			inst.SelectIndex = SelectMIndex;
		} else {
			inst = s_inst;
			if (inst) {
				if (inst.gameObject.activeSelf) {
					inst.gameObject.SetActive(false);
				}
				Destroy(inst.gameObject);
			}
		}
	}
	/// <summary>
	/// Index 0 is the first active skill's button and index 1 the second; SetData shows or hides
	/// each one's "icon" child.
	/// </summary>
	public UIButton[] activeSkills;
	public Transform tTop;
	public Transform tBottom;
	public Transform tInfo;
    public Transform tNotclick;

	/// <summary>
	/// Index into TrainingProductionInfos for the highlighted card; -1 means nothing is selected,
	/// and SetData then shows the tNotclick placeholder.
	/// </summary>
	public int SelectIndex = -1;
	public UIPanel CardPanel;
	/// <summary>
	/// Slot transforms filled by the grid callback in LoadCard. Each is renamed to its entry index
	/// so SetData can match the selection by name.
	/// </summary>
	List<Transform> Cards;
	


	/// <summary>
	/// Both bottom buttons start disabled. SetData enables them only when a valid entry is
	/// selected, and StartBtn additionally needs enough pieces.
	/// </summary>
	void Start() {
		if (Cards == null) {
			Cards = new List<Transform>();
		}

		Transform t;    
		t = tBottom.FindChild("StartBtn");
		t.GetComponent<UIButton>().isEnabled = false;
		t = tBottom.FindChild("goBtn");
		t.GetComponent<UIButton>().isEnabled = false;

		InitString();
		
		LoadCard();
		SetData(SelectIndex);
	}


	void InitString(){

		////////////////////////////////////////
		/// 상단
		Transform t = tTop.FindChild("name");
		t.GetComponent<UILabel>().text = LangData.Get("Text_796");




		////////////////////////////////////////
		/// 하단
		t = tBottom.FindChild("StartBtn").FindChild("Label");
		t.GetComponent<UILabel>().text = LangData.Get("Text_797");
		
		t = tBottom.FindChild("goBtn").FindChild("Label");
		t.GetComponent<UILabel>().text = LangData.Get("Text_798");



		t = tNotclick.FindChild("l0");
		t.GetComponent<UILabel>().text = LangData.Get("Text_799");



		////////////////////////////////////////
		/// 정보
		t = tTop.FindChild("SkillDesc").FindChild("PartyName");
		t.GetComponent<UILabel>().text = string.Empty;

		t = tTop.FindChild("LeaderSkillDesc").FindChild("PartyName");
		t.GetComponent<UILabel>().text = string.Empty;
	}

	/// <summary>
	/// Nine slots per grid row, named Slot0 to Slot8 in the row prefab.
	/// </summary>
	public void LoadCard() {
		int CardCnt = 9; //슬롯갯수가 10개여서


		// Clears the old slot references and list items so a rebuild does not keep slots from the
		// previous grid.
		Cards.Clear();
		UIScrollView2 list = CardPanel.GetComponent<UIScrollView2>();
		list.RemoveAll();

		GameObject slotItem = Resources.Load("UI/UIMCardListItem") as GameObject;
		// Row count is Count / 9 + 1. For example, 20 entries give 3 rows, and the third row fills
		// indices 18 and 19. An exact multiple such as 18 also gives 3 rows, with the last row
		// fully blank.
		int cardCount = TrainingProductionData.I.TrainingProductionInfos.Count / CardCnt + 1;



		// Called with a row item and its row index; each slot maps to entry index row * 9 + slot.
		list.Init(cardCount, delegate (UIListItem item, int index) {
			for (int a = 0; a < CardCnt; a++) {
				
				int tempCardIndex = (index * CardCnt + a);
				Transform slotTransform = item.Target.transform.FindChild(string.Format("Slot{0}", a));
				Transform InformationSloatTransform = slotTransform.GetChild(0);

				if (tempCardIndex < TrainingProductionData.I.TrainingProductionInfos.Count) {
					TrainingProductionData.TrainingProductionInfo tpInfo;
					// Looks entries up by their position index, so the keys are expected to run
					// from 0 to Count - 1.
					TrainingProductionData.I.TrainingProductionInfos.TryGetValue(tempCardIndex, out tpInfo);

					EventDelegate onChange = new EventDelegate();
					onChange.Set (this, "OnCardClick");
					InformationSloatTransform.GetComponent<UIButton> ().onClick.Clear ();
					// The old handler is cleared before adding the new one, so a reused row item
					// does not fire OnCardClick more than once.
					InformationSloatTransform.GetComponent<UIButton> ().onClick.Add (onChange);

					MobData.MobInfo tempMobinfo = MobData.I.GetMobInfo(tpInfo.MobIndex).Value;

					Transform tMain = InformationSloatTransform.transform.FindChild ("main");
					tMain.gameObject.SetActive (true);
					Texture szTexture = Resources.Load(CFunc.SetString("Image/Mon/Mon" + tempMobinfo.Icon), typeof(Texture)) as Texture;
					tMain.FindChild("Image").GetComponent<UITexture>().mainTexture = szTexture;
					tMain.FindChild ("Property").GetComponent<UISprite> ().spriteName = CFunc.GetUIMobPropertyTexture(tempMobinfo.eProperty);

					// Shows owned/required pieces, e.g. "3/10". The label turns green once the
					// owned count reaches the requirement.
					int bookHeroCnt = SingletonMono<Managers> .I.UserInfo.GetBookHeroPieceCnt(tempMobinfo.Index);
					tMain.FindChild ("Info1").FindChild ("Label").GetComponent<UILabel> ().text = bookHeroCnt.ToString () + "/" + tpInfo.RequirValues;
					if (bookHeroCnt >= tpInfo.RequirValues) {
						tMain.FindChild ("Info1").FindChild ("Label").GetComponent<UILabel> ().color = Color.green;
					} else {
						tMain.FindChild ("Info1").FindChild ("Label").GetComponent<UILabel> ().color = Color.white;
					}



					// Reapplies the highlight when a row is refilled, so the selected card stays
					// marked.
					if (SelectIndex == tempCardIndex) {
						InformationSloatTransform.FindChild ("Select0").gameObject.SetActive (true);
						InformationSloatTransform.FindChild ("Select1").gameObject.SetActive (true);
					} else {
						InformationSloatTransform.FindChild ("Select0").gameObject.SetActive (false);
						InformationSloatTransform.FindChild ("Select1").gameObject.SetActive (false);
					}

					Transform tRating = tMain.FindChild("Stars");
					// Seven star children named "0" to "6"; a Rating of 4 shows stars 0 to 3 and
					// hides 4 to 6.
					for (int i = 0; i < 7; i++) {
						if (i < tempMobinfo.Rating) {
							tRating.FindChild(i.ToString()).gameObject.SetActive(true);
						}
						else {
							tRating.FindChild(i.ToString()).gameObject.SetActive(false);
						}
					}



					// The name carries the entry index so OnCardClick can recover it with
					// int.Parse.
					InformationSloatTransform.name = tempCardIndex.ToString();
					Cards.Add (InformationSloatTransform);

				
				}
				else {
					//기존 출력시스템이 음수에 대한 처리가 없어서 그에 맞는 액션추가 
					InformationSloatTransform.name = (-9999).ToString();
					// Slots past the last entry get a sentinel name and their "main" content
					// hidden, so they show nothing.
					InformationSloatTransform.FindChild("main").gameObject.SetActive(false);

				}

			}

			return;
		}, slotItem);

		// Scrolls back to the start and refreshes the panel after the rows are rebuilt.
		list.ResetPosition();
		CardPanel.Refresh();
	}
	
	void Update() {
	
	}
	
	/// <summary>
	/// Draws the detail pane for one entry, or shows the placeholder with goBtn disabled when the
	/// index is -1.
	/// </summary>
	void SetData(int iIndex)	
	{
		if( iIndex == -1 )
		{
            tNotclick.gameObject.SetActive(true);
            tInfo.gameObject.SetActive(false);

            UIButton btnGo = tBottom.FindChild("goBtn").GetComponent<UIButton>();
            btnGo.isEnabled = false;
        }
        else
        {
            tNotclick.gameObject.SetActive(false);
            tInfo.gameObject.SetActive(true);
            TrainingProductionData.TrainingProductionInfo tpInfo;
			TrainingProductionData.I.TrainingProductionInfos.TryGetValue(iIndex, out tpInfo);

			UIButton btnStart = tBottom.FindChild("StartBtn").GetComponent<UIButton>();
			UIButton btnGo = tBottom.FindChild("goBtn").GetComponent<UIButton>();

            int cnt = SingletonMono<Managers>.I.UserInfo.GetBookHeroPieceCnt(tpInfo.MobIndex);
			// StartBtn is enabled only when the owned piece count reaches RequirValues; goBtn is
			// enabled for any selected entry.
			btnStart.isEnabled = (cnt >= tpInfo.RequirValues);
            btnGo.isEnabled = true;
            btnGo.transform.FindChild("Label").GetComponent<UILabel>().color = new Color(255.0f / 255.0f, 255.0f / 255.0f, 255.0f / 255.0f);



			MobData.MobInfo mobInfo = MobData.I.GetMobInfo(tpInfo.MobIndex).Value;


            Transform tMob = tInfo.FindChild("TopAttribute");
			tMob.FindChild("Sub").FindChild("Label").GetComponent<UILabel>().text = CFunc.GetUIMobSubText(mobInfo.eSubType);
			tMob.FindChild("Sub").FindChild("Sprite").GetComponent<UISprite>().spriteName = CFunc.GetUIMobSubTexture(mobInfo.eSubType);
			tMob.FindChild("Main").FindChild("Label").GetComponent<UILabel>().text = CFunc.GetUIMobMainText(mobInfo.eMainType);
			tMob.FindChild("Main").FindChild("Sprite").GetComponent<UISprite>().spriteName = CFunc.GetUIMobMainTexture(mobInfo.eMainType);
			tMob.FindChild("Attribute").FindChild("Label").GetComponent<UILabel>().text = CFunc.GetUIMobAttrText(mobInfo.eProperty);
			tMob.FindChild("Attribute").FindChild("Sprite").GetComponent<UISprite>().spriteName = CFunc.GetUIMobAttrTexture(mobInfo.eProperty);


			// The portrait is loaded by mob index. If no texture exists, the previous image stays
			// in place.
			Texture szTexture = Resources.Load("Image/Piece/mon_image_" + tpInfo.MobIndex, typeof(Texture)) as Texture;
			if (szTexture)
			{
				tInfo.FindChild("mark0").GetComponent<UITexture>().mainTexture = szTexture;
				tInfo.FindChild("mark0").GetComponent<UITexture>().MakePixelPerfect();
			}

			// Chooses the backdrop by element: Water back_1, Wind back_4, Earth back_3, Non
			// back_2. Fire and any other value use back_0.
			string texName = "back_0";
			if (mobInfo.eProperty == EUtil.MobProperty.Water)
				texName = "back_1";
			if (mobInfo.eProperty == EUtil.MobProperty.Fire)
				texName = "back_0";
			if (mobInfo.eProperty == EUtil.MobProperty.Wind)
				texName = "back_4";
			if (mobInfo.eProperty == EUtil.MobProperty.Earth)
				texName = "back_3";
			if (mobInfo.eProperty == EUtil.MobProperty.Non)
				texName = "back_2";
			szTexture = Resources.Load("Image/Piece/" + texName, typeof(Texture)) as Texture;
			if (szTexture)
			{
				tInfo.FindChild("mark1").GetComponent<UITexture>().mainTexture = szTexture;
				tInfo.FindChild("mark1").GetComponent<UITexture>().MakePixelPerfect();
			}
			
			// A first passive index of -1 means the mob has none, and the Text_801 label is shown
			// instead of a buff description.
			if(mobInfo.PassiveSkillIndexs[0] != -1)
			{
				BuffData.BuffInfo? buffInfo = BuffData.I.GetBuffInfo(mobInfo.PassiveSkillIndexs[0]);
				if(buffInfo != null)
				{
					BuffData.BuffInfo temBIf = buffInfo.Value;
					
					string str = LangData.Get("Text_800") + " " + LangData.GetBuff(temBIf.Desc);
					
					// The buff description goes into a ScrollLabel, which takes its text through
					// Set rather than a text property.
					tTop.FindChild("SkillDesc").FindChild("PartyName").GetComponent<ScrollLabel>().Set(str);
				}
				else
				{
					Debug.LogError("BuffIndex is Exist : index " + mobInfo.PassiveSkillIndexs[0]);
				}
			}
			else
			{
				tTop.FindChild("SkillDesc").FindChild("PartyName").GetComponent<ScrollLabel>().Set(LangData.Get("Text_801"));
			}

			//스킬아이콘

			Transform tSkill = tInfo.FindChild("Skills");
			tSkill.FindChild("ActiveTab").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_106");
			
			// The first skill slot is shown only if both SkillIndex0 and SkillIcon1 are
			// non-negative; otherwise its icon is hidden. A missing texture keeps the old one and
			// only logs a message.
			if(mobInfo.SkillIndex0 > -1 && mobInfo.SkillIcon1 > -1)
			{
				{
					Transform icon = activeSkills[0].gameObject.transform.FindChild("icon");
					icon.gameObject.SetActive (true);
					Texture skillTexture  = Resources.Load("Image/Skill/" + mobInfo.SkillIcon1, typeof(Texture)) as Texture;
					if (skillTexture != null) {
						icon.GetComponent<UITexture> ().mainTexture = skillTexture;
					} else {
						Debug.Log("Image/Skill/" + mobInfo.SkillIcon1.ToString () + " not exist");
					}
				}
			}
			else
			{
				Transform icon = activeSkills[0].gameObject.transform.FindChild("icon");
				icon.gameObject.SetActive (false);
			}

			
			// Same rule for the second slot, using SkillIndex1 and SkillIcon2.
			if(mobInfo.SkillIndex1 > -1 && mobInfo.SkillIcon2 > -1)
			{
				{
					Transform icon = activeSkills[1].gameObject.transform.FindChild("icon");
					icon.gameObject.SetActive (true);
					Texture skillTexture  = Resources.Load("Image/Skill/" + mobInfo.SkillIcon2, typeof(Texture)) as Texture;
					if (skillTexture != null) {
						icon.GetComponent<UITexture> ().mainTexture = skillTexture;
					} else {
						Debug.Log("Image/Skill/" + mobInfo.SkillIcon2.ToString () + " not exist");
					}
				}
			}
			else
			{
				Transform icon = activeSkills[1].gameObject.transform.FindChild("icon");
				icon.gameObject.SetActive (false);
			}

		
			
			// A missing leader buff shows the Text_118 fallback in place of a "Text_117 +
			// description" string.
			BuffData.BuffInfo? leadBuffInfo = BuffData.I.GetBuffInfo(mobInfo.LeaderSkillIndex);
			if(leadBuffInfo != null)
			{
				BuffData.BuffInfo temBIf = leadBuffInfo.Value;
				
				string str = LangData.GetBuff(temBIf.Desc);
				str = string.Format ("{0} {1}", LangData.Get ("Text_117"), str);
				
				tTop.FindChild("LeaderSkillDesc").FindChild("PartyName").GetComponent<ScrollLabel>().Set(str);
			}
			else
			{
				tTop.FindChild("LeaderSkillDesc").FindChild("PartyName").GetComponent<ScrollLabel>().Set(LangData.Get("Text_118"));
			}
			
			tInfo.FindChild("NameLabel").GetComponent<UILabel>().text = LangData.Get(mobInfo.Name);
			string starTex = CFunc.GetRatingTexture (mobInfo.Rating);
			tInfo.FindChild("star").GetComponent<UISprite>().spriteName = starTex;
			tInfo.FindChild("star").GetComponent<UISprite>().MakePixelPerfect();

			Texture pieceTexture = Resources.Load (CFunc.SetString ("Image/Piece/Piece_" + tpInfo.MobIndex), typeof(Texture)) as Texture;
			tInfo.FindChild ("Piece").GetComponent<UITexture> ().mainTexture = pieceTexture;
			// The requirement is looked up again by mob index, not by the selected position.
			// Nullable.Value throws if that lookup finds no entry.
			int requireCnt = TrainingProductionData.I.GetTrainingProductionInfo (tpInfo.MobIndex).Value.RequirValues;
			UserManager.HeroBookPiece tempHeroBookPiece = SingletonMono<Managers> .I.UserInfo.GetBookHeroPiece (tpInfo.MobIndex);
			int HasCnt = 0;
			// A missing piece record counts as zero owned, so the label reads e.g. "0/10".
			if (tempHeroBookPiece != null) {
				HasCnt = tempHeroBookPiece.Count;
			}
			if (HasCnt >= requireCnt) {
				tInfo.FindChild ("cnt").GetComponent<UILabel> ().color = Color.green;
			} else {
				tInfo.FindChild ("cnt").GetComponent<UILabel> ().color = Color.white;
			}
			tInfo.FindChild("cnt").GetComponent<UILabel>().text = HasCnt.ToString () + "/" + requireCnt.ToString ();

		
			
			//InfoSlot 변경.
			for(int i=0; i< Cards.Count; i++)
			{
				// Moves the highlight by comparing slot names to the index string; sentinel slots
				// named -9999 never match.
				if(Cards[i].gameObject.name.Equals(iIndex.ToString()))
				{
					Cards[i].FindChild("Select0").gameObject.SetActive(true);
					Cards[i].FindChild("Select1").gameObject.SetActive(true);
				}
				else
				{	
					Cards[i].FindChild("Select0").gameObject.SetActive(false);
					Cards[i].FindChild("Select1").gameObject.SetActive(false);
				}
			}
		}
    }
	/// <summary>
	/// Hides the popup, reads the index from the clicked slot's name and stores it as the UI
	/// manager's SelectMIndex before redrawing.
	/// </summary>
	void OnCardClick() {
		UIDescPopup.SetActive(false, null, string.Empty, string.Empty, string.Empty);
		
		SelectIndex = int.Parse (UIButton.current.name);

		CFunc.GetUICM ().SelectMIndex = SelectIndex;
		SetData(SelectIndex);
	}
	/// <summary>
	/// One handler for the skill0, skill1 and attackBtn buttons, chosen by the pressed button's
	/// name. Each looks up the selected entry's mob and shows that skill's name and description
	/// next to the button.
	/// </summary>
	public void OnBtnClick()
	{	
		UIDescPopup.SetActive(false, null, string.Empty, string.Empty, string.Empty);
		if(UIButton.current.name.Equals("skill0"))
		{
			if(UIDescPopup.GetActive())
			{
				UIDescPopup.SetActive(false, null, string.Empty, string.Empty, string.Empty);
			}
			else
			{
				TrainingProductionData.TrainingProductionInfo tpInfo;
				TrainingProductionData.I.TrainingProductionInfos.TryGetValue(SelectIndex, out tpInfo);
				
				MobData.MobInfo? mobInfo = MobData.I.GetMobInfo(tpInfo.MobIndex);
				if(mobInfo != null)
				{
					MobData.MobInfo temInfo = mobInfo.Value;
					
					// skill0 maps to the mob's SkillIndex0 and shows its MP cost.
					SkillData.SkillInfo? skillInfo = SkillData.I.GetSkill(temInfo.SkillIndex0);
					
					if(skillInfo != null)
					{
						SkillData.SkillInfo skill = skillInfo.Value;
						UIDescPopup.SetActive(true, UIButton.current.gameObject, 
						                      skill.GetName(1), skill.GetDesc(1), skill.GetMpConsume(),
						                      UIDescPopup.PosDir.Right);
					}
				}
			}
		}
		else if(UIButton.current.name.Equals("skill1"))
		{
			if(UIDescPopup.GetActive())
			{
				UIDescPopup.SetActive(false, null, string.Empty, string.Empty, string.Empty);
			}
			else
			{
				TrainingProductionData.TrainingProductionInfo tpInfo;
				TrainingProductionData.I.TrainingProductionInfos.TryGetValue(SelectIndex, out tpInfo);
				
				MobData.MobInfo? mobInfo = MobData.I.GetMobInfo(tpInfo.MobIndex);
				if(mobInfo != null)
				{
					MobData.MobInfo temInfo = mobInfo.Value;
					
					// skill1 maps to SkillIndex1, also with its MP cost.
					SkillData.SkillInfo? skillInfo = SkillData.I.GetSkill(temInfo.SkillIndex1);
					
					if(skillInfo != null)
					{
						SkillData.SkillInfo skill = skillInfo.Value;
						UIDescPopup.SetActive(true, UIButton.current.gameObject, 
						                      skill.GetName(1), skill.GetDesc(1), skill.GetMpConsume(),
						                      UIDescPopup.PosDir.Right);
					}
				}
			}
		}
		else if(UIButton.current.name.Equals("attackBtn"))
		{
			if(UIDescPopup.GetActive())
			{
				UIDescPopup.SetActive(false, null, string.Empty, string.Empty, string.Empty);
			}
			else
			{
				TrainingProductionData.TrainingProductionInfo tpInfo;
				TrainingProductionData.I.TrainingProductionInfos.TryGetValue(SelectIndex, out tpInfo);
				MobData.MobInfo? mobInfo = MobData.I.GetMobInfo(tpInfo.MobIndex);
				if(mobInfo != null)
				{
					MobData.MobInfo temInfo = mobInfo.Value;
					
					// The basic attack popup passes an empty string where the MP cost would go.
					SkillData.SkillInfo? skillInfo = SkillData.I.GetSkill(temInfo.AttackIndex);
					
					if(skillInfo != null)
					{
						SkillData.SkillInfo skill = skillInfo.Value;
						UIDescPopup.SetActive(true, UIButton.current.gameObject, 
						                      skill.GetName(1), skill.GetDesc(1), string.Empty,
						                      UIDescPopup.PosDir.Right);
					}
				}
			}
		}
		
	}

	/// <summary>
	/// StartBtn opens the Manufacture screen for the selected mob. goBtn offers a route to obtain
	/// its pieces, and the first matching case decides the popup.
	/// </summary>
	public void OnClickBottom()
	{
		if ( UIButton.current.gameObject.name.Equals("StartBtn") ) 
        {
            TrainingProductionData.TrainingProductionInfo tpInfo;
            TrainingProductionData.I.TrainingProductionInfos.TryGetValue(SelectIndex, out tpInfo);

			// Records this list as BeforeUI and the chosen mob index as SelectHeroBookIndex before
			// switching commands, so the Manufacture screen gets both.
			CFunc.GetUICM().BeforeUI = UIManager.UICommand.ManufactureList;
			CFunc.GetUICM().SelectHeroBookIndex = tpInfo.MobIndex;
			CFunc.GetUICM().SetUICommand(UIManager.UICommand.Manufacture, EUtil.MainUIMode.TopMenu);
        }
		else if ( UIButton.current.gameObject.name.Equals("goBtn") ) 
		{
            TrainingProductionData.TrainingProductionInfo tpInfo;
            TrainingProductionData.I.TrainingProductionInfos.TryGetValue(SelectIndex, out tpInfo);

			// Mob index 502 gets a Decide popup whose callback does nothing, so it only shows
			// information.
			if(tpInfo.MobIndex == 502) {
				//듀얼 피스는 리젠 피스
				PopupManager.P.ShowPopup (EUtil.PopType.Decide, EUtil.PopupID.Manufacture,
				                          LangData.Get ("Text_38"), LangData.Get ("Text_902"),
				                          delegate(bool result) {
				}, LangData.Get ("Text_1218"), LangData.Get ("Text_490"), string.Empty);
				
			}
			else if( PieceDungeonData.I.GetDungeonMobIndex(tpInfo.MobIndex) != null )
			{
                // When a piece dungeon exists for the mob, confirming switches to the PieceDungeon
                // screen.
                PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.Manufacture,
                        LangData.Get("Text_38"), LangData.Get("Text_802"),
                        delegate (bool result) {
                            if (result)
                            {
                                
                                CFunc.GetUICM().SetUICommand(UIManager.UICommand.PieceDungeon, EUtil.MainUIMode.TopMenu);
                            }
                        }, LangData.Get("Text_1218"), LangData.Get("Text_490"), string.Empty);
			}
			else if (ProductData.GetPieceCheck(tpInfo.PieceIndex) != null) {
				// When ProductData has a piece entry, confirming opens SpecialShop with
				// SelectSpecialShopTab set to DuelCoin.
				PopupManager.P.ShowPopup (EUtil.PopType.YesNo, EUtil.PopupID.Manufacture,
				                                 LangData.Get ("Text_38"), LangData.Get ("Text_803"),
				                                 delegate(bool result) {
					if (result) {
						CFunc.GetUICM().SelectSpecialShopTab = EUtil.ShopTab.DuelCoin;
						CFunc.GetUICM ().SetUICommand (UIManager.UICommand.SpecialShop, EUtil.MainUIMode.TopMenu);
					}
				}, LangData.Get ("Text_20"), LangData.Get ("Text_490"), string.Empty);
			} 
			else
			{
				// In every other case, confirming sets SelectShopTab to DuelCoin and opens
				// SpecialShop.
				PopupManager.P.ShowPopup (EUtil.PopType.YesNo, EUtil.PopupID.Manufacture,
				                                 LangData.Get ("Text_38"), LangData.Get ("Text_804"),
				                                 delegate(bool result) {
					if (result) {
						CFunc.GetUICM().SelectShopTab = EUtil.ShopTab.DuelCoin;
						CFunc.GetUICM ().SetUICommand (UIManager.UICommand.SpecialShop, EUtil.MainUIMode.TopMenu);
					}
				}, LangData.Get ("Text_20"), LangData.Get ("Text_490"), string.Empty);
			}
		} 

	}
}
