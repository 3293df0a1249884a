/*
 * Stretches this object each LateUpdate from a start dummy, or the owner's transform when none is
 * given, to the target's dummy 0: placed at the start, turned to face the target and scaled on z
 * to the distance. Init calls LateUpdate once so the first frame already fits.
 */
using UnityEngine;

// 공격자 더미에서 대상까지 뻗는 줄기 이펙트
public class LineEffect : MonoBehaviour
{
	private Body _target;
	private Transform _start;

	public void Init( Body _o , Body _t , Transform startDummy )
	{
		_target = _t;
		_start = startDummy != null ? startDummy : _o.transform;
		LateUpdate();
	}

	void LateUpdate()
	{
		if( _target == null || _start == null )
			return;

		Vector3 targetPos = CFunc.GetBodyDummy( _target , 0 ).position;
		transform.position = _start.position;
		transform.rotation = Quaternion.LookRotation( targetPos - _start.position );
		Vector3 scale = transform.localScale;
		scale.z = Vector3.Distance( _start.position , targetPos );
		transform.localScale = scale;
	}
}
