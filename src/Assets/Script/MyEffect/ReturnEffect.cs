/*
 * Flies a return effect from the owner's body dummy (or an attach node in tool mode) toward a
 * point 0.5 above the target's root, using rigidbody velocity. It destroys itself on the first
 * physics step in which the distance stops shrinking, with no hit or turn logic. Init must run
 * first.
 */
using UnityEngine;

public class ReturnEffect: MonoBehaviour
{
	private GameObject _owner;
	private float fMoveSpeed = 40.0f;
	private Vector3 originPos = Vector3.zero;
	private GameObject _target;
	private Vector3 targetPos = Vector3.zero;
	private float lastSqrMag;
	
	void Start()
	{}
	
	public void Init( GameObject _o , GameObject _t , Transform attachNode = null )
	{
		lastSqrMag = Mathf.Infinity;
		
		_owner = _o;
		_target = _t;

		// The aim point is captured once here, so a moving target is not followed.
		targetPos = new Vector3( _target.transform.position.x , _target.transform.position.y + 0.5f , _target.transform.position.z );
		
		//타겥의 effect_dummy_non를 사용
		GameObject dummy = CFunc.GetChild(_target.gameObject, "effect_dummy_non");
		Vector3 vPos = Vector3.zero;
		if (dummy)
		{
			vPos.x = dummy.transform.localPosition.x;
			vPos.y = dummy.transform.localPosition.y;
			vPos.z = dummy.transform.localPosition.z;
		}
			
		// Outside tool mode the attach node is ignored, and the owner must carry a Body component.
		if( !CFunc.isToolMode )
		{
			originPos = CFunc.GetBodyDummy( _owner.GetComponent<Body>() , 1 ).position;
			originPos.z = originPos.z + 1;
		}
		else
		{
			if( attachNode == null )
			{
				originPos = CFunc.GetBodyDummy( _owner.GetComponent<Body>() , 1 ).position;
			}
			else
			{
				originPos = attachNode.position;
			}
			originPos.z = originPos.z + 1;
		}
		
		transform.position = originPos;
	}
	
	void FixedUpdate()
	{
		if( !_owner) return;
		
		// Destroy is deferred, so this step still moves toward the stored point.
		if( !_target )
		{
			Destroy( gameObject );	
		}
		
		//진행방향(A벡터)
		Vector3 _dir = (targetPos - transform.position).normalized * fMoveSpeed;
		
		rigidbody.velocity = _dir;
		
		//혹시 진행방향이 틀어졌을때 판단(A벡터 - B벡터)
		float _sqrMag = (targetPos - transform.position).sqrMagnitude;
		
		//조금전의 _sqrMag 길이보다 현재 _sqrMag 길이가 크면 더이상 B벡터 길이가 줄어 들지 않는 것으로 판단하여
		//이펙트 삭제
		if( _sqrMag >= lastSqrMag )
		{
			rigidbody.velocity = Vector3.zero;
			
			Destroy( gameObject );	//충돌처리 동시에 이펙트 삭제
		}
		
		lastSqrMag = _sqrMag;
	}	
}
