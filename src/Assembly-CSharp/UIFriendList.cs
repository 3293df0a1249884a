/*
 * A friends screen with three tabs: game friends, Facebook friends, and recommended friends with
 * incoming requests. A lazily created singleton (`s_inst`) is opened and closed through the static
 * `SetActive`, and `Start` fills in labels and shows the starting tab. `ChangeTab` switches which
 * panel is visible and rebuilds that tab's list from the shared `UserInfo` lists or from
 * `FaceBookMgr`. Button presses arrive by NGUI callbacks and are routed by the pressed button's
 * name to server requests, popups or list rebuilds. Facebook rows are built by coroutines that
 * wait for the friend data and then download profile pictures.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
public class UIFriendList : MonoBehaviour {
	public GameObject fbFriend;
	public GameObject gameFriend;
	public GameObject recommendFriend;
	public UIButton fbTab;
	public UIButton gameTab;
	public UIButton recommendTab;
	/// <summary>
	/// Sort direction for the game friend list, flipped by SortBtn: true puts the most recent
	/// `LastAcessTime` first, false (the start value) puts the oldest first.
	/// </summary>
	private bool isLastSort;
	public UIPanel pPanel;
	/// <summary>
	/// `pView` and `_listGrid` are looked up from `pPanel` only on the first switch to the Facebook
	/// tab; the Facebook coroutines and `AllDelete` depend on them being set by then.
	/// </summary>
	private UIScrollView pView;
	private UIGrid _listGrid;
	/// <summary>
	/// Set in `OnEnable` and cleared in `OnDisable`, so it is non-null only while an instance is
	/// enabled.
	/// </summary>
	private static UIFriendList s_inst;
	/// <summary>
	/// The tab that `Start` opens with; `SetActive(true, tab)` writes it before `Start` runs.
	/// </summary>
	private FriendTab _tab = FriendTab.GameFriend;
	/// <summary>
	/// One slot for each of the first three recommended rows; filled only while an extra quest is
	/// in progress and destroyed in `SetFriendQuestEnd`.
	/// </summary>
	private GameObject[] QuestEffect = new GameObject[3];
	private const bool isFacebookLogin = false;
	/// <summary>
	/// Used only as the denominator of the "count / max" labels; the limit is not checked anywhere
	/// in this class.
	/// </summary>
	private const int MaxFriendCount = 20;
	/// <summary>
	/// Creates the screen from the Resources prefab on first access. It returns `s_inst` only
	/// because `Instantiate` runs `OnEnable` on the new active object at once, and that call sets
	/// the field. If the prefab root lacked this component or were inactive, the getter would
	/// return null.
	/// </summary>
	private static UIFriendList Inst
	{
		get
		{
			if(s_inst == null)
			{
				GameObject o = GameObject.Instantiate (Resources.Load("UI/UIFriendList", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
				o.name = "UIFriendList";
				// Attaches the new object under the UI root; position and scale are then reset so
				// the screen sits at the parent's origin at unit size.
				CFunc.UIChildAttach(o);
				o.gameObject.transform.localPosition = new Vector3(0,0,0);
				o.gameObject.transform.localScale = Vector3.one;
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
		// Restores the top HUD values that `Start` changed: the third flag goes back to true and
		// the sixth back to false.
		CFunc.GetHUDC().TopInfos.SetVisibleTopValue(true,true,true,false,false,false);
		s_inst = null;
	}
	/// <summary>
	/// Returns false when no instance exists, so callers can poll it without creating the screen.
	/// </summary>
	public static bool GetActive()
	{
		if (s_inst == null)
						return false;

		return s_inst.gameObject.activeSelf;
	}
	/// <summary>
	/// Empties the Facebook grid. `Destroy` is deferred to the end of the frame, so removed rows
	/// remain children until then.
	/// </summary>
	void AllDelete()
	{
		if( _listGrid)
		{
			foreach(Transform i in _listGrid.transform)
			{
				GameObject.Destroy(i.gameObject);
			}
		}
	}
	/// <summary>
	/// Opening goes through `Inst`, which creates the screen if needed, and only stores the tab.
	/// The tab is shown when `Start` calls `ChangeTab`, so calling this on an already started
	/// screen changes `_tab` but not the visible panel. Closing deactivates first so `OnDisable`
	/// runs at once and clears `s_inst` and the HUD state; the object itself is destroyed later.
	/// </summary>
	public static void SetActive(bool bActive,FriendTab tab)
	{		
		UIFriendList inst = null;
		if(bActive)
		{
			inst = Inst;
			inst._tab = tab;
		}
		else
		{
			inst = s_inst;
			if(inst)
			{
				if(inst.gameObject.activeSelf)
					inst.gameObject.SetActive(false);
				GameObject.Destroy(inst.gameObject);
			}
		}
	}
	public static UIFriendList GetInst()
	{
		return s_inst;
	}
	void Start () {
		// The six flags pick which top HUD values are visible while this screen is open;
		// `OnDisable` sets them back.
		CFunc.GetHUDC().TopInfos.SetVisibleTopValue(true,true,false,false,false,true);

		// Shows the friend-add tutorial popup until tutorial step 5 is marked cleared.
		if (SingletonMono<Managers>.I.Tutorial.GetTutorialClear(5) == false) {
			UITutorialPopup.SetActive(true, EUtil.TutorialIndex.FriendAdd, LangData.Get("Text_230"));
		}
		InitString();
		ChangeTab(_tab);
		// A search result left in `CFunc.tempFindResultInfo` reopens the find popup on top of the
		// freshly built list.
		if(CFunc.tempFindResultInfo != null)
		{
			UIFriendFind.SetActive(true, CFunc.tempFindResultInfo, EUtil.FindUserType.Friend);
		}
	}

	void Update()
	{
	}
	void InitString()
	{
		fbTab.transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_231");
		recommendTab.transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_232");
		gameTab.transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_233");
		Transform countBar = fbFriend.transform.FindChild("FriendCountBar");
		countBar.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_231");
		countBar.FindChild("Count").GetComponent<UILabel>().text = string.Format(LangData.Get("Text_234"), 0);
		countBar.FindChild("InviteBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_235");
		Transform top = gameFriend.transform.FindChild("Top");
		top.FindChild("Text").GetComponent<UILabel>().text = LangData.Get("Text_233");
		// Both the game and recommend tabs show the game friend count, e.g. 7 friends renders
		// "Text_1244" with 7 and 20.
		int count = SingletonMono<Managers>.I.UserInfo.GameFriends.Count;
		top.FindChild("Count").GetComponent<UILabel>().text = string.Format (LangData.Get ("Text_1244"), count, MaxFriendCount);
		gameFriend.transform.FindChild("Bottom").FindChild("AllGiftBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_238");
		gameFriend.transform.FindChild("Bottom").FindChild("SortBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_239");
		gameFriend.transform.FindChild("Bottom").FindChild("Desc").GetComponent<UILabel>().text = LangData.Get("Text_991");
		Transform recommendTop = recommendFriend.transform.FindChild("Top");
		recommendTop.FindChild("Text").GetComponent<UILabel>().text = LangData.Get("Text_233");
		recommendTop.FindChild("Count").GetComponent<UILabel>().text = string.Format (LangData.Get ("Text_1244"), count, MaxFriendCount);
		recommendFriend.transform.FindChild("TitleTop").FindChild("topname").GetComponent<UILabel>().text = LangData.Get("Text_240");
		recommendFriend.transform.FindChild("Bottom").FindChild("TitleBottom").FindChild("topname").GetComponent<UILabel>().text = LangData.Get("Text_241");
		recommendFriend.transform.FindChild("TitleMiddle").FindChild("topname").GetComponent<UILabel>().text = LangData.Get("Text_232");
		recommendFriend.transform.FindChild("Bottom").FindChild("FindBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_242");
		recommendFriend.transform.FindChild("Bottom").FindChild("FindInput").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_243");
		fbFriend.transform.FindChild("FBLoginBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_237");

	}
	/// <summary>
	/// Shows exactly one of the three panels and disables its tab button, so the current tab can't
	/// be pressed again. It also records the tab in `UICM`, then builds that tab's content.
	/// </summary>
	void ChangeTab(FriendTab tab)
	{
		_tab = tab;

		CFunc.GetUICM().CurrentFriendTab = tab;
		gameFriend.SetActive(tab == FriendTab.GameFriend);
		fbFriend.SetActive(tab == FriendTab.FbFriend);
		recommendFriend.SetActive(tab == FriendTab.RecommendFriend);

		gameTab.isEnabled = (tab != FriendTab.GameFriend);
		fbTab.isEnabled = (tab != FriendTab.FbFriend);
		recommendTab.isEnabled = (tab != FriendTab.RecommendFriend);

		switch (tab)
		{
			case FriendTab.FbFriend:
				
				if (_listGrid == null) {
					_listGrid = pPanel.GetComponentInChildren<UIGrid>();
				}
				if (pView == null) {
					pView = pPanel.GetComponent<UIScrollView>();
				}
				
				// Without a Facebook login only the login button is shown. `LoadFacebookFriend`
				// later swaps it for the count bar.
				if(CFunc.IsFacebookLogined == false)
				{
					fbFriend.transform.FindChild("FBLoginBtn").gameObject.SetActive(true);
					fbFriend.transform.FindChild("FriendCountBar").gameObject.SetActive(false);
				}
				else
				{
					LoadFacebookFriend();
				}
			break;
		case FriendTab.GameFriend:
			SettingGameFriendTab();
			break;
		case FriendTab.RecommendFriend:
			// The recommend panel holds two lists, recommendations and incoming requests, and both
			// are rebuilt.
			SettingRecommendTab();
			SettingRequestTab();
			break;
		}
	}

	/// <summary>
	/// If `FaceBookMgr` has no friend data yet, this asks it to load and starts `LoadBeforePic`,
	/// which waits for the data and downloads pictures. Otherwise `LoadAfterPic` rebuilds the rows
	/// with the textures cached earlier.
	/// </summary>
	public void LoadFacebookFriend ()
	{
		fbFriend.transform.FindChild("FBLoginBtn").gameObject.SetActive(false);
		fbFriend.transform.FindChild("FriendCountBar").gameObject.SetActive(true);

		if(SingletonMono<Managers>.I.FaceBookMgr.isGetFriend == false)
		{
			SingletonMono<Managers>.I.FaceBookMgr.LoadGameFriend();
			if(CFunc.IsFacebookLogined)
			{
				StartCoroutine(LoadBeforePic());
			}
		}
		else
		{
			if(CFunc.IsFacebookLogined)
			{
				StartCoroutine(LoadAfterPic());
			}
		}
	}
	
	/// <summary>
	/// Sorts the shared `UserInfo.GameFriends` list in place, so the new order stays in that list
	/// for everything else that reads it. It then rebuilds every row. For times 5, 9 and 2, the
	/// descending sort gives 9, 5, 2 and the ascending sort gives 2, 5, 9; equal times compare as
	/// 0.
	/// </summary>
	public void SettingGameFriendTab()
	{
		gameFriend.transform.FindChild("Top").FindChild("Count").GetComponent<UILabel>().text = string.Format (LangData.Get ("Text_1244"), SingletonMono<Managers>.I.UserInfo.GameFriends.Count, MaxFriendCount);
		if(isLastSort)
		{
			SingletonMono<Managers>.I.UserInfo.GameFriends.Sort((f1, f2) =>
			                                        {
				if(f1.LastAcessTime > f2.LastAcessTime)
					return -1;
				
				return f1.LastAcessTime < f2.LastAcessTime ? 1 : 0;
			}
			                                        );
		}
		else
		{
			SingletonMono<Managers>.I.UserInfo.GameFriends.Sort((f1, f2) =>
			                                               {
				if(f1.LastAcessTime < f2.LastAcessTime)
					return -1;
				
				return f1.LastAcessTime > f2.LastAcessTime ? 1 : 0;
			}
			                                               );
		}
		UIPanel scrollView = gameFriend.transform.FindChild("ScrollView").GetComponent<UIPanel>();
		UIGrid grid = scrollView.transform.FindChild("Grid").GetComponent<UIGrid>();
		
		// Walks backwards because each destroyed child leaves the child list and shifts the later
		// indices. `DestroyImmediate` removes the rows now, so `Reposition` below does not lay out
		// the old ones too.
		for (int i = grid.transform.childCount - 1; i >= 0; --i)
		{
			GameObject.DestroyImmediate(grid.transform.GetChild(i).gameObject);
		}
		
		for (int i = 0; i < SingletonMono<Managers>.I.UserInfo.GameFriends.Count; i++)
		{
			UserManager.FriendInfo info = SingletonMono<Managers>.I.UserInfo.GameFriends[i];	
			var newItem = Instantiate(Resources.Load("UI/UIFriendItem")) as GameObject;
			// Rows are named by list index. Clicks come back through `Init`'s target object and
			// method name, `OnFriendItemBtnClick`, with the row's account id.
			newItem.name = i.ToString();
			newItem.transform.parent = grid.transform;
			newItem.transform.localPosition = Vector3.zero;
			newItem.transform.localScale = Vector3.one;
			newItem.transform.GetComponent<UIFriendItem>().Init(UIFriendItem.FriendItemType.Game, info, this.gameObject, "OnFriendItemBtnClick");
		}
		// The grid is laid out first, then the scroll view is reset to the top and the panel
		// refreshed, so the view matches the new content size.
		grid.Reposition();
		scrollView.GetComponent<UIScrollView>().ResetPosition();
		scrollView.Refresh();
	}

	/// <summary>
	/// Same rebuild as the game tab, but over `UserInfo.RequestFriends` with `Request` rows, in the
	/// panel's `RequestScrollView`.
	/// </summary>
	public void SettingRequestTab()
	{
		recommendFriend.transform.FindChild("Top").FindChild("Count").GetComponent<UILabel>().text = string.Format (LangData.Get ("Text_1244"), SingletonMono<Managers>.I.UserInfo.GameFriends.Count, MaxFriendCount);;
		UIPanel scrollView = recommendFriend.transform.FindChild("RequestScrollView").GetComponent<UIPanel>();
		UIGrid grid = scrollView.transform.FindChild("Grid").GetComponent<UIGrid>();
		
		for (int i = grid.transform.childCount - 1; i >= 0; --i)
		{
			GameObject.DestroyImmediate(grid.transform.GetChild(i).gameObject);
		}
		
		for (int i = 0; i < SingletonMono<Managers>.I.UserInfo.RequestFriends.Count; i++)
		{
			UserManager.FriendInfo info = SingletonMono<Managers>.I.UserInfo.RequestFriends[i];	
			var newItem = Instantiate(Resources.Load("UI/UIFriendItem")) as GameObject;
			newItem.name = i.ToString();
			newItem.transform.parent = grid.transform;
			newItem.transform.localPosition = Vector3.zero;
			newItem.transform.localScale = Vector3.one;
			newItem.transform.GetComponent<UIFriendItem>().Init(UIFriendItem.FriendItemType.Request, info, this.gameObject, "OnFriendItemBtnClick");
		}
		grid.Reposition();
		scrollView.GetComponent<UIScrollView>().ResetPosition();
		scrollView.Refresh();
	}

	/// <summary>
	/// Rebuilds the recommended rows. While an extra quest is in progress (`isBoss`), a
	/// `UIQuestTarget` marker is attached to the request button of each of the first three rows,
	/// and scrolling is turned off until `SetFriendQuestEnd` turns it back on. With fewer than
	/// three rows, the unused `QuestEffect` slots are left as they were.
	/// </summary>
	public void SettingRecommendTab()
	{
		
		UIPanel scrollView = recommendFriend.transform.FindChild("RecommendScrollView").GetComponent<UIPanel>();
		UIGrid grid = scrollView.transform.FindChild("Grid").GetComponent<UIGrid>();
		
		for (int i = grid.transform.childCount - 1; i >= 0; --i)
		{
			GameObject.DestroyImmediate(grid.transform.GetChild(i).gameObject);
		}

		bool isBoss = SingletonMono<Managers>.I.QuestMgr.CheckProcessExtraQuest();

		for (int i = 0; i < SingletonMono<Managers>.I.UserInfo.RecommendFriends.Count; i++)
		{
			UserManager.FriendInfo info = SingletonMono<Managers>.I.UserInfo.RecommendFriends[i];	
			var newItem = Instantiate(Resources.Load("UI/UIFriendItem")) as GameObject;
			newItem.name = i.ToString();
			newItem.transform.parent = grid.transform;
			newItem.transform.localPosition = Vector3.zero;
			newItem.transform.localScale = Vector3.one;
			if(isBoss)
			{
				if(i==0 || i==1 || i==2)
				{
					QuestEffect[i] = Instantiate(Resources.Load("UI/UIQuestTarget")) as GameObject;
					QuestEffect[i].transform.parent = newItem.transform.FindChild("RecommendBtns").FindChild("RequestBtn");
					QuestEffect[i].transform.localPosition = Vector3.zero;
					QuestEffect[i].transform.localScale = Vector3.one;
				}
			}
			newItem.transform.GetComponent<UIFriendItem>().Init(UIFriendItem.FriendItemType.Recommend, info, this.gameObject, "OnFriendItemBtnClick");
		}
		grid.Reposition();
		scrollView.GetComponent<UIScrollView>().ResetPosition();
		scrollView.Refresh();

		if(isBoss)
		{
			scrollView.GetComponent<UIScrollView>().enabled = false;
		}
	}
	/// <summary>
	/// Routes every panel button by the name of the pressed `UIButton`, so renaming a button in the
	/// prefab cuts it off from its branch here.
	/// </summary>
	public void OnBtnClick()
	{
		if(UIButton.current.name.Equals("InviteBtn"))
		{
			SingletonMono<Managers>.I.FaceBookMgr.FriendInvite();
		}
		else if(UIButton.current.name.Equals("FBLoginBtn"))
		{
			SingletonMono<Managers>.I.FaceBookMgr.Login();
		}
		else if(UIButton.current.name.Equals("SortBtn"))
		{
			isLastSort = !isLastSort;
			Transform trangle = gameFriend.transform.FindChild("Bottom").FindChild("SortBtn").FindChild("Triangle");
			// The triangle at 0 degrees marks newest first and at 180 degrees marks oldest first;
			// the list is rebuilt with the new order right away.
			float rotateZ = isLastSort ? 0 : 180f;
			trangle.localRotation = Quaternion.Euler(new Vector3(0, 0, rotateZ));

			SettingGameFriendTab();
		}
		else if(UIButton.current.name.Equals("AllGiftBtn"))
		{
			// The send-to-all request goes out only if at least one game friend has
			// `GiftRemainSecond` equal to 0; otherwise the press does nothing.
			bool canSend = false;
			for(int i=0; i< SingletonMono<Managers>.I.UserInfo.GameFriends.Count; ++i) 
			{
				if(SingletonMono<Managers>.I.UserInfo.GameFriends[i].GiftRemainSecond == 0) 
				{
					canSend = true;
					break;
				}
			}
			if(canSend)
				SingletonMono<Managers>.I.Web.SendGiftFriendAll();
		}
		else if(UIButton.current.name.Equals("FindBtn"))
		{
			UIInput input = recommendFriend.transform.FindChild("Bottom").FindChild("FindInput").GetComponent<UIInput>();
			
			// An empty search box sends nothing. Input containing special characters only shows an
			// info popup and returns before the request.
			if(input.value != string.Empty)
			{
				if(CFunc.IsContainsSpecialText(input.value) == true)
				{
					
					PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get("Text_38"), LangData.Get("Text_1226"), (bool result) => {  return;}, string.Empty, string.Empty, string.Empty);
					return;
				}
				
				SingletonMono<Managers>.I.Web.SendFindFriend(input.value, EUtil.FindUserType.Friend);
			}
		}
		else if(UIButton.current.name.Equals("FBTab"))
		{
			ChangeTab(FriendTab.FbFriend);
		}
		else if(UIButton.current.name.Equals("GameTab"))
		{
			ChangeTab(FriendTab.GameFriend);
		}
		else if(UIButton.current.name.Equals("RecommendTab"))
		{
			ChangeTab(FriendTab.RecommendFriend);
		}
	}
	/// <summary>
	/// Ends the friend extra quest: it shows a message and sets the quest state to victory and
	/// ended. It also flags the battle as a quest, turns recommend scrolling back on and removes
	/// the three markers made by `SettingRecommendTab`.
	/// </summary>
	public void SetFriendQuestEnd()
	{
		UIMsgLabel.SetActive(true, LangData.Get("Text_244"));
		SingletonMono<Managers>.I.QuestMgr.eEventState = EUtil.EventState.Victory;
		SingletonMono<Managers>.I.QuestMgr.IsProcessQuest = EUtil.ExtraQuestType.End;
		SingletonMono<Managers>.I.Battle.IsQuest = true;

		UIPanel scrollView = recommendFriend.transform.FindChild("RecommendScrollView").GetComponent<UIPanel>();
		scrollView.GetComponent<UIScrollView>().enabled = true;
		for(int i=0; i<3; ++i)
		{
			Destroy(QuestEffect[i]);
		}
	}

	/// <summary>
	/// Receives the account id of the row whose button was pressed and routes by that button's
	/// name. Delete, accept and reject wait for a yes/no popup and only send their request on yes.
	/// </summary>
	public void OnFriendItemBtnClick(int AccountID)
	{
		if(UIButton.current.name.Equals("InfoBtn"))
		{
			SingletonMono<Managers>.I.Web.SendOtherDeckInfo(AccountID,EUtil.ReqUserInfoType.UserInfo, 0);
		}
		else if(UIButton.current.name.Equals("RequestBtn"))
		{
			// Pressing request while the extra quest is in progress completes the quest first; the
			// add-friend request is sent in either case.
			if(SingletonMono<Managers>.I.QuestMgr.CheckProcessExtraQuest())
			{
				SetFriendQuestEnd();
			}
			SingletonMono<Managers>.I.Web.SendRequestAddFriend(AccountID);
		}
		else if(UIButton.current.name.Equals("GiftBtn"))
		{
			SingletonMono<Managers>.I.Web.SendGiftFriend(AccountID);
		}
		else if(UIButton.current.name.Equals("DelBtn"))
		{
			// When `IsCanDeleteFriend` is false, only an info popup is shown and no confirmation
			// is offered.
			if(!SingletonMono<Managers>.I.UserInfo.IsCanDeleteFriend) {
				PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get("Text_38"), LangData.Get("Text_992"), (bool result) => {  return;}, string.Empty, string.Empty, string.Empty);
				return;
			}

			PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.None, LangData.Get("Text_245"), LangData.Get("Text_246"),
		                           (bool result) =>
		                           {
				if (result) {
					SingletonMono<Managers>.I.Web.SendDelFriend(AccountID);
				}
				return;
			}, string.Empty, string.Empty, string.Empty);
		}
		else if(UIButton.current.name.Equals("AceptBtn"))
		{
			PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.None, LangData.Get("Text_247"), LangData.Get("Text_248"),
			                         (bool result) =>
			                         {
			                         	if (result) {
			                         		SingletonMono<Managers>.I.Web.SendAcceptFriend(AccountID);
			                         	}
			                         	return;
			                         }, string.Empty, string.Empty, string.Empty);
			

		}
		else if(UIButton.current.name.Equals("RejectBtn"))
		{
			PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.None, LangData.Get("Text_249"), LangData.Get("Text_250"),
			                         (bool result) =>
			                         {
			                         	if (result) {
			                         		SingletonMono<Managers>.I.Web.SendRejectFriend(AccountID);
			                         	}
			                         	return;
			                         }, string.Empty, string.Empty, string.Empty);
		}
	}

	public void OnSubmit()
	{
	}
	
	/// <summary>
	/// Finds the game friend row with the same `AccountID` and replaces its `FriendInfo` with the
	/// one passed in. Only the first match is changed, and nothing happens if no row matches.
	/// </summary>
	public void RefreshFriendGiftTime(UserManager.FriendInfo fInfo)
	{
		Transform grid = gameFriend.transform.FindChild("ScrollView").FindChild("Grid");
		foreach(Transform item in grid)
		{
			UIFriendItem itemScript = item.GetComponent<UIFriendItem>();
			if(itemScript.FriendInfo.AccountID == fInfo.AccountID)
			{
				itemScript.FriendInfo = fInfo;
				break;
			}
		}
	}

	/// <summary>
	/// Until `isGetFriend` is true, waits half a second and starts a fresh copy of itself, polling
	/// indefinitely. Once the data is there it builds one row per available friend, lays the grid
	/// out over two end-of-frame waits, and sends the Facebook friend list to the server. Then it
	/// downloads each row's photo one after another.
	/// </summary>
	IEnumerator LoadBeforePic ()
	{
		if(SingletonMono<Managers>.I.FaceBookMgr.isGetFriend)
		{
			AllDelete();
			UILoading.SetActive(true, 1);
			Transform countBar = fbFriend.transform.FindChild("FriendCountBar");
			countBar.FindChild("Count").GetComponent<UILabel>().text = string.Format(LangData.Get("Text_234"), SingletonMono<Managers>.I.FaceBookMgr.friendIDsFromFB.Count);
			for(int i=0; i<SingletonMono<Managers>.I.FaceBookMgr.friendIDsFromFB.Count; i++)
			{
				FBManager.FBFriend fbF = SingletonMono<Managers>.I.FaceBookMgr.GetFriend(i);
				if(fbF==null)
				{
					continue;
				}
				GameObject _itemInfo = Instantiate(Resources.Load("UI/UIFBFriendItem")) as GameObject;
				_itemInfo.GetComponent<UIFBFriendItem>().Set(fbF);
				// The row name carries the friend's index. `OnInfoBtnClick`, `OnGiftBtnClick` and
				// the picture loop below parse it back to look the friend up.
				_itemInfo.name = fbF.index.ToString();
				_itemInfo.transform.parent = _listGrid.transform;
				_itemInfo.transform.localScale = Vector3.one;
				// Routes drags on the row to this panel's scroll view so the list scrolls from any
				// row.
				_itemInfo.GetComponent<UIDragScrollView>().scrollView = pView;
				
				_itemInfo.transform.FindChild("Name").GetComponent<UILabel>().text=fbF.name.ToString();

				EventDelegate buttonEvent = new EventDelegate();
				buttonEvent.Set(this, "OnInfoBtnClick");
				_itemInfo.transform.FindChild("RequestBtns").FindChild("InfoBtn").GetComponent<UIButton>().onClick.Add(buttonEvent);
				
				EventDelegate buttonEvent2 = new EventDelegate();
				buttonEvent2.Set(this, "OnGiftBtnClick");
				_itemInfo.transform.FindChild("RequestBtns").FindChild("GiftBtn").GetComponent<UIButton>().onClick.Add(buttonEvent2);

				_listGrid.Reposition();
			}
			
			yield return new WaitForEndOfFrame();
			_listGrid.Reposition();
			pView.ResetPosition();
			pPanel.Refresh();
			
			yield return new WaitForEndOfFrame();

			SingletonMono<Managers>.I.Web.SendFriendListFacebook();

			if(_listGrid)
			{
				// Each download is awaited before the next begins. The image is loaded into a
				// 128x128 ARGB32 texture and also stored in `fbF.tex`, which `LoadAfterPic` reuses
				// instead of downloading again.
				foreach(Transform item in _listGrid.transform){
					FBManager.FBFriend fbF = SingletonMono<Managers>.I.FaceBookMgr.GetFriend(int.Parse(item.name));
					Texture2D textFb2 = new Texture2D(128, 128, TextureFormat.ARGB32, false);
					WWW url = new WWW(fbF.photoUrl);
					yield return url;
					url.LoadImageIntoTexture(textFb2);
					item.transform.FindChild("Texture").GetComponent<UITexture>().mainTexture = textFb2;
					fbF.tex = textFb2;
				}
			}
		}
		else
		{
			yield return new WaitForSeconds(0.5f);
			StartCoroutine(LoadBeforePic());
		}
	}

	/// <summary>
	/// Builds the same rows as `LoadBeforePic` but uses the already cached `fbF.tex` textures, then
	/// sends the Facebook friend list. After two end-of-frame waits it hides the loading indicator.
	/// </summary>
	IEnumerator LoadAfterPic()
	{
		AllDelete();
		UILoading.SetActive(true, 1);

		Transform countBar = fbFriend.transform.FindChild("FriendCountBar");
		countBar.FindChild("Count").GetComponent<UILabel>().text = string.Format(LangData.Get("Text_234"), SingletonMono<Managers>.I.FaceBookMgr.friendIDsFromFB.Count);
		for(int i=0; i<SingletonMono<Managers>.I.FaceBookMgr.friendIDsFromFB.Count; i++)
		{
			FBManager.FBFriend fbF = SingletonMono<Managers>.I.FaceBookMgr.GetFriend(i);
			if(fbF==null)
			{
				continue;
			}
			GameObject _itemInfo = Instantiate(Resources.Load("UI/UIFBFriendItem")) as GameObject;
			_itemInfo.GetComponent<UIFBFriendItem>().Set(fbF);
			_itemInfo.name = fbF.index.ToString();
			_itemInfo.transform.parent = _listGrid.transform;
			_itemInfo.transform.localScale = Vector3.one;
			_itemInfo.GetComponent<UIDragScrollView>().scrollView = pView;
			
			_itemInfo.transform.FindChild("Name").GetComponent<UILabel>().text=fbF.name.ToString();
			_itemInfo.transform.FindChild("Texture").GetComponent<UITexture>().mainTexture = fbF.tex;
			
			EventDelegate buttonEvent = new EventDelegate();
			buttonEvent.Set(this, "OnInfoBtnClick");
			_itemInfo.transform.FindChild("RequestBtns").FindChild("InfoBtn").GetComponent<UIButton>().onClick.Add(buttonEvent);
			
			EventDelegate buttonEvent2 = new EventDelegate();
			buttonEvent2.Set(this, "OnGiftBtnClick");
			_itemInfo.transform.FindChild("RequestBtns").FindChild("GiftBtn").GetComponent<UIButton>().onClick.Add(buttonEvent2);
			
			_listGrid.Reposition();
		}
		SingletonMono<Managers>.I.Web.SendFriendListFacebook();
		yield return new WaitForEndOfFrame();
		_listGrid.Reposition();
		pView.ResetPosition();
		pPanel.Refresh();
		
		yield return new WaitForEndOfFrame();
		UILoading.SetActive(false, 0);
	}


	/// <summary>
	/// The Info button sits two levels under its row (row, RequestBtns, InfoBtn), so
	/// `parent.parent`'s name is the friend index given by the row builders. The friend's Facebook
	/// id is then sent to request that user's info.
	/// </summary>
	public void OnInfoBtnClick()
	{
		Debug.Log("OnInfoBtnClick ==> " + UIButton.current.transform.parent.parent.name);
		int idx = int.Parse(UIButton.current.transform.parent.parent.name);
		FBManager.FBFriend fbFriend = SingletonMono<Managers>.I.FaceBookMgr.GetFriend(idx);

		SingletonMono<Managers>.I.Web.SendFBOtherDeckInfo(fbFriend.id,EUtil.ReqUserInfoType.UserInfo, 0);
	}
	/// <summary>
	/// Finds the friend index the same way as `OnInfoBtnClick`. If `GetFriend` returns null it logs
	/// an error and sends nothing; otherwise it sends a gift to that Facebook id.
	/// </summary>
	public void OnGiftBtnClick()
	{
		int idx = int.Parse(UIButton.current.transform.parent.parent.name);
		Debug.Log("OnGiftBtnClick ==> " + idx);

		FBManager.FBFriend fbFriend = SingletonMono<Managers>.I.FaceBookMgr.GetFriend(idx);

		if(fbFriend==null) {
			Debug.LogError ("Not Find FaceBook Friend !!!");
			return;
		}
		SingletonMono<Managers>.I.Web.SendGiftFriendFacebook(fbFriend.id);
	}
	/// <summary>
	/// The order of values here is the order `ChangeTab` and `UICM.CurrentFriendTab` receive, with
	/// `GameFriend` as the default tab.
	/// </summary>
	public enum FriendTab
	{
		FbFriend,
		GameFriend,
		RecommendFriend
	}

	public enum SortType
	{
		First,
		Last
	}
}
