/*
 * Runs the guild settings panel, a singleton NGUI screen that loads the player's guild settings,
 * lets them be edited, and sends the edited values to the server. The static SetActive creates or
 * destroys the panel from a prefab. OnEnable and OnDisable keep the static instance pointing at
 * the live component. Start fills the localized labels and copies the current guild settings into
 * private edit fields. Button handlers then change those fields and the preview widgets, and the
 * Save button sends all of them in one web request after a text check.
 */
using UnityEngine;
using System;

public class UIGuildMgr : MonoBehaviour
{
    static UIGuildMgr s_inst;
    public UIGuildMgr() { }
    /// <summary>
    /// Creates the panel from the "UI/UIGuildMgr" prefab when none is live. It never assigns s_inst
    /// itself: Unity runs the new component's OnEnable during Instantiate when the prefab is
    /// active, and that sets s_inst before it is returned.
    /// </summary>
    static UIGuildMgr Inst
    {
        get
        {
            if (s_inst == null)
            {
                GameObject newObj = Instantiate(Resources.Load("UI/UIGuildMgr", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                newObj.name = "UIGuildMgr";
                CFunc.UIChildAttach(newObj);
                newObj.gameObject.transform.localPosition = new Vector3(0, 0, 0);
                newObj.gameObject.transform.localScale = Vector3.one;
            }
            return s_inst;
        }
    }

    /// <summary>
    /// Unlike Inst, this never creates the panel and returns null while no instance is enabled.
    /// </summary>
    public static UIGuildMgr GetInst()
    {
        return s_inst;
    }
    void OnEnable()
    {
        s_inst = this;
    }
    /// <summary>
    /// Clearing the reference on disable means a hidden panel counts as absent, so GetActive
    /// reports false and Inst builds a new one.
    /// </summary>
    void OnDisable()
    {
        s_inst = null;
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
    /// These transforms are looked up in Init, which runs from Start, and every method that edits
    /// widgets depends on them being set.
    /// </summary>
    Transform Top;
    Transform Bottom;
    Transform CreateTop;

    /// <summary>
    /// The underscore fields are edit copies of the guild settings. They change only the preview
    /// until they are sent or written back.
    /// </summary>
    private GuildManager.JoinType _CreateJoinType;
    private int _CreateTrophy = 0;

    private int _markA;  // <- 깃발 A의 인덱스값
    private int _markB;  // <- 깃발 B의 인덱스값
    private int _isCreateJoin; // <- 가입활설화여부
    private string _strIntroduce = string.Empty;
    private int _MaxIntroString = 200;
    void Start()
    {
        Init();
    }
    /// <summary>
    /// The child names must match the prefab's hierarchy, or FindChild returns null and the next
    /// call throws.
    /// </summary>
    void Init()
    {
        Top = this.transform.FindChild("Top");
        CreateTop = Top.FindChild("CreateTop");
        Bottom = this.transform.FindChild("Bottom");
        
        CreateTop.FindChild("title0").GetComponent<UILabel>().text = LangData.Get("Text_371");//문파정보
        CreateTop.FindChild("title1").GetComponent<UILabel>().text = LangData.Get("Text_351");//문파의 이름은 변경이 불가능하며, 초기화 할수없습니다.
        CreateTop.FindChild("title2").GetComponent<UILabel>().text = LangData.Get("Text_352");//깃발A          깃발B                가입방식
        CreateTop.FindChild("title3").GetComponent<UILabel>().text = LangData.Get("Text_372");//가입조건                 문파소개
        CreateTop.FindChild("RandomBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_354");//무작위,


        CreateTop.FindChild("notice1").GetComponent<UILabel>().text = LangData.Get("Text_356");//명예의 수치가 설정 수치 아래인
        CreateTop.FindChild("notice2").GetComponent<UILabel>().text = LangData.Get("Text_345");//경우, 탈퇴
        CreateTop.FindChild("notice3").GetComponent<UILabel>().text = LangData.Get("Text_357")+"[666666]("+LangData.Get("Text_358")+")";
        CreateTop.FindChild("notice4").GetComponent<UILabel>().text = LangData.Get("Text_359");//문파에 대한 간단한 소개글을 입력할 수 있습니다.

        CreateTop.FindChild("NotJoinBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_360");//자동가입비활서화
        CreateTop.FindChild("isJoinBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_361");//자동가입활성화

        // Only the Leader sees the delegate-authority button. MsterReset repeats this check so the
        // button can be refreshed later without rebuilding the labels.
        if (SingletonMono<Managers>.I.Guild.GetGuildMyPosition() == GuildManager.GuildMyPosition.Leader)
        {
            CreateTop.FindChild("entrustBtn").gameObject.SetActive(true);
            CreateTop.FindChild("entrustBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_373");//권한위임
        }
        else
        {
            CreateTop.FindChild("entrustBtn").gameObject.SetActive(false);
        }

        CreateTop.FindChild("newJoinBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_374");//신규가입자
        
        Bottom.FindChild("SaveBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_375");//설정완료
        InitCreateData();
    }
    /// <summary>
    /// Needs Init to have run first, since it uses CreateTop.
    /// </summary>
    public void MsterReset()
    {
        if (SingletonMono<Managers>.I.Guild.GetGuildMyPosition() == GuildManager.GuildMyPosition.Leader)
        {
            CreateTop.FindChild("entrustBtn").gameObject.SetActive(true);
        }
        else
        {
            CreateTop.FindChild("entrustBtn").gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Copies the guild's join type, trophy condition, intro text and both marks into the edit
    /// fields. Each mark goes through its select method, so the previews and the indices stay
    /// matched.
    /// </summary>
    void InitCreateData()
    {
      
        _CreateJoinType = SingletonMono<Managers>.I.Guild.MyGuild.JoinConditionType;
        _CreateTrophy = SingletonMono<Managers>.I.Guild.MyGuild.JoinCondition;
        _strIntroduce = SingletonMono<Managers>.I.Guild.MyGuild.Note;
        CreateTop.FindChild("Value0").GetComponent<UILabel>().text = SingletonMono<Managers>.I.Guild.GetGuildJoinString(_CreateJoinType);
        CreateTop.FindChild("Value1").GetComponent<UILabel>().text = _CreateTrophy.ToString();
        MarkASelect(SingletonMono<Managers>.I.Guild.MyGuild.MarkA);
        MarkBSelect(SingletonMono<Managers>.I.Guild.MyGuild.MarkB);
        // The two auto-join buttons are kept opposite: the one for the current state is disabled,
        // so only the other choice can be clicked. A new instance has _isCreateJoin at 0, so
        // isJoinBtn starts enabled.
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
    /// Builds the resource path from the index, so num 3 loads "Image/Guild/MarkA3". It shows the
    /// texture on both flag A widgets and stores the index for saving. MakePixelPerfect resizes
    /// each widget to the texture's native size.
    /// </summary>
    void MarkASelect(int num)
    {
        string str;
        Texture temp = null;
        str = "Image/Guild/MarkA" + num;
        temp = Resources.Load(str, typeof(Texture)) as Texture;
       

        CreateTop.FindChild("tex0").GetComponent<UITexture>().mainTexture = temp;
        CreateTop.FindChild("tex0").GetComponent<UITexture>().MakePixelPerfect();

        CreateTop.FindChild("rtex0").GetComponent<UITexture>().mainTexture = temp;
        CreateTop.FindChild("rtex0").GetComponent<UITexture>().MakePixelPerfect();
        _markA = num;
    }
    /// <summary>
    /// Same as MarkASelect for flag B, using the "MarkB" path and the tex1/rtex1 widgets.
    /// </summary>
    void MarkBSelect(int num)
    {
        string str;
        Texture temp = null;
        str = "Image/Guild/MarkB" + num;
        temp = Resources.Load(str, typeof(Texture)) as Texture;
               

        CreateTop.FindChild("tex1").GetComponent<UITexture>().mainTexture = temp;
        CreateTop.FindChild("tex1").GetComponent<UITexture>().MakePixelPerfect();

        CreateTop.FindChild("rtex1").GetComponent<UITexture>().mainTexture = temp;
        CreateTop.FindChild("rtex1").GetComponent<UITexture>().MakePixelPerfect();
        _markB = num;
    }
    /// <summary>
    /// Picks both flag indices at random and shows them on the same four widgets the select methods
    /// use. Unity's int Random.Range excludes its upper bound.
    /// </summary>
    void MarkRandom()
    {
        string str;
        Texture temp = null;

        int markA = UnityEngine.Random.Range(0, EtcData.GuildMarkAMax - 1);
        int markB = UnityEngine.Random.Range(0, EtcData.GuildMarkBMax - 1);

        _markA = markA;
        _markB = markB;
        str = "Image/Guild/MarkA" + markA;
        temp = Resources.Load(str, typeof(Texture)) as Texture;
        CreateTop.FindChild("rtex0").GetComponent<UITexture>().mainTexture = temp;
        CreateTop.FindChild("rtex0").GetComponent<UITexture>().MakePixelPerfect();
        str = "Image/Guild/MarkA" + markA;
        temp = Resources.Load(str, typeof(Texture)) as Texture;
        CreateTop.FindChild("tex0").GetComponent<UITexture>().mainTexture = temp;
        CreateTop.FindChild("tex0").GetComponent<UITexture>().MakePixelPerfect();
        str = "Image/Guild/MarkB" + markB;
        temp = Resources.Load(str, typeof(Texture)) as Texture;
        CreateTop.FindChild("rtex1").GetComponent<UITexture>().mainTexture = temp;
        CreateTop.FindChild("rtex1").GetComponent<UITexture>().MakePixelPerfect();
        str = "Image/Guild/MarkB" + markB;
        temp = Resources.Load(str, typeof(Texture)) as Texture;
        CreateTop.FindChild("tex1").GetComponent<UITexture>().mainTexture = temp;
        CreateTop.FindChild("tex1").GetComponent<UITexture>().MakePixelPerfect();
    }

    /// <summary>
    /// Called by the NGUI input's change event. UIInput.current is the input that fired it. The
    /// text is stored as typed and is only checked when Save is clicked.
    /// </summary>
    public void OnCreateIntroduceInputChange()
    {
        _strIntroduce = UIInput.current.value;
    }

    void Update()
    {
    }
    /// <summary>
    /// One handler serves both auto-join buttons. It tells them apart by the name of the button
    /// that fired, so renaming either object in the prefab breaks it.
    /// </summary>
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
    /// Changes the trophy join condition in steps of 100 and wraps past either limit.
    /// </summary>
    public void OnBtnPress(GameObject obj)
    {
        if (obj.name.Equals("tLeftBtn"))
        {
            _CreateTrophy -= 100;
            // Stepping down from MIN gives MIN-100, which is below MIN, so the value jumps to MAX.
            // Stepping up from MAX jumps to MIN in the same way.
            if (_CreateTrophy < EtcData.SearchGuildJoinConditionMIN)
            {
                _CreateTrophy = EtcData.SearchGuildJoinConditionMAX;
            }
            CreateTop.FindChild("Value1").GetComponent<UILabel>().text = _CreateTrophy.ToString();
        }
        else if (obj.name.Equals("tRightBtn"))
        {
            _CreateTrophy += 100;
            if (_CreateTrophy > EtcData.SearchGuildJoinConditionMAX)
            {
                _CreateTrophy = EtcData.SearchGuildJoinConditionMIN;
            }
            CreateTop.FindChild("Value1").GetComponent<UILabel>().text = _CreateTrophy.ToString();
        }

    }
    
    /// <summary>
    /// One handler serves all the arrow buttons and dispatches on the name of the firing button.
    /// </summary>
    public void OnCreateBtnClick()
    {
        if (UIButton.current.gameObject.name.Equals("mLeftBtn0"))
        {
            _markA--;            
            // Flag indices wrap within 0 to Max-1. With a max of 5, pressing left at 0 gives 4,
            // and pressing right at 4 gives 0.
            if (_markA < 0)
            {
                _markA = EtcData.GuildMarkAMax - 1;
            }
            MarkASelect(_markA);
        }
        else if (UIButton.current.gameObject.name.Equals("mRightBtn0"))
        {
            _markA++;
            if (_markA > (EtcData.GuildMarkAMax - 1))
            {
                _markA = 0;
            }
            MarkASelect(_markA);
        }
        else if (UIButton.current.gameObject.name.Equals("mLeftBtn1"))
        {
            _markB--;            
            if (_markB < 0)
            {
                _markB = EtcData.GuildMarkBMax - 1;
            }
            MarkBSelect(_markB);
        }
        else if (UIButton.current.gameObject.name.Equals("mRightBtn1"))
        {
            _markB++;
            if (_markB > (EtcData.GuildMarkBMax - 1))
            {
                _markB = 0;
            }
            MarkBSelect(_markB);
        }
        else if (UIButton.current.gameObject.name.Equals("joinLeftBtn"))
        {
            _CreateJoinType--;
            // The join type is treated as an enum in the range 0 to 2. Going below 0 sets it to
            // Accept, and going above 2 sets it to Secret. The label text is rebuilt from the new
            // value.
            if ((int)_CreateJoinType < 0)
            {
                _CreateJoinType = GuildManager.JoinType.Accept;
            }
            CreateTop.FindChild("Value0").GetComponent<UILabel>().text = SingletonMono<Managers>.I.Guild.GetGuildJoinString(_CreateJoinType);
        }
        else if (UIButton.current.gameObject.name.Equals("joinRightBtn"))
        {
            _CreateJoinType++;
            if ((int)_CreateJoinType > 2)
            {
                _CreateJoinType = GuildManager.JoinType.Secret;
            }
            CreateTop.FindChild("Value0").GetComponent<UILabel>().text = SingletonMono<Managers>.I.Guild.GetGuildJoinString(_CreateJoinType);
        }
    }
    /// <summary>
    /// Public and not called within this class. It copies the edit fields into the cached guild
    /// data, then shows a confirmation popup whose callback does nothing.
    /// </summary>
    public void SaveResult()
    {
        SingletonMono<Managers>.I.Guild.MyGuild.MarkA = _markA;
        SingletonMono<Managers>.I.Guild.MyGuild.MarkB = _markB;
        SingletonMono<Managers>.I.Guild.MyGuild.Note = _strIntroduce;
        SingletonMono<Managers>.I.Guild.MyGuild.JoinConditionType = _CreateJoinType;
        SingletonMono<Managers>.I.Guild.MyGuild.JoinCondition = _CreateTrophy;
        PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildMgr, LangData.Get("Text_376"), LangData.Get("Text_377"), (bool result) =>
        {
            
        });
    }
    public void OnBtnClick()
    {
        if (UIButton.current.gameObject.name.Equals("RandomBtn"))
        {
            MarkRandom();
        }
        else if (UIButton.current.gameObject.name.Equals("SaveBtn"))
        {
            // If the intro contains text rejected by CFunc.IsContainsSpecialText, only a popup is
            // shown and nothing is sent.
            if (CFunc.IsContainsSpecialText(_strIntroduce))
            {
                PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get("Text_38"), LangData.Get("Text_1226"), (bool result) =>
                {

                });
            }
            else
            {
                // Sends the marks, join type, trophy condition and intro in one request. The local
                // guild data is not changed here.
                SingletonMono<Managers>.I.Web.SendChangeguildinfo(_markA, _markB, _CreateJoinType, _CreateTrophy, _strIntroduce);
            }                      
        } // 권한 부여 -> 부문파장에게 넘겨줄 경우
        else if (UIButton.current.gameObject.name.Equals("entrustBtn"))
        {
            // Only the Leader hands over authority here. A JointLeader returns early, and any
            // other position falls through with no effect.
            if (SingletonMono<Managers>.I.Guild.GetGuildMyPosition() == GuildManager.GuildMyPosition.Leader)
            {
                SingletonMono<Managers>.I.Guild.SetMasterAccrpt();
            }
            else if(SingletonMono<Managers>.I.Guild.GetGuildMyPosition() == GuildManager.GuildMyPosition.JointLeader)
            {
                return;
            }
        } // 신규가입자 목록 보기
        else if (UIButton.current.gameObject.name.Equals("newJoinBtn"))
        {
            SingletonMono<Managers>.I.Web.SendWaitjoinlist();
        }
    }
    /// <summary>
    /// Showing goes through Inst, which builds the panel if none is enabled. Hiding deactivates the
    /// live instance first, so its OnDisable clears s_inst before the object is destroyed.
    /// </summary>
    public static void SetActive(bool bActive)
    {
        UIGuildMgr inst = null;
        if (bActive)
        {
            inst = Inst;
        }
        else
        {           
            inst = s_inst;
            if (inst)
            {
                if (inst.gameObject.activeSelf)
                {
                    inst.gameObject.SetActive(false);
                }
                GameObject.Destroy(inst.gameObject);
            }
        }
    }    
}
