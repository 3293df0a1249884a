/*
 * Wraps the Facebook SDK for login, friend lists, invites, feed posts and logout. Two login states
 * are used: the SDK's FB.IsLoggedIn and the game flag CFunc.IsFacebookLogined, which is set after
 * a successful login. Each action returns at once when the game flag is false. When the flag is
 * true but the SDK session is gone, the action is recorded in fbCallback, and LoginAfterCallback
 * replays it once LoginAfter succeeds. Friend loads clear friendIDsFromFB and isGetFriend, send a
 * Graph request, and parse the JSON "data" array into FBFriend records. Initialize must run first
 * because it creates the list.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook;
using Facebook.MiniJSON;

public class FBManager : MonoBehaviour
{

    int countPickture = 0;

    /// <summary>
    /// Set to false when a friend request starts and to true once its response is parsed. After an
    /// error it stays false.
    /// </summary>
    public bool isGetFriend = false;
    /// <summary>
    /// LoginCallback sets this to false whatever the login outcome.
    /// </summary>
    public bool isFaceBookLogin = false;

    /// <summary>
    /// One friend record. index is its position in the response it was parsed from, and GetFriend
    /// matches on it.
    /// </summary>
    public class FBFriend
    {
        public int index;
        public string id;
        public string name;
        public string photoUrl;
        public double GiftRemainSecond;
        public Texture tex;

        public FBFriend()
        {
            index = 0;
            id = string.Empty;
            name = string.Empty;
            photoUrl = string.Empty;
            tex = null;
            GiftRemainSecond = -1d;
        }
    }

    public List<FBFriend> friendIDsFromFB;

    private enum FBCall
    {
        None,
        NotGameFriend,
        GameFriend,
        InviteFriend,
        Feed,
    }
    /// <summary>
    /// The action to replay after LoginAfter logs in. It keeps its value until another action
    /// overwrites it.
    /// </summary>
    private FBCall fbCallback = FBCall.None;



    public virtual void Initialize()
    {
        SingletonMono<Managers>.I.FaceBookMgr.InitFaceBook();

        friendIDsFromFB = new List<FBFriend>();
    }

    /// <summary>
    /// After this the list is null, so GetFriend and the load methods need Initialize to run again
    /// before use.
    /// </summary>
    public virtual void Delete()
    {
        friendIDsFromFB.Clear();
        friendIDsFromFB = null;
    }

    public void FacebookClear()
    {
        if (friendIDsFromFB != null)
            friendIDsFromFB.Clear();
    }

    /// <summary>
    /// Linear search that returns the first match or null. The list is cleared before each load, so
    /// indexes are unique within one load.
    /// </summary>
    public FBFriend GetFriend(int index)
    {
        for (int i = 0; i < friendIDsFromFB.Count; i++)
        {
            if (friendIDsFromFB[i].index == index)
                return friendIDsFromFB[i];
        }
        return null;
    }
    /// <summary>
    /// ids default to an empty string rather than null, so Equals can be called on every record.
    /// </summary>
    public FBFriend GetIDFriend(string FacebookID)
    {
        for (int i = 0; i < friendIDsFromFB.Count; i++)
        {
            if (friendIDsFromFB[i].id.Equals(FacebookID))
                return friendIDsFromFB[i];
        }
        return null;
    }
    // Use this for initialization
    private void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {

    }

    // 파이스북 초기화
    public void InitFaceBook()
    {
        // FB.Init is asynchronous, and OnInitComplete only logs.
        FB.Init(OnInitComplete);
    }

    // 파이스북 초기화 완료
    private void OnInitComplete()
    {
        Debug.Log("FB OnInitComplete!!!!");

    }


    // 로그인
    public void Login()
    {
        Debug.Log("Facebook Login !!!!");
        // If the SDK session already exists, the SDK login is skipped. Only LoginCallback reports
        // the user to the server through SendFacebooklogin.
        if (!FB.IsLoggedIn)
        {
            FB.Login("user_about_me, user_relationships, user_birthday, user_location, email, user_friends, publish_actions", LoginCallback);
        }
        else
        {
            Debug.Log("Login was successful! => UserID :" + FB.UserId);

            CFunc.IsFacebookLogined = true;
            if (UIFriendList.GetActive())
            {
                 UIFriendList.GetInst().LoadFacebookFriend();
            }           
        }
    }
    /// <summary>
    /// There are three outcomes: an error, a cancel (no error but not logged in) and success. Only
    /// success reports the id and sets the game flag.
    /// </summary>
    void LoginCallback(FBResult result)
    {
        if (result.Error != null)
        {
            Debug.Log("FB LoginCallback Error : " + result.Error);
        }
        else if (!FB.IsLoggedIn)
        {
            Debug.Log("Login cancelled by User =>" + result.Text);
        }
        else
        {
            Debug.Log("Login was successful! => UserID :" + FB.UserId);

            SingletonMono<Managers>.I.Web.SendFacebooklogin(FB.UserId);

            CFunc.IsFacebookLogined = true;
        }
        isFaceBookLogin = false;
    }

    public void LoadNotGameFriend()
    {
        if (!CFunc.IsFacebookLogined)
            return;
        if (FB.IsLoggedIn)
        {
            isGetFriend = false;
            friendIDsFromFB.Clear();
            // invitable_friends returns friends who are not playing, each with a picture object
            // that NotFriendsParsing reads.
            FB.API("me/invitable_friends", HttpMethod.GET, NotFriendsCallback);
        }
        else
        {
            fbCallback = FBCall.NotGameFriend;
            LoginAfter();
        }
    }
    void NotFriendsCallback(FBResult result)
    {

        if (result.Error != null)
        {
            Debug.Log("FB FriendsCallback Error : " + result.Error);
        }
        else
        {
            NotFriendsParsing(result.Text);
            isGetFriend = true;
        }
    }


    public void LoadGameFriend()
    {
        if (!CFunc.IsFacebookLogined)
            return;
        if (FB.IsLoggedIn)
        {
            isGetFriend = false;
            friendIDsFromFB.Clear();
            // me/friends returns friends who also use the app. FriendsParsing builds their picture
            // URLs from their ids.
            FB.API("me/friends", HttpMethod.GET, FriendsCallback);
        }
        else
        {
            fbCallback = FBCall.GameFriend;
            LoginAfter();
        }
    }
    void FriendsCallback(FBResult result)
    {
        if (result.Error != null)
        {
            Debug.Log("FB FriendsCallback Error : " + result.Error);
        }
        else
        {
            FriendsParsing(result.Text);
            isGetFriend = true;
        }
    }


    // 친구 초대
    public void FriendInvite()
    {
        if (!CFunc.IsFacebookLogined)
            return;
        if (FB.IsLoggedIn)
        {
            // No callback is passed, so the request's result is not seen here.
            FB.AppRequest("This game is awesome join me. now!!!", null, null, null, null, string.Empty, "Invite your friends to join you", null);
        }
        else
        {
            fbCallback = FBCall.InviteFriend;
            LoginAfter();
        }
    }
    void FriendInviteCallback(FBResult result)
    {
        if (result.Error != null)
        {
            Debug.Log("FB FriendInviteCallback Error : " + result.Error);
        }
        else
        {
            Debug.Log("FB FriendInviteCallback Complete : " + result.Text);
        }
    }


    public void FbFeed()
    {
        if (!CFunc.IsFacebookLogined)
        {
            // The popup's callback does nothing. The early return means nothing is queued for a
            // later login.
            PopupManager.P.ShowPopup(EUtil.PopType.Decide , EUtil.PopupID.FaceBook, "페이스북", "페이스북 로그인이 아니네요?", (bool result) =>
            {
                return;
            }, string.Empty, string.Empty, string.Empty);

            return;
        }
        if (FB.IsLoggedIn)
        {
            FacebookDelegate callback = FbFeedCallback;
            // The link carries the app id and the user's id as a challenge_brag query value, and
            // FbFeedCallback logs the result.
            FB.Feed(
                string.Empty,
                "http://apps.facebook.com/" + FB.AppId + "/?challenge_brag=" + FB.UserId,
                "Check out this game",
                "I'm playing this awesome game",
                string.Empty,
                "http://game-assets.example/images/evilelf2_icon.png",
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty,
                null, callback);
        }
        else
        {
            fbCallback = FBCall.Feed;
            LoginAfter();
        }
    }
    void FbFeedCallback(FBResult result)
    {
        if (result.Error != null)
        {
            Debug.Log("FB FbFeedCallback Error : " + result.Error);
        }
        else
        {
            Debug.Log("FB FbFeedCallback Complete : " + result.Text);
        }
    }


    /// <summary>
    /// If the session already exists, this only logs, so the pending action runs only from
    /// LoginAfterCallback.
    /// </summary>
    public void LoginAfter()
    {
        if (!FB.IsLoggedIn)
        {
            FB.Login("user_about_me, user_relationships, user_birthday, user_location, email, user_friends, publish_actions", LoginAfterCallback);
        }
        else
        {
            Debug.Log("Login was successful! => UserID :" + FB.UserId);
        }
    }
    /// <summary>
    /// On success, this replays the action stored in fbCallback. Unlike LoginCallback, it neither
    /// sets the game flag nor reports to the server. On an error or a cancel, the pending action is
    /// dropped.
    /// </summary>
    void LoginAfterCallback(FBResult result)
    {
        if (result.Error != null)
        {
            Debug.Log("FB LoginAfterCallback Error : " + result.Error);
        }
        else if (!FB.IsLoggedIn)
        {
            Debug.Log("Login cancelled by User");
        }
        else
        {
            Debug.Log("Login2 was successful!");

            if (fbCallback == FBCall.NotGameFriend)
            {
                isGetFriend = false;
                friendIDsFromFB.Clear();
                FB.API("me/invitable_friends", HttpMethod.GET, NotFriendsCallback);
            }
            else if (fbCallback == FBCall.GameFriend)
            {
                isGetFriend = false;
                friendIDsFromFB.Clear();
                FB.API("me/friends", HttpMethod.GET, FriendsCallback);
            }
            else if (fbCallback == FBCall.InviteFriend)
            {
                FB.AppRequest("This game is awesome join me. now!!!", null, null, null, null, string.Empty, "Invite your friends to join you", null);
            }
            else if (fbCallback == FBCall.Feed)
            {
                FacebookDelegate callback = FbFeedCallback;
                FB.Feed(
                    string.Empty,
                    "http://apps.facebook.com/" + FB.AppId + "/?challenge_brag=" + FB.UserId,
                    "Check out this game",
                    "I'm playing this awesome game",
                    string.Empty,
                    "http://game-assets.example/images/evilelf2_icon.png",
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    null, callback);
            }
        }
    }


    /// <summary>
    /// A missing key gives an empty string. A present value is cast to string, so a non-string
    /// value throws InvalidCastException.
    /// </summary>
    private string getDataValueForKey(Dictionary<string, object> dict, string key)
    {
        object obj;
        if (dict.TryGetValue(key, out obj))
            return (string)obj;
        else
            return string.Empty;
    }

    /// <summary>
    /// Expects a picture object shaped as {"data": {"url": ...}}. A missing "url" returns null, and
    /// a missing "data" throws KeyNotFoundException.
    /// </summary>
    public string DeserializePictureURLObject(object pictureObj)
    {
        Dictionary<string, object> dictData = (Dictionary<string, object>)(((Dictionary<string, object>)pictureObj)["data"]);

        object urlString = null;
        if (dictData.TryGetValue("url", out urlString))
        {
            return (string)(urlString);
        }

        return null;
    }


    private void NotFriendsParsing(string text)
    {
        var dict = Json.Deserialize(text) as Dictionary<string, object>;

        List<object> list = new List<object>();
        // The response must have a "data" key holding a list whose elements are dictionaries, or
        // the casts and indexer throw.
        list = (List<object>)dict["data"];
        int count = list.Count;

        for (int i = 0; i < count; ++i)
        {
            FBFriend friend = new FBFriend();
            // The position in the response becomes the index, so the third element gets index 2.
            friend.index = i;
            friend.id = getDataValueForKey((Dictionary<string, object>)list[i], "id");
            friend.name = getDataValueForKey((Dictionary<string, object>)list[i], "name");

            // The indexer throws if "picture" is absent. A null picture leaves photoUrl as an
            // empty string.
            var pictureData = ((Dictionary<string, object>)list[i])["picture"];
            if (pictureData != null)
            {
                friend.photoUrl = DeserializePictureURLObject(pictureData);
            }
            friendIDsFromFB.Add(friend);
        }

    }


    private void FriendsParsing(string text)
    {
        var dict = Json.Deserialize(text) as Dictionary<string, object>;

        List<object> list = new List<object>();
        list = (List<object>)dict["data"];
        int count = list.Count;

        for (int i = 0; i < count; ++i)
        {

            FBFriend friend = new FBFriend();
            friend.index = i;
            friend.id = getDataValueForKey((Dictionary<string, object>)list[i], "id");
            friend.name = getDataValueForKey((Dictionary<string, object>)list[i], "name");
            // No picture field is read here. The URL is built from the friend's id instead.
            friend.photoUrl = "http://graph.facebook.com/" + friend.id + "/picture";

            friendIDsFromFB.Add(friend);
        }

    }

    /// <summary>
    /// Only the SDK session is ended. CFunc.IsFacebookLogined is not cleared here.
    /// </summary>
    public void LogOut()
    {
        Debug.Log("Facebook Logout !!!!");
        if (FB.IsLoggedIn)
        {
            FB.Logout();
        }
    }

}
