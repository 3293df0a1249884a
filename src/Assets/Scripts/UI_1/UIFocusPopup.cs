/*
 * Runs a singleton pause popup loaded from a prefab and placed at z -200 under the UI root. Like
 * the other popups, it is created when first needed and tracks itself in s_inst through OnEnable
 * and OnDisable. Its yes button resumes play by restoring the saved time scale. Its no button ends
 * the current battle-zone or boss-raid game.
 */
using UnityEngine;

public class UIFocusPopup : MonoBehaviour
{
	private static UIFocusPopup s_inst;
	private static UIFocusPopup Inst {
		get {
			if( s_inst == null )
			{
				Object objPrefab = Resources.Load("UI/UIFocusPopup",typeof(GameObject));
				GameObject goNew = (GameObject)Instantiate(objPrefab, Vector3.zero, Quaternion.identity);
				goNew.name="UIFocusPopup";

				CFunc.UIChildAttach(goNew);
				goNew.gameObject.transform.localPosition = new Vector3(0f,0f,-200);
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
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	public void OnBtnClick()
	{
		if( UIButton.current.name.Equals("yes") )
		{
			OnEscapeKey();
		}
		else if( UIButton.current.name.Equals("no") )
		{
			// Only these two map types are handled; on any other map the no button does nothing.
			if( SingletonMono<Managers>.I.Map.CurrentMapType == EUtil.MapType.BattleZone )
			{
				CFunc.GetHUDC().EndGame();
			}
			else if ( SingletonMono<Managers>.I.Map.CurrentMapType == EUtil.MapType.BossRaid )
			{
				SingletonMono<Managers>.I.BossRaid.EndPlayBossRaid();
			}
		}
	}
	public void OnEscapeKey()
	{
		// Clears the pause flag and restores the time scale saved in CFunc before destroying, and
		// the destroy clears s_inst through OnDisable.
		CFunc.isPause = false;
		Time.timeScale = CFunc.BeforeTimeScale;
		Destroy(gameObject);
	}
	
	
	public static UIFocusPopup GetInst()
	{
		return s_inst;
	}
	public static bool GetActive()
	{
		if( s_inst == null )
			return false;
		
		return s_inst.gameObject.activeSelf;
	}
	
	public static void SetActive( bool bActive )
	{
		UIFocusPopup inst = null;
		if(bActive)
			inst = Inst;
		else
		{
			inst = s_inst;
			if( inst )
			{
				if( inst.gameObject.activeSelf )
					inst.gameObject.SetActive(false);
				
				GameObject.Destroy(inst.gameObject);
			}
		}
	}
}
