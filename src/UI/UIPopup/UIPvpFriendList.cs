/*
 * Runs a PvP friend screen with three tabs. The game-friend and guild-friend tabs list entries
 * from the user data, and the find tab swaps the list for a search field. ChangeTab records the
 * tab, disables the active tab's button, toggles the panels and rebuilds the list through
 * SettingFriendScrollView. SettingFriendScrollView sorts the friends by last access time and
 * creates one item per friend. Item buttons route to OnFriendItemBtnClick, which recovers the
 * friend from the item's name, so it depends on the order set by the last rebuild. As with the end
 * popup, OnEnable and OnDisable keep s_inst, and closing destroys the object.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIPvpFriendList : MonoBehaviour {
    public UIButton findTab;
    public UIButton gameTab;
    public UIButton guildTab;

    public enum PvpFriendTab {
        GameFriend = 0,
        GuildFriend,
        FindFriend
    }

    /// <summary>
    /// Closing destroys the object, so each newly loaded copy starts from this value and the screen
    /// opens on game friends.
    /// </summary>
    private PvpFriendTab _tab = PvpFriendTab.GameFriend;

    public enum SortType {
        First = 0,
        Last
    }

    /// <summary>
    /// False sorts by ascending LastAcessTime and true by descending. The sort button flips it.
    /// </summary>
    private bool isLastSort = false;

    #region singleton
    private static UIPvpFriendList s_inst = null;

    private static UIPvpFriendList Inst {
        get {
            if(s_inst == null) {
                GameObject inst = Instantiate( Resources.Load( "UI/UIPvpFriendList", typeof(GameObject) ), Vector3.zero, Quaternion.identity ) as GameObject;
                inst.name = "UIPvpFriendList";

                CFunc.UIChildAttach( inst );
                inst.gameObject.transform.localPosition = new Vector3( 0.0f, 0.0f, 0.0f );
                inst.gameObject.transform.localScale = Vector3.one;
            }

            return s_inst;
        }
    }

    private void OnEnable() {
        s_inst = this;
    }

    private void OnDisable() {
        s_inst = null;
    }

    public static bool GetActive() {
        if(s_inst == null) {
            return false;
        }

        return s_inst.gameObject.activeSelf;
    }

    public static void SetActive( bool bActive ) {
        UIPvpFriendList inst = null;

        if(bActive == true) {
            inst = UIPvpFriendList.Inst;
        }
        else {
            inst = UIPvpFriendList.s_inst;

            if(inst) {
                if(inst.gameObject.activeSelf == true) {
                        inst.gameObject.SetActive( false );
                }
                Destroy( inst.gameObject );
            }
        }
    }

    public static UIPvpFriendList GetInst() {
        return s_inst;
    }
    #endregion

    private void Start() {
        InitString();

        ChangeTab( _tab );
    }

    void Update() {
    }

    private void InitString() {
        (findTab.transform.FindChild( "Label" ).GetComponent<UILabel>()).text = LangData.Get( "Text_596" );
        (guildTab.transform.FindChild( "Label" ).GetComponent<UILabel>()).text = LangData.Get( "Text_1096" );
        (gameTab.transform.FindChild( "Label" ).GetComponent<UILabel>()).text = LangData.Get( "Text_233" );

        Transform trans = transform.FindChild( "Top" ).FindChild( "Top" );
        (trans.FindChild( "Text" ).GetComponent<UILabel>()).text = LangData.Get( "Text_233" );
        (transform.FindChild( "Bottom" ).FindChild( "SortBtn" ).FindChild( "Label" ).GetComponent<UILabel>()).text = LangData.Get( "Text_239" );
        (transform.FindChild( "Top" ).FindChild( "Find" ).FindChild( "Label" ).GetComponent<UILabel>()).text = LangData.Get( "Text_623" );
        (transform.FindChild( "Top" ).FindChild( "Find" ).FindChild( "FindBtn" ).FindChild( "Label" ).GetComponent<UILabel>()).text = LangData.Get( "Text_242" );
        (transform.FindChild( "Top" ).FindChild( "Find" ).FindChild( "FindInput" ).FindChild( "Label" ).GetComponent<UILabel>()).text = LangData.Get( "Text_243" );
    }

    private void ChangeTab( PvpFriendTab tab ) {
        _tab = tab;

        // Each tab button is disabled while its own tab is shown, so only the other two can
        // switch. For example, on GuildFriend only guildTab has isEnabled false.
        gameTab.isEnabled = (tab != PvpFriendTab.GameFriend);
        findTab.isEnabled = (tab != PvpFriendTab.FindFriend);
        guildTab.isEnabled = (tab != PvpFriendTab.GuildFriend);

        // The find tab hides the list, the sort button and the header so that only the search
        // panel shows. The list is not rebuilt here because SettingFriendScrollView has no list
        // for this tab.
        if(_tab == PvpFriendTab.FindFriend) {
            transform.FindChild( "Top" ).FindChild( "ScrollView" ).gameObject.SetActive( false );
            transform.FindChild( "Bottom" ).FindChild( "SortBtn" ).gameObject.SetActive( false );

            transform.FindChild( "Top" ).FindChild( "Top" ).gameObject.SetActive( false );
            transform.FindChild( "Top" ).FindChild( "Find" ).gameObject.SetActive( true );
        }
        else {
            transform.FindChild( "Top" ).FindChild( "Top" ).gameObject.SetActive( true );
            transform.FindChild( "Top" ).FindChild( "ScrollView" ).gameObject.SetActive( true );
            transform.FindChild( "Bottom" ).FindChild( "SortBtn" ).gameObject.SetActive( true );

            transform.FindChild( "Top" ).FindChild( "Find" ).gameObject.SetActive( false );

            SettingFriendScrollView();
        }
    }

    public void SettingFriendScrollView() {
        // friendList stays null unless the tab is GameFriend or GuildFriend, so this method must
        // only run on those tabs. ChangeTab keeps to that, and so does the sort button, which is
        // hidden on the find tab.
        List<UserManager.FriendInfo> friendList = null;
        if(_tab == PvpFriendTab.GameFriend) {
            friendList = Managers.I.UserInfo.GameFriends;

            (transform.FindChild( "Top" ).FindChild( "Top" ).FindChild( "Text" ).GetComponent<UILabel>()).text = LangData.Get( "Text_233" );

            int cnt = Managers.I.UserInfo.GameFriends.Count;
            // The game-friend count is shown against a fixed cap of 20. For example, 7 friends
            // fills Text_1244 with 7 and 20. The guild count below has no cap.
            int maxcnt = 20;
            (transform.FindChild( "Top" ).FindChild( "Top" ).FindChild( "Count" ).GetComponent<UILabel>()).text = string.Format( LangData.Get("Text_1244"), cnt, maxcnt );
        }
        else if(_tab == PvpFriendTab.GuildFriend) {
            friendList = Managers.I.UserInfo.GuildFriends;

            (transform.FindChild( "Top" ).FindChild( "Top" ).FindChild( "Text" ).GetComponent<UILabel>()).text = LangData.Get( "Text_1096" );
            (transform.FindChild( "Top" ).FindChild( "Top" ).FindChild( "Count" ).GetComponent<UILabel>()).text = string.Format( LangData.Get( "Text_234" ), friendList.Count );
        }

        // 소팅
        if(isLastSort == true) {
            // This is a descending comparator, so the largest LastAcessTime comes first: times 5,
            // 9, 2 become 9, 5, 2. List.Sort is not stable, so friends with equal times may swap
            // places between rebuilds.
            friendList.Sort( delegate( UserManager.FriendInfo f1, UserManager.FriendInfo f2 ) {
                if(f1.LastAcessTime > f2.LastAcessTime) 
                    return -1;
                else if(f1.LastAcessTime < f2.LastAcessTime)
                    return 1;
                else 
                    return 0;
            } );
        }
        else {
            // This mirrors the comparator above in ascending order: 5, 9, 2 become 2, 5, 9.
            friendList.Sort( delegate( UserManager.FriendInfo f1, UserManager.FriendInfo f2 ) {
                if(f1.LastAcessTime < f2.LastAcessTime)
                    return -1;
                else if(f1.LastAcessTime > f2.LastAcessTime)
                    return 1;
                else
                    return 0;
            } );
        }

        // 정보 표시
        Transform trans = transform.FindChild( "Top" ).FindChild( "ScrollView" );
        UIPanel panel = trans.GetComponent<UIPanel>();
        UIGrid grid = trans.FindChild( "Grid" ).GetComponent<UIGrid>();

        // Old items are removed back to front so the child indices stay valid as childCount
        // shrinks. DestroyImmediate makes Reposition below see only the new items, whereas Destroy
        // would leave the old ones in place until the frame ends.
        for(int i=grid.transform.childCount - 1; i>=0; --i) {
            DestroyImmediate( grid.transform.GetChild(i).gameObject );
        }

        for(int i=0; i<friendList.Count; ++i) {
            UserManager.FriendInfo info = friendList[i];

            GameObject baseobj = Instantiate(Resources.Load("UI/UIPvpFriendItem")) as GameObject;
            // The item's name is its index in the sorted list. OnFriendItemBtnClick parses it
            // back, so the name must stay a plain integer.
            baseobj.name = i.ToString();

            baseobj.transform.parent = grid.transform;
            baseobj.transform.localPosition = Vector3.zero;
            baseobj.transform.localScale = Vector3.one;

            // 이미지
            MasterData.MasterInfo masterinfo = MasterData.I.GetMasterInfo( info.MasterIndex ).Value;
            Texture tex;

            // The portrait comes from the master entry for the friend's MasterIndex, read through
            // .Value, so an unknown index throws. If no texture loads, the prefab's image is kept.
            tex = Resources.Load( "Image/Player/" + masterinfo.Texture, typeof(Texture) ) as Texture;
            if(tex) {
                baseobj.transform.FindChild( "Texture" ).GetComponent<UITexture>().mainTexture = tex;
            }

            // 이름
            baseobj.transform.FindChild( "Name" ).GetComponent<UILabel>().text = string.Format( "{0}{1} {2}", LangData.Get( "Text_Level" ), info.Level, info.NickName );

            // 종류
            string provider = string.Empty;
            if(_tab == PvpFriendTab.GameFriend) {
                provider = "pvp_friend_list_game";
            }
            else if(_tab == PvpFriendTab.GuildFriend) {
                provider = "pvp_friend_list_guild";

            }
            // The Kind sprite follows the current tab, so the same friend shows a different badge
            // on each list.
            baseobj.transform.FindChild( "Kind" ).GetComponent<UISprite>().spriteName =provider;

            // 점수
            baseobj.transform.FindChild( "Point" ).GetComponent<UILabel>().text = string.Format( "{0}{1}", info.DuelScore, LangData.Get( "Text_1090" ) );

            // 버튼
            EventDelegate callback = new EventDelegate( this, "OnFriendItemBtnClick" );
            // Both buttons share one callback, and OnFriendItemBtnClick tells them apart by
            // UIButton.current.name.
            baseobj.transform.FindChild( "BattleBtn" ).GetComponent<UIButton>().onClick.Add( callback );
            baseobj.transform.FindChild( "InfoBtn" ).GetComponent<UIButton>().onClick.Add( callback );

            // 길드 마크
            Transform markTrans = baseobj.transform.FindChild("Mark");
            // Guild friends get a three-layer mark. g1 and g2 use the MarkA and MarkB images
            // numbered by the friend's values, and g0 uses the league mark from the previous
            // season. g1 and g2 keep their prefab image if loading fails. Non-guild friends hide
            // the whole Mark node.
            if(info.IsGuild == true) {
                tex = Resources.Load( "Image/Guild/MarkA" + info.MarkA, typeof( Texture ) ) as Texture;
                if(tex) {
                    markTrans.FindChild( "g1" ).GetComponent<UITexture>().mainTexture = tex;
                }

                tex = Resources.Load( "Image/Guild/MarkB" + info.MarkB, typeof( Texture ) ) as Texture;
                if(tex) {
                    markTrans.FindChild( "g2" ).GetComponent<UITexture>().mainTexture = tex;
                }

                markTrans.FindChild( "g0" ).GetComponent<UITexture>().mainTexture = Managers.I.Guild.GetGuildLegueMark( info.BeforeSeasonLeague );
            }
            else {
                markTrans.gameObject.SetActive( false );
            }

            // 나라
            baseobj.transform.FindChild( "Nation" ).GetComponent<UISprite>().spriteName = string.Format( "select_Country_icon0{0}", info.Nation );
        }

        // Reposition lays out the new children. The scroll view is then reset and the panel
        // refreshed so the rebuilt list is drawn from its start.
        grid.Reposition();

        panel.GetComponent<UIScrollView>().ResetPosition();
        panel.Refresh();
    }

    public void OnBtnClick() {
        if(UIButton.current.name.Equals( "SortBtn" )) {
            // Each press flips the order and rebuilds the list. The triangle is turned to 180
            // degrees for ascending and 0 for descending.
            isLastSort = !isLastSort;

            Transform sortTrans = transform.FindChild("Bottom").FindChild("SortBtn").FindChild("Triangle");
            float angleZ = (isLastSort == false) ? 180 : 0;
            sortTrans.localRotation = Quaternion.Euler( new Vector3( 0, 0, angleZ ) );

            SettingFriendScrollView();
        }
        else if(UIButton.current.name.Equals( "FindTab" )) {
            ChangeTab( PvpFriendTab.FindFriend );
        }
        else if(UIButton.current.name.Equals( "GameTab" )) {
            ChangeTab( PvpFriendTab.GameFriend );
        }
        else if(UIButton.current.name.Equals( "GuildTab" )) {
            ChangeTab( PvpFriendTab.GuildFriend );
        }
        else if(UIButton.current.name.Equals( "FindBtn" )) {
            UIInput id = transform.FindChild( "Top" ).FindChild( "Find" ).FindChild( "FindInput" ).GetComponent<UIInput>();
            // Only a non-empty search term is handled. A term with special characters gets a popup
            // whose callback does nothing, and no request is sent.
            if(id.value != string.Empty) {

                if(CFunc.IsContainsSpecialText( id.value ) == true) {
                    PopupManager.P.ShowPopup( EUtil.PopType.Decide, EUtil.PopupID.None,
                        LangData.Get( "Text_38" ),
                        LangData.Get( "Text_1226" ),
                        delegate( bool result ) {

                        }, string.Empty, string.Empty, string.Empty );
                    return;
                }

                // Any other term is sent as a battle-type friend search. This method does not
                // update the screen itself.
                Managers.I.Web.SendFindFriend( id.value, EUtil.FindUserType.Battle );
            }
        }
    }

    public void OnFriendItemBtnClick() {
        if(UIButton.current.name.Equals( "InfoBtn" )) {
            List<UserManager.FriendInfo> friendList = null;
            if(_tab == PvpFriendTab.GameFriend) {
                friendList = Managers.I.UserInfo.GameFriends;
            }
            else if(_tab == PvpFriendTab.GuildFriend) {
                friendList = Managers.I.UserInfo.GuildFriends;
            }

            // The index parsed from the item's name is applied to the list fetched again from
            // UserInfo. The lookup is only correct while that list keeps the order and count it
            // had at the last rebuild.
            int index = int.Parse( UIButton.current.transform.parent.name );
            UserManager.FriendInfo info = friendList[index];

            // The info button requests the friend's deck with the UserInfo type. The battle button
            // below makes the same call with FriendPvpBattleInfo.
            Managers.I.Web.SendOtherDeckInfo( info.AccountID, EUtil.ReqUserInfoType.UserInfo, 0 );
        }
        else if(UIButton.current.name.Equals( "BattleBtn" )) {
            // A battle needs a full deck. If the chosen battle deck has an empty team, a Yes/No
            // popup offers to open deck settings, and no battle request is sent.
            if(Managers.I.UserInfo.IsEmptyTeamInDeck( CFunc.GetOption().BattleDeck ) == true) {
                PopupManager.P.ShowPopup( EUtil.PopType.YesNo, EUtil.PopupID.BattleSlotCheck,
                    LangData.Get( "Text_1093" ),
                    LangData.Get( "Text_213" ),
                    delegate( bool result ) {
                        if(result == true) {
                            CFunc.GetUICM().SetUICommand( UIManager.UICommand.DeckSetting, EUtil.MainUIMode.TopMenu );
                        }
                    }, string.Empty, string.Empty, string.Empty
                );
                return;
            }

            List<UserManager.FriendInfo> friendList = null;
            if(_tab == PvpFriendTab.GameFriend) {
                friendList = Managers.I.UserInfo.GameFriends;
            }
            else if(_tab == PvpFriendTab.GuildFriend) {
                friendList = Managers.I.UserInfo.GuildFriends;
            }

            // This uses the same index lookup as the info button, with the same dependence on the
            // last rebuild's order.
            int index = int.Parse( UIButton.current.transform.parent.name );
            UserManager.FriendInfo info = friendList[index];

            Managers.I.Web.SendOtherDeckInfo( info.AccountID, EUtil.ReqUserInfoType.FriendPvpBattleInfo, 0 );
        }
    }
}
