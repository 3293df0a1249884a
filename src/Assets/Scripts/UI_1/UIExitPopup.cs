/*
 * Shows a singleton exit-confirmation popup that is built from a prefab only when it is first
 * needed. SetActive(true) goes through the Inst getter, which instantiates the prefab under the UI
 * root, and the new object's OnEnable stores itself in s_inst. SetActive(false) deactivates and
 * destroys it, and OnDisable clears s_inst. Start plays the popup sound and fills the localized
 * labels, and OnBtnClick either closes the popup or starts leaving the game.
 */
using UnityEngine;

public class UIExitPopup : MonoBehaviour
{
	private static UIExitPopup s_inst;
	/// <summary>
	/// Returns s_inst, which only becomes non-null when Instantiate runs the new object's OnEnable;
	/// while the popup exists, later reads reuse it.
	/// </summary>
	private static UIExitPopup Inst {
		get {
			if( s_inst == null )
			{
				Object objPrefab = Resources.Load("UI/UIExitPopup",typeof(GameObject));
				GameObject goNew = (GameObject)Instantiate(objPrefab, Vector3.zero, Quaternion.identity);
				goNew.name="UIExitPopup";

				CFunc.UIChildAttach(goNew);
				goNew.gameObject.transform.localPosition = new Vector3(0f,0f,0f);
				goNew.gameObject.transform.localScale = Vector3.one;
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
		if( s_inst == null )
			return false;
		
		return s_inst.gameObject.activeSelf;
	}
	
	public static void SetActive( bool bActive )
	{
		UIExitPopup inst = null;
		if(bActive)
			inst = Inst;
		else
		{
			inst = s_inst;
			if( inst )
			{
				// Deactivating first runs OnDisable at once, so GetActive reports false in this
				// frame even though Destroy removes the object only at frame end.
				if( inst.gameObject.activeSelf )
					inst.gameObject.SetActive(false);
				
				GameObject.Destroy(inst.gameObject);
			}
		}
	}
	
	public static UIExitPopup GetInst()
	{
		return s_inst;
	}

	// Use this for initialization
	void Start ()
	{
		SingletonMono<Managers>.I.Sound.EffectSoundPlay(CM_SOUND.SFX_Popup);
		
		transform.FindChild("Label1").GetComponent<UILabel>().text = LangData.Get("Text_16");
	    transform.FindChild("Label2").GetComponent<UILabel>().text = LangData.Get("Text_17");

	    transform.FindChild("yes").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1129");
	    transform.FindChild("no").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_1130");
	    transform.FindChild("callshop").FindChild("Label").GetComponent<UILabel>().text = "More games";
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void OnBtnClick()
	{
		if( UIButton.current.name.Equals("yes") )
		{
			SetActive(false);
			// A user with a non-empty ID gets an exit save request sent; with an empty ID the
			// application quits directly.
			if(!SingletonMono<Managers>.I.UserInfo.UserID.Equals(string.Empty))
			{
				SingletonMono<Managers>.I.Web.SendExitUserInfoSave(SingletonMono<Managers>.I.UserInfo.UserID);
			}
			else
			{
				Application.Quit();
			}
		}
		else if( UIButton.current.name.Equals("no") )
		{
			SetActive(false);
		}
	}
}
