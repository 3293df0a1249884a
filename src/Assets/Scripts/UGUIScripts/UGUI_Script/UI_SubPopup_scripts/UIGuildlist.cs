/*
 * Builds and drives a guild window with two modes: a join mode that lists guilds and sets search
 * filters, and a create mode that sets the name, marks, join rules and trophy requirement for a
 * new guild. A single instance is made on demand from a Resources prefab and is reached through
 * the static s_inst, which OnEnable sets and OnDisable clears. Start runs Init to cache child
 * transforms and fill labels, then fills the grid from the guild manager's default list. Button
 * handlers send web requests and set a matching "already sent" flag that blocks repeat sends. The
 * result methods (sBtnResult, DupiicateResult, CreateGuildResult) clear those flags again and
 * rebuild or redirect the UI.
 */
using UnityEngine;
using System.Collections;
using System;

public class UIGuildlist : MonoBehaviour
{
    // static
    static UIGuildlist s_inst = null;
    /// <summary>
    /// Lazy accessor that instantiates the "UI/UIGuildlist" prefab, attaches it under the UI root
    /// through CFunc.UIChildAttach, and resets its local position and scale. It returns s_inst, not
    /// the new object, so it counts on the instance's OnEnable having set s_inst during
    /// Instantiate.
    /// </summary>
    static UIGuildlist Inst 
    	{
        	get
        	{
            		if (s_inst == null)
            		{
                			GameObject obj = (GameObject)Instantiate(Resources.Load("UI/UIGuildlist", typeof(GameObject)), Vector3.zero, Quaternion.identity);
		                obj.name = "UIGuildlist";
		                CFunc.UIChildAttach(obj);
		                obj.gameObject.transform.localPosition = new Vector3(0, 0, 0);
		                obj.gameObject.transform.localScale = Vector3.one;
            		}
            
            		return s_inst;
        	}
    	}
    
    
    /// <summary>
    /// Unlike Inst, this never creates the window and returns null when none is enabled.
    /// </summary>
    public static UIGuildlist GetInst()
    {
        	return s_inst;
    	}


    // variable
	int SelectNum = -1; // 길드 리스트에서 누른 Num
	/// <summary>
	/// Chooses which panel group ModeVisible shows. It must be set before SetSelectBtn is called,
	/// because ModeVisible reads this field and not SetSelectBtn's parameter.
	/// </summary>
	bool isJoinMode = true;

    	// member
	public UIPanel pPanel;
	UIScrollView pView;
	UIGrid _listGrid;

    	/// <summary>
    	/// Overwritten on every input change by OnInputChange and read only when the search button
    	/// is pressed.
    	/// </summary>
    	string _strGuildName = string.Empty;  // 길드 검색시에 넣는 파라메타
    	string _strCreateGuildName = string.Empty;  // 길드 창설시에 넣는 파라메타
    	string _strIntroduce = string.Empty;  // 길드 창설시에 넣는 파라메타
    	int _MaxIntroString = 200;

	/// <summary>
	/// Blocks a second search request while one is pending. OnsBtnClick sets it after sending and
	/// sBtnResult clears it.
	/// </summary>
	bool _FirstsBtnCheck = false;  // 첫번째 체크가 끝나면 true가 됨
	/// <summary>
	/// Set when a duplicate-name check is sent and cleared in DupiicateResult, so only one check is
	/// in flight at a time.
	/// </summary>
	bool _FirstCreateBtnCheck = false;  // 첫번째 체크가 끝나면 true가 됨
	/// <summary>
	/// Set when the create request is sent and cleared in CreateGuildResult, which blocks double
	/// submission.
	/// </summary>
	bool _FirstCreateBtn = false;  // 첫번째 체크가 끝나면 true가 됨
	/// <summary>
	/// Gate that OnBtnCreate checks. It changes only inside the confirm callbacks of the
	/// DupiicateResult popups, not when the result arrives.
	/// </summary>
	bool _GuildDuplicateCheck = false;  // 중복체크 보냈는지 

	// Parent UI
	Transform Top;

	/// <summary>
	/// Panel roots resolved in Init. Every method that touches UI uses these, so Init must run
	/// before any of them.
	/// </summary>
	Transform JoinTop;
	Transform JoinBottom;
	Transform CreateTop;
	Transform CreateBottom;
	Transform Center;
	Transform Bottom;

	// 길드 창설시 필요한 정보들
	GuildManager.JoinType _CreateJoinType;  // 길드 가입타입
	/// <summary>
	/// Trophy requirement for a new guild. It starts at 0 and is changed in steps of 100 by
	/// OnBtnPress.
	/// </summary>
	int _CreateTrophy;  // 길드 가입조건
	/// <summary>
	/// Indexes appended to "Image/Guild/MarkA" and "Image/Guild/MarkB" to build texture paths. They
	/// are sent as-is in the create request.
	/// </summary>
	int _markA;
	int _markB;
	/// <summary>
	/// 1 or 0, set by OnisJoinCreateBtnClick. InitCreateData uses it to decide which of the two
	/// create-mode buttons is disabled.
	/// </summary>
	int _isCreateJoin;  // 0:off, 1:on
    	
	/// <summary>
	/// Destroy is deferred until after the current Update loop, so the old rows stay children for
	/// the rest of the frame. SetGuildList waits for end of frame before it calls Reposition.
	/// </summary>
	void AllDelete()
	{
		// Skips the clear when the grid has not been found yet, for example before Start has run.
		if (_listGrid)
        		{
            		foreach (Transform item in _listGrid.transform)
            		{
                			Destroy(item.gameObject);
            		}
        		}
	}

	/// <summary>
	/// Init must come first because it caches the transforms the list code depends on. The grid and
	/// scroll view are then taken from the inspector-assigned pPanel before the first list build
	/// uses them.
	/// </summary>
	void Start()
    	{
		Init();
		
		_listGrid = pPanel.GetComponentInChildren<UIGrid>();
		pView = pPanel.GetComponent<UIScrollView>();

		StartCoroutine(SetGuildList(true));
    	}

	/// <summary>
	/// Rebuilds rows from the manager's Guilds collection as it stands at the moment of the call.
	/// </summary>
	public void DefaultlistRefrash()
	{
		StartCoroutine(SetGuildList(true));
	}

	// Initialize
	void Init()
	{
		// FindChild returns null for a missing name, and the next member access then throws. These
		// strings must match the prefab hierarchy exactly.
		Top = transform.FindChild("Top");
		JoinTop = Top.FindChild("JoinTop");
		CreateTop = Top.FindChild("CreateTop");

		Center = transform.FindChild("Center");
		Bottom = transform.FindChild("Bottom");
		JoinBottom = Bottom.FindChild("JoinBottom");
		CreateBottom = Bottom.FindChild("CreateBottom");

		// join 쪽 TEXT
		JoinTop.FindChild("topname").GetComponent<UILabel>().text = LangData.Get("Text_340");
		JoinTop.FindChild("guildlabel").GetComponent<UILabel>().text = LangData.Get("Text_341");
		JoinTop.FindChild("Label0").GetComponent<UILabel>().text = LangData.Get("Text_342");
		JoinTop.FindChild("Label1").GetComponent<UILabel>().text = LangData.Get("Text_343");
		JoinTop.FindChild("Label2").GetComponent<UILabel>().text = LangData.Get("Text_344");
		JoinTop.FindChild("Label3").GetComponent<UILabel>().text = LangData.Get("Text_345");
		JoinTop.FindChild("Label4").GetComponent<UILabel>().text = LangData.Get("Text_346");
		JoinTop.FindChild("sBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_242");
		// Clears the search field's visible text so it starts empty.
		JoinTop.FindChild("NickInput").FindChild("Label").GetComponent<UILabel>().text = string.Empty;
		
		Center.FindChild("topname").GetComponent<UILabel>().text = LangData.Get("Text_347");
		
		JoinBottom.FindChild("ReBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_348");

		// create 쪽 TEXT
		CreateTop.FindChild("title0").GetComponent<UILabel>().text = LangData.Get("Text_349");
		CreateTop.FindChild("title1").GetComponent<UILabel>().text = LangData.Get("Text_350");
		CreateTop.FindChild("title2").GetComponent<UILabel>().text = LangData.Get("Text_351");
		CreateTop.FindChild("title3").GetComponent<UILabel>().text = LangData.Get("Text_352");
		CreateTop.FindChild("CheckBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_353");
		CreateTop.FindChild("RandomBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_354");
		CreateTop.FindChild("notice0").GetComponent<UILabel>().text = LangData.Get("Text_355");
		CreateTop.FindChild("notice1").GetComponent<UILabel>().text = LangData.Get("Text_356");
		CreateTop.FindChild("notice2").GetComponent<UILabel>().text = LangData.Get("Text_345");
		// The bracketed hex is NGUI color markup, so the parenthesised text is drawn in a
		// different color from the rest of the label.
		CreateTop.FindChild("notice3").GetComponent<UILabel>().text = LangData.Get("Text_357") +"[666666]("+LangData.Get("Text_358")+")";
		CreateTop.FindChild("notice4").GetComponent<UILabel>().text = LangData.Get("Text_359");
		CreateTop.FindChild("NotJoinBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_360");
		CreateTop.FindChild("isJoinBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_361");
		CreateTop.FindChild("GoldNotice").GetComponent<UILabel>().text = LangData.Get("Text_362");
		CreateBottom.FindChild("CreateBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_363");

		// Both panels are filled while hidden, then join mode is forced on. SetSelectBtn calls
		// ModeVisible again, which has no effect the second time.
		InitJoinData();
		InitCreateData();
		isJoinMode = true;
		ModeVisible();
		SetSelectBtn(isJoinMode);
	}

	/// <summary>
	/// Filter values come from GuildManager rather than from fields here, so they keep their values
	/// across window instances.
	/// </summary>
	void InitJoinData()
	{
		// Init UI
		Top.FindChild("JoinBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_270");
		Top.FindChild("CreateBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_363");

		JoinTop.FindChild("0").GetComponent<UILabel>().text = SingletonMono<Managers>.I.Guild.GetGuildLeagueString();
		JoinTop.FindChild("1").GetComponent<UILabel>().text = SingletonMono<Managers>.I.Guild.GuildPower.ToString();
		JoinTop.FindChild("2").GetComponent<UILabel>().text = SingletonMono<Managers>.I.Guild.Trophy.ToString();
		JoinTop.FindChild("3").GetComponent<UILabel>().text = SingletonMono<Managers>.I.Guild.GetGuildJoinString();

		JoinTop.FindChild("isJoinBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_361");
		JoinTop.FindChild("NotJoinBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_360");

		// The button for the current choice is disabled to show it as selected. An isJoin value
		// other than 0 or 1 leaves both buttons as the prefab had them.
		if (SingletonMono<Managers>.I.Guild.isJoin == 1)
        		{
            		JoinTop.FindChild("isJoinBtn").GetComponent<UIButton>().isEnabled = false;
            		JoinTop.FindChild("NotJoinBtn").GetComponent<UIButton>().isEnabled = true;
        		}
		else if (SingletonMono<Managers>.I.Guild.isJoin == 0)
		{
            		JoinTop.FindChild("isJoinBtn").GetComponent<UIButton>().isEnabled = true;
            		JoinTop.FindChild("NotJoinBtn").GetComponent<UIButton>().isEnabled = false;
		}
	}

	/// <summary>
	/// Shows the pending create settings. _CreateJoinType and _CreateTrophy are still at their
	/// defaults the first time this runs.
	/// </summary>
	void InitCreateData()
	{
		CreateTop.FindChild("Value0").GetComponent<UILabel>().text = SingletonMono<Managers>.I.Guild.GetGuildJoinString(_CreateJoinType);
		CreateTop.FindChild("Value1").GetComponent<UILabel>().text = _CreateTrophy.ToString();

		CreateTop.FindChild("Gold").GetComponent<UILabel>().text = EtcData.RequireGoldGuildCreation.ToString();

		// 마크는 key로 설정
		MarkASelect(0);
		MarkBSelect(0);
		MarkRandom();

		if (_isCreateJoin == 0)
        	{
            		CreateTop.FindChild("isJoinBtn").GetComponent<UIButton>().isEnabled = true;
            		CreateTop.FindChild("NotJoinBtn").GetComponent<UIButton>().isEnabled = false;
        	}
		else
		{
            		CreateTop.FindChild("isJoinBtn").GetComponent<UIButton>().isEnabled = false;
            		CreateTop.FindChild("NotJoinBtn").GetComponent<UIButton>().isEnabled = true;
		}
	}

	/// <summary>
	/// Loads the texture for the current _markA, puts it on both tex0 and rtex0, and resizes them
	/// to its native size. Only then does it store num. Callers in OnCreateBtnClick update _markA
	/// before calling, so the shown texture and the stored index agree there. A missing resource
	/// leaves both textures null.
	/// </summary>
	void MarkASelect(int num = 0)
	{
        		Texture t0 = null;
		t0 = Resources.Load("Image/Guild/MarkA" + _markA, typeof(Texture)) as Texture;
		CreateTop.FindChild("tex0").GetComponent<UITexture>().mainTexture = t0;
		CreateTop.FindChild("tex0").GetComponent<UITexture>().MakePixelPerfect();
		CreateTop.FindChild("rtex0").GetComponent<UITexture>().mainTexture = t0;
		CreateTop.FindChild("rtex0").GetComponent<UITexture>().MakePixelPerfect();

		_markA = num;
	}

	/// <summary>
	/// Same as MarkASelect for the B layer, using tex1 and rtex1 with _markB.
	/// </summary>
	void MarkBSelect(int num = 0)
	{
        		Texture t0 = null;
		t0 = Resources.Load("Image/Guild/MarkB" + _markB, typeof(Texture)) as Texture;

		CreateTop.FindChild("tex1").GetComponent<UITexture>().mainTexture = t0;
		CreateTop.FindChild("tex1").GetComponent<UITexture>().MakePixelPerfect();
		CreateTop.FindChild("rtex1").GetComponent<UITexture>().mainTexture = t0;
		CreateTop.FindChild("rtex1").GetComponent<UITexture>().MakePixelPerfect();

		_markB = num;
	}

	/// <summary>
	/// Picks random mark indexes and shows them on both preview pairs. The integer Random.Range
	/// excludes its upper bound, so with GuildMarkAMax 10 the result is 0 to 8.
	/// </summary>
	void MarkRandom()
	{
		int mA = UnityEngine.Random.Range(0, EtcData.GuildMarkAMax-1);
		int mB = UnityEngine.Random.Range(0, EtcData.GuildMarkBMax-1);

		_markA = mA;
		_markB = mB;

        		Texture t0 = null;
        		t0 = Resources.Load("Image/Guild/MarkA" + mA, typeof(Texture)) as Texture;
        		CreateTop.FindChild("rtex0").GetComponent<UITexture>().mainTexture = t0;
        		CreateTop.FindChild("rtex0").GetComponent<UITexture>().MakePixelPerfect();
        		t0 = Resources.Load("Image/Guild/MarkA" + mA, typeof(Texture)) as Texture;
        		CreateTop.FindChild("tex0").GetComponent<UITexture>().mainTexture = t0;
        		CreateTop.FindChild("tex0").GetComponent<UITexture>().MakePixelPerfect();

        		t0 = Resources.Load("Image/Guild/MarkB" + mB, typeof(Texture)) as Texture;
        		CreateTop.FindChild("rtex1").GetComponent<UITexture>().mainTexture = t0;
        		CreateTop.FindChild("rtex1").GetComponent<UITexture>().MakePixelPerfect();
        		t0 = Resources.Load("Image/Guild/MarkB" + mB, typeof(Texture)) as Texture;
        		CreateTop.FindChild("tex1").GetComponent<UITexture>().mainTexture = t0;
        		CreateTop.FindChild("tex1").GetComponent<UITexture>().MakePixelPerfect();
    	}

	/// <summary>
	/// Join mode shows JoinTop, Center (the list) and JoinBottom, and create mode shows CreateTop
	/// and CreateBottom. The activeSelf checks avoid calling SetActive on objects already in the
	/// wanted state.
	/// </summary>
	void ModeVisible()
    	{
		if (isJoinMode)
		{
			if (!JoinTop.gameObject.activeSelf) JoinTop.gameObject.SetActive(true);
			if (!Center.gameObject.activeSelf) Center.gameObject.SetActive(true);
			if (!JoinBottom.gameObject.activeSelf) JoinBottom.gameObject.SetActive(true);

			if (CreateTop.gameObject.activeSelf) CreateTop.gameObject.SetActive(false);
			if (CreateBottom.gameObject.activeSelf) CreateBottom.gameObject.SetActive(false);
		}
		else
		{
			if (JoinTop.gameObject.activeSelf) JoinTop.gameObject.SetActive(false);
			if (Center.gameObject.activeSelf) Center.gameObject.SetActive(false);
			if (JoinBottom.gameObject.activeSelf) JoinBottom.gameObject.SetActive(false);

			if (!CreateTop.gameObject.activeSelf) CreateTop.gameObject.SetActive(true);
			if (!CreateBottom.gameObject.activeSelf) CreateBottom.gameObject.SetActive(true);
		}
    	}

	/// <summary>
	/// The parameter hides the field of the same name. The tab sprites follow the parameter, while
	/// the ModeVisible call at the end follows the field.
	/// </summary>
	void SetSelectBtn(bool isJoinMode)
	{
		if (isJoinMode)
		{
			// 가입하기 버튼
			Top.FindChild("JoinBtn").GetComponent<UIButton>().normalSprite = "new_guild_top_button01";
			// The button's normalSprite and the child Background sprite are both set. Otherwise
			// the hover or press transitions could restore the old look.
			Top.FindChild("JoinBtn").FindChild("Background").GetComponent<UISprite>().spriteName = "new_guild_top_button01";
			Top.FindChild("CreateBtn").GetComponent<UIButton>().normalSprite = "new_guild_top_button00";
			Top.FindChild("CreateBtn").FindChild("Background").GetComponent<UISprite>().spriteName = "new_guild_top_button00";
		}
		else
		{
			// 창설하기 버튼
			Top.FindChild("JoinBtn").GetComponent<UIButton>().normalSprite = "new_guild_top_button00";
			Top.FindChild("JoinBtn").FindChild("Background").GetComponent<UISprite>().spriteName = "new_guild_top_button00";
			Top.FindChild("CreateBtn").GetComponent<UIButton>().normalSprite = "new_guild_top_button01";
			Top.FindChild("CreateBtn").FindChild("Background").GetComponent<UISprite>().spriteName = "new_guild_top_button01";
		}

        		ModeVisible();
	}
	
	/// <summary>
	/// Clears the grid and creates one UIGuildListItem per GuildInfo, using Guilds when isDefault
	/// is true and SearchGuilds when it is false. After one frame it lays out the grid and rewinds
	/// the scroll view. The two branches build rows the same way, so a change to row setup must be
	/// made in both.
	/// </summary>
	private IEnumerator SetGuildList(bool isDefault)
	{
		AllDelete();
		
		if (isDefault)
		{
			if (SingletonMono<Managers>.I.Guild.Guilds.Count < 0)
				yield break;

			for(int i=0; i<SingletonMono<Managers>.I.Guild.Guilds.Count; i++)
			{
				GuildManager.GuildInfo gInfo = SingletonMono<Managers>.I.Guild.Guilds[i];
				GameObject _itemInfo = Instantiate(Resources.Load("UI/UIGuildListItem")) as GameObject;
	        			// The row's name holds the guild index, and OnGuildBtnClick parses it back
	        			// with int.Parse. The name must stay a plain integer string.
	        			_itemInfo.name = gInfo.Index.ToString();
				// Assigning parent directly keeps the world transform, so the scale is forced back
				// to one to undo the grid's scale.
				_itemInfo.transform.parent = _listGrid.transform;
		        		_itemInfo.transform.localScale = Vector3.one;
		        		// Lets a drag that starts on a row scroll the list instead of being taken
		        		// by the row.
		        		_itemInfo.GetComponent<UIDragScrollView>().scrollView = pView;

				_itemInfo.transform.FindChild("name").GetComponent<UILabel>().text = gInfo.Name;

				_itemInfo.transform.FindChild("countLabel").GetComponent<UILabel>().text = LangData.Get("Text_364");
				_itemInfo.transform.FindChild("count").GetComponent<UILabel>().text = gInfo.CurrentUser.ToString() + "/" + gInfo.MaxUser.ToString();

		        		_itemInfo.transform.FindChild("Rank").GetComponent<UILabel>().text = gInfo.CurrentRank.ToString();

                			_itemInfo.transform.FindChild("rMark").GetComponent<UISprite>().spriteName = SingletonMono<Managers>.I.Guild.GetGuildListCurrentRankMark(gInfo.League);

                			// The same prefab has an Accept element that is hidden here, which
                			// turns each row into a read-only entry showing power and join type.
                			_itemInfo.transform.FindChild("score").gameObject.SetActive(true);
                			_itemInfo.transform.FindChild("t").gameObject.SetActive(true);
                			_itemInfo.transform.FindChild("Accept").gameObject.SetActive(false);
				
		        		_itemInfo.transform.FindChild("score").GetComponent<UILabel>().text = gInfo.GuildPower.ToString();
		        		_itemInfo.transform.FindChild("isAccept").GetComponent<UILabel>().text = SingletonMono<Managers>.I.Guild.GetGuildJoinString(gInfo.JoinConditionType);

		        		Texture t = null;
		        		t = Resources.Load("Image/Guild/MarkA" + gInfo.MarkA, typeof(Texture)) as Texture;
				// If no texture exists for the mark index, the prefab's default image on g1 is
				// kept.
				if (t)
		        		{
		            		_itemInfo.transform.FindChild("g1").GetComponent<UITexture>().mainTexture = t;
		        		}
				
		        		t = Resources.Load("Image/Guild/MarkB" + gInfo.MarkB, typeof(Texture)) as Texture;
				if (t)
		        		{
		            		_itemInfo.transform.FindChild("g2").GetComponent<UITexture>().mainTexture = t;
		        		}

		        		EventDelegate buttonEvent = new EventDelegate();
		        		// NGUI binds the handler by method name, so renaming OnGuildBtnClick
		        		// breaks row clicks without a compile error.
		        		buttonEvent.Set(this, "OnGuildBtnClick");
		        		_itemInfo.GetComponent<UIButton>().onClick.Add(buttonEvent);
		        		
                			// g0 shows the mark for the guild's previous-season league, while
                			// rMark shows the current league rank mark.
                			_itemInfo.transform.FindChild("g0").GetComponent<UITexture>().mainTexture = SingletonMono<Managers>.I.Guild.GetGuildLegueMark(gInfo.BeforeSeasonLeague);
			}
		}
	    	else
	    	{
			// Search branch, built from the last search results.
			if (SingletonMono<Managers>.I.Guild.SearchGuilds.Count < 0)
		        			yield break;
			
		    	for(int i=0; i<SingletonMono<Managers>.I.Guild.SearchGuilds.Count; i++)
		    	{
		        		GuildManager.GuildInfo gInfo = SingletonMono<Managers>.I.Guild.SearchGuilds[i];
				GameObject _itemInfo = Instantiate(Resources.Load("UI/UIGuildListItem")) as GameObject;
		        		_itemInfo.name = gInfo.Index.ToString();
				_itemInfo.transform.parent = _listGrid.transform;
		        		_itemInfo.transform.localScale = Vector3.one;
		        		_itemInfo.GetComponent<UIDragScrollView>().scrollView = pView;
			
		        		_itemInfo.transform.FindChild("name").GetComponent<UILabel>().text = gInfo.Name;
		        		_itemInfo.transform.FindChild("countLabel").GetComponent<UILabel>().text = LangData.Get("Text_364");
				_itemInfo.transform.FindChild("count").GetComponent<UILabel>().text = gInfo.CurrentUser.ToString() + "/" + gInfo.MaxUser.ToString();
			
				_itemInfo.transform.FindChild("Rank").GetComponent<UILabel>().text = gInfo.CurrentRank.ToString();
                			_itemInfo.transform.FindChild("rMark").GetComponent<UISprite>().spriteName = SingletonMono<Managers>.I.Guild.GetGuildListCurrentRankMark(gInfo.League);
	
                			_itemInfo.transform.FindChild("score").gameObject.SetActive(true);
                			_itemInfo.transform.FindChild("t").gameObject.SetActive(true);
                			_itemInfo.transform.FindChild("Accept").gameObject.SetActive(false);
                
				_itemInfo.transform.FindChild("score").GetComponent<UILabel>().text = gInfo.GuildPower.ToString();
		        		_itemInfo.transform.FindChild("isAccept").GetComponent<UILabel>().text = SingletonMono<Managers>.I.Guild.GetGuildJoinString(gInfo.JoinConditionType);
			
		        		Texture t = null;
		        		t = Resources.Load("Image/Guild/MarkA" + gInfo.MarkA, typeof(Texture)) as Texture;
		        		if (t)
		        		{
		            		_itemInfo.transform.FindChild("g1").GetComponent<UITexture>().mainTexture = t;
		        		}
			
		        		t = Resources.Load("Image/Guild/MarkB" + gInfo.MarkB, typeof(Texture)) as Texture;
				if (t)
		        		{
		            		_itemInfo.transform.FindChild("g2").GetComponent<UITexture>().mainTexture = t;
		        		}
			
				_itemInfo.transform.FindChild("g0").GetComponent<UITexture>().mainTexture = SingletonMono<Managers>.I.Guild.GetGuildLegueMark(gInfo.BeforeSeasonLeague);
		        		
		        		EventDelegate buttonEvent = new EventDelegate();
		        		buttonEvent.Set(this, "OnGuildBtnClick");
		        		_itemInfo.GetComponent<UIButton>().onClick.Add(buttonEvent);
	        		}
		}
		// Waiting lets the deferred destroys from AllDelete finish, so Reposition lays out only
		// the new rows.
		yield return new WaitForEndOfFrame();
       		_listGrid.Reposition();

        		// Scrolls back to the top and refreshes the panel so the new row widgets are drawn
        		// at once.
        		pView.ResetPosition();
        		pPanel.Refresh();

        		yield return new WaitForEndOfFrame();
    	}

	void Update() 
	{

	}


    #region btn
	// base btn
	public void OnBtnClick()
	{
		if (UIButton.current.gameObject.name.Equals("JoinBtn"))
		{
			// 가입하기 버튼
			isJoinMode = true;
			SetSelectBtn(isJoinMode);
		}
		else if (UIButton.current.gameObject.name.Equals("CreateBtn"))
		{
			// 창설하기 버튼
			isJoinMode = false;
			SetSelectBtn(isJoinMode);
		}
		else if (UIButton.current.gameObject.name.Equals("ReBtn"))
		{
			SingletonMono<Managers>.I.Web.SendGuildList(EUtil.GetGuildListType.Refresh);
		}
		else if (UIButton.current.gameObject.name.Equals("RandomBtn"))
		{
			MarkRandom();
		}
	}

	/// <summary>
	/// The row name set in SetGuildList is parsed back into the guild index, and int.Parse throws
	/// on any non-numeric name. If the player belongs to a guild with that same index, the info
	/// view opens as My, otherwise as Other.
	/// </summary>
	public void OnGuildBtnClick()
	{
		int i = int.Parse(UIButton.current.gameObject.name);

		CFunc.GetUICM().SelectGuild = i;

		if (SingletonMono<Managers>.I.UserInfo.IsGuild
            && SingletonMono<Managers>.I.UserInfo.GuildIndex == CFunc.GetUICM().SelectGuild)
            		CFunc.GetUICM().gType = EUtil.GetGuildType.My;
        		else
            		CFunc.GetUICM().gType = EUtil.GetGuildType.Other;
		
         		CFunc.GetUICM().SetUICommand(UIManager.UICommand.GuildInfo, EUtil.MainUIMode.TopMenu);
	}

	// 길드 검색
	public void OnInputChange()
	{
		_strGuildName = UIInput.current.value;
	}

	// 길드 생성시 - 길드이름
	public void OnCreateInputChange()
	{
		_strCreateGuildName = UIInput.current.value;
	}

	// 길드 생성시 - 길드 소개
	public void OnCreateIntroduceInputChange()
	{
		_strIntroduce = UIInput.current.value;
	}

	/// <summary>
	/// Fills the grid from SearchGuilds, clears the search box and clears the pending flag so
	/// another search can be sent.
	/// </summary>
	public void sBtnResult()
	{
		StartCoroutine(SetGuildList(false));

		JoinTop.FindChild("NickInput").GetComponent<UIInput>().value = string.Empty;
		_FirstsBtnCheck = false;
		Debug.Log("sBtnResult !!!");
	}

	// 0:중복체크실패, 1:중복체크성공
	public void DupiicateResult(int i)
	{
		if (i == 0)
		{
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildCreate, LangData.Get("Text_363"), LangData.Get("Text_366"),
            (bool result) =>
            {
                if (result)
                {
					_GuildDuplicateCheck = true;				// 재인증 켜기
                }
            });
		}
		else
		{
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildCreate, LangData.Get("Text_363"), LangData.Get("Text_367"),
            (bool result) =>
            {
                if (result)
                {
					_GuildDuplicateCheck = false;				// 확인누르면 재인증 할 수 있도록 한다.
                }
            });
		}

		_FirstCreateBtnCheck = false;
		Debug.Log("DupiicateResult !!!");
	}

	// 길드 생성 성공메시지
	public void CreateGuildResult()
	{
		_FirstCreateBtn = false;
        	PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildCreate, LangData.Get("Text_363"), LangData.Get("Text_368"),
        	(bool result) =>
                {
                    if (result)
                    {
                        CFunc.GetUICM().SetUICommand(UIManager.UICommand.GuildMain, EUtil.MainUIMode.TopMenu);
                    }
                });
	}

	// 길드 검색
	public void OnsBtnClick()
	{
        		Debug.Log("OnsBtnClick !!!");
        		if (_FirstsBtnCheck) return;
		if (_strGuildName == null || _strGuildName == string.Empty) 
		{
			Debug.Log("Not String!!!");
			return;
		}

        		// 욕설 감지
        		if (CFunc.IsContainsSpecialText(_strGuildName))
		{
                    	PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get("Text_38"), LangData.Get("Text_1226"),
                    	(bool result) =>
		                {});

			return;
		}

		SingletonMono<Managers>.I.Web.SendSearchguild(_strGuildName, EUtil.GetGuildListType.Reserch);
		_FirstsBtnCheck = true;
	}

	// 중복확인
	public void OnBtnCreateCheck()
	{
        		Debug.Log("OnBtnCreateCheck !!!");
        		if (_FirstCreateBtnCheck) return;
		if (_strCreateGuildName == null || _strCreateGuildName == string.Empty) 
		{
			PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildCreate, LangData.Get("Text_363"), LangData.Get("Text_369"), (bool result) => {});
			return;
		}
		
        		// 욕설 감지
        		if (CFunc.IsContainsSpecialText(_strCreateGuildName))
		{
			PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get("Text_38"), LangData.Get("Text_1226"), (bool result) => {});
			return;
		}

		SingletonMono<Managers>.I.Web.SendCheckoverlapguild(_strCreateGuildName);
		_FirstCreateBtnCheck = true;
	}

	// 길드 생성시 - 확인버튼
	public void OnBtnCreate()
	{
        		Debug.Log("OnBtnCreate !!!");
        		if (_FirstCreateBtn) return;
		if (_strCreateGuildName == null || _strCreateGuildName == string.Empty) 
		{
			PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildCreate, LangData.Get("Text_363"), LangData.Get("Text_369"), (bool result) => { });
			return;
		}
		
        		// 욕설 감지
        		if (CFunc.IsContainsSpecialText(_strCreateGuildName) || CFunc.IsContainsSpecialText(_strIntroduce))
		{
                    	PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get("Text_38"), LangData.Get("Text_1226"), (bool result) => { });
			return;
		}

		// 중복체크가 완료 됐는지 체크
		if (!_GuildDuplicateCheck)
		{
			PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildCreate, LangData.Get("Text_363"), LangData.Get("Text_370"), (bool result) => { });
			return;
		}

		int needg = EtcData.RequireGoldGuildCreation;
			
		// 재화 확인
		if (needg > SingletonMono<Managers>.I.UserInfo.Gold) 
		{
            		// A yes answer opens the shop on its charge tab.
            		PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.NoneGold, LangData.Get("Text_Gold"), LangData.Get("Text_1173"),
            			(bool result) =>
                		{
                    			if (result)
                    			{
                                		CFunc.GetUICM().SelectShopTab = EUtil.ShopTab.Charge;
                        			CFunc.GetUICM().SetUICommand(UIManager.UICommand.Shop, EUtil.MainUIMode.TopMenu);
                    			}
                		});
			return; 
		}
		
        		// 길드 창설요정
		SingletonMono<Managers>.I.Web.SendCreateguild(   _strCreateGuildName, _markA, _markB, 0, _CreateJoinType, _CreateTrophy, _strIntroduce);
		_FirstCreateBtn = true;
	}

	// 리스트에서 사용하지 않는 추가옵션
	public void OnisJoinBtnClick()
		{
		if (UIButton.current.gameObject.name.Equals("isJoinBtn"))
			{
			SingletonMono<Managers>.I.Guild.isJoin = 1;
			JoinTop.FindChild("isJoinBtn").GetComponent<UIButton>().isEnabled = false;
			JoinTop.FindChild("NotJoinBtn").GetComponent<UIButton>().isEnabled = true;
			}
		else if (UIButton.current.gameObject.name.Equals("NotJoinBtn"))
			{
			SingletonMono<Managers>.I.Guild.isJoin = 0;
			JoinTop.FindChild("isJoinBtn").GetComponent<UIButton>().isEnabled = true;
			JoinTop.FindChild("NotJoinBtn").GetComponent<UIButton>().isEnabled = false;
			}
	}

	// 길드 생성시 - 새로 가입하기 추가옵션
	public void OnisJoinCreateBtnClick()
	{
		if (UIButton.current.gameObject.name.Equals("isJoinBtn"))
		{
			_isCreateJoin = 1;
			CreateTop.FindChild("isJoinBtn").GetComponent<UIButton>().isEnabled = false;
			CreateTop.FindChild("NotJoinBtn").GetComponent<UIButton>().isEnabled = true;
		}
	    	else if (UIButton.current.gameObject.name.Equals("NotJoinBtn"))
	    	{
			_isCreateJoin = 0;
			CreateTop.FindChild("isJoinBtn").GetComponent<UIButton>().isEnabled = true;
			CreateTop.FindChild("NotJoinBtn").GetComponent<UIButton>().isEnabled = false;
	    	}
	}

	/// <summary>
	/// The pressed object comes in as a parameter, unlike the click handlers that read
	/// UIButton.current. Each step is 100 and wraps past the ends. Because the lower bound uses
	/// &lt;=, reaching MIN exactly already wraps: with a MIN of 0, a trophy value of 100 minus 100
	/// gives 0, which becomes MAX.
	/// </summary>
	public void OnBtnPress(GameObject obj)
	{
		if (obj.name.Equals("btnleft1"))
		{
			SingletonMono<Managers>.I.Guild.GuildPower -= 100;
			// Going down past the power minimum jumps to 1000000, while going up past
			// SearchGuildPowerMAX jumps to 0.
			if (SingletonMono<Managers>.I.Guild.GuildPower <= EtcData.SearchGuildPowerMIN)
				SingletonMono<Managers>.I.Guild.GuildPower = 1000000;
			JoinTop.FindChild("1").GetComponent<UILabel>().text = SingletonMono<Managers>.I.Guild.GuildPower.ToString();
		}
		else if (obj.name.Equals("btnright1"))
		{
			SingletonMono<Managers>.I.Guild.GuildPower += 100;
			if (SingletonMono<Managers>.I.Guild.GuildPower > EtcData.SearchGuildPowerMAX)
				SingletonMono<Managers>.I.Guild.GuildPower = 0;
			JoinTop.FindChild("1").GetComponent<UILabel>().text = SingletonMono<Managers>.I.Guild.GuildPower.ToString();
		}
		else if (obj.name.Equals("btnleft2"))
		{
			SingletonMono<Managers>.I.Guild.Trophy -= 100;
			if (SingletonMono<Managers>.I.Guild.Trophy <= EtcData.SearchGuildJoinConditionMIN)
				SingletonMono<Managers>.I.Guild.Trophy = EtcData.SearchGuildJoinConditionMAX;
			JoinTop.FindChild("2").GetComponent<UILabel>().text = SingletonMono<Managers>.I.Guild.Trophy.ToString();
		}
		else if (obj.name.Equals("btnright2"))
		{
			SingletonMono<Managers>.I.Guild.Trophy += 100;
			if (SingletonMono<Managers>.I.Guild.Trophy > EtcData.SearchGuildJoinConditionMAX)
				SingletonMono<Managers>.I.Guild.Trophy = EtcData.SearchGuildJoinConditionMIN;
			JoinTop.FindChild("2").GetComponent<UILabel>().text = SingletonMono<Managers>.I.Guild.Trophy.ToString();
		}

		// 길드창설시 가입조건 트로피
		else if (obj.name.Equals("tLeftBtn"))
		{
			// The create trophy uses the same bounds and wrap rule as the trophy search filter.
			_CreateTrophy -= 100;
			if (_CreateTrophy <= EtcData.SearchGuildJoinConditionMIN)
				_CreateTrophy = EtcData.SearchGuildJoinConditionMAX;
			CreateTop.FindChild("Value1").GetComponent<UILabel>().text = _CreateTrophy.ToString();
		}
		else if (obj.name.Equals("tRightBtn"))
		{
			_CreateTrophy += 100;
			if (_CreateTrophy > EtcData.SearchGuildJoinConditionMAX)
				_CreateTrophy = EtcData.SearchGuildJoinConditionMIN;
			CreateTop.FindChild("Value1").GetComponent<UILabel>().text = _CreateTrophy.ToString();
		}
	}

	/// <summary>
	/// Cycles the league and join-type search filters stored in GuildManager and refreshes their
	/// labels.
	/// </summary>
	public void OnOneBtnClick()
	{

		if (UIButton.current.gameObject.name.Equals("btnleft0"))
		{
			//리그
			SingletonMono<Managers>.I.Guild.lType--;
			// Left from league 0 wraps to Six, and right past 6 wraps to Zero.
			if ((int)SingletonMono<Managers>.I.Guild.lType < 0)
				SingletonMono<Managers>.I.Guild.lType = GuildManager.LeagueType.Six;
			JoinTop.FindChild("0").GetComponent<UILabel>().text = SingletonMono<Managers>.I.Guild.GetGuildLeagueString();
		}
		else if (UIButton.current.gameObject.name.Equals("btnright0"))
		{
			//리그
			SingletonMono<Managers>.I.Guild.lType++;
			if ((int)SingletonMono<Managers>.I.Guild.lType > 6)
				SingletonMono<Managers>.I.Guild.lType = GuildManager.LeagueType.Zero;
			JoinTop.FindChild("0").GetComponent<UILabel>().text = SingletonMono<Managers>.I.Guild.GetGuildLeagueString();
		}
		else if (UIButton.current.gameObject.name.Equals("btnleft3"))
		{
			//길드가입
			SingletonMono<Managers>.I.Guild.jType--;
			// Left below 0 wraps to Accept, and right past 2 wraps to Secret.
			if ((int)SingletonMono<Managers>.I.Guild.jType < 0)
				SingletonMono<Managers>.I.Guild.jType = GuildManager.JoinType.Accept;
			JoinTop.FindChild("3").GetComponent<UILabel>().text = SingletonMono<Managers>.I.Guild.GetGuildJoinString();
		}
		else if (UIButton.current.gameObject.name.Equals("btnright3"))
		{
			//길드가입
			SingletonMono<Managers>.I.Guild.jType++;
			if ((int)SingletonMono<Managers>.I.Guild.jType > 2)
				SingletonMono<Managers>.I.Guild.jType = GuildManager.JoinType.Secret;
			JoinTop.FindChild("3").GetComponent<UILabel>().text = SingletonMono<Managers>.I.Guild.GetGuildJoinString();
		}
	}

	// 길드 생성버튼
	public void OnCreateBtnClick()
	{
		if (UIButton.current.gameObject.name.Equals("mLeftBtn0"))
		{
			// mark0
			_markA--;
			if (_markA < 0)
				_markA = EtcData.GuildMarkAMax - 1;

			MarkASelect(_markA);
		}
		else if (UIButton.current.gameObject.name.Equals("mRightBtn0"))
		{
			// mark0
			_markA++;
			if (_markA > EtcData.GuildMarkAMax - 1)
				_markA = 0;
			
			MarkASelect(_markA);
		}
		else if (UIButton.current.gameObject.name.Equals("mLeftBtn1"))
		{
			// mark1
			_markB--;
			if (_markB < 0)
				_markB = EtcData.GuildMarkBMax - 1;

			MarkBSelect(_markB);
		}
		else if (UIButton.current.gameObject.name.Equals("mRightBtn1"))
		{
			// mark1
			_markB++;
			if (_markB > EtcData.GuildMarkBMax -1)
				_markB = 0;

			MarkBSelect(_markB);
		}

		else if (UIButton.current.gameObject.name.Equals("joinLeftBtn"))
		{
			// 길드 가입 타입
			_CreateJoinType --;
			// Left past 0 wraps to Accept and right past 2 wraps to Secret, the same cycle as the
			// join search filter.
			if (_CreateJoinType < 0)
				_CreateJoinType = GuildManager.JoinType.Accept;
			CreateTop.FindChild("Value0").GetComponent<UILabel>().text = SingletonMono<Managers>.I.Guild.GetGuildJoinString(_CreateJoinType);
		}
		else if (UIButton.current.gameObject.name.Equals("joinRightBtn"))
		{
			// 길드 가입타입
			_CreateJoinType ++;
			if ((int)_CreateJoinType > 2)
				_CreateJoinType = GuildManager.JoinType.Secret;
			
			CreateTop.FindChild("Value0").GetComponent<UILabel>().text = SingletonMono<Managers>.I.Guild.GetGuildJoinString(_CreateJoinType);
		}
	}
    #endregion btn

    #region Activate

    /// <summary>
    /// true reads Inst only for its side effect of creating the window. false deactivates the
    /// window first, which runs OnDisable and clears s_inst at once, then destroys it at the end of
    /// the frame.
    /// </summary>
    public static void SetActive(bool bActive)
    {
        if (bActive)
        {
            var inst = Inst;
        }
        else
        {
            var inst = s_inst;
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
    /// Registers this window as the static instance each time it becomes active.
    /// </summary>
    void OnEnable()
    {
        s_inst = this;
    }

    /// <summary>
    /// Clears the instance whenever the window goes inactive, including just before it is
    /// destroyed.
    /// </summary>
    void OnDisable()
    {
        s_inst = null;
    }

    /// <summary>
    /// Because s_inst is cleared on disable, this returns false both when no window exists and when
    /// one exists but is inactive.
    /// </summary>
    public static bool GetActive()
    {
        if (s_inst == null)
        {
            return false;
        }

        return s_inst.gameObject.activeSelf;
    }
    #endregion Activate
}
