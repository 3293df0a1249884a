/*
 * Builds a scrollable list of every dungeon where one monster appears, either in a map zone spawn
 * slot or in the dungeon's reward monsters, and lets the player pick one to start a battle.
 * SetActive(true, mob) creates the window through Inst and stores the monster index. Unity runs
 * Start later, before the first Update, so the index is already set when SetDungeon scans the
 * chapter data. SetDungeon collects matches into DicDungeonInfos and then instantiates one list
 * item per match. Clicking an unlocked item reaches OnBtnClick, which reads the chapter and
 * dungeon back from the item's name and sends them to the UI manager.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIHeroBookDungeon : MonoBehaviour
{
	/// <summary>
	/// OnEnable sets this and OnDisable clears it, so a null value means no window is currently
	/// enabled.
	/// </summary>
	static UIHeroBookDungeon s_inst = null;

	public Transform tTop;
	public UIPanel pPanel;

	UIScrollView pView;
	UIGrid _listGrid;

	/// <summary>
	/// Holds one entry per chapter/dungeon pair that contains MobIndex, together with how many
	/// times it appears there.
	/// </summary>
	List<DInfo> DicDungeonInfos;
	/// <summary>
	/// Stays -1 until SetActive(true, ...) assigns it. With -1, zone slots never match because only
	/// positive spawn indices are compared, and reward slots equal to -1 are skipped, so the list
	/// stays empty.
	/// </summary>
	int MobIndex = -1;

	/// <summary>
	/// These are filled from the clicked item's "c/d" name just before the selection is handed to
	/// the UI manager.
	/// </summary>
	int SelectChpater = -1;
	int SelectDundeon = -1;

	static UIHeroBookDungeon Inst
	{
		get
		{
			if (s_inst == null)
			{
				// Instantiating the prefab runs OnEnable on its enabled component, which assigns
				// s_inst before the getter returns it.
				GameObject prefab = Instantiate(Resources.Load("UI/UIHeroBookDungeon", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
				prefab.name = "UIHeroBookDungeon";
				CFunc.UIChildAttach(prefab);
				prefab.gameObject.transform.localPosition = new Vector3(0, 0, 0);
				prefab.gameObject.transform.localScale = Vector3.one;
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
		// Clearing here lets a later SetActive(true) create a fresh instance, and drops the
		// collected entries.
		s_inst = null;
		if (DicDungeonInfos != null)
		{
			DicDungeonInfos.Clear();
			DicDungeonInfos = null;
		}
	}

	/// <summary>
	/// Empties the match list and destroys every item under the grid, so a rebuild or close leaves
	/// no old rows.
	/// </summary>
	void AllDelete()
	{
		DicDungeonInfos.Clear();
		if (_listGrid)
		{
			foreach (Transform t in _listGrid.transform)
			{
				Destroy(t.gameObject);
			}
		}
	}

	void Start()
	{
		// The list must exist before SetDungeon, because its first step, AllDelete, clears it.
		DicDungeonInfos = new List<DInfo>();
		_listGrid = pPanel.GetComponentInChildren<UIGrid>();
		pView = pPanel.GetComponent<UIScrollView>();
		DungeonSettting();
	}

	void DungeonSettting()
	{
		tTop.FindChild("name").GetComponent<UILabel>().text = LangData.Get("Text_409");
		SetDungeon();
	}

	/// <summary>
	/// Linear search by chapter and dungeon. CheckGetData below repeats the same test and returns
	/// the entry instead of a flag.
	/// </summary>
	bool CheckGetIndex(int cIndex, int dindex)
	{
		for ( int i = 0; i < DicDungeonInfos.Count; ++i )
		{
			if ( DicDungeonInfos[i].c == cIndex && DicDungeonInfos[i].d == dindex )
			{
				return true;
			}
		}
		return false;
	}

	DInfo CheckGetData(int cIndex, int dindex)
	{
		for ( int i = 0; i < DicDungeonInfos.Count; ++i )
		{
			if ( DicDungeonInfos[i].c == cIndex && DicDungeonInfos[i].d == dindex )
			{
				return DicDungeonInfos[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Example: suppose the monster fills two zone slots of chapter 0, dungeon 1, and one of its
	/// reward slots. That produces a single entry {c=0, d=1, MobCnt=3}.
	/// </summary>
	void SetDungeon()
	{
		AllDelete();

		foreach (var item in DungeonData.I.ChapterInfos.Keys)
		{
			int dCnt = DungeonData.I.GetDungeonCount(item);
			for (int i = 0; i < dCnt; ++i)
			{
				DungeonData.DungeonInfo? dinfo = DungeonData.I.GetDungeonInfo(item, i);
				if ( dinfo.HasValue )
				{
					for (int j = 0; j < MapData.I.GetMapZoneCount(dinfo.Value.MapIndex); ++j)
					{
						MapData.ZoneMobInfo? zoneInfo = MapData.I.GetZoneSetting(dinfo.Value.MapIndex, j);
						if ( zoneInfo.HasValue )
						{
							for ( int k = 0; k < zoneInfo.Value.Monster.Count; ++k )
							{
								// Spawn indices of 0 or below are treated as empty slots and are
								// not compared.
								if ( zoneInfo.Value.Monster[k].Spawn_MonsterIndex > 0 )
								{
									int idx = zoneInfo.Value.Monster[k].Spawn_MonsterIndex;
									if ( idx == MobIndex )
									{
										if ( CheckGetIndex(item,i) )
										{
											CheckGetData(item,i).MobCnt += 1;
										}
										else
										{
											DInfo inf = new DInfo();
											inf.c = item;
											inf.d = i;
											inf.MobCnt = 1;
											DicDungeonInfos.Add(inf);
										}
									}
								}
							}
						}
					}

					// Exactly three reward slots are read, and -1 marks an unused one.
					for ( int k = 0; k < 3; ++k )
					{
						if ( dinfo.Value.rewardMobs[k] != -1 )
						{
							if ( dinfo.Value.rewardMobs[k] == MobIndex )
							{
								if ( CheckGetIndex(item,i) )
								{
									CheckGetData(item,i).MobCnt += 1;
								}
								else
								{
									DInfo inf = new DInfo();
									inf.c = item;
									inf.d = i;
									inf.MobCnt = 1;
									DicDungeonInfos.Add(inf);
								}
							}
						}
					}
				}
			}
		}

		int count = DicDungeonInfos.Count;
		for ( int i = 0; i < count; ++i )
		{
			DInfo dinfo = DicDungeonInfos[i];
			// .Value cannot fail here, because entries are only added for pairs whose
			// GetDungeonInfo returned a value.
			DungeonData.DungeonInfo info = DungeonData.I.GetDungeonInfo(dinfo.c, dinfo.d).Value;

			GameObject obj = Instantiate(Resources.Load("UI/UIHeroBookDungeonItem")) as GameObject;
			// The "chapter/dungeon" name is the only link back to the data. OnBtnClick splits it
			// on '/' to recover both numbers.
			obj.name = dinfo.c.ToString() + "/" + dinfo.d.ToString();
			obj.transform.parent = _listGrid.transform;
			obj.transform.localScale = Vector3.one;

			Transform open = obj.transform.FindChild("open");
			Transform close = obj.transform.FindChild("notopen");

			UserManager.Dungeoninfo dinfoo = SingletonMono<Managers>.I.UserInfo.GetDungeonInfo(dinfo.c, dinfo.d);

			// A chapter is open if it is at most one past the last cleared chapter. For example,
			// ClearChapterIndex 2 opens chapters 0 through 3. Only open items get the click
			// handler.
			if (SingletonMono<Managers>.I.UserInfo.ClearChapterIndex + 1 >= dinfo.c)
			{
				open.gameObject.SetActive(true);
				close.gameObject.SetActive(false);

				EventDelegate evDel = new EventDelegate();
				evDel.Set(this, "OnBtnClick");
				obj.GetComponent<UIButton>().onClick.Add(evDel);

				Texture tex = (Texture)Resources.Load("Image/Chapter/" + info.StageImage, typeof(Texture));
				if (tex)
				{
					open.FindChild("mark").GetComponent<UITexture>().mainTexture = tex;
				}

				// The chapter is shown 1-based and the dungeon 0-based, so c=0, d=2 reads "1-2".
				open.FindChild("notice").GetComponent<UILabel>().text = (dinfo.c+1).ToString() + "-" + dinfo.d.ToString();
				obj.transform.FindChild("bg").GetComponent<UISprite>().spriteName = "stage_list02";

				open.FindChild("common").gameObject.SetActive(true);

				// Without a user record for this dungeon, the trophy and clear objects keep their
				// prefab state.
				if (dinfoo != null)
				{
					// ClearLevel 0 hides all trophies and shows the not-cleared text. Levels 1 to
					// 3 light that many trophies, and only level 3 shows "Clear".
					if (dinfoo.ClearLevel == 0)
					{
						open.FindChild("common").FindChild("t0").gameObject.SetActive(false);
						open.FindChild("common").FindChild("t1").gameObject.SetActive(false);
						open.FindChild("common").FindChild("t2").gameObject.SetActive(false);

						open.FindChild("NoClear").gameObject.SetActive(true);
						open.FindChild("NoClear").GetComponent<UILabel>().text = LangData.Get("Text_208");
						open.FindChild("Clear").gameObject.SetActive(false);

						obj.transform.FindChild("diff").GetComponent<UISprite>().spriteName = "common";
						obj.transform.FindChild("diff").FindChild("Label").GetComponent<UILabel>().text = "DUNGEON " + dinfo.c;
					}
					else
					{
						obj.transform.FindChild("diff").GetComponent<UISprite>().spriteName = "Easy";
						obj.transform.FindChild("diff").FindChild("Label").GetComponent<UILabel>().text = "DUNGEON " + dinfo.c;
					}

					if (dinfoo.ClearLevel == 1)
					{
						open.transform.FindChild("NoClear").gameObject.SetActive(false);
						open.transform.FindChild("common").FindChild("t0").GetComponent<UISprite>().spriteName = "trop01";
						open.transform.FindChild("common").FindChild("t1").GetComponent<UISprite>().spriteName = "trop00";
						open.transform.FindChild("common").FindChild("t2").GetComponent<UISprite>().spriteName = "trop00";
						open.transform.FindChild("Clear").gameObject.SetActive(false);
					}

					if (dinfoo.ClearLevel == 2)
					{
						open.transform.FindChild("NoClear").gameObject.SetActive(false);
						open.transform.FindChild("common").FindChild("t0").GetComponent<UISprite>().spriteName = "trop01";
						open.transform.FindChild("common").FindChild("t1").GetComponent<UISprite>().spriteName = "trop01";
						open.transform.FindChild("common").FindChild("t2").GetComponent<UISprite>().spriteName = "trop00";
						open.transform.FindChild("Clear").gameObject.SetActive(false);
					}

					if (dinfoo.ClearLevel == 3)
					{
						open.transform.FindChild("NoClear").gameObject.SetActive(false);
						open.transform.FindChild("common").FindChild("t0").GetComponent<UISprite>().spriteName = "trop01";
						open.transform.FindChild("common").FindChild("t1").GetComponent<UISprite>().spriteName = "trop01";
						open.transform.FindChild("common").FindChild("t2").GetComponent<UISprite>().spriteName = "trop01";
						open.transform.FindChild("Clear").gameObject.SetActive(true);
					}
				}
									
				open.FindChild("common").FindChild("reward").GetComponent<UILabel>().text = string.Format(LangData.Get("Text_206"), info.Gold );
				open.FindChild("title").GetComponent<UILabel>().text = LangData.Get(info.DungeonName);
				open.FindChild("title2").GetComponent<UILabel>().text = LangData.Get("Text_410") + " :" + dinfo.MobCnt.ToString();
			}
			else
			{
				open.gameObject.SetActive(false);
				close.gameObject.SetActive(true);
				
				close.FindChild("notice1").GetComponent<UILabel>().text = LangData.Get("Text_411");
				close.FindChild("notice2").GetComponent<UILabel>().text = LangData.Get("Text_412");

				// Locked items show only the notice texts and a "hard" badge, and they have no
				// click handler.
				obj.transform.FindChild("diff").GetComponent<UISprite>().spriteName = "hard";
				obj.transform.FindChild("diff").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_413") + " " + dinfo.c;
			}
		}
		// Layout runs once, after all items are parented: the grid repositions, the scroll view
		// returns to its start, and the panel redraws.
		_listGrid.Reposition();
		pView.ResetPosition();
		pPanel.Refresh();
	}

	void Update()
	{
		
	}

	/// <summary>
	/// Shared handler for the back button and the dungeon items. UIButton.current identifies which
	/// one was clicked.
	/// </summary>
	public void OnBtnClick()
	{
		if (UIButton.current.gameObject.name.Equals("BackBtn"))
		{
			UITournament.SetActive(true);
            AllDelete();
            Destroy(this.gameObject);
			return;
		}

		// Clicks from these three named buttons are ignored.
		if (UIButton.current.gameObject.name.Equals("0btn")
			|| UIButton.current.gameObject.name.Equals("1btn")
			|| UIButton.current.gameObject.name.Equals("2btn") )
		{
			return;
		}

		// Item names are "c/d", so the two parts parse to chapter and dungeon.
		string[] pp = UIButton.current.name.Split('/');
		SelectChpater = int.Parse(pp[0]);
		SelectDundeon = int.Parse(pp[1]);

		UserManager.teamInfo current_team = SingletonMono<Managers>.I.UserInfo.GetTeamInfo(CFunc.GetOption().BattleDeck, CFunc.GetOption().BattleTeam);
		// If the active team has no members, the player is asked first. Answering yes closes this
		// window and opens deck setting; answering no keeps the list open.
		if ( current_team.IsAllEmpty() == true )
		{
			PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.BattleSlotCheck, LangData.Get("Text_82"), LangData.Get("Text_213"), (result) =>
			                         {
				if ( result == true)
				{
   					AllDelete();
					Destroy(this.gameObject);
					CFunc.GetUICM().SetUICommand(UIManager.UICommand.DeckSetting, EUtil.MainUIMode.TopMenu);
				}
			}, string.Empty, string.Empty, string.Empty);
			return;
		}

		// The selection is stored on the UI manager before the battle-ready command is issued.
		CFunc.GetUICM().SelectChapter = SelectChpater;
		CFunc.GetUICM().SelectDungeon = SelectDundeon;
		CFunc.GetUICM().SetUICommand(UIManager.UICommand.DungeonBattleReady, EUtil.MainUIMode.TopMenu);
	}

	/// <summary>
	/// Reports false when no instance is registered; otherwise returns the instance GameObject's
	/// own active flag.
	/// </summary>
	static public bool GetActive()
	{
		if (s_inst == null)
		{
			return false;
		}
		return s_inst.gameObject.activeSelf;
	}

	/// <summary>
	/// true reuses or creates the window and sets its monster. false deactivates the window, which
	/// runs OnDisable and clears the state, then destroys it.
	/// </summary>
	static public void SetActive(bool bActive, int MobIndex)
	{
		UIHeroBookDungeon inst = null;

		if (bActive)
		{
			inst = Inst;
			inst.MobIndex = MobIndex;
		}
		else
		{
			inst = s_inst;
			if (inst)
			{
				if (inst.gameObject.activeSelf)
				{
					inst.gameObject.SetActive(false);
				}

				Destroy(inst.gameObject);
			}
		}
	}

	/// <summary>
	/// DInfo is a class, so the entry returned by CheckGetData is the stored one, and incrementing
	/// its MobCnt updates the list directly.
	/// </summary>
	private class DInfo
	{
		public int c;
		public int d;
		public int MobCnt;

		public DInfo()
		{
			c = -1;
			d = -1;
			MobCnt = 0;

		}
	}
}
