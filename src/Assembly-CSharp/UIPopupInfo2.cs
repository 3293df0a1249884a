/*
 * Shows one card popup, built from a prefab loaded from Resources, that confirms a card evolution
 * or composition and then reveals the result; it also serves level-up and transcendence selection.
 * SetActive(true) creates the instance, stores the hero, slot state, after-mode flag and partner
 * account ID on it, then calls Init. Init fills the Before panel with the two source cards or, in
 * after mode, runs a timed effect that ends by showing the resulting card on the After panel.
 * Button clicks and the escape key read the same stored fields to decide whether to send a
 * request, hand the card back to the calling screen, or close. The single instance is tracked
 * through the static s_inst, which OnEnable sets and OnDisable clears.
 */
using UnityEngine;
using System.Collections;

public class UIPopupInfo2 : MonoBehaviour {

	/// <summary>
	/// Hero shown as the left card in before mode, or the resulting card in after mode; the confirm
	/// and close handlers also pass it back to the evolution or compose screen.
	/// </summary>
	private UserManager.HeroInfo pInfo;
	/// <summary>
	/// False selects the confirmation layout and true the animated result layout; it also changes
	/// what the close button and escape key do.
	/// </summary>
	private bool isAfter = false;
	/// <summary>
	/// True while the result reveal coroutines run, and OnEscapekey ignores input during that time.
	/// </summary>
	private bool isEffecting = false;
	/// <summary>
	/// Set by Init so that Start does not run Init a second time after SetActive(true) has already
	/// called it.
	/// </summary>
	private bool isInited = false;
	/// <summary>
	/// Account ID of the second hero in a composition. It is looked up in the user's hero list for
	/// the right-hand card and sent with the compose request; it is -1 when not given.
	/// </summary>
	private int RightMobAccountID = -1;

	public Transform Before;
	public Transform After;

	private UICardList.SlotState eSlotState = UICardList.SlotState.None;

	private static UIPopupInfo2	s_inst;
	/// <summary>
	/// Creates the popup on first access. The value it returns relies on OnEnable assigning s_inst
	/// while Instantiate activates the prefab, so the prefab root must be active for this to be
	/// non-null.
	/// </summary>
	private static UIPopupInfo2 Inst
	{
		get
		{
			if( s_inst == null )
			{
				GameObject gTemp = (GameObject)Instantiate( Resources.Load("UI/UIPopupInfo2", typeof(GameObject)), Vector3.zero, Quaternion.identity );
				gTemp.name = "UIPopupInfo2";
	
				CFunc.UIChildAttach( gTemp  );
				
				gTemp.gameObject.transform.localPosition 	= Vector3.zero;
				gTemp.gameObject.transform.localScale 		= Vector3.one;
			}
			
			return s_inst;
		}
	}
	public static UIPopupInfo2 GetInst() { return s_inst; }
	
	void OnEnable()
	{
		s_inst = this;
	}
	void OnDisable()
	{
		s_inst = null;
	}
	
	public static bool GetActive()
	{
		if( s_inst == null )
			return false;

		return s_inst.gameObject.activeSelf;
	}
	
	/// <summary>
	/// Opening stores every argument on the instance before Init, so Init and the later handlers
	/// see them; opening while a popup exists reuses it and overwrites its fields. Closing
	/// deactivates first so OnDisable clears s_inst at once, because Destroy only takes effect at
	/// the end of the frame; a SetActive(true) later in the same frame therefore builds a new
	/// instance instead of returning the one being destroyed.
	/// </summary>
	public static void SetActive( bool bActive, UICardList.SlotState eSlotState = UICardList.SlotState.None, UserManager.HeroInfo hInfo = null, bool isAfter = false, int RightMob = -1 )
	{
		UIPopupInfo2 CS = null;
		if( bActive )
		{
			CS = Inst;
			CS.pInfo = hInfo;
			CS.eSlotState = eSlotState;
			CS.isAfter = isAfter;
			CS.RightMobAccountID = RightMob;
			CS.Init();
		}
		else
		{
			CS = UIPopupInfo2.s_inst;
			if( CS )
			{
				if( CS.gameObject.activeSelf )
					CS.gameObject.SetActive( false );
				
 				Destroy( CS.gameObject );
			}
		}
	}
	
	/// <summary>
	/// Matters only when the object was enabled without going through SetActive(true); in that case
	/// Init runs with the fields' default values.
	/// </summary>
	void Start()
	{
		if( !isInited )
			Init();
	}

	/// <summary>
	/// In before mode, Levelup, Transcendence and None states only get their strings, and the card
	/// panels keep what the prefab holds.
	/// </summary>
	void Init()
	{
		isInited = true;
		InitString();

		if(!isAfter)
		{
			if(eSlotState == UICardList.SlotState.Evolution)
				SetCardEvolutionInfo(pInfo);
			else if(eSlotState == UICardList.SlotState.Compose)
				SetCardComposeInfo(pInfo, RightMobAccountID);
		}
		else
			SetAfterCardInfoOne(pInfo);
	}

	void Update ()
	{

	}

	void InitString()
	{
		transform.FindChild( "title" ).GetComponent<UILabel>().text = LangData.Get( "Text_105" );
		
		// Evolution gets its own button and label texts; every other slot state, including
		// compose, level-up and transcendence, shares the second set.
		if(eSlotState == UICardList.SlotState.Evolution)
		{
			Before.FindChild( "EquipBtn" ).FindChild( "Label" ).GetComponent<UILabel>().text = LangData.Get( "Text_96" );
			Before.FindChild( "label1" ).GetComponent<UILabel>().text = LangData.Get( "Text_1072" );
			Before.FindChild( "label2" ).GetComponent<UILabel>().text = LangData.Get( "Text_1073" );
		}
		else
		{
			Before.FindChild( "EquipBtn" ).FindChild( "Label" ).GetComponent<UILabel>().text = LangData.Get( "Text_80" );
			Before.FindChild( "label1" ).GetComponent<UILabel>().text = LangData.Get( "Text_1075" );
			Before.FindChild( "label2" ).GetComponent<UILabel>().text = LangData.Get( "Text_1076" );
		}
	}

	/// <summary>
	/// Each early return leaves the remaining card slots as the prefab or an earlier call left
	/// them. For example, a hero whose mob entry gives no valid EvolutionMobIndex gets its left
	/// card filled and the right one untouched.
	/// </summary>
	void SetCardEvolutionInfo(UserManager.HeroInfo pInfo)
	{
		if( pInfo == null) 
		{
			return;
		}

		UIDescPopup.SetActive(false);

		Before.gameObject.SetActive(true);
		After.gameObject.SetActive(false);

		this.pInfo = pInfo;

		MobData.MobInfo? mobInfo = MobData.I.GetMobInfo( pInfo.MobIndex );

		if( mobInfo == null) 
		{
			return;
		}

		// 진화 전
		Transform t = Before.FindChild("UICardItem").FindChild("main");
		Transform t1 = Before.FindChild("UICardItem1").FindChild("main");

		// Right화살표
		Before.FindChild("Sprite").GetComponent<UISprite>().spriteName = "right2";

		// 진화 전
		Texture bkImg = Resources.Load( CFunc.SetString("Image/Mon/Mon" + pInfo.MobIndex ), typeof(Texture)) as Texture;
		t.FindChild("Image").GetComponent<UITexture>().mainTexture = bkImg;
		t.FindChild("Property").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture( pInfo.eProperty );
		Transform tStar = t.FindChild("Stars");
		// Stars are children named "0" to "6", and the first Rating of them are shown: Rating 3
		// turns on 0, 1 and 2 and turns off 3 to 6, and a Rating of 7 or more shows all seven.
		for( int i = 0; i < 7; ++i )
		{
			if( i < pInfo.Rating )
				tStar.FindChild( i.ToString() ).gameObject.SetActive( true );
			else
				tStar.FindChild( i.ToString() ).gameObject.SetActive( false );
		}

		// The right card is the mob this one evolves into, taken from the mob table rather than
		// from an owned hero.
		MobData.MobInfo? evolutionMobInfo = MobData.I.GetMobInfo( mobInfo.Value.EvolutionMobIndex );

		if( evolutionMobInfo == null) 
		{
			return;
		}

		// 후
		Texture bkImg1 = Resources.Load( CFunc.SetString("Image/Mon/Mon" + evolutionMobInfo.Value.Index ), typeof(Texture)) as Texture;
		t1.FindChild("Image").GetComponent<UITexture>().mainTexture = bkImg1;
		t1.FindChild("Property").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture( evolutionMobInfo.Value.eProperty );
		Transform tStar1 = t1.FindChild("Stars");
		for( int i = 0; i < 7; ++i )
		{
			if( i < evolutionMobInfo.Value.Rating )
				tStar1.FindChild( i.ToString() ).gameObject.SetActive( true );
			else
				tStar1.FindChild( i.ToString() ).gameObject.SetActive( false );
		}
	}

	/// <summary>
	/// Same layout as the evolution view, but the right card is another owned hero found by
	/// RightMobAccountID, and the middle sprite is a plus sign instead of an arrow.
	/// </summary>
	void SetCardComposeInfo(UserManager.HeroInfo pInfo, int RightMobAccountID)
	{
		if( pInfo == null) 
		{
			return;
		}

		UIDescPopup.SetActive(false);
		
		Before.gameObject.SetActive(true);
		After.gameObject.SetActive(false);

		this.pInfo = pInfo;
		
		MobData.MobInfo? mobInfo = MobData.I.GetMobInfo( pInfo.MobIndex );
		
		if( mobInfo == null) 
		{
			return;
		}
		
		Transform t = Before.FindChild("UICardItem").FindChild("main");
		Transform t1 = Before.FindChild("UICardItem1").FindChild("main");
		
		// 더하기 표시
		Before.FindChild("Sprite").GetComponent<UISprite>().spriteName = "plus";
		
		// 변경 전
		Texture bkImg = Resources.Load( CFunc.SetString("Image/Mon/Mon" + pInfo.MobIndex ), typeof(Texture)) as Texture;
		t.FindChild("Image").GetComponent<UITexture>().mainTexture = bkImg;
		t.FindChild("Property").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture( pInfo.eProperty );
		Transform tStar = t.FindChild("Stars");
		for( int i = 0; i < 7; ++i )
		{
			if( i < pInfo.Rating )
				tStar.FindChild( i.ToString() ).gameObject.SetActive( true );
			else
				tStar.FindChild( i.ToString() ).gameObject.SetActive( false );
		}
		
		UserManager.HeroInfo infoRight = SingletonMono<Managers>.I.UserInfo.GetHero(RightMobAccountID);

		MobData.MobInfo? mobInfoRight = MobData.I.GetMobInfo( infoRight.MobIndex );
		if( mobInfoRight == null) 
		{
			return;
		}
		
		// 변경 후
		Texture bkImg1 = Resources.Load( CFunc.SetString("Image/Mon/Mon" + mobInfoRight.Value.Icon ), typeof(Texture)) as Texture;
		t1.FindChild("Image").GetComponent<UITexture>().mainTexture = bkImg1;
		t1.FindChild("Property").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture( mobInfoRight.Value.eProperty );
		Transform tStar1 = t1.FindChild("Stars");

		for( int i = 0; i < 7; ++i )
		{
			if( i < mobInfoRight.Value.Rating )
				tStar1.FindChild( i.ToString() ).gameObject.SetActive( true );
			else
				tStar1.FindChild( i.ToString() ).gameObject.SetActive( false );
		}
	}
	
	/// <summary>
	/// Dispatches on the name of the clicked button, and each branch then dispatches on the slot
	/// state the popup was opened with.
	/// </summary>
	public void OnBtnClick()
	{
		if( UIButton.current.name.Equals( "EquipBtn" ) )
		{
			// Hiding both buttons stops a second click from repeating the action.
			Before.FindChild( "EquipBtn" ).gameObject.SetActive( false );
			transform.FindChild( "CloseBtn" ).gameObject.SetActive( false );

			if(eSlotState == UICardList.SlotState.Levelup)
			{
				UICardList.GetInst().InsertLevelupCard(pInfo.MobAccountID);
				SetActive( false );
			}
			else if(eSlotState == UICardList.SlotState.Compose)
			{
				// Both heroes are taken out of the deck before the request is sent. The left one
				// comes from the card manager's current selection, not from pInfo, and the popup
				// is not closed here.
				SingletonMono<Managers>.I.UserInfo.SetRemoveInDeck(CFunc.GetUICM().SelectInfo.MobAccountID);
				SingletonMono<Managers>.I.UserInfo.SetRemoveInDeck(RightMobAccountID);
				UICardCompose.GetInst().FirstBtnClick = true;
				SingletonMono<Managers>.I.Web.SendComposehero(CFunc.GetUICM().SelectInfo.MobAccountID, RightMobAccountID);
			}
			else if(eSlotState == UICardList.SlotState.Transcendence)
			{
				UICardList.GetInst().InsertTranscendenceCard(pInfo.MobAccountID);
				SetActive( false );
			}
			else if(eSlotState == UICardList.SlotState.Evolution)
			{
				// The popup stays open after sending; unlike the level-up and transcendence
				// branches, this branch does not call SetActive(false).
				SingletonMono<Managers>.I.UserInfo.SetRemoveInDeck(pInfo.MobAccountID);
				UICardEvolution.GetInst().FirstBtnClick = true;
				SingletonMono<Managers>.I.Web.SendEvolution(pInfo.MobAccountID);
			}
		}
		else if( UIButton.current.name.Equals( "ConfirmBtn" ) )
		{
			if(eSlotState == UICardList.SlotState.Levelup)
			{
				
			}
			else if(eSlotState == UICardList.SlotState.Compose)
			{
				// Hands the resulting hero to the compose screen, opens the achievement popup if
				// the stage manager asks for it, then closes; level-up and transcendence do
				// nothing on confirm.
				UICardCompose.GetInst().ComposeResult(pInfo);

				if (SingletonMono<Managers>.I.Stage.IsShowAssignmentPopup)
				{
					SingletonMono<Managers>.I.Stage.OpenAchievementPopup();
				}
				SetActive( false );
			}
			else if(eSlotState == UICardList.SlotState.Transcendence)
			{

			}
			else if(eSlotState == UICardList.SlotState.Evolution)
			{
				UICardEvolution.GetInst().EvolutionResult(pInfo);
				SetActive( false );
			}

		}
		else if( UIButton.current.name.Equals( "CloseBtn" ) )
		{
			// Before the action the close button only dismisses the popup; afterwards it behaves
			// like the confirm button, so the result still reaches the calling screen.
			if(!isAfter)
				SetActive( false );
			else
			{
				if(eSlotState == UICardList.SlotState.Levelup)
				{

				}
				else if(eSlotState == UICardList.SlotState.Compose)
				{
					UICardCompose.GetInst().ComposeResult(pInfo);
					if (SingletonMono<Managers>.I.Stage.IsShowAssignmentPopup)
					{
						SingletonMono<Managers>.I.Stage.OpenAchievementPopup();
					}
					SetActive( false );
				}
				else if(eSlotState == UICardList.SlotState.Transcendence)
				{
					
				}
				else if(eSlotState == UICardList.SlotState.Evolution)
				{
					UICardEvolution.GetInst().EvolutionResult(pInfo);
					SetActive( false );
				}
			}
		}
	}

	/// <summary>
	/// Compose uses the synthesis sound and effect, and every other state uses the evolution ones.
	/// The effect object is created without a parent and is not kept or destroyed here.
	/// </summary>
	void SetEffect()
	{
		GameObject sshine = null;

		if(eSlotState == UICardList.SlotState.Compose)
		{
			SingletonMono<Managers>.I.Sound.EffectSoundPlay(CM_SOUND.SFX_CardCompose);
			sshine = Resources.Load("Effect/scap_synthesis") as GameObject;
		}
		else
		{
			SingletonMono<Managers>.I.Sound.EffectSoundPlay(CM_SOUND.SFX_CardRatingUp);
			sshine = Resources.Load("Effect/scap_evolution") as GameObject;
		}

		if(sshine == null)
			return;

		GameObject scrollShine = UnityEngine.Object.Instantiate(sshine) as GameObject;	
		scrollShine.transform.localPosition = Vector3.zero;
		scrollShine.transform.localScale = new Vector3(1f, 1f, 1f);
	}

	/// <summary>
	/// Entry point for after mode; isEffecting stays true until the last step of
	/// SetAfterCardInfoThree.
	/// </summary>
	public void SetAfterCardInfoOne(UserManager.HeroInfo pInfo)
	{
		isEffecting = true;
		StartCoroutine(	SetAfterCardInfoTwo(pInfo)	);
	}

	/// <summary>
	/// Timeline: the effect starts at 0 s, both panels hide at 0.3 s, the result card appears at
	/// 2.5 s and the buttons return at 3.5 s.
	/// </summary>
	IEnumerator SetAfterCardInfoTwo(UserManager.HeroInfo pInfo)
	{
		SetEffect();
		yield return new WaitForSeconds(0.3f);
		Before.gameObject.SetActive(false);
		After.gameObject.SetActive(false);
		StartCoroutine(	SetAfterCardInfoThree(pInfo)	);
	}

	IEnumerator SetAfterCardInfoThree(UserManager.HeroInfo pInfo)
	{
		yield return new WaitForSeconds(2.2f);
		Before.gameObject.SetActive(false);
		After.gameObject.SetActive(true);
		// The confirm button stays hidden until the final one-second wait has passed.
		After.FindChild( "ConfirmBtn" ).gameObject.SetActive( false );

		Transform t = After.FindChild("UICardItem").FindChild("main");
		Texture tImg = Resources.Load( CFunc.SetString("Image/Mon/Mon" + pInfo.MobIndex ), typeof(Texture)) as Texture;
		t.FindChild("Image").GetComponent<UITexture>().mainTexture = tImg;
		t.FindChild("Property").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture( pInfo.eProperty );
		Transform tStar = t.FindChild("Stars");
		
		for( int i = 0; i < 7; ++i )
		{
			if( i < pInfo.Rating )
				tStar.FindChild( i.ToString() ).gameObject.SetActive( true );
			else
				tStar.FindChild( i.ToString() ).gameObject.SetActive( false );
		}
		
		if(eSlotState == UICardList.SlotState.Compose)
			After.FindChild( "L1" ).GetComponent<UILabel>().text = LangData.Get( "Text_1077" );
		else if(eSlotState == UICardList.SlotState.Evolution)
			After.FindChild( "L1" ).GetComponent<UILabel>().text = LangData.Get( "Text_1078" );

		After.FindChild( "info" ).FindChild( "Label0" ).GetComponent<UILabel>().text = LangData.Get( "Text_137" );

		// The label always shows level 1, followed by the localised name of the resulting mob.
		After.FindChild( "info" ).FindChild( "Label1" ).GetComponent<UILabel>().text = LangData.Get( "Text_Level" ) +"1 " +  LangData.Get( MobData.I.GetMobInfo( pInfo.MobIndex ).Value.Name );
		
		After.FindChild( "ConfirmBtn" ).FindChild( "Label" ).GetComponent<UILabel>().text = LangData.Get( "Text_48" );
		
		yield return new WaitForSeconds(1f);
		After.FindChild( "ConfirmBtn" ).gameObject.SetActive( true );
		// Brings back the close button that the equip click hid, and clearing isEffecting lets the
		// escape key act again.
		transform.FindChild( "CloseBtn" ).gameObject.SetActive( true );
		isEffecting = false;
	}
	/// <summary>
	/// Mirrors the close button, except that the compose branch here does not check for the
	/// achievement popup.
	/// </summary>
	public void OnEscapekey()
	{
		if(isEffecting)
			return;

		if(!isAfter)
			SetActive( false );
		else
		{
			if(eSlotState == UICardList.SlotState.Levelup)
			{
				
			}
			else if(eSlotState == UICardList.SlotState.Compose)
			{
				UICardCompose.GetInst().ComposeResult(pInfo);
				SetActive( false );
			}
			else if(eSlotState == UICardList.SlotState.Transcendence)
			{
				
			}
			else if(eSlotState == UICardList.SlotState.Evolution)
			{
				UICardEvolution.GetInst().EvolutionResult(pInfo);
				SetActive( false );
			}
		}
	}
}
