/*
 * Holds a mob's combat state: level, hit points, skill points, attack and skill definitions, and
 * active buffs. Init must run before the other members are used, because it sets the owner,
 * creates BuffStates and loads the attack and two skill entries from SkillData using the indices
 * in the mob info. SetDefaultHp, SetCurrentHp and SyncHp write BeforeHP together with HP. SyncHp
 * also clamps to MaxHP and triggers the owner's death.
 */
using UnityEngine;
using System.Collections.Generic;

public class State : MonoBehaviour
{
  private Body _owner;
  private MobData.MobInfo    _myData;
  public MobData.MobInfo     MyData { get { return _myData; } }

  private SkillData.SkillInfo _AttackData;
  public SkillData.SkillInfo  AttackData { get { return _AttackData; } }

  private SkillData.SkillInfo _SkillData0;
  public SkillData.SkillInfo  SkillData0 { get { return _SkillData0; } }

  private SkillData.SkillInfo _SkillData1;
  public SkillData.SkillInfo SkillData1 { get { return _SkillData1; } }
  
  public List<BuffState> BuffStates;

  private int _Level = 1;
  public int Level { get { return _Level; } 
                     set { _Level = value; }
  }

  private float _HP;
	public float   HP { get { return _HP;  } 
						set 
						{ 
							_HP = value;  
						} 
	}
	
  private float _BeforeHP;
  public float   BeforeHP { get { return _BeforeHP;  } 
						    set 
						    { 
							    _BeforeHP = value;  
						    } 
  }

  private float _MaxHP;
  public float   MaxHP { get { return _MaxHP;  } 
                         set 
                         { 
                            _MaxHP = value; 
                         }
                    }

  private float _SkillPoint;
  public float   SkillPoint { get { return _SkillPoint;  } 
                              set 
                              { 
                                 _SkillPoint = value; 
                              }
  }

  private int _AccumulatedAttack;
  public int   AccumulatedAttack { get { return _AccumulatedAttack;  } 
                                   set 
                                   { 
                                      _AccumulatedAttack = value; 
                                   }
  }

	/// <summary>
	/// Gives a percentage, e.g. HP 30 and MaxHP 120 gives 25; with MaxHP 0 float division yields
	/// infinity or NaN rather than throwing.
	/// </summary>
	public float NowHpPercent { get { return HP / MaxHP * 100; } }

	public void SetDefaultHp(float maxhp)
	{
		 BeforeHP = _HP = _MaxHP = maxhp;
	}

	public void SetCurrentHp(float hp)
	{
		 BeforeHP = _HP = hp;
	}

	public void Init(Body _o, MobData.MobInfo mobInfo, int Level, List<int> buffs = null)
	{
      _owner = _o;
		  _Level = Level;
      BuffStates = new List<BuffState> ();
      _myData = mobInfo;

			// GetSkill's result is tested for null before the cast; when no entry exists, Init is
			// called on the current field instead of assigning a new value.
			var attackData = SkillData.I.GetSkill (mobInfo.AttackIndex);
			if (attackData != null)
					_AttackData = (SkillData.SkillInfo)attackData;
			else
					_AttackData.Init ();

      var skilldata0 = SkillData.I.GetSkill (mobInfo.SkillIndex0);
      if (skilldata0 != null)
      {
          // Skill points start equal to the first skill's MP cost; if that skill is missing they
          // keep whatever value they already had.
          _SkillPoint = ((SkillData.SkillInfo)skilldata0).MPConsume;
          _SkillData0 = (SkillData.SkillInfo)skilldata0;
      }
      else
      {
      _SkillData0.Init ();     
      }

			var skilldata1 = SkillData.I.GetSkill (mobInfo.SkillIndex1);
			if (skilldata1 != null)
					_SkillData1 = (SkillData.SkillInfo)skilldata1;
			else
					_SkillData1.Init ();

      SetDefaultHp (mobInfo.Hp);
      AddActiveBuffState (buffs);
	}

  /// <summary>
  /// Only entries that are not -1, exist in BuffData and are ActiveBuff become BuffStates, each
  /// with this state's owner as Attacker; a null list adds nothing.
  /// </summary>
  private void AddActiveBuffState(List<int> buffs)
  {
      if (buffs == null)
          return;

      foreach(var buff in buffs)
      {
          if (buff == -1)
              continue;

          var buffDataOp = BuffData.I.GetBuffInfo(buff);
          if (buffDataOp == null)
              continue;

          var buffData = (BuffData.BuffInfo)buffDataOp;
          if (buffData.BuffType != EUtil.BuffType.ActiveBuff)
              continue;

          var BState = new BuffState();
          BState.Attacker  = _owner;
          BState.buffData  = buffData;
          BState.buffData.TurnCheck = EUtil.BuffTurnCheck.None;

          BuffStates.Add(BState);
      }
  }

  public class BuffState
  {
    public Body             Attacker;
    public UnityEngine.GameObject effect;
      public BuffData.BuffInfo buffData;
    public int               TurnC;
  }

  public bool IsFullHp()
  {
      // Exact float equality, so any fractional gap below MaxHP counts as not full.
      return HP == MaxHP;
  }

  public void SyncHp(float hp)
  {
      // Values above the cap are cut, e.g. MaxHP 100 and hp 130 stores 100; negative values are
      // kept as they are.
      if (hp > _MaxHP)
          hp = _MaxHP;

      BeforeHP = _HP = hp;

      // SetDie is skipped when the owner is already dead, so repeated syncs at zero HP do not
      // trigger death twice.
      if (_HP <= 0 && !_owner.IsDie)
          _owner.SetDie(null, false, EUtil.DieState.CommonDie);
  }
}
