/*
 * Runs a first-time setup screen with three tabs: pick a nation, pick a starting master, then
 * enter a nickname. One instance is reached through the static s_inst, which OnEnable sets and
 * OnDisable clears. Start looks up the child widgets, fills in localized text and shows the Nation
 * tab. OnBtnClick routes every button press by the button's object name. The Next button steps
 * forward through the tabs, and on the last tab it sends the nickname, nation index and master
 * index to the server. Back and OnEscapekey step backward through the same tabs.
 */
using UnityEngine;
using System.Collections.Generic;
public class UIStartSetting : MonoBehaviour
{
    public GameObject Nation;
    public GameObject Master;
    public GameObject NickName;
    public UISprite NationTab;
    public UISprite MasterTab;
    public UISprite NickNameTab;

    public UILabel TipText;

    private Transform Tip;
    private UIButton backBtn;
    private UIButton nextBtn;

    private UIButton[] nationBtn;
    private UIButton[] masterBtn;
    private UIInput nickInput;
 
    /// <summary>
    /// Holds the live instance only while it is enabled, so GetActive, GetInst and ResetFirst see
    /// null once the screen is disabled or destroyed.
    /// </summary>
    static UIStartSetting s_inst;

    /// <summary>
    /// Both selections stay -1 until the player clicks a button; ChangeMainTab checks for -1 to
    /// clear the description and keep Next disabled.
    /// </summary>
    int nSelectNation = -1;
    int nSelectMasterIndex = -1;
    string _strNick = string.Empty;
    
    public enum MainTab
    {
        Nation,
        Master,
        NickName
    }
    MainTab _mainTab = MainTab.Nation;

    /// <summary>
    /// Lazily creates the screen from the "UI/UIStartSetting" prefab. Nothing here assigns s_inst
    /// directly: it is filled by OnEnable on the spawned component, which Unity runs during
    /// Instantiate for an active prefab.
    /// </summary>
    static UIStartSetting Inst
    {
        get
        {
            if (s_inst == null)
            {
                GameObject pCac = (GameObject)Instantiate(Resources.Load("UI/UIStartSetting", typeof(GameObject)), Vector3.zero, Quaternion.identity);
                pCac.name = "UIStartSetting";
                CFunc.UIChildAttach(pCac);
                pCac.gameObject.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                pCac.gameObject.transform.localScale = Vector3.one;
            }
            return s_inst;
        }
    }
    public static bool GetActive()
    {
        if (s_inst == null)
        {
            return false;
        }
        return s_inst.gameObject.activeSelf;
    }
    /// <summary>
    /// Passing true creates the screen if needed. Passing false deactivates it first, so OnDisable
    /// clears s_inst at once, because Destroy only removes the object at the end of the frame.
    /// </summary>
    public static void SetActive(bool bActive)
    {
        UIStartSetting pInst = null;
        if (bActive == true)
        {
            pInst = Inst;
        }
        else
        {
            pInst = s_inst;
            if (pInst)
            {
                if (pInst.gameObject.activeSelf == true)
                {
                    pInst.gameObject.SetActive(false);
                }
                GameObject.Destroy(pInst.gameObject);
            }
        }
    }
    public static UIStartSetting GetInst()
    {
        return s_inst;
    }
    void OnEnable()
    {
        s_inst = this;
    }
    void OnDisable()
    {
        s_inst = null;
    }
    // Use this for initialization
    void Start()
    {
        // InitSetting must run before InitString and ChangeMainTab, because both of them read the
        // button arrays and Tip that InitSetting fills.
        CFunc.GetOption().SaveBattleDeckTeam(0, 0);
        CFunc.eUIMode = EUtil.UIMode.NickName;
        InitSetting();
        InitString();
        ChangeMainTab(_mainTab);
    }
    private void InitSetting()
    {
        backBtn = transform.FindChild("Bottom").FindChild("BackBtn").GetComponent<UIButton>();
        nextBtn = transform.FindChild("Bottom").FindChild("NextBtn").GetComponent<UIButton>();
        Tip = transform.FindChild("Bottom").FindChild("Tip");
        // The array positions match the nation indices used by SelectNation, ChangeMainTab and the
        // send call: "Nation1" is index 0, up to "Nation4" at index 3.
        nationBtn = new UIButton[4];
        nationBtn[0] = Nation.transform.FindChild("Nation1").GetComponent<UIButton>();
        nationBtn[1] = Nation.transform.FindChild("Nation2").GetComponent<UIButton>();
        nationBtn[2] = Nation.transform.FindChild("Nation3").GetComponent<UIButton>();
        nationBtn[3] = Nation.transform.FindChild("Nation4").GetComponent<UIButton>();

        masterBtn = new UIButton[4];
        // The master button position, from 0 to 3, is stored as nSelectMasterIndex. Later it is
        // mapped through the Basic master index list to the real master index.
        masterBtn[0] = Master.transform.FindChild("Master0").GetComponent<UIButton>();
        masterBtn[1] = Master.transform.FindChild("Master1").GetComponent<UIButton>();
        masterBtn[2] = Master.transform.FindChild("Master2").GetComponent<UIButton>();
        masterBtn[3] = Master.transform.FindChild("Master3").GetComponent<UIButton>();

        nickInput = NickName.transform.FindChild("Input").GetComponent<UIInput>();
    }
    private void InitString()
    {
        NationTab.transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1156");
        MasterTab.transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1028");
        NickNameTab.transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1158");

        nationBtn[0].transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Nation_Name_001");
        nationBtn[0].transform.FindChild("Dissable").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1159");

        nationBtn[1].transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Nation_Name_002");
        nationBtn[1].transform.FindChild("Dissable").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1159");

        nationBtn[2].transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Nation_Name_003");
        nationBtn[2].transform.FindChild("Dissable").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1159");

        nationBtn[3].transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Nation_Name_004");
        nationBtn[3].transform.FindChild("Dissable").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1159");

        Nation.transform.FindChild("Desc").FindChild("Title").GetComponent<UILabel>().text = LangData.Get("Text_1168");
        Master.transform.FindChild("Desc").FindChild("Title").GetComponent<UILabel>().text = LangData.Get("Text_1169");
        NickName.transform.FindChild("Title").GetComponent<UILabel>().text = LangData.Get("Text_1160");
        NickName.transform.FindChild("Desc").GetComponent<UILabel>().text = LangData.Get("Text_1161");
    }
	// Update is called once per frame
	void Update () {
	
	}
    public void OnSubmit(string sz)
    { 
    }
    public void OnChange(string sz)
    { 
        // Reads nickInput.value rather than the sz argument, and re-checks the whole nickname on
        // each change to set Next.
        if(CheckNickName(nickInput.value))
        {
            nextBtn.isEnabled = true;
        }
        else
        {
            nextBtn.isEnabled = false;
        }
    }
    /// <summary>
    /// Checks the nickname and writes the matching error into the "Error" label as a side effect.
    /// An empty name clears the error and fails without a message. The length is counted in UTF-8
    /// bytes and must be 4 to 24. For example, "abc" is 3 bytes and fails, while two Hangul
    /// characters are 6 bytes and pass. After that, a non-null result from DData.CheckCompare or
    /// any special text fails with the same message.
    /// </summary>
    bool CheckNickName(string nick)
    {
        UILabel pLabel = NickName.transform.FindChild("Error").GetComponent<UILabel>();
        if (nick == string.Empty)
        {
            pLabel.text = string.Empty;
            return false;
        }
        byte[] temp = System.Text.Encoding.UTF8.GetBytes(nick);
        int len = temp.Length;
        if (len < 4)
        {
            pLabel.text = LangData.Get("Text_1162");
            return false;
        }
        if (len > 24)
        {
            pLabel.text = LangData.Get("Text_1163");
            return false;
        }
        string szResult = DData.CheckCompare(nick);
        if (szResult != null)
        {
            pLabel.text = LangData.Get("Text_1226");
            return false;
        }
        if (CFunc.IsContainsSpecialText(nick) == true)
        {
            pLabel.text = LangData.Get("Text_1226");
            return false;
        }

        pLabel.text = string.Empty;
        return true;
    }
    /// <summary>
    /// Turns Next back on without re-checking the nickname. In the code shown, this is the only
    /// path that does so after OnBtnClick disables it for a send.
    /// </summary>
    public static void ResetFirst()
    {
        if (s_inst == null) return;

        s_inst.nextBtn.isEnabled = true;
    }
    public void OnBtnClick()
    {
        if( UIButton.current.name.Equals("NextBtn") )
        {
            if (_mainTab == MainTab.NickName)
            {
                if (CheckNickName(nickInput.value))
                {
                    // Disabling Next before the web call stops repeated clicks from sending the
                    // setup more than once.
                    nextBtn.isEnabled = false;
                    List<int> list = MasterData.I.GetMasterTypeIndexs(MasterData.MasterType.Basic);
                    if (list.Count <= nSelectMasterIndex)
                    {
                        Debug.LogError("Basic Master Count Check!!!");
                    }
                    // Converts the clicked button position into a master index. For example,
                    // button 1 sends list[1], the second Basic master index.
                    int index = list[nSelectMasterIndex];
                    SingletonMono<Managers>.I.Web.SendStartSetting(nickInput.value, nSelectNation, index);
                }
            }
            else if (_mainTab == MainTab.Master)
            {
                ChangeMainTab(MainTab.NickName);
            }
            else if (_mainTab == MainTab.Nation)
            {
                ChangeMainTab(MainTab.Master);
            }
        }
        else if (UIButton.current.name.Equals("BackBtn"))
        {            
            OnEscapekey();
        }
        else if (UIButton.current.name.Equals("Nation1"))
        {
            SelectNation(0);
        }
        else if (UIButton.current.name.Equals("Nation2"))
        {
            SelectNation(1);
        }
        else if (UIButton.current.name.Equals("Nation3"))
        {
            SelectNation(2);
        }
        else if (UIButton.current.name.Equals("Nation4"))
        {
            SelectNation(3);
        }
        else if (UIButton.current.name.Equals("Master0"))
        {
            SelectMaster(0);
        }
        else if (UIButton.current.name.Equals("Master1"))
        {
            SelectMaster(1);
        }
        else if (UIButton.current.name.Equals("Master2"))
        {
            SelectMaster(2);
        }
        else if (UIButton.current.name.Equals("Master3"))
        {
            SelectMaster(3);
        }
    }
    /// <summary>
    /// Marks the chosen nation by disabling its button and showing its "Hand" marker, while leaving
    /// the other buttons clickable. The two blocked nations, BliendNation1 and BliendNation2, are
    /// skipped so they keep their greyed state from ChangeMainTab.
    /// </summary>
    private void SelectNation(int index)
    {
        nSelectNation = index;
        for (int i = 0; i < 4; ++i)
        {
            if (i != CFunc.BliendNation1 && i != CFunc.BliendNation2)
            {
                nationBtn[i].isEnabled = !(i == index);
                nationBtn[i].transform.FindChild("Hand").gameObject.SetActive(i == index);
            }
        }

        // Builds the description key from the index. For example, index 2 gives "Nation_Desc_003".
        // The two-zero prefix only produces three digits for indices 0 to 8.
        string desc = string.Format("Nation_Desc_00{0}", index + 1);
        Nation.transform.FindChild("Desc").FindChild("Desc").GetComponent<UILabel>().text = LangData.Get(desc);
        nextBtn.isEnabled = true;
    }
    /// <summary>
    /// Uses the same rule as SelectNation: the selected button is disabled and shows "Hand". It
    /// also fills in the master's name and description from MasterData, reading info.Value without
    /// a null check.
    /// </summary>
    void SelectMaster(int index)
    {
        nSelectMasterIndex = index;
        for (int i = 0; i < 4; ++i)
        {
            masterBtn[i].isEnabled = !(i == index);
            masterBtn[i].transform.FindChild("Hand").gameObject.SetActive(i == index);
        }

        List<int> list = MasterData.I.GetMasterTypeIndexs(MasterData.MasterType.Basic);
        if (list.Count <= nSelectMasterIndex)
        {
            Debug.LogError("Basic Master Count Check!!!");
        }
        int masterindex = list[nSelectMasterIndex];
        MasterData.MasterInfo? info = MasterData.I.GetMasterInfo(masterindex);

        Master.transform.FindChild("Desc").FindChild("Name").GetComponent<UILabel>().text = LangData.Get(info.Value.Name);
        Master.transform.FindChild("Desc").FindChild("Desc").GetComponent<UILabel>().text = LangData.Get(info.Value.Desc);
        nextBtn.isEnabled = true;
    }
    /// <summary>
    /// Switches the visible panel and sets up Next, Back, Tip and the header for that tab. Every
    /// tab change goes through here, including returning to an earlier tab.
    /// </summary>
    void ChangeMainTab(MainTab tab)
    {
        _mainTab = tab;
        switch(tab)
        {
            case MainTab.Nation: 
                Tip.gameObject.SetActive(true);
                for (int i = 0; i < 4; ++i)
                {
                    // Blocked nations are disabled with the "_g" sprite and the "Dissable"
                    // overlay. For the other nations, the disabled "_t" sprite shows as the
                    // selected look, because only the chosen button is disabled. For example, with
                    // nSelectNation 2, button 2 shows normalSprite plus "_t".
                    if (i == CFunc.BliendNation1 || i == CFunc.BliendNation2)
                    {
                        nationBtn[i].isEnabled = false;
                        nationBtn[i].disabledSprite = nationBtn[i].normalSprite + "_g";
                        nationBtn[i].transform.FindChild("Dissable").gameObject.SetActive(true);
                    }
                    else
                    {
                        nationBtn[i].isEnabled = !(i == nSelectNation);
                        nationBtn[i].disabledSprite = nationBtn[i].normalSprite + "_t";
                        nationBtn[i].transform.FindChild("Dissable").gameObject.SetActive(false);
                    }
                }
                if (nSelectNation == -1)
                {
                    Nation.transform.FindChild("Desc").FindChild("Desc").GetComponent<UILabel>().text = string.Empty;
                    nextBtn.isEnabled = false;
                }
                else
                {
                    nextBtn.isEnabled = true;
                }
                nextBtn.normalSprite = "game_start_button00";
                nextBtn.transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1165");
                transform.FindChild("Top").FindChild("DetailTop").FindChild("topname").GetComponent<UILabel>().text = LangData.Get("Text_1156");
                TipText.text = LangData.Get("Text_1166");
                // Back is hidden on the first tab, since there is no earlier step.
                backBtn.gameObject.SetActive(false);
                break;

            case MainTab.Master: 
                Tip.gameObject.SetActive(true);
                for (int i = 0; i < 4; ++i)
                {
                    masterBtn[i].isEnabled = !(i == nSelectMasterIndex);
                    masterBtn[i].transform.FindChild("Hand").gameObject.SetActive(i == nSelectMasterIndex);
                }
                if (nSelectMasterIndex == -1)
                {
                    Master.transform.FindChild("Desc").FindChild("Name").GetComponent<UILabel>().text = string.Empty;
                    Master.transform.FindChild("Desc").FindChild("Desc").GetComponent<UILabel>().text = string.Empty;
                    nextBtn.isEnabled = false;
                }
                else
                {
                    nextBtn.isEnabled = true;
                }
                nextBtn.normalSprite = "game_start_button00";
                nextBtn.transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1165");
                transform.FindChild("Top").FindChild("DetailTop").FindChild("topname").GetComponent<UILabel>().text = LangData.Get("Text_1028");
                TipText.text = LangData.Get("Text_1164");
                backBtn.gameObject.SetActive(true);
                break;

            case MainTab.NickName: 
                Tip.gameObject.SetActive(false);
                // Entering the NickName tab always clears the input and the error. Going back and
                // forward again therefore drops a nickname that was already typed, and Next stays
                // off until OnChange validates new text.
                nickInput.value = string.Empty;
                NickName.transform.FindChild("Error").GetComponent<UILabel>().text = string.Empty;
                nextBtn.normalSprite = "game_start_button01";
                nextBtn.transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_606");
                nextBtn.isEnabled = false;
                transform.FindChild("Top").FindChild("DetailTop").FindChild("topname").GetComponent<UILabel>().text = LangData.Get("Text_1158");
                backBtn.gameObject.SetActive(true);

                break;
        }

        NationTab.spriteName = tab == MainTab.Nation ? "game_start_Tap02" : "game_start_Tap00";
        MasterTab.spriteName = tab == MainTab.Master ? "game_start_Tap02" : "game_start_Tap00";
        // When not selected, the NickName tab uses "game_start_Tap01" rather than the "Tap00" used
        // by the other two tabs.
        NickNameTab.spriteName = tab == MainTab.NickName ? "game_start_Tap02" : "game_start_Tap01";

        Nation.SetActive(tab == MainTab.Nation);
        Master.SetActive(tab == MainTab.Master);
        NickName.SetActive(tab == MainTab.NickName);
    }

    /// <summary>
    /// Steps back one tab and returns false when it moves. It returns true only on the Nation tab,
    /// where there is no earlier tab to return to.
    /// </summary>
    public bool OnEscapekey()
    {
        if (_mainTab == MainTab.NickName)
        {
            ChangeMainTab(MainTab.Master);
            return false;
        }
        else if (_mainTab == MainTab.Master)
        {
            ChangeMainTab(MainTab.Nation);
            return false;
        }
        return true;
    }
}
