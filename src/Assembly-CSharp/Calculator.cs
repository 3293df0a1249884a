/*
 * Works out combat for the Body it is bound to: hit, miss, critical and damage rolls, healing,
 * skill points, and kill rewards. Damage runs in two passes through SetDamage. The first pass
 * rolls a hit and queues the result under the attacker's slot, and lowers the predicted BeforeHP
 * at once. The second pass dequeues the oldest result, applies it to HP through SetMinusHP, and
 * triggers gold, reflection and death effects. The four slot-keyed dictionaries are the state
 * shared between the passes, so Init must run before any damage call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Calculator : MonoBehaviour
{
	private const int LevelGap = 20;

	private Body _owner;

	/// <summary>
	/// Per attacker slot, a first-in-first-out queue of damage already rolled against this owner.
	/// The entry at each index lines up with the same index in bAttackCri and bMissDamage, because
	/// one entry is pushed to each list per first-pass SetDamage call.
	/// </summary>
	private IDictionary<EUtil.MobSlot, List<float>> fAttackDamage = new SortedDictionary<EUtil.MobSlot, List<float>>();

	private IDictionary<EUtil.MobSlot, List<bool>> bAttackCri = new SortedDictionary<EUtil.MobSlot, List<bool>>();

	private IDictionary<EUtil.MobSlot, List<bool>> bMissDamage = new SortedDictionary<EUtil.MobSlot, List<bool>>();

	private IDictionary<EUtil.MobSlot, List<bool>> bReflectionDamage = new SortedDictionary<EUtil.MobSlot, List<bool>>();

	private void Start()
	{
	}

	/// <summary>
	/// Must be called once before any damage method. A second call would throw ArgumentException,
	/// because Dictionary.Add rejects keys that are already present.
	/// </summary>
	public void Init(Body b)
	{
		_owner = b;
		// Gives every slot from None up to, but not including, __NOT_USING__ an empty list. That
		// lets later code index by attacker.eSlotNum without checking for the key.
		for (EUtil.MobSlot mobSlot = EUtil.MobSlot.None; mobSlot < EUtil.MobSlot.__NOT_USING__; mobSlot++)
		{
			fAttackDamage.Add(mobSlot, new List<float>());
			bAttackCri.Add(mobSlot, new List<bool>());
			bMissDamage.Add(mobSlot, new List<bool>());
		}
	}

	/// <summary>
	/// Drops the three damage queues. Afterwards only the second pass of SetDamage checks for null;
	/// the first pass, SetActionCommandDamage and GetActionCommandDamage index the dictionaries
	/// directly, so they require that Delete has not run.
	/// </summary>
	public void Delete()
	{
		if (fAttackDamage != null)
		{
			fAttackDamage.Clear();
			fAttackDamage = null;
		}
		if (bAttackCri != null)
		{
			bAttackCri.Clear();
			bAttackCri = null;
		}
		if (bMissDamage != null)
		{
			bMissDamage.Clear();
			bMissDamage = null;
		}
	}

	public void RandomSkillPoint(bool isAttack, bool isAddPoint)
	{
		StartCoroutine(RandomSkillPointDetail(isAttack, isAddPoint));
	}

	/// <summary>
	/// For a hero, spawns one skill-point effect per live target, 0.05 seconds apart, and only the
	/// last effect carries the points. For any other owner, points are added immediately and no
	/// effect is spawned.
	/// </summary>
	private IEnumerator RandomSkillPointDetail(bool isAttack, bool isAddPoint)
	{
		if (_owner == null || _owner.TargetList == null)
		{
			yield break;
		}
		if (_owner.Hero)
		{
			int iran = 1;
			int iCnt = 0;
			// Index of the last effect to be spawned. With 3 live targets this is 1*3-1 = 2, so
			// effects 0 and 1 carry 0 and effect 2 carries GetMagicPointOnAttack. With no live
			// targets it is -1 and nothing spawns, so no points are granted.
			int itotalCnt = iran * CountValidTargets() - 1;
			int count = 0;
			while (count < iran)
			{
				for (int i = 0; i < _owner.TargetList.Count; i++)
				{
					// Unity's bool conversion is false for null and for destroyed objects, which
					// matches what CountValidTargets counts.
					if (_owner.TargetList[i])
					{
						yield return new WaitForSeconds(0.05f);
						GameObject SkillPoint = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Effect/skillpoint"));
						SkillPoint.name = "skillpoint";
						if (iCnt >= itotalCnt && isAddPoint)
						{
							SkillPoint.GetComponent<MagneticEffect>().Init(_owner, _owner.TargetList[i], _owner.Stat.MyData.GetMagicPointOnAttack, EUtil.MagneticEffectType.SkillPoint);
						}
						else
						{
							SkillPoint.GetComponent<MagneticEffect>().Init(_owner, _owner.TargetList[i], 0f, EUtil.MagneticEffectType.SkillPoint);
						}
						iCnt++;
					}
				}
				count++;
			}
			yield break;
		}
		if (isAddPoint)
		{
			SetPlusSkillPoint(_owner.Stat.MyData.GetMagicPointOnAttack);
		}
	}

	/// <summary>
	/// Subtracts the MP cost of the skill named by _owner.SkillMode and clamps the result at 0. Any
	/// mode other than Skill00 or Skill01 subtracts nothing.
	/// </summary>
	public void RestSetSkillPoint(EUtil.SkillModeType skillMode)
	{
		if (!_owner.IsDie)
		{
			float mpConsume = 0f;
			if (_owner.SkillMode == EUtil.SkillModeType.Skill00)
			{
				mpConsume = _owner.Stat.SkillData0.MPConsume;
			}
			else if (_owner.SkillMode == EUtil.SkillModeType.Skill01)
			{
				mpConsume = _owner.Stat.SkillData1.MPConsume;
			}
			_owner.Stat.SkillPoint -= mpConsume;
			if (_owner.Stat.SkillPoint < 0f)
			{
				_owner.Stat.SkillPoint = 0f;
			}
		}
	}

	public void ResetSkillPoint()
	{
		_owner.Stat.SkillPoint = 0f;
	}

	/// <summary>
	/// Adds skill points, doubled by a successful Passive_Win roll, then caps the total at the cost
	/// of the owner's highest skill.
	/// </summary>
	public void SetPlusSkillPoint(float point)
	{
		if (!_owner.IsDie)
		{
			float pointRate = 1f;
			if (SingletonMono<Managers>.I.Mob.IsHaveBuff(_owner, EUtil.BuffEffect.Passive_Win))
			{
				float addValueBuff = SingletonMono<Managers>.I.Mob.GetAddValueBuff(_owner, EUtil.BuffEffect.Passive_Win, 0);
				// Range(0, 100) with int arguments returns 0 to 99, so a buff value of 30 gives a
				// 30 percent chance of doubling.
				if (UnityEngine.Random.Range(0, 100) < addValueBuff)
				{
					pointRate = 2f;
				}
			}
			_owner.Stat.SkillPoint += point * pointRate;
			float maxSkillPoint = 0f;
			// The cap is SkillData1's cost when the owner has two skills and SkillData0's cost
			// when it has one; any other count caps at 0. Example: current 80, gain 40, cap 100
			// gives 120, clamped to 100.
			if (_owner.Stat.MyData.SkillTotalCnt == 2)
			{
				maxSkillPoint = _owner.Stat.SkillData1.MPConsume;
			}
			else if (_owner.Stat.MyData.SkillTotalCnt == 1)
			{
				maxSkillPoint = _owner.Stat.SkillData0.MPConsume;
			}
			if (_owner.Stat.SkillPoint > maxSkillPoint)
			{
				_owner.Stat.SkillPoint = maxSkillPoint;
			}
		}
	}

	/// <summary>
	/// A zero amount returns before any buff lookup or message. Otherwise Leader_Team_HealUp adds a
	/// percentage and the sum is floored: 50 with a buff of 10 becomes 55.
	/// </summary>
	public void SetPlusHP(float f)
	{
		if (f == 0f)
		{
			return;
		}
		float addValueBuff = SingletonMono<Managers>.I.Mob.GetAddValueBuff(_owner, EUtil.BuffEffect.Leader_Team_HealUp, 0);
		f += f * addValueBuff / 100f;
		f = Mathf.Floor(f);
		if (!_owner.IsDie && !_owner.IsBeforeDie)
		{
			SingletonMono<Managers>.I.Msg.MsgText(LangData.Get(_owner.Stat.MyData.Name), string.Empty, EUtil.MessageType.AddHP, f);
			_owner.Stat.HP += f;
			_owner.Stat.BeforeHP += f;
			// HP and BeforeHP are clamped together so the predicted value never stays above MaxHP
			// after a heal.
			if (_owner.Stat.HP >= _owner.Stat.MaxHP)
			{
				_owner.Stat.HP = _owner.Stat.MaxHP;
				_owner.Stat.BeforeHP = _owner.Stat.MaxHP;
			}
			if (!_owner.Hero && UIMobInfo.GetActive())
			{
				// The heal is passed negated, because this display takes damage as a positive
				// value.
				UIMobInfo.Visible(_owner, 0f - f, true);
			}
		}
		else if (_owner.Hero)
		{
			Debug.Log("Hero State Die!!!! AddHP!!!!");
		}
		else
		{
			Debug.Log("Enemy State Die!!!! AddHP!!!!");
		}
	}

	/// <summary>
	/// Applies buff damage straight to HP and BeforeHP, with no queue. The subtraction only happens
	/// while HP is not yet negative.
	/// </summary>
	public void BuffMinusHP(Body attacker, float f)
	{
		f = Mathf.Floor(f);
		if (_owner.Stat.HP >= 0f)
		{
			_owner.Stat.HP -= f;
			_owner.Stat.BeforeHP -= f;
			if (SingletonMono<Managers>.I.Battle.IsQuest)
			{
				// Quest floors: mob 601 in quest 52 stops at 1 HP once it drops to 50 or below,
				// and in quest 55 any other mob stops at 1 HP. Either case returns before the
				// death path; BeforeHP is left as reduced.
				if (_owner.Stat.MyData.Index == 601)
				{
					if (SingletonMono<Managers>.I.QuestMgr.CurrentQuestIndex == 52 && _owner.Stat.HP <= 50f)
					{
						if (_owner.Stat.HP <= 0f)
						{
							_owner.Stat.HP = 1f;
						}
						return;
					}
				}
				else if (SingletonMono<Managers>.I.QuestMgr.CurrentQuestIndex == 55 && _owner.Stat.HP <= 0f)
				{
					if (_owner.Stat.HP <= 0f)
					{
						_owner.Stat.HP = 1f;
					}
					return;
				}
			}
		}
		if (!(_owner.Stat.HP <= 0f))
		{
			return;
		}
		_owner.Stat.HP = 0f;
		_owner.Stat.BeforeHP = 0f;
		if (!_owner.IsDie)
		{
			if (!_owner.Hero)
			{
				SingletonMono<Managers>.I.Mob.DeleteHpMark(_owner.name);
				_owner.SetDie(attacker, true);
				if (SingletonMono<Managers>.I.Battle.MainBattleType != EUtil.BattleType.Pvp)
				{
					// Kill gold goes through the kill-gold buff for the attacker, and is skipped
					// in PvP.
					SingletonMono<Managers>.I.Battle.PlayGold += SingletonMono<Managers>.I.Mob.GetKillGoldBuffApply(_owner.Stat.MyData.BattleGold, attacker);
					CFunc.GetHUDC().SetMoney(_owner.gameObject);
				}
			}
			else
			{
				_owner.SetDie(attacker, true);
			}
		}
	}

	/// <summary>
	/// The damage is displayed and the camera shakes before HP is reduced. Death is recorded with a
	/// null attacker, and the gold reward is the plain BattleGold with no buff applied.
	/// </summary>
	public void MasterSkillMinusHP(float f, bool isLast)
	{
		f = Mathf.Floor(f);
		CFunc.MCamera().CameraShake();
		UIMobInfo.Visible(_owner, f, true);
		_owner.AddDamageText(EUtil.DamageType.Common, f);
		if (_owner.Stat.HP >= 0f)
		{
			_owner.Stat.HP -= f;
			_owner.Stat.BeforeHP -= f;
		}
		if (!(_owner.Stat.HP <= 0f))
		{
			return;
		}
		_owner.Stat.HP = 0f;
		_owner.Stat.BeforeHP = 0f;
		if (!_owner.IsDie)
		{
			SingletonMono<Managers>.I.Mob.DeleteHpMark(_owner.name);
			_owner.SetDie(null, true);
			if (SingletonMono<Managers>.I.Battle.MainBattleType != EUtil.BattleType.Pvp)
			{
				SingletonMono<Managers>.I.Battle.PlayGold += _owner.Stat.MyData.BattleGold;
				CFunc.GetHUDC().SetMoney(_owner.gameObject);
			}
			SingletonMono<Managers>.I.Msg.MsgText(LangData.Get("Text_572"), LangData.Get(_owner.Stat.MyData.Name), EUtil.MessageType.Die);
		}
	}

	/// <summary>
	/// Final HP change for a dequeued hit. When attacker equals _owner, as in reflected damage, the
	/// miss, zero-damage, quest and camera handling is skipped and HP is reduced unconditionally.
	/// </summary>
	private void SetMinusHP(Body attacker, float f, bool cri, bool isMiss)
	{
		f = Mathf.Floor(f);
		if (attacker == _owner)
		{
			if (f > 0f)
			{
				_owner.AddDamageText(EUtil.DamageType.Common, f);
			}
			_owner.Stat.HP -= f;
		}
		else
		{
			if (!_owner.Hero && SingletonMono<Managers>.I.Battle.MainBattleType != EUtil.BattleType.BossRaid)
			{
				UIMobInfo.Visible(_owner, f, true);
			}
			// Misses and zero-damage hits return here without touching HP, so they can never
			// trigger a death.
			if (isMiss)
			{
				_owner.AddDamageText(EUtil.DamageType.Miss, 0f);
				SingletonMono<Managers>.I.Msg.MsgText(LangData.Get(attacker.Stat.MyData.Name), LangData.Get(_owner.Stat.MyData.Name), EUtil.MessageType.Miss);
				return;
			}
			if (f == 0f)
			{
				_owner.AddDamageText(EUtil.DamageType.DisableDamage, 0f);
				SingletonMono<Managers>.I.Msg.MsgText(LangData.Get(attacker.Stat.MyData.Name), LangData.Get(_owner.Stat.MyData.Name), EUtil.MessageType.DisableDamage);
				return;
			}
			CFunc.MCamera().CameraShake();
			if (_owner.Stat.HP >= 0f)
			{
				_owner.Stat.HP -= f;
			}
			if (SingletonMono<Managers>.I.Battle.IsQuest)
			{
				// Quest floors: mob 601 in quest 52 at 50 HP or below, or in quest 55 at 0 or
				// below, is set back to 100 if it reached zero, plays the quest camera event, and
				// returns before the death path.
				if (_owner.Stat.MyData.Index == 601)
				{
					if (SingletonMono<Managers>.I.QuestMgr.CurrentQuestIndex == 52)
					{
						if (_owner.Stat.HP <= 50f)
						{
							if (_owner.Stat.HP <= 0f)
							{
								_owner.Stat.HP = 100f;
							}
							GameObject gameObject = Camera.main.gameObject;
							gameObject.GetComponent<CameraEvent>().QuestCameraEvent();
							return;
						}
					}
					else if (SingletonMono<Managers>.I.QuestMgr.CurrentQuestIndex == 55 && _owner.Stat.HP <= 0f)
					{
						if (_owner.Stat.HP <= 0f)
						{
							_owner.Stat.HP = 100f;
						}
						GameObject gameObject2 = Camera.main.gameObject;
						gameObject2.GetComponent<CameraEvent>().QuestCameraEvent();
						return;
					}
				}
			}
			if (cri)
			{
				_owner.AddDamageText(EUtil.DamageType.Critical, f);
				SingletonMono<Managers>.I.Msg.MsgText(LangData.Get(attacker.Stat.MyData.Name), LangData.Get(_owner.Stat.MyData.Name), EUtil.MessageType.Critical);
			}
			else
			{
				_owner.AddDamageText(EUtil.DamageType.Common, f);
			}
			if (attacker && attacker != _owner)
			{
				SingletonMono<Managers>.I.Mob.ApplyBloodysuckingBuff(attacker);
			}
		}
		if (!(_owner.Stat.HP <= 0f))
		{
			return;
		}
		_owner.Stat.HP = 0f;
		_owner.Stat.BeforeHP = 0f;
		if (_owner.IsDie)
		{
			return;
		}
		// On a kill, Passive_Wood heals the attacker by a percentage of its MaxHP: MaxHP 1000 with
		// a value of 5 heals 50.
		if (SingletonMono<Managers>.I.Mob.IsHaveBuff(attacker, EUtil.BuffEffect.Passive_Wood))
		{
			float addValueBuff = SingletonMono<Managers>.I.Mob.GetAddValueBuff(attacker, EUtil.BuffEffect.Passive_Wood, 0);
			float f2 = attacker.Stat.MaxHP * addValueBuff / 100f;
			attacker.Cal.SetPlusHP(f2);
		}
		if (!_owner.Hero)
		{
			SingletonMono<Managers>.I.Mob.DeleteHpMark(_owner.name);
			_owner.SetDie(attacker);
			SingletonMono<Managers>.I.Msg.MsgText(LangData.Get(attacker.Stat.MyData.Name), LangData.Get(_owner.Stat.MyData.Name), EUtil.MessageType.Die);
			if (SingletonMono<Managers>.I.Battle.MainBattleType != EUtil.BattleType.Pvp)
			{
				SingletonMono<Managers>.I.Battle.PlayGold += SingletonMono<Managers>.I.Mob.GetKillGoldBuffApply(_owner.Stat.MyData.BattleGold, attacker);
				CFunc.GetHUDC().SetMoney(_owner.gameObject);
			}
		}
		else
		{
			_owner.SetDie(attacker);
		}
	}

	/// <summary>
	/// Runs on the defender's Calculator but damages the attacker. It first lowers the attacker's
	/// predicted BeforeHP, then, unless isDummyTest is set, applies real damage through the
	/// attacker's own Calculator as self-damage.
	/// </summary>
	public void ReflectionDamage(Body attacker, float Damage, bool isDummyTest)
	{
		Damage = Mathf.Floor(Damage);
		if (Damage == 0f)
		{
			return;
		}
		if (attacker.Stat.BeforeHP > 0f)
		{
			attacker.Stat.BeforeHP -= Damage;
		}
		if (attacker.Stat.BeforeHP <= 0f)
		{
			attacker.Stat.BeforeHP = 0f;
			attacker.IsBeforeDie = true;
		}
		if (!isDummyTest)
		{
			attacker.Cal.SetMinusHP(attacker, Damage, false, false);
		}
	}

	/// <summary>
	/// With bBefore set, rolls one hit, queues it and returns whether it missed. Without it,
	/// consumes the oldest queued hit from this attacker and applies it. Each apply call must be
	/// matched by an earlier roll call for the same attacker slot.
	/// </summary>
	public bool SetDamage(Body attacker, EUtil.SkillModeType eSkillNum, bool bBefore = false)
	{
		if (bBefore)
		{
			bool damageDisabled = SingletonMono<Managers>.I.Mob.BuffDisableDamage(_owner, attacker, eSkillNum);
			bool missed = false;
			// A hit disabled by a buff is never rolled for a miss. It queues missed=false and
			// damage 0, so the apply pass shows DisableDamage instead of Miss.
			if (!damageDisabled)
			{
				missed = CheckMiss(attacker, eSkillNum);
			}
			bMissDamage[attacker.eSlotNum].Add(missed);
			float damage = 0f;
			bool bCri = false;
			if (!missed && !damageDisabled)
			{
				float attack = CalcAttack(attacker, eSkillNum, ref bCri);
				float defenseRate = CalcDefense(attacker);
				// Example: attack 200 with a defense rate of 0.25 gives 150. A property bonus of
				// 20 raises it to 180, and an up/down value of 100 leaves it at 180. The result is
				// then raised to at least 1 and floored.
				damage = attack * (1f - defenseRate);
				damage = SingletonMono<Managers>.I.Mob.BuffFinalDamage(damage, _owner, attacker);
				float propertyPlusDamage = PropertyPlusDamage(attacker);
				if (propertyPlusDamage > 0f)
				{
					damage += damage * propertyPlusDamage / 100f;
				}
				damage = damage * SingletonMono<Managers>.I.Mob.BuffDamageUpDownApply(attacker) / 100f;
				if (damage < 1f)
				{
					damage = 1f;
				}
				damage = Mathf.Floor(damage);
			}
			bAttackCri[attacker.eSlotNum].Add(bCri);
			fAttackDamage[attacker.eSlotNum].Add(damage);
			// BeforeHP tracks HP as if every queued hit had already landed. This lets IsBeforeDie
			// be set before the hit animations apply the real damage.
			if (_owner.Stat.BeforeHP > 0f)
			{
				_owner.Stat.BeforeHP -= damage;
			}
			if (_owner.Stat.BeforeHP <= 0f)
			{
				_owner.Stat.BeforeHP = 0f;
				_owner.IsBeforeDie = true;
			}
			return missed;
		}
		// The apply pass reads index 0 of each queue and removes it only at the end, after all
		// side effects have run.
		if (fAttackDamage == null || fAttackDamage[attacker.eSlotNum] == null)
		{
			return false;
		}
		if (bAttackCri == null || bAttackCri[attacker.eSlotNum] == null)
		{
			return false;
		}
		if (bMissDamage == null || bMissDamage[attacker.eSlotNum] == null)
		{
			return false;
		}
		if (fAttackDamage[attacker.eSlotNum].Count == 0 || bAttackCri[attacker.eSlotNum].Count == 0 || bMissDamage[attacker.eSlotNum].Count == 0)
		{
			return false;
		}
		float hitDamage = fAttackDamage[attacker.eSlotNum][0];
		bool cri = bAttackCri[attacker.eSlotNum][0];
		bool isMiss = bMissDamage[attacker.eSlotNum][0];
		// HitTakeGold pays out only when this is the last queued hit from this attacker (Count ==
		// 1), it did not miss, the attacker is a hero, the battle is not PvP, and IsUseHitTakeGold
		// is false.
		if (attacker.Hero && SingletonMono<Managers>.I.Battle.MainBattleType != EUtil.BattleType.Pvp && !attacker.IsUseHitTakeGold && !isMiss && fAttackDamage[attacker.eSlotNum].Count == 1 && SingletonMono<Managers>.I.Mob.IsHaveBuff(attacker, EUtil.BuffEffect.HitTakeGold))
		{
			SingletonMono<Managers>.I.Battle.PlayGold += (int)SingletonMono<Managers>.I.Mob.GetAddValueBuff(attacker, EUtil.BuffEffect.HitTakeGold, 0);
			CFunc.GetHUDC().SetMoney(_owner.gameObject);
		}
		SetMinusHP(attacker, hitDamage, cri, isMiss);
		if (isMiss && SingletonMono<Managers>.I.Mob.IsHaveBuff(_owner, EUtil.BuffEffect.Passive_SoulEagle))
		{
			_owner.IsAversion = true;
		}
		// Reflection uses the absolute buff value as a percentage of the hit, with a minimum of 1:
		// a hit of 150 at 10 reflects 15. A disabled hit of 0 still reflects 1.
		if (!isMiss && SingletonMono<Managers>.I.Mob.IsHaveBuff(_owner, EUtil.BuffEffect.Reflection))
		{
			float addValueBuff = SingletonMono<Managers>.I.Mob.GetAddValueBuff(_owner, EUtil.BuffEffect.Reflection, 0);
			addValueBuff = Mathf.Abs(addValueBuff);
			float reflectionDamage = hitDamage * addValueBuff / 100f;
			if (reflectionDamage < 1f)
			{
				reflectionDamage = 1f;
			}
			ReflectionDamage(attacker, reflectionDamage, false);
		}
		fAttackDamage[attacker.eSlotNum].RemoveAt(0);
		bAttackCri[attacker.eSlotNum].RemoveAt(0);
		bMissDamage[attacker.eSlotNum].RemoveAt(0);
		return isMiss;
	}

	/// <summary>
	/// Per-hit attack value against this owner, before defense. It sets bCri when the critical roll
	/// succeeds.
	/// </summary>
	private float CalcAttack(Body attacker, EUtil.SkillModeType eSkillNum, ref bool bCri)
	{
		float damage = SingletonMono<Managers>.I.Mob.GetAccumulated(attacker, attacker.Stat.MyData.Attack, EUtil.AttributeType.Attack);
		if (eSkillNum == EUtil.SkillModeType.Skill00)
		{
			// The skill scale grows in steps of five levels, using integer division. Level 12
			// gives step 3. With magnification 1.5 + 3*0.1 = 1.8 and constant 10 + 3*2 = 16, an
			// attack of 100 becomes 196.
			int levelStep = attacker.Stat.Level / 5 + 1;
			damage = damage * (attacker.Stat.SkillData0.MagnificationValue + levelStep * attacker.Stat.SkillData0.MagnificationIncrease) + attacker.Stat.SkillData0.ConstantValue + levelStep * attacker.Stat.SkillData0.ConstantIncrease;
		}
		else if (eSkillNum == EUtil.SkillModeType.Skill01)
		{
			int levelStep = attacker.Stat.Level / 5 + 1;
			damage = damage * (attacker.Stat.SkillData1.MagnificationValue + levelStep * attacker.Stat.SkillData1.MagnificationIncrease) + attacker.Stat.SkillData1.ConstantValue + levelStep * attacker.Stat.SkillData1.ConstantIncrease;
		}
		float damageBuffApply = SingletonMono<Managers>.I.Mob.GetDamageBuffApply(damage, attacker, _owner, eSkillNum);
		damage += damageBuffApply;
		if (eSkillNum == EUtil.SkillModeType.None)
		{
			// Splits the total over every hit event of the animation, so a full sequence adds up
			// to the whole value: 196 over 2 events times 1 count gives 98 per hit.
			damage /= attacker.AnimCtrl.AttackEventCnt * attacker.Stat.MyData.AttackCnt;
		}
		else
		{
			// For skills, the divisor follows the skill animation actually playing rather than
			// eSkillNum. If that animation is neither skill, no division is done.
			EUtil.SkillModeType playSkillAniType = CFunc.GetPlaySkillAniType(attacker);
			if (playSkillAniType == EUtil.SkillModeType.Skill00)
			{
				damage /= attacker.AnimCtrl.Skill0EventCnt * attacker.Stat.MyData.Skill0Cnt;
			}
			else if (playSkillAniType == EUtil.SkillModeType.Skill01)
			{
				damage /= attacker.AnimCtrl.Skill1EventCnt * attacker.Stat.MyData.Skill1Cnt;
			}
		}
		if (CriCheck(attacker))
		{
			float criticalDamage = attacker.Stat.MyData.CriticalDamage + SingletonMono<Managers>.I.Mob.GetCriticalDamageBuffApply(attacker);
			// CriticalDamage is a percentage of the hit, so a total of 150 multiplies the damage
			// by 1.5.
			damage = damage * criticalDamage / 100f;
			bCri = true;
		}
		float ownerLevel = GetLevel(_owner);
		float attackerLevel = GetLevel(attacker);
		float levelGap = ownerLevel - attackerLevel;
		// A target with a higher combined level takes 2 percent less damage per level up to 20
		// levels (a gap of 10 gives 0.8), and half damage beyond that. A lower-level target takes
		// no change.
		if (0f < levelGap && levelGap <= 20f)
		{
			damage *= 1f - levelGap * 0.02f;
		}
		else if (20f < levelGap)
		{
			damage *= 0.5f;
		}
		return damage;
	}

	/// <summary>
	/// Returns the fraction of damage absorbed. Defending adds 20 percent before accumulation and
	/// buffs. Defense 300 against an attacker at level 15 gives 300 / (3000 + 300), about 0.091,
	/// and for positive inputs the fraction stays below 1.
	/// </summary>
	private float CalcDefense(Body attacker)
	{
		float defense = _owner.Stat.MyData.Defense;
		if (_owner.IsDefense)
		{
			defense += defense * 0.2f;
		}
		defense = SingletonMono<Managers>.I.Mob.GetAccumulated(_owner, defense, EUtil.AttributeType.Defense);
		float defenseBuffApply = SingletonMono<Managers>.I.Mob.GetDefenseBuffApply(defense, _owner);
		defense += defenseBuffApply;
		return defense / (GetLevel(attacker) * 200f + defense);
	}

	/// <summary>
	/// The row is chosen by the attacker's property and the column by this owner's property, giving
	/// a bonus percentage. Owner properties outside the five cases give 0. GetMobPlusInfo must
	/// return a value, since .Value throws InvalidOperationException on null.
	/// </summary>
	private float PropertyPlusDamage(Body attacker)
	{
		EUtil.MobProperty eProperty = attacker.Stat.MyData.eProperty;
		float result = 0f;
		MobData.MobProperty? mobPlusInfo = MobData.I.GetMobPlusInfo(eProperty);
		switch (_owner.Stat.MyData.eProperty)
		{
		case EUtil.MobProperty.Free:
			result = mobPlusInfo.Value.free;
			break;
		case EUtil.MobProperty.Water:
			result = mobPlusInfo.Value.water;
			break;
		case EUtil.MobProperty.Fire:
			result = mobPlusInfo.Value.fire;
			break;
		case EUtil.MobProperty.Wind:
			result = mobPlusInfo.Value.wind;
			break;
		case EUtil.MobProperty.Earth:
			result = mobPlusInfo.Value.earth;
			break;
		}
		return result;
	}

	private bool CriCheck(Body attacker)
	{
		// EasyTatget_M on the target forces a critical. It is checked first, so it overrides
		// Passive_RushOgre.
		if (SingletonMono<Managers>.I.Mob.IsHaveBuff(_owner, EUtil.BuffEffect.EasyTatget_M))
		{
			return true;
		}
		if (SingletonMono<Managers>.I.Mob.IsHaveBuff(_owner, EUtil.BuffEffect.Passive_RushOgre))
		{
			return false;
		}
		bool result = false;
		float criticalPercent = attacker.Stat.MyData.CriticalPercent + SingletonMono<Managers>.I.Mob.GetCriticalPercentBuffApply(attacker);
		float criticalResist = _owner.Stat.MyData.CriticalResist + SingletonMono<Managers>.I.Mob.GetCriticalResistBuffApply(_owner);
		// Example: crit percent 25 minus resist 10 gives a 15 percent chance. A value of 100 or
		// more always crits, and 0 or less never does.
		float criticalChance = criticalPercent - criticalResist;
		if (criticalChance > 0f)
		{
			result = UnityEngine.Random.Range(0, 100) < criticalChance;
		}
		return result;
	}

	private bool CheckMiss(Body attacker, EUtil.SkillModeType eSkillNum)
	{
		// Any of these states on the target guarantees the hit lands.
		if (SingletonMono<Managers>.I.Mob.IsHaveBuff(_owner, EUtil.BuffEffect.Fainting) || SingletonMono<Managers>.I.Mob.IsHaveBuff(_owner, EUtil.BuffEffect.EasyTatget_S) || SingletonMono<Managers>.I.Mob.IsHaveBuff(_owner, EUtil.BuffEffect.EasyTatget_M) || SingletonMono<Managers>.I.Mob.IsHaveBuff(_owner, EUtil.BuffEffect.Sticky))
		{
			return false;
		}
		// For normal attacks only, HitImpact on the attacker and Passive_SeniorPriest on the
		// target each give a flat chance to force a miss, rolled in that order.
		if (eSkillNum == EUtil.SkillModeType.None && SingletonMono<Managers>.I.Mob.IsHaveBuff(attacker, EUtil.BuffEffect.HitImpact))
		{
			float addValueBuff = SingletonMono<Managers>.I.Mob.GetAddValueBuff(attacker, EUtil.BuffEffect.HitImpact, 0);
			if (UnityEngine.Random.Range(0, 100) < addValueBuff)
			{
				return true;
			}
		}
		if (eSkillNum == EUtil.SkillModeType.None && SingletonMono<Managers>.I.Mob.IsHaveBuff(_owner, EUtil.BuffEffect.Passive_SeniorPriest))
		{
			float addValueBuff2 = SingletonMono<Managers>.I.Mob.GetAddValueBuff(_owner, EUtil.BuffEffect.Passive_SeniorPriest, 0);
			if (UnityEngine.Random.Range(0, 100) < addValueBuff2)
			{
				return true;
			}
		}
		float avoid = _owner.Stat.MyData.Avoid + SingletonMono<Managers>.I.Mob.GetAvoidBuffApply(_owner);
		float accuracy = attacker.Stat.MyData.Accuracy + SingletonMono<Managers>.I.Mob.GetAccuracyBuffApply(attacker);
		float missChance = avoid - accuracy;
		float attackerLevel = GetLevel(attacker);
		float ownerLevel = GetLevel(_owner);
		// An attacker with a higher level cuts the miss chance by 0.5 per level, up to 20. Avoid
		// 30, accuracy 10 and a 10-level lead give 20 - 5 = 15 percent.
		float levelBonus = 0.5f * (attackerLevel - ownerLevel);
		levelBonus = Mathf.Max(levelBonus, 0f);
		levelBonus = Mathf.Min(levelBonus, 20f);
		missChance = Mathf.Max(0f, missChance - levelBonus);
		if (missChance == 0f)
		{
			return false;
		}
		return UnityEngine.Random.Range(0, 100) < missChance;
	}

	/// <summary>
	/// Combines rating and level so each rating step is worth 10 levels: rating 3 at level 7 gives
	/// 27.
	/// </summary>
	private float GetLevel(Body body)
	{
		return (body.Stat.MyData.Rating - 1) * 10 + body.Stat.Level;
	}

	private int CountValidTargets()
	{
		int n = 0;
		for (int i = 0; i < _owner.TargetList.Count; i++)
		{
			if (_owner.TargetList[i])
			{
				n++;
			}
		}
		return n;
	}

	/// <summary>
	/// Appends results rolled elsewhere to this owner's queues for the attacker slot. The three
	/// lists are appended independently, so their counts must match to keep the indexes aligned.
	/// </summary>
	public void SetActionCommandDamage(Body attacker, List<float> damage, List<bool> cri, List<bool> miss)
	{
		for (int i = 0; i < damage.Count; i++)
		{
			fAttackDamage[attacker.eSlotNum].Add(damage[i]);
		}
		for (int j = 0; j < cri.Count; j++)
		{
			bAttackCri[attacker.eSlotNum].Add(cri[j]);
		}
		for (int k = 0; k < miss.Count; k++)
		{
			bMissDamage[attacker.eSlotNum].Add(miss[k]);
		}
	}

	/// <summary>
	/// Appends copies of the queued results to the caller's lists without replacing what they
	/// already hold. The queues are cleared only when isDummyTest is set, so they can be collected
	/// and later replayed with SetActionCommandDamage.
	/// </summary>
	public void GetActionCommandDamage(Body attacker, ref List<float> damage, ref List<bool> cri, ref List<bool> miss, bool isDummyTest = false)
	{
		for (int i = 0; i < fAttackDamage[attacker.eSlotNum].Count; i++)
		{
			damage.Add(fAttackDamage[attacker.eSlotNum][i]);
		}
		for (int j = 0; j < bAttackCri[attacker.eSlotNum].Count; j++)
		{
			cri.Add(bAttackCri[attacker.eSlotNum][j]);
		}
		for (int k = 0; k < bMissDamage[attacker.eSlotNum].Count; k++)
		{
			miss.Add(bMissDamage[attacker.eSlotNum][k]);
		}
		if (isDummyTest)
		{
			fAttackDamage[attacker.eSlotNum].Clear();
			bAttackCri[attacker.eSlotNum].Clear();
			bMissDamage[attacker.eSlotNum].Clear();
		}
	}

	/// <summary>
	/// Logs each slot that still has queued damage, naming the attacker body on the side opposite
	/// this owner.
	/// </summary>
	public void TestDebug()
	{
		for (EUtil.MobSlot mobSlot = EUtil.MobSlot.None; mobSlot < EUtil.MobSlot.__NOT_USING__; mobSlot++)
		{
			if (fAttackDamage[mobSlot].Count > 0)
			{
				Body slotBody = SingletonMono<Managers>.I.Mob.GetSlotBody(mobSlot, !_owner.Hero);
				string message = $"Error Slot : {mobSlot}, Attacker MobIndex{slotBody.Stat.MyData.Index}, RestCount : {fAttackDamage[mobSlot].Count}";
				Debug.Log(message);
			}
		}
	}
}
