/*
 * Shows the victory screen for a daily dungeon run, kept as one lazily created instance. A caller
 * uses SetActive(true, ...) to create or fetch the instance and store the reward values on it.
 * Start later reads those values to fill the labels, pick the stone and difficulty sprites, show
 * the selected master's model and reset battle state. The replay and exit buttons go through
 * OnBtnClick, which records where to go next and ends the game through the HUD. SetActive(false,
 * ...) hides and destroys the screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIResultDaily : MonoBehaviour
{
	/// <summary>
	/// Set by OnEnable and cleared by OnDisable, so it refers only to an instance that is currently
	/// enabled.
	/// </summary>
	private static UIResultDaily s_inst;

	public Transform rImg;

	public Transform tPoint;

	public Transform Detail;

	public Transform t;

	public Transform Ani;

	/// <summary>
	/// Only 201 to 205 are handled in Start; any other value leaves the piece sprite unchanged and
	/// its label empty.
	/// </summary>
	private int StoneType;

	/// <summary>
	/// Starts at -1 so that, unless SetActive passes 0, 1 or 2, Start changes no difficulty sprite
	/// or label.
	/// </summary>
	private int ClearLevel = -1;

	private bool isLevelUp;

	private int GetPiece;

	private int ClearGold;

	private int ClearExp;

	private float PlayTime;

	private bool isEventGold;

	private bool isEventExp;

	protected List<Body> _NowGetHero;

	private Vector3 vOne = new Vector3(-196f, 5f, 0f);

	private Vector3 vTwo = new Vector3(-186f, 5f, 0f);

	public bool firstCheck;

	public Transform LevelUpEffect;

	private DailyDungeonData.DungeonInfo dInfo;

	/// <summary>
	/// Instantiate runs OnEnable on an active prefab before it returns, and OnEnable sets s_inst,
	/// so the value returned after a fresh load is the new object's component. If the prefab's root
	/// were inactive, OnEnable would not run and the getter would return null.
	/// </summary>
	private static UIResultDaily Inst
	{
		get
		{
			if (s_inst == null)
			{
				GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("UI/UIResultDaily", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				gameObject.name = "UIResultDaily";
				CFunc.UIChildAttach(gameObject);
				gameObject.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
				gameObject.gameObject.transform.localScale = Vector3.one;
			}
			return s_inst;
		}
	}

	private void OnEnable()
	{
		s_inst = this;
	}

	private void OnDisable()
	{
		s_inst = null;
	}

	private void Reset()
	{
	}

	private void Delete()
	{
		CFunc.isCameraAni = false;
		_NowGetHero.Clear();
		_NowGetHero = null;
		Reset();
		UnityEngine.Object.DestroyImmediate(base.gameObject);
	}

	/// <summary>
	/// Returns true on the first body whose stat data Index equals MobIndex, and false for an empty
	/// list. The list is created in Start, so this must not be called before Start has run.
	/// </summary>
	public bool CheckGetMobIndex(int MobIndex)
	{
		foreach (Body item in _NowGetHero)
		{
			MobData.MobInfo myData = item.Stat.MyData;
			if (myData.Index == MobIndex)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Unity runs Start after SetActive(true, ...) has returned and before the first frame update,
	/// so every reward field read here already holds the caller's values.
	/// </summary>
	private void Start()
	{
		if (UIBattleInfo.GetActive())
		{
			UIBattleInfo.SetActive(false);
		}
		_NowGetHero = new List<Body>();
		CFunc.GetHUDC().MobGaugeAllDelete();
		Detail.FindChild("Labelgold").GetComponent<UILabel>().text = LangData.Get("Text_1116");
		Detail.FindChild("Labelgold").FindChild("event").gameObject.SetActive(isEventGold);
		Detail.FindChild("Labelexp").GetComponent<UILabel>().text = LangData.Get("Text_9");
		Detail.FindChild("Labelexp").FindChild("event").gameObject.SetActive(isEventExp);
		Detail.FindChild("Labeltime").GetComponent<UILabel>().text = LangData.Get("Text_477");
		Detail.FindChild("Clear").GetComponent<UILabel>().text = LangData.Get("Text_478");
		base.transform.FindChild("Bottom").FindChild("replayBtn").FindChild("Label")
			.GetComponent<UILabel>()
			.text = LangData.Get("Text_479");
		base.transform.FindChild("Bottom").FindChild("exitBtn").FindChild("Label")
			.GetComponent<UILabel>()
			.text = LangData.Get("Text_480");
		rImg.GetComponent<UISprite>().spriteName = "gameover_text_win";
		rImg.GetComponent<UISprite>().MakePixelPerfect();
		UISprite component = Ani.FindChild("piece").GetComponent<UISprite>();
		string text = string.Empty;
		// Picks the stone sprite and name text by type. For example, 202 gives "Up_stone_03" and
		// the Text_895 string.
		switch (StoneType)
		{
		case 201:
			component.spriteName = "Up_stone";
			text = LangData.Get("Text_897");
			break;
		case 202:
			component.spriteName = "Up_stone_03";
			text = LangData.Get("Text_895");
			break;
		case 203:
			component.spriteName = "Up_stone_04";
			text = LangData.Get("Text_898");
			break;
		case 204:
			component.spriteName = "Up_stone_01";
			text = LangData.Get("Text_896");
			break;
		case 205:
			component.spriteName = "Up_stone_02";
			text = LangData.Get("Text_899");
			break;
		}
		Ani.GetComponent<TweenPosition>().enabled = false;
		dInfo = DailyDungeonData.I.GetDungeon(SingletonMono<Managers>.I.Map.CurrentDungeonIndex).Value;
		Ani.FindChild("Label").GetComponent<UILabel>().text = text;
		// A positive count shows the slot, icon and cross in white with an orange count. Zero or a
		// negative count greys all four out with the same dark grey.
		if (GetPiece > 0)
		{
			Ani.FindChild("slot").GetComponent<UISprite>().color = Color.white;
			Ani.FindChild("PieceCnt").GetComponent<UILabel>().color = new Color(0.99607843f, 0.5568628f, 0f, 1f);
			Ani.FindChild("piece").GetComponent<UISprite>().color = Color.white;
			Ani.FindChild("x").GetComponent<UISprite>().color = Color.white;
		}
		else
		{
			Ani.FindChild("slot").GetComponent<UISprite>().color = new Color(0.29411766f, 0.29411766f, 0.29411766f, 1f);
			Ani.FindChild("PieceCnt").GetComponent<UILabel>().color = new Color(0.29411766f, 0.29411766f, 0.29411766f, 1f);
			Ani.FindChild("piece").GetComponent<UISprite>().color = new Color(0.29411766f, 0.29411766f, 0.29411766f, 1f);
			Ani.FindChild("x").GetComponent<UISprite>().color = new Color(0.29411766f, 0.29411766f, 0.29411766f, 1f);
		}
		Ani.FindChild("PieceCnt").GetComponent<UILabel>().text = GetPiece.ToString();
		// 0, 1 and 2 choose the easy, normal and hard badges; any other level keeps the prefab's
		// own sprite and text.
		if (ClearLevel == 0)
		{
			t.FindChild("diff").GetComponent<UISprite>().spriteName = "button_easy00";
			t.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_460");
		}
		else if (ClearLevel == 1)
		{
			t.FindChild("diff").GetComponent<UISprite>().spriteName = "button_normal00";
			t.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_461");
		}
		else if (ClearLevel == 2)
		{
			t.FindChild("diff").GetComponent<UISprite>().spriteName = "button_hard00";
			t.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_462");
		}
		int gold = SingletonMono<Managers>.I.Battle.PlayGold + ClearGold;
		Detail.FindChild("exp").GetComponent<UILabel>().text = CFunc.T(ClearExp);
		Detail.FindChild("gold").GetComponent<UILabel>().text = CFunc.T(gold);
		Detail.FindChild("time").GetComponent<UILabel>().text = CFunc.SecToFullTime((int)PlayTime, 0);
		MasterData.MasterInfo myData = MasterData.I.GetMasterInfo(SingletonMono<Managers>.I.UserInfo.SelectMasterIndex).Value;
		// Loads the selected master's model from "Player/" plus its resource name, puts it under
		// tPoint, moves it to the UI layer and scales it by 70 so it shows inside the UI.
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(CFunc.SetString("Player/" + myData.Resources), typeof(GameObject)));
		gameObject.transform.parent = tPoint;
		SingletonMono<Managers>.I.QuestMgr.eEventState = EUtil.EventState.Victory;
		gameObject.GetComponent<Player>().UIInit(myData.Resources, 2, myData.Texture, string.Empty);
		CFunc.SetChildLayer(gameObject, LayerMask.NameToLayer("UI"));
		gameObject.transform.localScale = new Vector3(70f, 70f, 70f);
		// Resets per-battle gold and clears the drop list now that the totals have been displayed.
		SingletonMono<Managers>.I.Battle.PlayGold = 0;
		SingletonMono<Managers>.I.Mob.NowBattleDropHero.Clear();
		SingletonMono<Managers>.I.QuestMgr.eEventState = EUtil.EventState.Victory;
		// A quest run offers no replay, so only the exit button remains.
		if (SingletonMono<Managers>.I.Battle.IsQuest)
		{
			base.transform.FindChild("Bottom").FindChild("replayBtn").gameObject.SetActive(false);
		}
	}

	private void Update()
	{
	}

	public static UIResultDaily GetInst()
	{
		return s_inst;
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
	/// bActive true creates or reuses the instance and only stores values; drawing happens in
	/// Start, so values stored on an instance whose Start has already run are not shown again.
	/// bActive false ignores every other argument.
	/// </summary>
	public static void SetActive(bool bActive, int ClearGold, int ClearExp, float PlayTime, int ClearLevel, int StoneType, int GetPiece, bool isLevelUp, bool isEventGold = false, bool isEventExp = false)
	{
		UIResultDaily uIResultDaily = null;
		if (bActive)
		{
			uIResultDaily = Inst;
			uIResultDaily.ClearGold = ClearGold;
			uIResultDaily.ClearExp = ClearExp;
			uIResultDaily.PlayTime = PlayTime;
			uIResultDaily.ClearLevel = ClearLevel;
			uIResultDaily.isLevelUp = isLevelUp;
			uIResultDaily.GetPiece = GetPiece;
			uIResultDaily.StoneType = StoneType;
			uIResultDaily.isEventGold = isEventGold;
			uIResultDaily.isEventExp = isEventExp;
		}
		else
		{
			uIResultDaily = s_inst;
			if ((bool)uIResultDaily)
			{
				// Deactivating first runs OnDisable, which clears s_inst at once; GetActive then
				// returns false even though Destroy only removes the object at the end of the
				// frame.
				if (uIResultDaily.gameObject.activeSelf)
				{
					uIResultDaily.gameObject.SetActive(false);
				}
				UnityEngine.Object.Destroy(uIResultDaily.gameObject);
			}
		}
	}

	/// <summary>
	/// UIButton.current names the clicked button. firstCheck lets only the first replay or exit
	/// click act, so a double tap cannot end the game twice.
	/// </summary>
	public void OnBtnClick()
	{
		if (UIButton.current.gameObject.name.Equals("replayBtn"))
		{
			if (!firstCheck)
			{
				OnEscapekey();
				firstCheck = true;
				CFunc.GetUICM().exitType = EUtil.ExitType.DailyDungeonReady;
			}
		}
		else if (UIButton.current.gameObject.name.Equals("exitBtn") && !firstCheck)
		{
			OnEscapekey();
			firstCheck = true;
			// Only the exit path hands the level-up flag to the stage manager; replay does not.
			SingletonMono<Managers>.I.Stage.isLevelup = isLevelUp;
			CFunc.GetUICM().exitType = EUtil.ExitType.Village;
		}
	}

	public void OnEscapekey()
	{
		CFunc.GetHUDC().ExitGame(true);
	}
}
