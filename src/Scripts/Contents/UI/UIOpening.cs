/*
 * Runs the opening scene overlay, created from the UI/UIOpening prefab and kept in s_inst by
 * OnEnable and OnDisable. Start plays the opening music and hides the label. Each ShowText call
 * fades in the next localized line, HideText fades it out, and skipping destroys the overlay and
 * loads the nickname lobby.
 */
using UnityEngine;

public class UIOpening : MonoBehaviour
{
	int textIndex = 0;

	private static UIOpening s_inst;

	private static UIOpening Inst
	{
		get
		{
			if (s_inst == null)
			{
				GameObject go = (GameObject)GameObject.Instantiate( Resources.Load("UI/UIOpening",typeof(GameObject)) , Vector3.zero, Quaternion.identity);
				go.name = "UIOpening";
                CFunc.UIChildAttach(go);
                go.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
                go.gameObject.transform.localScale = Vector3.one;
            }

			return s_inst;
		}
	}

	public static void SetActive(bool bActive)
	{
		UIOpening ui = null;
		
		if(bActive)
		{
			ui = UIOpening.Inst;
		}
		else
		{
			ui = s_inst;
			
			if(ui)
			{
				if(ui.gameObject.activeSelf)
				{
					ui.gameObject.SetActive(false);
				}
				
				UnityEngine.Object.Destroy(ui.gameObject);
			}
		}
	}
	
	void OnEnable()
	{
		s_inst = this;
	}
	
	void OnDisable()
	{
		s_inst = null;
	}

	public static UIOpening GetInst()
	{
		return s_inst;
	}

	public static bool GetActive()
	{
		if(s_inst == null)
		{
			return false;
		}
		
		return s_inst.gameObject.activeSelf;
	}

	// Use this for initialization
	void Start () 
	{
        SingletonMono<Managers>.I.Sound.BgmSoundPlay(CM_SOUND.BGM_OPENING);
        // uiText is only assigned here, so ShowText and HideText need Start to have run.
        uiText = transform.FindChild("Text").GetComponent<UILabel>();
		uiText.alpha = 0f;
	}
	
	private UILabel uiText;
	// Update is called once per frame
	void Update () 
	{
	}

	public void ShowText()
	{
		string strText = string.Empty;

		// Indexes 0 to 3 map to keys 306 to 309. Past 3, the label is emptied but still fades in.
		switch(textIndex)
		{
		case 0:
			strText = LangData.Get("306");
			break;
		case 1:
			strText = LangData.Get("307");
			break;
		case 2:
			strText = LangData.Get("308");
			break;
		case 3:
			strText = LangData.Get("309");
			break;
		}

		uiText.text = strText;

		// The first line sits at the centre and later ones at y=220. For example, the second call
		// shows key 307 at y=220 and leaves textIndex at 2.
		if (textIndex == 0)
		{
			uiText.transform.localPosition = new Vector3(0f, 0f, 0f);
		}
		else
		{
			uiText.transform.localPosition = new Vector3(0f, 220f, 0f);
		}

		uiText.alpha = 0f;

		TweenAlpha.Begin(uiText.gameObject, 0.8f, 1f);

		textIndex++;
	}

	public void HideText()
	{
		uiText.alpha = 1f;

		TweenAlpha talpha = TweenAlpha.Begin(uiText.gameObject, 0.8f, 0f);
	}

	public void OnSkipBtnClick()
	{
		// Destroy is applied at the end of the frame, so the stage change below still runs.
		SetActive(false);

		SingletonMono<Managers>.I.Stage.Next(EUtil.MapType.LobbyNickName, "LobbyNickName", EUtil.BGType.Black);
    }
}
