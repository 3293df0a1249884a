/*
 * Shows up to three AI duel opponents from the user's duelSelectInfo list and starts an AI duel
 * against the one clicked. SetActive(true) only creates the popup, and Start fills each Target
 * panel once, so the list must be filled before that first frame. The back button and the escape
 * key send a PvP info request instead of closing the popup themselves.
 */
using UnityEngine;

public class UIPvpAISelect : MonoBehaviour {
	
	private static UIPvpAISelect	s_inst;
	/// <summary>
	/// Returns non-null only because OnEnable sets s_inst while Instantiate activates the prefab.
	/// </summary>
	private static UIPvpAISelect Inst
	{
		get
		{
			if( s_inst == null )
			{
				GameObject gTemp = (GameObject)Instantiate( Resources.Load("UI/UIPvpAISelect", typeof(GameObject)), Vector3.zero, Quaternion.identity );
				gTemp.name = "UIPvpAISelect";
				
				CFunc.UIChildAttach( gTemp  );

				gTemp.gameObject.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
				gTemp.gameObject.transform.localScale = Vector3.one;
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
	
	public static bool GetActive()
	{
		if( s_inst == null )
			return false;

		return s_inst.gameObject.activeSelf;
	}
	
	/// <summary>
	/// Closing deactivates before destroying so that OnDisable clears s_inst at once, because
	/// Destroy only takes effect at the end of the frame.
	/// </summary>
	public static void SetActive( bool bActive )
	{
		UIPvpAISelect CS = null;
		if( bActive )
		{
			CS = Inst;
		}
		else
		{
			CS = UIPvpAISelect.s_inst;
			if( CS )
			{
				if( CS.gameObject.activeSelf )
					CS.gameObject.SetActive( false );
				
 				Destroy( CS.gameObject );
			}
		}
	}
	
	public static UIPvpAISelect GetInst() { return s_inst; }
	
	bool isWin;

	// Use this for initialization
	void Start () {

		transform.FindChild( "DetailTop" ).FindChild( "topname" ).GetComponent<UILabel>().text = LangData.Get( "Text_598" );
		transform.FindChild( "AIRanking" ).FindChild( "Name" ).GetComponent<UILabel>().text = LangData.Get( "Text_582" );
		transform.FindChild( "AIRanking" ).FindChild( "Point" ).GetComponent<UILabel>().text = string.Format( LangData.Get( "Text_583" ), EtcData.WinDS_Normal );
		transform.FindChild( "Desc" ).GetComponent<UILabel>().text = LangData.Get( "Text_599" );

		// Panels Target1 to Target3 map to list indices 0 to 2, and a panel whose index is past
		// the end of the list is hidden; with two entries, Target3 is hidden.
		for(int i=0; i<3; ++i)
		{
			Transform pTarget = transform.FindChild( string.Format("Target{0}", i+1) );
			
			if(SingletonMono<Managers>.I.UserInfo.duelSelectInfo.Count > i)
			{
				UserManager.DuelSelectInfo info = SingletonMono<Managers>.I.UserInfo.duelSelectInfo[i];
				MasterData.MasterInfo masterInfo = MasterData.I.GetMasterInfo(info.MasterIndex).Value;
				
				// 마스터 이미지
				Texture bkImg = Resources.Load( "Image/Player/" + masterInfo.Texture, typeof(Texture) ) as Texture;
				pTarget.FindChild("Texture").GetComponent<UITexture>().mainTexture = bkImg;
				
				// 마스터 정보
				pTarget.FindChild("Level").GetComponent<UILabel>().text = string.Format( "Lv.{0} {1}", info.Level, info.Nickname );
				
				// 국기
				pTarget.FindChild("Nation").GetComponent<UISprite>().spriteName = string.Format( "select_Country_icon0{0}" , info.Nation );
				
				// 난이도 
				pTarget.FindChild("PointText").GetComponent<UILabel>().text = LangData.Get( "Text_600" );
				// SelectLevel 0 adds no bonus, and 1 and 2 add the nightmare and hell bonuses from
				// EtcData. Any other value keeps the prefab's title and sprite and shows +0.
				int nLevelPoint = 0;
				
				if( info.SelectLevel == 0 )
				{
					pTarget.FindChild("Title").GetComponent<UILabel>().text = LangData.Get( "Text_601" );
					pTarget.FindChild("Sprite").GetComponent<UISprite>().spriteName = "battle_ai_level_bar02";
				}
				else if( info.SelectLevel == 1 )
				{
					pTarget.FindChild("Title").GetComponent<UILabel>().text = LangData.Get( "Text_602" );
					pTarget.FindChild("Sprite").GetComponent<UISprite>().spriteName = "battle_ai_level_bar01";
					nLevelPoint = EtcData.DifficultyBonus_Nightmare;
				}
				else if( info.SelectLevel == 2 )
				{
					pTarget.FindChild("Title").GetComponent<UILabel>().text = LangData.Get( "Text_603" );
					pTarget.FindChild("Sprite").GetComponent<UISprite>().spriteName = "battle_ai_level_bar00";
					nLevelPoint = EtcData.DifficultyBonus_Hell;
				}
				
				pTarget.FindChild("Point").GetComponent<UILabel>().text = string.Format( "+{0}", nLevelPoint );


				// 마스터 점수
				pTarget.FindChild("ScoreText").GetComponent<UILabel>().text = LangData.Get( "Text_567" );
				pTarget.FindChild("Score").GetComponent<UILabel>().text = string.Format( "{0}", info.DuelScore );
				
				// 길드 마크
				Transform guildMark = pTarget.FindChild( "Mark" );
				// Each guild layer is set only when its texture is found; otherwise the prefab's
				// texture stays. The league layer comes from the guild manager.
				if( info.IsGuild )
				{
					// 배경
					bkImg = Resources.Load( "Image/Guild/MarkA" + info.MarkA, typeof(Texture) ) as Texture;
					if( bkImg )
						guildMark.FindChild( "g1" ).GetComponent<UITexture>().mainTexture = bkImg;

					// 전경
					bkImg = Resources.Load( "Image/Guild/MarkB" + info.MarkB, typeof(Texture) ) as Texture;
					if( bkImg )
						guildMark.FindChild( "g2" ).GetComponent<UITexture>().mainTexture = bkImg;

					// 리그
					guildMark.FindChild( "g0" ).GetComponent<UITexture>().mainTexture = SingletonMono<Managers>.I.Guild.GetGuildLegueMark(info.BeforeSeasonLeague);
				}
				else
				{
					guildMark.gameObject.SetActive( false );
				}
			}
			else
			{
				pTarget.gameObject.SetActive( false );
			}
		}

	}
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// The target buttons index duelSelectInfo directly and rely on hidden panels not being
	/// clickable when the list is shorter.
	/// </summary>
	public void OnBtnClick()
	{
		if( UIButton.current.name.Equals( "BackBtn" ) )
		{
			// Requests PvP info from the server rather than closing, so the popup remains until
			// something else closes it.
			SingletonMono<Managers>.I.Web.SendGetPvpInfo();
		}
		else if( UIButton.current.name.Equals( "Target1" ) )
		{
			UserManager.DuelSelectInfo info = SingletonMono<Managers>.I.UserInfo.duelSelectInfo[0];
			SingletonMono<Managers>.I.Web.SendStartAIPvp( info.AccountID );
		}
		else if( UIButton.current.name.Equals( "Target2" ) )
		{
			UserManager.DuelSelectInfo info = SingletonMono<Managers>.I.UserInfo.duelSelectInfo[1];
			SingletonMono<Managers>.I.Web.SendStartAIPvp( info.AccountID );
		}
		else if( UIButton.current.name.Equals( "Target3" ) )
		{
			UserManager.DuelSelectInfo info = SingletonMono<Managers>.I.UserInfo.duelSelectInfo[2];
			SingletonMono<Managers>.I.Web.SendStartAIPvp( info.AccountID );
		}
	}
	
	/// <summary>
	/// Same as the back button.
	/// </summary>
	public void OnEscapekey()
	{
		SingletonMono<Managers>.I.Web.SendGetPvpInfo();
	}
}
