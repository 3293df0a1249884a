/*
 * Channel change popup: the language buttons in nBtns are named after languages and set szLang,
 * while texInput sets szMsg, the channel number. Start preselects the user's language and keeps
 * YesBtn disabled, and OnAddChannel enables it only for a number from 1 to under 1000. YesBtn
 * stores the channel in UserInfo, sends the language and channel, and closes the popup. The two
 * GetLang overloads map between button names and EUtil.Language.
 */
using System;
using EUtil;
using UnityEngine;

public class UIChatChannel : MonoBehaviour
{
	private static UIChatChannel s_inst;

	/// <summary>
	/// Name of the selected language button, matched against nBtns by SetBackBg.
	/// </summary>
	private string szLang = string.Empty;

	/// <summary>
	/// Raw text of the channel field, replaced on every OnAddChannel call.
	/// </summary>
	private string szMsg = string.Empty;

	private EUtil.Language eLanguage = EUtil.Language.Korean;

	public UIInput texInput;

	public UIButton[] nBtns;

	private static UIChatChannel Inst
	{
		get
		{
			if (s_inst == null)
			{
				GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("UI/UIChatChannel", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				gameObject.name = "UIChatChannel";
				CFunc.UIChildAttach(gameObject);
				gameObject.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
				gameObject.gameObject.transform.localScale = Vector3.one;
			}
			return UIChatChannel.s_inst;
		}
	}

	public static void SetActive(bool bActive)
	{
		if (bActive)
		{
			UIChatChannel uIChatChannel = UIChatChannel.Inst;
		}
		else
		{
			UIChatChannel uIChatChannel = UIChatChannel.s_inst;
			if (uIChatChannel)
			{
				if (uIChatChannel.gameObject.activeSelf)
				{
					uIChatChannel.gameObject.SetActive(false);
				}
				UnityEngine.Object.Destroy(uIChatChannel.gameObject);
			}
		}
	}

	public static bool GetActive()
	{
		return !(UIChatChannel.s_inst == null) && UIChatChannel.s_inst.gameObject.activeSelf;
	}

	public static UIChatChannel GetInst()
	{
		return UIChatChannel.s_inst;
	}

	private void OnEnable()
	{
		UIChatChannel.s_inst = this;
	}

	private void OnDisable()
	{
		UIChatChannel.s_inst = null;
	}

	private void Start()
	{
		base.transform.FindChild("Title").GetComponent<UILabel>().text = LangData.Get("Text_966");
		base.transform.FindChild("CloseBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_918");
		base.transform.FindChild("YesBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_48");
		this.texInput.defaultText = LangData.Get("Text_971");
		// Stays disabled until OnAddChannel accepts a number.
		base.transform.FindChild("YesBtn").GetComponent<UIButton>().isEnabled = false;
		// The user's language is turned into its button name, so that button starts out selected.
		this.szLang = this.GetLang((EUtil.Language)SingletonMono<Managers>.I.UserInfo.Lang);
		this.SetBackBg(this.szLang);
	}

	private void Update()
	{
	}

	public void OnBtnClick()
	{
		if (UIButton.current.gameObject.name.Equals("CloseBtn"))
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
		else if (UIButton.current.gameObject.name.Equals("YesBtn"))
		{
			// The channel is stored first, so the request reads it back from UserInfo.
			int channel = int.Parse(this.szMsg);
			SingletonMono<Managers>.I.UserInfo.ChannelNumber = channel;
			SingletonMono<Managers>.I.Web.SendChangeChannel(this.GetLang(this.szLang), SingletonMono<Managers>.I.UserInfo.ChannelNumber);
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}

	public void OnBtnClick2()
	{
		this.szLang = UIButton.current.gameObject.name;
		this.SetBackBg(this.szLang);
	}

	/// <summary>
	/// Marks the selection by disabling the button named szName and enabling the others; if no name
	/// matches, all stay enabled.
	/// </summary>
	private void SetBackBg(string szName)
	{
		for (int i = 0; i < this.nBtns.Length; i++)
		{
			if (this.nBtns[i].gameObject.name.Equals(szName))
			{
				this.nBtns[i].isEnabled = false;
			}
			else
			{
				this.nBtns[i].isEnabled = true;
			}
		}
	}

	/// <summary>
	/// Maps a button name to the enum; unknown names give Korean.
	/// </summary>
	private EUtil.Language GetLang(string szLang)
	{
		switch (szLang)
		{
		case "Korean":
			return EUtil.Language.Korean;
		case "English":
			return EUtil.Language.English;
		case "Japanese":
			return EUtil.Language.Japanese;
		case "Chinese":
			return EUtil.Language.Chinese;
		case "Chinese_TW":
			return EUtil.Language.Chinese_TW;
		case "Spanish":
			return EUtil.Language.Spanish;
		case "Russian":
			return EUtil.Language.Russian;
		case "Portuguese":
			return EUtil.Language.Portuguese;
		case "German":
			return EUtil.Language.German;
		case "French":
			return EUtil.Language.French;
		case "Italian":
			return EUtil.Language.Italian;
		case "Thai":
			return EUtil.Language.Thai;
		case "Indonesian":
			return EUtil.Language.Indonesian;
		case "Vietnamese":
			return EUtil.Language.Vietnamese;
		case "Turkish":
			return EUtil.Language.Turkish;
		case "India":
			return EUtil.Language.India;
		default:
			return EUtil.Language.Korean;
		}
	}

	/// <summary>
	/// Maps the enum to a button name; unknown values give English, not the initial Korean.
	/// </summary>
	private string GetLang(EUtil.Language eLang)
	{
		string result = "Korean";
		switch (eLang)
		{
		case EUtil.Language.Korean:
			result = "Korean";
			break;
		case EUtil.Language.English:
			result = "English";
			break;
		case EUtil.Language.Japanese:
			result = "Japanese";
			break;
		case EUtil.Language.Chinese:
			result = "Chinese";
			break;
		case EUtil.Language.Chinese_TW:
			result = "Chinese_TW";
			break;
		case EUtil.Language.Spanish:
			result = "Spanish";
			break;
		case EUtil.Language.Russian:
			result = "Russian";
			break;
		case EUtil.Language.Portuguese:
			result = "Portuguese";
			break;
		case EUtil.Language.German:
			result = "German";
			break;
		case EUtil.Language.French:
			result = "French";
			break;
		case EUtil.Language.Italian:
			result = "Italian";
			break;
		case EUtil.Language.Thai:
			result = "Thai";
			break;
		case EUtil.Language.Indonesian:
			result = "Indonesian";
			break;
		case EUtil.Language.Vietnamese:
			result = "Vietnamese";
			break;
		case EUtil.Language.Turkish:
			result = "Turkish";
			break;
		case EUtil.Language.India:
			result = "India";
			break;
		default:
			result = "English";
			break;
		}
		return result;
	}

	public void OnAddChannel()
	{
		this.szMsg = UIInput.current.value;
		string s = this.szMsg.Trim();
		double channel;
		bool isNumber = double.TryParse(s, out channel);
		// Requires non-empty text that differs from the placeholder and parses as a number. The
		// range check then allows 1 up to under 1000, so 1 and 999 enable YesBtn while 0, 1000 or
		// abc disable it.
		if (!this.szMsg.Equals(string.Empty) && !this.szMsg.Equals(this.texInput.defaultText) && isNumber)
		{
			if (channel >= 1.0 && channel < 1000.0)
			{
				base.transform.FindChild("YesBtn").GetComponent<UIButton>().isEnabled = true;
			}
			else
			{
				base.transform.FindChild("YesBtn").GetComponent<UIButton>().isEnabled = false;
			}
		}
		else
		{
			base.transform.FindChild("YesBtn").GetComponent<UIButton>().isEnabled = false;
		}
	}
}
