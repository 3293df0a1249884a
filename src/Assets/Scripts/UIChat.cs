/*
 * Chat window: the Inst getter spawns it from a prefab, and OnEnable and OnDisable keep a static
 * handle to it. Start labels the buttons and loads earlier chat into textList. Typed messages are
 * cleaned and sent through the web manager, either on submit or via InputBtn using the text last
 * captured by OnAddChatting2. Incoming lines arrive through AddMsg, and closing the window also
 * closes the channel popup.
 */
using System;
using EUtil;
using UnityEngine;

public class UIChat : MonoBehaviour
{
	private static UIChat s_inst;

	public UITextList textList;

	public UIInput texInput;

	public UIButton cBtn;

	public UIButton gBtn;

	/// <summary>
	/// Chat mode: whichever of cBtn and gBtn is disabled marks the current mode.
	/// </summary>
	private bool IsCommonChat = true;

	/// <summary>
	/// Last input text. InputBtn sends this value, so it must first be captured by OnAddChatting2
	/// or OnAddChatting.
	/// </summary>
	private string szMsg = string.Empty;

	private static UIChat Inst
	{
		get
		{
			if (s_inst == null)
			{
				GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("UI/UIChat", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				gameObject.name = "UIChat";
				CFunc.UIChildAttach(gameObject);
				gameObject.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
				gameObject.gameObject.transform.localScale = Vector3.one;
			}
			return UIChat.s_inst;
		}
	}

	/// <summary>
	/// IsCommonChat is assigned after the instance exists but before Start reads it, since Start
	/// runs later. The parameter defaults to false.
	/// </summary>
	public static void SetActive(bool bActive, bool IsCommonChat = false)
	{
		if (bActive)
		{
			UIChat uIChat = UIChat.Inst;
			uIChat.IsCommonChat = IsCommonChat;
		}
		else
		{
			UIChat uIChat = UIChat.s_inst;
			if (uIChat)
			{
				if (uIChat.gameObject.activeSelf)
				{
					uIChat.gameObject.SetActive(false);
				}
				UnityEngine.Object.Destroy(uIChat.gameObject);
			}
		}
	}

	public static bool GetActive()
	{
		return !(UIChat.s_inst == null) && UIChat.s_inst.gameObject.activeSelf;
	}

	public static UIChat GetInst()
	{
		return UIChat.s_inst;
	}

	private void OnEnable()
	{
		UIChat.s_inst = this;
	}

	/// <summary>
	/// Closes an open channel popup together with the window.
	/// </summary>
	private void OnDisable()
	{
		if (UIChatChannel.GetActive())
		{
			UIChatChannel.SetActive(false);
		}
		UIChat.s_inst = null;
	}

	private void Start()
	{
		if (this.IsCommonChat)
		{
			this.cBtn.isEnabled = false;
		}
		else
		{
			this.gBtn.isEnabled = false;
		}
		this.InitChannel();
		base.transform.FindChild("ChangeBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_966");
		this.cBtn.transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_968");
		this.gBtn.transform.FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_28");
		base.transform.FindChild("InputBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_970");
		this.texInput.defaultText = LangData.Get("Text_969");
		CFunc.SetInitChatting(this.textList);
	}

	public void InitChannel()
	{
		base.transform.FindChild("title").GetComponent<UILabel>().text = string.Format(LangData.Get("Text_967"), SingletonMono<Managers>.I.UserInfo.ChannelNumber);
	}

	private void Update()
	{
	}

	/// <summary>
	/// Chooses the action by the clicked button's object name.
	/// </summary>
	public void OnBtnClick()
	{
		if (UIButton.current.gameObject.name.Equals("CloseBtn"))
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
		else if (UIButton.current.gameObject.name.Equals("InputBtn"))
		{
			// Empty text is ignored. If DData.CheckContain returns a match, the message is
			// replaced by DData.GetEqual, and double quotes become single quotes before sending.
			if (this.szMsg != null && !this.szMsg.Equals(string.Empty))
			{
				string text = DData.CheckContain(this.szMsg);
				if (text != null)
				{
					this.szMsg = DData.GetEqual(this.szMsg, text);
				}
				this.szMsg = this.szMsg.Replace("\"", "'");
				SingletonMono<Managers>.I.Web.SendChannelchatting(this.szMsg);
				// Both the stored text and the field are cleared, so the same text is not sent
				// twice.
				this.szMsg = string.Empty;
				this.texInput.value = string.Empty;
			}
		}
		else if (UIButton.current.gameObject.name.Equals("cBtn"))
		{
			this.IsCommonChat = true;
			this.cBtn.isEnabled = false;
			this.gBtn.isEnabled = true;
		}
		else if (UIButton.current.gameObject.name.Equals("gBtn"))
		{
			this.IsCommonChat = false;
			this.cBtn.isEnabled = true;
			this.gBtn.isEnabled = false;
		}
		else if (UIButton.current.gameObject.name.Equals("ChangeBtn") && !UIChatChannel.GetActive())
		{
			UIChatChannel.SetActive(true);
		}
	}

	public void OnAddChatting()
	{
		this.szMsg = UIInput.current.value;
		if (this.szMsg != null && !this.szMsg.Equals(string.Empty))
		{
			string text = DData.CheckContain(this.szMsg);
			if (text != null)
			{
				this.szMsg = DData.GetEqual(this.szMsg, text);
			}
			this.szMsg = this.szMsg.Replace("\"", "'");
			SingletonMono<Managers>.I.Web.SendChannelchatting(this.szMsg);
			this.szMsg = string.Empty;
			this.texInput.value = string.Empty;
		}
	}

	public void OnAddChatting2()
	{
		this.szMsg = UIInput.current.value;
	}

	public void AddMsg(string strMsg)
	{
		this.textList.Add(strMsg);
	}
}
