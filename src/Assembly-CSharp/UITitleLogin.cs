/*
 * Runs the title login screen: it plays the title animation, sets up Google Play Games and, on
 * submit, logs the player in with the saved login type, a social platform account or an ID typed
 * by hand. Every path ends in WebCheckLogin, which saves the login type and any typed credentials
 * to the options and sends the login request to the server. Social sign-in goes through
 * ProcessAuthentication and then ProcessLoadedAchievements. If sign-in fails, the Guest and Google
 * Plus buttons appear so the player can choose another way in. The screen is a singleton created
 * from a Resources prefab.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections;
using System.Collections.Generic;
using System;
using EUtil;

public class UITitleLogin : MonoBehaviour
{
    public GameObject inputObject;
    public GameObject startBtn;
    public GameObject GooglePlusBtn;
    public GameObject GameCenterBtn;
    public GameObject GuestBtn;
    public GameObject BlackBg;
    public Transform login;
    public Transform touch;

    static UITitleLogin s_inst = null; // 싱글톤

    /// <summary>
    /// Blocks repeated typed ID logins from StartBtn; it is set when a request is sent and cleared
    /// only through ResetFirst or the property.
    /// </summary>
    bool _FirstCheck;
    public bool FirstCheck
    {
        set { _FirstCheck = value; }
        get { return _FirstCheck; }
    }
    //////////////////////////////////////////////////////////////////////////
    // 인스턴스 속성
    //////////////////////////////////////////////////////////////////////////
    static UITitleLogin Inst
    {
        get
        {
            // OnEnable runs during Instantiate and assigns s_inst, so the new instance is what the
            // getter returns.
            if (s_inst == null)
            {
                GameObject go = ((GameObject)Instantiate(Resources.Load("UI/UITitleLogin", typeof(GameObject)),
                    Vector3.zero, Quaternion.identity));

                go.name = "UITitleLogin";
                CFunc.UIChildAttach(go);
                go.gameObject.transform.localPosition = new Vector3(0, 0, 0);
                go.gameObject.transform.localScale = Vector3.one;
            }
            return s_inst;
        }
    }
    //////////////////////////////////////////////////////////////////////////
    // 인스턴스가 생기면 싱글톤 변수에 대입
    //////////////////////////////////////////////////////////////////////////
    void OnEnable()
    {
        s_inst = this;
    }
    //////////////////////////////////////////////////////////////////////////
    // 인스턴스 파괴시, 싱글톤 변수에 null 대입
    //////////////////////////////////////////////////////////////////////////
    void OnDisable()
    {
        s_inst = null;
    }
    // Use this for initialization
    void Start()
    {
        Managers.I.CrossShockMgr.Get_GameStart();

        Managers.I.Sound.BgmSoundPlay(CM_SOUND.BGM_01_TITLE_THEME);

        PlatformUtil.GiftLocalPush();

        transform.FindChild("titleBI").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_964");
        GameCenterBtn.transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_852");
        GooglePlusBtn.transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_848");
        GuestBtn.transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_850");
        // The login choice buttons start hidden; ProcessAuthentication shows Guest and Google Plus
        // only after a social sign-in fails.
        GuestBtn.SetActive(false);
        GooglePlusBtn.SetActive(false);
        GameCenterBtn.SetActive(false);

        startBtn.transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1158");

        // A Facebook session that is already logged in is logged in again through the manager;
        // without one, this step does nothing.
        if (FB.IsLoggedIn) Managers.I.FaceBookMgr.Login();
        inputObject.SetActive(false);

        touch.FindChild("tt").FindChild("Label").GetComponent<UILabel>().text = "Touch the Screen.";

        CFunc.eUIMode = UIMode.Login;
        if (RenderSettings.skybox != null)
        {
            RenderSettings.skybox.SetFloat("_Blend", 0f);
        }
        StartCoroutine(ShowLoginEffect());

        // 약관 동의 체크 == 한국에서 패치해서 넘어온 것은 약관 동의 UI를 1회 떠줘야 한다.
        if (PlayerPrefs.GetInt("FirstLanguageIsKorean") == 1 && CFunc.GetOption().etcData.ConfirmAgreeVersion != 1)
        {
            CFunc.GetOption().etcData.ConfirmAgreeVersion = 1;
            UIAgree.SetActive(true, true);
        }
    }

    /// <summary>
    /// Hides the title image and its label, fades both in over 0.5 seconds after a 0.5 second
    /// pause, then activates Google Play Games, and only after that shows the touch prompt.
    /// </summary>
    IEnumerator ShowLoginEffect()
    {
        GameObject bi = transform.FindChild("titleBI").gameObject;
        bi.GetComponent<UITexture>().alpha = 0;

        GameObject biText = bi.transform.FindChild("Label").gameObject;
        biText.GetComponent<UILabel>().alpha = 0;

        yield return new WaitForSeconds(0.5f);

        TweenAlpha.Begin(bi, 0.5f, 1);
        TweenAlpha.Begin(biText, 0.5f, 1);

        yield return new WaitForSeconds(0.5f);
        // 구글 플러스 초기화.
        var config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder().Build();
        GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
        GooglePlayGames.PlayGamesPlatform.Activate();

        // 문구 출력.
        touch.gameObject.SetActive(true);        
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Fades in the black background, hides the touch prompt, speeds up the intro animations, and
    /// then logs in by the saved login type. A Guest type goes straight to the server. For other
    /// types, an authenticated social user logs in with its ID, and an unauthenticated one is first
    /// asked to sign in while a loading indicator shows.
    /// </summary>
    public void OnSubmit()
    {
        transform.FindChild("BlackBg").GetComponent<TweenAlpha>().enabled = true;
        touch.gameObject.SetActive(false);

        StartCoroutine(AfterCamera());

        // 만약 자동로그인 타입이 게스트라면 출력버튼을 보이지 않고 진행시킨다.
        if (CFunc.GetOption().etcData.LoginType == SDKType.Guest)
        {
            WebCheckLogin(SDKType.Guest);
        }
        else
        {
            if (Social.localUser.authenticated == true)
            {
                WebCheckLogin(SDKType.GooglePlus, Social.localUser.id);
            }
            else
            {
                CFunc.Loading(true);
                Social.localUser.Authenticate(ProcessAuthentication);
            }
        }
    }

    /// <summary>
    /// After half a second, sets the intro camera and trophy animations to speed 200 so they finish
    /// almost at once; either object may be missing, in which case it is skipped.
    /// </summary>
    IEnumerator AfterCamera()
    {
        yield return new WaitForSeconds(0.5f);

        GameObject obj;
        obj = GameObject.Find("intro_Camera");
        if (obj)
        {
            obj.animation["village_intro_ani_camera"].speed = 200f;
        }

        obj = GameObject.Find("intro_trophy");
        if (obj)
        {
            obj.animation["intro_trophy_1"].speed = 200f;
        }
    }

    public void OnBtnClick()
    {
        if (UIButton.current.name.Equals("StartBtn"))
        {
            // Typed ID logins need CFunc.isConnecting to be true; otherwise the click is ignored.
            if (CFunc.isConnecting == false)
            {
                Debug.Log("Not Connecting!!!");
                return;
            }

            if (_FirstCheck == false)
            {
                string szID = inputObject.transform.FindChild("InputID").GetComponent<UIInput>().value;
                string szPass = inputObject.transform.FindChild("InputP").GetComponent<UIInput>().value;

                // An empty ID is rejected, but an empty password is sent as it is.
                if (szID == null || szID == string.Empty)
                {
                    Debug.Log("Not ID!!!");
                    return;
                }

                _FirstCheck = true;

                WebCheckLogin(SDKType.None, szID, szPass);                
            }
        }
        else if (UIButton.current.name.Equals("FBStartBtn"))
        {
            Managers.I.FaceBookMgr.Login();
        }
        else if (UIButton.current.name.Equals("GooglePlusBtn"))
        {
            // The buttons are disabled before sign-in so a second click cannot start another
            // attempt; ProcessAuthentication enables them again on failure.
            GuestBtn.GetComponent<UIButton>().isEnabled = false;
            GooglePlusBtn.GetComponent<UIButton>().isEnabled = false;
            CFunc.Loading(true);
            Social.localUser.Authenticate(ProcessAuthentication);
        }
        else if (UIButton.current.name.Equals("GuestBtn"))
        {
            GuestBtn.GetComponent<UIButton>().isEnabled = false;
            GooglePlusBtn.GetComponent<UIButton>().isEnabled = false;
            WebCheckLogin(SDKType.Guest);
        }
        else if (UIButton.current.name.Equals("GameCenterBtn"))
        {
            // The Game Center path disables the Guest and Game Center buttons and uses the same
            // callback as Google Plus.
            GuestBtn.GetComponent<UIButton>().isEnabled = false;
            GameCenterBtn.GetComponent<UIButton>().isEnabled = false;
            CFunc.Loading(true);
            Social.localUser.Authenticate(ProcessAuthentication);
        }
        else if (UIButton.current.name.Equals("ShowInput") && Managers.I.ResLoad.LoadedResource)
        {
            if (inputObject.activeSelf == false)
                inputObject.SetActive(true);
            else
                inputObject.SetActive(false);
        }
    }

    /// <summary>
    /// The ID and password are saved only for the typed ID login (SDKType.None). The login type is
    /// saved for every type, and OnSubmit reads it on the next start to pick the login path. Guest
    /// logins pass the empty-string defaults.
    /// </summary>
    private void WebCheckLogin(SDKType type, string strID = "", string strPassword = "")
    {
        if (type == SDKType.None)
        {
            CFunc.GetOption().etcData.LocalID = strID;
            CFunc.GetOption().etcData.LocalPW = strPassword;
        }

        CFunc.GetOption().etcData.LoginType = type;
        CFunc.GetOption().SaveEtc();

        string devId = PlatformUtil.GetUDID();
        string cc = "kr";
        cc = PlatformUtil.GetCountryCode();    //국가코드(KR,US,AE,DE,CN,JP)

        Managers.I.Web.SendUserLogin(type, strID, devId, strPassword, cc);
    }

    /// <summary>
    /// Reverses the black background fade half a second after it has faded in. Once the reversed
    /// fade reaches 0, this check fails, so the fade does not restart.
    /// </summary>
    public void OnEndFade()
    {
        if (BlackBg.GetComponent<TweenAlpha>().value > 0)
        {
            StartCoroutine(OnEndAfter());
        }
    }

    IEnumerator OnEndAfter()
    {
        yield return new WaitForSeconds(0.5f);

        BlackBg.GetComponent<TweenAlpha>().PlayReverse();
    }

    //////////////////////////////////////////////////////////////////////////
    // 최초 상태로 바꿔준다.
    //////////////////////////////////////////////////////////////////////////
    public static void ResetFirst()
    {
        // Does nothing when no login screen exists.
        if (s_inst == null) return;
        s_inst._FirstCheck = false;
    }

    //////////////////////////////////////////////////////////////////////////
    // 현재 활성화 여부
    //////////////////////////////////////////////////////////////////////////
    public static bool GetActive()
    {
        if (s_inst == null) return false;
        return s_inst.gameObject.activeSelf;
    }
    //////////////////////////////////////////////////////////////////////////
    // 인스턴스 얻어오기
    //////////////////////////////////////////////////////////////////////////
    public static UITitleLogin GetInst()
    {
        return s_inst;
    }
    //////////////////////////////////////////////////////////////////////////
    // 인스턴스 활성/삭제
    //////////////////////////////////////////////////////////////////////////
    public static void SetActive(bool bActive)
    {
        UITitleLogin inst = null;
        if (bActive == true)
        {
            inst = Inst;
        }
        else
        {
            inst = s_inst;
            if (inst)
            {
                // Deactivating first lets OnDisable clear s_inst at once, since Destroy is
                // deferred to the end of the frame.
                if (inst.gameObject.activeSelf) inst.gameObject.SetActive(false);
                Destroy(inst.gameObject);
            }
        }
    }
    //////////////////////////////////////////////////////////////////////////
    // 구글 플러스 로그인 함수.
    //////////////////////////////////////////////////////////////////////////
    private void ProcessAuthentication(bool success)
    {
        // 자동 로그인에 의한 구글 로그인이 여러번 발생하는 문제 조치
        // (구글 인증이 먼저 발동되고 자동로그인에 이어 구글 로그인이 다시 발동됨
        // 구글 로그인의 중복 방지를 위해 Account 가 있는 경우에는 구글 로그인을 중복으로 하지 않음)
        if (Managers.I.UserInfo.AccountID != 0)
        {
            return;
        }

        if (success == true)
        {
            // A successful sign-in loads achievements first and logs in to the server only from
            // their callback.
            Social.LoadAchievements(ProcessLoadedAchievements);
        }
        else
        {
            // On failure, the loading indicator is hidden and the Guest and Google Plus buttons
            // are shown and enabled again as the fallback choice.
            CFunc.Loading(false);

            GuestBtn.GetComponent<UIButton>().isEnabled = true;
            GooglePlusBtn.GetComponent<UIButton>().isEnabled = true;

            GuestBtn.SetActive(true);
            GooglePlusBtn.SetActive(true);
        }
    }

    //////////////////////////////////////////////////////////////////////////
    // 구글 플러스 로그인을 시도한 후 이후의 처리
    //////////////////////////////////////////////////////////////////////////
    private void ProcessLoadedAchievements(IAchievement[] achievements)
    {
        // The achievements list is ignored; only the signed-in user's ID is sent.
        WebCheckLogin(SDKType.GooglePlus, Social.localUser.id);
    }
}
