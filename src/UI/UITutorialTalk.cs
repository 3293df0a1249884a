/*
 * A tutorial dialogue box with a title, a text line and a next button, placed near the top or
 * bottom of the screen. One SetActive overload drives data tutorials from a starting row in
 * TutorialData, and the other shows free text for the Other and Starter modes. Each press of the
 * next button calls Next. In Other mode it shows two welcome lines and then closes, and in Starter
 * mode it triggers the village effect and closes. For other tutorials it advances the row and
 * either finishes the tutorial with actions for its type, hands off to a function step, or shows
 * the next line.
 */
using UnityEngine;

public class UITutorialTalk : MonoBehaviour {

	public Transform NextBtn;
	public Transform Title;
	public Transform Subject;

	/// <summary>
	/// Set once the Battle tutorial's end actions have run, so further Next calls do not repeat the
	/// clean-up and stage change.
	/// </summary>
	private bool isFirst;

	private EUtil.TutorialIndex tIndex = EUtil.TutorialIndex.None;
	/// <summary>
	/// Index of the TutorialData row currently shown. Next increments it once per press.
	/// </summary>
	private int startIndex = -1;
	private int endIndex = -1;
	/// <summary>
	/// Counts Next presses in Other mode: 1 and 2 show the welcome lines, and 3 or more closes the
	/// box.
	/// </summary>
	private int iFirst = 0;

	private bool isTop = true;

	/// <summary>
	/// Used only by the Other and Starter modes, which show this text instead of a TutorialData
	/// row.
	/// </summary>
	private string szText = string.Empty;


	private static UITutorialTalk s_inst;
	
	private static UITutorialTalk Inst
	{
		get
		{
			if ( s_inst == null )
			{
				GameObject _goRoot = GameObject.Instantiate( Resources.Load( "UI/UITutorialTalk", typeof( GameObject ) ), Vector3.zero, Quaternion.identity ) as GameObject;
				_goRoot.name = "UITutorialTalk";
				CFunc.UIChildAttach( _goRoot );
				_goRoot.gameObject.transform.localPosition = new Vector3( 0, 0,  -10);
				_goRoot.gameObject.transform.localScale = Vector3.one;
			}
			return s_inst;
		}
	}
	
	void OnEnable(){ s_inst = this; }
	void OnDisable(){ s_inst = null; }

	/// <summary>
	/// Start runs after the SetActive call that created the box has returned. The tIndex,
	/// startIndex, isTop and szText values it assigned are therefore already in place here.
	/// </summary>
	void Start ()
	{
		isFirst = false;

		if( isTop ){
			transform.FindChild( "talk" ).localPosition = new Vector3( 0, 626, 0 );
		}
		else{
			transform.FindChild( "talk" ).localPosition = new Vector3( 0, 156, 0 );
		}


		Title.GetComponent<UILabel>().text = LangData.Get( "MasterElen" );
		NextBtn.FindChild( "Label" ).GetComponent<UILabel>().text = LangData.Get( "Text_1165" );

		SetupTalk( startIndex );
	}


	private void SetupTalk( int index )
	{
	
		if( tIndex == EUtil.TutorialIndex.Other || tIndex == EUtil.TutorialIndex.Starter )
		{
			Subject.GetComponent<UILabel>().text = szText;
		}
		else
		{
			// GetTutorial returns a nullable, and .Value is read directly, so the start index must
			// name an existing row.
			TutorialData.TutorialInfo tTutorial = TutorialData.I.GetTutorial( index ).Value;
			string t = LangData.Get( tTutorial.Dialog.ToString() );
			
			Subject.GetComponent<UILabel>().text = t;
		}
		

	}

	void Update () {
	
	}


	public static UITutorialTalk GetInst() { return s_inst; }

	public static bool GetActive()
	{
		if ( s_inst == null ) { return false; }
		return s_inst.gameObject.activeSelf;
		
	}
	public static void SetActive( bool bActive, bool isTop, EUtil.TutorialIndex tIndex = EUtil.TutorialIndex.None, int startindex = 0 )
	{
		

		UITutorialTalk _inst = null;
		if ( bActive )
		{
			_inst = Inst;
			_inst.tIndex = tIndex;
			_inst.startIndex = startindex;

			_inst.isTop = isTop;
		}
		else
		{
			_inst = s_inst;
			if ( _inst )
			{
				if ( _inst.gameObject.activeSelf == true ) { _inst.gameObject.SetActive( false ); }
				Destroy( _inst.gameObject );
			}
		}
		
	}

	/// <summary>
	/// This free-text overload never sets startIndex, which keeps its previous value (-1 on a new
	/// instance).
	/// </summary>
	public static void SetActive( bool bActive, bool isTop, EUtil.TutorialIndex tIndex, string sz )
	{
		UITutorialTalk _inst = null;
		if ( bActive )
		{
			_inst = Inst;
			_inst.tIndex = tIndex;
			_inst.isTop = isTop;
			_inst.szText = sz;
		}
		else
		{
			_inst = s_inst;
			if ( _inst )
			{
				if ( _inst.gameObject.activeSelf == true ) { _inst.gameObject.SetActive( false ); }
				Destroy( _inst.gameObject );
			}
		}
		
	}

	public void OnBtnClick()
	{
		// The handler may be shared by several buttons, so only the button named "NextBtn"
		// advances the talk.
		if( UIButton.current.gameObject.name.Equals( "NextBtn" ) )
		{
			Next();
		}
	}
	
	private void Next()
	{
		
		
		if( tIndex == EUtil.TutorialIndex.Other )
		{
			iFirst++;
			if( iFirst == 1 )
			{
				Subject.GetComponent<UILabel>().text = LangData.Get( "Welcome_1" );
			}
			else if( iFirst == 2 )
			{
				Subject.GetComponent<UILabel>().text = LangData.Get( "Welcome_2" );
			}
			else if( iFirst >= 3 )
			{
				SetActive( false ,true, EUtil.TutorialIndex.None );
			}
			
			return;
		}
		else
		if( tIndex == EUtil.TutorialIndex.Starter )
		{
			SingletonMono<Managers>.I.Tutorial.SetVillageStarterEffect();
			SetActive( false ,true, EUtil.TutorialIndex.None );
			return;
		}
	

		// The advanced index is written to the tutorial manager before TutorialEndCheck runs.
		startIndex += 1;
		SingletonMono<Managers>.I.Tutorial.CurrentTIndex = startIndex;
		Debug.Log( "UITutorialTalk::OnBtnClick Next => " + SingletonMono<Managers>.I.Tutorial.tIndex + "@@" + SingletonMono<Managers>.I.Tutorial.CurrentTIndex );
		// The row is fetched before the end check, but its Value is read only when the tutorial
		// has not finished.
		System.Nullable<TutorialData.TutorialInfo> _tTutorial = TutorialData.I.GetTutorial( startIndex );
		
		if( SingletonMono<Managers>.I.Tutorial.TutorialEndCheck() )
		{
			// Turning off the black background applies to every tutorial type that reaches
			// completion.
			CFunc.GetHUDC().SetBlackBg( false );
			if( SingletonMono<Managers>.I.Tutorial.tIndex == EUtil.TutorialIndex.Battle )
			{
				// The Battle end clears the battle's dropped heroes and state, marks the event as
				// a victory, ends the tutorial and loads the village, but leaves this box open.
				if( !isFirst )
				{
					SingletonMono<Managers>.I.Mob.NowBattleDropHero.Clear();
					
					SingletonMono<Managers>.I.Battle.ClearInit();
					
					SingletonMono<Managers>.I.QuestMgr.eEventState = EUtil.EventState.Victory;
					SingletonMono<Managers>.I.Tutorial.EndTutorial( (int)SingletonMono<Managers>.I.Tutorial.tIndex );
					SingletonMono<Managers>.I.Stage.Next( EUtil.MapType.Village, "Village", EUtil.BGType.Black );
					isFirst = true;
				}
			}
			else if( SingletonMono<Managers>.I.Tutorial.tIndex == EUtil.TutorialIndex.Exploration )
			{
				SingletonMono<Managers>.I.Tutorial.EndTutorial( (int)SingletonMono<Managers>.I.Tutorial.tIndex );
				SetActive( false ,true, EUtil.TutorialIndex.None );
				
				UIMsgLabel.SetActive( true, LangData.Get( "Text_1199" ) );
			}
			else if( SingletonMono<Managers>.I.Tutorial.tIndex == EUtil.TutorialIndex.Deck )
			{
				SingletonMono<Managers>.I.Tutorial.EndTutorial( (int)SingletonMono<Managers>.I.Tutorial.tIndex );
				CFunc.GetUICM().IsCardListTutorial = false;
				CFunc.GetUICM().SetUICommand( UIManager.UICommand.DeckSetting, EUtil.MainUIMode.TopMenu );
				SetActive( false ,true, EUtil.TutorialIndex.None );
				UIMsgLabel.SetActive( true, LangData.Get( "Text_1199" ) );
			}

			else if( SingletonMono<Managers>.I.Tutorial.tIndex == EUtil.TutorialIndex.Traning )
			{
				
				// The Traning end closes the box before opening the enchant menu, unlike Deck,
				// which opens its screen first.
				SingletonMono<Managers>.I.Tutorial.EndTutorial( (int)SingletonMono<Managers>.I.Tutorial.tIndex );
				CFunc.GetUICM().IsCardListTutorial = false;
				SetActive( false ,true, EUtil.TutorialIndex.None );
				CFunc.GetUICM().SetUICommand( UIManager.UICommand.EnchantMenu, EUtil.MainUIMode.TopMenu );
				UIMsgLabel.SetActive( true, LangData.Get( "Text_1199" ) );
			}
			else if( SingletonMono<Managers>.I.Tutorial.tIndex == EUtil.TutorialIndex.FriendAdd )
			{
				SingletonMono<Managers>.I.Tutorial.EndTutorial( (int)SingletonMono<Managers>.I.Tutorial.tIndex );
				SetActive( false ,true, EUtil.TutorialIndex.None );
				UIMsgLabel.SetActive( true, LangData.Get( "Text_1199" ) );
			}
			else if( SingletonMono<Managers>.I.Tutorial.tIndex == EUtil.TutorialIndex.BossRaidOne )
			{
				SingletonMono<Managers>.I.Tutorial.EndTutorial( (int)SingletonMono<Managers>.I.Tutorial.tIndex );
				SetActive( false ,true, EUtil.TutorialIndex.None );
				UIMsgLabel.SetActive( true, LangData.Get( "Text_1199" ) );
			}
			else if( SingletonMono<Managers>.I.Tutorial.tIndex == EUtil.TutorialIndex.BossRaidTwo )
			{
				SingletonMono<Managers>.I.Tutorial.EndTutorial( (int)SingletonMono<Managers>.I.Tutorial.tIndex );
				SetActive( false ,true, EUtil.TutorialIndex.None );
				UIMsgLabel.SetActive( true, LangData.Get( "Text_1199" ) );
			}
			else if( SingletonMono<Managers>.I.Tutorial.tIndex == EUtil.TutorialIndex.BossRaidThree )
			{
				SingletonMono<Managers>.I.Tutorial.EndTutorial( (int)SingletonMono<Managers>.I.Tutorial.tIndex );
				SetActive( false ,true, EUtil.TutorialIndex.None );
				UIMsgLabel.SetActive( true, LangData.Get( "Text_1199" ) );
			}
			
		}
		else if( _tTutorial.Value.type == EUtil.TutorialType.Function )
		{
			SingletonMono<Managers>.I.Tutorial.DetailTutorial();
			SetActive( false ,true, EUtil.TutorialIndex.None );
		}
		else
		{
			
			SetupTalk( startIndex );
			
		}
		
	}

	public void OnEscapeKey()
	{
	}

}
