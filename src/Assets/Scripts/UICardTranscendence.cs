/*
 * Shows the transcendence panel for one hero card. Open looks up the hero by account ID, and
 * SetCardTranscendenceInfo fills the labels, card image, stars and button state. The material card
 * is the first child of CardTranscendenceBtn, and several methods parse that child's object name
 * as the material hero's account ID. OnBtnTranscendence checks the material, gold and deck use,
 * then after confirmation plays a sound, an effect and a tween. SetAniFinish deletes the material
 * locally and sends the request, and TranscendenceResult clears the slot and redraws. The
 * firstBtnClick flag blocks new attempts from confirmation until TranscendenceResult.
 */
using System;
using EUtil;
using UnityEngine;

public class UICardTranscendence : MonoBehaviour
{
	/// <summary>
	/// Set in OnEnable and cleared in OnDestroy, so the static accessors see only a live instance.
	/// </summary>
	private static UICardTranscendence s_inst;

	/// <summary>
	/// Account ID of the hero passed to Open; stays -1 until Open runs with a non-null hero.
	/// </summary>
	private int nSelectCardIndex = -1;

	/// <summary>
	/// Material slot: its first child, if any, is named with the material hero's account ID.
	/// </summary>
	public GameObject CardTranscendenceBtn;

	private Transform DetailTop;

	private Transform info;

	private int iRightCardIndex = -1;

	/// <summary>
	/// True from confirming a transcendence until TranscendenceResult; while set,
	/// OnBtnTranscendence returns at once so a second request cannot start.
	/// </summary>
	private bool firstBtnClick;

	/// <summary>
	/// Hero shown by the panel, reassigned by every SetCardTranscendenceInfo call; it becomes null
	/// if the lookup finds no hero.
	/// </summary>
	private UserManager.HeroInfo hCurrentInfo;

	public int RightCardIndex
	{
		get
		{
			return this.iRightCardIndex;
		}
		set
		{
			this.iRightCardIndex = value;
		}
	}

	public UserManager.HeroInfo CurrentInfo
	{
		get
		{
			return this.hCurrentInfo;
		}
	}

	/// <summary>
	/// Creates the panel from the UI/UICardTranscendence prefab when none exists. The returned
	/// s_inst is assigned by OnEnable of the spawned component during instantiation, not by this
	/// getter.
	/// </summary>
	private static UICardTranscendence Inst
	{
		get
		{
			if (s_inst == null)
			{
				GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("UI/UICardTranscendence", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				gameObject.name = "UICardTranscendence";
				CFunc.UIChildAttach(gameObject);
				gameObject.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
				gameObject.gameObject.transform.localScale = Vector3.one;
			}
			return UICardTranscendence.s_inst;
		}
	}

	public static UICardTranscendence GetInst()
	{
		return UICardTranscendence.s_inst;
	}

	/// <summary>
	/// A null hero is ignored; otherwise the panel is redrawn for the hero's MobAccountID.
	/// </summary>
	public void Open(UserManager.HeroInfo pInfo)
	{
		if (pInfo == null)
		{
			return;
		}
		this.nSelectCardIndex = pInfo.MobAccountID;
		this.SetCardTranscendenceInfo(this.nSelectCardIndex);
	}

	private void OnEnable()
	{
		UICardTranscendence.s_inst = this;
	}

	private void OnDestroy()
	{
		UICardTranscendence.s_inst = null;
	}

	private void Start()
	{
	}

	/// <summary>
	/// Fills every label from LangData and the hero's data. If the hero or its mob info is missing,
	/// it returns early and leaves the view as it was.
	/// </summary>
	private void SetCardTranscendenceInfo(int MobAccountID)
	{
		this.hCurrentInfo = SingletonMono<Managers>.I.UserInfo.GetHero(MobAccountID);
		if (this.hCurrentInfo == null)
		{
			return;
		}
		MobData.MobInfo? mobInfo = MobData.I.GetMobInfo(this.hCurrentInfo.MobIndex);
		if (!mobInfo.HasValue)
		{
			return;
		}
		this.DetailTop = base.transform.FindChild("DetailTop");
		this.DetailTop.FindChild("topname").GetComponent<UILabel>().text = LangData.Get("Text_90");
		this.info = this.DetailTop.FindChild("info");
		this.info.FindChild("Label0").GetComponent<UILabel>().text = LangData.Get("Text_173");
		this.info.FindChild("Label1").GetComponent<UILabel>().text = LangData.Get("Text_Level") + " " + this.hCurrentInfo.MobLevel;
		this.info.FindChild("Label2").GetComponent<UILabel>().text = " / " + this.hCurrentInfo.MaxLevel;
		this.info.FindChild("Label3").GetComponent<UILabel>().text = LangData.Get("Text_Level") + " " + this.hCurrentInfo.MobLevel;
		// The preview of the new cap is limited to 30: MaxLevel 26 shows 28, while 29 shows 30,
		// not 31.
		int nextMaxLevel = Mathf.Min(this.hCurrentInfo.MaxLevel + 2, 30);
		this.info.FindChild("Label4").GetComponent<UILabel>().text = " / " + nextMaxLevel.ToString();
		Transform tipBg = this.DetailTop.FindChild("TipBg");
		tipBg.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_Tip");
		tipBg.FindChild("Label1").GetComponent<UILabel>().text = LangData.Get("Text_174");
		// The cost is keyed by the rating of the UI manager's SelectInfo, the same lookup
		// OnBtnTranscendence uses for the gold check.
		int transcendenceCost = TrainingTranscendenceData.I.GetTranscendenceCost(CFunc.GetUICM().SelectInfo.Rating);
		UserManager.HeroInfo hero = SingletonMono<Managers>.I.UserInfo.GetHero(MobAccountID);
		// At or above the transcendence cap, the button label switches to a different text.
		if (hero.MaxLevel >= EtcData.TranscendenceMAXLevel)
		{
			base.transform.FindChild("TranscendenceBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_733");
		}
		else
		{
			base.transform.FindChild("TranscendenceBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_175");
		}
		this.DetailTop.FindChild("Label2").GetComponent<UILabel>().text = transcendenceCost.ToString();
		this.DetailTop.FindChild("point").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_81");
		this.DetailTop.FindChild("notice").GetComponent<UILabel>().text = LangData.Get("Text_835");
		Transform cardMain = this.DetailTop.FindChild("UICardItem").FindChild("main");
		Texture mainTexture = Resources.Load(CFunc.SetString(new string[]
		{
			"Image/Mon/Mon" + mobInfo.Value.Icon
		}), typeof(Texture)) as Texture;
		cardMain.FindChild("Image").GetComponent<UITexture>().mainTexture = mainTexture;
		cardMain.FindChild("Property").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture(this.hCurrentInfo.eProperty);
		cardMain.FindChild("Level").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_Level") + this.hCurrentInfo.MobLevel.ToString();
		// The Max marker and the red level text both appear once MobLevel reaches the basic level
		// cap.
		cardMain.FindChild("Max").gameObject.SetActive(this.hCurrentInfo.MobLevel >= EtcData.MonsterBasicMAXLevel);
		if (this.hCurrentInfo.MobLevel >= EtcData.MonsterBasicMAXLevel)
		{
			cardMain.FindChild("Level").FindChild("Label").GetComponent<UILabel>().color = Color.red;
		}
		Transform stars = cardMain.FindChild("Stars");
		// There are seven star slots named 0 to 6; a Rating of 3 shows 0, 1 and 2 and hides the
		// rest.
		for (int i = 0; i < 7; i++)
		{
			if (i < this.hCurrentInfo.Rating)
			{
				stars.FindChild(i.ToString()).gameObject.SetActive(true);
			}
			else
			{
				stars.FindChild(i.ToString()).gameObject.SetActive(false);
			}
		}
		// -1 means no material. int.Parse throws a FormatException if the slot child's name is not
		// an integer.
		int materialAccountID = -1;
		Transform material = null;
		if (this.CardTranscendenceBtn.transform.childCount > 0)
		{
			material = this.CardTranscendenceBtn.transform.GetChild(0);
			if (material)
			{
				materialAccountID = int.Parse(material.name);
			}
		}
		// The button is clickable only while a material sits in the slot.
		if (materialAccountID == -1)
		{
			base.transform.FindChild("TranscendenceBtn").GetComponent<UIButton>().isEnabled = false;
		}
		else
		{
			base.transform.FindChild("TranscendenceBtn").GetComponent<UIButton>().isEnabled = true;
		}
	}

	/// <summary>
	/// DetailTop is set only by SetCardTranscendenceInfo, so the panel must have been drawn before
	/// this is called.
	/// </summary>
	public void SetDefaultText(bool visible)
	{
		this.DetailTop.FindChild("notice").gameObject.SetActive(visible);
	}

	/// <summary>
	/// Destroys the material child immediately, so a childCount check right after already sees the
	/// slot empty.
	/// </summary>
	public void BeforeChildDelete()
	{
		if (this.CardTranscendenceBtn.transform.childCount > 0)
		{
			Transform child = this.CardTranscendenceBtn.transform.GetChild(0);
			if (child)
			{
				UnityEngine.Object.DestroyImmediate(child.gameObject);
			}
		}
	}

	/// <summary>
	/// Recomputes the button's enabled state from the slot, using the same rule as
	/// SetCardTranscendenceInfo.
	/// </summary>
	public void IsVisibleBtn()
	{
		int materialAccountID = -1;
		Transform material = null;
		if (this.CardTranscendenceBtn.transform.childCount > 0)
		{
			material = this.CardTranscendenceBtn.transform.GetChild(0);
			if (material)
			{
				materialAccountID = int.Parse(material.name);
			}
		}
		if (materialAccountID == -1)
		{
			base.transform.FindChild("TranscendenceBtn").GetComponent<UIButton>().isEnabled = false;
		}
		else
		{
			base.transform.FindChild("TranscendenceBtn").GetComponent<UIButton>().isEnabled = true;
		}
	}

	/// <summary>
	/// Requires a material child, because GetChild(0) on an empty slot throws. Afterwards the card
	/// list's selection is reset too.
	/// </summary>
	private void ResetLevelupSlot()
	{
		Transform child = this.CardTranscendenceBtn.transform.GetChild(0);
		if (child)
		{
			UnityEngine.Object.DestroyImmediate(child.gameObject);
		}
		UICardList.GetInst().ResetSelectCard();
	}

	/// <summary>
	/// The checks run in order, and each shows a popup and returns: no material, too little gold,
	/// then material still placed in a deck. The confirmation popup appears only after all three
	/// pass.
	/// </summary>
	public void OnBtnTranscendence()
	{
		if (this.firstBtnClick)
		{
			return;
		}
		int temp = -1;
		Transform transform = null;
		if (this.CardTranscendenceBtn.transform.childCount > 0)
		{
			transform = this.CardTranscendenceBtn.transform.GetChild(0);
			if (transform)
			{
				temp = int.Parse(transform.name);
			}
		}
		if (temp == -1)
		{
			PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.ComposeNoneSlot, LangData.Get("Text_82"), LangData.Get("Text_83"), delegate(bool result)
			{
			}, string.Empty, string.Empty, string.Empty);
			return;
		}
		int transcendenceCost = TrainingTranscendenceData.I.GetTranscendenceCost(CFunc.GetUICM().SelectInfo.Rating);
		if (transcendenceCost > SingletonMono<Managers>.I.UserInfo.Gold)
		{
			PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.NoneGold, LangData.Get("Text_Gold"), LangData.Get("Text_1173"), delegate(bool result)
			{
				if (result)
				{
					CFunc.GetUICM().SelectShopTab = EUtil.ShopTab.Charge;
					CFunc.GetUICM().SetUICommand(UIManager.UICommand.Shop, MainUIMode.TopMenu);
				}
			}, string.Empty, string.Empty, string.Empty);
			return;
		}
		// If the material is in a deck, answering yes only removes it from the deck; the user must
		// press the button again to continue.
		if (SingletonMono<Managers>.I.UserInfo.CheckSlotExistMob(temp))
		{
			PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.SlotReset, LangData.Get("Text_82"), LangData.Get("Text_86"), delegate(bool result)
			{
				if (result)
				{
					SingletonMono<Managers>.I.UserInfo.SetRemoveInDeck(temp);
				}
			}, string.Empty, string.Empty, string.Empty);
			return;
		}
		// Shows the cap going from MaxLevel to MaxLevel + 2, e.g. 20 then 22 after the level
		// texts, with a leading color tag tinting the text.
		string content = "[00ff00ff]" + LangData.Get("Text_Level") + this.hCurrentInfo.MaxLevel + " -> " + LangData.Get("Text_Level") + " " + (this.hCurrentInfo.MaxLevel + 2).ToString();
		PopupManager.P.ShowPopup(EUtil.MoneyType.Gold, transcendenceCost, EUtil.PopupID.Capture, LangData.Get("Text_90"), LangData.Get("Text_145") + content, delegate(bool result)
		{
			if (result)
			{
				SingletonMono<Managers>.I.Sound.EffectSoundPlay(CM_SOUND.SFX_CardTranscendence);
				// Set before the effect starts, so further clicks are ignored until
				// TranscendenceResult.
				this.firstBtnClick = true;
				this.SetEffect();
				this.SetAni();
			}
		});
	}

	/// <summary>
	/// Spawns the effect under the card item at scale 20. If the prefab fails to load, no effect is
	/// shown, but SetAni still runs.
	/// </summary>
	private void SetEffect()
	{
		Transform transform = this.DetailTop.FindChild("UICardItem");
		GameObject gameObject = Resources.Load("Effect/scap_transcendence") as GameObject;
		if (gameObject == null)
		{
			return;
		}
		GameObject gameObject2 = UnityEngine.Object.Instantiate(gameObject) as GameObject;
		gameObject2.transform.parent = transform;
		gameObject2.transform.localPosition = Vector3.zero;
		gameObject2.transform.localScale = new Vector3(20f, 20f, 20f);
	}

	/// <summary>
	/// ResetToBeginning rewinds the point tween, so every use plays the full motion.
	/// </summary>
	private void SetAni()
	{
		this.DetailTop.FindChild("point").GetComponent<TweenPosition>().enabled = true;
		this.DetailTop.FindChild("point").GetComponent<TweenPosition>().ResetToBeginning();
	}

	/// <summary>
	/// Removes the material hero from local data, then sends the transcendence request for the
	/// selected card. With an empty slot, the material ID sent is -1.
	/// </summary>
	public void SetAniFinish()
	{
		int materialAccountID = -1;
		Transform material = null;
		if (this.CardTranscendenceBtn.transform.childCount > 0)
		{
			material = this.CardTranscendenceBtn.transform.GetChild(0);
			if (material)
			{
				materialAccountID = int.Parse(material.name);
			}
		}
		SingletonMono<Managers>.I.UserInfo.DeleteHeros(materialAccountID);
		SingletonMono<Managers>.I.Web.SendTranscendencehero(CFunc.GetUICM().SelectInfo.MobAccountID, materialAccountID);
	}

	/// <summary>
	/// Clears the slot and snaps the point tween back to its from position before stopping it. It
	/// then redraws for MobAccountID and reloads the card list before unlocking the button.
	/// </summary>
	public void TranscendenceResult(int MobAccountID)
	{
		if (this.CardTranscendenceBtn.transform.childCount > 0)
		{
			Transform child = this.CardTranscendenceBtn.transform.GetChild(0);
			if (child)
			{
				UnityEngine.Object.DestroyImmediate(child.gameObject);
			}
		}
		this.DetailTop.FindChild("point").transform.localPosition = this.DetailTop.FindChild("point").GetComponent<TweenPosition>().from;
		this.DetailTop.FindChild("point").GetComponent<TweenPosition>().enabled = false;
		this.SetCardTranscendenceInfo(MobAccountID);
		UICardList.GetInst().ReloadCard();
		this.firstBtnClick = false;
		UserManager.HeroInfo hero = SingletonMono<Managers>.I.UserInfo.GetHero(MobAccountID);
		// At the cap, the button is disabled and shows the cap text.
		if (hero.MaxLevel >= EtcData.TranscendenceMAXLevel)
		{
			base.transform.FindChild("TranscendenceBtn").GetComponent<UIButton>().isEnabled = false;
			base.transform.FindChild("TranscendenceBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_733");
		}
	}

	private void Update()
	{
	}

	/// <summary>
	/// Returns false when no instance exists; otherwise returns the object's own active flag.
	/// </summary>
	public static bool GetActive()
	{
		return !(UICardTranscendence.s_inst == null) && UICardTranscendence.s_inst.gameObject.activeSelf;
	}

	/// <summary>
	/// Passing true creates the panel only if none exists. Passing false hides it first so it
	/// vanishes at once, since Destroy takes effect only at the end of the frame.
	/// </summary>
	public static void SetActive(bool bActive)
	{
		if (bActive)
		{
			UICardTranscendence uICardTranscendence = UICardTranscendence.Inst;
		}
		else
		{
			UICardTranscendence uICardTranscendence = UICardTranscendence.s_inst;
			if (uICardTranscendence)
			{
				if (uICardTranscendence.gameObject.activeSelf)
				{
					uICardTranscendence.gameObject.SetActive(false);
				}
				UnityEngine.Object.Destroy(uICardTranscendence.gameObject);
			}
		}
	}
}
