using UnityEngine;

// 툴 모드: 애니메이션 이벤트 시점에 시험할 이펙트를 대상 위치에 띄운다.
public class AnimTest : MonoBehaviour
{
	public string EffectName = string.Empty;
	public Transform Target;

	public void SetEffect()
	{
		if (EffectName.Equals(string.Empty) || Target == null)
			return;

		GameObject effect = (GameObject)Instantiate(Resources.Load(CFunc.SetString("Effect/", EffectName), typeof(GameObject)));
		effect.transform.position = Target.position;
	}
}
