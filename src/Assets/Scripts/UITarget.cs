/*
 * Keeps a UI marker above a chosen target on screen. SetVisible creates the marker through
 * Instance, stores the target and its Body, and takes a height offset and scale from the target's
 * "effect_dummy_top" child. Start finds the world and GUI cameras, and LateUpdate projects a point
 * above the target into GUI space every frame. Update destroys the marker once the target is gone
 * or its HP is zero or lower.
 */
using UnityEngine;

public class UITarget : MonoBehaviour {
	
	static UITarget s_inst;
	GameObject target;
	
	protected Vector3 vPos = Vector3.zero;
	float fScale = 1.0f;
	/// <summary>
	/// Fixed extra height added above the computed head point.
	/// </summary>
	float fAddHeight = 0.5f;
	
	protected Camera worldCamera;
	protected Camera guiCamera;
	bool isFirst = false;
	Body tartgetBody = null;
	
	static UITarget Instance {
		get
		{
			if(s_inst == null) {
				GameObject prefabs = Instantiate(Resources.Load("UI/UITarget", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
				CFunc.UIChildAttach(prefabs);
				prefabs.gameObject.transform.localPosition = new Vector3(0, 0, 0);
				prefabs.gameObject.transform.localScale = Vector3.one;
			}
			
			return s_inst;
		}
	}
	
	
	void OnEnable()
	{ 
		s_inst = this;
	}
	
	void OnDestroy()
	{ 
		// Only clears the static if no newer marker has replaced this one.
		if(s_inst == this) {
			s_inst = null;
		}
	}
	
	void Start()
	{
		if (target){
			worldCamera = NGUITools.FindCameraForLayer(target.layer);
		}
		guiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		// Lets Update start its destroy checks only after the cameras have been looked up.
		isFirst = true;
	}
	
	public void Delete() {
		worldCamera = null;
		guiCamera = null;
		Destroy(gameObject);
	}
	
	public static void SetVisibleCheck(bool bCheck)
	{
		if(s_inst) { 
			s_inst.gameObject.SetActive(bCheck);
		}
	}
	
	public static void SetVisible(GameObject p) 
	{
		UITarget agent = Instance;
		if(!agent) return;
		
		agent.target = p;
		agent.tartgetBody = agent.target.GetComponent<Body>();
		
		GameObject obj = CFunc.GetChild(agent.target, "effect_dummy_top");
		if(obj) {
			agent.vPos.x = obj.transform.localPosition.x;
			agent.vPos.y = obj.transform.localPosition.y;
			agent.vPos.z = obj.transform.localPosition.z;
			agent.fScale = obj.transform.parent.localScale.y;
		}
	}
	
	public static void SetNotVisible()
	{
		UITarget agent = Instance;
		if(!agent)	return;
		agent.Delete();
	}
	
	
	void Update()
	{
		// 타겟 몬스터가 쓰러지면
		if(isFirst) {
			if(target != null) {
				if(tartgetBody != null && tartgetBody.Stat.HP <= 0)
				{
					Destroy(this.gameObject);
				}
			} else {
				Destroy(this.gameObject);
			}
		}
	}
	
	void LateUpdate()
	{
		if (target == null) {
			return;
		}
		
		if (worldCamera == null || guiCamera == null) {
			return;
		}
		
		Vector3 v = target.transform.position;
		
		if(!!tartgetBody) {
			// For example, target y 0, offset y 1, scale 2 and Height 1.5 give 0 + 2 + 3 + 0.5 =
			// 5.5.
			v.y = target.transform.position.y + vPos.y * fScale + tartgetBody.Stat.MyData.Height * fScale + fAddHeight;
		} else {
			v.y = target.transform.position.y + vPos.y * fScale + fScale + fAddHeight;
		}
		
		Vector3 d = worldCamera.WorldToViewportPoint(v);
		// The world point goes through viewport coordinates into the GUI camera's world space, and
		// z is zeroed so the marker lies flat on the UI plane.
		d = guiCamera.ViewportToWorldPoint(d);
		d.z = 0f;
		
		transform.position = d;
	}
}
