/*
 * Shows a time-bonus window with a mob's details and four reward slots, which open one after
 * another as a countdown in the user's timeBonus record reaches zero. SetActive(true) instantiates
 * the prefab through Inst, OnEnable publishes the instance in s_inst, and Start plays a sound,
 * caches the time label and draws the mob panel, the three regular slots and the last slot. Each
 * frame, Update writes the countdown and redraws the slots once when it runs out, and LateUpdate
 * fills the four progress bars. Button clicks send claim or purchase requests through
 * Managers.Web, and UpdateBonus redraws the slots without rebuilding the mob panel.
 */
using UnityEngine;

public class UITimeBonus : MonoBehaviour 
{
	/// <summary>
	/// Holds the live window. OnEnable sets it and OnDisable clears it, so it is null whenever no
	/// enabled window exists.
	/// </summary>
	private static UITimeBonus s_inst = null;

	/// <summary>
	/// LateUpdate indexes this from 0 to 3, so it needs four bars in slot order.
	/// </summary>
	public  UISlider[] progressbars;

	/// <summary>
	/// Null when the user's mobIndex has no MobData entry, and OnBtnClick then ignores the attack
	/// and skill buttons.
	/// </summary>
	private MobData.MobInfo? MobInfo = null;
	/// <summary>
	/// Full countdown length for each slot, in the same unit as targetRemainTime. LateUpdate
	/// divides the elapsed part by it.
	/// </summary>
	private int[] WaitTime = new int[]{300, 1800, 3600, 7200};

	/// <summary>
	/// True while a countdown is running, so that Update redraws the slots only once, on the frame
	/// the countdown stops being positive.
	/// </summary>
	private bool _isRefresh = false;

	private UILabel _lbTime;
	private string allRecvRewardText = string.Empty;


	/// <summary>
	/// Creates the window from the UI/UITimeBonus resource when none exists and attaches it under
	/// the UI root. The getter never assigns s_inst itself; it returns whatever OnEnable stored
	/// when the new object became enabled.
	/// </summary>
	static UITimeBonus Inst
	{
		get
		{ 
			if( s_inst == null)
			{
				GameObject go = GameObject.Instantiate( Resources.Load("UI/UITimeBonus", typeof(GameObject)), 
				                                        Vector3.zero, Quaternion.identity) as GameObject;
				go.name = "UITimeBonus";
				CFunc.UIChildAttach( go);

				go.gameObject.transform.localPosition = Vector3.zero;
				go.gameObject.transform.localScale = Vector3.one;
			}
			return s_inst;	
		}
	}
	/// <summary>
	/// Unlike Inst, this never creates a window and returns null when none is open.
	/// </summary>
	public static UITimeBonus GetInst()
	{
		return s_inst;
	}

	void OnEnable()
	{
		s_inst = this;
	}

	/// <summary>
	/// Closing the window also hides any skill description popup it opened. Clearing s_inst here
	/// makes GetActive report false even before Destroy finishes.
	/// </summary>
	void OnDisable()
	{
		UIDescPopup.SetActive( false, null);
		s_inst = null;
	}


	public static bool GetActive()
	{
		if( s_inst == null)
			return false;			// 아직 Inst된적이 없다. if( s_inst)를 체크하는건 초기화가 된 후에도 Destroy되는 현상이 있음.

		return s_inst.gameObject.activeSelf;
	}

	/// <summary>
	/// Passing true creates the window only if none exists, so repeated calls make no copy. Passing
	/// false deactivates the object first, so OnDisable runs and clears s_inst, and then destroys
	/// it.
	/// </summary>
	public static void SetActive(bool bActive)
	{
		if( bActive)
		{
			UITimeBonus inst = UITimeBonus.Inst;		// 키면 생성 로딩까지 동시!
		}
		else
		{
			UITimeBonus inst = UITimeBonus.s_inst;
			if( inst)
			{
				if( inst.gameObject.activeSelf == true)
				{
					inst.gameObject.SetActive( false);
				}
				
				GameObject.Destroy( inst.gameObject);
			}
		}
	}

	/// <summary>
	/// Unity calls this before the first Update, so _lbTime is set before Update writes to it.
	/// </summary>
	void Start()
	{
		SingletonMono<Managers>.I.Sound.EffectSoundPlay(CM_SOUND.SFX_Popup);

		allRecvRewardText = LangData.Get("Text_1324");
		// The label is cached once here, and Update rewrites it every frame.
		_lbTime = this.transform.FindChild("Time").GetComponent<UILabel>(); // 시간 변수 세팅

		SetMobInfo();
		SetBonus();
		SetLastBonus();
	}

	/// <summary>
	/// Redraws the four reward slots from the current timeBonus state, leaving the mob panel as it
	/// is.
	/// </summary>
	public void UpdateBonus()
	{
		SetBonus();
		SetLastBonus();
	}

	/// <summary>
	/// Fills the mob panel for timeBonus.mobIndex. If MobData has no entry, it returns early and
	/// leaves the prefab's panel untouched.
	/// </summary>
	void SetMobInfo()
	{
		this.MobInfo = MobData.I.GetMobInfo( SingletonMono<Managers>.I.UserInfo.timeBonus.mobIndex);
		if( this.MobInfo == null)
			return;

		Transform infoBox = this.transform.FindChild("MobInfo");

		//----------------------------------------
		// 몬스터 정보
		//----------------------------------------
		Transform topAttribute = infoBox.FindChild("TopAttribute");

		// 속성
		topAttribute.FindChild("Sub").FindChild("Label").GetComponent<UILabel>().text = CFunc.GetUIMobSubText( MobInfo.Value.eSubType);
		topAttribute.FindChild("Sub").FindChild("Sprite").GetComponent<UISprite>().spriteName = CFunc.GetUIMobSubTexture( MobInfo.Value.eSubType);
		
		// 종류
		topAttribute.FindChild("Main").FindChild("Label").GetComponent<UILabel>().text = CFunc.GetUIMobMainText( MobInfo.Value.eMainType);
		topAttribute.FindChild("Main").FindChild("Sprite").GetComponent<UISprite>().spriteName = CFunc.GetUIMobMainTexture( MobInfo.Value.eMainType);
		
		// 색깔
		topAttribute.FindChild("Attribute").FindChild("Label").GetComponent<UILabel>().text = CFunc.GetUIMobAttrText( MobInfo.Value.eProperty);
		topAttribute.FindChild("Attribute").FindChild("Sprite").GetComponent<UISprite>().spriteName = CFunc.GetUIMobAttrTexture( MobInfo.Value.eProperty);

		//----------------------------------------
		// 액티브 Tab, Skill 정보, 리더스킬, 패시브 스킬 설정
		//----------------------------------------
		Transform skillAttribute = infoBox.FindChild("Skills");
		skillAttribute.FindChild("ActiveTab").FindChild("Label").GetComponent<UILabel>().text = LangData.Get( "Text_106");


		// Skill0
		if( MobInfo.Value.SkillIndex0 > -1 && MobInfo.Value.SkillIcon1 > -1) {
			Transform mark = skillAttribute.FindChild("skill0").FindChild("icon");
			mark.gameObject.SetActive( true);
			Texture t = Resources.Load("Image/Skill/" + MobInfo.Value.SkillIcon1, typeof(Texture)) as Texture;
			if (t)
				mark.gameObject.GetComponent<UITexture>().mainTexture = t;
			else
				Debug.Log("Image/Skill/" + MobInfo.Value.SkillIcon1.ToString() + " not exist");
		}
		else {
			Transform mark = skillAttribute.FindChild("skill0").FindChild("icon");
			mark.gameObject.SetActive( false);
		}

		// Skill1
		if( MobInfo.Value.SkillIndex1 > -1 && MobInfo.Value.SkillIcon2 > -1) {
			Transform mark = skillAttribute.FindChild("skill1").FindChild("icon");
			mark.gameObject.SetActive( true);
			Texture t = Resources.Load("Image/Skill/" + MobInfo.Value.SkillIcon2, typeof(Texture)) as Texture;
			if (t)
				mark.gameObject.GetComponent<UITexture>().mainTexture = t;
			else
				Debug.Log("Image/Skill/" + MobInfo.Value.SkillIcon2.ToString() + " not exist");
		}
		else {
			Transform mark = skillAttribute.FindChild("skill1").FindChild("icon");
			mark.gameObject.SetActive( false);
		}

		// Without a leader-skill buff entry, a fallback text is shown instead of a description.
		BuffData.BuffInfo? buffInfo = BuffData.I.GetBuffInfo( MobInfo.Value.LeaderSkillIndex);
		if( buffInfo != null) {
			var strBuffDesc = LangData.GetBuff( buffInfo.Value.Desc);
			strBuffDesc = string.Format( "{0} {1}", LangData.Get( "Text_117"), strBuffDesc);
			infoBox.FindChild("LeaderSkillDesc").FindChild("PartyName").GetComponent<ScrollLabel>().Set( strBuffDesc);
		}
		else {
			infoBox.FindChild("LeaderSkillDesc").FindChild("PartyName").GetComponent<ScrollLabel>().Set( LangData.Get( "Text_118"));
		}

		// 패시브
		if( MobInfo.Value.PassiveSkillIndexs[0] != -1) {
			BuffData.BuffInfo? buffInfo2 = BuffData.I.GetBuffInfo( MobInfo.Value.PassiveSkillIndexs[0]);
			if( buffInfo2 != null) {
				BuffData.BuffInfo buffInfoPassiveBuff0 = buffInfo2.Value;
				string strBuffDesc = LangData.Get("Text_800") + " " + LangData.GetBuff( buffInfoPassiveBuff0.Desc);
				infoBox.FindChild("PassiveSkillDesc").FindChild("PartyName").GetComponent<ScrollLabel>().Set( strBuffDesc);
			}
			else {
				infoBox.FindChild("PassiveSkillDesc").FindChild("PartyName").GetComponent<ScrollLabel>().Set( LangData.Get( "Text_801"));
			}
		}
		else {
			infoBox.FindChild("PassiveSkillDesc").FindChild("PartyName").GetComponent<ScrollLabel>().Set( LangData.Get( "Text_801"));
		}


		//----------------------------------------
		//  중앙 몹이름
		//----------------------------------------
		infoBox.FindChild("NameLabel").GetComponent<UILabel>().text = LangData.Get( MobInfo.Value.Name);		
		string szRatingTexture = CFunc.GetRatingTexture( MobInfo.Value.Rating);
		infoBox.FindChild("star").GetComponent<UISprite>().spriteName = szRatingTexture;
		infoBox.FindChild("star").GetComponent<UISprite>().MakePixelPerfect();

			
		//----------------------------------------
		// 틀
		//----------------------------------------
		// mark0
		Texture texMark0 = Resources.Load(string.Format("Image/Piece/mon_image_{0}", SingletonMono<Managers>.I.UserInfo.timeBonus.mobIndex), typeof(Texture)) as Texture;
		if (texMark0) {
			infoBox.FindChild("mark0").GetComponent<UITexture>().mainTexture = texMark0;
			infoBox.FindChild("mark0").GetComponent<UITexture>().MakePixelPerfect();
		}

		// The background is chosen by the mob's property, and any property not listed below keeps
		// back_0, the same as Fire.
		string szObj1 = "back_0";

		if(MobInfo.Value.eProperty == EUtil.MobProperty.Loving) {
			szObj1 = "back_2";
		} else if(MobInfo.Value.eProperty == EUtil.MobProperty.Water) {
			szObj1= "back_1";
		} else if(MobInfo.Value.eProperty == EUtil.MobProperty.Fire) {
			szObj1 = "back_0";
		} else if(MobInfo.Value.eProperty == EUtil.MobProperty.Wind) {
			szObj1 = "back_4";
		} else if(MobInfo.Value.eProperty == EUtil.MobProperty.Earth) {
			szObj1 = "back_3";
		}

		// mark1
		Texture tex_mark1 = Resources.Load("Image/Piece/" + szObj1, typeof(Texture)) as Texture;
		if (tex_mark1) {
			infoBox.FindChild("mark1").GetComponent<UITexture>().mainTexture = tex_mark1;
			infoBox.FindChild("mark1").GetComponent<UITexture>().MakePixelPerfect();
		}
	}

	/// <summary>
	/// Draws the three regular slots by comparing each index i with timeBonus.targetIndex. Below
	/// it, the slot is claimed, with an open box and a disabled button. Equal to it, the slot is
	/// the current target. Above it, the slot stays locked. For example, with targetIndex 1, slot 0
	/// is open, slot 1 is current and slot 2 is locked.
	/// </summary>
	void SetBonus()
	{
		Transform tfBonus = this.transform.FindChild("Bonus");

		for( int i = 0; i < 3; i++)
		{
			Transform tfTarget = null;
			switch( i)
			{
				case 0: tfTarget = tfBonus.FindChild("Bonus0"); break;
				case 1: tfTarget = tfBonus.FindChild("Bonus1"); break;
				case 2: tfTarget = tfBonus.FindChild("Bonus2"); break;
			}

			// Slots below targetIndex have already been claimed.
			if( SingletonMono<Managers>.I.UserInfo.timeBonus.targetIndex > i)
			{
				tfTarget.FindChild("Label").GetComponent<UILabel>().text = string.Empty;
				tfTarget.FindChild("Box").GetComponent<UISprite>().spriteName = "item_box_B_open";
				tfTarget.FindChild("Back").GetComponent<UISprite>().spriteName = "item_box00";
				tfTarget.FindChild("Lock").gameObject.SetActive( false);

				tfTarget.GetComponent<UIButton>().normalSprite = "item_box00";
				tfTarget.GetComponent<UIButton>().disabledSprite = "item_box00";
				tfTarget.GetComponent<UIButton>().isEnabled = false;

				// A claimed slot shows its reward only when rewardInfos has an entry at that
				// index; otherwise the Reward object keeps its current active state.
				if( SingletonMono<Managers>.I.UserInfo.timeBonus.rewardInfos.Count > i)
				{
					tfTarget.FindChild("Reward").gameObject.SetActive( true);
					var rewardInfo = SingletonMono<Managers>.I.UserInfo.timeBonus.rewardInfos[i];
					Transform tfReward = tfTarget.FindChild("Reward");
					UISprite star = tfReward.FindChild("Star").GetComponent<UISprite>();
					// The star is hidden by default, and only the Sticker case shows it.
					star.gameObject.SetActive(false);

					switch( rewardInfo.rType)
					{
						case EUtil.RewardType.Card:
						{
							Transform tfCard = tfReward.FindChild("Card");
							tfCard.gameObject.SetActive(true);
							tfReward.FindChild("Texture").gameObject.SetActive(false);

							MobData.MobInfo? mob = MobData.I.GetMobInfo(rewardInfo.subIndex);
							Transform prototype = tfCard.FindChild("main");
							Texture texIcon = Resources.Load(CFunc.SetString(new string[]{ "Image/Mon/Mon" + mob.Value.Icon }), typeof(Texture)) as Texture;
							prototype.transform.FindChild("Image").GetComponent<UITexture>().mainTexture = texIcon;
							prototype.transform.FindChild("Property").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture(mob.Value.eProperty);
							Transform tfStars = prototype.FindChild("Stars");
							// There are seven star objects named 0 to 6, and the first Rating of
							// them are turned on, so Rating 3 lights stars 0, 1 and 2.
							for(int s = 0; s < 7; s++) {
								tfStars.FindChild(s.ToString()).gameObject.SetActive(s < mob.Value.Rating);
							}

							tfReward.FindChild("Count").GetComponent<UILabel>().text = LangData.Get(mob.Value.Name); 
						}
						break;

						case EUtil.RewardType.Sticker:
						{
							Transform tfCard = tfReward.FindChild("Card");
							tfCard.gameObject.SetActive(false);
							tfReward.FindChild("Texture").gameObject.SetActive(true);
							star.gameObject.SetActive(true);
							
							// subIndex packs a rating and a sticker number: 305 gives rating 3
							// (sprite star_14) and the name key Sticker_5. A rating outside 1 to 4
							// leaves the star's sprite name unchanged.
							int rating = rewardInfo.subIndex / 100;
							Texture texture = Resources.Load(CFunc.SetString(new string[]{ "Image/Item/" + rewardInfo.subIndex + "_0" }), typeof(Texture)) as Texture;
							tfReward.FindChild("Texture").GetComponent<UITexture>().mainTexture = texture;
							tfReward.FindChild("Texture").GetComponent<UITexture>().MakePixelPerfect();
							
							if( rating == 1) star.spriteName = "star_12";
							else if( rating == 2) star.spriteName = "star_10";
							else if( rating == 3) star.spriteName = "star_14";
							else if( rating == 4) star.spriteName = "star_08";
							star.MakePixelPerfect();

							int index = rewardInfo.subIndex % 100;
							string szStickerName = LangData.Get(string.Format("Sticker_{0}", index));
							// Newlines in the sticker name become spaces so the name sits on the
							// single count label.
							szStickerName = szStickerName.Replace( "\n", " ");
							tfReward.FindChild("Count").GetComponent<UILabel>().text = szStickerName;
						}						
						break;

						case EUtil.RewardType.Master:
						{
							Transform tfCard = tfReward.FindChild("Card");
							tfCard.gameObject.SetActive(false);
							tfReward.FindChild("Texture").gameObject.SetActive(true);
							
							var master = MasterData.I.GetMasterInfo(rewardInfo.subIndex);
							Texture panel = Resources.Load("Image/Player/" + master.Value.Texture, typeof(Texture)) as Texture;
							tfReward.FindChild("Texture").GetComponent<UITexture>().mainTexture = panel;
							tfReward.FindChild("Texture").GetComponent<UITexture>().MakePixelPerfect();
							
							tfReward.FindChild("Count").GetComponent<UILabel>().text = LangData.Get(master.Value.Name); 
						}							
						break;

						case EUtil.RewardType.CardPiece:
						{
							Transform tfCard = tfReward.FindChild("Card");
							tfCard.gameObject.SetActive(false);
							tfReward.FindChild("Texture").gameObject.SetActive(true);

							// Piece rewards carry an offset of 1000 in subIndex, so 1012 loads
							// Piece_12 and production entry 12.
							int pieceIndex = rewardInfo.subIndex - 1000;
							Texture panel = Resources.Load(CFunc.SetString(new string[]{ "Image/Piece/Piece_" + pieceIndex.ToString() }), typeof(Texture)) as Texture;
							tfReward.FindChild("Texture").GetComponent<UITexture>().mainTexture = panel;
							tfReward.FindChild("Texture").GetComponent<UITexture>().MakePixelPerfect();
							var data = TrainingProductionData.I.GetTrainingProductionInfo(pieceIndex).Value;
							tfReward.FindChild("Count").GetComponent<UILabel>().text = string.Format("{0} x {1}", LangData.Get(data.szPieceName), rewardInfo.nValue); 
						}
						break;

						default:
						{
							Transform tfCard = tfReward.FindChild("Card");
							tfCard.gameObject.SetActive(false);
							tfReward.FindChild("Texture").gameObject.SetActive(true);

							// Any other reward type uses an icon named after the enum's integer
							// value and shows the amount after the type text.
							string szPath = string.Format("Image/RewardIcon/{0}", (int)rewardInfo.rType);
							Texture panel = Resources.Load(szPath, typeof(Texture)) as Texture;
							tfReward.FindChild("Texture").GetComponent<UITexture>().mainTexture = panel;
							tfReward.FindChild("Count").GetComponent<UILabel>().text = string.Format("{0} x {1}", CFunc.GetRewardText(rewardInfo.rType), rewardInfo.nValue);
						}
						break;
					}
					
				}
			}
			else
			{
				tfTarget.FindChild("Label").GetComponent<UILabel>().text = string.Empty;
				// On the current target slot, the box is highlighted, but the lock is lifted and
				// the button enabled only when the countdown is exactly 0.
				if( SingletonMono<Managers>.I.UserInfo.timeBonus.targetIndex == i)
				{
					tfTarget.FindChild("Back").GetComponent<UISprite>().spriteName = "item_box01";
					tfTarget.GetComponent<UIButton>().normalSprite = "item_box01";
					tfTarget.GetComponent<UIButton>().disabledSprite = "item_box01";

					if( SingletonMono<Managers>.I.UserInfo.timeBonus.targetRemainTime == 0)
					{
						tfTarget.FindChild("Lock").gameObject.SetActive(false);
						tfTarget.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_773");
						tfTarget.GetComponent<UIButton>().isEnabled = true;
					}
					else
					{
						tfTarget.FindChild("Lock").gameObject.SetActive( true);
						tfTarget.GetComponent<UIButton>().isEnabled = false;
					}
				}
				else
				{
					tfTarget.FindChild("Lock").gameObject.SetActive( true);
					tfTarget.FindChild("Back").GetComponent<UISprite>().spriteName = "item_box00";
					tfTarget.GetComponent<UIButton>().normalSprite = "item_box00";
					tfTarget.GetComponent<UIButton>().disabledSprite = "item_box00";
					tfTarget.GetComponent<UIButton>().isEnabled = false;
				}
				tfTarget.FindChild("Box").GetComponent<UISprite>().spriteName = "item_box_B";
				tfTarget.FindChild("Reward").gameObject.SetActive( false);
			}
		}
	}

	/// <summary>
	/// Draws the fourth slot, a piece reward for the featured mob, and the instant-buy button. The
	/// buy button is first shown while isRecvLastTarget is 0 and is hidden again below when the
	/// slot is received or already claimable, so the order of these SetActive calls decides its
	/// final state.
	/// </summary>
	void SetLastBonus()
	{
		//-- Immediately
		this.transform.FindChild("ImmediatelyBuyBtn").FindChild("Label").GetComponent<UILabel>().text = string.Format("{0}\n{1}  {2}", LangData.Get("Text_1325"), LangData.Get("Text_1109"), EtcData.FreeBonus4thPieceCost);
		this.transform.FindChild("ImmediatelyBuyBtn").gameObject.SetActive(SingletonMono<Managers>.I.UserInfo.timeBonus.isRecvLastTarget == 0);

		Transform tfBonus = this.transform.FindChild("Bonus");
		
		Transform tfTarget = tfBonus.FindChild("Bonus3");
		Texture texture = Resources.Load(string.Format("Image/Piece/Piece_{0}", SingletonMono<Managers>.I.UserInfo.timeBonus.mobIndex), typeof(Texture)) as Texture;
		tfTarget.FindChild("Texture").GetComponent<UITexture>().mainTexture = texture;
		tfTarget.FindChild("Count").GetComponent<UILabel>().text = "X" + EtcData.FreeBonus4thPieceAmount;
		// At targetIndex 4 every slot has been passed, and isRecvLastTarget 1 marks the last
		// reward as received. Either way the slot is drawn as done.
		if( SingletonMono<Managers>.I.UserInfo.timeBonus.targetIndex == 4 || SingletonMono<Managers>.I.UserInfo.timeBonus.isRecvLastTarget == 1)
		{
			tfTarget.FindChild("Back").GetComponent<UISprite>().spriteName = "item_box00";
			tfTarget.GetComponent<UIButton>().normalSprite = "item_box00";
			tfTarget.GetComponent<UIButton>().disabledSprite = "item_box00";
			tfTarget.GetComponent<UIButton>().isEnabled = false;
			this.transform.FindChild("ImmediatelyBuyBtn").gameObject.SetActive(false);
			tfTarget.FindChild("Lock").gameObject.SetActive( false);
			tfTarget.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1324");
		}
		else if( SingletonMono<Managers>.I.UserInfo.timeBonus.targetIndex == 3)
		{
			tfTarget.FindChild("Back").GetComponent<UISprite>().spriteName = "item_box01";
			tfTarget.GetComponent<UIButton>().normalSprite = "item_box01";
			tfTarget.GetComponent<UIButton>().disabledSprite = "item_box01";

			if( SingletonMono<Managers>.I.UserInfo.timeBonus.targetRemainTime == 0)
			{
				tfTarget.FindChild("Lock").gameObject.SetActive(false);
				tfTarget.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_773");
				tfTarget.GetComponent<UIButton>().isEnabled = true;
				this.transform.FindChild("ImmediatelyBuyBtn").gameObject.SetActive(false);
			}
			else
			{
				tfTarget.FindChild("Lock").gameObject.SetActive( true);
				tfTarget.GetComponent<UIButton>().isEnabled = false;
			}
		}
		else
		{
			tfTarget.FindChild("Label").GetComponent<UILabel>().text = string.Empty;
			tfTarget.FindChild("Lock").gameObject.SetActive( true);
			tfTarget.FindChild("Back").GetComponent<UISprite>().spriteName = "item_box00";
			tfTarget.GetComponent<UIButton>().normalSprite = "item_box00";
			tfTarget.GetComponent<UIButton>().disabledSprite = "item_box00";
			tfTarget.GetComponent<UIButton>().isEnabled = false;
		}
	}

	/// <summary>
	/// The label shows the all-received text at targetIndex 4 and otherwise the countdown. On the
	/// first frame at or below zero after a positive one, _isRefresh is cleared and the slots are
	/// redrawn once, which enables the claim button. If the window opens with a zero countdown, the
	/// flag is already false and the drawing from Start stands.
	/// </summary>
	void Update()
	{	

		if( SingletonMono<Managers>.I.UserInfo.timeBonus.targetIndex == 4)
		{
			_lbTime.text = allRecvRewardText;
		}
		else if( SingletonMono<Managers>.I.UserInfo.timeBonus.targetRemainTime > 0f)
		{
			_lbTime.text = CFunc.SecToFullTime((int)SingletonMono<Managers>.I.UserInfo.timeBonus.targetRemainTime, 0);
			_isRefresh = true;
		}
		else
		{
			_lbTime.text = CFunc.SecToFullTime((int)SingletonMono<Managers>.I.UserInfo.timeBonus.targetRemainTime, 0);
			if( _isRefresh)
			{
				_isRefresh = false;
				SetBonus();
				SetLastBonus();
			}
		}
	}

	/// <summary>
	/// Dispatches on the name of the pressed button. Claim buttons close the description popup and
	/// send slot index 0 to 3 to the server. The attack and skill buttons toggle a description
	/// popup for the mob's matching skill, and CloseBtn destroys the window.
	/// </summary>
	public void OnBtnClick()
	{
		if( UIButton.current.name.Equals("Bonus0"))
		{
			// 보상 요청
			UIDescPopup.SetActive( false, null);
			SingletonMono<Managers>.I.Web.SendRewardTimeBonus( 0);
		}
		else if( UIButton.current.name.Equals("Bonus1"))
		{
			// 보상 요청
			UIDescPopup.SetActive( false, null);
			SingletonMono<Managers>.I.Web.SendRewardTimeBonus( 1);
		}
		else if( UIButton.current.name.Equals("Bonus2"))
		{
			// 보상 요청
			UIDescPopup.SetActive( false, null);
			SingletonMono<Managers>.I.Web.SendRewardTimeBonus( 2);
		}
		else if( UIButton.current.name.Equals("Bonus3"))
		{
			// 보상 요청
			UIDescPopup.SetActive( false, null);
			SingletonMono<Managers>.I.Web.SendRewardTimeBonus( 3);
		}
		else if( UIButton.current.name.Equals( "attackBtn"))
		{
			// Pressing again while any description popup is open only closes that popup.
			if( UIDescPopup.GetActive())
			{
				UIDescPopup.SetActive( false, null);
			}
			else
			{
				if( MobInfo != null)
				{
					MobData.MobInfo mob = MobInfo.Value;
		
					var atkSkill = SkillData.I.GetSkill( mob.AttackIndex);
					if( atkSkill != null)
					{
						SkillData.SkillInfo skillInfo = atkSkill.Value;
	
						UIDescPopup.SetActive( true, UIButton.current.gameObject, skillInfo.GetName( 1), skillInfo.GetDesc( 1), skillInfo.GetMpConsume(), UIDescPopup.PosDir.Right);
					}
				}
			}
		}
		else if( UIButton.current.name.Equals( "skill0"))
		{
			if( UIDescPopup.GetActive())
			{
				UIDescPopup.SetActive( false, null);
			}
			else
			{
				if( MobInfo != null)
				{
					MobData.MobInfo mob = MobInfo.Value;
					
					var atkSkill = SkillData.I.GetSkill( mob.SkillIndex0);
					if( atkSkill != null)
					{
						SkillData.SkillInfo skillInfo = atkSkill.Value;
		
						UIDescPopup.SetActive( true, UIButton.current.gameObject, skillInfo.GetName( 1), skillInfo.GetDesc( 1), skillInfo.GetMpConsume(), UIDescPopup.PosDir.Right);
					}
				}
			}
		}
		else if( UIButton.current.name.Equals( "skill1"))
		{
			if( UIDescPopup.GetActive())
			{
				UIDescPopup.SetActive( false, null);
			}
			else
			{
				if( MobInfo != null)
				{
					MobData.MobInfo mob = MobInfo.Value;
					
					var atkSkill = SkillData.I.GetSkill( mob.SkillIndex1);
					if( atkSkill != null)
					{
		
						SkillData.SkillInfo skillInfo = atkSkill.Value;						
						UIDescPopup.SetActive( true, UIButton.current.gameObject, skillInfo.GetName( 1), skillInfo.GetDesc( 1), skillInfo.GetMpConsume(), UIDescPopup.PosDir.Right);
					}
				}
			}
		}
		else if(UIButton.current.name.Equals("CloseBtn"))
		{
			SetActive(false);
		}
		else if(UIButton.current.name.Equals("ImmediatelyBuyBtn"))
		{
			// If the user has too little Ohoo, a yes/no popup offers to open the Ohoo shop tab and
			// close this window, and no request is sent.
			if(SingletonMono<Managers>.I.UserInfo.Ohoo < EtcData.FreeBonus4thPieceCost)
			{
				PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.None, LangData.Get("Text_48"), LangData.Get("Text_474"), (result) => {
					if(result)
					{
						CFunc.GetUICM().SelectShopTab = EUtil.ShopTab.Ohoo;
						CFunc.GetUICM().SetUICommand(UIManager.UICommand.Shop, EUtil.MainUIMode.TopMenu);
						SetActive(false);
					}
				});
				return;
			}

			// Otherwise the user must confirm spending FreeBonus4thPieceCost before the request
			// for the last reward is sent.
			PopupManager.P.ShowPopup(EUtil.MoneyType.Ohoo, EtcData.FreeBonus4thPieceCost, EUtil.PopupID.None, LangData.Get("Text_49"), LangData.Get("Text_1326"), (result) => {
				if(result)
				{
					SingletonMono<Managers>.I.Web.SendRewardTimeBonusLast();
				}
			});
		}
	}


	/// <summary>
	/// Bars before targetIndex are full, bars after it are empty, and the current bar shows the
	/// elapsed share of WaitTime. With targetIndex 1 and 450 remaining, the value is (1800 - 450) /
	/// 1800 = 0.75. At targetIndex 4, all four bars are full.
	/// </summary>
	public void LateUpdate()
	{
		for( int i = 0; i < 4; i++)
		{
			if( SingletonMono<Managers>.I.UserInfo.timeBonus.targetIndex == 4)
			{
				progressbars[i].value = 1f;
			}
			else if( SingletonMono<Managers>.I.UserInfo.timeBonus.targetIndex == i)
			{
				float nTotalRemainTime = (float)(WaitTime[i]);
				float nPassTime = nTotalRemainTime - SingletonMono<Managers>.I.UserInfo.timeBonus.targetRemainTime;

				progressbars[i].value = nPassTime / (float)(nTotalRemainTime);
			}
			else if( SingletonMono<Managers>.I.UserInfo.timeBonus.targetIndex < i)
			{
				progressbars[i].value = 0f;
			}
			else if( SingletonMono<Managers>.I.UserInfo.timeBonus.targetIndex > i)
			{
				progressbars[i].value = 1f;
			}
		}
	}
}
