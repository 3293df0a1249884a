/*
 * Builds and runs the pre-battle screen for one piece dungeon. It shows the dungeon's related
 * monster, the player's piece count, the join count, a difficulty choice and a deck/team picker.
 * SetActive(true, n) loads the prefab through Inst and stores the dungeon index. Start then reads
 * the saved difficulty and deck/team, fills the screen in InitData and draws the chosen team with
 * ChangeTeamSelect. OnBtnClick handles every button and checks join count, action points and hero
 * capacity before sending the start request. SetDungeonIn sets up the battle managers for the
 * chosen map and destroys the screen.
 */
using System;

using UnityEngine;

public class UIPieceDungeonBattleReady : MonoBehaviour
{
	/// <summary>
	/// The one live instance. OnEnable sets it and OnDisable clears it, so it is null whenever no
	/// enabled screen exists.
	/// </summary>
	static UIPieceDungeonBattleReady s_inst;
	
	/// <summary>
	/// Elements 0 and 1 are the two active-skill buttons. InitData shows or hides each one's "icon"
	/// child.
	/// </summary>
	public UIButton[] activeSkills;
	public Transform tTop, tBottom, tMid;
	
	/// <summary>
	/// One-based dungeon index; it stays -1 until SetActive(true, n) stores the caller's value.
	/// </summary>
	int SelectDungeon = -1;
	
	/// <summary>
	/// Difficulty: 0 easy, 1 normal, 2 hard. It picks both the button art and the map used by
	/// SetDungeonIn.
	/// </summary>
	int Diff;
	
	Transform SelectTeam;
	Transform TeamBtn, Pages;

	/// <summary>
	/// Combined slot 0..8 computed as deck * 3 + team. For example, slot 7 is deck 2, team 1, both
	/// zero-based.
	/// </summary>
	int _dungeonSelectSlot;

	/// <summary>
	/// Action-point cost label on the start button, which Update rewrites every frame.
	/// </summary>
	UILabel doCount;
	GameObject eventGo;

	/// <summary>
	/// Dungeon row cached by InitData; SetDungeonIn reads its map indices and images.
	/// </summary>
	PieceDungeonData.DungeonInfo dInfo;

	/// <summary>
	/// Creates the screen on first use. The prefab is instantiated and attached under the UI root,
	/// and s_inst is returned. The returned value is only non-null if the new object's OnEnable has
	/// already run during Instantiate and set s_inst.
	/// </summary>
	static UIPieceDungeonBattleReady  Inst
	{
		get {
			if(
				null == s_inst
			) {
				GameObject ui = Instantiate(Resources.Load ("UI/UIPieceDungeonBattleReady", typeof(GameObject)) , Vector3.zero, Quaternion.identity) as GameObject;
				ui.name = "UIPieceDungeonBattleReady";
				CFunc.UIChildAttach(ui);
				ui.gameObject.transform.localPosition = new Vector3(0f, 0.0f, 0f);
				ui.gameObject.transform.localScale = Vector3.one;
			}
			return s_inst;
		}
	}
	
	
	void OnEnable() {
		s_inst = this;
	}
	
	void OnDisable() {
		// Hides any skill description popup this screen opened, so it does not outlive the screen.
		UIDescPopup.SetActive(false, null, string.Empty, string.Empty, string.Empty, UIDescPopup.PosDir.Right);
		s_inst = null;
	}

	void OnDestroy() {
		UIDescPopup.SetActive(false, null, string.Empty, string.Empty, string.Empty, UIDescPopup.PosDir.Right);
	}

	static public UIPieceDungeonBattleReady GetInst() {
		
		return s_inst;
	}
	
	static public bool GetActive() {
	
		if( null == s_inst )	return false;
		
		return s_inst.gameObject.activeSelf;
	}
	
	/// <summary>
	/// Opening stores the dungeon index right after creation. That is before Start runs, which
	/// reads it. Closing deactivates first so OnDisable clears s_inst and the popup, then destroys
	/// the object.
	/// </summary>
	static public void SetActive(bool bActive, int SelectDungeon) {
		UIPieceDungeonBattleReady ui = null;
		
		if(bActive) {//열기(연결)
			ui = Inst;
			ui.SelectDungeon = SelectDungeon;
		}
		else {//닫는다
			ui = s_inst;
			if(ui)
			{
				if(ui.gameObject.activeSelf) ui.gameObject.SetActive(false);
				Destroy(ui.gameObject);
			}
		}
	}
	
	void Start()
	{
		// The saved difficulty is indexed by SelectDungeon - 1, so dungeon 1 uses entry 0. The
		// index must be set by SetActive beforehand.
		Diff = CFunc.GetOption().PieceDungeonDifficulty[SelectDungeon-1];
		
		InitData();
		
		// Rebuilds the slot from the saved pair. For example, BattleDeck 1 and BattleTeam 2 give 1
		// * 3 + 2 = 5.
		_dungeonSelectSlot = CFunc.GetOption().BattleDeck * 3 + CFunc.GetOption().BattleTeam; //3개가 팀숫자 , 몇번째 팀
		
		ChangeTeamSelect(_dungeonSelectSlot);
	}
	
	
	void InitData() {
		// Takes .Value of the lookup, which throws if the dungeon index has no entry.
		dInfo = PieceDungeonData.I.GetDungeon(SelectDungeon).Value;
		
		MobData.MobInfo? mInfo = MobData.I.GetMobInfo(dInfo.RelatedMonster);
		
		// An early return here also leaves doCount, eventGo, SelectTeam, TeamBtn and Pages
		// unassigned. Update and ChangeTeamSelect use all of them.
		if (mInfo == null ) {
			return ;
		}
		
		tTop.FindChild("name").GetComponent<UILabel>().text = LangData.Get("Text_475");
		tBottom.FindChild("StartBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_46");
		doCount = tBottom.FindChild("StartBtn").FindChild("DoCount").FindChild("Count").GetComponent<UILabel>();
		eventGo = tBottom.FindChild("StartBtn").FindChild("event").gameObject;
		
		{//Attribute
		    Transform attribute = tTop.FindChild("TopAttribute");
			
			Transform sub = attribute.FindChild("Sub");
			sub.FindChild("Label").GetComponent<UILabel>().text = CFunc.GetUIMobSubText(mInfo.Value.eSubType);
			sub.FindChild("Sprite").GetComponent<UISprite>().spriteName = CFunc.GetUIMobSubTexture(mInfo.Value.eSubType);
			
			Transform main = attribute.FindChild("Main");
			main.FindChild("Label").GetComponent<UILabel>().text =  CFunc.GetUIMobMainText(mInfo.Value.eMainType);
			main.FindChild("Sprite").GetComponent<UISprite>().spriteName = CFunc.GetUIMobMainTexture(mInfo.Value.eMainType);
			
			Transform property = attribute.FindChild("Attribute");
			property.FindChild("Label").GetComponent<UILabel>().text = CFunc.GetUIMobAttrText(mInfo.Value.eProperty);
			property.FindChild("Sprite").GetComponent<UISprite>().spriteName = CFunc.GetUIMobAttrTexture(mInfo.Value.eProperty);
		}


		{//SKILL
		    Transform sktop = tTop.FindChild("Skills");
			sktop.FindChild("ActiveTab").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_106");
			
			
			// A skill icon is shown only when both the skill index and the icon index are above
			// -1; any other case hides it. A missing texture file is only logged, and the icon
			// stays visible.
			if(mInfo.Value.SkillIndex0 > -1) {
				if(mInfo.Value.SkillIcon1 > -1) {
					var skicon1 = activeSkills[0].gameObject.transform.FindChild("icon");
				
					skicon1.gameObject.SetActive(true);
					Texture sIcon1 = Resources.Load("Image/Skill/"+mInfo.Value.SkillIcon1, typeof(Texture)) as Texture;
					if(sIcon1)
						skicon1.GetComponent<UITexture>().mainTexture = sIcon1;
					else
						Debug.Log("Image/Skill/"+mInfo.Value.SkillIcon1+" not exist");
				}
				else {
					var skicon1 = activeSkills[0].gameObject.transform.FindChild("icon");
				
					skicon1.gameObject.SetActive(false);
				}
			}
			else {
				var skicon1 = activeSkills[0].gameObject.transform.FindChild("icon");
				skicon1.gameObject.SetActive(false);
			}
			
			if(mInfo.Value.SkillIndex1 > -1) {
				if(mInfo.Value.SkillIcon2 > -1) {
					var skicon2 = activeSkills[1].gameObject.transform.FindChild("icon");
					
					skicon2.gameObject.SetActive(true);
					Texture sIcon2 = Resources.Load("Image/Skill/"+mInfo.Value.SkillIcon2, typeof(Texture)) as Texture;
					if(sIcon2)
						skicon2.GetComponent<UITexture>().mainTexture = sIcon2;
					else
						Debug.Log("Image/Skill/"+mInfo.Value.SkillIcon2+" not exist");
				}
				else {
					var skicon2 = activeSkills[1].gameObject.transform.FindChild("icon");
					
					skicon2.gameObject.SetActive(false);
				}
			}
			else {
				var skicon2 = activeSkills[1].gameObject.transform.FindChild("icon");
					
				skicon2.gameObject.SetActive(false);
			}
			
			
			// The leader text is the localized buff description with a prefix label. When the
			// monster has no buff entry, a fallback text is shown instead.
			BuffData.BuffInfo? buffInfo = BuffData.I.GetBuffInfo(mInfo.Value.LeaderSkillIndex);
			
			if(buffInfo != null) {
				string buffDesc = buffInfo.Value.Desc;
				
				//리더
				buffDesc = LangData.GetBuff(buffDesc);
				
				buffDesc = string.Format("{0} {1}", LangData.Get("Text_117"), buffDesc);
				


				tMid.FindChild("LeaderSkillDesc").FindChild("PartyName").GetComponent<ScrollLabel>().Set(buffDesc);
				
				
			}
			else {
				tMid.FindChild("LeaderSkillDesc").FindChild("PartyName").GetComponent<ScrollLabel>().Set(LangData.Get("Text_118"));
			}
		
		}
		
		tTop.FindChild("NameLabel").GetComponent<UILabel>().text =  LangData.Get (mInfo.Value.Name);
		
		string textStar = CFunc.GetRatingTexture( mInfo.Value.Rating );
		tTop.FindChild("star").GetComponent<UISprite>().spriteName = textStar;
		tTop.FindChild("star").GetComponent<UISprite>().MakePixelPerfect();
		
		Texture icon0 = Resources.Load(CFunc.SetString("Image/Piece/Piece_" + dInfo.RelatedMonster), typeof(Texture)) as Texture;
		tMid.FindChild("Piece").GetComponent<UITexture>().mainTexture = icon0;
		
		UserManager.HeroBookPiece heroPiece = SingletonMono<Managers>.I.UserInfo.GetBookHeroPiece(dInfo.RelatedMonster);

		// The pieces needed come from the training production table via .Value, which throws if
		// the monster has no entry.
		int needCount = TrainingProductionData.I.GetTrainingProductionInfo(dInfo.RelatedMonster).Value.RequirValues;
		int heroPieceCount = 0;
		// A player with no pieces of this monster has no record and counts as 0.
		if (heroPiece != null ) {
			heroPieceCount = heroPiece.Count;
		}

		//탑에 조각 수 표시
		if (heroPieceCount >= needCount ) {
			tTop.FindChild("cnt").GetComponent<UILabel>().color = Color.red;
		} else {
			tTop.FindChild("cnt").GetComponent<UILabel>().color = Color.white;
		}
		tTop.FindChild("cnt").GetComponent<UILabel>().text = heroPieceCount.ToString() + "/" + needCount.ToString();


		tMid.FindChild("t1").GetComponent<UILabel>().text = LangData.Get("Text_458");
		tMid.FindChild("t2").GetComponent<UILabel>().text = LangData.Get("Text_459");

		tMid.FindChild("Easy").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_460");
		tMid.FindChild("Normal").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_461");
		tMid.FindChild("Hard").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_462");

		tMid.FindChild("EasyLabel").GetComponent<UILabel>().text = LangData.Get("Text_525");
		tMid.FindChild("NormalLabel").GetComponent<UILabel>().text = LangData.Get("Text_526");
		tMid.FindChild("HardLabel").GetComponent<UILabel>().text = LangData.Get("Text_527");

		// The same label is later refreshed by CountSet, after the join count changes.
		UserManager.PieceDungeonInfo pieceDungeon = SingletonMono<Managers>.I.UserInfo.GetPieceDungeon(SelectDungeon);
		tMid.FindChild("cnt").GetComponent<UILabel>().text = LangData.Get("Text_464") + " : " + pieceDungeon.JoinCount.ToString() + "/" + pieceDungeon.MaxJoinCount.ToString();

		tMid.FindChild("buffsubject").GetComponent<UILabel>().text = LangData.Get("Text_528");

		Texture icon1 = Resources.Load("Image/Piece/mon_image_" + dInfo.RelatedMonster, typeof(Texture)) as Texture;
		// The portrait is set only when its texture loads; otherwise the prefab's image remains.
		if (icon1) {
			tTop.FindChild("mark0").GetComponent<UITexture>().mainTexture = icon1;
			tTop.FindChild("mark0").GetComponent<UITexture>().MakePixelPerfect();
		}



		// Picks the top background by monster property. Fire and any property not listed fall back
		// to back_0.
		string tw = "back_0";
		if (mInfo.Value.eProperty == EUtil.MobProperty.Balance) {
			tw = "back_2";
		} else if (mInfo.Value.eProperty == EUtil.MobProperty.Water) {
			tw = "back_1";
		} else if (mInfo.Value.eProperty == EUtil.MobProperty.Fire) {
			tw = "back_0";
		} else if (mInfo.Value.eProperty == EUtil.MobProperty.Wind) {
			tw = "back_4";
		} else if (mInfo.Value.eProperty == EUtil.MobProperty.Earth) {
			tw = "back_3";
		}
		Texture icon2 = Resources.Load("Image/Piece/" + tw, typeof(Texture)) as Texture;
		if (icon2 ) {
			tTop.FindChild("mark1").GetComponent<UITexture>().mainTexture = icon2;
			tTop.FindChild("mark1").GetComponent<UITexture>().MakePixelPerfect();
		}



		// Draws the saved difficulty as selected before the team picker references are cached.
		SelectDiffImage(Diff);
		
		SelectTeam = tMid.FindChild("SelectTeam");
		
		TeamBtn = SelectTeam.FindChild("TeamBtn");
		
		Pages = SelectTeam.FindChild("Page");
	}
	
	/// <summary>
	/// Refreshes only the join count line, using the current data in the user info.
	/// </summary>
	public void CountSet() {

		UserManager.PieceDungeonInfo pieceDungeon = SingletonMono<Managers>.I.UserInfo.GetPieceDungeon(SelectDungeon);
		tMid.FindChild("cnt").GetComponent<UILabel>().text = LangData.Get("Text_464") + " : " + pieceDungeon.JoinCount.ToString() + "/" + pieceDungeon.MaxJoinCount.ToString();
	}
	
	/// <summary>
	/// Splits the slot into deck and team. For example, slot 5 gives deck 1 and team 2, shown
	/// one-based as deck 2, team 3.
	/// </summary>
	void ChangeTeamSelect(int SelectPage) {
	
		int SelectDeck = SelectPage/3;
		// This local shadows the SelectTeam field, so the field is reached below as
		// this.SelectTeam.
		int SelectTeam = SelectPage%3;//0,1,2
		
		// Page dots are children named "0" to "8"; only the dot matching the slot gets the
		// highlighted sprite.
		for(int i=0; i<9; i++) //총 9개가 있다.
		{
			Pages.transform.FindChild(i.ToString()).GetComponent<UISprite>().spriteName = (i == SelectPage) ? "card_set_point01" : "card_set_point00";	
		}
		
		
		this.SelectTeam.FindChild("TeamDeck").GetComponent<UILabel>().text = string.Format("{0}{1} {2}{3}", SelectDeck+1, LangData.Get("Text_Deck"),
																SelectTeam+1, LangData.Get("Text_Team"));
		
		UserManager.teamInfo teamInfo = SingletonMono<Managers>.I.UserInfo.GetTeamInfo(SelectDeck, SelectTeam);
		
		Transform teamclass  = TeamBtn.transform.FindChild("Class");
		
		// An empty team hides the class badge. Otherwise the badge sprite is ranked from the
		// team's five summed attributes.
		if(teamInfo.IsAllEmpty()) {
			teamclass.gameObject.SetActive(false);
		}
		else {
		
			teamclass.gameObject.SetActive(true);
			
			float Attack = 0.0f;
			float Defence = 0.0f;
			float Speed = 0.0f;
			float Hp = 0.0f;
			float Mp = 0.0f;

			SingletonMono<Managers>.I.UserInfo.GetAttributeTeamValue(SelectDeck, SelectTeam, out Attack, out Defence
				, out Speed, out Hp, out Mp);
			
			string spritename = CFunc.GetRank(Attack, Defence, Speed, Hp, Mp);
			
			teamclass.FindChild("Class").GetComponent<UISprite>().spriteName = spritename;
			teamclass.FindChild("Class").GetComponent<UISprite>().MakePixelPerfect();			
			
		}
	
		// Each of the four members is flagged as leader when its account index equals the team's
		// leaderIndex.
		DefaultSetttingCard(0, teamInfo.mobAccountIndex0, (teamInfo.mobAccountIndex0 == teamInfo.leaderIndex));
		DefaultSetttingCard(1, teamInfo.mobAccountIndex1, (teamInfo.mobAccountIndex1 == teamInfo.leaderIndex));
		DefaultSetttingCard(2, teamInfo.mobAccountIndex2, (teamInfo.mobAccountIndex2 == teamInfo.leaderIndex));
		DefaultSetttingCard(3, teamInfo.mobAccountIndex3, (teamInfo.mobAccountIndex3 == teamInfo.leaderIndex));
	}
	
	/// <summary>
	/// Fills one of the four card slots, UICardItem0 to UICardItem3. The slot is hidden when the
	/// account ID is -1, when no hero has that ID, or when the hero's mob data is missing.
	/// </summary>
	void DefaultSetttingCard(int slotIndex, int MobAccountID, bool isLeader) {
		
		string btnName = string.Format("UICardItem{0}", slotIndex);
		
		GameObject obj = TeamBtn.FindChild(btnName).gameObject;
		
		if(MobAccountID == -1) {
			obj.SetActive(false);
			return;
		}
		
		UserManager.HeroInfo heroInfo = SingletonMono<Managers>.I.UserInfo.GetHero(MobAccountID);
		
		if(heroInfo == null) {
			obj.SetActive(false);
			return;
		}
	
		obj.SetActive(true);
		
		MobData.MobInfo? mInfo = MobData.I.GetMobInfo(heroInfo.MobIndex);
		
		if(mInfo != null) {
			Transform main = obj.transform.FindChild("main");
		
		
			Texture icon1 = Resources.Load (CFunc.SetString("Image/Mon/Mon" + mInfo.Value.Icon)   , typeof(Texture)) as Texture;
			main.FindChild("Image").GetComponent<UITexture>().mainTexture = icon1;
			main.FindChild("Property").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture(mInfo.Value.eProperty);
			
			
			main.FindChild("Info1").FindChild("Label").GetComponent<UILabel>().text = mInfo.Value.Cost.ToString();
			
			main.FindChild("Level").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_Level")+heroInfo.MobLevel.ToString();
			
			// A hero at or above the basic maximum level gets a red level label.
			if(heroInfo.MobLevel >= EtcData.MonsterBasicMAXLevel) 
				main.FindChild("Level").FindChild("Label").GetComponent<UILabel>().color = Color.red;
			
			Transform stars = main.FindChild("Stars");
			// Seven star children exist. The first Rating of them are shown; for example, Rating 4
			// shows stars 0 to 3.
			for(int i=0; i<7; i++) {
				if(i < mInfo.Value.Rating)
					stars.FindChild(i.ToString()).gameObject.SetActive(true);
				else
					stars.FindChild(i.ToString()).gameObject.SetActive(false);
			}
			
			//Leader
			Transform leaderBg = main.FindChild("LeaderBg");
			
			// LeaderBg is optional in the card prefab, so it is checked before use.
			if(leaderBg) {
			
				if(isLeader) {
					leaderBg.gameObject.SetActive(true);
					leaderBg.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_Leader");
				}
				else {
					leaderBg.gameObject.SetActive(false);
				}
			}
			
		}
		else {
			obj.SetActive(false);
		}
		
	
	}
	
	/// <summary>
	/// Runs every frame so the shown cost follows time events as they start and end.
	/// </summary>
	void Update() {
		if( SingletonMono<Managers>.I.TimeEvent.TimeEvents != null)
		{
			float reduceAP = SingletonMono<Managers>.I.TimeEvent.TimeEvents.GetEventValue(TimeEventManager.TimeEventType.ActionPoint, TimeEventManager.TimeEventContents.PieaceDungeon);
			// During an action-point event, the cost shown is the base cost minus the reduction,
			// in green. For example, 10 - 3 shows "7". The event marker is turned on.
			if (reduceAP > 0)
			{
				doCount.text = (EtcData.ConsumeAPPieceDungeon - reduceAP).ToString();
				doCount.color = Color.green;
				
				if (!eventGo.activeSelf)
				{
					eventGo.SetActive(true);
				}
			}
			else
			{
				doCount.text = (EtcData.ConsumeAPPieceDungeon).ToString();
				doCount.color = Color.white;
			}
		}
		else
		{
			// With no time-event data, the cost is the plain base in white and the event marker is
			// hidden.
			doCount.text = (EtcData.ConsumeAPPieceDungeon).ToString();
			doCount.color = Color.white;
			
			if (eventGo.activeSelf)
			{
				eventGo.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Dispatches on the name of the clicked NGUI button. Every click first closes any open
	/// description popup.
	/// </summary>
	public void OnBtnClick() {
		
		UIDescPopup.SetActive(false, null, string.Empty, string.Empty, string.Empty, UIDescPopup.PosDir.Right);
		
		if(UIButton.current.name.Equals("StartBtn")) {
			
			// Same slot split as ChangeTeamSelect, applied to the slot currently shown.
			int SelectDeck = _dungeonSelectSlot/3;
			int SelectTeam = _dungeonSelectSlot%3;
			
			UserManager.teamInfo teamInfo = SingletonMono<Managers>.I.UserInfo.GetTeamInfo(SelectDeck, SelectTeam);

			// A team with no members cannot enter. The popup's callback does nothing.
			if(teamInfo.IsAllEmpty()) {
			
				PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None
				         , LangData.Get("Text_48"), LangData.Get("Text_200")
				         ,	(bool result)=> {
				         			return;
				         		}
				       , string.Empty, string.Empty, string.Empty);
				
			}
			else {
				//무료횟수 확인
				UserManager.PieceDungeonInfo pieceDungeon = SingletonMono<Managers>.I.UserInfo.GetPieceDungeon(SelectDungeon);
				// The join limit is reached. At the absolute limit, only a notice is shown. Below
				// it, extra entries can be bought at a fixed price, and confirming sends the
				// add-count request. Either way the start request is not sent.
				if (pieceDungeon.JoinCount >= pieceDungeon.MaxJoinCount ) {
					if (pieceDungeon.MaxJoinCount == EtcData.LimitBattleCountPieceDungeon) {
						PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.DungeonIn ,
																LangData.Get("Text_71") , LangData.Get("Text_1242"),
															(bool result)=> {
                       						  			} , string.Empty, string.Empty, string.Empty);
					} else {
						PopupManager.P.ShowPopup(EUtil.MoneyType.Ohoo , EtcData.PieceDungeonBattleCountPrice , EUtil.PopupID.PieceDungeon ,
																LangData.Get("Text_448") , LangData.Get("Text_476"),
																(bool result)=> {
																	if(result) {
																	SingletonMono<Managers>.I.Web.SendAddPieceDungeonCount();
																	}
                       						  			});
					}
					return;
				}
				
				// The AP cost mirrors what Update displays, but the float reduction is truncated
				// toward zero. For example, 10 - (int)2.7 = 8.
				int reduceAP = EtcData.ConsumeAPPieceDungeon;
				
				if (SingletonMono<Managers>.I.TimeEvent.TimeEvents != null)
				{
					float reduceAPTime = SingletonMono<Managers>.I.TimeEvent.TimeEvents.GetEventValue(TimeEventManager.TimeEventType.ActionPoint, TimeEventManager.TimeEventContents.PieaceDungeon);
					if (reduceAPTime > 0)
					{
						reduceAP = reduceAP - (int)reduceAPTime;
					}
				}
				
				// Too few action points: confirming opens the shop on the charge tab.
				if(SingletonMono<Managers>.I.UserInfo.CurrentActionPoint < reduceAP) {
					PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.DungeonIn
					         , LangData.Get("Text_48"), LangData.Get("Text_467")
					         ,	(bool result)=> {
					         			if(result) {

											CFunc.GetUICM().SelectShopTab = EUtil.ShopTab.Charge;
											CFunc.GetUICM().SetUICommand(UIManager.UICommand.Shop, EUtil.MainUIMode.TopMenu);
					         			}
					         		}
					       , string.Empty, string.Empty, string.Empty);
				}
				else if(SingletonMono<Managers>.I.UserInfo.Heros.Count > SingletonMono<Managers>.I.UserInfo.CurrentHeroInvenCount){
					PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.DungeonIn
					         , LangData.Get("Text_48"), LangData.Get("Text_986")
					         ,	(bool result)=> {
					         			if(result) {		
											CFunc.GetUICM().SetUICommand(UIManager.UICommand.TeamSetting,  EUtil.MainUIMode.TopMenu);
					         			}					         		}
					       , string.Empty, string.Empty, string.Empty);
					
					
				}
				else {
					
					// Clears the replay flag, then sends the start request with the dungeon and
					// difficulty. No local battle state is changed here.
					SingletonMono<Managers>.I.UserInfo.isDungeonRePlay = false;
					SingletonMono<Managers>.I.Web.SendStartcontent(0, EUtil.DungeonType.Piece, SelectDungeon, Diff, 0, 0, 0);
				}
			}
			
		}
		else if(UIButton.current.name.Equals("Easy")) {
			// Each difficulty button sets Diff, saves it under SelectDungeon - 1 for the next
			// opening, and redraws the buttons.
			Diff = 0;
			CFunc.GetOption().SavePieceDungeonDifficulty(SelectDungeon-1, Diff);
			SelectDiffImage(Diff);
		}
		else if(UIButton.current.name.Equals("Normal")) {
			Diff = 1;
			CFunc.GetOption().SavePieceDungeonDifficulty(SelectDungeon-1, Diff);
			SelectDiffImage(Diff);
		}
		else if(UIButton.current.name.Equals("Hard")) {
			Diff = 2;
			CFunc.GetOption().SavePieceDungeonDifficulty(SelectDungeon-1, Diff);
			SelectDiffImage(Diff);
		}
		else if (UIButton.current.name.Equals("LeftBtn")) {
			// The slot stays within 0..8. At an end the click returns without redrawing.
			if (_dungeonSelectSlot == 0) return;
			_dungeonSelectSlot--;
			if (_dungeonSelectSlot < 0) _dungeonSelectSlot = 0;
			ChangeTeamSelect(_dungeonSelectSlot);
		}
		else if (UIButton.current.name.Equals("RightBtn")) {
			if (_dungeonSelectSlot == 8) return;
			_dungeonSelectSlot++;
			if (_dungeonSelectSlot > 8) _dungeonSelectSlot = 8;
			ChangeTeamSelect(_dungeonSelectSlot);
		}
		else if (UIButton.current.name.Equals("attackBtn")) {
			//상세정보
			if(UIDescPopup.GetActive()) {
				UIDescPopup.SetActive(false, null, string.Empty, string.Empty, string.Empty, UIDescPopup.PosDir.Right);
			}
			else {
				dInfo =  PieceDungeonData.I.GetDungeon(SelectDungeon).Value;
				
				MobData.MobInfo? mInfo = MobData.I.GetMobInfo(dInfo.RelatedMonster);
				
				if(mInfo != null) {
				
					SkillData.SkillInfo? sInfo = SkillData.I.GetSkill(mInfo.Value.AttackIndex);
					
					if(sInfo != null) {
						UIDescPopup.SetActive(true, UIButton.current.gameObject, 
						    sInfo.Value.GetName(1), sInfo.Value.GetDesc(1), sInfo.Value.GetMpConsume(), UIDescPopup.PosDir.Right);
					}
				}
			}
		}
		else if (UIButton.current.name.Equals("skill0")) {
			//상세정보
			if(UIDescPopup.GetActive()) {
				UIDescPopup.SetActive(false, null, string.Empty, string.Empty, string.Empty, UIDescPopup.PosDir.Right);
			}
			else {
				dInfo =  PieceDungeonData.I.GetDungeon(SelectDungeon).Value;
				
				MobData.MobInfo? mInfo = MobData.I.GetMobInfo(dInfo.RelatedMonster);
				
				if(mInfo != null) {
				
					SkillData.SkillInfo? sInfo = SkillData.I.GetSkill(mInfo.Value.SkillIndex0);
					
					if(sInfo != null) {
						UIDescPopup.SetActive(true, UIButton.current.gameObject, 
						    sInfo.Value.GetName(1), sInfo.Value.GetDesc(1), sInfo.Value.GetMpConsume(), UIDescPopup.PosDir.Right);
					}
				}
			}
		}
		else if (UIButton.current.name.Equals("skill1")) {
			//상세정보
			if(UIDescPopup.GetActive()) {
				UIDescPopup.SetActive(false, null, string.Empty, string.Empty, string.Empty, UIDescPopup.PosDir.Right);
			}
			else {
				dInfo =  PieceDungeonData.I.GetDungeon(SelectDungeon).Value;
				
				MobData.MobInfo? mInfo = MobData.I.GetMobInfo(dInfo.RelatedMonster);
				
				if(mInfo != null) {
				
					SkillData.SkillInfo? sInfo = SkillData.I.GetSkill(mInfo.Value.SkillIndex1);
					
					if(sInfo != null) {
						UIDescPopup.SetActive(true, UIButton.current.gameObject, 
						    sInfo.Value.GetName(1), sInfo.Value.GetDesc(1), sInfo.Value.GetMpConsume(), UIDescPopup.PosDir.Right);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Prepares and starts the battle for the current slot and difficulty. The deck/team pair is
	/// saved first, so the next Start opens on the same team.
	/// </summary>
	public void SetDungeonIn() {
	
	
		int SelectDeck = _dungeonSelectSlot/3;
		int SelectTeam = _dungeonSelectSlot%3;
	
		CFunc.GetOption().SaveBattleDeckTeam( SelectDeck, SelectTeam );
		
		SingletonMono<Managers>.I.Battle.DungeonType = EUtil.DungeonType.Piece;
		SingletonMono<Managers>.I.Battle.MainBattleType = EUtil.BattleType.Dungeon;
		
		string mapImage = string.Empty;

		// Difficulty picks the map ID and background image. A value outside 0..2 leaves the map ID
		// unchanged and the image empty.
		if(Diff == 0) {
			SingletonMono<Managers>.I.Map.CurrentMapID = dInfo.Easy_MapIndex;
			mapImage = dInfo.Easy_Mapimage;
		}
		else if(Diff == 1) {
			SingletonMono<Managers>.I.Map.CurrentMapID = dInfo.Normal_MapIndex;
			mapImage = dInfo.Normal_Mapimage;
		}
		else if(Diff == 2) {
			SingletonMono<Managers>.I.Map.CurrentMapID = dInfo.Hard_MapIndex;
			mapImage = dInfo.Hard_Mapimage;
		}
		
		CFunc.eGameMode = EUtil.GameMode.Run;
		
		SingletonMono<Managers>.I.Map.CurrentDungeonDiff = Diff;
		SingletonMono<Managers>.I.Map.CurrentDungeonIndex = SelectDungeon;

		// Quest mode is off by default. It is turned on only when the current quest's type is
		// "Piece" and CheckProcessExtraQuest returns true, and then the extra quest is marked End.
		SingletonMono<Managers>.I.Battle.IsQuest = false;
		SingletonMono<Managers>.I.Map.IsBossMap = false;
		QuestData.QuestInfo? quest = QuestData.I.GetQuest(SingletonMono<Managers>.I.QuestMgr.CurrentQuestIndex);
		if ( quest != null) {
			if (quest.Value.type.Equals("Piece")) {
				if ( SingletonMono<Managers>.I.QuestMgr.CheckProcessExtraQuest() ) {
					SingletonMono<Managers>.I.QuestMgr.IsProcessQuest = EUtil.ExtraQuestType.End;
					SingletonMono<Managers>.I.Battle.IsQuest = true;
				}
			}
		}
		
		// The stage change is requested after every battle and map field above is set, so it reads
		// the final values.
		SingletonMono<Managers>.I.Stage.Next(EUtil.MapType.BattleZone, mapImage, EUtil.BGType.Black);
		
		CFunc.GetUICM().AllClose(UIManager.CloseMenuType.DungeonBattle);
		// Destroying the object runs OnDisable and OnDestroy, which clear s_inst and close the
		// description popup.
		Destroy(gameObject);
	}
	
	/// <summary>
	/// The selected difficulty button uses its "01" sprite and the other two use "00". Both
	/// normalSprite and the Background sprite are set, so the button keeps the look after hover or
	/// press. Values other than 0, 1 and 2 change nothing.
	/// </summary>
	void SelectDiffImage(int i) {
	
		if(i == 0) {
		
			tMid.FindChild("Easy").GetComponent<UIButton>().normalSprite = "button_easy01";
			tMid.FindChild("Easy").FindChild("Background").GetComponent<UISprite>().spriteName = "button_easy01";
			tMid.FindChild("Easy").FindChild("Background").GetComponent<UISprite>().MakePixelPerfect();
			
			tMid.FindChild("Normal").GetComponent<UIButton>().normalSprite = "button_normal00";
			tMid.FindChild("Normal").FindChild("Background").GetComponent<UISprite>().spriteName = "button_normal00";
			tMid.FindChild("Normal").FindChild("Background").GetComponent<UISprite>().MakePixelPerfect();
			
			tMid.FindChild("Hard").GetComponent<UIButton>().normalSprite = "button_hard00";
			tMid.FindChild("Hard").FindChild("Background").GetComponent<UISprite>().spriteName = "button_hard00";
			tMid.FindChild("Hard").FindChild("Background").GetComponent<UISprite>().MakePixelPerfect();
		}
		else if(i==1) {
		
			tMid.FindChild("Easy").GetComponent<UIButton>().normalSprite = "button_easy00";
			tMid.FindChild("Easy").FindChild("Background").GetComponent<UISprite>().spriteName = "button_easy00";
			tMid.FindChild("Easy").FindChild("Background").GetComponent<UISprite>().MakePixelPerfect();
			
			tMid.FindChild("Normal").GetComponent<UIButton>().normalSprite = "button_normal01";
			tMid.FindChild("Normal").FindChild("Background").GetComponent<UISprite>().spriteName = "button_normal01";
			tMid.FindChild("Normal").FindChild("Background").GetComponent<UISprite>().MakePixelPerfect();
			
			tMid.FindChild("Hard").GetComponent<UIButton>().normalSprite = "button_hard00";
			tMid.FindChild("Hard").FindChild("Background").GetComponent<UISprite>().spriteName = "button_hard00";
			tMid.FindChild("Hard").FindChild("Background").GetComponent<UISprite>().MakePixelPerfect();
			
		}
		else if(i==2) {
		
			tMid.FindChild("Easy").GetComponent<UIButton>().normalSprite = "button_easy00";
			tMid.FindChild("Easy").FindChild("Background").GetComponent<UISprite>().spriteName = "button_easy00";
			tMid.FindChild("Easy").FindChild("Background").GetComponent<UISprite>().MakePixelPerfect();
			
			tMid.FindChild("Normal").GetComponent<UIButton>().normalSprite = "button_normal00";
			tMid.FindChild("Normal").FindChild("Background").GetComponent<UISprite>().spriteName = "button_normal00";
			tMid.FindChild("Normal").FindChild("Background").GetComponent<UISprite>().MakePixelPerfect();
			
			tMid.FindChild("Hard").GetComponent<UIButton>().normalSprite = "button_hard01";
			tMid.FindChild("Hard").FindChild("Background").GetComponent<UISprite>().spriteName = "button_hard01";
			tMid.FindChild("Hard").FindChild("Background").GetComponent<UISprite>().MakePixelPerfect();
			
		}
		
	}

}
