/*
 * A Unity panel for the piece dungeon screen, kept as one live instance in a static field that
 * OnEnable sets and OnDisable clears. SetActive(true) loads and instantiates the prefab from
 * Resources when no instance is enabled, while SetActive(false) hides and destroys it. On Start it
 * fills fixed labels from LangData, then fills one point per dungeon entry with an image, a join
 * count and clear markers. Reset repeats only the data fill. Button handlers open other screens or
 * popups through the UI command manager.
 */
using UnityEngine;



public class UIPieceDungeon : MonoBehaviour
{
    /// <summary>
    /// Non-null only while an instance is enabled, so it doubles as the "is open" flag.
    /// </summary>
    static UIPieceDungeon s_inst;

    public Transform DetailTop;
    public Transform DetailCenter;
    public Transform DetailBottom;
    public Transform[] Points;

    static UIPieceDungeon Inst
    {
        get
        {
            // s_inst is not assigned here; Unity runs OnEnable during Instantiate when the prefab
            // is active, so the return below sees the new instance.
            if (s_inst == null)
            {
                var go = (GameObject)Instantiate(Resources.Load("UI/UIPieceDungeon", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                go.name = "UIPieceDungeon";
                CFunc.UIChildAttach(go);
                // Local position and scale are set after attaching so they apply relative to the
                // new parent.
                go.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                go.gameObject.transform.localScale = Vector3.one;
            }
            return s_inst;
        }
    }

    void OnEnable()
    {
        s_inst = this;
    }

    /// <summary>
    /// Clearing here makes GetActive report false and lets Inst build a fresh panel next time.
    /// </summary>
    void OnDisable()
    {
        s_inst = null;
    }

    public static bool GetActive() { if (s_inst == null) { return false; } return s_inst.gameObject.activeSelf; }
    /// <summary>
    /// Opening when an instance already exists reuses it; closing destroys the object rather than
    /// only hiding it.
    /// </summary>
    public static void SetActive(bool bActive)
    {
        UIPieceDungeon win = null;
        if (bActive)
        {
            win = Inst;
        }
        else
        {
            win = s_inst;
            if (win)
            {
                if (win.gameObject.activeSelf) win.gameObject.SetActive(false);
                Destroy(win.gameObject);
            }
        }
    }
    public static UIPieceDungeon GetInst() { return s_inst; }
    
    /// <summary>
    /// Start runs once, after OnEnable and before the first frame, so the labels are filled once
    /// per created panel.
    /// </summary>
    void Start()
    {
        InitString();
        InitData();
    }

    void InitString()
    {
        DetailTop.FindChild("infoLabel").GetComponent<UILabel>().text = LangData.Get("Text_468");
        DetailTop.FindChild("Label0").GetComponent<UILabel>().text = LangData.Get("Text_469");
        DetailTop.FindChild("Label1").GetComponent<UILabel>().text = LangData.Get("Text_470");
        DetailBottom.FindChild("MakingBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_419");
        DetailBottom.FindChild("EnterCntBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_472");
        DetailBottom.FindChild("Title").GetComponent<UILabel>().text = LangData.Get("Text_473");
    }

    public void Reset()
    {
        InitData();
    }

    void InitData()
    {
        // The same index i is used as the DungeonInfos key, the Points slot and the PDungeonInfo
        // entry, so all three must line up from zero.
        for (int i = -0; i < PieceDungeonData.I.DungeonInfos.Count; i++)
        {
            PieceDungeonData.DungeonInfo d;
            PieceDungeonData.I.DungeonInfos.TryGetValue(i, out d);
            Texture tex = Resources.Load(CFunc.SetString(new string[] { "Image/Mon/Mon" + d.RelatedMonster }), typeof(Texture)) as Texture;
            Points[i].FindChild("img").GetComponent<UITexture>().mainTexture = tex;
            int count = Managers.I.UserInfo.PDungeonInfo[i].JoinCount;
            int max = Managers.I.UserInfo.PDungeonInfo[i].MaxJoinCount;
            Points[i].FindChild("Label").GetComponent<UILabel>().text = count.ToString() + "/" + max.ToString();
            // For example 3/3 shows red to mark no entries left, while 2/3 stays white.
            if (count >= max)
            {
                Points[i].FindChild("Label").GetComponent<UILabel>().color = Color.red;
            }
            else
            {
                Points[i].FindChild("Label").GetComponent<UILabel>().color = Color.white;
            }

            // Child objects "0", "1" and "2" are the easy, normal and hard clear markers, each
            // shown when its flag is above zero.
            if (Managers.I.UserInfo.PDungeonInfo[i].IsEasyClear > 0)
            {
                Points[i].FindChild("0").gameObject.SetActive(true);
            }
            else
            {
                Points[i].FindChild("0").gameObject.SetActive(false);
            }

            if (Managers.I.UserInfo.PDungeonInfo[i].IsNormalClear > 0)
            {
                Points[i].FindChild("1").gameObject.SetActive(true);
            }
            else
            {
                Points[i].FindChild("1").gameObject.SetActive(false);
            }

            if (Managers.I.UserInfo.PDungeonInfo[i].IsHardClear > 0)
            {
                Points[i].FindChild("2").gameObject.SetActive(true);
            }
            else
            {
                Points[i].FindChild("2").gameObject.SetActive(false);
            }
        }
    }

    public void OnBtnClick()
    {
        // One handler serves several buttons and picks the action by the clicked button's object
        // name.
        if (UIButton.current.gameObject.name.Equals("MakingBtn"))
        {
            CFunc.GetUICM().SelectMIndex = 0;
            CFunc.GetUICM().SetUICommand(UIManager.UICommand.ManufactureList, EUtil.MainUIMode.TopMenu);
        }
        else if (UIButton.current.gameObject.name.Equals("EnterCntBtn"))
        {
            // When the balance is below the price, a yes/no popup offers to open the shop on the
            // Ohoo tab instead of buying.
            if (Managers.I.UserInfo.Ohoo < EtcData.PieceDungeonBattleCountPrice)
            {
                PopupManager.P.ShowPopup(EUtil.PopType.YesNo, EUtil.PopupID.DungeonIn, LangData.Get("Text_48"), LangData.Get("Text_474"), (bool result) =>
                {
                    if (result)
                    {
                        CFunc.GetUICM().SelectShopTab = EUtil.ShopTab.Ohoo;
                        CFunc.GetUICM().SetUICommand(UIManager.UICommand.Shop, EUtil.MainUIMode.TopMenu);
                    }
                });
            }
            else
            {
                // The cap is checked against the info for key 1; at or above the limit only a
                // notice popup is shown.
                UserManager.PieceDungeonInfo Info = Managers.I.UserInfo.GetPieceDungeon(1);
                if (Info.MaxJoinCount >= EtcData.LimitBattleCountPieceDungeon)
                {
                    PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.DungeonIn, LangData.Get("Text_71"), LangData.Get("Text_1233"), (bool result) =>
                    {
                    });
                    return;
                }
                PopupManager.P.ShowPopup(EUtil.MoneyType.Ohoo, EtcData.PieceDungeonBattleCountPrice, EUtil.PopupID.PieceDungeon, LangData.Get("Text_448"), LangData.Get("Text_476"), (bool result) =>
                {
                    if (result)
                    {
                        // The request is sent only after the player confirms the priced popup.
                        Managers.I.Web.SendAddPieceDungeonCount();
                    }
                });
            }
        }
        else if (UIButton.current.gameObject.name.Equals("tipBtn"))
        {
            UITutorialDescPopup.SetActive(true, 7, UIButton.current.gameObject);
        }
    }


    public void OnDungeonBtnClick()
    {
        // Button names are zero-based digits while the stored dungeon index is one-based, so
        // button "0" selects dungeon 1; a non-numeric name makes int.Parse throw.
        int index = int.Parse(UIButton.current.gameObject.name) + 1;
        Debug.Log("OnDungeonBtnClick DungeonIndex =>" + index);
        CFunc.GetUICM().SelectDungeon = index;
        CFunc.GetUICM().SetUICommand(UIManager.UICommand.PieceDungeonBattleReady, EUtil.MainUIMode.TopMenu);
    }
    void Update()
    {

    }

}
