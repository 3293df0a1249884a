/*
 * Pins this UI object above a world target. Init records the target, the camera for each layer,
 * the local offset of the target's top effect dummy and that dummy's parent Y scale. Each
 * LateUpdate lifts the target position, projects it through the world camera's viewport and places
 * the object at that point in the GUI camera's space. Until Init runs, the target stays null and
 * LateUpdate does nothing.
 */
using UnityEngine;

public class UICaptureTarget : MonoBehaviour {
	private GameObject target;
	protected Camera worldCamera;
	protected Camera guiCamera;
	protected Vector3 vPos = Vector3.zero;
	private float fScale = 1;
	private float fAddHeight = .5f;

	private bool isFirst;

	private Body tartgetBody;

	void Start () {
		if(target) worldCamera = NGUITools.FindCameraForLayer(target.layer);
		guiCamera = NGUITools.FindCameraForLayer(gameObject.layer);

		isFirst = true;
	}
	public void Init(Body _target){
		target = _target.gameObject;
		tartgetBody = target.GetComponent<Body>();
		if(target) worldCamera = NGUITools.FindCameraForLayer(target.layer);
		guiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		GameObject topDummy = CFunc.GetChild(target,"effect_dummy_top");
		if(topDummy) {
			vPos.x = topDummy.transform.localPosition.x;
			vPos.y = topDummy.transform.localPosition.y;
			vPos.z = topDummy.transform.localPosition.z;
			fScale = topDummy.transform.parent.localScale.y;
		}
	}
	public void Delete(){
		worldCamera = null;
		guiCamera = null;
		Destroy(gameObject);
	}
	void Update(){
		if(isFirst && target != null && tartgetBody.Stat.HP <=0){
			Destroy(gameObject);
		}
	}
	void LateUpdate () {
		if (target == null) return;
		if (worldCamera == null || guiCamera == null) return;
		
		Vector3 worldPos = target.transform.position;
		if(tartgetBody){
			// Example: a target at y 0, dummy y 1, scale 2 and height 1.5 gives 0 + 2 + 3 + 0.5 =
			// 5.5.
			worldPos.y = target.transform.position.y+vPos.y*fScale + tartgetBody.Stat.MyData.Height *fScale +fAddHeight;
		}else {
			worldPos.y = target.transform.position.y+vPos.y*fScale + fScale +fAddHeight;
		}
		
		Vector3 NGUIPos = worldCamera.WorldToViewportPoint(worldPos);
		NGUIPos = guiCamera.ViewportToWorldPoint(NGUIPos);
		NGUIPos.z = 0;
		transform.position = NGUIPos;
	}
}
