/*
 * Moves an attack projectile from the owner's body toward a fixed aim point by setting rigidbody
 * velocity each physics step. The first step in which the distance does not shrink counts as the
 * hit. It then calls SetHit on the target, gives the owner its turn back when the result is true,
 * applies the buff hooks and destroys itself. Init aims between dummy points for battle, and
 * ToolInit aims at the target's local position. One of them must run first, otherwise _owner is
 * null and FixedUpdate does nothing.
 */
using UnityEngine;

public class Projectile: MonoBehaviour
{
	public float fStartHeight;

	private Body _owner;
	private float fMoveSpeed = 40.0f;
	private Vector3 originPos = Vector3.zero;
	private Body _target;
	private Vector3 targetPos = Vector3.zero;
	private float lastSqrMag;
	
	void Start()
	{}
	
	public void Init( Body _o , Body _t , int keyPoint = 0 )
	{
		// Infinity keeps the first step from ever counting as arrival.
		lastSqrMag = Mathf.Infinity;
		
		_owner = _o;
		_target = _t;
		
		targetPos = CFunc.GetBodyDummy( _target , keyPoint ).position;
		originPos = CFunc.GetBodyDummy( _owner , keyPoint ).position;
		originPos.z = originPos.z + 1;
		// fStartHeight is applied only here, not in ToolInit.
		originPos.y += fStartHeight;
		
		transform.position = originPos;

		Vector3 forward = targetPos - originPos; 	
		forward.y = 0.0f;
		forward.Normalize();
		transform.forward = forward;
		
		Vector3 dir = targetPos - originPos;
		// RotateTowards from dir to dir yields dir, so the final rotation faces the target
		// including its height. This replaces the flattened forward set just above.
		Vector3 rot = Vector3.RotateTowards( dir , dir , 0.0f , 0.0f );
		transform.rotation = Quaternion.LookRotation( rot );
	}
	
	public void ToolInit( Body _o , Body _t , Transform attachNode = null )
	{
		lastSqrMag = Mathf.Infinity;
		
		_owner = _o;
		_target = _t;
		
		// A local position matches the world position only when the parent's transform is
		// identity.
		targetPos = _target.transform.localPosition;
		
		if( attachNode == null )
		{
			originPos = CFunc.GetBodyDummy( _owner , 1 ).position;
		}
		else
		{
			originPos = attachNode.position;
		}
		originPos.z = originPos.z + 1;
		
		transform.position = originPos;

		Vector3 forward = targetPos - originPos; 	
		forward.y = 0.0f;
		forward.Normalize();
		transform.forward = forward;
		
		Vector3 dir = targetPos - originPos;
		Vector3 rot = Vector3.RotateTowards( dir , dir , 0.0f , 0.0f );
		transform.rotation = Quaternion.LookRotation( rot );
	}
	
	void FixedUpdate()
	{
		if( !_owner) return;
		
		// Destroy takes effect after the frame, so the rest of this step still runs.
		if( !_target )
		{
			_owner.MyTurn = true;
			Destroy( gameObject );	
		}
		
		//진행방향(A벡터)
		Vector3 _dir = (targetPos - transform.position).normalized * fMoveSpeed;
		
		// At speed 40 and a 0.02 s physics step, the projectile moves 0.8 per step. Passing the
		// target makes the distance grow, which triggers the hit.
		rigidbody.velocity = _dir;
		
		//혹시 진행방향이 틀어졌을때 판단(A벡터 - B벡터)
		float _sqrMag = (targetPos - transform.position).sqrMagnitude;
		
		//조금전의 _sqrMag 길이보다 현재 _sqrMag 길이가 크면 더이상 B벡터 길이가 줄어 들지 않는 것으로 판단하여
		//이펙트 삭제
		if( _sqrMag >= lastSqrMag )
		{
			bool results;
			
			rigidbody.velocity = Vector3.zero;
			_target.SetHit( _owner , out results );
			
			if( results )
				_owner.MyTurn = true;
			
			Destroy( gameObject );	//충돌처리 동시에 이펙트 삭제
			
			//공격 후 부가 버프/디버프 처리는 여기서...
			_owner.SetAttackBuffHit( results );
			_owner.SetAddBuffHit( results );
		}
		
		lastSqrMag = _sqrMag;
	}
}
