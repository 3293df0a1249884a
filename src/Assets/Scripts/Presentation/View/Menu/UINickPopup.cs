/*
 * Runs a nickname purchase popup: it checks the typed name on every change, enables the decide
 * button only for a valid name, and sends the name and product index in a web purchase request.
 * SetActive(true) creates the instance and stores the product index and the price shown on the
 * button. Start reads these values when it builds the labels.
 */
using UnityEngine;

public class UINickPopup : MonoBehaviour
{
    /// <summary>
    /// Starts at -1, but SetActive overwrites it on open, using 1 by default.
    /// </summary>
    int productIndex = -1;

    UIInput nickInput;
    UIButton decideBtn;
    /// <summary>
    /// Displayed as-is in the decide button's Count label.
    /// </summary>
    float ohoo;

    private static UINickPopup s_inst = null;

    private static UINickPopup Inst
    {
        get
        {
            if (s_inst == null)
            {
                GameObject inst = GameObject.Instantiate(Resources.Load("UI/UINickPopup", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
                inst.name = "UINickPopup";

                CFunc.UIChildAttach(inst);
                inst.gameObject.transform.localPosition = new Vector3(0, 0, 0);
                inst.gameObject.transform.localScale = Vector3.one;


            }

            return s_inst;
        }
    }


    private void OnEnable()
    {
        s_inst = this;
    }

    private void OnDisable()
    {
        s_inst = null;
    }

    public static bool GetActive()
    {
        if (s_inst == null)
        {
            return false;
        }
        else
        {
            return s_inst.gameObject.activeSelf;
        }
    }

    /// <summary>
    /// Start runs after this method returns, so ohoo and productIndex are already set when Start
    /// builds the labels.
    /// </summary>
    public static void SetActive(bool bActive, int productIndex = 1, float ohoo = 0)
    {
        UINickPopup _inst = null;

        if (bActive)
        {
            _inst = Inst;
            _inst.ohoo = ohoo;

            _inst.productIndex = productIndex;
        }
        else
        {
            _inst = s_inst;

            if (_inst)
            {
                if (_inst.gameObject.activeSelf)
                    _inst.gameObject.SetActive(false);

                Destroy(_inst.gameObject);
            }
        }
    }

    public static UINickPopup GetInst()
    {
        return s_inst;
    }

    // Use this for initialization
    void Start()
    {

        transform.FindChild("Title").GetComponent<UILabel>().text = LangData.Get("Text_862");
        transform.FindChild("Title2").GetComponent<UILabel>().text = LangData.Get("Text_996");
        transform.FindChild("Desc").GetComponent<UILabel>().text = LangData.Get("Text_997");

        nickInput = transform.FindChild("Input").GetComponent<UIInput>();
        nickInput.transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_998");

        decideBtn = transform.FindChild("decide").GetComponent<UIButton>();
        decideBtn.transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_999");
        decideBtn.transform.FindChild("Count").GetComponent<UILabel>().color = new Color(34 / 255f, 114 / 255f , 188 / 255f);
        decideBtn.transform.FindChild("Count").GetComponent<UILabel>().text = ohoo.ToString();
        // The button stays disabled until OnChange accepts a name.
        decideBtn.isEnabled = false;

        transform.FindChild("Error").GetComponent<UILabel>().text = string.Empty;
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// The sz argument is ignored; the current input value is checked instead.
    /// </summary>
    public void OnChange(string sz)
    {
        if (CheckNickName(nickInput.value))
        {
            decideBtn.isEnabled = true;
        }
        else
        {
            decideBtn.isEnabled = false;
        }
    }

    /// <summary>
    /// Rules are applied in order, and the first failure sets the error label and returns false. An
    /// empty name returns false with no message, so the popup opens without an error.
    /// </summary>
    bool CheckNickName(string nick)
    {
        UILabel errorMsg = transform.FindChild("Error").GetComponent<UILabel>();

        if (nick == string.Empty)
        {
            errorMsg.text = string.Empty;
            return false;
        }

        // Length is counted in UTF-8 bytes and must be 4 to 24. For example, "abc" is 3 bytes and
        // too short, while three Hangul syllables are 9 bytes and pass.
        byte[] byteArray = System.Text.Encoding.UTF8.GetBytes(nick);
        int count = byteArray.Length;

        if (count < 4)
        {
            errorMsg.text = LangData.Get("Text_1162");
            return false;
        }

        if (count > 24)
        {
            errorMsg.text = LangData.Get("Text_1163");
            return false;
        }

        // Any non-null result from DData.CheckCompare rejects the name, with the same message as
        // the special-character check.
        string check = DData.CheckCompare(nick);

        if (check != null)
        {
            errorMsg.text = LangData.Get("Text_1226");
            return false;
        }

        if (CFunc.IsContainsSpecialText(nick))
        {
            errorMsg.text = LangData.Get("Text_1226");
            return false;
        }

        errorMsg.text = string.Empty;
        return true;
    }

    public void OnBtnClick()
    {
        if (UIButton.current.name.Equals("decide"))
        {
            // Sends the typed name and the stored product index; the popup is not closed here.
            SingletonMono<Managers>.I.Web.SendBuyProductNickName(nickInput.value, productIndex);
        }
        else if (UIButton.current.name.Equals("closebtn"))
            SetActive(false);
    }
}
