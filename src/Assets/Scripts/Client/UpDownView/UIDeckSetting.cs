/*
 * Shows the deck-setting screen: three deck buttons choose which deck is shown, and three team
 * panels each show up to four hero cards, a rank badge and a summed cost. The screen exists as one
 * instance, created from a prefab by SetActive(true) and destroyed by SetActive(false), and Open
 * then picks the deck and draws it. Every button goes through OnButtonClick, which tells them
 * apart by name. Each deck or team change ends in DeckSetting, which redraws all three panels from
 * the user data. state toggles a swap mode in which the changeDeck panel replaces the team
 * details.
 */
using UnityEngine;

public class UIDeckSetting : MonoBehaviour
{
	public enum eState
	{
		None,
		ChangeDeck,
	};

	/// <summary>
	/// Panel visible only while in swap mode; DeckSetting hides it on every redraw.
	/// </summary>
	public GameObject changeDeck = null;

	/// <summary>
	/// Indexed by deck 0-2 and team 0-2; InitString, ChangeState and DeckSetting loop over three
	/// entries of each array.
	/// </summary>
	public UIButton[] DeckBtns = null;
	public GameObject[] TeamBtns = null;
	/// <summary>
	/// Filled in Awake from each team's TeamNumbers child; DeckSetting shows entry i once team i
	/// holds any hero.
	/// </summary>
	private GameObject[] teamNumbers = new GameObject[3];
	[HideInInspector]
	public eState state = 0;

	// 싱글턴으로 동작하도록
	private static UIDeckSetting s_inst = null;
	/// <summary>
	/// Instantiating the prefab runs OnEnable on the new object, which stores it in s_inst, so the
	/// getter can return the fresh instance without searching for it.
	/// </summary>
	private static UIDeckSetting Inst
	{
		get
		{
			if (s_inst == null)
			{
				GameObject obj = (GameObject)Instantiate(Resources.Load("UI/UIDeckSetting", typeof(GameObject)),
														Vector3.zero, Quaternion.identity);
				obj.name = "UIDeckSetting";
				CFunc.UIChildAttach(obj);
				obj.gameObject.transform.localPosition = Vector3.zero;
				obj.gameObject.transform.localScale    = Vector3.one;
			}
			return s_inst;
		}
	}
	/// <summary>
	/// Unlike Inst, this never creates the screen and returns null when none is open.
	/// </summary>
	public static UIDeckSetting GetInst()
	{
		return s_inst;
	}
	void OnEnable()
	{
		s_inst = this;
	}
	/// <summary>
	/// SetActive(false) deactivates before destroying, so this clears the reference before the
	/// object is gone.
	/// </summary>
	void OnDisable()
	{
		s_inst = null;
	}

	public static bool GetActive()
	{
		if (s_inst == null)
		{
			return false;
		}

		return s_inst.gameObject.activeSelf;
	}
	/// <summary>
	/// Opening only creates the screen if it is absent; choosing and drawing a deck is left to
	/// Open.
	/// </summary>
	public static void SetActive(bool bActive)
	{
		UIDeckSetting inst = null;
		if (bActive == true)
		{
			inst = Inst;
		}
		else
		{
			inst = s_inst;
			if (inst)
			{
				if (inst.gameObject.activeSelf == true)
				{
					inst.gameObject.SetActive(false);
				}
				Destroy(inst.gameObject);
			}
		}
	}

	// Use this for initialization
	void Awake()
	{
		// Done in Awake, which runs during Instantiate, so DeckSetting can use the array even when
		// it runs before Start.
		teamNumbers[0] = transform.FindChild("Team1").FindChild("TeamNumbers").gameObject;
		teamNumbers[1] = transform.FindChild("Team2").FindChild("TeamNumbers").gameObject;
		teamNumbers[2] = transform.FindChild("Team3").FindChild("TeamNumbers").gameObject;
	}

	void Start()
	{
		InitString();
	}

	// 텍스트 함수
	void InitString()
	{
		// 타이틀 이름
		transform.FindChild("DetailTop").FindChild("topname").GetComponent<UILabel>().text
			= LangData.Get("Text_183");

		transform.FindChild("BottomButton").FindChild("DeckAutoBtn").FindChild("Label").GetComponent<UILabel>().text
			= LangData.Get("Text_184");
		transform.FindChild("BottomButton").FindChild("DeckChangeBtn").FindChild("Label").GetComponent<UILabel>().text
			= LangData.Get("Text_185");

		for (int i = 0; i < 3; ++i)
		{
			string text = string.Format("{0} {1}", i + 1, LangData.Get("Text_Deck"));
			DeckBtns[i].transform.FindChild("Label").GetComponent<UILabel>().text = text;
		}

		for (int i = 0; i < 3; ++i)
		{
			string text = string.Empty;
			// Korean keeps the number and team word on one line; other languages put the team word
			// on a second line under the number.
			if (LangData.lType == EUtil.Language.Korean)
			{
				text = string.Format("{0} {1}", i + 1, LangData.Get("Text_Team"));
			}
			else
			{
				text = string.Format("{0}\n{1}", i + 1, LangData.Get("Text_Team"));
			}
			TeamBtns[i].transform.FindChild("TeamName").GetComponent<UILabel>().text = text;

			TeamBtns[i].transform.FindChild("Cost").FindChild("CostLabel").GetComponent<UILabel>().text
				= LangData.Get("Text_408");
		}
	}

	// Update is called once per frame
	void Update()
	{
	}

	public void Open()
	{
		// Until tutorial step 3 is cleared, the screen forces deck 0, shows the deck tutorial
		// popup and loads the tutorial deck; afterwards it starts on the saved battle deck and
		// resets the tutorial deck data.
		if (!Managers.I.Tutorial.GetTutorialClear(3))
		{
			UITutorialPopup.SetActive(true, EUtil.TutorialIndex.Deck, LangData.Get("Text_187"));

			Managers.I.UserInfo.SetTutorialInitDeck(0);
			CFunc.GetUICM().SelectDeck = 0;
		}
		else
		{
			CFunc.GetUICM().SelectDeck = CFunc.GetOption().BattleDeck;
			// 튜토리얼에서 저장한 데이터로
			// 덱 셋팅을 해준다
			Managers.I.UserInfo.ResetTutorialDeck(0);
		}

		DeckSetting(CFunc.GetUICM().SelectDeck);
	}

	/// <summary>
	/// Returns false when the back press was used up leaving swap mode and redrawing; returns true
	/// when this screen has nothing to undo.
	/// </summary>
	public bool Back()
	{
		if (state == eState.ChangeDeck)
		{
			state = eState.None;
			ChangeState(state);

			DeckSetting(CFunc.GetUICM().SelectDeck);
			changeDeck.SetActive(false);
			return false;
		}
		return true;
	}

	/// <summary>
	/// For every team, cost, rank badge, name and open button are shown only in None and all four
	/// are hidden in ChangeDeck.
	/// </summary>
	void ChangeState(eState state)
	{
		for (int i = 0; i < 3; ++i)
		{
			TeamBtns[i].transform.FindChild("Cost").gameObject.SetActive(state == eState.None);
			TeamBtns[i].transform.FindChild("Class").gameObject.SetActive(state == eState.None);
			TeamBtns[i].transform.FindChild("TeamName").gameObject.SetActive(state == eState.None);
			TeamBtns[i].transform.FindChild(string.Format("Team{0}Btn", i + 1)).gameObject.SetActive(state == eState.None);
		}
	}

	// 버튼 함수
	public void OnButtonClick()
	{
		// Buttons are matched by GameObject name, so a renamed button in the prefab matches no
		// branch and does nothing.
		if (UIButton.current.name.Equals("Team1Btn"))
		{
			CFunc.GetUICM().SelectTeam = 0;
			// Team buttons record the team index and hand over to the team-setting screen through
			// the UI manager.
			CFunc.GetUICM().SetUICommand(UIManager.UICommand.TeamSetting, EUtil.MainUIMode.TopMenu);
		}
		else if (UIButton.current.name.Equals("Team2Btn"))
		{
			CFunc.GetUICM().SelectTeam = 1;
			CFunc.GetUICM().SetUICommand(UIManager.UICommand.TeamSetting, EUtil.MainUIMode.TopMenu);
		}
		else if (UIButton.current.name.Equals("Team3Btn"))
		{
			CFunc.GetUICM().SelectTeam = 2;
			CFunc.GetUICM().SetUICommand(UIManager.UICommand.TeamSetting, EUtil.MainUIMode.TopMenu);
		}
		else if (UIButton.current.name.Equals("Deck1Btn"))
		{
			state = eState.None;
			ChangeState(state);

			CFunc.GetUICM().SelectDeck = 0;
			// Each deck button leaves swap mode, makes that deck current, saves the choice through
			// the option object and redraws.
			CFunc.GetOption().SaveBattleDeckTeam(0, 0);
			DeckSetting(0);
		}
		else if (UIButton.current.name.Equals("Deck2Btn"))
		{
			state = eState.None;
			ChangeState(state);

			CFunc.GetUICM().SelectDeck = 1;
			CFunc.GetOption().SaveBattleDeckTeam(1, 0);
			DeckSetting(1);
		}
		else if (UIButton.current.name.Equals("Deck3Btn"))
		{
			state = eState.None;
			ChangeState(state);

			CFunc.GetUICM().SelectDeck = 2;
			CFunc.GetOption().SaveBattleDeckTeam(2, 0);
			DeckSetting(2);
		}
		else if (UIButton.current.name.Equals("Change1TeamBtn"))
		{
			// The swap buttons exchange two team positions in the current deck (indices 0-1, 1-2
			// and 0-2), then leave swap mode and redraw.
			Managers.I.UserInfo.SetDeckSlotPosChange(CFunc.GetUICM().SelectDeck, 0, 1);
			state = eState.None;
			ChangeState(state);
			DeckSetting(CFunc.GetUICM().SelectDeck);
		}
		else if (UIButton.current.name.Equals("Change2TeamBtn"))
		{
			Managers.I.UserInfo.SetDeckSlotPosChange(CFunc.GetUICM().SelectDeck, 1, 2);
			state = eState.None;
			ChangeState(state);
			DeckSetting(CFunc.GetUICM().SelectDeck);
		}
		else if (UIButton.current.name.Equals("Change3TeamBtn"))
		{
			Managers.I.UserInfo.SetDeckSlotPosChange(CFunc.GetUICM().SelectDeck, 0, 2);
			state = eState.None;
			ChangeState(state);
			DeckSetting(CFunc.GetUICM().SelectDeck);
		}
		else if (UIButton.current.name.Equals("DeckAutoBtn"))
		{
			if (state == eState.ChangeDeck)
			{
				state = eState.None;
				ChangeState(state);

				changeDeck.SetActive(false);
			}
			UserManager.teamInfo[] team = new UserManager.teamInfo[3];
			System.Collections.Generic.List<int> AutoSelectList = Managers.I.UserInfo.GetAutoDeckSetting(CFunc.GetUICM().SelectDeck, false);
			// If the automatic pick equals the current deck, nothing is rebuilt or saved.
			if (Managers.I.UserInfo.IsSameDeck(CFunc.GetUICM().SelectDeck, AutoSelectList))
			{
				AutoSelectList.Clear();
				return;
			}
			for (int i = 0; i < 3; ++i)
			{
				team[i] = new UserManager.teamInfo();
				team[i].index = i;
			}

			// The list is split into teams of four in order: cnt is the slot within a team, and
			// the first id of each group also becomes leader. For example, twelve ids fill team 0
			// with items 0-3, team 1 with 4-7 and team 2 with 8-11.
			int cnt = 0;
			int teamCnt = 0;
			for (int i = 0; i < AutoSelectList.Count; ++i)
			{
				switch (cnt)
				{
					case 0:
						team[teamCnt].mobAccountIndex0 = AutoSelectList[i];
						team[teamCnt].leaderIndex = AutoSelectList[i];
						break;
					case 1:
						team[teamCnt].mobAccountIndex1 = AutoSelectList[i];
						break;
					case 2:
						team[teamCnt].mobAccountIndex2 = AutoSelectList[i];
						break;
					case 3:
						team[teamCnt].mobAccountIndex3 = AutoSelectList[i];
						break;
				}
				++cnt;
				// After slot 3 the counter wraps to 0 and the next team begins.
				if (cnt > 3)
				{
					cnt = 0;
					++teamCnt;
				}
			}
			AutoSelectList.Clear();

			Managers.I.UserInfo.SetDeckSlotChange(CFunc.GetUICM().SelectDeck, team[0], team[1], team[2]);
			DeckSetting(CFunc.GetUICM().SelectDeck);
		}
		else if (UIButton.current.name.Equals("DeckChangeBtn"))
		{
			// Toggles swap mode, showing or hiding the changeDeck panel together with the team
			// details.
			if (state != eState.ChangeDeck)
			{
				state = eState.ChangeDeck;
				ChangeState(state);

				changeDeck.SetActive(true);
			}
			else
			{
				state = eState.None;
				ChangeState(state);

				changeDeck.SetActive(false);
			}
		}
	}

	// 덱 세팅, Deck 번호 받아서
	public void DeckSetting(int deckNum)
	{
		// Redraws all three team panels of deckNum; hiding the panel here removes swap mode
		// visually on any redraw, though state itself is left unchanged.
		changeDeck.SetActive(false);

		for (int i = 0; i < 3; ++i)
		{
			// The current deck's button is disabled so it can't be chosen again; the other two
			// stay enabled.
			DeckBtns[i].isEnabled = (i == deckNum) ? false : true;

			UserManager.teamInfo tInfo = Managers.I.UserInfo.GetTeamInfo(deckNum, i);
			Transform teamClassTran = TeamBtns[i].transform.FindChild("Class");
			// An empty team hides its rank badge; otherwise the rank sprite comes from the
			// attribute totals of team i in the selected deck.
			if (tInfo.IsAllEmpty())
			{
				teamClassTran.gameObject.SetActive(false);
			}
			else
			{
				teamNumbers[i].SetActive(true);
                teamClassTran.gameObject.SetActive(true);
                
                float MHP = 0, RDEF = 0, MDEF = 0, Touch = 0, Score = 0;
                Managers.I.UserInfo.GetAttributeTeamValue(CFunc.GetUICM().SelectDeck, i, out MHP, out RDEF, out MDEF, out Touch, out Score);
                string rank = CFunc.GetRank(MHP, RDEF, MDEF, Touch, Score);
                teamClassTran.FindChild("Class").GetComponent<UISprite>().spriteName = rank;
                teamClassTran.FindChild("Class").GetComponent<UISprite>().MakePixelPerfect();
			}

			// DefaultSetttingCard adds each shown card's cost to resultCost, so the label reads
			// the sum for present heroes against TeamCost. For example, costs 5, 3 and 4 with one
			// empty slot give 12 before the slash.
			int resultCost = 0;
			DefaultSetttingCard(i, 0, tInfo.mobAccountIndex0, ref resultCost);
			DefaultSetttingCard(i, 1, tInfo.mobAccountIndex1, ref resultCost);
			DefaultSetttingCard(i, 2, tInfo.mobAccountIndex2, ref resultCost);
			DefaultSetttingCard(i, 3, tInfo.mobAccountIndex3, ref resultCost);

			TeamBtns[i].transform.FindChild("Cost").FindChild("Cost").GetComponent<UILabel>().text
				= string.Format("{0} / {1}", resultCost, Managers.I.UserInfo.TeamCost);
		}
	}//end func

	/// <summary>
	/// Fills card slot slotIndex of team teamNum, where MobAccountID -1 marks an empty slot. The
	/// card is hidden and adds no cost when the slot is empty, the hero is not found or its mob
	/// data is missing.
	/// </summary>
	void DefaultSetttingCard(int teamNum, int slotIndex, int MobAccountID, ref int cost)
	{
		string cardItem = string.Format("UICardItem{0}", slotIndex);
		GameObject card = TeamBtns[teamNum].transform.FindChild(cardItem).gameObject;

		if (MobAccountID == -1)
		{
			card.SetActive(false);
		}
		else
		{
			UserManager.HeroInfo mInfo = Managers.I.UserInfo.GetHero(MobAccountID);
			if (mInfo == null)
			{
				card.SetActive(false);
				return;
			}

			card.SetActive(true);

			MobData.MobInfo? mobInfo = MobData.I.GetMobInfo(mInfo.MobIndex);
			if (mobInfo != null)
			{
				cost += mobInfo.Value.Cost;
				Transform main = card.transform.FindChild("main");
				
				// Image, Info, Level, Stars, LeaderBg

				// Image, Property
				Texture texture = Resources.Load(CFunc.SetString("Image/Mon/Mon" + mobInfo.Value.Icon), typeof(Texture)) as Texture;
				main.FindChild("Image").GetComponent<UITexture>().mainTexture = texture;
				main.FindChild("Property").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture(mobInfo.Value.eProperty);

				// Info, Level
				main.FindChild("Info1").FindChild("Label").GetComponent<UILabel>().text = mobInfo.Value.Cost.ToString();
				main.FindChild("Level").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_Level") + mInfo.MobLevel.ToString();

				// Heroes at or above the basic max level get a red level label.
				if (mInfo.MobLevel >= EtcData.MonsterBasicMAXLevel)
				{
					main.FindChild("Level").FindChild("Label").GetComponent<UILabel>().color = Color.red;
				}
				else
				{
					main.FindChild("Level").FindChild("Label").GetComponent<UILabel>().color = Color.white;
				}

				//Stars
				Transform Stars = main.FindChild("Stars");
				// Seven star objects are named 0 to 6 and the first Rating of them are shown;
				// Rating 4 shows stars 0-3 and hides 4-6.
				for (int star = 0; star < 7; ++star)
				{
					if (star < mobInfo.Value.Rating)
					{
						Stars.FindChild(star.ToString()).gameObject.SetActive(true);
					}
					else
					{
						Stars.FindChild(star.ToString()).gameObject.SetActive(false);
					}
				}

				//LeaderBg
				Transform LeaderBg = main.FindChild("LeaderBg");
				// The leader marker is optional in the prefab; when present, it shows only for the
				// team's leader in the selected deck.
				if (LeaderBg)
				{
					bool isLeaderMob = Managers.I.UserInfo.CheckSlotLeaderMob(CFunc.GetUICM().SelectDeck, teamNum, MobAccountID);

					// 리더 셋팅
					if (isLeaderMob)
					{
						LeaderBg.gameObject.SetActive(true);
						LeaderBg.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_Leader");
					}
					else
					{
						LeaderBg.gameObject.SetActive(false);
					}
				}
			}
			else
			{
				card.SetActive(false);
			}

		}

	}
}
