/*
 * Builds and drives the chapter detail window: a star-progress header, a preview of the chapter
 * completion reward, a rotation-reward counter and a scrolling list of stage items built from
 * prefabs. Callers open it through SetActive(true, chapter), which instantiates the prefab when no
 * instance is live and stores the chapter. Unity then runs Start, which finds the grid and scroll
 * view and calls DungeonSettting, which fills the header and then calls SetDungeon for the list.
 * The single live instance is tracked in a static field that OnEnable sets and OnDisable clears.
 * Stage items route clicks to OnBtnClick, which reads the clicked item's name as its dungeon index
 * and hands chapter and dungeon to the UI manager.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class UIDungeonDetail : MonoBehaviour
{
	/// <summary>
	/// Live instance; non-null only while the component is enabled, because OnEnable and OnDisable
	/// keep it in step.
	/// </summary>
	static UIDungeonDetail s_inst;
	/// <summary>
	/// Chapter index, -1 until SetActive(true, ...) stores the caller's value; every data lookup
	/// and label in the window keys off it.
	/// </summary>
	int SelectChpater = -1;
	/// <summary>
	/// Dungeon index parsed from the clicked stage item's name; written only in OnBtnClick.
	/// </summary>
	int SelectDundeon = -1;
	public Transform tTop;
	public Transform tMidTop;
	public UIPanel pPanel;
	UIScrollView pView;
	UIGrid _listGrid;
	/// <summary>
	/// Spawn indices of the monsters gathered for the stage item currently being built; cleared
	/// before each item.
	/// </summary>
	List<int> arrayMob = new List<int>();
	/// <summary>
	/// MobInfo entries matching arrayMob, reordered by rating before the first four are drawn.
	/// </summary>
	List<MobData.MobInfo> arrayMobInfo = new List<MobData.MobInfo>();

	/// <summary>
	/// Lazily creates the window: when no instance is live it instantiates the prefab and attaches
	/// it under the UI root. It never assigns s_inst itself; the new component's OnEnable, which
	/// Unity runs during Instantiate for an active prefab, does that, so the returned value stays
	/// null if the prefab is saved inactive.
	/// </summary>
	static UIDungeonDetail Inst
	{
		get
		{
			if (s_inst == null)
			{
				GameObject paper = (GameObject)Instantiate(Resources.Load("UI/UIDungeonDetail", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				paper.name = "UIDungeonDetail";

				CFunc.UIChildAttach(paper);
				paper.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
				paper.gameObject.transform.localScale = Vector3.one;
			}

			return s_inst;
		}
	}

	/// <summary>
	/// Returns the live instance or null; unlike Inst it never creates one.
	/// </summary>
	public static UIDungeonDetail GetInst()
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

	/// <summary>
	/// Empties both monster lists and destroys every item under the grid. Destroy is deferred to
	/// the end of the frame, so the old items still count as grid children for the rest of the
	/// current frame.
	/// </summary>
	void AllDelete()
	{
		arrayMob.Clear();
		arrayMobInfo.Clear();
		if (_listGrid)
		{
			foreach (Transform t in _listGrid.transform)
			{
				Destroy(t.gameObject);
			}
		}
	}

	/// <summary>
	/// Runs after SetActive(true, ...) has stored SelectChpater, since Unity defers Start past the
	/// call that instantiated the object. The grid and scroll view must be found here before
	/// DungeonSettting builds the list.
	/// </summary>
	void Start()
	{
		_listGrid = pPanel.GetComponentInChildren<UIGrid>();
		pView = pPanel.GetComponent<UIScrollView>();
		DungeonSettting();
	}

	/// <summary>
	/// Fills the header from chapter data and user progress, then calls RefreshRewardInfo and
	/// SetDungeon in that order.
	/// </summary>
	void DungeonSettting()
	{
		var chapterData = DungeonData.I.GetChapter(SelectChpater).Value;
		int rewardState = SingletonMono<Managers>.I.UserInfo.GetRewardChapter(SelectChpater); //챕터 완료 보상 받았는지
		int sNum = SingletonMono<Managers>.I.UserInfo.GetChapterStar(SelectChpater);
		// The star ratio drives both the slider and the bar sprite. For example, 12 of 15 stars
		// gives 0.8 and the normal bar, while 15 of 15 gives 1.0 and the full bar.
		float fStar = (float)sNum / (float)chapterData.MaxStar;
		tTop.FindChild("name").GetComponent<UILabel>().text = LangData.Get(chapterData.ChapterName);

		tMidTop.FindChild("title").GetComponent<UILabel>().text = LangData.Get("Text_544");
		tMidTop.FindChild("starLabel").GetComponent<UILabel>().text = string.Format(LangData.Get("Text_545"), sNum, chapterData.MaxStar);
		if (fStar >= 1f)
		{
			tMidTop.FindChild("starBar").FindChild("Foreground").GetComponent<UISprite>().spriteName = "stage_requital_bar02";
		}
		else
		{
			tMidTop.FindChild("starBar").FindChild("Foreground").GetComponent<UISprite>().spriteName = "stage_requital_bar01";
		}

		tMidTop.FindChild("starBar").GetComponent<UISlider>().value = fStar;

		// The preview reward id is offset by the user's total dungeon clear count. For example,
		// ChapterReward 100 with 2 clears reads reward 102. Only the first prize entry is
		// displayed.
		var rewardData = RewardData.I.GetRewardInfo(chapterData.ChapterReward + SingletonMono<Managers>.I.UserInfo.AllDungeonClearCount).Value;
		
		Transform ti = tMidTop.transform.FindChild("RewardItem");
		Transform card = ti.FindChild("Card");
		Transform texture = ti.FindChild("Texture");

		// Adds the tooltip listener on first use and reuses it afterwards, so repeated setup does
		// not stack components.
		UIInfoListener info = ti.GetComponent<UIInfoListener>();
		if (info == null)
		{
			info = ti.gameObject.AddComponent<UIInfoListener>();
		}
		info.name = System.String.Format("{0} x {1}", CFunc.GetRewardText(rewardData.PrizeDatas[0].Type), rewardData.PrizeDatas[0].Value);
		info.pos = UIInfoListener.Pos.Right;

		// Card rewards show the monster card frame; piece rewards and all other rewards hide it
		// and show a single texture instead.
		switch(rewardData.PrizeDatas[0].Type)
		{
		case EUtil.RewardType.Card:
			{
				card.gameObject.SetActive(true);
				texture.gameObject.SetActive(false);
				MobData.MobInfo mobData = MobData.I.GetMobInfo(rewardData.PrizeDatas[0].SubIndex).Value;
				Transform tChara = card.FindChild("main");
				Texture t = null;
				t = Resources.Load(CFunc.SetString(new string[] { "Image/Mon/Mon" + mobData.Icon }), typeof(Texture)) as Texture;
				tChara.transform.FindChild("Image").GetComponent<UITexture>().mainTexture = t;
				tChara.transform.FindChild("Property").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture(mobData.eProperty);
				Transform tChange = tChara.FindChild("Stars");
				// The card has seven star children named "0" to "6", and the first Rating of them
				// are shown. For example, Rating 3 shows 0–2 and hides 3–6.
				for (int i = 0; i < 7; ++i)
				{
					if (i < mobData.Rating)
					{
						tChange.FindChild(i.ToString()).gameObject.SetActive(true);
						continue;
					}

					tChange.FindChild(i.ToString()).gameObject.SetActive(false);
				}
			}
			break;
		case EUtil.RewardType.CardPiece:
			{
				card.gameObject.SetActive(false);
				texture.gameObject.SetActive(true);
				// Piece textures are numbered from the sub index minus 1000, so sub index 1005
				// loads Piece_5.
				int iIndex = rewardData.PrizeDatas[0].SubIndex - 1000;
				Texture t = Resources.Load(CFunc.SetString(new string[] { "Image/Piece/Piece_" + iIndex.ToString() }), typeof(Texture)) as Texture;
				texture.GetComponent<UITexture>().mainTexture = t;
			}
			break;
		default:
			{
				card.gameObject.SetActive(false);
				texture.gameObject.SetActive(true);
				// Other reward types load an icon named by the enum's numeric value.
				string path = string.Format("Image/RewardIcon/{0}", (int)rewardData.PrizeDatas[0].Type);
				Texture t = Resources.Load(path, typeof(Texture)) as Texture;
				texture.GetComponent<UITexture>().mainTexture = t;

			}
			break;
		}
		RefreshRewardInfo();
		SetDungeon();
		// The chapter unlock popup is shown once: the flag is cleared before the popup opens, and
		// the callback ignores the choice.
		if (SingletonMono<Managers>.I.UserInfo.IsChapterOpenEffect)
		{
			SingletonMono<Managers>.I.UserInfo.IsChapterOpenEffect = false;
			PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.DungeonOpen, LangData.Get("Text_Dungeon"), LangData.Get("Text_734"),
				delegate (bool result)
				{
					return;
				}, string.Empty, string.Empty, string.Empty);
		}
	}

	/// <summary>
	/// Writes the rotation reward panel. The description shows the 1-based chapter number and the
	/// current rotation count. The reward button is enabled only when the count is exactly 10, so 9
	/// or 11 both leave it disabled.
	/// </summary>
	public void RefreshRewardInfo()
	{
		int cnt = SingletonMono<Managers>.I.UserInfo.GetDungeonRotateCount(SelectChpater);
		Transform ti = tTop.FindChild("Reward");
		ti.FindChild("Title").GetComponent<UILabel>().text = LangData.Get("Text_546");
		ti.FindChild("Desc").GetComponent<UILabel>().text = string.Format(LangData.Get("Text_547"), SelectChpater + 1, cnt );
		ti.FindChild("RewardBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_192");
		bool bState = cnt == 10;
		ti.FindChild("RewardBtn").GetComponent<UIButton>().isEnabled = bState;
	}

	/// <summary>
	/// Linear search of arrayMob, used to skip monsters already collected for the current stage
	/// item.
	/// </summary>
	bool CheckGetIndex(int index)
	{
		for(int i = 0; i < arrayMob.Count;++i)
		{
			if(arrayMob[i] == index)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Rebuilds the stage list. When the user's ClearChapterIndex is above the selected chapter,
	/// the first branch runs: every stage is clickable and gold includes the clear-count bonus.
	/// Otherwise the second branch runs: it shows base gold and unlocks stages by
	/// ClearDungeonIndex. Both branches skip hidden stages unless the chapter's hidden-visible
	/// check is true.
	/// </summary>
	void SetDungeon()
	{
		AllDelete();

		int iCount = DungeonData.I.GetDungeonCount(SelectChpater);

		bool bIsVisible = SingletonMono<Managers>.I.UserInfo.GetHiddenVisibleCheck(SelectChpater);
		//스테이지를 생성을 한다.
		if(SingletonMono<Managers>.I.UserInfo.ClearChapterIndex > SelectChpater)
		{
			for(int i = 0; i < iCount;++i)
			{
				DungeonData.DungeonInfo dungeonData = DungeonData.I.GetDungeonInfo(SelectChpater, i).Value;
				if( false == bIsVisible && dungeonData.Hidden)
				{
					continue;
				}
                GameObject ds = Instantiate(Resources.Load("UI/UIDungeonDetailItem")) as GameObject;
				// The item name keeps the data index i even when hidden stages before it are
				// skipped, and OnBtnClick parses it back as the dungeon index.
				ds.name = i.ToString();
				ds.transform.parent = _listGrid.transform;
				ds.transform.localScale = Vector3.one;
				#region 몬스터 이미지 채우기
				arrayMob.Clear();
				arrayMobInfo.Clear();
				// Gathers each distinct monster with a positive spawn index across all zones of
				// the stage's map, skipping zones that return null. Duplicates are found by
				// comparing the looked-up MobInfo.Index against the stored spawn indices.
				for (int k = 0; k < MapData.I.GetMapZoneCount(dungeonData.MapIndex); ++k)
				{
					MapData.ZoneMobInfo? zoneData = MapData.I.GetZoneSetting(dungeonData.MapIndex, k);
					if (zoneData != null)
					{
						for (int j = 0; j < zoneData.Value.Monster.Count; ++j)
						{
							if (zoneData.Value.Monster[j].Spawn_MonsterIndex > 0)
							{
								int mobIndex = zoneData.Value.Monster[j].Spawn_MonsterIndex;
								MobData.MobInfo? mobData = MobData.I.GetMobInfo(mobIndex);
								if (!CheckGetIndex(mobData.Value.Index))
								{
									arrayMob.Add(mobIndex);
								}
							}
						}
					}
				}

				for (int k = 0; k < arrayMob.Count; ++k)
				{
					MobData.MobInfo? mobData = MobData.I.GetMobInfo(arrayMob[k]);
					arrayMobInfo.Add(mobData.Value);
				}
				// Highest rating comes first; OrderByDescending is stable, so equal ratings keep
				// their spawn order.
				arrayMobInfo = arrayMobInfo.OrderByDescending(x => x.Rating).ToList();
				
				// At most four portraits are drawn, at half scale and 45 units apart: x = 0, 45,
				// 90, 135.
				int iMaxCount = 4;
				for (int k = 0; k < arrayMobInfo.Count; ++k)
                {
					if (iMaxCount <= k)
                    {
						break;
                    }
					MobData.MobInfo? mobData = arrayMobInfo[k];
					if (mobData != null)
                    {
						GameObject w = Instantiate(Resources.Load("UI/UIResultCardMob")) as GameObject;
						w.transform.parent = ds.transform.FindChild("point");
						w.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
						float x = 45 * k;
						float y = 0.0f;
						// Portrait colliders are turned off so clicks reach the stage item's
						// button underneath.
						w.GetComponent<BoxCollider>().enabled = false;
						w.transform.localPosition = new Vector3(x, y, -1);
						Texture t = null;
						t = Resources.Load(CFunc.SetString(new string[] { "Image/Mon/Mon" + mobData.Value.Icon }), typeof(Texture)) as Texture;
						w.transform.FindChild("img").GetComponent<UITexture>().mainTexture = t;
						// The image child is renamed to the monster index, and the portrait itself
						// to the localized monster name.
						w.transform.FindChild("img").gameObject.name = mobData.Value.Index.ToString();
						w.transform.FindChild("p").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture(mobData.Value.eProperty);
						for (int l = 0; l < 7; ++l)
						{
							if (l < mobData.Value.Rating)
							{
								w.transform.FindChild(l.ToString()).gameObject.SetActive(true);
								continue;
							}

							w.transform.FindChild(l.ToString()).gameObject.SetActive(false);

						}
						w.name = LangData.Get(mobData.Value.Name);
					}
					
                }
				#endregion
				#region 챕터의 이미지 채우기

				// When the chapter image fails to load, the stage mark keeps the prefab's texture.
				Texture tp = Resources.Load("Image/Chapter/" + dungeonData.StageImage, typeof(Texture)) as Texture;

				if(tp)
					ds.transform.FindChild("mark").GetComponent<UITexture>().mainTexture = tp;
				#endregion

				// The gold bonus grows with total clears up to a cap. For example, Gold 100,
				// constant 10, 7 clears and cap 5 give 100 + 10 × 5 = 150.
				int goldPremium = dungeonData.Gold + EtcData.InstalmentGoldConstant * Mathf.Min(SingletonMono<Managers>.I.UserInfo.AllDungeonClearCount, EtcData.InstalmentGoldMAXCount);
				//몬스터 스테이지 정보 채우기
				if(dungeonData.Hidden)
				{	
					// In this branch hidden stages use the boss layout and always show as cleared.
					ds.transform.FindChild("bg").GetComponent<UISprite>().spriteName = "stage_list00";
					ds.transform.FindChild("notice").GetComponent<UILabel>().text = LangData.Get("Text_204"); //히든 스테이지
					ds.transform.FindChild("boss").gameObject.SetActive(true);
					ds.transform.FindChild("common").gameObject.SetActive(false);
					ds.transform.FindChild("boss").FindChild("bossL").GetComponent<UILabel>().text = LangData.Get("Text_27"); ; //보스
					ds.transform.FindChild("boss").FindChild("reward").GetComponent<UILabel>().text = string.Format(LangData.Get("Text_549"), goldPremium);
					ds.transform.FindChild("NoClear").gameObject.SetActive(false);
					ds.transform.FindChild("Clear").gameObject.SetActive(true);
				}
				else //일반 스테이지
				{
					// Normal stages are labeled chapter-stage with a 1-based chapter, so chapter 0
					// with i = 2 gives "1-2".
					ds.transform.FindChild("notice").GetComponent<UILabel>().text = ((SelectChpater + 1) + "-" + i);  //일반스테이지 이니까 이런식으로

					ds.transform.FindChild("bg").GetComponent<UISprite>().spriteName = "stage_list02";
					ds.transform.FindChild("boss").gameObject.SetActive(false);
					ds.transform.FindChild("common").gameObject.SetActive(true);
					var userInfo = SingletonMono<Managers>.I.UserInfo.GetDungeonInfo(SelectChpater, i);
					// With no user record, the trophy and clear markers keep the prefab defaults.
					// ClearLevel 0 hides all three trophies and shows the not-cleared label;
					// levels 1 to 3 light that many of t0, t1 and t2 with trop01.
					if (userInfo != null)
					{
						if (userInfo.ClearLevel == 0)
						{
							ds.transform.FindChild("common").FindChild("t0").gameObject.SetActive(false);
							ds.transform.FindChild("common").FindChild("t1").gameObject.SetActive(false);
							ds.transform.FindChild("common").FindChild("t2").gameObject.SetActive(false);

							ds.transform.FindChild("NoClear").gameObject.SetActive(true);
							ds.transform.FindChild("NoClear").GetComponent<UILabel>().text = LangData.Get("Text_208");
							ds.transform.FindChild("Clear").gameObject.SetActive(false);
						}

						if (userInfo.ClearLevel == 1) 
						{
							ds.transform.FindChild("NoClear").gameObject.SetActive(false);
							ds.transform.FindChild("common").FindChild("t0").GetComponent<UISprite>().spriteName = "trop01";
							ds.transform.FindChild("common").FindChild("t1").GetComponent<UISprite>().spriteName = "trop00";
							ds.transform.FindChild("common").FindChild("t2").GetComponent<UISprite>().spriteName = "trop00";
							ds.transform.FindChild("Clear").gameObject.SetActive(true);
						}
						if (userInfo.ClearLevel == 2)
						{
							ds.transform.FindChild("NoClear").gameObject.SetActive(false);
							ds.transform.FindChild("common").FindChild("t0").GetComponent<UISprite>().spriteName = "trop01";
							ds.transform.FindChild("common").FindChild("t1").GetComponent<UISprite>().spriteName = "trop01";
							ds.transform.FindChild("common").FindChild("t2").GetComponent<UISprite>().spriteName = "trop00";
							ds.transform.FindChild("Clear").gameObject.SetActive(true);
						}
						if (userInfo.ClearLevel == 3)
						{
							ds.transform.FindChild("NoClear").gameObject.SetActive(false);
							ds.transform.FindChild("common").FindChild("t0").GetComponent<UISprite>().spriteName = "trop01";
							ds.transform.FindChild("common").FindChild("t1").GetComponent<UISprite>().spriteName = "trop01";
							ds.transform.FindChild("common").FindChild("t2").GetComponent<UISprite>().spriteName = "trop01";
							ds.transform.FindChild("Clear").gameObject.SetActive(true);
						}
					}
					
					ds.transform.FindChild("common").FindChild("reward").GetComponent<UILabel>().text = string.Format(LangData.Get("Text_549"), goldPremium);
				}

				ds.transform.FindChild("title").GetComponent<UILabel>().text = LangData.Get(dungeonData.DungeonName);
				ds.transform.FindChild("title2").GetComponent<UILabel>().text = LangData.Get("Text_209");

				// The click handler is bound by method name, so OnBtnClick must keep that name and
				// stay public.
				EventDelegate ev_ok = new EventDelegate();
				ev_ok.Set(this, "OnBtnClick");
				ds.GetComponent<UIButton>().onClick.Add(ev_ok);

				ds.transform.FindChild("lock").gameObject.SetActive(false);
			}
		}
		else //잠금 처리된 스테이지를 생성을 한다.
		{
			for(int i = 0; i < iCount; ++i )
			{
				DungeonData.DungeonInfo dungeonData = DungeonData.I.GetDungeonInfo(SelectChpater, i).Value;

				if (false == bIsVisible && dungeonData.Hidden)
				{
					continue;
				}

                GameObject ds = Instantiate(Resources.Load("UI/UIDungeonDetailItem")) as GameObject;
				ds.name = i.ToString();
				ds.transform.parent = _listGrid.transform;
				ds.transform.localScale = Vector3.one;

				#region 몬스터 이미지 채우기
				arrayMob.Clear();
				arrayMobInfo.Clear();
				for (int k = 0; k < MapData.I.GetMapZoneCount(dungeonData.MapIndex); ++k)
				{
					MapData.ZoneMobInfo? zoneData = MapData.I.GetZoneSetting(dungeonData.MapIndex, k);
					if (zoneData != null)
					{
						for (int j = 0; j < zoneData.Value.Monster.Count; ++j)
						{
							if (zoneData.Value.Monster[j].Spawn_MonsterIndex > 0)
							{
								int mobIndex = zoneData.Value.Monster[j].Spawn_MonsterIndex;
								MobData.MobInfo? mobData = MobData.I.GetMobInfo(mobIndex);
								if (!CheckGetIndex(mobData.Value.Index))
								{
									arrayMob.Add(mobIndex);
								}
							}
						}
					}
				}

				for (int k = 0; k < arrayMob.Count; ++k)
				{
					MobData.MobInfo? mobData = MobData.I.GetMobInfo(arrayMob[k]);
					arrayMobInfo.Add(mobData.Value);
				}
				arrayMobInfo = arrayMobInfo.OrderByDescending(x => x.Rating).ToList();

				int iMaxCount = 4;
				for (int k = 0; k < arrayMobInfo.Count; ++k)
				{
					if (iMaxCount <= k)
					{
						break;
					}
					MobData.MobInfo? mobData = arrayMobInfo[k];
					if (mobData != null)
					{
						GameObject w = Instantiate(Resources.Load("UI/UIResultCardMob")) as GameObject;
						w.transform.parent = ds.transform.FindChild("point");
						w.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
						float x = 45 * k;
						float y = 0.0f;
						w.GetComponent<BoxCollider>().enabled = false;
						w.transform.localPosition = new Vector3(x, y, -1);
						Texture t = null;
						t = Resources.Load(CFunc.SetString(new string[] { "Image/Mon/Mon" + mobData.Value.Icon }), typeof(Texture)) as Texture;
						w.transform.FindChild("img").GetComponent<UITexture>().mainTexture = t;
						w.transform.FindChild("img").gameObject.name = mobData.Value.Index.ToString();
						w.transform.FindChild("p").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture(mobData.Value.eProperty);
						for (int l = 0; l < 7; ++l)
						{
							if (l < mobData.Value.Rating)
							{
								w.transform.FindChild(l.ToString()).gameObject.SetActive(true);
								continue;
							}

							w.transform.FindChild(l.ToString()).gameObject.SetActive(false);

						}
						w.name = LangData.Get(mobData.Value.Name);
					}

				}
				#endregion
				#region 챕터의 이미지 채우기
				Texture tp = Resources.Load("Image/Chapter/" + dungeonData.StageImage, typeof(Texture)) as Texture;

				if(tp)
					ds.transform.FindChild("mark").GetComponent<UITexture>().mainTexture = tp;
				#endregion

				//몬스터 스테이지 정보 채우기
				if(dungeonData.Hidden)
				{
					ds.transform.FindChild("bg").GetComponent<UISprite>().spriteName = "stage_list00";
					ds.transform.FindChild("notice").GetComponent<UILabel>().text = LangData.Get("Text_204"); //히든 스테이지
					ds.transform.FindChild("boss").gameObject.SetActive(true);
					ds.transform.FindChild("common").gameObject.SetActive(false);
					ds.transform.FindChild("boss").FindChild("bossL").GetComponent<UILabel>().text = LangData.Get("Text_27"); ; //보스
					// Stages in a chapter that is not yet cleared show base gold under a different
					// text key, with no clear-count bonus.
					ds.transform.FindChild("boss").FindChild("reward").GetComponent<UILabel>().text = string.Format(LangData.Get("Text_206"), dungeonData.Gold);
					ds.transform.FindChild("NoClear").gameObject.SetActive(false);
					var userInfo = SingletonMono<Managers>.I.UserInfo.GetDungeonInfo(SelectChpater, i);
					// The clear marker follows the user record: shown for any non-zero ClearLevel,
					// hidden when there is no record.
					if( userInfo != null )
						ds.transform.FindChild("Clear").gameObject.SetActive(userInfo.ClearLevel != 0);
					else
						ds.transform.FindChild("Clear").gameObject.SetActive(false);
					// The boss unlock effect is placed on every hidden item built here; the flag
					// is cleared only after the whole list is finished.
					if(SingletonMono<Managers>.I.UserInfo.IsDungeonBossOpenEffect)
					{
						GameObject pOpenEffect = Instantiate(Resources.Load("Effect/ui_dj_boss")) as GameObject;
						pOpenEffect.transform.parent = ds.transform;
						pOpenEffect.transform.localPosition = Vector3.zero;
						pOpenEffect.transform.localScale = Vector3.one;
					}
				}
				else //일반 스테이지
				{
					ds.transform.FindChild("notice").GetComponent<UILabel>().text = ((SelectChpater + 1) + "-" + i);  //일반스테이지 이니까 이런식으로
					ds.transform.FindChild("bg").GetComponent<UISprite>().spriteName = "stage_list02";
					ds.transform.FindChild("boss").gameObject.SetActive(false);
					ds.transform.FindChild("common").gameObject.SetActive(true);
					var userInfo = SingletonMono<Managers>.I.UserInfo.GetDungeonInfo(SelectChpater, i);
					if (userInfo != null)
					{
						if(userInfo.ClearLevel == 0)
						{
							ds.transform.FindChild("common").FindChild("t0").gameObject.SetActive(false);
							ds.transform.FindChild("common").FindChild("t1").gameObject.SetActive(false);
							ds.transform.FindChild("common").FindChild("t2").gameObject.SetActive(false);

							ds.transform.FindChild("NoClear").gameObject.SetActive(true);
							ds.transform.FindChild("NoClear").GetComponent<UILabel>().text = LangData.Get("Text_208");
							ds.transform.FindChild("Clear").gameObject.SetActive(false);
						}

						if (userInfo.ClearLevel == 1)
						{
							ds.transform.FindChild("NoClear").gameObject.SetActive(false);
							ds.transform.FindChild("common").FindChild("t0").GetComponent<UISprite>().spriteName = "trop01";
							ds.transform.FindChild("common").FindChild("t1").GetComponent<UISprite>().spriteName = "trop00";
							ds.transform.FindChild("common").FindChild("t2").GetComponent<UISprite>().spriteName = "trop00";
							ds.transform.FindChild("Clear").gameObject.SetActive(true);
						}
						if(userInfo.ClearLevel == 2)
						{
							ds.transform.FindChild("NoClear").gameObject.SetActive(false);
							ds.transform.FindChild("common").FindChild("t0").GetComponent<UISprite>().spriteName = "trop01";
							ds.transform.FindChild("common").FindChild("t1").GetComponent<UISprite>().spriteName = "trop01";
							ds.transform.FindChild("common").FindChild("t2").GetComponent<UISprite>().spriteName = "trop00";
							ds.transform.FindChild("Clear").gameObject.SetActive(true);
						}
						if(userInfo.ClearLevel == 3)
						{
							ds.transform.FindChild("NoClear").gameObject.SetActive(false);
							ds.transform.FindChild("common").FindChild("t0").GetComponent<UISprite>().spriteName = "trop01";
							ds.transform.FindChild("common").FindChild("t1").GetComponent<UISprite>().spriteName = "trop01";
							ds.transform.FindChild("common").FindChild("t2").GetComponent<UISprite>().spriteName = "trop01";
							ds.transform.FindChild("Clear").gameObject.SetActive(true);
						}
					}

					ds.transform.FindChild("common").FindChild("reward").GetComponent<UILabel>().text = string.Format(LangData.Get("Text_206"), dungeonData.Gold);
				}

				ds.transform.FindChild("title").GetComponent<UILabel>().text = LangData.Get(dungeonData.DungeonName);
				ds.transform.FindChild("title2").GetComponent<UILabel>().text = LangData.Get("Text_209");
				#region 조건별로 버튼 처리를 다르게 한다
				// Unlock gating: when ClearDungeonIndex + 1 exceeds 3, every stage is open.
				// Otherwise only stages whose DungeonIndex is at most ClearDungeonIndex + 1 open,
				// so ClearDungeonIndex 1 opens DungeonIndex 1 and 2. Locked items keep the lock
				// visible and get no click handler.
				if (SingletonMono<Managers>.I.UserInfo.ClearDungeonIndex+1 > 3)
				{
					EventDelegate ev_ok = new EventDelegate();
					ev_ok.Set(this, "OnBtnClick");
					ds.GetComponent<UIButton>().onClick.Add(ev_ok);

					ds.transform.FindChild("lock").gameObject.SetActive(false);
				}
                else if (SingletonMono<Managers>.I.UserInfo.ClearDungeonIndex+1 >= dungeonData.DungeonIndex)
                {
                    EventDelegate ev_ok = new EventDelegate();
                    ev_ok.Set(this, "OnBtnClick");
                    ds.GetComponent<UIButton>().onClick.Add(ev_ok);

                    ds.transform.FindChild("lock").gameObject.SetActive(false);

                    // Plays the unlock effect on the stage right after the recorded one (flag 2
                    // marks DungeonIndex 3). The flag is then cleared so no later item repeats the
                    // effect.
                    if(SingletonMono<Managers>.I.UserInfo.IsDungeonOpenEffect != 0 && SingletonMono<Managers>.I.UserInfo.IsDungeonOpenEffect + 1 == dungeonData.DungeonIndex )
                    {
                        GameObject pOpenEffect = Instantiate(Resources.Load("Effect/ui_dj")) as GameObject;
                        pOpenEffect.transform.parent = ds.transform;
                        pOpenEffect.transform.localPosition = Vector3.zero;
                        pOpenEffect.transform.localScale = Vector3.one;

                        SingletonMono<Managers>.I.UserInfo.IsDungeonOpenEffect = 0;
                    }
                }
                #endregion
            }
		}

		// Grid layout, scroll reset and panel refresh come after all items exist, so positions and
		// clipping include them.
		_listGrid.Reposition();
		pView.ResetPosition();
		pPanel.Refresh();

		// A flag value of 3 plays a staggered unlock effect over the list instead of on a single
		// item.
		if (SingletonMono<Managers>.I.UserInfo.IsDungeonOpenEffect == 3)
		{
			StartCoroutine(SetThreeOpenEffect());
		}
		if(SingletonMono<Managers>.I.UserInfo.IsDungeonBossOpenEffect)
		{
			// The popup waits one second, and the flag is cleared now so reopening the window does
			// not replay the boss effect.
			StartCoroutine(SetThreeOpenEffectAfter(LangData.Get("Text_210"))); //최종 스테이지 해방되었습니다.
			SingletonMono<Managers>.I.UserInfo.IsDungeonBossOpenEffect = false;
		}
			
	}

	/// <summary>
	/// Walks the grid children in hierarchy order, skipping the first three, and adds an unlock
	/// effect to each later child 0.2 seconds apart. It then clears the flag and queues the
	/// follow-up popup.
	/// </summary>
	IEnumerator SetThreeOpenEffect()
	{
		int i = 0;
		foreach(Transform t in _listGrid.transform)
		{
			if(i > 2)
			{
				yield return new WaitForSeconds(0.2f);
				GameObject pOpenEffect = Instantiate(Resources.Load("Effect/ui_dj")) as GameObject;
				pOpenEffect.transform.parent = t;
				pOpenEffect.transform.localPosition = Vector3.zero;
				pOpenEffect.transform.localScale = Vector3.one;
			}
			++i;
		}
		SingletonMono<Managers>.I.UserInfo.IsDungeonOpenEffect = 0;
		StartCoroutine(SetThreeOpenEffectAfter(LangData.Get("Text_211")));
	}

	/// <summary>
	/// Shows a dungeon popup after a one-second delay so it appears after the unlock effects; the
	/// callback ignores the result.
	/// </summary>
	IEnumerator SetThreeOpenEffectAfter(string sz)
	{
		yield return new WaitForSeconds(1.0f);
		PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.DungeonOpen, LangData.Get("Text_Dungeon"), sz,
					delegate (bool result)
					{
						return;
					}, string.Empty, string.Empty, string.Empty);
	}

	void Update()
	{

	}

	/// <summary>
	/// Dispatches on the clicked button's object name. Buttons with the three fixed names request
	/// the rotation reward, open the tutorial tip or open the rotation help popup. Any other sender
	/// is taken as a stage item, whose name must parse as an integer or int.Parse throws.
	/// </summary>
	public void OnBtnClick()
	{
		if (UIButton.current.gameObject.name.Equals("RewardBtn"))
		{
			//보상
			SingletonMono<Managers>.I.Web.SendRewardChapterRotation(SelectChpater);
		}
		else if (UIButton.current.gameObject.name.Equals("tipBtn"))
		{
			UITutorialDescPopup.SetActive(true, 4, UIButton.current.gameObject);

		}
		else if(UIButton.current.gameObject.name.Equals("HelpBtn"))
		{
			// The help popup receives the chapter's clear mission index read from user info.
			int iMaxCount = SingletonMono<Managers>.I.UserInfo.GetChapterClearMissionIndex(SelectChpater);
			UIDungeonRotateHelpPopup.SetActive(true, SelectChpater, iMaxCount);
		}
		else
		{
			SelectDundeon = int.Parse(UIButton.current.name);
			// Chapter and dungeon are stored on the UI manager before the command is issued, so
			// the battle-ready screen can read them.
			CFunc.GetUICM().SelectChapter = SelectChpater;
			CFunc.GetUICM().SelectDungeon = SelectDundeon;
			CFunc.GetUICM().SetUICommand(UIManager.UICommand.DungeonBattleReady, EUtil.MainUIMode.TopMenu);
		}
	}

	/// <summary>
	/// Returns false when no instance is live, otherwise the object's own active flag.
	/// </summary>
	public static bool GetActive()
	{
		if (s_inst == null)
			return false;

		return s_inst.gameObject.activeSelf;
	}

	/// <summary>
	/// Passing true opens or reuses the window and sets its chapter; passing false hides and
	/// destroys the live one. On an existing instance, setting the chapter does not rebuild the
	/// list, because DungeonSettting runs only from Start.
	/// </summary>
	public static void SetActive(bool bActive, int _selectTur)
	{
		UIDungeonDetail t_inst = null;

		if (bActive)
		{
			t_inst = Inst;
			t_inst.SelectChpater = _selectTur;
		}
		else
		{
			t_inst = s_inst;

			if (t_inst)
			{
				// Deactivating first runs OnDisable, which clears s_inst at once instead of
				// waiting for the deferred Destroy, so Inst builds a fresh window on the next
				// open.
				if (t_inst.gameObject.activeSelf)
					t_inst.gameObject.SetActive(false);
				Destroy(t_inst.gameObject);
			}
		}
	}
}
