/*
 * Shows the end-of-battle result screen: a win or lose banner, gold, experience and play time,
 * then animated trophies, reward slots, newly obtained monster cards and, for tournaments, the
 * player's new league rank. A caller uses the static SetActive to create the single instance from
 * the UI/UIResult prefab and copy the battle results into it. Unity then calls Start, which builds
 * the static parts and launches coroutines. Those coroutines run in a fixed order: trophies lead
 * into the reward reveal, and SetMonster presents the cards before it enables the bottom buttons,
 * which send the player onward through the shared managers.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using EUtil;


public class UIResult : MonoBehaviour {

	/// <summary>
	/// How the player's league rank changed after a tournament battle, worked out in SetRanking and
	/// used only to pick the up, down or no-change arrow sprite.
	/// </summary>
	private enum RankState
	{
		None,
		Up,
		Down,
		Maintain
	}

	/// <summary>
	/// The live instance; OnEnable sets it and OnDisable clears it, so it is null whenever no
	/// result screen is active.
	/// </summary>
	static UIResult	s_inst = null;
	public Transform	rImg;
	public Transform	tPoint;
	public Transform	Detail;
	public Transform	tRanking;
	/// <summary>
	/// Root of the trophy slots back1, back2 and back3 that SetTrophy and SetTrophyBoss fill.
	/// </summary>
	public Transform	t;


	/// <summary>
	/// These results are written by SetActive right after the instance is created and are read
	/// later in Start and the coroutines, so they must be set before the first frame runs.
	/// </summary>
	bool		isVictory = false;
	int			ClearGold = 0;
	int			ClearExp = 0;
	/// <summary>
	/// Number of level trophies to show; Start only runs the trophy chain when this is above zero.
	/// </summary>
	int			ClearLevel = -1;
	/// <summary>
	/// Counts the trophies placed so far; SetTrophy raises it once per step until it passes
	/// ClearLevel.
	/// </summary>
	int			ClearLevelInc = 0;

	/// <summary>
	/// Local positions for the num2 digit sprite: vOne when the rank has one digit, vTwo when it
	/// has two.
	/// </summary>
	Vector3		vOne = new Vector3(-196,5,0);
	Vector3		vTwo = new Vector3(-186,5,0);

	/// <summary>
	/// Drop heroes whose new-card effect has already played during the current SetMonster run, so a
	/// repeated monster index only gets the short wait.
	/// </summary>
	protected List<Body> _NowGetHero = null;
	/// <summary>
	/// Guard shared by the dungeon main button, the exit button and the village button: after any
	/// one of them acts, all three ignore further clicks on this instance.
	/// </summary>
	public bool firstCheck = false;

	/// <summary>
	/// Lazy accessor that creates the screen when none is live. Instantiating the active prefab
	/// runs OnEnable at once, which stores the new component in s_inst, so the getter can return
	/// s_inst after attaching and placing the object.
	/// </summary>
	static UIResult Inst
	{
		get
		{
			if (s_inst == null)
			{
				GameObject go = Instantiate(Resources.Load("UI/UIResult", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
				go.name = "UIResult";
				CFunc.UIChildAttach(go);
				go.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
				go.gameObject.transform.localScale = Vector3.one;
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
	void Reset()
	{
	}

	/// <summary>
	/// Tears the screen down at once: clears the camera animation flag, empties and drops the hero
	/// list, and destroys the object immediately rather than at the end of the frame.
	/// </summary>
	void Delete()
	{
        CFunc.isCameraAni = false;
        _NowGetHero.Clear();
        _NowGetHero = null;
		Reset();
		DestroyImmediate(gameObject);
	}

	/// <summary>
	/// Returns true when a hero with this monster index is already in _NowGetHero; SetMonster uses
	/// it so that each index gets the long card effect at most once.
	/// </summary>
	public bool CheckGetMobIndex(int MobIndex)
	{
		foreach(Body b in this._NowGetHero)
		{
			MobData.MobInfo info = b.Stat.MyData;
			if(info.Index == MobIndex) return true;
		}

		return false;
	}

	bool isLevelUp = false;
	bool isEventGold = false;
	bool isEventExp = false;
	public Transform LevelUpEffect;
	public List<UserManager.RewardItem> rewardItem;

	/// <summary>
	/// Unity calls this after SetActive has filled in the result fields. It hides the battle HUD,
	/// fills the labels, picks one of three layouts (tournament, dungeon or quest), prepares the
	/// reward slots, sets the banner and quest state, and finally starts SetMonster.
	/// </summary>
	void Start()
	{
		if (UIBattleInfo.GetActive())
		{
			UIBattleInfo.SetActive(false);
		}

		rState = RankState.None;
		_NowGetHero = new List<Body>();
		CFunc.GetHUDC().MobGaugeAllDelete();
		Transform d = this.transform.FindChild("Detail");
		d.FindChild("Labelgold").GetComponent<UILabel>().text = LangData.Get("Text_1116");
		// The gold shown is the gold picked up during play plus the clear bonus; it must be read
		// here, before PlayGold is reset to zero further down.
		d.FindChild("Labelgold").FindChild("gold").GetComponent<UILabel>().text = CFunc.T(SingletonMono<Managers>.I.Battle.PlayGold + this.ClearGold);
		d.FindChild("Labelgold").FindChild("event").gameObject.SetActive(isEventGold);

		d.FindChild("Labelexp").GetComponent<UILabel>().text = LangData.Get("Text_9");
		d.FindChild("Labelexp").FindChild("exp").GetComponent<UILabel>().text = CFunc.T(this.ClearExp);
		d.FindChild("Labelexp").FindChild("event").gameObject.SetActive(isEventExp);

		d.FindChild("LabelTime").GetComponent<UILabel>().text = LangData.Get("Text_477");
		d.FindChild("LabelTime").FindChild("time").GetComponent<UILabel>().text = CFunc.SecToFullTime(Mathf.RoundToInt(SingletonMono<Managers>.I.Battle.PlayTime));

		d.FindChild("Labelcard").GetComponent<UILabel>().text = LangData.Get("Text_1118");

		Transform Reward = this.transform.FindChild("Detail").FindChild("RewardItem");

		// Non-quest tournament: the ranking panel is shown with its own button captions, and
		// SetRanking both reports the result to the server and draws the rank row.
		if (!SingletonMono<Managers>.I.Battle.IsQuest && SingletonMono<Managers>.I.Battle.MainBattleType == BattleType.Tournament)
		{
			tRanking.gameObject.SetActive(true);
			Detail.localPosition = new Vector3(0, 98.39452f, 0);

			transform.FindChild("Bottom").FindChild("mainBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1121");
			transform.FindChild("Bottom").FindChild("exitBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1122");
			transform.FindChild("Bottom").FindChild("villageBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_480");

			tRanking.FindChild("Name").GetComponent<UILabel>().text = LangData.Get("Text_382");

			if (isVictory)
				this.SetRanking(true);
			else
				this.SetRanking(false);
		}
		else
		{
			// Non-quest dungeon: the trophy panel and the dungeon title are shown, and the rank
			// row "1" is hidden because there is no league rank here.
			if (!SingletonMono<Managers>.I.Battle.IsQuest)
			{
				t.gameObject.SetActive(true);

				System.Nullable<DungeonData.DungeonInfo> info = DungeonData.I.GetDungeonInfo(CFunc.GetUICM().SelectChapter, CFunc.GetUICM().SelectDungeon);

				tRanking.FindChild("1").gameObject.SetActive(false);

				if (info.Value.Hidden)
				{
					// Hidden dungeons get a prefix text instead of a chapter-dungeon number.
					tRanking.FindChild("Name").GetComponent<UILabel>().text = CFunc.SetString(new string[] { LangData.Get("Text_204"), " ", LangData.Get(info.Value.DungeonName) });
				}
				else
				{
					// The chapter is shown one-based but the dungeon number as stored; for example
					// chapter 0 and dungeon 3 give "1-3" followed by the dungeon name.
					tRanking.FindChild("Name").GetComponent<UILabel>().text =
						CFunc.SetString(new string[] {
							(CFunc.GetUICM().SelectChapter+1).ToString(),"-",CFunc.GetUICM().SelectDungeon.ToString(),
							" ",
							LangData.Get(info.Value.DungeonName)
						});
				}

				// Hidden dungeons always get the single boss trophy; other dungeons get one trophy
				// per clear level, and only when ClearLevel is above zero. Both chains end by
				// starting SetRewardItems.
				if (info.Value.Hidden)
				{
					StartCoroutine(SetTrophyBoss());
				}
				else
				{
					if (ClearLevel > 0)
					{
						StartCoroutine(SetTrophy());
					}
				}
			}
			else
			{
				// Quest battles hide the cards, ranking and trophy panels and move the detail
				// block and banner into a compact layout.
				d.FindChild("Labelcard").gameObject.SetActive(false);
				d.FindChild("cards").gameObject.SetActive(false);
				tRanking.gameObject.SetActive(false);
				t.gameObject.SetActive(false);

				Detail.localPosition = Vector3.zero;
				this.transform.FindChild("R").localPosition = new Vector3(0, 140, 0);
            }

			transform.FindChild("Bottom").FindChild("mainBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_479");
			transform.FindChild("Bottom").FindChild("exitBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1029");
			transform.FindChild("Bottom").FindChild("villageBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_480");
		}

		// All bottom buttons stay hidden until SetMonster has finished presenting the cards; it
		// then enables the ones that fit the battle type.
		transform.FindChild("Bottom").FindChild("mainBtn").gameObject.SetActive(false);
		transform.FindChild("Bottom").FindChild("exitBtn").gameObject.SetActive(false);
		transform.FindChild("Bottom").FindChild("villageBtn").gameObject.SetActive(false);
		transform.FindChild("Bottom").FindChild("ShowVideoBtn").gameObject.SetActive(false);
		// Only the caption uses this amount; the text is built as a localized label followed by "
		// + 5".
		int Showvideo_gemCount = 5;
		transform.FindChild("Bottom").FindChild("ShowVideoBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1109") + " + " + Showvideo_gemCount.ToString();

		// Three fixed reward slots, Reward1 to Reward3. When a reward list is given, slots past
		// its end are shown closed and disabled, and slots within it are shrunk to zero scale so
		// SetRewardItems can grow them in. With two rewards, Reward1 and Reward2 are shrunk and
		// Reward3 shows closed with Text_559. A null list leaves the slots as the prefab has them.
		for (int i = 0; i < 3; ++i)
		{
			string name = string.Format("Reward{0}", i + 1);
			Transform RewardItem = Reward.FindChild(name);

			if (SingletonMono<Managers>.I.Battle.IsQuest)
			{
				RewardItem.gameObject.SetActive(false);
			}
			else
			{
				if (this.rewardItem != null)
				{
					if (i >= this.rewardItem.Count)
					{
						RewardItem.GetComponent<UIButton>().isEnabled = false;
						RewardItem.FindChild("Open").gameObject.SetActive(false);
						RewardItem.FindChild("Close").gameObject.SetActive(true);
						// The second slot (index 1) gets Text_558 on its closed face; slots 0 and
						// 2 get Text_559.
						RewardItem.FindChild("Close").FindChild("Label").GetComponent<UILabel>().text = i == 1 ? LangData.Get("Text_558") : LangData.Get("Text_559");
						RewardItem.FindChild("Close").FindChild("Label2").GetComponent<UILabel>().text = LangData.Get("Text_560");
					}
					else
					{
						RewardItem.transform.localScale = Vector3.zero;
					}
				}
			}

		}

		if (isVictory)
		{
			rImg.GetComponent<UISprite>().spriteName = "gameover_text_win";
		}
		else
		{
			rImg.GetComponent<UISprite>().spriteName = "gameover_text_Lose";
		}

		rImg.GetComponent<UISprite>().MakePixelPerfect();

		MasterData.MasterInfo master = MasterData.I.GetMasterInfo(SingletonMono<Managers>.I.UserInfo.SelectMasterIndex).Value;

		// The quest manager's event state follows the battle outcome.
		if (isVictory)
			SingletonMono<Managers>.I.QuestMgr.eEventState = EUtil.EventState.Victory;
		else
			SingletonMono<Managers>.I.QuestMgr.eEventState = EUtil.EventState.Failed;

		// Resets the collected gold after the gold label has already read it, so the next battle
		// starts counting from zero.
		SingletonMono<Managers>.I.Battle.PlayGold = 0;


		StartCoroutine(SetMonster());
	}

	/// <summary>
	/// Reveals the rewarded slots one by one. For each slot within the reward list it plays a
	/// sound, spawns an effect at the slot, switches it to its open face, tweens its scale from
	/// zero to one over 0.2 seconds, waits for the tween, and then fills the icon and caption
	/// according to the reward type.
	/// </summary>
	IEnumerator SetRewardItems()
	{
		Transform Reward = this.transform.FindChild("Detail").FindChild("RewardItem");

		for (int i = 0; i < 3; ++i)
		{
			string name = string.Format("Reward{0}", i + 1);

			Transform RewardItem = Reward.FindChild(name);

			if (this.rewardItem != null)
				if (i < this.rewardItem.Count)
				{
					SingletonMono<Managers>.I.Sound.EffectSoundPlay(CM_SOUND.SFX_Reward_Effect);

					GameObject effect = (GameObject)Instantiate(Resources.Load("Effect/ui_non", typeof(GameObject)));
					effect.name = "effect";
					effect.transform.parent = Reward;
					effect.transform.localScale = Vector3.one;
					effect.transform.localPosition = RewardItem.transform.localPosition;

					RewardItem.GetComponent<UIButton>().isEnabled = true;
					RewardItem.FindChild("Open").gameObject.SetActive(true);
					RewardItem.FindChild("Close").gameObject.SetActive(false);

					UILabel uiName = RewardItem.FindChild("Open").FindChild("Label").GetComponent<UILabel>();
					UITexture texture = RewardItem.FindChild("Open").FindChild("Texture").GetComponent<UITexture>();
					Transform card = RewardItem.FindChild("Open").FindChild("Card");

					// The open face is hidden during the grow tween and shown again once the wait
					// ends.
					RewardItem.FindChild("Open").gameObject.SetActive(false);

					TweenScale.Begin(RewardItem.gameObject, 0.2f, Vector3.one);
					yield return new WaitForSeconds(0.2f);

					RewardItem.FindChild("Open").gameObject.SetActive(true);

					// Card rewards show a monster card. Card pieces and the listed currency-like
					// types show a plain texture. Any type not listed here keeps whatever the
					// prefab shows.
					switch (rewardItem[i].rType)
					{
						case RewardType.Card:
							{
								card.gameObject.SetActive(true);
								texture.gameObject.SetActive(false);

								System.Nullable<MobData.MobInfo> mob = MobData.I.GetMobInfo(rewardItem[i].SubIndex);

								Transform main = card.FindChild("main");
								Texture t = null;

								// Monster indices below 10000 use their own icon texture; any
								// higher index uses the shared boss image.
								if (mob.Value.Index < 10000)
								{
									t = Resources.Load(CFunc.SetString(new string[] { "Image/Mon/Mon" + mob.Value.Icon }), typeof(Texture)) as Texture;
								}
								else
								{
									t = Resources.Load(CFunc.SetString(new string[] { "Image/Mon/boss" }), typeof(Texture)) as Texture;
								}

								main.transform.FindChild("Image").GetComponent<UITexture>().mainTexture = t;
								main.transform.FindChild("Property").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture(mob.Value.eProperty);

                                //등급
                                Transform stars = main.FindChild("Stars");
                                int istar = 0;

                                // The card has seven star children named "0" to "6"; the first
                                // Rating of them are switched on. For example, a rating of 3 turns
                                // on 0, 1 and 2 and turns off 3 to 6.
                                while (istar < 7)
                                {
                                    if (istar < mob.Value.Rating)
                                    {
                                        stars.FindChild(istar.ToString()).gameObject.SetActive(true);
                                    }
                                    else
                                    {
                                        stars.FindChild(istar.ToString()).gameObject.SetActive(false);
                                    }

                                    istar = istar + 1;
                                };

								uiName.text = LangData.Get(mob.Value.Name);
							}
							break;
						case RewardType.CardPiece:
							{
								card.gameObject.SetActive(false);
								texture.gameObject.SetActive(true);

								// The piece index is SubIndex minus 1000, so a SubIndex of 1005
								// loads Piece_5 and looks up production info 5 for the name.
								int index = rewardItem[i].SubIndex - 1000;

								Texture tPiece = Resources.Load(CFunc.SetString(new string[] { "Image/Piece/Piece_" + index.ToString() }), typeof(Texture)) as Texture;
								texture.mainTexture = tPiece;

								System.Nullable<TrainingProductionData.TrainingProductionInfo> tpi = TrainingProductionData.I.GetTrainingProductionInfo(index);
								uiName.text = LangData.Get(tpi.Value.szPieceName);
							}
							break;
						case RewardType.Exp:
						case RewardType.ActionPoint:
						case RewardType.FriendshipPoint:
						case RewardType.ReputationPoint:
						case RewardType.ClearTicket:
						case RewardType.DuelCoin:
						case RewardType.DuelScore:
						case RewardType.RaidCoin:
						case RewardType.EvolutionStoneBlue:
						case RewardType.EvolutionStoneRed:
						case RewardType.EvolutionStoneOrange:
						case RewardType.EvolutionStoneGreen:
						case RewardType.EvolutionStoneGray:
						case RewardType.Gold:
						case RewardType.Ohoo:
						case RewardType.Sticker:
						case RewardType.Master:
							{
								card.gameObject.SetActive(false);
								texture.gameObject.SetActive(true);

								// The icon path is the numeric value of the reward type, and the
								// caption shows the amount with a leading plus sign.
								string path = string.Format("Image/RewardIcon/{0}", (int)rewardItem[i].rType);
								Texture t = Resources.Load(path, typeof(Texture)) as Texture;
								texture.mainTexture = t;
								uiName.text = CFunc.SetString(new string[] { "+", rewardItem[i].Value.ToString() });
							}
							break;
					}
				}
		}
	}

	/// <summary>
	/// Boss trophy: hides the outer slots back1 and back3, waits 0.2 seconds, places a single
	/// trophy in the middle slot back2, and then starts the reward reveal.
	/// </summary>
	IEnumerator SetTrophyBoss()
	{
		t.transform.FindChild("back1").gameObject.SetActive(false);
		t.transform.FindChild("back3").gameObject.SetActive(false);

		yield return new WaitForSeconds(0.2f);

		SingletonMono<Managers>.I.Sound.EffectSoundPlay(CM_SOUND.SFX_Trophy);

		GameObject g = (GameObject)Instantiate(Resources.Load("UI/trophy", typeof(GameObject)), Vector3.zero, Quaternion.identity);
		g.name = "trophy";
		g.transform.parent = (t.FindChild("back2")).transform;
		g.transform.localPosition = Vector3.zero;

		StartCoroutine(SetRewardItems());
	}

	/// <summary>
	/// Places level trophies one per step. Each run waits 0.2 seconds, raises ClearLevelInc and,
	/// while it is still within ClearLevel, places a trophy under "back" plus the counter and
	/// starts itself again. With ClearLevel 2, the steps fill back1, then back2, and the third step
	/// starts SetRewardItems. Slot names only go up to back3.
	/// </summary>
	IEnumerator SetTrophy()
	{
		yield return new WaitForSeconds(0.2f);

		++ClearLevelInc;

		// 레벨 트로피 보상이 남아 있다면
		if (ClearLevelInc <= ClearLevel)
		{
			SingletonMono<Managers>.I.Sound.EffectSoundPlay(CM_SOUND.SFX_Trophy);

			GameObject g = (GameObject)Instantiate(Resources.Load("UI/trophy", typeof(GameObject)), Vector3.zero, Quaternion.identity);
			g.name = "trophy";
			string szBackNum = CFunc.SetString(new string[] { "back", ClearLevelInc.ToString() });
			g.transform.parent = (t.FindChild(szBackNum)).transform;
			g.transform.localPosition = Vector3.zero;
			StartCoroutine(SetTrophy());
		}
		else
		{
			StartCoroutine(SetRewardItems());
		}
	}

	RankState rState = RankState.None;
	/// <summary>
	/// Reports the tournament result to the server and shows the player's resulting rank. myRank is
	/// zero-based and is shown as myRank + 1. A rank change is only counted when the player's
	/// league matches this tournament's league and their stored ranking is above this tournament's
	/// index; otherwise the rank is kept and marked Maintain.
	/// </summary>
	void SetRanking(bool isWin)
	{
		Transform tRank = tRanking.FindChild("1");

		TournamentData.LeagueInfo LeagueData = TournamentData.I.GetLeague(SingletonMono<Managers>.I.Map.CurrentTourment.Value.TournamentName);
		int myRank = SingletonMono<Managers>.I.UserInfo.LeagueRanking;

		if (isWin)
		{
			SingletonMono<Managers>.I.Web.SendTournamentClear(WebManager.TournamentResult.Win, SingletonMono<Managers>.I.Map.CurrentLeagueNum, SingletonMono<Managers>.I.Map.CurrentTourment.Value.Index);

			// 0. 현재 리그와 내 리그번호가 같음. => 승리함 
			if (SingletonMono<Managers>.I.UserInfo.LeagueNum == LeagueData.LeagueIndex)
			{
				if (SingletonMono<Managers>.I.UserInfo.LeagueRanking > SingletonMono<Managers>.I.Map.CurrentTourment.Value.Index)
				{
					// A win moves the player one place up and never below rank 0.
					--myRank;
					if (myRank <= 0)
						myRank = 0;

					rState = RankState.Up;
				}
				else
				{
					myRank = SingletonMono<Managers>.I.UserInfo.LeagueRanking;
					rState = RankState.Maintain;
				}
			}
			else
			{
				myRank = SingletonMono<Managers>.I.UserInfo.LeagueRanking;
				rState = RankState.Maintain;
			}
		}
		else
		{
			SingletonMono<Managers>.I.Web.SendTournamentClear(WebManager.TournamentResult.Lose, SingletonMono<Managers>.I.Map.CurrentLeagueNum, SingletonMono<Managers>.I.Map.CurrentTourment.Value.Index);

			// 0. 현재 리그와 내리그 번호가 같음 => 패배함 
			if (SingletonMono<Managers>.I.UserInfo.LeagueNum == LeagueData.LeagueIndex)
			{
				if (SingletonMono<Managers>.I.UserInfo.LeagueRanking > SingletonMono<Managers>.I.Map.CurrentTourment.Value.Index)
				{
					// A loss moves the player one place down and never past the league's
					// tournament count.
					myRank++;
					int maxcnt = TournamentData.I.GetTournamentCount(LeagueData.TournamentName);
					if (myRank >= maxcnt)
						myRank = maxcnt;

					rState = RankState.Down;
				}
				else
				{
					myRank = SingletonMono<Managers>.I.UserInfo.LeagueRanking;
					rState = RankState.Maintain;
				}
			}
			else
			{
				myRank = SingletonMono<Managers>.I.UserInfo.LeagueRanking;
				rState = RankState.Maintain;
			}
		}

		if (tRank)
		{
			tRank.FindChild("name").GetComponent<UILabel>().text = SingletonMono<Managers>.I.UserInfo.NickName;

			// Ranks 1 to 9 use a single digit sprite at vOne, and the top three also get the gold,
			// silver or bronze medal sprite.
			if (myRank + 1 >= 0 && myRank + 1 <= 9)
			{
				tRank.FindChild("num1").gameObject.SetActive(false);
				tRank.FindChild("num2").GetComponent<UISprite>().spriteName = (myRank + 1).ToString();
				tRank.FindChild("num2").localPosition = vOne;
				if (myRank + 1 == 1)
				{
					tRank.FindChild("rank").GetComponent<UISprite>().spriteName = CFunc.SetString(new string[] { "rank_gold" });
				}
				else if (myRank + 1 == 2)
				{
					tRank.FindChild("rank").GetComponent<UISprite>().spriteName = CFunc.SetString(new string[] { "rank_Silver" });
				}
				else if (myRank + 1 == 3)
				{
					tRank.FindChild("rank").GetComponent<UISprite>().spriteName = CFunc.SetString(new string[] { "rank_bronze" });
				}
				else
				{
					tRank.FindChild("rank").GetComponent<UISprite>().spriteName = CFunc.SetString(new string[] { "rank_00" });
				}
			}
			else
			{
				// Two-digit ranks split the text into digit sprites. The first digit always takes
				// the "_w" variant, and the second digit takes it only when it is 1, 2 or 3. For
				// example, myRank 11 shows "12" as "1_w" and "2_w". Only the first two characters
				// are read.
				tRank.FindChild("num2").gameObject.SetActive(true);
				tRank.FindChild("num2").localPosition = vTwo;
				string szRanking = (myRank + 1).ToString();
				tRank.FindChild("num1").GetComponent<UISprite>().spriteName = szRanking[0].ToString() + "_w";

				if (szRanking[1].ToString() == "1" || szRanking[1].ToString() == "2" || szRanking[1].ToString() == "3")
				{
					tRank.FindChild("num2").GetComponent<UISprite>().spriteName = szRanking[1].ToString() + "_w";
				}
				else
				{
					tRank.FindChild("num2").GetComponent<UISprite>().spriteName = szRanking[1].ToString();
				}
			}

			if (rState == RankState.Up)
			{
				tRank.FindChild("updown").GetComponent<UISprite>().spriteName = "change_rank_UP";
				tRank.FindChild("updown").GetComponent<UISprite>().MakePixelPerfect();
			}
			else if (rState == RankState.Down)
			{
				tRank.FindChild("updown").GetComponent<UISprite>().spriteName = "change_rank_down";
				tRank.FindChild("updown").GetComponent<UISprite>().MakePixelPerfect();
			}
			else if (rState == RankState.Maintain)
			{
				tRank.FindChild("updown").GetComponent<UISprite>().spriteName = "change_rank_no_change";
				tRank.FindChild("updown").GetComponent<UISprite>().MakePixelPerfect();
			}
		}
	}

	/// <summary>
	/// Presents the monsters dropped in this battle, then enables the bottom buttons. For each drop
	/// it adds a half-scale card under Detail/cards/{i}. A monster whose index is reported new by
	/// IsNewBookHero, or has already been shown in this run, gets a 0.4 second pause. Any other
	/// monster is recorded and gets a full card effect with a 3 second pause, so the total delay
	/// grows with the number of drops.
	/// </summary>
	IEnumerator SetMonster()
	{
		// 몹 도감 등록을 위해 대기시간 연장 
		yield return new WaitForSeconds(1f);
		for (int i = 0; i < SingletonMono<Managers>.I.Mob.NowBattleDropHero.Count; ++i)
		{
			System.Nullable<MobData.MobInfo> mob = MobData.I.GetMobInfo(SingletonMono<Managers>.I.Mob.NowBattleDropHero[i].Stat.MyData.Index);

			if (mob.HasValue)
			{
				GameObject _itemInfo = Instantiate(Resources.Load("UI/UIResultCardMob")) as GameObject;
				// Card holders are named by their position "0", "1" and so on, so the drop list
				// can be no longer than the number of holders in the prefab.
				_itemInfo.transform.parent = this.transform.FindChild("Detail").FindChild("cards").FindChild(i.ToString());
				_itemInfo.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
				_itemInfo.transform.localPosition = new Vector3(0, 0, -1);

				Texture t = null;

				t = Resources.Load(CFunc.SetString(new string[] { "Image/Mon/Mon" + mob.Value.Icon }), typeof(Texture)) as Texture;

				_itemInfo.transform.FindChild("img").GetComponent<UITexture>().mainTexture = t;
                _itemInfo.transform.FindChild("img").gameObject.name = mob.Value.Index.ToString();
                _itemInfo.transform.FindChild("p").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture(mob.Value.eProperty);

                //등급
                int istar = 0;

                while (istar < 7)
                {

                    if (istar < mob.Value.Rating)
                    {
                        _itemInfo.transform.FindChild(istar.ToString()).gameObject.SetActive(true);
                    }
                    else
                    {
                        _itemInfo.transform.FindChild(istar.ToString()).gameObject.SetActive(false);
                    }

                    istar = istar + 1;
                };

                _itemInfo.name = LangData.Get(mob.Value.Name);
			}

			// IsNewBookHero and the per-run check decide between the short pause and the full
			// effect below.
			if (SingletonMono<Managers>.I.UserInfo.IsNewBookHero(SingletonMono<Managers>.I.Mob.NowBattleDropHero[i].Stat.MyData.Index) || CheckGetMobIndex(SingletonMono<Managers>.I.Mob.NowBattleDropHero[i].Stat.MyData.Index))
			{
				yield return new WaitForSeconds(0.4f);
			}
			else
			{
				// Recording the hero first means a later drop with the same index takes the short
				// path.
				_NowGetHero.Add(SingletonMono<Managers>.I.Mob.NowBattleDropHero[i]);

				GameObject _itemInfo = Instantiate(Resources.Load("UI/UIResultCardEffect")) as GameObject;
				_itemInfo.transform.localPosition = new Vector3(0, 0, -2);

				Texture t = Resources.Load(CFunc.SetString(new string[] { "Image/Mon/Mon" + mob.Value.Icon }), typeof(Texture)) as Texture;
				_itemInfo.transform.FindChild("info").FindChild("img").GetComponent<UITexture>().mainTexture = t;
				_itemInfo.transform.FindChild("info").FindChild("img").gameObject.name = mob.Value.Index.ToString();
				_itemInfo.transform.FindChild("info").FindChild("p").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture(mob.Value.eProperty);
                _itemInfo.transform.FindChild("info").FindChild("name").GetComponent<UILabel>().text = CFunc.SetString(new string[] { LangData.Get("Text_Level"), "1", " ", LangData.Get(mob.Value.Name) });

                //등급
                int istar = 0;

                while (istar < 7)
                {

                    if (istar < mob.Value.Rating)
                    {
                        _itemInfo.transform.FindChild("info").FindChild(istar.ToString()).gameObject.SetActive(true);
                    }
                    else
                    {
                        _itemInfo.transform.FindChild("info").FindChild(istar.ToString()).gameObject.SetActive(false);
                    }

                    istar = istar + 1;
                };

                _itemInfo.name = LangData.Get(mob.Value.Name);

				// The effect's info panel is switched off after being filled; the effect prefab is
				// left to show it.
				_itemInfo.transform.FindChild("info").gameObject.SetActive(false);

				yield return new WaitForSeconds(3f);
			}
		}

		// Emptied once the loop ends, so the next run of the screen starts with no recorded
		// heroes.
		_NowGetHero.Clear();

		// Button sets per battle type: dungeons and other modes offer all three buttons outside
		// quests; raids never show the main button; tournaments show the main button only after a
		// non-quest win. In quests the exit button is the only one shown. The video button is
		// shown only for non-quest dungeons, and only when the ad manager reports the dungeon ad
		// zone ready.
		if (SingletonMono<Managers>.I.Battle.MainBattleType == BattleType.Dungeon)
		{
			if (!SingletonMono<Managers>.I.Battle.IsQuest)
			{
				transform.FindChild("Bottom").FindChild("mainBtn").gameObject.SetActive(true);
				transform.FindChild("Bottom").FindChild("exitBtn").gameObject.SetActive(true);
				transform.FindChild("Bottom").FindChild("villageBtn").gameObject.SetActive(true);
				transform.FindChild("Bottom").FindChild("ShowVideoBtn").gameObject.SetActive(SingletonMono<Managers>.I.AdsMgr.IsReady(AdsManager.AdsZoneType.NormalDungeon));
			}
			else
			{
				transform.FindChild("Bottom").FindChild("mainBtn").gameObject.SetActive(false);
				transform.FindChild("Bottom").FindChild("exitBtn").gameObject.SetActive(true);
				transform.FindChild("Bottom").FindChild("villageBtn").gameObject.SetActive(false);
			}
		}
		else if (SingletonMono<Managers>.I.Battle.MainBattleType == BattleType.Raid)
		{
			if (!SingletonMono<Managers>.I.Battle.IsQuest)
			{
				transform.FindChild("Bottom").FindChild("mainBtn").gameObject.SetActive(false);
				transform.FindChild("Bottom").FindChild("exitBtn").gameObject.SetActive(true);
				transform.FindChild("Bottom").FindChild("villageBtn").gameObject.SetActive(true);
			}
			else
			{
				transform.FindChild("Bottom").FindChild("mainBtn").gameObject.SetActive(false);
				transform.FindChild("Bottom").FindChild("exitBtn").gameObject.SetActive(true);
				transform.FindChild("Bottom").FindChild("villageBtn").gameObject.SetActive(false);
			}
		}
		else if (SingletonMono<Managers>.I.Battle.MainBattleType == BattleType.Tournament)
		{
			if (isVictory)
			{
				if (!SingletonMono<Managers>.I.Battle.IsQuest)
				{
					transform.FindChild("Bottom").FindChild("mainBtn").gameObject.SetActive(true);
					transform.FindChild("Bottom").FindChild("exitBtn").gameObject.SetActive(true);
					transform.FindChild("Bottom").FindChild("villageBtn").gameObject.SetActive(true);
				}
				else
				{
					transform.FindChild("Bottom").FindChild("mainBtn").gameObject.SetActive(false);
					transform.FindChild("Bottom").FindChild("exitBtn").gameObject.SetActive(true);
					transform.FindChild("Bottom").FindChild("villageBtn").gameObject.SetActive(false);
				}
			}
			else
			{
				transform.FindChild("Bottom").FindChild("mainBtn").gameObject.SetActive(false);
				transform.FindChild("Bottom").FindChild("exitBtn").gameObject.SetActive(true);
				transform.FindChild("Bottom").FindChild("villageBtn").gameObject.SetActive(true);
			}
		}
		else
		{
			if (!SingletonMono<Managers>.I.Battle.IsQuest)
			{
				transform.FindChild("Bottom").FindChild("mainBtn").gameObject.SetActive(true);
				transform.FindChild("Bottom").FindChild("exitBtn").gameObject.SetActive(true);
				transform.FindChild("Bottom").FindChild("villageBtn").gameObject.SetActive(true);
			}
			else
			{
				transform.FindChild("Bottom").FindChild("mainBtn").gameObject.SetActive(false);
				transform.FindChild("Bottom").FindChild("exitBtn").gameObject.SetActive(true);
				transform.FindChild("Bottom").FindChild("villageBtn").gameObject.SetActive(false);
			}
		}

		// The drop list is cleared here, after every card has been presented, so it must not be
		// read again for this battle after this coroutine ends.
		SingletonMono<Managers>.I.Mob.NowBattleDropHero.Clear();	// 획득한 몬스터 연출을했으면 Clear

		// The level-up sound and effect come last, after the buttons appear.
		if (isLevelUp)
		{
			SingletonMono<Managers>.I.Sound.EffectSoundPlay(CM_SOUND.SFX_Quick_Win);
			LevelUpEffect.gameObject.SetActive(true);
		}
	}

	void Update()
	{
	}

	/// <summary>
	/// Returns the live instance without creating one; it is null when no screen is active.
	/// </summary>
	public static UIResult GetInst()
	{
		return s_inst;
	}

	/// <summary>
	/// Reports false when there is no instance, otherwise whether its object is active.
	/// </summary>
	public static bool GetActive()
	{
		if (s_inst == null)
		{
			return false;
		}
		return s_inst.gameObject.activeSelf;
	}

	/// <summary>
	/// Opens or closes the screen. Opening creates or reuses the instance through Inst and copies
	/// every result argument into it before Start runs. Closing deactivates the object first, which
	/// runs OnDisable and clears s_inst, and then destroys it. Closing with no live instance does
	/// nothing.
	/// </summary>
	public static void SetActive(bool bActive, bool isVictory, int ClearGold = 0, int ClearExp = 0, int ClearLevel = 0, bool isLevelUp = false, bool isEventGold = false, bool isEventExp = false, List<UserManager.RewardItem> rewardItem = null)
	{
		UIResult a = null;
		if (bActive)
		{
			a = Inst;

			a.isVictory = isVictory;
			a.ClearGold = ClearGold;
			a.ClearExp = ClearExp;
			a.ClearLevel = ClearLevel;
			a.isLevelUp = isLevelUp;
			a.isEventGold = isEventGold;
			a.isEventExp = isEventExp;
			a.rewardItem = rewardItem;
		}
		else
		{
			a = s_inst;

			if (a)
			{
				if (a.gameObject.activeSelf)
				{
					a.gameObject.SetActive(false);
				}

				Destroy(a.gameObject);
			}
		}
	}

	/// <summary>
	/// Dispatches on the name of the clicked NGUI button. Most branches hand off to the shared
	/// managers, which then leave this screen.
	/// </summary>
	public void OnBtnClick()
	{
		if (UIButton.current.gameObject.name.Equals("mainBtn"))
		{
			if (SingletonMono<Managers>.I.Battle.MainBattleType == BattleType.Tournament)
			{
				// The next tournament is the one at the current index minus one, never below zero.
				// For example, index 5 leads to index 4, and index 0 loads tournament 0 again. The
				// map, NPC, league and game mode are then set from it before the battle zone
				// loads.
				int newIndex = SingletonMono<Managers>.I.Map.CurrentTourment.Value.Index;
				--newIndex;
				if (newIndex <= 0)
					newIndex = 0;

				Debug.Log("Next Tournament Index => " + newIndex);
				TournamentData.TournamentInfo nextTournament = TournamentData.I.GetTournament(SingletonMono<Managers>.I.Map.CurrentTourment.Value.TournamentName, newIndex).Value;
				SingletonMono<Managers>.I.Map.CurrentTourment = nextTournament;
				SingletonMono<Managers>.I.Battle.MainBattleType = BattleType.Tournament;
				SingletonMono<Managers>.I.Map.CurrentMapID = nextTournament.MapIndex;
				SingletonMono<Managers>.I.Map.CurrentMapNPC = nextTournament.NpcIndex;

				CFunc.eGameMode = GameMode.Run;
				SingletonMono<Managers>.I.Map.IsBossMap = false;

				SingletonMono<Managers>.I.Map.CurrentLeagueNum = TournamentData.I.GetLeague(nextTournament.TournamentName).LeagueIndex;

				SingletonMono<Managers>.I.Stage.Next(MapType.BattleZone, nextTournament.MapImage, BGType.Black);
			}
			else if (SingletonMono<Managers>.I.Battle.MainBattleType == BattleType.Dungeon)
			{
				if (!firstCheck)
				{
					firstCheck = true;

					if (isLevelUp)
					{
						// A level-up marks the stage so that content restarts when the player
						// returns to the dungeon ready screen.
						SingletonMono<Managers>.I.Stage.IsRePlayerCententStart = true;
					}
					CFunc.GetUICM().exitType = ExitType.CommonDungeonReady;
					this.OnEscapekey();
				}
			}
			else
			{
				// Battle types other than tournament and dungeon return straight to the lobby;
				// this branch is not guarded by firstCheck.
				CFunc.eUIMode = UIMode.Main;
				SingletonMono<Managers>.I.Stage.Next(MapType.LobbyMain, "LobbyMain", BGType.Black);
			}
		}
		else if (UIButton.current.gameObject.name.Equals("exitBtn"))
		{
			if (!firstCheck)
			{
				firstCheck = true;

				CFunc.GetUICM().exitType = ExitType.CommonDungeon;
				this.OnEscapekey();
			}
		}
		else if (UIButton.current.gameObject.name.Equals("villageBtn"))
		{
			if (!firstCheck)
			{
				firstCheck = true;

				CFunc.GetUICM().exitType = ExitType.Village;

				// The level-up flag is passed to the stage manager before leaving for the village.
				SingletonMono<Managers>.I.Stage.isLevelup = isLevelUp;
				this.OnEscapekey();
			}
		}
		else if (UIButton.current.gameObject.name.Equals("ShowVideoBtn"))
		{
			// Plays the dungeon ad each time the button is pressed; SuccessVideo hides the button.
			SingletonMono<Managers>.I.AdsMgr.ShowVideo(AdsManager.AdsZoneType.NormalDungeon);
		}
	}

	/// <summary>
	/// Leaves the result screen through the HUD, passing the battle outcome. Each button branch
	/// sets exitType first, so the HUD receives the chosen destination.
	/// </summary>
	public void OnEscapekey()
	{
		CFunc.GetHUDC().ExitGame(isVictory);
	}

	/// <summary>
	/// Hides the video button so the ad can't be shown again from this screen.
	/// </summary>
	public void SuccessVideo()
	{
		transform.FindChild("Bottom").FindChild("ShowVideoBtn").gameObject.SetActive(false);
	}
}
