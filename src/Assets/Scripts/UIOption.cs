/*
 * Options popup that shows each on/off setting as a toggle. Each toggle's button name equals a
 * GameOptionType name and the matching GameOption field name. Values are read from those fields by
 * reflection and flipped between 0 and 1 through SetGameOption. The language button swaps Korean
 * and English, and the Google button authenticates and then asks the server to change the account.
 * Closing saves the options and destroys the popup.
 */
using UnityEngine;

public class UIOption : MonoBehaviour
{
	private static UIOption s_inst = null;
	private static UIOption Inst
	{
		get
		{
			if(s_inst == null)
			{
				GameObject go = (GameObject)Instantiate(Resources.Load("UI/UIOption", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				go.name = "UIOption";
				CFunc.UIChildAttach(go);
				go.transform.localPosition = new Vector3(0f, 0f, -10f);
				go.transform.localScale = Vector3.one;
			}
			return s_inst;
		}
	}

	// 켜고 끄는 옵션들 (버튼 이름 = 옵션 이름)
	static readonly Option.GameOptionType[] Toggles = { Option.GameOptionType.EffectSound, Option.GameOptionType.BgmSound, Option.GameOptionType.ScreenSleep,
		Option.GameOptionType.BattleEndVib, Option.GameOptionType.ShowPropertyEffect, Option.GameOptionType.AlramGame, Option.GameOptionType.AlramNotice };

	void OnEnable()
	{
		s_inst = this;
	}

	void OnDisable()
	{
		s_inst = null;
	}

	void Start()
	{
		SingletonMono<Managers>.I.Sound.EffectSoundPlay(CM_SOUND.SFX_Popup);
		// Sets each listed toggle from its stored value before the login, coupon and language
		// labels are filled.
		foreach(Option.GameOptionType type in Toggles)
			Refresh(type);
		SetLoginBtn();
		transform.FindChild("CouponBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1223");
		SetLanguageLabel();
	}

	void SetLanguageLabel()
	{
		transform.FindChild("Language").FindChild("Label").GetComponent<UILabel>().text = CFunc.GetLanguageSubText(CFunc.GetOption().gameOption.Language);
	}

	float GetValue(Option.GameOptionType type)
	{
		// Reads the GameOption field whose name equals the enum name, for example EffectSound, and
		// converts it to float; a field with that exact name must exist.
		return System.Convert.ToSingle(typeof(Option.GameOption).GetField(type.ToString()).GetValue(CFunc.GetOption().gameOption));
	}

	void Refresh(Option.GameOptionType type)
	{
		// Any positive value counts as on; zero or below shows OFF.
		bool bOn = GetValue(type) > 0;
		Transform btn = transform.FindChild(type.ToString());
		btn.GetComponent<UIToggle>().value = bOn;
		btn.FindChild("Label").GetComponent<UILabel>().text = bOn ? "ON" : "OFF";
	}

	// 게스트 계정일 때만 구글 연동 버튼
	public void SetLoginBtn()
	{
		bool bGuest = CFunc.GetOption().etcData.LoginType == EUtil.SDKType.Guest;
		transform.FindChild("GooglePlusBtn").GetComponent<UIButton>().isEnabled = bGuest;
		// The user ID label is refreshed together with the button so both match the current login.
		transform.FindChild("UserID").GetComponent<UILabel>().text = SingletonMono<Managers>.I.UserInfo.UserID;
	}

	void ProcessAuthentication(bool success)
	{
		// On success the platform user id is sent as a GooglePlus account change; on failure only
		// the loading indicator started by the button is hidden.
		if(success)
			SingletonMono<Managers>.I.Web.SendChangeAccount(Social.localUser.id, EUtil.SDKType.GooglePlus);
		else
			CFunc.Loading(false);
	}

	public void OnBtnClick()
	{
		string name = UIButton.current.name;
		if(name.Equals("CloseBtn"))
		{
			OnEscapekey();
		}
		else if(name.Equals("GooglePlusBtn"))
		{
			// Loading is shown before the asynchronous authentication, and ProcessAuthentication
			// receives the result.
			CFunc.Loading(true);
			Social.localUser.Authenticate(ProcessAuthentication);
		}
		else if(name.Equals("CouponBtn"))
		{
			UIInputPopup.SetActive(true, UIInputPopup.InputType.Coupon);
		}
		else if(name.Equals("Language"))
		{
			// 한국어와 영어를 바꾼다 (텍스트는 다음 시작부터 그 언어로 읽는다)
			bool bKorean = CFunc.GetOption().gameOption.Language == EUtil.Language.Korean;
			CFunc.GetOption().SetGameOption(Option.GameOptionType.Language, (float)(bKorean ? EUtil.Language.English : EUtil.Language.Korean));
			SetLanguageLabel();
		}
		else if(System.Enum.IsDefined(typeof(Option.GameOptionType), name))
		{
			// Any other button whose name parses as a GameOptionType is a toggle: a stored 1
			// becomes 0 and 0 becomes 1, and then its label is redrawn.
			Option.GameOptionType type = (Option.GameOptionType)System.Enum.Parse(typeof(Option.GameOptionType), name);
			CFunc.GetOption().SetGameOption(type, GetValue(type) > 0 ? 0f : 1f);
			Refresh(type);
		}
	}

	public void OnEscapekey()
	{
		// Options are saved before the popup is destroyed, on both the close button and the escape
		// path.
		CFunc.GetOption().SaveGameOption();
		SetActive(false);
	}

	public static bool GetActive()
	{
		if(s_inst == null)
			return false;
		return s_inst.gameObject.activeSelf;
	}

	public static UIOption GetInst()
	{
		return s_inst;
	}

	public static void SetActive(bool bActive)
	{
		UIOption inst = null;
		if(bActive)
			inst = Inst;
		else
		{
			inst = s_inst;
			if(inst)
			{
				if(inst.gameObject.activeSelf)
					inst.gameObject.SetActive(false);
				Destroy(inst.gameObject);
			}
		}
	}
}
