/*
 * Queues battle actions with an optional delay and, once an action's delay has elapsed, dispatches
 * it to the Mob manager. The setter is chosen by the order's mob state and offense kind.
 * OrderUpdate is meant to be called every frame with the frame time. Each call releases at most
 * one ready order into the fire list, dispatches it, and empties the list again. Initialize must
 * run before any other call, and Delete nulls both lists.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleOrder
{
	public Body Attacker;
	public EUtil.Offense eOffense;
	public EUtil.EMobState eState;
	public float DelayTime;
	/// <summary>
	/// This is the sum of deltaTime values received while the order waited. It starts at 0 and is
	/// compared against DelayTime.
	/// </summary>
	public float AccrueTime;

	public BattleOrder(Body attacker, EUtil.EMobState estate, EUtil.Offense offense, float delayTime)
	{
		Attacker = attacker;
		eState = estate;
		DelayTime = delayTime;
		eOffense = offense;
		AccrueTime = 0;
	}
}

public class OrderManager : MonoBehaviour
{
	/// <summary>
	/// Holds orders still waiting. _fireOrderList only holds the order released during the current
	/// OrderUpdate.
	/// </summary>
	protected List<BattleOrder> _OrderList;
	protected List<BattleOrder> _fireOrderList;

	private void Start()
	{

	}

	public virtual void Initialize()
	{
		_OrderList = new List<BattleOrder>();
		_fireOrderList = new List<BattleOrder>();
	}

	public virtual void Delete()
	{
		_OrderList.Clear();
		_OrderList = null;
		_fireOrderList.Clear();
		_fireOrderList = null;
	}

	public void ClearOrderAll()
	{
		_OrderList.Clear();
		_fireOrderList.Clear();
	}

	public bool IsOrder()
	{
		return (_OrderList.Count > 0);
	}

	public void AddOrder(Body attacker, EUtil.EMobState et, EUtil.Offense offense, float delayTime = 0)
	{
		BattleOrder bo = new BattleOrder(attacker, et, offense, delayTime);
		_OrderList.Add(bo);
	}

	/// <summary>
	/// A delay of 0 or less fires on the first update. For example, DelayTime 0.5 with frames of
	/// 0.2 accrues 0.2, 0.4 and 0.6, so the order fires on the third call.
	/// </summary>
	public void OrderUpdate(float deltaTime)
	{
		for (int i = 0; i < _OrderList.Count; i++)
		{
			bool bFire = false;
			BattleOrder bo = _OrderList[i];

			if (bo.DelayTime > 0)
			{
				bo.AccrueTime += deltaTime;
				if (bo.AccrueTime >= bo.DelayTime)
				{
					bFire = true;
				}
			}
			else
			{
				bFire = true;
			}

			if (bFire)
			{
				_fireOrderList.Add(bo);
				_OrderList.RemoveAt(i);
				i--;
				// The scan stops at the first ready order, so only one order is released per call.
				// Orders after it in the list gain no time this frame.
				break;
			}
		}
		
		foreach (BattleOrder cb in _fireOrderList)
		{
			// With targets, Attack and Skill orders map Dash, Range and Buff/DeBuff offenses to
			// their own setters, and any other offense to the plain setter. A Defense order that
			// has targets triggers nothing.
			if (cb.Attacker.TargetList.Count > 0)
			{
				if (cb.eState == EUtil.EMobState.Attack)
				{
					if (cb.eOffense == EUtil.Offense.DashAttack)
					{
						SingletonMono<Managers>.I.Mob.SetDashAttack(cb.Attacker);
					}
					else if (cb.eOffense == EUtil.Offense.RangeAttack)
					{
						SingletonMono<Managers>.I.Mob.SetRangeAttack(cb.Attacker);
					}
					else if (cb.eOffense == EUtil.Offense.BuffAttack || cb.eOffense == EUtil.Offense.DeBuffAttack)
					{
						SingletonMono<Managers>.I.Mob.SetBuffAttack(cb.Attacker);
					}
					else
					{
						SingletonMono<Managers>.I.Mob.SetAttack(cb.Attacker);
					}
				}
				else if (cb.eState == EUtil.EMobState.Skill)
				{
					if (cb.eOffense == EUtil.Offense.DashSkill)
					{
						SingletonMono<Managers>.I.Mob.SetDashSkill(cb.Attacker);
					}
					else if (cb.eOffense == EUtil.Offense.RangeSkill)
					{
						SingletonMono<Managers>.I.Mob.SetRangeSkill(cb.Attacker);
					}
					else if (cb.eOffense == EUtil.Offense.BuffSkill || cb.eOffense == EUtil.Offense.DeBuffSkill)
					{
						SingletonMono<Managers>.I.Mob.SetBuffSkill(cb.Attacker);
					}
					else
					{
						SingletonMono<Managers>.I.Mob.SetSkill(cb.Attacker);
					}
				}
			}
			else
			{
				// Without targets, only Defense and Buff/DeBuff skill offenses still act. A
				// Buff/DeBuff skill offense calls SetBuffSkill even when the state is Attack.
				// Everything else is only logged.
				if (cb.eState == EUtil.EMobState.Defense)
				{
					SingletonMono<Managers>.I.Mob.SetDefense(cb.Attacker);
				}
				else if (cb.eState == EUtil.EMobState.Skill || cb.eState == EUtil.EMobState.Attack)
				{
					if (cb.eOffense == EUtil.Offense.BuffSkill || cb.eOffense == EUtil.Offense.DeBuffSkill)
					{
						SingletonMono<Managers>.I.Mob.SetBuffSkill(cb.Attacker);
					}
					else
					{
						Debug.Log("Target count is zero!!!");
					}
				}
			}
		}

		_fireOrderList.Clear();
	}
}
