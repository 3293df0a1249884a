/*
 * Shows an NPC quest conversation window with paged dialogue, accept and decline buttons, and a
 * reward preview. SetActive(true, ...) creates the prefab through Inst, then stores the quest
 * index and return flag before Unity runs Start. Start either opens the Start talk or, when the
 * player comes back from a quest, sends the quest end or shows the Failed talk. SetupTalk reads
 * the quest, NPC and reward tables, sets labels and button states for the chosen stage, and sets
 * page_start. OnBtnClick then moves through the pages, launches a battle, marks an extra quest as
 * in progress, or closes the window.
 */
using UnityEngine;
using System.Collections.Generic;

public class UITalk : MonoBehaviour {
	/// <summary>
	/// The one live window; OnEnable sets it and OnDisable clears it, so GetInst and GetActive see
	/// only an enabled instance.
	/// </summary>
	static UITalk s_inst;

	public Transform YesBtn;
	public Transform NoBtn;
	public Transform ConfirmBtn;
	public Transform Title;
	public Transform Subject;
	public Transform NextBtn;
	/// <summary>
	/// Reward panel; the Start stage shows it once the last intro page is reached.
	/// </summary>
	public Transform reward;
	/// <summary>
	/// The slots from here to master are hidden at the start of every SetupTalk and shown again by
	/// SettingReward.
	/// </summary>
	public Transform hero;
	public Transform item;
	public Transform ohoo;
	public Transform gold;
	public Transform exp;
	public Transform piece;
	public Transform master;

	/// <summary>
	/// Stays -1 until SetActive stores a quest index; SetupTalk returns without touching the UI if
	/// the quest lookup yields null.
	/// </summary>
	int SelectQuest = -1;
	private QuestData.QuestInfo qInfo;
	/// <summary>
	/// Current dialogue page as an integer text key; the text shown is LangData.Get of its decimal
	/// string.
	/// </summary>
	private int page_start;
	private Color ActiveColor = new Color(1,1,1,1);
	/// <summary>
	/// Label tint for buttons that are disabled while pages remain.
	/// </summary>
	private Color NotActiveColor = new Color(0.3372549f,0.3372549f,0.3372549f,1);
	/// <summary>
	/// Stage of the conversation; OnBtnClick branches on it for every button.
	/// </summary>
	EUtil.TalkType tType = EUtil.TalkType.None;
	
	/// <summary>
	/// Set by SetActive before Start runs; it decides whether Start opens a new talk or handles a
	/// return from a quest.
	/// </summary>
	bool IsReturn = false;
	bool isYesClick = false;
	/// <summary>
	/// Instantiating the prefab runs OnEnable on its UITalk, which assigns s_inst, so the getter
	/// returns the new component after placing it under the UI with a zero local position and unit
	/// scale.
	/// </summary>
	static UITalk Inst {
		get {
			if(s_inst == null) {
				GameObject prefabs = Instantiate(Resources.Load("UI/UITalk", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
				prefabs.name = "UITalk";
				CFunc.UIChildAttach(prefabs);
				prefabs.gameObject.transform.localPosition = new Vector3(0, 0, 0);
				prefabs.gameObject.transform.localScale = Vector3.one;
			}
			
			return s_inst;
		}
	}

	void OnEnable() {
		s_inst = this;
	}

	/// <summary>
	/// Clearing s_inst here means a window that is only deactivated already counts as gone, and the
	/// next Inst call builds a fresh one.
	/// </summary>
	void OnDisable() {
		rewardList = null;
		s_inst = null;
	}
	
	/// <summary>
	/// Turns the HUD's NPC quest markers and village display back on before the window is destroyed
	/// at once.
	/// </summary>
	void Delete()
	{
		CFunc.GetHUDC().SetActiveNpcQuest(true);
		CFunc.GetHUDC().SetVillageVisible(true);
		DestroyImmediate(gameObject);
	}
	
	void Start() {
		if(!IsReturn)
			SetupTalk(EUtil.TalkType.Start);
		else
		{
			// On a victory the quest end is sent to the server, and this branch sets up no talk
			// itself.
			if(SingletonMono<Managers>.I.QuestMgr.eEventState == EUtil.EventState.Victory)
			{
				SingletonMono<Managers>.I.Web.SendEndQuest(SingletonMono<Managers>.I.UserInfo.QuestNum);
			}
			else if(SingletonMono<Managers>.I.QuestMgr.NotBattleQuest() && SingletonMono<Managers>.I.QuestMgr.CheckEndExtraQuest())	
			{
				if(SingletonMono<Managers>.I.QuestMgr.eEventState != EUtil.EventState.Failed)
				{
					SingletonMono<Managers>.I.Web.SendEndQuest(SingletonMono<Managers>.I.UserInfo.QuestNum);
				}
				else
				{
					SetupTalk(EUtil.TalkType.Failed);
				}
			}
			else
			{
				SetupTalk(EUtil.TalkType.Failed);
			}
			// Resetting the state stops a later return from reusing this outcome.
			SingletonMono<Managers>.I.QuestMgr.eEventState = EUtil.EventState.None;
		}
	}

	/// <summary>
	/// Reward results handed to UIQuestResult when Confirm is pressed in the Yes stage; OnDisable
	/// clears them.
	/// </summary>
	List<UserManager.RewardItem> rewardList = null;
	bool isLevelup = false;
	/// <summary>
	/// Stores the quest results and switches the window to the Yes ending, whose Confirm shows
	/// them.
	/// </summary>
	public void SetEndTalk(List<UserManager.RewardItem> _rewardList, bool _isLevelup)
	{
		rewardList = _rewardList;
		isLevelup = _isLevelup;
		SetupTalk(EUtil.TalkType.Yes);
	}
	
	/// <summary>
	/// Rebuilds the window for one stage. The dialogue range for the stage sets page_start and
	/// decides whether Next must be used before the final buttons work.
	/// </summary>
	void SetupTalk(EUtil.TalkType _tType)
	{
		if(QuestData.I.GetQuest(SelectQuest) == null)
			return;
		
		qInfo = QuestData.I.GetQuest(SelectQuest).Value;
		NpcData.NpcInfo nInfo = NpcData.I.GetNpc(qInfo.NpcIndex).Value;
		tType = _tType;
		Title.GetComponent<UILabel>().text = LangData.Get(nInfo.Name);
		ConfirmBtn.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Select");
		NextBtn.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1170");
		reward.FindChild("r").GetComponent<UILabel>().text = LangData.Get("Text_1171");
		
		if(tType == EUtil.TalkType.Start) {
			ConfirmBtn.gameObject.SetActive(false);
			YesBtn.gameObject.SetActive(true);
			NoBtn.gameObject.SetActive(true);
			
			// Dialogue keys are integers, and concatenating them with an empty string turns them
			// into LangData keys.
			Subject.GetComponent<UILabel>().text = LangData.Get("" + qInfo.Dialog_S_Start);
			page_start = qInfo.Dialog_S_Start;
			
			// For example, Dialog_S_Start 100 and Dialog_S_End 102 give 2, so Next is shown and
			// Yes/No stay disabled; equal values show the reward and enable both buttons at once.
			int idx = qInfo.Dialog_S_End - qInfo.Dialog_S_Start;
			if(idx > 0)
			{
				reward.gameObject.SetActive(false);
				NextBtn.gameObject.SetActive(true);
				YesBtn.FindChild("Label").GetComponent<UILabel>().color = NotActiveColor;
				NoBtn.FindChild("Label").GetComponent<UILabel>().color = NotActiveColor;
				YesBtn.GetComponent<UIButton>().isEnabled = false;
				NoBtn.GetComponent<UIButton>().isEnabled = false;

			}
			else
			{
				reward.gameObject.SetActive(true);
				NextBtn.gameObject.SetActive(false);
				YesBtn.FindChild("Label").GetComponent<UILabel>().color = ActiveColor;
				NoBtn.FindChild("Label").GetComponent<UILabel>().color = ActiveColor;
				YesBtn.GetComponent<UIButton>().isEnabled = true;
				NoBtn.GetComponent<UIButton>().isEnabled = true;
			}
			
		} else if(tType == EUtil.TalkType.Yes)  {
			YesBtn.gameObject.SetActive(false);
			NoBtn.gameObject.SetActive(false);
			ConfirmBtn.gameObject.SetActive(true);
			
			Subject.GetComponent<UILabel>().text = LangData.Get("" + qInfo.Dialog_E_Yes_Start);
			page_start = qInfo.Dialog_E_Yes_Start;
			
			int idx = qInfo.Dialog_E_Yes_End - qInfo.Dialog_E_Yes_Start;
			if(idx > 0)
			{
				NextBtn.gameObject.SetActive(true);
				ConfirmBtn.GetComponent<UIButton>().isEnabled = false;

			}
			else
			{
				NextBtn.gameObject.SetActive(false);
				YesBtn.FindChild("Label").GetComponent<UILabel>().color = ActiveColor;
				NoBtn.FindChild("Label").GetComponent<UILabel>().color = ActiveColor;
				YesBtn.GetComponent<UIButton>().isEnabled = true;
				NoBtn.GetComponent<UIButton>().isEnabled = true;
			}
		} else if(tType == EUtil.TalkType.No) {
			YesBtn.gameObject.SetActive(false);
			NoBtn.gameObject.SetActive(false);
			ConfirmBtn.gameObject.SetActive(true);
			
			Subject.GetComponent<UILabel>().text = LangData.Get("" + qInfo.Dialog_E_No_Start);
			page_start = qInfo.Dialog_E_No_Start;
			
			int idx = qInfo.Dialog_E_No_End - qInfo.Dialog_E_No_Start;
			if(idx > 0)
			{
				NextBtn.gameObject.SetActive(true);
				ConfirmBtn.GetComponent<UIButton>().isEnabled = false;
			}
			else
			{
				NextBtn.gameObject.SetActive(false);
				YesBtn.FindChild("Label").GetComponent<UILabel>().color = ActiveColor;
				NoBtn.FindChild("Label").GetComponent<UILabel>().color = ActiveColor;
				ConfirmBtn.GetComponent<UIButton>().isEnabled = true;
			}
		} else if(tType == EUtil.TalkType.Failed) {
			if(SingletonMono<Managers>.I.QuestMgr.CheckEndExtraQuest())
			{
				SingletonMono<Managers>.I.Battle.IsQuest = false;
				SingletonMono<Managers>.I.QuestMgr.IsProcessQuest = EUtil.ExtraQuestType.None;
			}
			YesBtn.gameObject.SetActive(false);
			NoBtn.gameObject.SetActive(false);
			ConfirmBtn.gameObject.SetActive(true);
			
			Subject.GetComponent<UILabel>().text = LangData.Get("" + qInfo.Dialog_E_Fail_End);
			page_start = qInfo.Dialog_E_Fail_End;
			
			NextBtn.gameObject.SetActive(false);
		} 
		
		if(tType == EUtil.TalkType.Start) {
			// Button captions come from the quest type plus a suffix, such as the type followed by
			// "_Yes".
			YesBtn.FindChild("Label").GetComponent<UILabel>().text = LangData.Get(qInfo.type+"_Yes");
			NoBtn.FindChild("Label").GetComponent<UILabel>().text = LangData.Get(qInfo.type+"_No");
		} else if(tType == EUtil.TalkType.Yes) {
			YesBtn.FindChild("Label").GetComponent<UILabel>().text = LangData.Get(qInfo.type+"_Yes");
			NoBtn.FindChild("Label").GetComponent<UILabel>().text = LangData.Get(qInfo.type+"_No");
		}
		
		// All slots are hidden first so a previous stage's rewards do not stay visible.
		gold.gameObject.SetActive(false);
		hero.gameObject.SetActive(false);
		item.gameObject.SetActive(false);
		ohoo.gameObject.SetActive(false);
		exp.gameObject.SetActive(false);
		piece.gameObject.SetActive(false);
		master.gameObject.SetActive(false);
		
		// With no reward entry the slots stay hidden and the method ends here.
		RewardData.RewardInfo? rInfo = RewardData.I.GetRewardInfo(qInfo.RewardIndex);
		if(rInfo == null) {
			return;
		}
		
		// Up to four prize entries are read, and entries of type None are skipped. Only quests 6,
		// 16, 28 and 39 also show the master slot. Prizes that map to the same slot overwrite each
		// other, so the later one wins.
		for(int i = 0; i < 4; i++) {
			if(rInfo.Value.PrizeDatas[i].Type != EUtil.RewardType.None) {
				if(SelectQuest == 6 || SelectQuest == 16 || SelectQuest == 28 || SelectQuest == 39) {
					SettingReward(qInfo, rInfo.Value.PrizeDatas[i], true);
				}
				else {
					SettingReward(qInfo, rInfo.Value.PrizeDatas[i], false);
				}
			}
		}
	}
	
	/// <summary>
	/// Fills the one slot that matches the prize type. CardPiece and every unlisted type share the
	/// piece slot.
	/// </summary>
	void SettingReward(QuestData.QuestInfo qInfo, RewardData.PrizeData pD, bool isMaster = false) {
		switch(pD.Type) {
		case EUtil.RewardType.Gold:
			gold.gameObject.SetActive(true);
			gold.FindChild("text").GetComponent<UILabel>().text = LangData.Get("Text_Gold");
			gold.FindChild("Result").GetComponent<UILabel>().text = pD.Value.ToString();
			break;
		case EUtil.RewardType.Ohoo:		
			ohoo.gameObject.SetActive(true);
			ohoo.FindChild("text").GetComponent<UILabel>().text = LangData.Get("Text_1109");
			ohoo.FindChild("Result").GetComponent<UILabel>().text = pD.Value.ToString();
			break;
		case EUtil.RewardType.Card:
			hero.gameObject.SetActive(true);
			MobData.MobInfo mInfo = MobData.I.GetMobInfo(pD.SubIndex).Value;

			// The monster portrait is loaded from a path built from the mob's Icon value.
			Texture tMon = Resources.Load(CFunc.SetString("Image/Mon/Mon" + mInfo.Icon), typeof(Texture)) as Texture;
			hero.FindChild("img").GetComponent<UITexture>().mainTexture = tMon;
			hero.FindChild("property").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture(mInfo.eProperty);
			hero.FindChild("Result").GetComponent<UILabel>().text = LangData.Get(mInfo.Name);

			// Ratings 1 to 7 each pick a star sprite; any other rating keeps the sprite name the
			// slot already had.
			UISprite starSprite = hero.transform.FindChild("star").GetComponent<UISprite>();
			if(mInfo.Rating == 1)
				starSprite.spriteName = "star_13";
			else if(mInfo.Rating == 2)
				starSprite.spriteName = "star_09";
			else if(mInfo.Rating == 3)
				starSprite.spriteName = "star_12";
			else if(mInfo.Rating == 4)
				starSprite.spriteName = "star_10";
			else if(mInfo.Rating == 5)
				starSprite.spriteName = "star_14";
			else if(mInfo.Rating == 6)
				starSprite.spriteName = "star_08";
			else if(mInfo.Rating == 7)
				starSprite.spriteName = "star_11";
			starSprite.MakePixelPerfect();		
			break;
		case EUtil.RewardType.Exp:		
			exp.gameObject.SetActive(true);
			exp.FindChild("text").GetComponent<UILabel>().text = LangData.Get("Text_561")+" "+LangData.Get("Text_790");
			exp.FindChild("Result").GetComponent<UILabel>().text = pD.Value.ToString();
			break;
		// Stickers use a fixed caption and star, and the image path is "Image/Item/" plus SubIndex
		// and "_0".
		case EUtil.RewardType.Sticker:
			item.gameObject.SetActive(true);
			item.FindChild("Result").GetComponent<UILabel>().text = LangData.Get("Text_1110");
			item.FindChild("star").GetComponent<UISprite>().spriteName = "star_12";
			item.FindChild("star").GetComponent<UISprite>().MakePixelPerfect();
			
			Texture texItem = Resources.Load(CFunc.SetString("Image/Item/"+pD.SubIndex.ToString()+"_0"), typeof(Texture)) as Texture;
			item.FindChild("img").GetComponent<UITexture>().mainTexture = texItem;
			item.FindChild("img").GetComponent<UITexture>().MakePixelPerfect();
			break;
		case EUtil.RewardType.CardPiece:
			piece.gameObject.SetActive(true);
			Texture texPiece = Resources.Load(CFunc.SetString("Image/Piece/Piece_"+pD.SubIndex), typeof(Texture)) as Texture;
			piece.FindChild("img").GetComponent<UITexture>().mainTexture = texPiece;

			piece.FindChild("Result").GetComponent<UILabel>().text = pD.Value.ToString();
			break;
		// Other types load an icon named by the enum's numeric value; a type whose value is 9
		// loads "Image/RewardIcon/9". The label reads "<reward text> x <amount>".
		default:
			piece.gameObject.SetActive(true);
			string pieceImagePath = string.Format("Image/RewardIcon/{0}", (int)pD.Type);
			Texture rewardTable = Resources.Load(pieceImagePath, typeof(Texture)) as Texture;
			piece.FindChild("img").GetComponent<UITexture>().mainTexture = rewardTable;
			
			piece.FindChild("Result").GetComponent<UILabel>().text = string.Format("{0} x {1}", CFunc.GetRewardText(pD.Type), pD.Value);
			break;
		}
		
		// The quest index picks Quest1 to Quest4 of the QuestRewardMaster row for the user's first
		// master. That value is then looked up in MasterData to get the portrait and name.
		if(isMaster){
			master.gameObject.SetActive(true);
			if(SingletonMono<Managers>.I.UserInfo.FirstMasterIndex > -1)
			{
				int mIndex = 0;
				switch(SelectQuest)
				{
				case 6:
					mIndex = QuestRewardMaster.I.GetQuest(SingletonMono<Managers>.I.UserInfo.FirstMasterIndex).Value.Quest1;
					break;
				case 16:
					mIndex = QuestRewardMaster.I.GetQuest(SingletonMono<Managers>.I.UserInfo.FirstMasterIndex).Value.Quest2;
					break;
				case 28:
					mIndex = QuestRewardMaster.I.GetQuest(SingletonMono<Managers>.I.UserInfo.FirstMasterIndex).Value.Quest3;
					break;
				case 39:
					mIndex = QuestRewardMaster.I.GetQuest(SingletonMono<Managers>.I.UserInfo.FirstMasterIndex).Value.Quest4;
					break;
				}
				
				MasterData.MasterInfo mInfo = MasterData.I.GetMasterInfo(mIndex).Value;
				Texture tMon = Resources.Load("Image/Player/"+mInfo.Texture, typeof(Texture)) as Texture;
				master.FindChild("img").GetComponent<UITexture>().mainTexture = tMon;
				master.FindChild("Result").GetComponent<UILabel>().text = LangData.Get(mInfo.Name);
			}
			else
			{
				Debug.Log("Not Find MasterData!!!");
			}
		}
	}
	
	void Update () {
		
	}
	
	/// <summary>
	/// The clicked button is identified by the GameObject name of UIButton.current, so the prefab's
	/// button names must match these strings.
	/// </summary>
	public void OnBtnClick() {
		GameObject btn = UIButton.current.gameObject;
		if(btn.name.Equals("YesBtn")) {
			if(tType == EUtil.TalkType.Start) {
				// Before a battle starts, the selected deck and team are checked; an empty team
				// opens a Yes/No popup and leaves the talk open. Choosing yes closes the talk and
				// opens deck setting.
				UserManager.teamInfo tInfo = SingletonMono<Managers>.I.UserInfo.GetTeamInfo(CFunc.GetOption().BattleDeck, CFunc.GetOption().BattleTeam);
				if(tInfo.IsAllEmpty()) {
					PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.BattleSlotCheck, LangData.Get("Text_1093"), LangData.Get("Text_213"), delegate(bool result) {
						if(result)
						{
							Delete();
							CFunc.GetUICM().SetUICommand(UIManager.UICommand.DeckSetting, EUtil.MainUIMode.TopMenu);
						}
					}, string.Empty, string.Empty, string.Empty);
					return;
				}
				// The battle and map managers get the quest flag, the map and the NPC's master
				// index before any stage change.
				SingletonMono<Managers>.I.Battle.IsQuest = true;
				SingletonMono<Managers>.I.Map.IsBossMap = false;
				
				SingletonMono<Managers>.I.Map.CurrentMapID = qInfo.MapIndex;
				
				NpcData.NpcInfo nInfo = NpcData.I.GetNpc(qInfo.NpcIndex).Value;
				SingletonMono<Managers>.I.Map.CurrentMapNPC = nInfo.MasterIndex;
				
				// The quest type string chooses the game mode and battle type; all three battle
				// types then load the battle zone with the quest's map image.
				if(qInfo.type.Equals("DungeonMaster")) { // master dungeon
					CFunc.eGameMode = EUtil.GameMode.Run;
					SingletonMono<Managers>.I.Battle.MainBattleType = EUtil.BattleType.AI;
					SingletonMono<Managers>.I.Stage.Next(EUtil.MapType.BattleZone, qInfo.MapImage, EUtil.BGType.Black);
				} else if(qInfo.type.Equals("Dungeon")) { // Common dungeon
					CFunc.eGameMode = EUtil.GameMode.Run;
					SingletonMono<Managers>.I.Battle.DungeonType = EUtil.DungeonType.Common;
					SingletonMono<Managers>.I.Battle.MainBattleType = EUtil.BattleType.Dungeon;
					SingletonMono<Managers>.I.Stage.Next(EUtil.MapType.BattleZone, qInfo.MapImage, EUtil.BGType.Black);
				} else if(qInfo.type.Equals("Duel")) { // duel
					CFunc.eGameMode = EUtil.GameMode.BattleReady;
					SingletonMono<Managers>.I.Battle.MainBattleType = EUtil.BattleType.Tournament;
					
					SingletonMono<Managers>.I.Map.CurrentTourment = (TournamentData.TournamentInfo?)TournamentData.I.
						GetTournament(qInfo.TournamentName, qInfo.TournamentIndex).Value;

					SingletonMono<Managers>.I.Stage.Next(EUtil.MapType.BattleZone, qInfo.MapImage, EUtil.BGType.Black);
				}
				//서브퀘(팀원 데려오기/일일임무/현상수배)
				else if(qInfo.type.Equals("Friend")) {
					SingletonMono<Managers>.I.QuestMgr.IsProcessQuest = EUtil.ExtraQuestType.Process;
					DestroyImmediate(this.gameObject);
					Camera.main.GetComponent<CameraEventVillage>().NpcCameraTalkReverse();
				} else if(qInfo.type.Equals("Daily")) {
					SingletonMono<Managers>.I.QuestMgr.IsProcessQuest = EUtil.ExtraQuestType.Process;
					DestroyImmediate(this.gameObject);
					Camera.main.GetComponent<CameraEventVillage>().NpcCameraTalkReverse();
				} else if(qInfo.type.Equals("Expedition")) {
					SingletonMono<Managers>.I.QuestMgr.IsProcessQuest = EUtil.ExtraQuestType.Process;
					DestroyImmediate(this.gameObject);
					Camera.main.GetComponent<CameraEventVillage>().NpcCameraTalkReverse();
				} else if(qInfo.type.Equals("Piece")) {
					SingletonMono<Managers>.I.QuestMgr.IsProcessQuest = EUtil.ExtraQuestType.Process;
					DestroyImmediate(this.gameObject);
					Camera.main.GetComponent<CameraEventVillage>().NpcCameraTalkReverse();
				}
				else if(qInfo.type.Equals("DuelContents")) {
					SingletonMono<Managers>.I.QuestMgr.IsProcessQuest = EUtil.ExtraQuestType.Process;
					DestroyImmediate(this.gameObject);
					Camera.main.GetComponent<CameraEventVillage>().NpcCameraTalkReverse();
				}
				else
					SetupTalk(EUtil.TalkType.Yes);
				
			} else {
				 Delete();
			}
		} else if(btn.name.Equals("NoBtn")) {
			if(tType == EUtil.TalkType.Start) {
				SetupTalk(EUtil.TalkType.No);
			} else {
				Delete();
			}
			
		} else if(btn.name.Equals("ConfirmBtn")) {
			if(tType == EUtil.TalkType.Start) {
			} else if(tType == EUtil.TalkType.Yes) {
				SingletonMono<Managers>.I.Battle.IsQuest = false;
				SingletonMono<Managers>.I.QuestMgr.IsProcessQuest = EUtil.ExtraQuestType.None;
				
				CFunc.GetHUDC().DeleteQuestMark(SingletonMono<Managers>.I.UserInfo.QuestNum);
				
				UIQuestResult.SetActive(true, SingletonMono<Managers>.I.UserInfo.QuestNum, rewardList, isLevelup);

				SingletonMono<Managers>.I.Stage.SetVillage(true);
			} else if(tType == EUtil.TalkType.No) {
				Camera.main.GetComponent<CameraEventVillage>().NpcCameraTalkReverse();
			} else if(tType == EUtil.TalkType.Failed) {
				Camera.main.GetComponent<CameraEventVillage>().NpcCameraTalkReverse();
			}
			
			DestroyImmediate(this.gameObject);
		} else if (btn.name.Equals("NextBtn")) {
			if(tType == EUtil.TalkType.Start) {
				page_start++;
				if(page_start >= qInfo.Dialog_S_End) {
					page_start = qInfo.Dialog_S_End;
					NextBtn.gameObject.SetActive(false);
					reward.gameObject.SetActive(true);
					YesBtn.GetComponent<UIButton>().isEnabled = true;
					NoBtn.GetComponent<UIButton>().isEnabled = true;
					YesBtn.FindChild("Label").GetComponent<UILabel>().color = ActiveColor;
					NoBtn.FindChild("Label").GetComponent<UILabel>().color = ActiveColor;
				}
				Subject.GetComponent<UILabel>().text = LangData.Get(""+page_start);
			} else if(tType == EUtil.TalkType.Yes) {
				page_start++;
				if(page_start >= qInfo.Dialog_E_Yes_End) {
					page_start = qInfo.Dialog_E_Yes_End;
					NextBtn.gameObject.SetActive(false);
					ConfirmBtn.GetComponent<UIButton>().isEnabled = true;
					YesBtn.FindChild("Label").GetComponent<UILabel>().color = ActiveColor;
					NoBtn.FindChild("Label").GetComponent<UILabel>().color = ActiveColor;
				}
				Subject.GetComponent<UILabel>().text = LangData.Get(""+page_start);
			} else if(tType == EUtil.TalkType.No) {
				page_start++;
				if(page_start >= qInfo.Dialog_E_No_End) {
					page_start = qInfo.Dialog_E_No_End;
					NextBtn.gameObject.SetActive(false);
					ConfirmBtn.GetComponent<UIButton>().isEnabled = true;
					YesBtn.FindChild("Label").GetComponent<UILabel>().color = ActiveColor;
					NoBtn.FindChild("Label").GetComponent<UILabel>().color = ActiveColor;
				}
				Subject.GetComponent<UILabel>().text = LangData.Get(""+page_start);
			}		

		}
	}

	/// <summary>
	/// Closes without Delete, so the HUD's NPC quest markers and village display are not turned
	/// back on.
	/// </summary>
	public void OnEscapekey() {
		Camera.main.GetComponent<CameraEventVillage>().NpcCameraTalkReverse();
		DestroyImmediate(gameObject);
	}

	/// <summary>
	/// Returns null when no window is enabled.
	/// </summary>
	public static UITalk GetInst() {
		return s_inst;
	}

	public static bool GetActive() {
		if(s_inst == null)
			return false;
		return s_inst.gameObject.activeSelf;
	}
	
	/// <summary>
	/// With true, the window is created if needed and gets the quest and return flag before Start.
	/// With false, it is deactivated first so OnDisable clears s_inst at once, while Destroy only
	/// finishes at the end of the frame.
	/// </summary>
	public static void SetActive(bool bActive, int questIndex = 0, bool isReturn = false) {
		UITalk agent = null;
		if(bActive == true) {
			agent = Inst;
			agent.IsReturn = isReturn;
			agent.SelectQuest = questIndex;
		} else {
			agent = s_inst;
			if(agent) {
				if(agent.gameObject.activeSelf)
					agent.gameObject.SetActive(false);
				Destroy(agent.gameObject);
			}
		}
	}
}
