/*
 * Plays a spawn effect for m_fLifeTime seconds and then destroys itself. For a hero set by Init,
 * it also activates the body 0.5 s before the end: it plays Stand, moves the body to its slot's
 * spawn point on the ground and sets bBattleReady. InitEnemy only places the effect, and the enemy
 * body is not touched here.
 */
using UnityEngine;

// 시간이 다 되면 지운다...
public class SpawnEffect : MonoBehaviour
{
	protected float m_fTime_cur = 0.0f;
	private Body _owner;

	public float m_fLifeTime = 0.1f;
	private bool first = true;
	
	private bool isPlayer = false;
	
	void Start()
	{
	}

	public void Init( Body hero )
	{
		_owner = hero;
		isPlayer = true;
		
		ZoneSetting Setting = CFunc.GetZoneSetting();
		// The index is the slot value minus one into HeroSp. Only slots ONE to FOUR move the
		// effect; any other slot leaves the position unchanged.
		int index = (int)_owner.eSlotNum-1;
		switch( _owner.eSlotNum )
		{
		case EUtil.MobSlot.ONE:
			transform.position = Setting.HeroSp[index].position;
			break;
		case EUtil.MobSlot.TWO:
			transform.position = Setting.HeroSp[index].position;
			break;
		case EUtil.MobSlot.THREE:
			transform.position = Setting.HeroSp[index].position;
			break;
		case EUtil.MobSlot.FOUR:
			transform.position = Setting.HeroSp[index].position;
			break;
		}
	}
	
	public void InitEnemy(Body Emeny, Vector3 vPos)
	{
		isPlayer = false;
		
		_owner = Emeny;
		transform.position = vPos;
	}
	
	// Update is called once per frame
	void Update ()
	{
		m_fTime_cur += Time.deltaTime;
		// With lifetime 2, activation happens at 1.5 s. With the default 0.1, the threshold is
		// negative, so it fires on the first frame.
		if ( ( m_fLifeTime -0.5f ) <= m_fTime_cur && first)
		{
			// 시작로직을 하나 추가해준다.
			ZoneSetting Setting = CFunc.GetZoneSetting();
			
			// first is cleared only inside this block, so for enemies the check repeats every
			// frame without effect.
			if(_owner && isPlayer)
			{
				_owner.gameObject.SetActive(true);
				_owner.AnimCtrl.PlayOrder(EUtil.EOrderType.Stand);
			
				int index = (int)_owner.eSlotNum-1;
				switch( _owner.eSlotNum )
				{
				case EUtil.MobSlot.ONE:
					// y is forced to 0 and written as a local position.
					_owner.transform.localPosition = new Vector3( Setting.HeroSp[index].position.x, 0, Setting.HeroSp[index].position.z);
					break;
				case EUtil.MobSlot.TWO:
					_owner.transform.localPosition = new Vector3( Setting.HeroSp[index].position.x, 0, Setting.HeroSp[index].position.z);
					break;
				case EUtil.MobSlot.THREE:
					_owner.transform.localPosition = new Vector3( Setting.HeroSp[index].position.x, 0, Setting.HeroSp[index].position.z);
					break;
				case EUtil.MobSlot.FOUR:
					_owner.transform.localPosition = new Vector3( Setting.HeroSp[index].position.x, 0, Setting.HeroSp[index].position.z);
					break;
				}
				_owner.bBattleReady = true;
				first = false;
			}
		}
		// Destruction follows the lifetime whether or not activation ran.
		if (m_fLifeTime <= m_fTime_cur)
		{
			Destroy(gameObject);
		}
	}
}
