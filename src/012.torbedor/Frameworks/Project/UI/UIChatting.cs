/*
 * Shows a collapsible guild chat panel with two tabs, one for typed chat and one for guild battle
 * events, as a single on-demand instance reached through static methods. The static Inst property
 * loads the prefab when no instance is registered, and OnEnable/OnDisable keep s_inst pointing at
 * the live component, so the static AddText and CloseChatting work only while the panel exists.
 * Update polls the guild battle-state list and pushes new entries into the event tab, while
 * OnSubmitChat shows the typed line locally and sends it to the server. Open grows or shrinks the
 * panel by shifting widgets by fixed offsets, and ChangeChatType swaps which list and input field
 * are visible.
 */
using UnityEngine;

public class UIChatting : MonoBehaviour 
{
    public UITextList chatTextList;
    public UITextList eventTextList;

    public UIButton chatBtn;
    public UIButton eventBtn;

    public enum ChatType
    {
        Chatting,
        Event
    }

    public GameObject OpenBtn;
    public GameObject Input;

    private UISprite chatBg;
    private UIInput chatInput;

    /// <summary>
    /// Selected tab; Open reads it to decide whether the chat input field shows when the panel
    /// expands.
    /// </summary>
    private ChatType currentType = ChatType.Chatting;
	
    /// <summary>
    /// Whether the panel is expanded; Open compares against it so each change of state applies its
    /// relative offsets only once.
    /// </summary>
    private bool isOpened = false;

    /// <summary>
    /// Number of guild battle-state entries already copied into the event tab, so Update appends
    /// only newer ones.
    /// </summary>
    private int EventCnt = 0;

    static UIChatting s_inst = null;
    /// <summary>
    /// Returns the registered instance, first instantiating the prefab under the UI root when none
    /// exists; s_inst is filled in by the new object's OnEnable, not by this getter.
    /// </summary>
    static UIChatting Inst
    {
        get
        {
            if (s_inst == null)
            {
                GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("UI/UIChatting", typeof(GameObject)), Vector3.zero, Quaternion.identity);
                go.name = "UIChatting";
                CFunc.UIChildAttach(go);
                go.gameObject.transform.localPosition = new Vector3(0, 0, 0);
                go.gameObject.transform.localScale = Vector3.one;
            }
            return s_inst;
        }
    }

    /// <summary>
    /// Passing true only makes sure an instance exists; passing false deactivates it first, which
    /// clears s_inst through OnDisable, and then destroys the object.
    /// </summary>
    public static void SetActive(bool bActive)
    {
        UIChatting inst = null;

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

    public static bool GetActive()
    {
        if (s_inst == null)
        { return false; }
        else
        { return s_inst.gameObject.activeSelf; }
    }

    public static UIChatting GetInst()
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


	/// <summary>
	/// Caches the background sprite and input field, localizes the tab labels, hides the input and
	/// selects the chat tab. Because isOpened starts false, the final Open(false) returns at once
	/// and the loaded layout is kept as the collapsed state.
	/// </summary>
	void Start () 
    {
        chatBg = transform.FindChild("Chat").FindChild("ChatBg").GetComponent<UISprite>();
        chatInput = Input.transform.FindChild("Input").GetComponent<UIInput>();
     
        InitString();

        Input.SetActive(false);

        ChangeChatType(ChatType.Chatting);


        Open(false);
	}

    void Update()
    {
        // Example: with EventCnt 3 and five battle-state entries, entries 3 and 4 are appended to
        // the event tab and EventCnt becomes 5.
        if (EventCnt < Managers.I.Guild.BattleState.Count)
        {
            for (int i = EventCnt; i < Managers.I.Guild.BattleState.Count; i++)
            {
                AddText(ChatType.Event, Managers.I.Guild.BattleState[i].ToString());
                EventCnt = Managers.I.Guild.BattleState.Count;
            }
        }
    }

    void InitString()
    {
        chatBtn.transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_177");
        eventBtn.transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_178");
    }

    void Open( bool isOpen )
    {
        // The moves below are relative to current positions, so applying the same state twice
        // would shift widgets twice; this guard prevents that.
        if (isOpened == isOpen)
        { return; }

        isOpened = isOpen;

        // Expanding moves the tab buttons up by closeHeight - 2 = 500 and the lists up by 50, and
        // gives the background height 502 at y 302 with list labels of 492; collapsing reverses
        // the same amounts and returns to height 50 at y 28.
        int openHeight = 50;
        int closeHeight = 502;
        float changeY = 50;

        if (isOpen)
        {
            Vector3 v = chatBg.transform.localPosition;
            chatBg.transform.localPosition = new Vector3(v.x, 302, v.z);

            chatBg.height = closeHeight;

            v = chatTextList.transform.localPosition;
            chatTextList.transform.localPosition = new Vector3(v.x, v.y + changeY, v.z);

            v = eventTextList.transform.localPosition;
            eventTextList.transform.localPosition = new Vector3(v.x, v.y + changeY, v.z);

            chatTextList.transform.FindChild("Label").GetComponent<UILabel>().height = closeHeight - 10;
            eventTextList.transform.FindChild("Label").GetComponent<UILabel>().height = closeHeight - 10;

            v = chatBtn.transform.localPosition;
            chatBtn.transform.localPosition = new Vector3(v.x, v.y + closeHeight - 2, v.z);

            v = eventBtn.transform.localPosition;
            eventBtn.transform.localPosition = new Vector3(v.x, v.y + closeHeight - 2, v.z);

            Input.SetActive(true);
            // The Input container is shown for both tabs, but the text field itself only on the
            // chat tab.
            if (currentType == ChatType.Chatting)
            {
                chatInput.gameObject.SetActive(true);
            }
            else
            {
                chatInput.gameObject.SetActive(false);
            }

            // List colliders are enabled only while expanded, so the lists take touches only then.
            chatTextList.GetComponent<BoxCollider>().enabled = true;
            eventTextList.GetComponent<BoxCollider>().enabled = true;
        }
        else
        {
            Vector3 v = chatBg.transform.localPosition;
            chatBg.transform.localPosition = new Vector3(v.x, 28, v.z);

            chatBg.height = openHeight;

            v = chatTextList.transform.localPosition;
            chatTextList.transform.localPosition = new Vector3(v.x, v.y - changeY, v.z);
            
            v = eventTextList.transform.localPosition;
            eventTextList.transform.localPosition = new Vector3(v.x, v.y - changeY, v.z);

            chatTextList.transform.FindChild("Label").GetComponent<UILabel>().height = openHeight;
            eventTextList.transform.FindChild("Label").GetComponent<UILabel>().height = openHeight;

            v = chatBtn.transform.localPosition;
            chatBtn.transform.localPosition = new Vector3(v.x, v.y - closeHeight + 2, v.z);

            v = eventBtn.transform.localPosition;
            eventBtn.transform.localPosition = new Vector3(v.x, v.y - closeHeight + 2, v.z);

            Input.SetActive(false);

            chatTextList.GetComponent<BoxCollider>().enabled = false;
            eventTextList.GetComponent<BoxCollider>().enabled = false;

            // Sets both lists to the same scroll position AddText uses after adding a line.
            chatTextList.scrollValue = 1;
            eventTextList.scrollValue = 1;
        }
    }

    void ChangeChatType( ChatType type )
    {
        currentType = type;

        if (currentType == ChatType.Chatting)
        {
            chatTextList.gameObject.SetActive(true);
            eventTextList.gameObject.SetActive(false);

            // While collapsed the whole Input container is hidden, so the field is left alone here
            // and Open sets it when expanding.
            if (isOpened)
                chatInput.gameObject.SetActive(true);
        }
        else if (currentType == ChatType.Event)
        {
            chatTextList.gameObject.SetActive(false);
            eventTextList.gameObject.SetActive(true);

            if (isOpened)
                chatInput.gameObject.SetActive(false);
        }

        // The selected tab's button is disabled and the other enabled, so clicking the current tab
        // does nothing.
        chatBtn.isEnabled = (type != ChatType.Chatting);
        eventBtn.isEnabled = (type != ChatType.Event);
    }

    #region OnClick Event
    /// <summary>
    /// Shared click handler for the panel buttons; it picks the action by the clicked GameObject's
    /// name, so renaming any of these objects in the prefab disconnects its button.
    /// </summary>
    public void OnBtnClick()
    {
        if (UIButton.current.gameObject.name.Equals("OpenBtn"))
        {
            Open(true);
        }
        else if (UIButton.current.gameObject.name.Equals("CloseBtn"))
        {
            Open(false);
        }
        else if (UIButton.current.gameObject.name.Equals("ChatBtn"))
        {
            ChangeChatType(ChatType.Chatting);
        }
        else if (UIButton.current.gameObject.name.Equals("EventBtn"))
        {
            ChangeChatType(ChatType.Event);
        }
    }
    #endregion

    public void OnSubmitChat()
    {
        string str = chatInput.value;
        // Empty input is ignored; otherwise the line is shown locally at once, the field is
        // cleared, and the text is sent to the server as guild chat.
        if (str != string.Empty)
        {
            chatTextList.Add(str);
            chatInput.value = string.Empty;
            chatTextList.scrollValue = 1;

            Managers.I.Web.SendGuildchatting(str);
        }
    }

    /// <summary>
    /// Appends a message from elsewhere without changing the scroll position, unlike AddText and
    /// OnSubmitChat.
    /// </summary>
    public void OnOtherChat(string szMsg)
    {
        if (szMsg != string.Empty)
        {
            chatTextList.Add(szMsg);
        }
    }

    /// <summary>
    /// Uses s_inst directly, so it needs a live panel; with no instance s_inst is null and the call
    /// throws.
    /// </summary>
    public static void AddText(ChatType type, string text)
    {
        if (type == ChatType.Chatting)
        {
            s_inst.chatTextList.Add(text);
            s_inst.chatTextList.scrollValue = 1;
        }
        else if (type == ChatType.Event)
        {
            s_inst.eventTextList.Add(text);
            s_inst.eventTextList.scrollValue = 1;
        }
    }

    /// <summary>
    /// Same precondition as AddText; collapses the panel only when it is expanded.
    /// </summary>
    public static void CloseChatting()
    {
        if (s_inst.isOpened)
        {
            s_inst.Open(false);
        }
    }
}
