/*
 * Drives the top bar of currency and point counters and the Home and MyInfo buttons. Awake caches
 * each counter object and its label by child name, so the child hierarchy must match those names.
 * The Set methods refresh labels from Managers.I.UserInfo whenever they are called. Update only
 * swaps the Home and MyInfo buttons depending on whether a stacked menu is open. OnBtnClick routes
 * top bar clicks to the village, the option screen, the shop tabs or a MyInfo request.
 */
using UnityEngine;
using System;
using EUtil;

public class UITopInfos : MonoBehaviour
{
    GameObject ohooGo;
    GameObject goldGo;
    GameObject doGo;
    GameObject raidGo;
    GameObject duelGo;
    GameObject friendGo;
    GameObject homeBtnGo;
    GameObject MyInfoBtnGo;

    UILabel ohooCount;
    UILabel goldCount;
    UILabel doCount;
    UILabel raidCount;
    UILabel duelCount;
    UILabel frinedCount;
    /// <summary>
    /// Shows the action point time text passed to SetActionPoint; the other labels are filled from
    /// user info.
    /// </summary>
    UILabel doCountTime;

    void Awake()
    {
        ohooGo = transform.FindChild("OhooCount").gameObject;
        goldGo = transform.FindChild("GoldCount").gameObject;
        doGo = transform.FindChild("DoCount").gameObject;
        raidGo = transform.FindChild("RaidCount").gameObject;
        duelGo = transform.FindChild("DuelCount").gameObject;
        friendGo = transform.FindChild("FriendCount").gameObject;

        ohooCount = ohooGo.transform.FindChild("Label").GetComponent<UILabel>();
        goldCount = goldGo.transform.FindChild("Label").GetComponent<UILabel>();
        doCount = doGo.transform.FindChild("Label").GetComponent<UILabel>();
        raidCount = raidGo.transform.FindChild("Label").GetComponent<UILabel>();
        duelCount = duelGo.transform.FindChild("Label").GetComponent<UILabel>();
        frinedCount = friendGo.transform.FindChild("Label").GetComponent<UILabel>();
        doCountTime = doGo.transform.FindChild("ATimeLabel").GetComponent<UILabel>();

        homeBtnGo = transform.FindChild("Left").FindChild("Home").gameObject;
        MyInfoBtnGo = transform.FindChild("Left").FindChild("MyInfo").gameObject;
    }

	// Use this for initialization
    void Start()
    {
    }
    // Update is called once per frame
    void Update()
    {
        // While a stacked menu is open, the Home button replaces MyInfo; the activeSelf checks
        // avoid calling SetActive every frame.
        if (CFunc.GetUICM().IsInStackMenu == true)
        {
            if (homeBtnGo.activeSelf == false) homeBtnGo.SetActive(true);
            if (MyInfoBtnGo.activeSelf == true) MyInfoBtnGo.SetActive(false);
        }
        else
        {
            if (homeBtnGo.activeSelf == true) homeBtnGo.SetActive(false);
            if (MyInfoBtnGo.activeSelf == false)
            {
                MyInfoBtnGo.SetActive(true);
                // Each time MyInfo reappears, its background sprite is reset to the default.
                MyInfoBtnGo.transform.FindChild("Background").GetComponent<UISprite>().spriteName = "myinfo_button00";
            }
        }
    }

    //////////////////////////////////////////////////////////////////////////
    // 프로필 업데이트.
    //////////////////////////////////////////////////////////////////////////
    public void SetProfileUpdate()
    {
        // 프로필 정보 업데이트.
        Transform profilindex = transform.FindChild("Left").FindChild("Profile");

        // 이름과 레벨.
        profilindex.FindChild("Name").GetComponent<UILabel>().text = string.Format("Lv.{0} {1}", Managers.I.UserInfo.UserLevel, Managers.I.UserInfo.NickName);

        // 경험치 정보.
        var v = UserLevelupData.I.GetUserLeveupData(Managers.I.UserInfo.UserLevel).Value;
        // The ratio feeds both the slider and the label, whose int cast truncates it to a whole
        // percent.
        float rr = Managers.I.UserInfo.Exp / v.RequireEXP;
        profilindex.FindChild("Exp").GetComponent<UISlider>().value = rr;
        profilindex.FindChild("Exp").FindChild("Label").GetComponent<UILabel>().text = string.Format("{0}%", (int)(rr * 100));

        // 마스터 이미지에 대한 출력.
        var master = MasterData.I.GetMasterInfo(Managers.I.UserInfo.SelectMasterIndex).Value;
        // The master's portrait is loaded from Resources under Image/Player by the master's
        // Texture name and shown on the MyInfo button.
        Texture img = (Texture)Resources.Load("Image/Player/" + master.Texture, typeof(Texture));
        MyInfoBtnGo.transform.FindChild("Texture").GetComponent<UITexture>().mainTexture = img;
    }

    //////////////////////////////////////////////////////////////////////////
    // 수치 업데이트.
    //////////////////////////////////////////////////////////////////////////
    public void SetValueUpdate()
    {
        // CFunc.T formats each count; the action point counter is written as current/max, such as
        // "5/30", matching SetActionPointCnt.
        goldCount.text = CFunc.T(Managers.I.UserInfo.Gold);
        ohooCount.text = CFunc.T(Managers.I.UserInfo.Ohoo);
        doCount.text = Managers.I.UserInfo.CurrentActionPoint.ToString() + "/" + Managers.I.UserInfo.MaxActionPoint.ToString();
        raidCount.text = CFunc.T(Managers.I.UserInfo.RaidCoin);
        duelCount.text = CFunc.T(Managers.I.UserInfo.DuelCoin);
        frinedCount.text = CFunc.T(Managers.I.UserInfo.FriendShipPoint);
    }

    public void SetActionPoint(string sz)
    {
        doCountTime.text = sz;
    }

    public void SetActionPointCnt()
    {
        doCount.text = Managers.I.UserInfo.CurrentActionPoint.ToString() + "/" + Managers.I.UserInfo.MaxActionPoint.ToString();
    }

    /// <summary>
    /// Shows the chosen counters and packs the visible ones from left to right into fixed x slots,
    /// in the order gold, ohoo, action point, raid, duel, friend. With the defaults, gold sits at
    /// -30, ohoo at 60 and action point at 153. With bGold false, ohoo moves to -30 and action
    /// point to 60. Hidden counters keep their old position.
    /// </summary>
    public void SetVisibleTopValue(bool bGold = true, bool bOhoo = true, bool bDoCount = true, bool bRaid = false, bool bDuel = false, bool bFriend= false)
    {
        if (goldGo.activeSelf != bGold) goldGo.SetActive(bGold);
        if (ohooGo.activeSelf != bOhoo) ohooGo.SetActive(bOhoo);
        if (doGo.activeSelf != bDoCount ) doGo.SetActive(bDoCount);
        if (raidGo.activeSelf != bRaid ) raidGo.SetActive(bRaid);
        if (duelGo.activeSelf != bDuel ) duelGo.SetActive(bDuel);
        if (friendGo.activeSelf != bFriend ) friendGo.SetActive(bFriend);

        // Only three slots exist, so at most three flags may be true; a fourth visible counter
        // would index past the array.
        float[] hLocalPos = { -30, 60, 153 };
        int index = 0;
        if (bGold)
        {
            Vector3 locVec = goldGo.transform.localPosition;
            locVec.x = hLocalPos[index];
            goldGo.transform.localPosition = locVec;
            index += 1;
        }
        if (bOhoo)
        {
            Vector3 locVec = ohooGo.transform.localPosition;
            locVec.x = hLocalPos[index];
            ohooGo.transform.localPosition = locVec;
            index += 1;
        }
        if (bDoCount)
        {
            Vector3 locVec = doGo.transform.localPosition;
            locVec.x = hLocalPos[index];
            doGo.transform.localPosition = locVec;
            index += 1;
        }
        if (bRaid)
        {
            Vector3 locVec = raidGo.transform.localPosition;
            locVec.x = hLocalPos[index];
            raidGo.transform.localPosition = locVec;
            index += 1;
        }
        if (bDuel)
        {
            Vector3 locVec = duelGo.transform.localPosition;
            locVec.x = hLocalPos[index];
            duelGo.transform.localPosition = locVec;
            index += 1;
        }
        if (bFriend)
        {
            Vector3 locVec = friendGo.transform.localPosition;
            locVec.x = hLocalPos[index];
            friendGo.transform.localPosition = locVec;
            index += 1;
        }
    }

    public void OnBtnClick()
    {
        //튜토리얼 중에는 홈버튼을 못누르게 한다.
        if (UITalk.GetActive() || UITutorialTalk.GetActive()) return;
        
        if (Camera.main.animation.isPlaying) return;

        GameObject magicOB = GameObject.Find("StickerEffect");
        if (magicOB != null) return;

        if (UIItemEffect.GetActive()) return;

        if (UIButton.current.name.Equals("Home"))
        {
            // Inside the village, Home only closes stacked menus; anywhere else it sets the
            // village UI mode and loads the village stage.
            if (Managers.I.Map.CurrentMapType == MapType.Village)
            {
                if (CFunc.GetUICM().IsInStackMenu == true)
                {
                    CFunc.GetUICM().AllClose(UIManager.CloseMenuType.None);
                }
            }
            else
            {
                CFunc.eUIMode = UIMode.Village;
                Managers.I.Stage.Next(MapType.Village, "Village", BGType.Black);
            }
        }
        else if (UIButton.current.name.Equals("Option"))
        {
            UIOption.SetActive(true);
        }
        else if (UIButton.current.name.Equals("DoCount"))
        {
            // The action point and gold counters both open the Charge shop tab; Ohoo opens the
            // Ohoo tab.
            CFunc.GetUICM().SelectShopTab = ShopTab.Charge;
            CFunc.GetUICM().SetUICommand(UIManager.UICommand.Shop, MainUIMode.TopMenu);
        }
        else if (UIButton.current.name.Equals("GoldCount"))
        {
            CFunc.GetUICM().SelectShopTab = ShopTab.Charge;
            CFunc.GetUICM().SetUICommand(UIManager.UICommand.Shop, MainUIMode.TopMenu);
        }
        else if (UIButton.current.name.Equals("OhooCount"))
        {
            CFunc.GetUICM().SelectShopTab = ShopTab.Ohoo;
            CFunc.GetUICM().SetUICommand(UIManager.UICommand.Shop, MainUIMode.TopMenu);
        }
        else if (UIButton.current.name.Equals("MyInfo"))
        {
            CFunc.Loading(true);
            Managers.I.Web.SendMyInfo();
        }
    }
}
