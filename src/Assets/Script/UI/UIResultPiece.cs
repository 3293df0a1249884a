/*
 * Shows the victory screen for a piece dungeon, kept as one lazily created instance and filled
 * from values stored by SetActive(true, ...). Start shows the dungeon's piece, rewards and
 * difficulty. If the player's piece count for the related monster has reached the requirement,
 * Start plays the Ani tween, delayed on a first clear until UIPopupPiece closes. Otherwise it
 * shows the bottom buttons straight away. AniFinish builds a monster card whose MakeBtn is wired
 * back into OnBtnClick, and it then reveals the bottom buttons. Button handlers record an exit
 * type, tear the screen down through SetActive(false, ...) and end the game through the HUD.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIResultPiece : MonoBehaviour
{
	/// <summary>
	/// Set by OnEnable and cleared by OnDisable, so it refers only to an instance that is currently
	/// enabled.
	/// </summary>
	private static UIResultPiece s_inst;

	public Transform info;

	public Transform rImg;

	public Transform tPoint;

	public Transform Detail;

	public Transform t;

	public Transform Ani;

	/// <summary>
	/// Starts at -1 so that, unless SetActive passes 0, 1 or 2, Start leaves the difficulty badge
	/// as it is.
	/// </summary>
	private int ClearLevel = -1;

	private bool isLevelUp;

	private int GetPiece;

	private int ClearGold;

	private int ClearExp;

	private float PlayTime;

	private int MobIndex;

	private int DungeonIndex;

	/// <summary>
	/// Compared with 1 in Start; 1 makes the piece tween wait for UIPopupPiece to close, while any
	/// other value starts it at once.
	/// </summary>
	private int IsFirstClear;

	private bool isEventGold;

	private bool isEventExp;

	/// <summary>
	/// The card built by AniFinish; it is null until then, and isEnableCheck needs it.
	/// </summary>
	private GameObject _itemInfo;

	protected List<Body> _NowGetHero;

	private Vector3 vOne = new Vector3(-196f, 5f, 0f);

	private Vector3 vTwo = new Vector3(-186f, 5f, 0f);

	/// <summary>
	/// Guards the replay, exit and list buttons so that only the first click among them acts.
	/// </summary>
	public bool firstCheck;

	/// <summary>
	/// Guards MakeBtn separately; it is re-armed only when isEnableCheck(true) runs.
	/// </summary>
	public bool mFirstCheck;

	public Transform LevelUpEffect;

	private PieceDungeonData.DungeonInfo dInfo;

	/// <summary>
	/// Instantiate runs OnEnable on an active prefab before it returns, and OnEnable sets s_inst,
	/// so a fresh load returns the new object's component.
	/// </summary>
	private static UIResultPiece Inst
	{
		get
		{
			if (s_inst == null)
			{
				GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("UI/UIResultPiece", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				gameObject.name = "UIResultPiece";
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
	/// Runs after SetActive(true, ...) has stored the reward fields, so they already hold the
	/// caller's values here.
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
		info.FindChild("Bottom").FindChild("replayBtn").FindChild("Label")
			.GetComponent<UILabel>()
			.text = LangData.Get("Text_479");
		info.FindChild("Bottom").FindChild("exitBtn").FindChild("Label")
			.GetComponent<UILabel>()
			.text = LangData.Get("Text_480");
		info.FindChild("Bottom").FindChild("listBtn").FindChild("Label")
			.GetComponent<UILabel>()
			.text = LangData.Get("Text_481");
		// The ad button's label shows the clear gold. For example, ClearGold 300 gives the
		// Text_Gold string followed by " + 300".
		info.FindChild("Bottom").FindChild("ShowVideoBtn").FindChild("Label")
			.GetComponent<UILabel>()
			.text = LangData.Get("Text_Gold") + " + " + ClearGold;
		info.FindChild("Bottom").FindChild("ShowVideoBtn").gameObject.SetActive(SingletonMono<Managers>.I.AdsMgr.IsReady(AdsManager.AdsZoneType.PieceDungeon));
		// The bottom bar starts hidden. It is shown below when no tween will run, or by AniFinish
		// once it has built the card.
		info.FindChild("Bottom").gameObject.SetActive(false);
		rImg.GetComponent<UISprite>().spriteName = "gameover_text_win";
		rImg.GetComponent<UISprite>().MakePixelPerfect();
		// The dungeon's RelatedMonster chooses both the piece texture, "Image/Piece/Piece_" plus
		// that value, and the training entry whose piece name and RequirValues are used below.
		dInfo = PieceDungeonData.I.GetDungeon(DungeonIndex).Value;
		Texture mainTexture = Resources.Load(CFunc.SetString("Image/Piece/Piece_" + dInfo.RelatedMonster), typeof(Texture)) as Texture;
		Ani.FindChild("piece").GetComponent<UITexture>().mainTexture = mainTexture;
		TrainingProductionData.TrainingProductionInfo myData = TrainingProductionData.I.GetTrainingProductionInfo(dInfo.RelatedMonster).Value;
		Ani.FindChild("Label").GetComponent<UILabel>().text = LangData.Get(myData.szPieceName);
		Ani.GetComponent<TweenPosition>().enabled = false;
		// A positive count shows the piece in full color with an orange count. Zero or a negative
		// count greys the slot, texture, cross and count.
		if (GetPiece > 0)
		{
			Ani.FindChild("slot").GetComponent<UISprite>().color = Color.white;
			Ani.FindChild("PieceCnt").GetComponent<UILabel>().color = new Color(0.99607843f, 0.5568628f, 0f, 1f);
			Ani.FindChild("piece").GetComponent<UITexture>().color = Color.white;
			Ani.FindChild("x").GetComponent<UISprite>().color = Color.white;
		}
		else
		{
			Ani.FindChild("slot").GetComponent<UISprite>().color = new Color(0.29411766f, 0.29411766f, 0.29411766f, 1f);
			Ani.FindChild("PieceCnt").GetComponent<UILabel>().color = new Color(0.29411766f, 0.29411766f, 0.29411766f, 1f);
			Ani.FindChild("piece").GetComponent<UITexture>().color = new Color(0.29411766f, 0.29411766f, 0.29411766f, 1f);
			Ani.FindChild("x").GetComponent<UISprite>().color = new Color(0.29411766f, 0.29411766f, 0.29411766f, 1f);
		}
		Ani.FindChild("PieceCnt").GetComponent<UILabel>().text = GetPiece.ToString();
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
		SingletonMono<Managers>.I.QuestMgr.eEventState = EUtil.EventState.Victory;
		SingletonMono<Managers>.I.Battle.PlayGold = 0;
		UserManager.HeroBookPiece bookHeroPiece = SingletonMono<Managers>.I.UserInfo.GetBookHeroPiece(dInfo.RelatedMonster);
		// The tween plays only when the player's stored piece count has reached the requirement.
		// For example, with RequirValues 30, a count of 30 plays it and 29 shows the buttons at
		// once. A missing book entry also shows the buttons at once.
		if (bookHeroPiece != null)
		{
			if (bookHeroPiece.Count >= myData.RequirValues)
			{
				if (IsFirstClear == 1)
				{
					StartCoroutine(SetAniStart());
				}
				else
				{
					Ani.GetComponent<TweenPosition>().enabled = true;
					Ani.GetComponent<TweenPosition>().ResetToBeginning();
				}
			}
			else
			{
				info.FindChild("Bottom").gameObject.SetActive(true);
			}
		}
		else
		{
			info.FindChild("Bottom").gameObject.SetActive(true);
		}
		SingletonMono<Managers>.I.Mob.NowBattleDropHero.Clear();
		SingletonMono<Managers>.I.QuestMgr.eEventState = EUtil.EventState.Victory;
		// A quest run hides replay, list and ad buttons, leaving only exit.
		if (SingletonMono<Managers>.I.Battle.IsQuest)
		{
			info.FindChild("Bottom").FindChild("replayBtn").gameObject.SetActive(false);
			info.FindChild("Bottom").FindChild("listBtn").gameObject.SetActive(false);
			info.FindChild("Bottom").FindChild("ShowVideoBtn").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Polls every half second: while UIPopupPiece is active it starts a fresh copy of itself and
	/// ends, and once the popup is gone it restarts the tween from the beginning.
	/// </summary>
	private IEnumerator SetAniStart()
	{
		yield return new WaitForSeconds(0.5f);
		if (UIPopupPiece.GetActive())
		{
			StartCoroutine(SetAniStart());
			yield break;
		}
		Ani.GetComponent<TweenPosition>().enabled = true;
		Ani.GetComponent<TweenPosition>().ResetToBeginning();
	}

	private void Update()
	{
	}

	public static UIResultPiece GetInst()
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
	/// bActive true creates or reuses the instance and only stores values, which Start reads.
	/// bActive false ignores every other argument and tears the screen down.
	/// </summary>
	public static void SetActive(bool bActive, int ClearGold, int ClearExp, float PlayTime, int ClearLevel, int DungeonIndex, int MobIndex, int GetPiece, int IsFirstClear, bool isLevelUp, bool isEventGold = false, bool isEventExp = false)
	{
		UIResultPiece uIResultPiece = null;
		if (bActive)
		{
			uIResultPiece = Inst;
			uIResultPiece.ClearGold = ClearGold;
			uIResultPiece.ClearExp = ClearExp;
			uIResultPiece.PlayTime = PlayTime;
			uIResultPiece.MobIndex = MobIndex;
			uIResultPiece.ClearLevel = ClearLevel;
			uIResultPiece.isLevelUp = isLevelUp;
			uIResultPiece.DungeonIndex = DungeonIndex;
			uIResultPiece.GetPiece = GetPiece;
			uIResultPiece.IsFirstClear = IsFirstClear;
			uIResultPiece.isEventGold = isEventGold;
			uIResultPiece.isEventExp = isEventExp;
		}
		else
		{
			uIResultPiece = s_inst;
			if ((bool)uIResultPiece)
			{
				// Deactivating first runs OnDisable, which clears s_inst at once, so a second
				// SetActive(false, ...) in the same frame finds nothing to do.
				if (uIResultPiece.gameObject.activeSelf)
				{
					uIResultPiece.gameObject.SetActive(false);
				}
				UnityEngine.Object.Destroy(uIResultPiece.gameObject);
			}
		}
	}

	/// <summary>
	/// Handles both the bottom bar buttons and MakeBtn on the card from AniFinish;
	/// UIButton.current's object name picks the branch.
	/// </summary>
	public void OnBtnClick()
	{
		if (UIButton.current.gameObject.name.Equals("replayBtn"))
		{
			if (!firstCheck)
			{
				// After this call s_inst is null, so the SetActive inside OnEscapekey does nothing
				// and only ExitGame runs.
				SetActive(false, 0, 0, 0f, 0, 0, 0, 0, 0, false);
				firstCheck = true;
				CFunc.GetUICM().exitType = EUtil.ExitType.PieceDungeonReady;
				OnEscapekey();
			}
		}
		else if (UIButton.current.gameObject.name.Equals("exitBtn"))
		{
			if (!firstCheck)
			{
				SetActive(false, 0, 0, 0f, 0, 0, 0, 0, 0, false);
				firstCheck = true;
				SingletonMono<Managers>.I.Stage.isLevelup = isLevelUp;
				CFunc.GetUICM().exitType = EUtil.ExitType.Village;
				OnEscapekey();
			}
		}
		else if (UIButton.current.gameObject.name.Equals("listBtn"))
		{
			if (!firstCheck)
			{
				SetActive(false, 0, 0, 0f, 0, 0, 0, 0, 0, false);
				firstCheck = true;
				CFunc.GetUICM().exitType = EUtil.ExitType.PieceDungeon;
				OnEscapekey();
			}
		}
		else if (UIButton.current.gameObject.name.Equals("MakeBtn"))
		{
			// Opens the manufacture UI for this monster and hides both the result info and the
			// card; isEnableCheck(true) must run to allow another MakeBtn click.
			if (!mFirstCheck)
			{
				mFirstCheck = true;
				CFunc.GetUICM().SelectHeroBookIndex = MobIndex;
				CFunc.GetUICM().BeforeUI = UIManager.UICommand.None;
				isEnableCheck(false, false);
				CFunc.GetUICM().SetUICommand(UIManager.UICommand.Manufacture, EUtil.MainUIMode.TopMenu);
			}
		}
		else if (UIButton.current.gameObject.name.Equals("ShowVideoBtn"))
		{
			// No click guard here; SuccessVideo hides the button once the video has paid out.
			SingletonMono<Managers>.I.AdsMgr.ShowVideo(AdsManager.AdsZoneType.PieceDungeon, DungeonIndex, ClearLevel);
		}
	}

	/// <summary>
	/// Needs _itemInfo, which only AniFinish creates. The effect argument only shows or hides the
	/// card, and b true also re-arms MakeBtn.
	/// </summary>
	public void isEnableCheck(bool b, bool effect = true)
	{
		info.gameObject.SetActive(b);
		_itemInfo.SetActive(effect);
		if (b)
		{
			mFirstCheck = false;
		}
	}

	public void OnEscapekey()
	{
		SetActive(false, 0, 0, 0f, 0, 0, 0, 0, 0, false);
		CFunc.GetHUDC().ExitGame(true);
	}

	/// <summary>
	/// Destroys any earlier card first, so at most one exists. The dungeon's RelatedMonster must
	/// have a MobData entry, since .Value on a missing one throws.
	/// </summary>
	public void AniFinish()
	{
		if (_itemInfo != null)
		{
			UnityEngine.Object.Destroy(_itemInfo);
			_itemInfo = null;
		}
		dInfo = PieceDungeonData.I.GetDungeon(DungeonIndex).Value;
		MobData.MobInfo? mobInfo = MobData.I.GetMobInfo(dInfo.RelatedMonster);
		_itemInfo = (UnityEngine.Object.Instantiate(Resources.Load("UI/UIResultPieceCardEffect")) as GameObject);
		_itemInfo.name = "UIResultPieceCardEffect";
		CFunc.UIChildAttach(_itemInfo);
		_itemInfo.transform.localPosition = new Vector3(0f, 0f, -200f);
		_itemInfo.transform.localScale = Vector3.one;
		_itemInfo.transform.FindChild("MakeBtn").FindChild("Label").GetComponent<UILabel>()
			.text = LangData.Get("Text_482");
		Texture texture = Resources.Load(CFunc.SetString("Image/Mon/Mon" + mobInfo.Value.Icon), typeof(Texture)) as Texture;
		_itemInfo.transform.FindChild("info").FindChild("img").GetComponent<UITexture>().mainTexture = texture;
		// Renames the image object to the monster's index, so other code can read the index back
		// from the clicked object's name.
		_itemInfo.transform.FindChild("info").FindChild("img").gameObject.name = mobInfo.Value.Index.ToString();
		_itemInfo.transform.FindChild("info").FindChild("p").GetComponent<UISprite>()
			.spriteName = CFunc.GetUIMobPropertyTexture(mobInfo.Value.eProperty);
		_itemInfo.transform.FindChild("info").FindChild("name").GetComponent<UILabel>()
			.text = LangData.Get("Text_Level") + "1 " + LangData.Get(mobInfo.Value.Name);
		// Wires MakeBtn to this component's OnBtnClick by method name, which is how MakeBtn clicks
		// reach the branch above.
		EventDelegate eventDelegate = new EventDelegate();
		eventDelegate.Set(this, "OnBtnClick");
		_itemInfo.transform.FindChild("MakeBtn").GetComponent<UIButton>().onClick.Add(eventDelegate);
		// Shows one star per rating point among the children named "0" to "6". For example, Rating
		// 4 shows "0" to "3" and hides "4" to "6"; ratings above 7 still show only seven stars.
		for (int i = 0; i < 7; i++)
		{
			if (i < mobInfo.Value.Rating)
			{
				_itemInfo.transform.FindChild("info").FindChild(i.ToString()).gameObject.SetActive(true);
			}
			else
			{
				_itemInfo.transform.FindChild("info").FindChild(i.ToString()).gameObject.SetActive(false);
			}
		}
		// Stops the tween and reveals the bottom bar that Start hid.
		Ani.GetComponent<TweenPosition>().enabled = false;
		info.FindChild("Bottom").gameObject.SetActive(true);
	}

	public void SuccessVideo()
	{
		info.FindChild("Bottom").FindChild("ShowVideoBtn").gameObject.SetActive(false);
	}
}
