/*
 * A floating gold label that rises from a world point until its lifetime ends. Setup must run
 * before Start, which maps the point from the world camera to the GUI camera through viewport
 * space. At the end it starts the HUD gold or card effect, refreshes the battle zone UI and
 * destroys itself.
 */
using UnityEngine;

// 몹 머리 위에 떠올랐다 사라지는 골드 표시
public class UIMoney : MonoBehaviour
{
	public float fLifeTime = 1.0f;
	public float fRiseSpeed = 50.0f;
	Vector3 vWorldPos;
	int nTargetLayer;
	float fTime = 0.0f;

	public void Setup(Vector3 targetPos, Vector3 topLocalPos, float scale, int layer)
	{
		// The top offset is scaled with the mob, so (0,2,0) at scale 1.5 ends up 3 units above
		// targetPos.
		vWorldPos = targetPos + topLocalPos * scale;
		nTargetLayer = layer;
	}

	void Start()
	{
		Camera worldCam = NGUITools.FindCameraForLayer(nTargetLayer);
		Camera guiCam = NGUITools.FindCameraForLayer(gameObject.layer);
		if (worldCam != null && guiCam != null)
		{
			Vector3 pos = guiCam.ViewportToWorldPoint(worldCam.WorldToViewportPoint(vWorldPos));
			pos.z = 0f;
			transform.position = pos;
		}
	}

	void Update()
	{
		fTime += Time.deltaTime;
		transform.localPosition += new Vector3(0f, fRiseSpeed * Time.deltaTime, 0f);
		if (fTime >= fLifeTime)
		{
			// 다 떠오르면 상단 HUD의 골드(카드) 수에 닿는다
			if (this is UICard) CFunc.GetHUDC().CardEffectStart(); else CFunc.GetHUDC().GoldEffectStart();
			CFunc.GetHUDC().SettingBattleZoneUI();
			Destroy(gameObject);
		}
	}
}
