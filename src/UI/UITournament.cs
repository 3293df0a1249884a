/*
 * Shows a scrollable list of tournament leagues, with one item for each entry in TournamentData's
 * league list. Each item is styled as cleared, current or locked by comparing its league index
 * with the user's league number. The static SetActive(true) loads the prefab through Inst, and the
 * new instance registers itself in s_inst when it is enabled. Start caches the grid and scroll
 * view, then runs the SetTournament coroutine, which builds the items and lays them out one frame
 * later. Clicking a cleared or current item reads its league index back from the item's object
 * name and asks the UI manager to open the ranking screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UITournament : MonoBehaviour
{
	private static UITournament s_inst;

	public Transform tTop;
	public Transform tBottom;
	public UIPanel pPanel;

	private UIScrollView pView;
	private UIGrid _listGrid;

	/// <summary>
	/// Stays -1 until an item is clicked; OnBtnClick then sets it to the parsed league index.
	/// </summary>
	private int SelectNum = -1;

	/// <summary>
	/// Local positions for the num2 digit sprite: vTwo puts it in the right-hand slot when the
	/// ranking has two digits, and vOne centres it when there is one digit.
	/// </summary>
	private Vector3 vTwo = new Vector3( 25, -9.2f , 0 );
	private Vector3 vOne = new Vector3( 13, -9.2f , 0 );

	/// <summary>
	/// Instantiates and attaches the prefab only when no enabled instance is registered. The getter
	/// returns s_inst, which is filled by OnEnable on the new instance rather than by this code.
	/// </summary>
	private static UITournament Inst
	{
		get
		{
			if ( s_inst == null )
			{
				GameObject _goRoot = GameObject.Instantiate( Resources.Load( "UI/UITournament", typeof( GameObject ) ), Vector3.zero, Quaternion.identity ) as GameObject;
				_goRoot.name = "UITournament";
				CFunc.UIChildAttach( _goRoot );
				_goRoot.gameObject.transform.localPosition = new Vector3( 0, 0,  0);
				_goRoot.gameObject.transform.localScale = Vector3.one;
			}
			return s_inst;
		}
	}
	
	/// <summary>
	/// Keeps s_inst pointing only at an enabled instance, so a disabled panel counts as absent for
	/// both Inst and GetActive.
	/// </summary>
	void OnEnable(){ s_inst = this; }
	void OnDisable(){ s_inst = null; }

	void OnDestroy()
	{
	}

	/// <summary>
	/// Clears the list items left from an earlier build. Destroy is deferred, so the old children
	/// still exist until the end of the frame.
	/// </summary>
	private void AllDelete()
	{
		if( _listGrid )
		{
			foreach( Transform child in _listGrid.transform ) { Destroy( child.gameObject ); }
		}
	}

	/// <summary>
	/// 초기화
	/// </summary>
	void Start ()
	{
		// The grid is searched for among the panel's children, but the scroll view is expected on
		// the panel object itself.
		_listGrid = pPanel.GetComponentInChildren<UIGrid>();
		pView = pPanel.GetComponent<UIScrollView>();

		tTop.FindChild( "name" ).GetComponent<UILabel>().text = LangData.Get( "Text_851" );
		
		StartCoroutine( SetTournament() );
	}

	private IEnumerator SetTournament()
	{
		AllDelete();

		for( int i = 0; i < TournamentData.I.LeagueInfos.Count; i++ )
		{
			TournamentData.LeagueInfo LInfo =  TournamentData.I.LeagueInfos[ i ];
			GameObject _itemInfo  = Instantiate( Resources.Load( "UI/UITournamentItem" ) ) as GameObject;
			// The item is named by its league index so that OnBtnClick can int.Parse the index
			// back out of the clicked button.
			_itemInfo.name = LInfo.LeagueIndex.ToString();
			_itemInfo.transform.parent = _listGrid.transform;
			_itemInfo.transform.localScale = Vector3.one;
			// Routes drags on the item to the list's scroll view, so the list can be scrolled by
			// dragging an item.
			_itemInfo.GetComponent<UIDragScrollView>().scrollView = pView;
			Transform main = _itemInfo.transform.FindChild( "main" );
			main.FindChild( "mark" ).GetComponent<UISprite>().spriteName = LInfo.Symbol;
			main.FindChild( "title" ).GetComponent<UILabel>().text = LangData.Get( LInfo.TournamentName );
			main.FindChild( "subject" ).GetComponent<UILabel>().text = LangData.Get( LInfo.TournamentName + "_1" );

			
			// For example, with LeagueNum 3, leagues 0 to 2 take this cleared branch, league 3
			// takes the current branch, and higher indices show as locked.
			if( SingletonMono<Managers>.I.UserInfo.LeagueNum > LInfo.LeagueIndex )
			{
				main.FindChild( "allclear" ).gameObject.SetActive( true );
				main.FindChild( "num1" ).gameObject.SetActive( false );
				main.FindChild( "num2" ).gameObject.SetActive( false );
				main.FindChild( "rank" ).gameObject.SetActive( false );
				main.FindChild( "lock" ).gameObject.SetActive( false );
				main.FindChild( "lockbg" ).gameObject.SetActive( false );
				main.FindChild( "locklabel" ).gameObject.SetActive( false );
				main.FindChild( "arrow" ).gameObject.SetActive( true );

				main.FindChild( "t" ).gameObject.SetActive( true );
				main.FindChild( "t" ).FindChild( "t0" ).GetComponent<UISprite>().spriteName = "Trophy_Bronze";
				main.FindChild( "t" ).FindChild( "t0" ).GetComponent<UISprite>().MakePixelPerfect();
				main.FindChild( "t" ).FindChild( "t1" ).GetComponent<UISprite>().spriteName = "Trophy_Silver";
				main.FindChild( "t" ).FindChild( "t1" ).GetComponent<UISprite>().MakePixelPerfect();
				main.FindChild( "t" ).FindChild( "t2" ).GetComponent<UISprite>().spriteName = "Trophy_gold";
				main.FindChild( "t" ).FindChild( "t2" ).GetComponent<UISprite>().MakePixelPerfect();

				// A click handler is added only in the cleared and current branches. Locked items
				// are never wired, so they cannot open the ranking screen.
				EventDelegate buttonEvent = new EventDelegate();
				buttonEvent.Set( this, "OnBtnClick" );
				_itemInfo.GetComponent<UIButton>().onClick.Add( buttonEvent );

			}
			else if( SingletonMono<Managers>.I.UserInfo.LeagueNum == LInfo.LeagueIndex )
			{
				main.FindChild( "allclear" ).gameObject.SetActive( false );
				main.FindChild( "num2" ).gameObject.SetActive( true );
				main.FindChild( "rank" ).gameObject.SetActive( true );
				main.FindChild( "lock" ).gameObject.SetActive( false );
				main.FindChild( "lockbg" ).gameObject.SetActive( false );
				main.FindChild( "locklabel" ).gameObject.SetActive( false );
				main.FindChild( "arrow" ).gameObject.SetActive( true );

				main.FindChild( "t" ).gameObject.SetActive( true );

				// The rank is displayed as LeagueRanking + 1. When that value lies between 0 and
				// 9, a single num2 sprite at vOne is used; for example, LeagueRanking 0 shows "1"
				// with the rank_gold frame.
				if( SingletonMono<Managers>.I.UserInfo.LeagueRanking + 1 >= 0 && SingletonMono<Managers>.I.UserInfo.LeagueRanking + 1 <= 9 )
				{
					
					main.FindChild( "num1" ).gameObject.SetActive( false );
					main.FindChild( "num2" ).GetComponent<UISprite>().spriteName = ( SingletonMono<Managers>.I.UserInfo.LeagueRanking + 1 ).ToString();
					main.FindChild( "num2" ).localPosition = vOne;

					if( SingletonMono<Managers>.I.UserInfo.LeagueRanking + 1 == 1 )
					{
						main.FindChild( "rank" ).GetComponent<UISprite>().spriteName = "rank_gold";
					}
					else if( SingletonMono<Managers>.I.UserInfo.LeagueRanking + 1 == 2 )
					{
						main.FindChild( "rank" ).GetComponent<UISprite>().spriteName = "rank_Silver";
					}
					else if( SingletonMono<Managers>.I.UserInfo.LeagueRanking + 1 == 3 )
					{
						main.FindChild( "rank" ).GetComponent<UISprite>().spriteName = "rank_bronze";
					}
					else
					{
						main.FindChild( "rank" ).GetComponent<UISprite>().spriteName = "rank_00";
					}

					
				}
				else
				{
					// Two-digit case, using the first two characters of the rank text. For
					// example, rank 15 gives num1 "1_w" and num2 "5". Rank 12 gives num2 "2_w",
					// because a second digit of 1, 2 or 3 takes the "_w" sprite.
					main.FindChild( "num2" ).gameObject.SetActive( true );
					main.FindChild( "num2" ).localPosition = vTwo;
					string szR = ( SingletonMono<Managers>.I.UserInfo.LeagueRanking + 1 ).ToString();
					main.FindChild( "num1" ).GetComponent<UISprite>().spriteName = szR[ 0 ].ToString() + "_w";
					
					if( szR[ 1 ].ToString() == "1" || szR[ 1 ].ToString() == "2" || szR[ 1 ].ToString() == "3" )
					{
						main.FindChild( "num2" ).GetComponent<UISprite>().spriteName = szR[ 1 ].ToString() + "_w";
					}
					else
					{
						main.FindChild( "num2" ).GetComponent<UISprite>().spriteName = szR[ 1 ].ToString();
					}
				}

				EventDelegate buttonEvent = new EventDelegate();
				buttonEvent.Set( this, "OnBtnClick" );
				_itemInfo.GetComponent<UIButton>().onClick.Add( buttonEvent );

			}
			else
			{
				main.FindChild( "allclear" ).gameObject.SetActive( false );
				main.FindChild( "num1" ).gameObject.SetActive( false );
				main.FindChild( "num2" ).gameObject.SetActive( false );
				main.FindChild( "rank" ).gameObject.SetActive( false );
				main.FindChild( "lock" ).gameObject.SetActive( true );
				main.FindChild( "lockbg" ).gameObject.SetActive( true );
				main.FindChild( "locklabel" ).gameObject.SetActive( true );
				main.FindChild( "locklabel" ).GetComponent<UILabel>().text = LangData.Get( LInfo.TournamentName + "_2" );
				main.FindChild( "arrow" ).gameObject.SetActive( false );
				main.FindChild( "t" ).gameObject.SetActive( false );

				
				
			}

		}

		// Waiting until the end of the frame lets AllDelete's deferred Destroy calls finish, so
		// Reposition lays out only the new items.
		yield return new WaitForEndOfFrame();

		_listGrid.Reposition();
		pView.ResetPosition();
		pPanel.Refresh();

		yield return new WaitForEndOfFrame();
	}
	
	void Update ()
	{
	}

	/// <summary>
	/// UIButton.current is the button that fired. Its object name is the league index set in
	/// SetTournament.
	/// </summary>
	public void OnBtnClick()
	{
		SelectNum = int.Parse( UIButton.current.gameObject.name);
		CFunc.GetUICM().SelectTournamentIndex = SelectNum;
		CFunc.GetUICM().SetUICommand( UIManager.UICommand.TournamentRanking, EUtil.MainUIMode.TopMenu );
	}

	/// <summary>
	/// UITournament 액티브 받아오기.
	/// </summary>
	/// <returns><c>true</c>, if active was gotten, <c>false</c> otherwise.</returns>
	public static bool GetActive()
	{
		if ( s_inst == null ) { return false; }
		return s_inst.gameObject.activeSelf;
		
	}
	
	/// <summary>
	/// UITournament 액티브 셋팅
	/// </summary>
	/// <param name="bActive">If set to <c>true</c> b active.</param>
	public static void SetActive( bool bActive )
	{
		// Passing true only touches Inst, which creates the panel if none is registered. A
		// disabled instance has already cleared s_inst in OnDisable, so a fresh one is created in
		// that case.
		UITournament _inst = null;
		if ( bActive )
		{
			_inst = Inst;
			
		}
		else
		{
			_inst = s_inst;
			if ( _inst )
			{
				// Deactivating first runs OnDisable, which clears s_inst immediately, while the
				// object itself is destroyed later.
				if ( _inst.gameObject.activeSelf == true ) { _inst.gameObject.SetActive( false ); }
				Destroy( _inst.gameObject );
			}
		}
		
	}
	
}
