/*
 * A yes/no prompt that asks whether to run a tutorial, with at most one enabled copy reachable
 * through the static reference. SetActive(true, …) creates the popup from a prefab through Inst
 * when none is enabled. It then stores the tutorial index and fills the labels. A button click or
 * the escape key hands the answer to SetData, which starts or ends that tutorial, and then the
 * popup destroys itself.
 */
using UnityEngine;

public class UITutorialPopup : MonoBehaviour {
	// 튜토리얼 지시정

	static UITutorialPopup s_inst;
	public GameObject gYes;
	public GameObject gNo;
	private EUtil.TutorialIndex tIndex = EUtil.TutorialIndex.None;

	static UITutorialPopup Inst
	{
		get
		{
			// The local clone is never stored here. The returned reference is the one the clone's
			// own OnEnable assigned during Instantiate.
			if (s_inst == null)
			{
				var clone = (GameObject)GameObject.Instantiate(Resources.Load<GameObject>("UI/UITutorialPopup"), Vector3.zero, Quaternion.identity);
				clone.name = "UITutorialPopup";
				CFunc.UIChildAttach(clone);
				clone.gameObject.transform.localPosition = new Vector3(0, 0, -10);
				clone.gameObject.transform.localScale = Vector3.one;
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
	void Start () 
	{
		transform.FindChild ("Label1").GetComponent<UILabel> ().text = LangData.Get ("Text_1198");
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void OnSubmit(string sz)
	{
	}

	public void OnBtnClick()
	{
		// The answer comes from the name of the clicked button's object. Any name other than "yes"
		// or "no" does nothing and leaves the popup open.
		if (((UIButton)(MonoBehaviour)UIButton.current).name.Equals ("yes")) {
			SetData (true);
			Destroy (gameObject);
		}

		else if (((UIButton)(MonoBehaviour)UIButton.current).name.Equals ("no")) {
			SetData (false);
			Destroy (gameObject);
		}

	}

	void SetData(bool isGo)
	{
		// For every listed index, yes starts the tutorial and no ends it. StartTutorial gets true
		// only for PVP and the three boss raids. Declining Deck also opens the deck settings. None
		// and unlisted indexes do nothing.
		switch (tIndex) 
		{
		case EUtil.TutorialIndex.Exploration: 
			if (isGo) {
				Managers.I.Tutorial.StartTutorial (tIndex, false);
			} else {
				Managers.I.Tutorial.EndTutorial ((int)tIndex);
			}
			break;
		case EUtil.TutorialIndex.Deck :
			if (isGo) {
				Managers.I.Tutorial.StartTutorial (tIndex, false);
			} else {
				Managers.I.Tutorial.EndTutorial ((int)tIndex);
				UIDeckSetting.GetInst ().Open ();
			}
			break;
		case EUtil.TutorialIndex.Traning :
			if (isGo) {
				Managers.I.Tutorial.StartTutorial (tIndex, false);
			} else {
				Managers.I.Tutorial.EndTutorial ((int)tIndex);
			}
			break;
		case EUtil.TutorialIndex.FriendAdd :
			if (isGo) {
				Managers.I.Tutorial.StartTutorial (tIndex, false);
			} else {
				Managers.I.Tutorial.EndTutorial ((int)tIndex);
			}
			break;
		case EUtil.TutorialIndex.PVP :
			if (isGo) {
				Managers.I.Tutorial.StartTutorial (tIndex, true);
			} else {
				Managers.I.Tutorial.EndTutorial ((int)tIndex);
			}
			break;
		case EUtil.TutorialIndex.BossRaidOne :
			if (isGo) {
				Managers.I.Tutorial.StartTutorial (tIndex, true);
			} else {
				Managers.I.Tutorial.EndTutorial ((int)tIndex);
			}
			break;
		case EUtil.TutorialIndex.BossRaidTwo :
			if (isGo) {
				Managers.I.Tutorial.StartTutorial (tIndex, true);
			} else {
				Managers.I.Tutorial.EndTutorial ((int)tIndex);
			}
			break;
		case EUtil.TutorialIndex.BossRaidThree :
			if (isGo) {
				Managers.I.Tutorial.StartTutorial (tIndex, true);
			} else {
				Managers.I.Tutorial.EndTutorial ((int)tIndex);
			}
			break;
		default :
			break;
		}
	}
	public static UITutorialPopup GetInst ()
	{
		return s_inst;
	}
	public static bool GetActive()
	{
		if (s_inst == null) {
			return false;
		}
		// Returns false when no popup is enabled.
		return s_inst.gameObject.activeSelf;
	}
	
	public static void SetActive(bool bActive, EUtil.TutorialIndex tIndex, string szSubject)
	{
		UITutorialPopup s_UI = null;
		if (bActive) 
		{
			s_UI = Inst;
			s_UI.tIndex = tIndex;

			s_UI.gYes.gameObject.transform.Find ("Label").GetComponent<UILabel> ().text =LangData.Get("Text_1129");
			s_UI.gNo.gameObject.transform.Find ("Label").GetComponent<UILabel> ().text =LangData.Get("Text_1130");
			s_UI.transform.FindChild ("Label2").GetComponent<UILabel> ().text = szSubject;

		}
		else 
		{
			// Reads s_inst directly, so hiding never creates a popup. Deactivating first fires
			// OnDisable, which clears s_inst at once instead of waiting for the deferred Destroy.
			s_UI = s_inst;
			if(s_UI)			
			{
				if(s_UI.gameObject.activeSelf)
					s_UI.gameObject.SetActive(false);
				Destroy(s_UI.gameObject);
			}
		}
	}
	
	public void OnEscapeKey () 
	{
		// Escape is treated the same as answering no.
		SetData (false);
		Destroy (gameObject);
	}
}
