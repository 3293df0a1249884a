/*
 * Shows a one-off popup explaining why the player was kicked out, and quits the application when
 * it is confirmed. The static SetActive builds the popup from a prefab on demand and stores the
 * reason, then Start pauses battle, plays a sound and fills the labels. The static s_inst is
 * filled and cleared only by OnEnable and OnDisable, and GetActive, GetInst and SetActive(false)
 * all read it.
 */
using UnityEngine;
using System;

public class UIKickPopup : MonoBehaviour {
	private static UIKickPopup s_inst;
	private static UIKickPopup Inst
	{
		get
		{
			if(s_inst == null)
			{
				// Instantiating the prefab fires OnEnable on the new instance, which fills s_inst.
				// The getter returns s_inst rather than obj, so it stays null if the prefab is
				// saved inactive.
				GameObject obj = Instantiate(Resources.Load("UI/UIKickPopup", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
				obj.name = "UIKickPopup";
				CFunc.UIChildAttach(obj);

				obj.gameObject.transform.localPosition = new Vector3 (0, 0, 0);
				obj.gameObject.transform.localScale = Vector3.one;
			}
			return s_inst;
		}
	}

	EUtil.KickOut reason;

	void OnEnable() {
		s_inst = this;
	}
	void OnDisable() {
		s_inst = null;
	}

	//추방
	public static bool GetActive()
	{
		if (s_inst == null)
		{
			return false;
		}
		return s_inst.gameObject.activeSelf;
	}
	public static void SetActive(bool bActive, EUtil.KickOut reason = EUtil.KickOut.None)
	{
		UIKickPopup inst = null;
		if(bActive)
		{
			// 복사체를 찾아서 엑티브 (종료화면을 보여준다.)
			inst = Inst;
			// Start reads reason, so it appears only when set before a new popup's first frame.
			// Calling again on an existing popup changes the field but not the label.
			inst.reason = reason;
		}
		else
		{
			inst = s_inst;
			if (inst)
			{
				if(inst.gameObject.activeSelf)
				{
					// Deactivating first runs OnDisable, which clears s_inst before the object is
					// destroyed.
					inst.gameObject.SetActive(false);
				}
				Destroy(inst.gameObject);
			}
		}
	}
		
	public static UIKickPopup GetInst()
	{
		return s_inst;
	}

	void Awake()
	{
		DontDestroyOnLoad(this);
	}

	void Start () {
		SingletonMono<Managers>.I.Battle.IsPauseBattle = true;

		SingletonMono<Managers>.I.Sound.EffectSoundPlay(CM_SOUND.SFX_Popup);

		transform.FindChild("Label1").GetComponent<UILabel>().text = LangData.Get("Text_38");
		// With reason None or any other unlisted value, Label2 keeps its prefab text.
		switch (reason){
			//관리자 추방
			case EUtil.KickOut.AdministratorKick:
				transform.FindChild("Label2").GetComponent<UILabel>().text = LangData.Get("Text_1241");	//로그아웃 되었습니다.
				break;

			//다른 기기에서 로그인
			case EUtil.KickOut.DuplicateLogin:
				transform.FindChild("Label2").GetComponent<UILabel>().text = LangData.Get("Text_1237");	//다른기기에서 로그인되어서 종료 됩니다.
				break;
		}
		
		transform.FindChild("decide").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_48");
	}

	void Update () {
	
	}



	public void OnBtnClick()
	{
		if (UIButton.current.name.Equals("decide"))
		{
			OnEscapeKey();
		}
	}

	public void OnEscapeKey()
	{
		Application.Quit(); // 게임종료
	}
}
