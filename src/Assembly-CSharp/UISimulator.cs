/*
 * Shows a UI panel from the "UI/UISimulator" resource as a single instance. It uses the same
 * pattern as the other popups: the Inst getter instantiates the prefab, OnEnable and OnDisable
 * keep s_inst current, and SetActive(false) deactivates and destroys it.
 */
using UnityEngine;

/// <summary>
/// 프로토타입 테스트용.
/// </summary>
public class UISimulator : MonoBehaviour
{
	private GameObject pMyHero		= null;
	private GameObject pEnemyHero	= null;

	#region Unit Init
	private static UISimulator s_inst = null;
	static UISimulator Inst
	{
		get {
			if( s_inst == null ) {
				GameObject cloneObj = Instantiate( Resources.Load( "UI/UISimulator", typeof(GameObject) ), Vector3.zero, Quaternion.identity ) as GameObject;
				cloneObj.name = "UISimulator";
				CFunc.UIChildAttach(cloneObj );
				cloneObj.gameObject.transform.localPosition = new Vector3( 0, 0, 0 );
				cloneObj.gameObject.transform.localScale = Vector3.one;
			}
			// This returns whatever OnEnable stored while the clone was being instantiated.
			return s_inst;
		}
	}

	public static void SetActive( bool bActive )
	{
		UISimulator inst = null;
		if( bActive ) {
			inst = Inst;
		}
		else { 
			inst = s_inst;	
			if (!inst) {
				return;
			}
			
			// Deactivating before the deferred Destroy clears s_inst straight away through
			// OnDisable.
			if( inst.gameObject.activeSelf  ) {
				inst.gameObject.SetActive( false );
			}
			Destroy( inst.gameObject );
		}
	}
	public static bool GetActive()
	{
		if( s_inst == null ) return false;

		return s_inst.gameObject.activeSelf;
	}
	public static UISimulator GetInst() { return s_inst; }

	private void OnEnable() { s_inst = this; }
	private void OnDisable() { s_inst = null; }
	#endregion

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
	}
}
