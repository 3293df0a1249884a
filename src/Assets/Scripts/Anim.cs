/*
 * Drives one battle unit's Animator from order values and sequences what follows each clip in
 * coroutines. PlayOrder records the order, sets the unit state read by ReadyCheck,
 * ClickCameraCheck, cameraend and SetStartEffect, then starts a clip or sets the "Stand"/"Die"
 * bools. For timed orders it starts a coroutine that waits the matching *Time field. The coroutine
 * then either replays the same order while the owner's RepeatCount is below the data's count, or
 * returns to Stand and hands MyTurn back to the owner. The lowercase public methods take
 * AnimationEvent arguments or sit among them and apply hits, buffs, effects, time scale, camera
 * and size changes.
 */
using UnityEngine;
using System.Collections;
using EUtil;
using System;
using StansAssets.Animation;

public class Anim : MonoBehaviour {
	/// <summary>
	/// Found by Init on the same GameObject or assigned through Ani; while it is null PlayOrder
	/// only records the order, and ToolPlayOrder does nothing.
	/// </summary>
	private Animator _anim = null;
	public Animator Ani { set { _anim = value; } get { return _anim; } }
	private float _fadeTime = 0.3f;
	/// <summary>
	/// Set from CFunc.isfast whenever an "Action" clip starts; camerastart skips camera effects
	/// only when the clip started fast and fast mode is still on.
	/// </summary>
	private bool isAnimFast = false;
	/// <summary>
	/// Time scale saved by slowstart so slowend can restore it when fast mode is off; starts at 1,
	/// normal speed.
	/// </summary>
	private float oldTime = 1;
   
	private Animation _animation = null;
	/// <summary>
	/// Last order given to PlayOrder; the repeat coroutines replay it through eOrder, the fire*
	/// event handlers branch on it, and AddEffectGameObject looks up effect data with it.
	/// </summary>
	private EOrderType _eOrder = EOrderType.None;
	public EOrderType eOrder { set { _eOrder = value; } get { return _eOrder; } }
	/// <summary>
	/// Unit state written only by PlayOrder; ReadyCheck and ClickCameraCheck gate input on it,
	/// cameraend skips while it is Skill, and SetStartEffect chooses its branch from it.
	/// </summary>
	EUtil.EMobState _eMobState = EUtil.EMobState.Wait;
	public EUtil.EMobState eMobState { set { _eMobState = value; } get { return _eMobState; } }
	
	Body _owner = null;
	protected GameObject _toolEffect = null;
	public GameObject ToolEffect
	{
		set{ _toolEffect = value;}
		get{ return _toolEffect;}
	}

	/// <summary>
	/// Durations in seconds that PlayOrder passes to the follow-up coroutines: ActionTime for
	/// DashAction and the three Start* orders, AttackTime for all four attack orders, Skill00Time
	/// or Skill01Time for skills, and HitTime, DefenceTime and WinTime for their orders.
	/// </summary>
	public float ActionTime;
	public float AttackTime;
	public float DefenceTime;
	public float HitTime;
	public float HitDownTime;
	public float MoveTime;
	public float MoveBackTime;
	public float Skill00Time;
	public float Skill01Time;
	public float StandTime;
	public float WinTime;

	/// <summary>
	/// RangeAttackCount counts range hit events since the last RangeAttack or RangeSkill order.
	/// RangeAttackMaxCount is copied from Skill0EventCnt or Skill1EventCnt by skill type; with any
	/// other type it keeps its previous value. For example, with Skill0EventCnt = 3, the third
	/// counted event in firerangeattack gives the owner its turn back.
	/// </summary>
	public int RangeAttackCount;
	public int RangeAttackMaxCount;
	public int AttackEventCnt;
	public int Skill0EventCnt;
	public int Skill1EventCnt;

	/// <summary>
	/// Must run before orders or events need the owner, since almost every path reads _owner.
	/// </summary>
	public void Init(Body owner) {
		_owner = owner;
		_anim = GetComponent<Animator>();
		_animation = GetComponent<Animation>();
	}

	/// <summary>
	/// False while an attack, dash action or skill sequence is running; the follow-up coroutines
	/// end that state by ordering Stand. Hit, Move, Defense and the other states return true.
	/// </summary>
	public bool ReadyCheck() {
		if (_eMobState== EUtil.EMobState.Attack || _eMobState == EUtil.EMobState.Action || _eMobState==EUtil.EMobState.Skill)
			return false;

		return true;
	}
	/// <summary>
	/// Unlike ReadyCheck, this blocks during Move and allows Attack.
	/// </summary>
	public bool ClickCameraCheck() {
		if (_eMobState == EUtil.EMobState.Action || _eMobState == EUtil.EMobState.Skill || _eMobState == EUtil.EMobState.Move)
			return false;
		
		return true;
	}

	void Update() {
	}

	public void PlayOrder(EOrderType eOrder) {
		// The order is stored before the _anim test, so eOrder changes even when no Animator is
		// present.
		_eOrder = eOrder;
		if (null == _anim)
			return;

		switch (_eOrder) {
			// Move only clears the Stand bool; the clip change is left to the Animator
			// controller's transitions.
			case EOrderType.Move:
				_eMobState = EUtil.EMobState.Move;
				_anim.SetBool ("Stand", false);
				break;
			// Chain: Action clip, then DashActionBack after ActionTime refreshes skill points, and
			// 0.1 s later DashActionBackDetail issues DashSkillMove.
			case EOrderType.DashAction:
				_eMobState = EUtil.EMobState.Action;
				_anim.Play("Action");
				if (CFunc.isfast)
					isAnimFast = true;
				else
					isAnimFast = false;

				StartCoroutine(DashActionBack(ActionTime));
				break;
			// The two dash move phases set Attack or Skill state, so ReadyCheck already returns
			// false during the run-up, before the hit clip starts.
			case EOrderType.DashAttackMove:
				_owner.SetDashEffect(true);
				_eMobState = EUtil.EMobState.Attack;
				_anim.SetBool ("Stand", false);
				break;
			case EOrderType.DashSkillMove:
				_owner.SetDashEffect(false);
				_eMobState = EUtil.EMobState.Skill;
				_anim.SetBool ("Stand", false);
				break;
			// DashBack, like Miss below, only records the order.
			case EOrderType.DashBack:
				break;
			case EOrderType.Stand:
				_eMobState = EUtil.EMobState.Stand;
				_anim.SetBool ("Stand", true);
				break;
			// Starting at normalized time 0.01 restarts the clip even if it is already playing;
			// HitBack later resets only the state, not the clip or the turn.
			case EOrderType.Hit:
				_eMobState = EUtil.EMobState.Hit;
				_anim.Play ("Hit", 0, 0.01f);
				StartCoroutine(HitBack(HitTime));
				break;
			case EOrderType.Win:
				_eMobState = EUtil.EMobState.Win;
				_anim.Play ("Win");
				StartCoroutine(WinBack(WinTime));
				break;
			// No coroutine follows HitDown, so the state stays HitDown until another order such as
			// StandUp arrives.
			case EOrderType.HitDown:
				_eMobState = EUtil.EMobState.HitDown;
				_anim.Play("HitDown");
				break;
			case EOrderType.Defense:
				_eMobState = EUtil.EMobState.Defense;
				_anim.Play ("Defence");
				StartCoroutine(DefenseBack(DefenceTime));
				break;
			case EOrderType.Attack:
				_eMobState = EUtil.EMobState.Attack;
				_anim.Play ("Attack00", 0, 0.01f);
				SetStartEffect(_eMobState);
				StartCoroutine(AttackBack(AttackTime));
				break;
			// AttackBack gets bRangeSkill = true, so it does not return the turn; firerangeattack
			// does that once RangeAttackCount reaches RangeAttackMaxCount. Each repeat of this
			// order resets the counter to 0.
			case EOrderType.RangeAttack:
				_eMobState = EUtil.EMobState.Attack;
				RangeAttackCount=0;
				EUtil.SkillModeType eType01 = CFunc.GetPlaySkillAniType(_owner);
				if (eType01 == EUtil.SkillModeType.Skill00) {
					RangeAttackMaxCount = Skill0EventCnt;
				} else if (eType01 == EUtil.SkillModeType.Skill01) {
					RangeAttackMaxCount = Skill1EventCnt;
				}

				_anim.Play ("Attack00", 0, 0.01f);
				SetStartEffect(_eMobState);
				StartCoroutine(AttackBack(AttackTime,true));	// 범위 공격일때 attack
				break;
			case EOrderType.BuffAttack:
				_eMobState = EUtil.EMobState.Attack;
				_anim.Play ("Attack00", 0, 0.01f);
				SetStartEffect(_eMobState);
				StartCoroutine(BuffAttackBack(AttackTime));
				break;
			// Setting Stand true lets the controller return to standing after the clip, and
			// DashAttackBack moves the unit back to DashOriginPos.
			case EOrderType.DashAttack:
				_eMobState = EUtil.EMobState.Attack;
				_owner.SetDashEffect(false);
				_anim.SetBool ("Stand", true);
				_anim.Play ("Attack00", 0, 0.01f);
				SetStartEffect(_eMobState);
				StartCoroutine(DashAttackBack(AttackTime));
				break;
			// StartSkill leads to Skill after ActionTime, as StartBuffSkill leads to BuffSkill and
			// StartRangeSkill leads to RangeSkill.
			case EOrderType.StartSkill:
				_eMobState = EUtil.EMobState.Action;

				_anim.Play("Action", 0, 0.01f);
				if (CFunc.isfast)
					isAnimFast = true;
				else
					isAnimFast = false;
				StartCoroutine(StartSkillBack(ActionTime));
				break;
			// Any skill type other than Skill00, including None, uses Skill01Time and Skill01's
			// repeat count.
			case EOrderType.Skill:
			{
					_eMobState = EUtil.EMobState.Skill;
					string szAniName=CFunc.GetPlaySkillAniName(_owner);
					_anim.Play(szAniName,0,0.01f);
					SetStartEffect(_eMobState);
					EUtil.SkillModeType eType = CFunc.GetPlaySkillAniType(_owner);
					
					if (eType == EUtil.SkillModeType.Skill00) {
						StartCoroutine(DefaultSkillBack(EUtil.SkillModeType.Skill00,Skill00Time));
					} else {
						StartCoroutine(DefaultSkillBack(EUtil.SkillModeType.Skill01,Skill01Time));
					}
				}
				break;
			case EOrderType.StartBuffSkill:
				_eMobState = EUtil.EMobState.Action;

				_anim.Play("Action", 0, 0f);
				if (CFunc.isfast)
					isAnimFast = true;
				else
					isAnimFast = false;

				StartCoroutine(StartBuffSkillBack(ActionTime));
				break;
			// The duration here is chosen by comparing the clip name with "Skill00", not by skill
			// type as in the other skill cases.
			case EOrderType.BuffSkill:
			{
					_eMobState = EUtil.EMobState.Skill;
					string szAniName=CFunc.GetPlaySkillAniName(_owner);
					_anim.Play(szAniName,0, 0f);
					SetStartEffect(_eMobState);

					if( szAniName.Equals("Skill00")) {
						StartCoroutine(BuffSkillBack(Skill00Time));
					} else {
						StartCoroutine(BuffSkillBack(Skill01Time));
					}
				}
				break;
			case EOrderType.StartRangeSkill:
				_eMobState = EUtil.EMobState.Action;

				_anim.Play("Action", 0, 0.05f);
				if (CFunc.isfast)
					isAnimFast = true;
				else
					isAnimFast = false;

				StartCoroutine(StartRangeSkillBack(ActionTime));
				break;
			// RangeSkillBack handles repeats and the return to Stand but never sets MyTurn;
			// firerangeattack hands the turn back when the event count reaches the maximum.
			case EOrderType.RangeSkill:
			{
					_eMobState = EUtil.EMobState.Skill;
					RangeAttackCount=0;

					EUtil.SkillModeType eType0 = CFunc.GetPlaySkillAniType(_owner);
					if (eType0 == EUtil.SkillModeType.Skill00) {
						RangeAttackMaxCount = Skill0EventCnt;
					} else if (eType0 == EUtil.SkillModeType.Skill01) {
						RangeAttackMaxCount = Skill1EventCnt;
					}

					string szAniName= CFunc.GetPlaySkillAniName(_owner);
					_anim.Play(szAniName, 0, 0.01f);
					SetStartEffect(_eMobState);

					if (eType0 == EUtil.SkillModeType.Skill00) {
						StartCoroutine(RangeSkillBack(EUtil.SkillModeType.Skill00,Skill00Time,true));	// 번위 스킬옵션에서 쓰이면 attack으로 판단함
					} else {
						StartCoroutine(RangeSkillBack(EUtil.SkillModeType.Skill01,Skill01Time,true));
					}
				}
				break;
			case EOrderType.DashSkill:
				{
					_eMobState = EUtil.EMobState.Skill;
					_owner.SetDashEffect(false);
					_anim.SetBool ("Stand", true);
					string szAniName = CFunc.GetPlaySkillAniName(_owner);
					_anim.Play (szAniName, 0, 0.01f);
					SetStartEffect(_eMobState);
					
					EUtil.SkillModeType eType3 = CFunc.GetPlaySkillAniType(_owner);
					
					if (eType3 == EUtil.SkillModeType.Skill00) {
						StartCoroutine (DashSkillBack (EUtil.SkillModeType.Skill00,Skill00Time));
					} else {
						StartCoroutine (DashSkillBack (EUtil.SkillModeType.Skill01,Skill01Time));
					}
				}
				break;
			// Besides the Die bool, this marks the owner dead; for a non-hero it also clears the
			// enemy selection if that selection was this unit's slot.
			case EOrderType.Die:
				_eMobState = EUtil.EMobState.Die;
				_anim.SetBool ("Die", true);

				_owner.IsDie = true;
				if (!_owner.Hero)
				{
					if (_owner.eSlotNum == SingletonMono<Managers>.I.Mob.SelectEnemyMob)
					{
						SingletonMono<Managers>.I.Mob.SelectEnemyMob = MobSlot.None;
					}
				}
				break;
			case EOrderType.StandUp:
				_eMobState = EUtil.EMobState.StandUp;
				_anim.Play("StandUp");
				break;
			case EOrderType.Miss:
				break;
			default:
				break;
		}
	}


	/// <summary>
	/// Each coroutine tests _owner after every wait so a follow-up stops when the owner no longer
	/// exists; HitBack changes only the state.
	/// </summary>
	IEnumerator HitBack(float Time) {
		yield return new WaitForSeconds (Time);
		if (null == _owner)
			yield break;
		_eMobState = EUtil.EMobState.Stand;
	}
	
	/// <summary>
	/// Standing comes first, then IsDefense and MyTurn are set on the owner.
	/// </summary>
	IEnumerator DefenseBack(float Time) {
		yield return new WaitForSeconds (Time);
		if (null == _owner)
			yield break;
		PlayOrder(EOrderType.Stand);
		_owner.IsDefense = true;
		_owner.MyTurn = true;
	}
	/// <summary>
	/// Repeat rule: RepeatCount is left at 1 after each finished sequence. With AttackCnt = 3, the
	/// first wait sees 3 &gt; 1 and replays (RepeatCount 2), the second sees 3 &gt; 2 and replays
	/// (3), and the third sees 3 &gt; 3 false, resets to 1 and stands. The clip plays three times
	/// in all.
	/// </summary>
	IEnumerator AttackBack(float Time,bool bRangeSkill=false) {
		yield return new WaitForSeconds (Time);
		if (null == _owner)
			yield break;
		// PlayOrder(eOrder) replays whatever order was stored last, which is this one unless
		// another order arrived during the wait.
		if(_owner.Stat.MyData.AttackCnt>_owner.RepeatCount) {
			PlayOrder(eOrder);
			_owner.RepeatCount=_owner.RepeatCount+1;
			yield break;
		}
		// Resetting before Stand means the next attack sequence starts counting from 1 again.
		_owner.RepeatCount=1;
		PlayOrder(EOrderType.Stand);

		if (false == bRangeSkill)	// 범위스킬은 연출 연속때문에 이벤트 순서 처리 하게됨
			_owner.MyTurn = true;
	}
	
	IEnumerator WinBack(float Time) {
		yield return new WaitForSeconds (Time);
		if (null == _owner)
			yield break;
		PlayOrder(EOrderType.Stand);
	}
	IEnumerator BuffAttackBack(float Time) {
		yield return new WaitForSeconds (Time);
		if (null == _owner)
			yield break;
		PlayOrder(EOrderType.Stand);
		_owner.MyTurn = true;
	}
	
	/// <summary>
	/// Skill points are refreshed for the owner's current SkillMode before the 0.1 s delay in
	/// DashActionBackDetail.
	/// </summary>
	IEnumerator DashActionBack(float Time) {
		yield return new WaitForSeconds (Time);
		
		if (null == _owner)
			yield break;
		
		_owner.Cal.RestSetSkillPoint(_owner.SkillMode);

		StartCoroutine(DashActionBackDetail());
	}


	/// <summary>
	/// PlayOrder(DashSkillMove) turns the dash effect off, so it must be switched on again after
	/// that call to stay visible during the move.
	/// </summary>
	IEnumerator DashActionBackDetail() {
		yield return new WaitForSeconds (0.1f);
		
		if (null == _owner)
			yield break;
		PlayOrder(EOrderType.DashSkillMove);
		_owner.SetDashEffect(true);
	}

	IEnumerator StartRangeSkillBack(float Time) {
		yield return new WaitForSeconds (Time);
		if (null == _owner)
			yield break;
		PlayOrder(EOrderType.RangeSkill);
	}
	 

	IEnumerator StartSkillBack(float Time) {
		yield return new WaitForSeconds (Time);
		
		if (null == _owner)
			yield break;
		PlayOrder(EOrderType.Skill);
	}
	IEnumerator StartBuffSkillBack(float Time) {
		yield return new WaitForSeconds (Time);
		if (null == _owner)
			yield break;
		PlayOrder(EOrderType.BuffSkill);
	}

	/// <summary>
	/// Same repeat rule as AttackBack, but using Skill0Cnt or Skill1Cnt. Any other skill type keeps
	/// a count of 1, so 1 &gt; RepeatCount is false and the skill never repeats.
	/// </summary>
	IEnumerator RangeSkillBack(EUtil.SkillModeType skillModeType, float Time , bool bRangeSkill=false) {
		yield return new WaitForSeconds (Time);
		if (null == _owner)
			yield break;

		// Default used when skillModeType is neither Skill00 nor Skill01.
		int curSkillCnt = 1;
		
		if (skillModeType == EUtil.SkillModeType.Skill00) {
			curSkillCnt = _owner.Stat.MyData.Skill0Cnt;
		} else if (skillModeType == EUtil.SkillModeType.Skill01) {
			curSkillCnt = _owner.Stat.MyData.Skill1Cnt;
		}

		if(curSkillCnt>_owner.RepeatCount) {
			PlayOrder(eOrder);
			_owner.RepeatCount=_owner.RepeatCount+1;
			yield break;
		}
		_owner.RepeatCount=1;
		PlayOrder(EOrderType.Stand);


		if (_owner.Hero && false == SingletonMono<Managers>.I.Map.IsBossMap && SingletonMono<Managers>.I.Battle.DungeonType != EUtil.DungeonType.Daily) {
			CFunc.MCamera ().EndCameraEffectBattleReady ();
		}
	}

	
	/// <summary>
	/// After repeats, ZoonInEnd is started before PlayOrder(Stand), so the zoom ends and the turn
	/// returns 0.2 s after the unit stands. PlayOrder's Skill case never passes bRangeSkill, so
	/// ZoonInEnd receives false.
	/// </summary>
	IEnumerator DefaultSkillBack(EUtil.SkillModeType skillModeType,float Time, bool bRangeSkill=false) {
		yield return new WaitForSeconds (Time);
		if (null == _owner)
			yield break;

		int curSkillCnt = 1;
		
		if (skillModeType == EUtil.SkillModeType.Skill00) {
			curSkillCnt = _owner.Stat.MyData.Skill0Cnt;
		} else if (skillModeType == EUtil.SkillModeType.Skill01) {
			curSkillCnt = _owner.Stat.MyData.Skill1Cnt;
		}

		if(curSkillCnt>_owner.RepeatCount) {
			PlayOrder(eOrder);
			_owner.RepeatCount=_owner.RepeatCount+1;
			yield break;
		}
		_owner.RepeatCount=1;

		// Runs on this component, so it keeps going after this coroutine ends.
		StartCoroutine (ZoonInEnd (bRangeSkill));
		PlayOrder(EOrderType.Stand);
	}

	/// <summary>
	/// Camera effects are limited to heroes outside boss maps and daily dungeons, matching the
	/// gates of the camera and slow-motion events; MyTurn is set only when bRangeSkill is false.
	/// </summary>
	IEnumerator ZoonInEnd(bool bRangeSkill) {
		yield return new WaitForSeconds (0.2f);
		if (null == _owner)
			yield break;

		if (_owner.Hero && false == SingletonMono<Managers>.I.Map.IsBossMap && SingletonMono<Managers>.I.Battle.DungeonType != EUtil.DungeonType.Daily) {
			CFunc.MCamera().EndCameraEffectBackZoomIn();
		}

		if (false == bRangeSkill) {
			_owner.MyTurn = true;
		} else {
			Debug.LogError("ZoonInEnd MyTurn is false");
		}

	}
	
	/// <summary>
	/// Buff skills do not repeat; standing, turn return and camera end all happen after one play.
	/// </summary>
	IEnumerator BuffSkillBack(float Time) {
		yield return new WaitForSeconds (Time);
		if (null == _owner)
			yield break;
		PlayOrder(EOrderType.Stand);
		_owner.MyTurn = true;

		if (_owner.Hero && false == SingletonMono<Managers>.I.Map.IsBossMap && SingletonMono<Managers>.I.Battle.DungeonType != EUtil.DungeonType.Daily) {
			CFunc.MCamera().EndCameraEffectBattleReady();
		}

	}
	
	/// <summary>
	/// After the last repeat, TeleportEffect1 is placed where the unit is now. The coroutine waits
	/// 0.15 s, shows it and moves the body back to DashOriginPos. It then returns the turn and
	/// stands, and 0.01 s later shows TeleportEffect2 at the origin.
	/// </summary>
	IEnumerator DashAttackBack(float Time) {
		yield return new WaitForSeconds (Time);
		if (null == _owner)
			yield break;
		if(_owner.Stat.MyData.AttackCnt>_owner.RepeatCount) {
			PlayOrder(eOrder);
			_owner.RepeatCount=_owner.RepeatCount+1;
			yield break;
		}
		_owner.RepeatCount=1;
		
		// The position is taken before the move back, so the first effect marks the spot the unit
		// leaves.
		_owner.TeleportEffect1.transform.position = transform.position;

		yield return new WaitForSeconds(0.15f);
		
		if (null == _owner)
			yield break;
		
		_owner.TeleportEffect1.SetActive(true);
		// MovePosition on the rigidbody is applied by the physics step rather than by setting the
		// transform directly.
		_owner.rigidbody.MovePosition(_owner.DashOriginPos);
		_owner.MyTurn = true;
		PlayOrder(EOrderType.Stand);
		
		yield return new WaitForSeconds(0.01f);
		
		if (null == _owner)
			yield break;
		
		_owner.TeleportEffect2.SetActive(true);
		_owner.TeleportEffect2.transform.position = _owner.DashOriginPos;
	}
	

	/// <summary>
	/// The first wait adds 0.2 s to the skill time. Unlike DashAttackBack, the teleport starts at
	/// once and the turn is returned 0.2 s later, after the camera effect ends.
	/// </summary>
	IEnumerator DashSkillBack(EUtil.SkillModeType skillModeType,float Time) {
		yield return new WaitForSeconds (Time+0.2f);
		if (null == _owner)
			yield break;
		int curSkillCnt = 1;
		
		if (skillModeType == EUtil.SkillModeType.Skill00) {
			curSkillCnt = _owner.Stat.MyData.Skill0Cnt;
		} else if (skillModeType == EUtil.SkillModeType.Skill01) {
			curSkillCnt = _owner.Stat.MyData.Skill1Cnt;
		}

		if(curSkillCnt>_owner.RepeatCount) {
			PlayOrder(eOrder);
			_owner.RepeatCount=_owner.RepeatCount+1;
			yield break;
		}
		_owner.RepeatCount=1;

		// Clearing the camera target here checks only the daily dungeon, not boss maps, unlike the
		// other camera calls in this component.
		if (_owner.Hero && SingletonMono<Managers>.I.Battle.DungeonType != EUtil.DungeonType.Daily) {
			CFunc.MCamera ().target=null;
		}


		_owner.TeleportEffect1.transform.position = transform.position;
		_owner.TeleportEffect1.SetActive(true);
		_owner.rigidbody.MovePosition(_owner.DashOriginPos);
		
		yield return new WaitForSeconds(0.2f);
		
		if (null == _owner)
			yield break;
		
		if (_owner.Hero && false == SingletonMono<Managers>.I.Map.IsBossMap && SingletonMono<Managers>.I.Battle.DungeonType != EUtil.DungeonType.Daily) {
			CFunc.MCamera().EndCameraEffectBattleReady();
		}

		_owner.MyTurn = true;
		PlayOrder(EOrderType.Stand);
		
		
		_owner.TeleportEffect2.SetActive(true);
		_owner.TeleportEffect2.transform.position = _owner.DashOriginPos;
	}
	
	/// <summary>
	/// Builds the effect for the current order from CFunc.GetEffectData and returns null when there
	/// is no entry, the name is empty or the name is "-1". keyPoint 100 parents to the opposing
	/// side's center and 101 to the owner's own side. Any other keyPoint parents to that body dummy
	/// on the owner. Prefabs are loaded from Resources under "Effect/".
	/// </summary>
	GameObject AddEffectGameObject() {
		EffectData.EffectInfo? pEffectInfo = CFunc.GetEffectData(_owner, _eOrder);

		if (null == pEffectInfo)	// 공격 및 스킬이펙트
			return null;

		if (pEffectInfo.Value.EffectName == string.Empty || pEffectInfo.Value.EffectName  =="-1")
			return null;
		
		GameObject obj = null;
		// Center-anchored effects are only created while Mob.AllEffect is null; otherwise the
		// method returns null.
		if (pEffectInfo.Value.keyPoint == 100 || pEffectInfo.Value.keyPoint == 101) {
			if (null != SingletonMono<Managers>.I.Mob.AllEffect)
				return null;
			obj = Instantiate(Resources.Load("Effect/" + pEffectInfo.Value.EffectName)) as GameObject;
			if (false == obj)
				return null;

			obj.name = pEffectInfo.Value.EffectName;   // Clone제거 나중에 연결시 버그발생해서 이름제거함

			
			if (pEffectInfo.Value.keyPoint == 100) {
				if (_owner.Hero) {
					obj.transform.parent = CFunc.tEnemyCenter;
				} else {
					obj.transform.parent = CFunc.tMyCenter;
				}
			} else if (pEffectInfo.Value.keyPoint == 101) {
				if (_owner.Hero) {
					obj.transform.parent = CFunc.tMyCenter;
				} else {
					obj.transform.parent = CFunc.tEnemyCenter;
				}			
			}
			
			Vector3 vPos1 = Vector3.zero;
			vPos1.x = obj.transform.localPosition.x;
			vPos1.y = obj.transform.localPosition.y-0.2f;
			vPos1.z = obj.transform.localPosition.z;
			obj.transform.localPosition = Vector3.zero;
		} else {
			obj = Instantiate(Resources.Load("Effect/" + pEffectInfo.Value.EffectName)) as GameObject;
			if (false == obj)
				return null;

			obj.name = pEffectInfo.Value.EffectName;   // Clone제거 나중에 연결시 버그발생해서 이름제거함
			// Body-dummy effects sit at a local y of 0.2 minus the owner's Height; with Height 1.5
			// that gives y = -1.3 below the dummy. The effect is then scaled by the owner's Size.
			obj.transform.parent = CFunc.GetBodyDummy(_owner, pEffectInfo.Value.keyPoint);
			obj.transform.localPosition = Vector3.zero;
			
			Vector3 vPos = Vector3.zero;
			vPos.x = obj.transform.localPosition.x;
			// Starts from zero because the local position was reset on the previous line.
			vPos.y = obj.transform.localPosition.y-_owner.Stat.MyData.Height;
			vPos.z = obj.transform.localPosition.z;
			
			if(false == _owner.Hero)
			{
				obj.transform.localRotation = Quaternion.Euler(_owner.Rot);
			}

			obj.transform.forward = _owner.transform.forward;
			
			vPos.y = vPos.y+0.2f;
			obj.transform.localPosition = vPos;
			CFunc.ReLocalScale(obj, _owner.Stat.MyData.Size);
		}
		return obj;
	}

	/// <summary>
	/// Kind of effect last handled by firerangeattack; it is a field, so it keeps its value between
	/// events and when the target list is empty.
	/// </summary>
	EUtil.RangeEffectType eEffectType;
	/// <summary>
	/// Animation event for hits that are not range hits. In tool mode it only shows a preview
	/// through the AnimTest component on the "UI" object. Buff orders skip the hit loop but still
	/// spawn the effect.
	/// </summary>
	public void fireattack() {		// 범위 동작이 아닌 단일 공격
		if (null == _owner)
			return;
		
		if (CFunc.isToolMode) {
			GameObject ui =  GameObject.Find("UI") as GameObject;
			AnimTest test = ui.GetComponent<AnimTest>();
			test.SetEffect();
		} else {
			bool bComboBreaker=false;
			// Range orders are left to firerangeattack so the same event does not hit twice.
			if(_eOrder == EUtil.EOrderType.RangeAttack || _eOrder==EUtil.EOrderType.RangeSkill) {
				return;
			}
			if(_eOrder != EUtil.EOrderType.BuffAttack && _eOrder!=EUtil.EOrderType.BuffSkill) {	// 버프 일때는 TargetList가 existAttackData 안에 넣지 않음
				if (null == _owner.TargetList)
					return;

				// Each live target is hit once. bComboBreaker is overwritten on every call, so the
				// last target's result decides the buff handling below.
				for(int i=0; i<_owner.TargetList.Count; i++) {
					if ( (bool)_owner.TargetList[i])
							_owner.TargetList[i].SetHit(_owner, out bComboBreaker);
				}

				// Buff hits and AttackedBuffApply run after the loop, once per event rather than
				// once per target.
				_owner.SetAttackBuffHit(bComboBreaker);		//스킬 aniIndex 버프 필드값이어야 하므로 짤라야함 
				_owner.SetAddBuffHit(bComboBreaker);			// attack  addbuff 효과 동시에 집어넣는 연출 
				
				if(bComboBreaker) {
					SingletonMono<Managers>.I.Mob.AttackedBuffApply(_owner, false);		// 한번만 대미지 받아야 하므로 제일 마지막에 대미지를 업데이트 한다.
				}
			}
			GameObject effect = AddEffectGameObject();		// 이펙트 공격 타입 유지
		}
		
	}
	/// <summary>
	/// Animation event for range orders. For each live target it spawns one effect and decides how
	/// the hit lands: through a Projectile, through a LineEffect in the effect's children, or
	/// directly when neither is present.
	/// </summary>
	public void firerangeattack() {
		if (null == _owner)
			return;
		
		if (CFunc.isToolMode) {

		} else {
			bool bComboBreaker=false;
			if (_eOrder != EUtil.EOrderType.RangeAttack && _eOrder != EUtil.EOrderType.RangeSkill)
				return;
			EffectData.EffectInfo? pEffectInfo = CFunc.GetEffectData(_owner, _eOrder);

			if (null == _owner.TargetList)
				return;
			
			// eEffectType is overwritten per target, so the last live target's effect kind decides
			// whether this event is counted below.
			for(int i=0; i<_owner.TargetList.Count; i++) {
				if ( (bool)_owner.TargetList[i]) {
					bool bProjectile = false;
					GameObject effect = AddEffectGameObject();		// 이펙트 공격 타입 유지
					if(null != effect ) {
						// The Projectile gets the target and keyPoint; this method applies no hit
						// for it.
						Projectile pProj = effect.GetComponent<Projectile>();
						if(null != pProj) {
							eEffectType = EUtil.RangeEffectType.Projectile;
							pProj.Init(_owner, _owner.TargetList[i], pEffectInfo.Value.keyPoint);
							bProjectile=true;
						}
						
						// A LineEffect gets the owner's dummy 0 as its start point, and the hit is
						// applied immediately.
						LineEffect pLine = effect.GetComponentInChildren<LineEffect>();
						if( null != pLine) {
							eEffectType = EUtil.RangeEffectType.Line;
							pLine.Init(_owner, _owner.TargetList[i], CFunc.GetBodyDummy(_owner,0));
							_owner.TargetList[i].SetHit(_owner, out bComboBreaker);	// 이펙트 없는 범위에서 사용함
							bProjectile=true;
						}
					}
					
					// With no effect, or an effect without either component, the hit is applied
					// directly and the event is marked End.
					if (false == bProjectile) {
						eEffectType = EUtil.RangeEffectType.End;
						_owner.TargetList[i].SetHit(_owner, out bComboBreaker);
					}
				}
			}

			// Only End events are counted toward RangeAttackMaxCount. Events where the last target
			// got a projectile or line are not counted here, so this method does not return the
			// turn for them.
			if (EUtil.RangeEffectType.End == eEffectType) {
				RangeAttackCount++;
				if (RangeAttackMaxCount <= RangeAttackCount) {
					_owner.MyTurn = true;
				}
			}

			_owner.SetAttackBuffHit(bComboBreaker);		//스킬 aniIndex 버프 필드값이어야 하므로 짤라야함 
			_owner.SetAddBuffHit(bComboBreaker);			// attack  addbuff 효과 동시에 집어넣는 연출 아니라면 aniIndex 보고 집어넣는다
			if(bComboBreaker) {
				SingletonMono<Managers>.I.Mob.AttackedBuffApply(_owner, false);		// 한번만 대미지 받아야 하므로 제일 마지막에 대미지를 업데이트 한다.
			}
		}
	}

	public void fireskill() {
	}

	/// <summary>
	/// Applies buffs only for BuffAttack and BuffSkill orders, to every live target, then spawns
	/// the order's effect and the owner's own added buff.
	/// </summary>
	public void firebuff() {
		if (null == _owner)
			return;
		
		if (CFunc.isToolMode) {
			
		} else {
			if (_eOrder == EUtil.EOrderType.BuffAttack || _eOrder == EUtil.EOrderType.BuffSkill) {
				if (null == _owner.TargetList)
					return;
				for(int i=0; i<_owner.TargetList.Count; i++) {
					if ( (bool)_owner.TargetList[i])
						_owner.TargetList[i].SetBuffHit(_owner,false, false);
				}
				GameObject effect = AddEffectGameObject();		// 이펙트 공격 타입 유지
				_owner.SetAddBuffHit(true);
			}
		}
	}

	/// <summary>
	/// In tool mode this only shows a preview effect; otherwise it shows the owner's common defense
	/// effect.
	/// </summary>
	public void firedefence() {
		if (null == _owner)
			return;

		if (CFunc.isToolMode) {
			GameObject ui =  GameObject.Find("UI") as GameObject;
			AnimTest test = ui.GetComponent<AnimTest>();
			test.SetEffect();
		} else {
			_owner.SetCommonDefenseEffect();
		}
	}
	
	/// <summary>
	/// DieBack is skipped in tool mode.
	/// </summary>
	public void firedie() {
		if (null == _owner)
			return;
		if (CFunc.isToolMode) {

		} else {
			_owner.DieBack();
		}
	}

	/// <summary>
	/// Plays the boss cry sound without needing an owner.
	/// </summary>
	public void firebosscry() {
		SingletonMono<Managers>.I.Sound.EffectSoundPlay(CM_SOUND.SFX_Raid_Cry);
	}

	/// <summary>
	/// SetStartEffect receives Action here.
	/// </summary>
	public void firedashaction() {
		if (null == _owner)	 // owner가 없음
			return;
		
		if (CFunc.isToolMode) {
			GameObject ui =  GameObject.Find("UI") as GameObject;
			AnimTest test = ui.GetComponent<AnimTest>();
			test.SetEffect();
		} else {
			SetStartEffect(EUtil.EMobState.Action);
		}
	}

	#region animEvent
	/// <summary>
	/// Sets Time.timeScale to the event's float parameter and saves the previous scale. For
	/// example, 0.3 runs the game at 30 % speed until slowend. It is skipped in fast mode, on boss
	/// maps, in daily dungeons, for non-heroes and when no skill mode is set.
	/// </summary>
	public void slowstart(AnimationEvent aEv) {
		if( CFunc.isfast )
			return;

		
		if(SingletonMono<Managers>.I.Map.IsBossMap || SingletonMono<Managers>.I.Battle.DungeonType == EUtil.DungeonType.Daily)
			return;

		
		if(!_owner.Hero)
			return;

		if(EUtil.SkillModeType.None== _owner.SkillMode)
			return;


		// Saved before the change so slowend can restore it.
		oldTime = Time.timeScale;
		Time.timeScale = aEv.floatParameter;
		int nStartTime = aEv.intParameter;
	}

	/// <summary>
	/// Same gates as slowstart except fast mode. When fast mode is on, the scale becomes
	/// EtcData.GameSpeed; otherwise it becomes oldTime. The value is written to the option TimeSc
	/// first so the option and Time.timeScale agree.
	/// </summary>
	public void slowend(AnimationEvent aEv) {
		if(SingletonMono<Managers>.I.Map.IsBossMap || SingletonMono<Managers>.I.Battle.DungeonType == EUtil.DungeonType.Daily)
			return;
		
		
		if(!_owner.Hero)
			return;
		
		if(EUtil.SkillModeType.None== _owner.SkillMode)
			return;

		// If fast mode was turned on after slowstart, the saved scale is ignored in favor of the
		// game speed setting.
		if (CFunc.isfast) {
			CFunc.GetOption().TimeSc=EtcData.GameSpeed;
		} else {
			CFunc.GetOption().TimeSc = oldTime;
		}
		Time.timeScale = CFunc.GetOption().TimeSc;
	}	

	// 카메라 앞으로 하고 숨겨져있던것들 보여주고 몹선택 보여줌
	public void screenon() {
		// No fast-mode check here, so ground and gauges are shown again even when screenoff
		// returned early.
		if(SingletonMono<Managers>.I.Map.IsBossMap || SingletonMono<Managers>.I.Battle.DungeonType == EUtil.DungeonType.Daily)
			return;
		if(!_owner.Hero)
			return;
		
			
		CFunc.ActiveAllGroundAndMonsterGauge(true);
		SingletonMono<Managers>.I.Mob.FocusTargetVisible(_owner,true);
	}

    /// <summary>
    /// Hides ground and monster gauges and the focus target while a hero's animation runs, with the
    /// same skip conditions as slowstart.
    /// </summary>
    public void screenoff() {
		if( CFunc.isfast )
			return;

		if(SingletonMono<Managers>.I.Map.IsBossMap || SingletonMono<Managers>.I.Battle.DungeonType == EUtil.DungeonType.Daily)
			return;
		if(!_owner.Hero)
			return;
		CFunc.ActiveAllGroundAndMonsterGauge(false);
		SingletonMono<Managers>.I.Mob.FocusTargetVisible(_owner,false);
    }

	/// <summary>
	/// The event's float parameter is multiplied by the owner's Size, and the string parameter
	/// gives the tween duration. For example, 1.5 × Size 2 gives scale 3 over "0.5" seconds. The
	/// body and, if present, the shadow are scaled with iTween.
	/// </summary>
	public void sizechange(AnimationEvent aEv) {
		float fSc = aEv.floatParameter;
		fSc = fSc * _owner.Stat.MyData.Size;
		// Parsed with the invariant culture so "0.5" reads the same under any system locale; a
		// non-numeric string throws.
		float fTime=float.Parse(aEv.stringParameter, System.Globalization.CultureInfo.InvariantCulture);
		
		iTween.ScaleTo(_owner.resourceBody.gameObject, iTween.Hash("scale",new Vector3(fSc,fSc,fSc),"time",fTime));
		if (null != _owner.shadow)
			iTween.ScaleTo(_owner.shadow.gameObject, iTween.Hash("scale",new Vector3(fSc,fSc,fSc),"time",fTime));
	}
	
	/// <summary>
	/// Starts the camera effect numbered by the event's int parameter; numbers outside 0 to 14 do
	/// nothing. It has the same hero, map, dungeon and skill-mode gates as slowstart.
	/// </summary>
	public void camerastart(AnimationEvent aEv) {
		if (null == _owner)
			return;
		
		if (isAnimFast && CFunc.isfast)
			return;

		if(!_owner.Hero)
			return;

		if(SingletonMono<Managers>.I.Map.IsBossMap || SingletonMono<Managers>.I.Battle.DungeonType == EUtil.DungeonType.Daily)
			return;

		if(EUtil.SkillModeType.None== _owner.SkillMode)
			return;

		int nId = aEv.intParameter;
		float fTime=aEv.floatParameter;
		// A zero or negative float falls back to one second. For example, int 4, float 0 and
		// string "1" call StartCameraEffect4 with the owner's transform, 1.0 and bDash false.
		if (fTime <= 0)
			fTime = 1.0f;

		// The string "1" means no dash. Other strings keep bDash true.
		bool bDash = true;
		if (aEv.stringParameter.Equals("1"))
			bDash = false;
		
		// The string "2" marks effects that are skipped in Skill00 mode.
		if (_owner.SkillMode == EUtil.SkillModeType.Skill00 && aEv.stringParameter.Equals("2"))
			return;

		// Effects 2, 3, 5, 8 and 9 take no transform; the others are centered on the owner.
		switch (nId) {
			case 0:
				CFunc.MCamera().StartCameraEffect0(_owner.transform, fTime, bDash);
				break;
			case 1:
				CFunc.MCamera().StartCameraEffect1(_owner.transform, fTime, bDash);
				break;
			case 2:
				CFunc.MCamera().StartCameraEffect2(fTime, bDash);
				break;
			case 3:
				CFunc.MCamera().StartCameraEffect3(fTime, bDash);
				break;
			case 4:
				CFunc.MCamera().StartCameraEffect4(_owner.transform, fTime, bDash);
				break;
			case 5:
				CFunc.MCamera().StartCameraEffect5(fTime, bDash);
				break;
			case 6:
				CFunc.MCamera().StartCameraEffect6(_owner.transform, fTime, bDash);
				break;
			case 7:
				CFunc.MCamera().StartCameraEffect7(_owner.transform, fTime, bDash);
				break;
			case 8:
				CFunc.MCamera().StartCameraEffect8(fTime, bDash);
				break;
			case 9:
				CFunc.MCamera().StartCameraEffect9(fTime, bDash);
				break;
			case 10:
				CFunc.MCamera().StartCameraEffect10(_owner.transform, fTime, bDash);
				break;
			case 11:
				CFunc.MCamera().StartCameraEffect11(_owner.transform, fTime, bDash);
				break;
			case 12:
				CFunc.MCamera().StartCameraEffect12(_owner.transform, fTime, bDash);
				break;
			case 13:
				CFunc.MCamera().StartCameraEffect13(_owner.transform, fTime, bDash);
				break;
			case 14:
				CFunc.MCamera().StartCameraEffect14(_owner.transform, fTime, bDash);
				break;
		}

	}

	/// <summary>
	/// Ends the camera effect numbered by the int parameter, with the same gates as camerastart
	/// except fast mode.
	/// </summary>
	public void cameraend(AnimationEvent aEv) {
		if(!_owner.Hero)
			return;
		
		
		if(SingletonMono<Managers>.I.Map.IsBossMap || SingletonMono<Managers>.I.Battle.DungeonType == EUtil.DungeonType.Daily)
			return;
		
		if(EUtil.SkillModeType.None== _owner.SkillMode)
			return;



		// While the state is Skill the end event is ignored, so the camera effect continues
		// through the skill clip.
		if (_eMobState == EUtil.EMobState.Skill) {
			return;
		}

		int nId = aEv.intParameter;
		bool bDash = true;
		if (aEv.stringParameter.Equals("1"))
			bDash = false;

		switch (nId) {
		case 0:
			CFunc.MCamera().EndCameraEffect0(bDash);
			break;
		case 1:
			CFunc.MCamera().EndCameraEffect1(bDash);
			break;
		case 2:
			CFunc.MCamera().EndCameraEffect2(bDash);
			break;
		case 3:
			CFunc.MCamera().EndCameraEffect3(bDash);
			break;
		case 4:
			CFunc.MCamera().EndCameraEffect4(bDash);
			break;
		case 5:
			CFunc.MCamera().EndCameraEffect5(bDash);
			break;
		case 6:
			CFunc.MCamera().EndCameraEffect6(bDash);
			break;
		case 7:
			CFunc.MCamera().EndCameraEffect7(bDash);
			break;
		case 8:
			CFunc.MCamera().EndCameraEffect8(bDash);
			break;
		case 9:
			CFunc.MCamera().EndCameraEffect9(bDash);
			break;
		case 10:
			CFunc.MCamera().EndCameraEffect10(bDash);
			break;
		case 11:
			CFunc.MCamera().EndCameraEffect11(bDash);
			break;
		case 12:
			CFunc.MCamera().EndCameraEffect12(bDash);
			break;
		case 13:
			CFunc.MCamera().EndCameraEffect13(bDash);
			break;
		case 14:
			CFunc.MCamera().EndCameraEffect14(bDash);
			break;
		}
	}
#endregion

	/// <summary>
	/// Preview path: plays clips from normalized time 0.05 and resets the Die bool. Unlike
	/// PlayOrder, it sets no state, starts no coroutines and does not record the order. Move and
	/// Stand play directly; the other cases play only when CheckAnim accepts the clip name.
	/// </summary>
	public void ToolPlayOrder(EOrderType eOrder) {
		
		if (null == _anim)
			return;
		
		switch (eOrder) {
		case EOrderType.Move:
			_anim.Play("Move",0, 0.05f);
			_anim.SetBool ("Stand", false);
			break;
		case EOrderType.DashAction:
			if(CheckAnim ("Action"))
				_anim.Play ("Action", 0, 0.05f);
			_anim.SetBool ("Die", false);
			_anim.SetBool ("Stand", true);
			break;
		case EOrderType.Stand:
			_anim.Play("Stand",0 , 0.05f);
			_anim.SetBool ("Die", false);
			_anim.SetBool ("Stand", true);
			break;
		case EOrderType.Hit:
			if(CheckAnim ("Hit"))
				_anim.Play ("Hit", 0, 0.1f);
			_anim.SetBool ("Die", false);
			_anim.SetBool ("Stand", true);
			break;
		case EOrderType.HitDown:
			if(CheckAnim ("HitDown"))
				_anim.Play ("HitDown", 0, 0.05f);
			_anim.SetBool ("Die", false);
			_anim.SetBool ("Stand", true);
			break;
		case EOrderType.Defense:
			if(CheckAnim ("Defense"))
				_anim.Play ("Defense", 0, 0.05f);
			_anim.SetBool ("Die", false);
			_anim.SetBool ("Stand", true);
			break;
		case EOrderType.Attack:
			if(CheckAnim ("Attack00"))
				_anim.Play ("Attack00", 0, 0.05f);
			_anim.SetBool ("Die", false);
			_anim.SetBool ("Stand", true);
			break;
		case EOrderType.ToolSkill0:
			if(CheckAnim ("Skill00"))
				_anim.Play ("Skill00", 0, 0.05f);
			_anim.SetBool ("Die", false);
			_anim.SetBool ("Stand", true);
			break;
		case EOrderType.ToolSkill1:
			if(CheckAnim ("Skill01"))
				_anim.Play ("Skill01", 0, 0.05f);
			_anim.SetBool ("Die", false);
			_anim.SetBool ("Stand", true);
			break;
		case EOrderType.Die:
			if(CheckAnim ("Die"))
				_anim.Play ("Die", 0, 0.05f);
			_anim.SetBool ("Die", true);
			break;
		case EOrderType.StandUp:
			if(CheckAnim ("StandUp"))
				_anim.Play ("StandUp", 0, 0.05f);
			_anim.SetBool ("Die", false);
			_anim.SetBool ("Stand", true);
			break;
		default:
			break;
		}
	}

	bool CheckAnim(string szClip) {
		return false;
	}

	/// <summary>
	/// Branches on _eMobState, not on eState, so what appears depends on the state PlayOrder set.
	/// Attack and Skill spawn up to two start effects on the owner plus a hit effect on each live
	/// target. Action spawns the single dash start effect with a sound. Effect data comes from
	/// SkillData0, SkillData1 or AttackData by SkillMode, and -1 means no effect.
	/// </summary>
	private void SetStartEffect(EUtil.EMobState eState) {
		
		// In Attack and Skill states the Plus* fields are used; the Action branch below uses
		// StartEffectImage.
		if (_eMobState == EUtil.EMobState.Attack || _eMobState == EUtil.EMobState.Skill) {
			int[] nMyEffectId =new int[2];
			int nEnemyEffectId =-1;
			if (_owner.SkillMode == EUtil.SkillModeType.Skill00) {
				nMyEffectId[0] = _owner.Stat.SkillData0.PlusStartEffectImage;
				nMyEffectId[1] = _owner.Stat.SkillData0.PlusStartEffectImage2;
				nEnemyEffectId = _owner.Stat.SkillData0.PlusStartHitEffectImage;
			} else if (_owner.SkillMode == EUtil.SkillModeType.Skill01) {
				nMyEffectId[0] = _owner.Stat.SkillData1.PlusStartEffectImage;
				nMyEffectId[1] = _owner.Stat.SkillData1.PlusStartEffectImage2; 
				nEnemyEffectId = _owner.Stat.SkillData1.PlusStartHitEffectImage;
			} else {
				nMyEffectId[0] = _owner.Stat.AttackData.PlusStartEffectImage;
				nMyEffectId[1] = _owner.Stat.AttackData.PlusStartEffectImage2 ; 
				nEnemyEffectId = _owner.Stat.AttackData.PlusStartHitEffectImage;
			}

			// Both own start effects go through the same placement. The effects are not parented;
			// positions are world positions.
			for (int i=0; i<2; i++) {
				if (nMyEffectId[i] != -1) {
					EffectData.EffectInfo? pEffectInfo = EffectData.I.GetEffect(nMyEffectId[i]);
					if (null != pEffectInfo) {
					
					GameObject pPrefab = Resources.Load("Effect/" + pEffectInfo.Value.EffectName) as GameObject;
					
					// A missing prefab returns from the whole method, which also skips the second
					// effect and the target hit effects.
					if (pPrefab == null) {
						return;
					}
					
					GameObject pObj = Instantiate(pPrefab) as GameObject;
					// 100 and 101 select the opposing or the owner's own side center, as in
					// AddEffectGameObject.
					if (pEffectInfo.Value.keyPoint == 100) {
						if (_owner.Hero) {
							pObj.transform.position = CFunc.tEnemyCenter.position;
						} else {
							pObj.transform.position = CFunc.tMyCenter.position;
						}
					} else if (pEffectInfo.Value.keyPoint == 101) {
						if (_owner.Hero) {
							pObj.transform.position = CFunc.tMyCenter.position;
						} else {
							pObj.transform.position = CFunc.tEnemyCenter.position;
						}
					} else {
						// Other key points use the owner's position plus the dummy's local offset.
						pObj.transform.position = _owner.transform.position + CFunc.GetBodyDummy(_owner, pEffectInfo.Value.keyPoint).localPosition;
					}
					Vector3 vPos = Vector3.zero;
					vPos.x = pObj.transform.localPosition.x;
					vPos.y = pObj.transform.localPosition.y;
					vPos.z = pObj.transform.localPosition.z;
					
					if(false == _owner.Hero)
					{
						pObj.transform.localRotation = Quaternion.Euler(_owner.Rot);
					}
					
					pObj.transform.forward = _owner.transform.forward;
					pObj.transform.localPosition = vPos;
					CFunc.ReLocalScale(pObj, _owner.Stat.MyData.Size);
					}
				}
			}

			

			// One hit effect per live target, placed on that target's dummy and scaled by the
			// target's own Size.
			if (nEnemyEffectId!=-1) {
				EffectData.EffectInfo? pEffectInfo1 = EffectData.I.GetEffect(nEnemyEffectId);
				if (null != pEffectInfo1) {


					if (_owner.TargetList.Count>0) {
					
						for (int i=0;i<_owner.TargetList.Count; i++) {
							Body oTarget = _owner.TargetList[i];
						
							if ((bool)oTarget) {
								GameObject pPrefab = Resources.Load("Effect/" + pEffectInfo1.Value.EffectName) as GameObject;
								
								if (pPrefab == null) {
									return;
								}
								
								GameObject pObj = Instantiate(pPrefab) as GameObject;
								if (pEffectInfo1.Value.keyPoint == 100) {
									if (_owner.Hero) {
										pObj.transform.position = CFunc.tEnemyCenter.position;
									} else {
										pObj.transform.position = CFunc.tMyCenter.position;
									}
								} else if (pEffectInfo1.Value.keyPoint == 101) {
									if (_owner.Hero) {
										pObj.transform.position = CFunc.tMyCenter.position;
									} else {
										pObj.transform.position = CFunc.tEnemyCenter.position;
									}
								} else {
									// The dummy is looked up on the target, not on the owner.
									pObj.transform.position = oTarget.transform.position + CFunc.GetBodyDummy(oTarget, pEffectInfo1.Value.keyPoint).localPosition;
								}
								Vector3 vPos = Vector3.zero;
								vPos.x = pObj.transform.localPosition.x;
								vPos.y = pObj.transform.localPosition.y;
								vPos.z = pObj.transform.localPosition.z;
								
								if(false == oTarget.Hero)
								{
									pObj.transform.localRotation = Quaternion.Euler(_owner.Rot);
								}
								
								pObj.transform.forward = oTarget.transform.forward;
								pObj.transform.localPosition = vPos;
								CFunc.ReLocalScale(pObj, oTarget.Stat.MyData.Size);
							}
						}
					}
				}
			}

		} else if (_eMobState == EUtil.EMobState.Action) {		// 대쉬 이펙트
			// Dash start branch: one effect, parented like AddEffectGameObject's center and dummy
			// cases, and kept at the anchor's origin.
			int nMyEffectId =-1;
			
			if (_owner.SkillMode == EUtil.SkillModeType.Skill00) {
				nMyEffectId = _owner.Stat.SkillData0.StartEffectImage;
			} else if (_owner.SkillMode == EUtil.SkillModeType.Skill01) {
				nMyEffectId = _owner.Stat.SkillData1.StartEffectImage;
			} else {
				nMyEffectId = _owner.Stat.AttackData.StartEffectImage;
			}
			
			if (nMyEffectId!=-1) {
				EffectData.EffectInfo? pEffectInfo = EffectData.I.GetEffect(nMyEffectId);
				if (null != pEffectInfo) {
					
					
					GameObject pPrefab = Resources.Load("Effect/" + pEffectInfo.Value.EffectName) as GameObject;
					
					if (pPrefab == null) {
						return;
					}
					
					// The start sound plays only after the prefab loads, so a missing prefab gives
					// no sound.
					SingletonMono<Managers>.I.Sound.EffectSoundPlay(CM_SOUND.SFX_SKILL_START);
					GameObject pObj = Instantiate(pPrefab) as GameObject;
					
					if (pEffectInfo.Value.keyPoint == 100) {
						if (_owner.Hero) {
							pObj.transform.parent = CFunc.tEnemyCenter;
						} else {
							pObj.transform.parent = CFunc.tMyCenter;
						}
					} else if (pEffectInfo.Value.keyPoint == 101) {
						if (_owner.Hero) {
							pObj.transform.parent = CFunc.tMyCenter;
						} else {
							pObj.transform.parent = CFunc.tEnemyCenter;
						}
					} else {
						pObj.transform.parent = CFunc.GetBodyDummy(_owner, pEffectInfo.Value.keyPoint);
					}
					pObj.transform.localPosition=Vector3.zero;
					
					Vector3 vPos = Vector3.zero;
					vPos.x = pObj.transform.localPosition.x;
					vPos.y = pObj.transform.localPosition.y;
					vPos.z = pObj.transform.localPosition.z;
					
					if(false == _owner.Hero)
					{
						pObj.transform.localRotation = Quaternion.Euler(_owner.Rot);
					}
					
					pObj.transform.forward = _owner.transform.forward;
					pObj.transform.localPosition = vPos;
					CFunc.ReLocalScale(pObj, _owner.Stat.MyData.Size);
				}
			}
		}
	}
}
