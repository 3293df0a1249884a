/*
 * Shows a prompt asking the player for a store review. The prompt is built from a Resources prefab
 * the first time SetActive(true) is called, and it is destroyed (not just hidden) on close. The
 * static s_inst follows the live copy through OnEnable and OnDisable. Yes stores DontOpenReview =
 * 1, saves the options and opens the store page before closing. No only closes.
 */
using UnityEngine;

public class UIReviewPopup : MonoBehaviour
{
	private static UIReviewPopup s_inst = null;
	private static UIReviewPopup Inst
	{
		get
		{
			if(s_inst == null)
			{
				// The getter relies on the new object's OnEnable filling s_inst during
				// Instantiate, which happens when the prefab is saved active.
				GameObject go = (GameObject)Instantiate(Resources.Load("UI/UIReviewPopup", typeof(GameObject)), Vector3.zero, Quaternion.identity);
				go.name = "UIReviewPopup";
				CFunc.UIChildAttach(go);
				go.transform.localPosition = new Vector3(0f, 0f, -20f);
				go.transform.localScale = Vector3.one;
			}
			return s_inst;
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

	void Start()
	{
		SingletonMono<Managers>.I.Sound.EffectSoundPlay(CM_SOUND.SFX_Popup);
		transform.FindChild("yes").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1129");
		transform.FindChild("no").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1130");
	}

	public void OnBtnClick()
	{
		if(UIButton.current.name.Equals("yes"))
		{
			// 리뷰를 쓰러 가면 다시 묻지 않는다.
			CFunc.GetOption().etcData.DontOpenReview = 1;
			CFunc.GetOption().SaveEtc();
			PlatformUtil.OpenPlayStore(NetUtil.s_reviewurl);
			SetActive(false);
		}
		else if(UIButton.current.name.Equals("no"))
		{
			SetActive(false);
		}
	}

	public static bool GetActive()
	{
		if(s_inst == null)
			return false;
		return s_inst.gameObject.activeSelf;
	}

	public static void SetActive(bool bActive)
	{
		UIReviewPopup inst = null;
		if(bActive)
			inst = Inst;
		else
		{
			inst = s_inst;
			if(inst)
			{
				if(inst.gameObject.activeSelf)
					inst.gameObject.SetActive(false);
				// Because the popup is destroyed, the next SetActive(true) creates a fresh copy,
				// and Start plays the popup sound and sets both labels again.
				Destroy(inst.gameObject);
			}
		}
	}
}
