/*
 * Flies a pickup effect from a victim's body to a target body and then adds a skill-point or HP
 * amount to the target. Init must run first. It places the effect, picks a random easing exponent
 * for each axis, and works out a rise point and both phase durations. Update first rises in a
 * straight line (iMode 0), then eases toward the target's dummy point, which it reads again each
 * frame (iMode 1). On arrival it adds the amount, spawns a "skill_eat" or "heal" effect and
 * destroys itself. Any frame where the target is null, dead or inactive destroys the effect at
 * once.
 */
using UnityEngine;

// 자기장 효과...
[AddComponentMenu("MyEffect/MagneticEffect")]
public class MagneticEffect : MonoBehaviour
{
	public float speed = 6.0f;
	private float time;
	private float timer;
	private float htime;
	private float htimer;
	private float xPow;
	private float yPow;
	private float zPow;
	private float fAccelator = 4.0f;
	private float fAddHeight = 3.0f;

	private Vector3 hPos;
	private Vector3 prevPos;
	private Vector3 startPos;
	private Vector3 targetPos;
	private Vector3 vPos;

	private int iMode;

	private EUtil.MagneticEffectType eType;

	private Body _target;
	private float Addpoint;
	
	private Vector3 vLastEffectPos;

	public void Init(Body target ,Body victim,float point, EUtil.MagneticEffectType t)
	{
		CFunc.ENodeAttach(gameObject);

		_target = target;
		Body _victim = victim;
		Addpoint = point;
		eType = t;
		
		// Init returns early only when both bodies are null or inactive. If the target is missing,
		// Start or Update then destroys the object.
		if (target==null || !target.gameObject.activeSelf)
		{
			if (victim==null || !victim.gameObject.activeSelf)
			{
				return;	
			}
		}
		
		if(eType == EUtil.MagneticEffectType.SkillPoint)
		{
			// For SkillPoint the exponents range from 0.4 to 5, so an axis can rush ahead
			// (exponent below 1) or lag (above 1), which scatters the curves. Other types use 1.0
			// to 1.2, giving nearly straight paths.
			xPow = Random.Range(0.4f, 5.0f);
			yPow = Random.Range(0.4f, 5.0f);
			zPow = Random.Range(0.4f, 5.0f);
		}
		else
		{
			xPow = Random.Range(1.0f, 1.2f);
			yPow = Random.Range(1.0f, 1.2f);
			zPow = Random.Range(1.0f, 1.2f);
		}
		
		prevPos = _victim.transform.position;

		// When the child is missing, vPos stays zero and the start height comes only from Height *
		// Size + 0.5.
		GameObject dummy = CFunc.GetChild(_victim.gameObject, "effect_dummy_top");
		if (dummy)
		{
			vPos.x = dummy.transform.localPosition.x;
			vPos.y = dummy.transform.localPosition.y;
			vPos.z = dummy.transform.localPosition.z;
		}
		
		// 시작위치..
		startPos = _victim.transform.position;
		// Example: vPos.y 1, Size 2 and Height 1.5 give y += 2 + 3 + 0.5 = 5.5.
		startPos.y += vPos.y * _victim.Stat.MyData.Size + _victim.Stat.MyData.Height * _victim.Stat.MyData.Size + 0.5f;

		transform.position = _victim.transform.position;

		// 마지막 위치..
		hPos = startPos;
		hPos.x += Random.Range(-0.5f, 0.5f);
		hPos.y += fAddHeight;
		targetPos = CFunc.GetBodyDummy(_target, 1).position;

		// 각 타임설정..
		htime = (hPos - startPos).magnitude;
		// Time is measured from the victim's root (set just above), not from hPos. Because the
		// timer is also scaled by fAccelator, a distance of 12 at speed 6 gives time 2, which
		// SkillPoint covers in 0.5 s.
		time = (targetPos - transform.position).magnitude / speed;
		
	}

	void Start ()
	{
		if ( _target == null || _target.IsDie || _target.gameObject.activeSelf == false )
		{
			Destroy(gameObject);
			return;
		}
	}

	void Update ()
	{		
		if ( _target == null || _target.IsDie || _target.gameObject.activeSelf == false )
		{
			Destroy(gameObject);
			return;
		}

		// 위로 치솟아라..
		if (iMode == 0)
		{
			var p = startPos;
			p.x = Mathf.Lerp(startPos.x, hPos.x, htimer);
			p.y = Mathf.Lerp(startPos.y, hPos.y, htimer);
			p.z = startPos.z;
			transform.position = p;
			if(eType == EUtil.MagneticEffectType.SkillPoint)
				htimer += Time.deltaTime * fAccelator;
			else
				htimer += Time.deltaTime * fAccelator * 1.5f;
			if (htimer > htime) iMode = 1;
		}

		// 타켓을 찾아라...
		else if (iMode == 1)
		{
			targetPos = CFunc.GetBodyDummy(_target, 1).position;
			var p = hPos;
			// p restarts from hPos every frame, so timer / time runs from 0 to 1 along a fixed
			// curve. Pow keeps 0 and 1 in place, so all three axes reach the target together.
			p.x = Mathf.Lerp(p.x, targetPos.x, Mathf.Pow(timer / time, xPow));
			p.y = Mathf.Lerp(p.y, targetPos.y, Mathf.Pow(timer / time, yPow));
			p.z = Mathf.Lerp(p.z, targetPos.z, Mathf.Pow(timer / time, zPow));
			transform.position = p;
			
			if(eType == EUtil.MagneticEffectType.SkillPoint)
				timer += Time.deltaTime * fAccelator;
			else
				timer += Time.deltaTime * fAccelator * 1.5f;


			// 진행 방향 설정...
			if (transform.position!=prevPos) transform.rotation = Quaternion.LookRotation(transform.position - prevPos);
			prevPos = transform.position;

			// 도착하면 폭발..
			if (timer > time)
			{
				if(eType == EUtil.MagneticEffectType.SkillPoint)
				{
					_target.Cal.SetPlusSkillPoint(Addpoint);
					
					GameObject go = null;
					go = (GameObject)GameObject.Instantiate(Resources.Load("Effect/skill_eat"));
					go.name = "skill_eat";
					CFunc.ENodeAttach(go);
					go.transform.position = _target.transform.position;
				}
				else
				{
					_target.Cal.SetPlusHP(Addpoint);
					
					GameObject go = null;
					go = (GameObject)GameObject.Instantiate(Resources.Load("Effect/heal"));
					go.name = "heal";
					CFunc.ENodeAttach(go);
					// The heal effect is raised 0.4 above the target's root, while skill_eat sits
					// exactly at the root.
					vLastEffectPos.x = _target.transform.position.x;
					vLastEffectPos.y = _target.transform.position.y + 0.4f;
					vLastEffectPos.z = _target.transform.position.z;
					go.transform.position = vLastEffectPos;
				}
				
				Destroy(gameObject);
			}
		}
	}
}
