/*
 * Runs a turn-based battle between the hero side and the enemy side, one step each time cUpdate is
 * called while the map is the battle zone. On the hero turn it fires the master skill, lets the AI
 * pick the next hero in auto mode, or replays queued button presses in manual mode. On the enemy
 * turn it runs the AI, or in real PvP replays ActionCommands queued through AddComandTurnAction.
 * Each chosen actor gets targets from SetTargetListAuto, precomputed damage from SetBeforeDamage
 * and an entry in Managers.I.Order. Once every member of a side has acted and is idle,
 * NextToMobTurn applies buffs and hands the turn to the other side. ZoneClear, the PvP timers and
 * ClearInit handle round ends, time limits and the reset after battle.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 필드의 캐릭터들의 전투 진행 상황을 체크하여
/// 다음으로 이동할 것인지 판단하는 역할
/// 전투 순서 : click -> order -> animation -> effect -> damage -> dietype
/// </summary>
public class BattleManager : MonoBehaviour 
{
	/// <summary>
	/// Reset to false by ClearInit; otherwise only read and written through IsPlayingBattle.
	/// </summary>
	private bool isPlayingBattle;					// 배틀 진행중인지 체크
	/// <summary>
	/// While true, cUpdate returns before any turn logic. FinishPvp sets it, and Start and
	/// ClearInit clear it.
	/// </summary>
	private bool isPauseBattle;						// 정말로 정지	
	/// <summary>
	/// When false in an ImageRaid dungeon battle, cUpdate runs the capture check every frame.
	/// </summary>
	public bool IsQuest;							// 퀘스트 배틀 (ManagerNumeric.QuestIndex)
	public bool IsMasterSkillPool, IsDungeonRotateBonus, IsFountainTime;	// 배틀 리셋 화면의 드롭 카드 표시 조건 (UI.GetCardInfo)
	/// <summary>
	/// Reports whether any hero was dropped in this battle, not whether the battle was won: a
	/// non-empty NowBattleDropHero gives Win.
	/// </summary>
	public EUtil.BattleResult CardDropCheck { get { return Managers.I.Mob.NowBattleDropHero.Count > 0 ? EUtil.BattleResult.Win : EUtil.BattleResult.Lose; } }	// 이번 배틀에 드롭(포획)된 영웅이 있는가

	/// <summary>
	/// Read by SetZoneClear, SetTargetFindRandom and SetTargetFindNear together with
	/// _mainBattleType to choose per-mode behaviour.
	/// </summary>
	private EUtil.DungeonType _DungeonType = EUtil.DungeonType.None;	// 현재 배틀 던전 종류
	private EUtil.BattleType _mainBattleType = EUtil.BattleType.None;	// 현재 배틀 종류

	/// <summary>
	/// Only stored here; ClearInit sets it back to null.
	/// </summary>
	private ReBattleInfo _reBattleInfo;				// 리전 정보

	/// <summary>
	/// Set to 0 by Start and ClearInit; any other value comes through BattleReadyBuffValue.
	/// </summary>
	private int _battleReadyBuffValue;				// 배틀 시작전 버프 체크

	/// <summary>
	/// Chooses which side cUpdate drives. NextToMobTurn flips it at each turn change, and
	/// SetZoneClear sets it after a round is cleared.
	/// </summary>
	private bool _IsHeroTurnCheck = true;			// 현재 영웅턴인지 체크
	/// <summary>
	/// This class only sets it to true, in ClearInit.
	/// </summary>
	private bool _IsNextRoundStartHero = true;		// 다음 라운드때 영웅턴으로 시작할 것인가

	/// <summary>
	/// Incremented by NextToMobTurn when the enemy phase ends. EnemyPvpAITurnProcess adds it to
	/// _CountMyTurn to limit how many enemies may act.
	/// </summary>
	private int _CountEnemyTurn;					// 몇턴이 지났는지 Enemy
	/// <summary>
	/// Incremented by NextToMobTurn when the hero phase ends. Reset on each dungeon or tournament
	/// round, by ClearInit and by Revival.
	/// </summary>
	private int _CountMyTurn;						// 몇턴이 지났는지 Hero
	private bool _CheckPlayTime;
	/// <summary>
	/// Accumulated with Time.deltaTime in cUpdate while _CheckPlayTime is set. SetZoneClear stops
	/// the accumulation on the final clear.
	/// </summary>
	private float _PlayTime;
	private int _PlayGold;							// 총 획득 골드

	/// <summary>
	/// Only Start resets this here.
	/// </summary>
	protected bool _AllDieCheck;					// 모두 죽었는지 체크
	/// <summary>
	/// SetZoneClear adds its value to _TournamentWinHero to get the round number shown by
	/// UIRoundFight.
	/// </summary>
	protected int _TournamentWinEnemy;
	/// <summary>
	/// Incremented in SetZoneClear for each round won in Tournament, Pvp and GuildBattle.
	/// </summary>
	protected int _TournamentWinHero;

	/// <summary>
	/// FIFO of manual button presses. HeroButtonStepByStep consumes one entry per frame from the
	/// front. Initialize creates the list, so it must run before AddButtonOrderHero or a manual
	/// cUpdate.
	/// </summary>
	private List<ButtonOrderHero> _ButtonOrderHeroIndex;	// 버튼 스텝 바이 스탭으로 선택한 영웅 체크

	/// <summary>
	/// FIFO of opponent commands for real PvP. AddComandTurnAction appends, CommandTurnAction takes
	/// the front one, and ClearInit empties it.
	/// </summary>
	private List<ActionCommand> ActionQueue = new List<ActionCommand>();

	/// <summary>
	/// Incremented through IncDieMobCount. Cleared on round change and by ClearInit; Revival clears
	/// only this hero-side counter.
	/// </summary>
	private int _myPlayerDieCnt = 0;
	private int _enemyPlayerDieCnt = 0;

	/// <summary>
	/// While not None on the hero turn, cUpdate starts this master skill whenever MyPlayer is not
	/// already playing a skill, and the capture check is suppressed. ClearInit sets it back to
	/// None.
	/// </summary>
	private EUtil.SkillModeType _fireMasterSkillType = EUtil.SkillModeType.None;

	/// <summary>
	/// While true, GetSkillModeType returns None, so AI actors use only plain attacks.
	/// HeroNextTrunCheck clears it when the hero phase ends.
	/// </summary>
	private bool _isFirstPvpAttackNonSkill;
	private bool _isPvpOwnerPlayer;
	/// <summary>
	/// Set when cUpdate fires the master skill; cleared by ClearInit.
	/// </summary>
	private bool _masterSkillFire;

	/// <summary>
	/// Real switches the enemy side from AI to queued commands and turns on both PvP timers in
	/// cUpdate.
	/// </summary>
	private EUtil.PvpMode _pvpMode = EUtil.PvpMode.None;
	public EUtil.PvpMode PvpMode
	{
		get {return _pvpMode;}
		set {_pvpMode = value;}
	}

	/// <summary>
	/// Empty; state comes from field initializers, Start, Initialize and ClearInit.
	/// </summary>
	public BattleManager()
	{
	}

	#region PROPERTY
	public bool IsPlayingBattle
	{
		get {return this.isPlayingBattle;}
		set {isPlayingBattle = value;}
	}

	public bool IsPauseBattle
	{
		get {return this.isPauseBattle;}
		set {isPauseBattle = value;}
	}

	public EUtil.DungeonType DungeonType
	{
		get {return this._DungeonType;}
		set {_DungeonType = value;}
	}

	public EUtil.BattleType MainBattleType
	{
		get {return this._mainBattleType;}
		set {_mainBattleType = value;}
	}

	public ReBattleInfo reBattleInfo
	{
		get {return this._reBattleInfo;}
		set {_reBattleInfo = value;}
	}

	public int BattleReadyBuffValue
	{
		get {return this._battleReadyBuffValue;}
		set {_battleReadyBuffValue = value;}
	}

	public bool IsHeroTurnCheck
	{
		get {return this._IsHeroTurnCheck;}
		set {_IsHeroTurnCheck = value;}
	}

	public bool IsNextRoundStartHero
	{
		get {return this._IsNextRoundStartHero;}
		set {_IsNextRoundStartHero = value;}
	}

	public int CountEnemyTurn
	{
		get {return this._CountEnemyTurn;}
		set {_CountEnemyTurn = value;}
	}

	public int CountMyTurn
	{
		get {return this._CountMyTurn;}
		set {_CountMyTurn = value;}
	}

	public bool CheckPlayTime
	{
		get {return this._CheckPlayTime;}
		set {_CheckPlayTime = value;}
	}

	public float PlayTime
	{
		get {return this._PlayTime;}
		set {_PlayTime = value;}
	}

	public int PlayGold
	{
		get {return this._PlayGold;}
		set {_PlayGold = value;}
	}

	public bool AllDieCheck
	{
		get {return this._AllDieCheck;}
		set {this._AllDieCheck = value;}
	}

	public int TournamentWinEnemy
	{
		get {return this._TournamentWinEnemy;}
		set {_TournamentWinEnemy = value;}
	}

	public int TournamentWinHero
	{
		get {return this._TournamentWinHero;}
		set {_TournamentWinHero = value;}
	}

	/// <summary>
	/// The setter replaces the whole queue. HeroButtonStepByStep assumes the value is never null.
	/// </summary>
	public List<ButtonOrderHero> ButtonOrderHeroIndex
	{
		get {return this._ButtonOrderHeroIndex;}
		set {_ButtonOrderHeroIndex = value;}
	}

	/// <summary>
	/// Read-only outside; only IncDieMobCount, round changes, Revival and ClearInit change it.
	/// </summary>
	public int MyPlayerDieCnt
	{
		get {return this._myPlayerDieCnt;}
	}

	public int EnemyPlayerDieCnt
	{
		get {return this._enemyPlayerDieCnt;}
	}

	/// <summary>
	/// Write-only; cUpdate reads the backing field every frame during the hero turn.
	/// </summary>
	public EUtil.SkillModeType FireMasterSkillType
	{
		set {_fireMasterSkillType = value;}
	}

	public bool IsFirstPvpAttackNonSkill
	{
		get {return this._isFirstPvpAttackNonSkill;}
		set {_isFirstPvpAttackNonSkill = value;}
	}

	public bool IsPvpOwnerPlayer
	{
		get {return this._isPvpOwnerPlayer;}
		set {_isPvpOwnerPlayer = value;}
	}

	public bool MasterSkillFire
	{
		get {return this._masterSkillFire;}
		set {_masterSkillFire = value;}
	}
	#endregion
	#region CLASS OPERATION
	/// <summary>
	/// SetZoneClear increments it for dungeon, tournament, PvP and guild rounds. This class never
	/// resets it.
	/// </summary>
	int _currentRound = 0;
	public int CurrnetRound
	{
		get { return _currentRound; }
		set { _currentRound = value; }
	}

	/// <summary>
	/// 클래스 초기화 함수
	/// </summary>
	public virtual void Initialize()
	{
		// Without this list, HeroButtonStepByStep and AddButtonOrderHero would dereference null.
		this._ButtonOrderHeroIndex = new List<ButtonOrderHero>();
	}

	/// <summary>
	/// 클래스 삭제 함수
	/// </summary>
	public virtual void Delete()
	{
	}
	#endregion
	#region cUpdate METHOD
	/// <summary>
	/// 초기화
	/// </summary>
	void Start()
	{
		// Unity calls Start once before the first frame update. This resets the pause flag, ready
		// buff, all-die flag and tournament score for a fresh component.
		this.isPauseBattle = false;
		_battleReadyBuffValue = 0;
		_AllDieCheck = false;
		_TournamentWinHero = 0;
		_TournamentWinEnemy = 0;
	}

	public void TuneTimeReset()
	{
		// Called at the start of every hero phase from NextToMobTurn, so the turn time goes back
		// to 1 for each hero turn.
		Option.Inst.TurnTime = 1f;
	}


	/// <summary>
	/// 메인 루프
	/// </summary>
	
	bool CheckHeroBuff = false;
	/// <summary>
	/// Each call does at most one step. It checks map and pause gates, then lets either the hero
	/// side or the enemy side act. The end-of-turn check runs only when no actor was handled that
	/// frame. CheckHeroBuff, set when a turn-change coroutine starts, keeps a second one from
	/// starting before the first finishes.
	/// </summary>
	public void cUpdate()
	{
		// Outside the battle zone, neither play time nor turn logic advances.
		if (Managers.I.Map.CurrentMapType != EUtil.MapType.BattleZone)
			return;

		if (_CheckPlayTime)
		{
			if (Managers.I.Map.CurrentMapType == EUtil.MapType.BattleZone)
				_PlayTime += Time.deltaTime;
		}

		// Play time is added before this gate, so it keeps growing while CFunc.isPause or
		// isPauseBattle stops the turn logic.
		if (CFunc.eGameMode == EUtil.GameMode.Battle)
		{
			if (CFunc.isPause)
				return;

			if (this.isPauseBattle)
				return;

			// With no enemies loaded there is nothing to fight, so the turn logic does not run.
			if (Managers.I.Mob.NowBattleEnemyList.Count == 0)
				return;
			
			// The capture flag is true only on the hero turn, before the turn-change coroutine
			// starts and with no master skill pending.
			if(IsQuest==false&&Managers.I.Battle.MainBattleType==EUtil.BattleType.Dungeon && Managers.I.Battle.DungeonType==EUtil.DungeonType.ImageRaid)
				Managers.I.Mob.CheckCapture(_IsHeroTurnCheck &&  CheckHeroBuff == false && _fireMasterSkillType == EUtil.SkillModeType.None);

			// 영웅턴이고
			if (_IsHeroTurnCheck)
			{
				// 모두 죽지 않았고
				if (!Managers.I.Mob.IsEnemyListDie() && !Managers.I.Mob.IsHeroSkillIng())
				{
					// 버튼 체크! ( HUDController에서 해주면 된다. )
					if (_fireMasterSkillType != EUtil.SkillModeType.None && !Managers.I.Mob.MyPlayer.IsPlaySkill)
					{
						// The master skill takes priority over hero actions. While MyPlayer is
						// playing a skill, no hero gets an order that frame.
						Managers.I.Battle.MasterSkillFire = true;
						Managers.I.Mob.MyPlayer.StartSkill(_fireMasterSkillType);
					}
					else if (!Managers.I.Mob.MyPlayer.IsPlaySkill)
					{
						// A true result means an actor was handled or the side check stopped play.
						// That skips HeroNextTrunCheck for this frame, so the turn only ends on a
						// frame when no hero could be picked.
						if(CFunc.isAuto)
						{
						    if (AITurnAction(true))
						        return;
						}
						else
						{
						    if (HeroButtonStepByStep())
						        return;
						}

					    HeroNextTrunCheck(); 
					}
				}
			}
			else
			{
				// In real PvP the opponent's commands are replayed. CommandTurnAction returns
				// nothing, so EnemyNextTrunCheck runs on every such frame.
				if (_pvpMode == EUtil.PvpMode.Real)
				{
				    CommandTurnAction(false);
				}
				else
				{
				    // ai 처리
				    if (AITurnAction(false))
				        return;
				}
				
				// Reached only when the AI found no enemy to act, or in real PvP.
				EnemyNextTrunCheck();
			}

			// Frames that returned early above skip these timer updates.
			if (_pvpMode == EUtil.PvpMode.Real)
			{
			    OnRealPvpTimer();
			    OnRealPvpWaitTurnTimer();
			}
		}
	}

	/// <summary>
	/// 수동 : 영웅 스탭 바이 스탭으로
	/// </summary>
	/// <returns></returns>
	private bool HeroButtonStepByStep()
	{
		// Returns true while Mob.IsAllDie(false) holds, which keeps cUpdate from running the hero
		// turn-end check.
		if (Managers.I.Mob.IsAllDie(false))
		   return true;
		
		// Only the front entry is handled per call, so several quick presses are consumed over
		// several frames.
		if (_ButtonOrderHeroIndex.Count > 0)
		{
			// Any processed button press counts as player activity and clears the inactivity state
			// that OnRealPvpTimer uses for the three-timeout give-up.
			_pvpNotDoingCount = 0;
			_isNotDoingPvp = false;

			ButtonOrderHero index = _ButtonOrderHeroIndex[0];

			// The button index is mapped to a slot through CFunc.GetHeroSlot. If that slot has no
			// hero, the entry is discarded and false is returned, so the turn-end check still runs
			// this frame.
			Body attacker = Managers.I.Mob.GetHero(CFunc.GetHeroSlot(index.Index));
			if (attacker != null)
			{
				// The press is honoured only if this hero has neither ordered nor finished a turn
				// yet.
				if (IsAttackerOneOrderTurn(attacker))
				{
					attacker.MyOneOrder = true;
					attacker.SkillMode = index.SkillMode;
					
					// Targets picked by hand are kept; otherwise the list is cleared and filled
					// automatically below. The manual flag is consumed at the reset that follows.
					if (attacker.IsManualSelectTarget == false)
						attacker.TargetList.Clear();

					// The buff target list is always rebuilt, even when the main targets were
					// picked by hand.
					attacker.AddBuffTargetList.Clear();
					
					EUtil.EMobState etype = index.State;
					EUtil.Offense offenseType = EUtil.Offense.None;
					
					// Defense skips targeting and damage precomputation and is queued with
					// Offense.None.
					if (etype != EUtil.EMobState.Defense)
					{
						EUtil.AttackType attackType = GetAttackType(attacker.SkillMode, attacker);

						if (attacker.IsManualSelectTarget == false)
						{
							SetTargetListAuto(attacker, attacker.SkillMode);
						}

						attacker.IsManualSelectTarget = false;

					    // A second pass of SetTargetListAuto fills AddBuffTargetList when the
					    // action carries an extra buff index.
					    if (CanAddBuffTarget(attacker, attacker.SkillMode))
					    {
					        SetTargetListAuto(attacker, attacker.SkillMode, true);
					    }
						
						// Damage for every target is precomputed before the order is queued, so
						// the animation that follows can apply values already decided.
						for (int i = 0; i < attacker.TargetList.Count; ++i)
						{
							SetBeforeDamage(attacker, attacker.TargetList[i]);
						}
						
						offenseType = CFunc.GetOffenseType(attackType, etype);
					}
					else
					{
						offenseType = EUtil.Offense.None;	// Defense
					}
					
					// In real PvP the local action is also passed to attacker.FireActionCommand
					// before it is queued.
					if (MainBattleType == EUtil.BattleType.Pvp && _pvpMode == EUtil.PvpMode.Real)
					{
						attacker.FireActionCommand(etype);
					}
					
					// The delay is always 0; the entry is removed only after the order is added.
					Managers.I.Order.AddOrder(attacker, etype, offenseType, 0f);
					_ButtonOrderHeroIndex.Remove(_ButtonOrderHeroIndex[0]);
					
					return true;
				}
				else
				{
				    // A hero that has already acted is marked as done for this turn, and its stale
				    // press is dropped.
				    attacker.MyOneOrder = true;
				    attacker.MyTurn = true;
				    _ButtonOrderHeroIndex.Remove(_ButtonOrderHeroIndex[0]);
				    return true;
				}
			}
			else
			{
			    _ButtonOrderHeroIndex.Remove(_ButtonOrderHeroIndex[0]);
			}
		}

		return false;
	}

	
	/// <summary>
	/// 적턴
	/// </summary>
	/// <param name="isHero"></param>
	private bool AITurnAction( bool isHero )
	{
		// Returns true while Mob.IsAllDie(!isHero) holds, so cUpdate skips the turn-end check.
		if (Managers.I.Mob.IsAllDie(!isHero))
		   return true;
		
		// _attacker lives across frames. A new actor is picked only after the previous one is
		// cleared. GetRandomOrderWaitBody returns null while any body of the side is still
		// ordering, so the AI waits for the previous action to start.
		if (_attacker == null)
			_attacker = GetRandomOrderWaitBody(isHero);

		if (_attacker != null)
		{
			// Right after a successful order, MyOneOrder is true, so on the next frame this check
			// fails and _attacker is cleared. Each AI actor therefore takes at least two frames.
			if (IsAttackerOneOrderTurn(_attacker) && IsNoDie(_attacker))
			{
				if ( isHero )
				{
					// In auto mode the acting hero's select button is disabled and the skill panel
					// is hidden.
					CFunc.GetHUDC().SelectBtnEnable(_attacker.eSlotNum, false);
					CFunc.GetHUDC().ActiveFalse(CFunc.GetHUDC().BattleSkill.gameObject);
				}

				_attacker.MyOneOrder = true;
				_attacker.SetOrdering();

				// ai 타입 결정
				_attacker.SkillMode = GetSkillModeType( _attacker );

				// A non-None skill mode means Skill; otherwise GetAttackTypeEMobState chooses
				// between Attack and Defense.
				EUtil.EMobState etype = EUtil.EMobState.Defense;
				if (_attacker.SkillMode == EUtil.SkillModeType.None)
				{
					etype = GetAttackTypeEMobState(_attacker);
				}
				else
					etype = EUtil.EMobState.Skill;

				// ai 타입 결정
				_attacker.TargetList.Clear();
			    // Both lists are cleared because SetTargetListAuto and SetTargetFindRandom append
			    // to them.
			    _attacker.AddBuffTargetList.Clear();

				if (etype != EUtil.EMobState.Defense)
				{
					EUtil.AttackType attackType = GetAttackType(_attacker.SkillMode, _attacker);

					// Main targets are filled, then buff targets, then damage is precomputed, in
					// the same order as the manual path.
					SetTargetListAuto(_attacker, _attacker.SkillMode);

				    if (CanAddBuffTarget(_attacker, _attacker.SkillMode))
				    {
				        SetTargetListAuto(_attacker, _attacker.SkillMode, true);
				    }
					
					for (int i = 0; i < _attacker.TargetList.Count; i++)
					{
						SetBeforeDamage(_attacker, _attacker.TargetList[i]);
					}

					EUtil.Offense offenseType = CFunc.GetOffenseType(attackType, etype);
					Managers.I.Order.AddOrder(_attacker, etype, offenseType, 0f);
				}
				else
				{
					EUtil.Offense offenseType = EUtil.Offense.None;
					Managers.I.Order.AddOrder(_attacker, etype, offenseType, 0f);
				}

				// In non-real PvP, EnemyPvpAITurnProcess may end the enemy phase early.
				if ( MainBattleType == EUtil.BattleType.Pvp && !isHero )
				{
					EnemyPvpAITurnProcess();
				}
			}
			else
			{
				// An actor that already acted or is dying is dropped. True is still returned, so a
				// new pick happens next frame rather than a turn-end check.
				_attacker = null;
			}

			// Returns false only when no eligible actor exists, which lets cUpdate check whether
			// the side's turn is over.
			return true;
		}

		return false;
	}

	/// <summary>
	/// Shared by AITurnAction and CommandTurnAction as the actor currently being processed.
	/// </summary>
	Body _attacker = null;
	/// <summary>
	/// Takes the next queued command only after the current actor has both MyOneOrder and MyTurn
	/// set. It handles at most one command per call.
	/// </summary>
	public void CommandTurnAction(bool isHero)
	{
		// ai 타입 결정
		if (_attacker != null)
		{
			if (_attacker.MyOneOrder && _attacker.MyTurn)
			{
				_attacker = null;
			}
			else
			{
			    return;
			}
		}

		if (ActionQueue.Count == 0)
			return;

		ActionCommand cmd = ActionQueue[0];
		// The slot is looked up on the side given by isHero, which cUpdate passes as false.
		_attacker = Managers.I.Mob.GetSlotBody(cmd.attackerSlot, isHero);
		// The command is removed before validation, so commands for missing, dead or already-acted
		// bodies are discarded.
		ActionQueue.RemoveAt(0);

		if (_attacker && !_attacker.IsDie && IsAttackerOneOrderTurn(_attacker))
		{
			_attacker.MyOneOrder = true;
			SetOrderToActionCommand( _attacker, cmd );
		}
	}

	/// <summary>
	/// Turns one received command into a local order. The body's HP and skill points are first
	/// overwritten with the values in the command.
	/// </summary>
	public void SetOrderToActionCommand(Body b, ActionCommand cmd)
	{
		EUtil.EMobState etype = EUtil.EMobState.Defense;
		
		if (b == null)
		{
			UnityEngine.Debug.Log("SetOrderToActionCommand : " + cmd.ToString());
		}
		b.Stat.SyncHp(cmd.syncHP);
		b.Stat.SkillPoint = cmd.syncMP;
		
		// NextToTurn-style NextTurn marks the body as finished without an order, and Die queues a
		// Die order. Skill1 and Skill2 map to Skill00 and Skill01.
		switch (cmd.actionType)
		{
		    case EUtil.PvpActionType.NextTurn:
		        b.MyOneOrder = true;
		        b.MyTurn = true;
		        return;
		    case EUtil.PvpActionType.Attack:
		        b.SkillMode = EUtil.SkillModeType.None;
		        etype = EUtil.EMobState.Attack;
		        break;
		    case EUtil.PvpActionType.Defense:
		        b.SkillMode = EUtil.SkillModeType.None;
		        etype = EUtil.EMobState.Defense;
		        break;
		    case EUtil.PvpActionType.Skill1:
		        b.SkillMode = EUtil.SkillModeType.Skill00;
		        etype = EUtil.EMobState.Skill;
		        break;
		    case EUtil.PvpActionType.Skill2:
		        b.SkillMode = EUtil.SkillModeType.Skill01;
		        etype = EUtil.EMobState.Skill;
		        break;
		    case EUtil.PvpActionType.Die:
		        EUtil.Offense offenseType = EUtil.Offense.None;
		        Managers.I.Order.AddOrder(b, EUtil.EMobState.Die, offenseType, 0f);
		        return;
		}

		// These flags come from the command so later buff handling can follow what the command
		// says.
		b.IsCommandAddBuffApply = cmd.addBuffApply;
		b.IsCommandAttackBuffApply = cmd.attackBuffApply;
	
		b.TargetList.Clear();
		b.AddBuffTargetList.Clear();

		// Target sides are relative to the actor. For example, an enemy actor (Hero false) with
		// targetEnemy true gives isTargetHero true, so its slots are looked up among the heroes.
		if (etype != EUtil.EMobState.Defense)
		{
			EUtil.AttackType attackType = GetAttackType( b.SkillMode, b );

			for (int i = 0; i < cmd.addBuffTargetSlotList.Count; i++)
			{
				bool isTargetHero = b.Hero ? !cmd.addBuffTargetEnemy : cmd.addBuffTargetEnemy;
				Body target = Managers.I.Mob.GetSlotBody(cmd.addBuffTargetSlotList[i], isTargetHero);
				b.AddBuffTargetList.Add( target );
			}

			for (int i = 0; i < cmd.targetSlotList.Count; i++)
			{
				ActionTarget actionTarget = cmd.targetSlotList[i];
				bool isTargetHero = b.Hero ? !cmd.targetEnemy : cmd.targetEnemy;
				Body target = Managers.I.Mob.GetSlotBody(actionTarget.targetSlot, isTargetHero);
				b.TargetList.Add( target );

				// The command's damage, critical and miss values replace local calculation.
				// Missing or dead targets still go into TargetList but get no damage.
				if (target != null && !target.IsDie)
				{
					target.Cal.SetActionCommandDamage(b, actionTarget.Damage, actionTarget.Cri, actionTarget.Miss);
				}
			}

			EUtil.Offense offenseType = CFunc.GetOffenseType(attackType, etype);
			Managers.I.Order.AddOrder( b, etype, offenseType, 0f );
		}
		else
		{
			EUtil.Offense offenseType = EUtil.Offense.None;
			Managers.I.Order.AddOrder( b, etype, offenseType, 0f );
		}
	}
	
	/// <summary>
	/// 적턴 처리
	/// </summary>
	public void EnemyPvpAITurnProcess()
	{
		int nowTurnCount = _CountEnemyTurn + _CountMyTurn + 1;
		if (nowTurnCount > 4)
		return;
		
		List<Body> LEnemyList = Managers.I.Mob.NowBattleEnemyList;
		int turncnt = 0;
		
		for (int i = 0; i < LEnemyList.Count; i++)
		{
			Body enemy = LEnemyList[i];
			if (enemy && IsNoDie(enemy) && enemy.MyOneOrder)
			{
				turncnt++;
			}
		}
		
		if (turncnt >= nowTurnCount)
		{
			// 적턴 돌리기
			for (int i = 0; i < LEnemyList.Count; i++)
			{
				Body enemy = LEnemyList[i];
				if (enemy && IsNoDie(enemy) && !enemy.MyOneOrder)
				{
					enemy.MyOneOrder = true;
					enemy.MyTurn = true;
				}
			}
		}
	}
	
	/// <summary>
	/// 적턴 확인
	/// </summary>
	void EnemyNextTrunCheck()
	{
		// The enemy phase ends only when no orders are pending, enemy turns reach the enemy count,
		// all enemies stand idle and no turn change is running. It then starts the change to the
		// hero turn after EnemyTurnEndDelay.
		if (Managers.I.Mob.IsAllDie(false))
			return;
		

		if (	 !Managers.I.Order.IsOrder() && 
		         Managers.I.Mob.GetTurnCount(false) >= Managers.I.Mob.GetNowBattleEnemyCount() && 
		         Managers.I.Mob.IsAllStandEnemy() && 
		         CheckHeroBuff == false )
		{
			BattleBuffApply(true, EtcData.EnemyTurnEndDelay );
			CheckHeroBuff = true;
		}
	}

	/// <summary>
	/// 영웅턴 확인
	/// </summary>
	void HeroNextTrunCheck()
	{
		// The hero phase ends when every hero's turn is counted, every hero's animation reports
		// ready and no turn change is running. Capture mode is also left and the
		// first-attack-without-skill rule is dropped.
		if (Managers.I.Mob.IsAllDie(true))
			return;

		if (Managers.I.Mob.GetHeroCount() > 0)
		{
			if (Managers.I.Mob.GetTurnCount(true) >= Managers.I.Mob.GetHeroCount() && !Managers.I.Mob.HeroList.Exists(hero => hero && !hero.AnimCtrl.ReadyCheck()) && CheckHeroBuff == false)
			{
				if (CFunc.isCaptureMode == true)
				{
					CFunc.isCaptureMode = false;
					CFunc.isCameraAni = false;
					Managers.I.UserInfo.HunterBtnClick = false;
					Managers.I.Mob.DeleteAllMobMark();										        
				}

				CFunc.GetHUDC().VisibleCaptureButton(false);
				_isFirstPvpAttackNonSkill = false;
				BattleBuffApply(false, EtcData.HeroTurnEndDelay);
				CheckHeroBuff = true;
			}
		}
	}

	/// <summary>
	/// 버프 상태 체크 해주고 다음 번 적으로 넘어가주는것 
	/// </summary>
	/// <param name="isHero"></param>
	/// <param name="time"></param>
	void BattleBuffApply(bool isHero, float time)
	{
		// isHero is true when the enemy phase has ended and the heroes move next, and false in the
		// opposite case.
		StartCoroutine(NextToMobTurn(isHero, time));
	}

	private IEnumerator NextToMobTurn(bool isHero, float time)
	{
		// Waits the turn-end delay, plus half a second more when Mob.BuffApply returns true.
		yield return new WaitForSeconds(time);
		
		if (Managers.I.Mob.BuffApply(isHero))
			yield return new WaitForSeconds(0.5f);
	
		// Only has an effect in real PvP, where it restarts the turn timer for the side that moves
		// next.
		RestartPvpTimer();
		
		Managers.I.Mob.ReSettingEndTurn(!isHero);		

		// isHero false means the heroes just finished: their phase count rises, the enemies are
		// reset for their phase, and clearing CheckHeroBuff allows the next turn-end check.
		if (isHero == false)
		{
			_CountMyTurn++;
			_IsHeroTurnCheck = false;
			Managers.I.Mob.ReSettingEnemyBattle();
			CheckHeroBuff = false;
		}
		else
		{
			_CountEnemyTurn++;
			_IsHeroTurnCheck = true;
			Managers.I.Mob.ReSettingHeroBattle(true);
			TuneTimeReset();
			CheckHeroBuff = false;
		}		
		
		CFunc.GetHUDC().ShowNextTurn(_IsHeroTurnCheck);

		// Each new real PvP turn starts as inactive until a manual press clears the flag. This
		// stops once the match has ended.
		if (_mainBattleType == EUtil.BattleType.Pvp && _pvpMode == EUtil.PvpMode.Real && !_endPvp)
		{
			_isNotDoingPvp = true;
		}

		// Skill slots are enabled only while it is the hero turn.
		CFunc.GetHUDC().SetSkillSlotEnable(_IsHeroTurnCheck);
	}

	/// <summary>
	/// 스킬 전부
	/// </summary>
	/// <param name="nSkillMode"></param>
	/// <param name="attacker"></param>
	/// <returns></returns>
	public EUtil.AttackType GetAttackType(EUtil.SkillModeType nSkillMode, Body attacker)
	{
		// Skill modes other than None, Skill00 and Skill01 fall back to AttackType.Attack.
		EUtil.AttackType attackType = EUtil.AttackType.Attack;

		if (nSkillMode == EUtil.SkillModeType.None)
		{
			attackType = attacker.Stat.AttackData.attackType;
		}
		else if (nSkillMode == EUtil.SkillModeType.Skill00)
		{
			attackType = attacker.Stat.SkillData0.attackType;
		}
		else if (nSkillMode == EUtil.SkillModeType.Skill01)
		{
			attackType = attacker.Stat.SkillData1.attackType;
		}

		return attackType;
	}

	public EUtil.TargetType GetSkillTargetType(EUtil.SkillModeType nSkillMode, Body attacker)
	{
		// Unknown modes give TargetType.None. SetTargetListAuto has no case for that value, so no
		// targets are added.
		EUtil.TargetType attackTargetType = EUtil.TargetType.None;

		if (nSkillMode == EUtil.SkillModeType.None)
		{
			attackTargetType = attacker.Stat.AttackData.AttackTargetType;
		}
		else if (nSkillMode == EUtil.SkillModeType.Skill00)
		{
			attackTargetType = attacker.Stat.SkillData0.AttackTargetType;
		}
		else if (nSkillMode == EUtil.SkillModeType.Skill01)
		{
			attackTargetType = attacker.Stat.SkillData1.AttackTargetType;
		}

		return attackTargetType;
	}

	public EUtil.TargetType GetSkillPlussBuffTargetType(EUtil.SkillModeType nSkillMode, Body attacker)
	{
		EUtil.TargetType attackTargetType = EUtil.TargetType.None;

		if (nSkillMode == EUtil.SkillModeType.None)
		{
			attackTargetType = attacker.Stat.AttackData.AddBuffTargetType;
		}
		else if (nSkillMode == EUtil.SkillModeType.Skill00)
		{
			attackTargetType = attacker.Stat.SkillData0.AddBuffTargetType;
		}
		else if (nSkillMode == EUtil.SkillModeType.Skill01)
		{
			attackTargetType = attacker.Stat.SkillData1.AddBuffTargetType;
		}

		return attackTargetType;
	}

	/// <summary>
	/// 최대 체력 타겟 Body
	/// </summary>
	private Body MaxHpTargetIndex(Body attacker, List<Body> LtargetList)
	{
		// Returns the living, not-about-to-die candidate with the highest BeforeHP that is not
		// already in attacker.TargetList. Ties keep the earlier one, and null is returned when
		// nothing qualifies.
		Body returnTarget = null;
		float maxHp = -10000;

		for (int i = 0; i < LtargetList.Count; ++i)
		{
			Body nTarget = LtargetList[i];
			if (nTarget && !nTarget.IsDie && !nTarget.IsBeforeDie && Managers.I.Mob.IsNoBeTargetList(attacker.TargetList, nTarget) && nTarget.Stat.BeforeHP > maxHp)
			{
				maxHp = nTarget.Stat.BeforeHP;
				returnTarget = nTarget;
			}
		}

		return returnTarget;
	}

	/// <summary>
	/// 최소 체력 타겟 Body
	/// </summary>
	public Body MinHpTargetBody(Body attacker, List<Body> LtargetList, bool isFindAddBuffTarget)
	{
		// Picks the candidate with the lowest HP divided by MaxHP that is not already in the list
		// being filled. The first valid candidate sets the baseline and the strict comparison
		// keeps the earlier one on ties. Returns null when no candidate is alive.
		int cnt = 0;
		Body returnTarget = null;
		float minHpByrate = 0;

		List<Body> nAttBuffList = isFindAddBuffTarget ? attacker.AddBuffTargetList : attacker.TargetList;

		for (int i = 0; i < LtargetList.Count; ++i)
		{
			Body nTarget = LtargetList[i];
			if (nTarget && !nTarget.IsDie && !nTarget.IsBeforeDie && Managers.I.Mob.IsNoBeTargetList(nAttBuffList, nTarget))
			{
				if (cnt == 0)
				{
					minHpByrate = (nTarget.Stat.HP / nTarget.Stat.MaxHP);
					returnTarget = nTarget;
				}
				else
				{
					float rate = (nTarget.Stat.HP / nTarget.Stat.MaxHP);
					if (rate < minHpByrate)
					{
						minHpByrate = rate;
						returnTarget = nTarget;
					}
				}

				cnt++;
			}
		}
		return returnTarget;
	}

	/// <summary>
	/// 존 클리어 했을 때
	/// </summary>
	public void ZoneClear()
	{
		// Re-enables the first selection button, then finishes the rest in a coroutine because the
		// next-round path waits before continuing.
		CFunc.GetHUDC().SelectFirstBtnEnable();
		StartCoroutine(SetZoneClear());
	}

	private IEnumerator SetZoneClear()
	{
		if (UIBattleInfo.GetActive())
			UIBattleInfo.SetActive(false);


		if (UIBattleInfoDetail.GetActive())
			UIBattleInfoDetail.SetActive(false);


		// For dungeons the run theme starts first; on a final clear the win theme then replaces
		// it.
		if (Managers.I.Battle.MainBattleType == EUtil.BattleType.Dungeon)
			Managers.I.Sound.BgmSoundPlay(CM_SOUND.BGM_02_RUN_THEME);
		

		// CFunc.CheckZoneClear decides whether the whole battle is won or only a round. A final
		// win ends PvP, restores time scale, stops the play timer, hides the HUD and starts the
		// win presentation.
		if (CFunc.CheckZoneClear())
		{
			if (_mainBattleType == EUtil.BattleType.Pvp)
				FinishPvp();
			
			// 시간 조절
			Time.timeScale = 1;
		
			_CheckPlayTime = false;

			CFunc.GetHUDC().BattleUIVisible(false);
			Managers.I.Sound.BgmSoundPlay(CM_SOUND.BGM_WIN);

			CFunc.isCameraAni = true;

			GameObject go_cameraObj = Camera.main.gameObject;
			String srRuleName = "ani_camera_end_point";
			// Picks the camera clip named ani_camera_end_point. If no such state exists, Play uses
			// whatever clip is already set.
			foreach (AnimationState state in go_cameraObj.animation)
			{
				if (srRuleName.Equals(state.clip.name))
				{
					go_cameraObj.animation.clip = state.clip;
					break;
				}
			}
			go_cameraObj.animation.Play();

			for (int i = 0; i < Managers.I.Mob.HeroList.Count; ++i)
			{
				Body nHero = Managers.I.Mob.HeroList[i];

				if (nHero)
				{
				    nHero.AnimCtrl.PlayOrder(EUtil.EOrderType.Win);
				}
			}

		    Managers.I.Mob.MyPlayer.SetAni("Win");
		}
		else
		{
			// Otherwise waits half a second, then prepares the next round according to the battle
			// type.
			yield return new WaitForSeconds(0.5f);

		    // Dungeon rounds reset the turn and death counters and give the next round's first
		    // move to the enemies, with the rival playing its Call animation.
		    if ( MainBattleType == EUtil.BattleType.Dungeon )
			{
				Managers.I.Mob.IsRivalSpawn = false;
				Managers.I.Battle.CurrnetRound++;

				_CountMyTurn = 0;
				_CountEnemyTurn = 0;

				_myPlayerDieCnt = 0;
				_enemyPlayerDieCnt = 0;

				_IsHeroTurnCheck = false;

			    if (Managers.I.Mob.Rival)
			        Managers.I.Mob.Rival.SetRivalAni("Call");
			}
			else
			if ( MainBattleType == EUtil.BattleType.Tournament || MainBattleType == EUtil.BattleType.Pvp || MainBattleType == EUtil.BattleType.GuildBattle )
			{
				Managers.I.Mob.IsRivalSpawn = false;
				Managers.I.Battle.CurrnetRound++;
				
				// Every hero is removed with a return effect placed at its top dummy. The child of
				// the player node with the same name is deleted and destroyed at once.
				for (int i = 0; i < Managers.I.Mob.HeroList.Count; i++)
				{
					Body hero = Managers.I.Mob.HeroList[i];
					if (hero)
					{
						GameObject effect = (GameObject)Instantiate(Resources.Load("Effect/return2"));
						effect.name = "return2";
						effect.transform.position = CFunc.GetBodyDummy(hero.GetComponent<Body>(), TypeCS.DummyStatus.DUMMY_TOP).position;

						Transform Dest = CFunc.GetPNode().FindChild(hero.gameObject.name);
						Dest.GetComponent<Body>().Delete();
						DestroyImmediate(Dest.gameObject);
					}
				}

				// A round won by the heroes. Together with the enemy wins it gives the round
				// number shown next; for example 1 hero win and 0 enemy wins shows round 1.
				_TournamentWinHero++;

			    CFunc.GetHUDC().WinSetting(true, _TournamentWinHero);
			    
			    _IsHeroTurnCheck = false;
			    _CountMyTurn = 0;
			    _CountEnemyTurn = 0;

			    _myPlayerDieCnt = 0;
			    _enemyPlayerDieCnt = 0;

			    int iNum = _TournamentWinHero + _TournamentWinEnemy;
			    UIRoundFight.SetActive(true, EUtil.RoundType.All, iNum);
					
			    // Guild battles report the current round score to the server.
			    if (Managers.I.Battle.MainBattleType == EUtil.BattleType.GuildBattle)
			        Managers.I.Web.SendReportGuildRound(_TournamentWinHero, _TournamentWinEnemy);	
			}
			else
			{
				// Other battle types move to the next zone: hero SP is refreshed, buff turns
				// advance, the hero turn starts again and SP triggers are cleared before the stage
				// sets up the zone.
				Managers.I.Map.ReSettingHeroSp();
				Managers.I.Mob.IncreBuffTurn(true);

				_IsHeroTurnCheck = true;

				Managers.I.Mob.ReSettingHeroBattle(false);

				for (int i = 0; i < Managers.I.Mob.HeroList.Count; i++)
				{
					Body mySp = Managers.I.Mob.HeroList[i];
					if (mySp)
					{
						mySp.MySpTrigger = null;
					}
				}

				Managers.I.Stage.ZoneClearSetting();
			}				
		}
	}

	/// <summary>
	/// Precomputes hits on one target. The number of SetDamage calls is animation events times the
	/// configured hit count; with AttackEventCnt 2 and AttackCnt 3 the target gets 6 calls. Buff
	/// and debuff actions get none. A negative product makes the loop run zero times after the
	/// error log.
	/// </summary>
	public void SetBeforeDamage(Body nAttacker, Body nBEnemy)
	{
		if (nAttacker.Stat.MyData.AttackCnt < 0)
		{
			Debug.LogError("MobIndex : " + nAttacker.Stat.MyData.Index + " AttackCnt is -1 !!");
		}

		// 스킬을 안쓸 때
		if (nAttacker.SkillMode == EUtil.SkillModeType.None)
		{
			int AttackCount = nAttacker.AnimCtrl.AttackEventCnt * nAttacker.Stat.MyData.AttackCnt;

			// 공격스킬이 버프스킬이 아니면
			if (nAttacker.Stat.AttackData.attackType != EUtil.AttackType.BuffAttack)
			{
				// 공격스킬이 디버프스킬이 아니면
				if (nAttacker.Stat.AttackData.attackType != EUtil.AttackType.DeBuffAttack)
				{
					for (int i = 0; i < AttackCount; i++)
					{
						nBEnemy.Cal.SetDamage(nAttacker, nAttacker.SkillMode, true);
					}
				}
			}
		}
		// 스킬을 쓸 때
		else
		{
			int skillCnt = 0;

			// The hit count follows the skill animation actually playing, while the buff checks
			// below follow SkillMode. If the animation is neither skill, skillCnt stays 0 and no
			// damage is precomputed.
			EUtil.SkillModeType skilltype = CFunc.GetPlaySkillAniType(nAttacker);
           
			// 스킬 0
			if (skilltype == EUtil.SkillModeType.Skill00)
			{
				skillCnt = nAttacker.AnimCtrl.Skill0EventCnt * nAttacker.Stat.MyData.Skill0Cnt;
			}
			// 스킬 1
			else if (skilltype == EUtil.SkillModeType.Skill01)
			{
				skillCnt = nAttacker.AnimCtrl.Skill1EventCnt * nAttacker.Stat.MyData.Skill1Cnt;
			}

			if (nAttacker.SkillMode == EUtil.SkillModeType.Skill00)
			{
				if (nAttacker.Stat.SkillData0.attackType != EUtil.AttackType.BuffAttack)
				{
					if (nAttacker.Stat.SkillData0.attackType != EUtil.AttackType.DeBuffAttack)
					{
						for (int i = 0; i < skillCnt; i++)
						{
							nBEnemy.Cal.SetDamage(nAttacker, nAttacker.SkillMode, true);
						}
					}
				}
			}
			else if (nAttacker.SkillMode == EUtil.SkillModeType.Skill01)
			{
				if (nAttacker.Stat.SkillData1.attackType != EUtil.AttackType.BuffAttack)
				{
					if (nAttacker.Stat.SkillData1.attackType != EUtil.AttackType.DeBuffAttack)
					{
						for (int i = 0; i < skillCnt; i++)
						{
							nBEnemy.Cal.SetDamage(nAttacker, nAttacker.SkillMode, true);
						}
					}
				}
			}
		}
	}
	#endregion

	#region METHOD
	/// <summary>	
	/// 버튼 순서 리스트 추가
	/// </summary>
	public void AddButtonOrderHero(int nIndex, EUtil.SkillModeType nSkillMode, EUtil.EMobState state)
	{
		// Queued presses are handled by HeroButtonStepByStep in order of arrival, one per frame.
		ButtonOrderHero KeyIndex = new ButtonOrderHero(nIndex, nSkillMode, state);
		ButtonOrderHeroIndex.Add(KeyIndex);
	}

	/// <summary>
	/// 한번의 오더는 한번의 액션을 하는 것이다.
	/// </summary>
	/// <returns></returns>
	private bool IsAttackerOneOrderTurn(Body Attacker)
	{
		// True only when the body has neither started an order nor finished its turn.
		if (Attacker.MyOneOrder)
			return false;

	    if (Attacker.MyTurn)
	        return false;

		return true;
	}

	/// <summary>
		/// 사망하지 않은 경우
		/// </summary>
		/// <param name="Attacker"></param>
		/// <returns></returns>
		private bool IsNoDie(Body Attacker)
		{
			// Bodies already dead or flagged to die are both excluded.
			if (!Attacker.IsDie && !Attacker.IsBeforeDie)
				return true;

			return false;
		}

	/// <summary>
	/// Unknown skill modes give 0 targets.
	/// </summary>
	public int GetTargetCnt(Body attacker, EUtil.SkillModeType skillMode)
	{
		int targetCnt = 0;

		if (skillMode == EUtil.SkillModeType.None)
			targetCnt = attacker.Stat.AttackData.AttackTargetCnt;
		else if (skillMode == EUtil.SkillModeType.Skill00)
			targetCnt = attacker.Stat.SkillData0.AttackTargetCnt;
		else if (skillMode == EUtil.SkillModeType.Skill01)
			targetCnt = attacker.Stat.SkillData1.AttackTargetCnt;

		return targetCnt;
	}

	public int GetAddBuffTargetCnt(Body attacker, EUtil.SkillModeType skillMode)
	{
		int targetCnt = 0;

		if (skillMode == EUtil.SkillModeType.None)
			targetCnt = attacker.Stat.AttackData.AddBuffTargetCnt;
		else if (skillMode == EUtil.SkillModeType.Skill00)
			targetCnt = attacker.Stat.SkillData0.AddBuffTargetCnt;
		else if (skillMode == EUtil.SkillModeType.Skill01)
			targetCnt = attacker.Stat.SkillData1.AddBuffTargetCnt;

		return targetCnt;
	}

	/// <summary>
	/// An index of -1 means no extra buff. The result is true when either of the two buff slots for
	/// the mode is set.
	/// </summary>
	public bool CanAddBuffTarget(Body attacker, EUtil.SkillModeType skillMode)
	{
	    bool ret = false;
		if (skillMode == EUtil.SkillModeType.None)
			ret = ( attacker.Stat.AttackData.AddBuffIndex1 != -1 || attacker.Stat.AttackData.AddBuffIndex2 != -1 );
		else if (skillMode == EUtil.SkillModeType.Skill00)
			ret = ( attacker.Stat.SkillData0.AddBuffIndex1 != -1 || attacker.Stat.SkillData0.AddBuffIndex2 != -1 );
		else if (skillMode == EUtil.SkillModeType.Skill01)
			ret = ( attacker.Stat.SkillData1.AddBuffIndex1 != -1 || attacker.Stat.SkillData1.AddBuffIndex2 != -1 );

	    return ret;
	}

	/// <summary>
	/// Puts the manager back into an out-of-battle state: tweens and orders stop, PvP timers stop,
	/// the command queue empties, pause and capture flags clear, counters reset and the fight zone
	/// returns to 1.
	/// </summary>
	public void ClearInit()
	{
		isPlayingBattle = false;
		StansAssets.Animation.iTween.Stop();			
		SingletonMono<Managers>.I.Battle.FireMasterSkillType = EUtil.SkillModeType.None;
		Managers.I.Order.ClearOrderAll();
		
		UIMobInfo.AtiveFalse();
		
		_isNotDoingPvp = true;
		_pvpNotDoingCount = 0;
		_endPvp = false;
		_stopPvpTimer = true;
		_stopPvpTurnWaitTimer = true;
		Managers.I.UserInfo.OtherUserInfoData = null;
		
		ActionQueue.Clear();
		
		CFunc.bActiveAllGroundAndMonsterGauge = true;
		
		Time.timeScale = 1;
		
		_pvpDoubleScoreMode = false;
		// ------ 일단 정지상태 아니도록 ------//
		isPauseBattle = false;
		CFunc.isPause = false;
		CFunc.isCaptureMode = false;
		// ------ 일단 정지상태 아니도록 ------//

		_reBattleInfo = null;

		_IsHeroTurnCheck = true;
		_IsNextRoundStartHero = true;

		_myPlayerDieCnt = 0;
		_enemyPlayerDieCnt = 0;

		_CountEnemyTurn = 0;
		_CountMyTurn = 0;
		_PlayGold = 0;

		CFunc.eGameMode = EUtil.GameMode.OutGame;
		_pvpMode = EUtil.PvpMode.None;
		Managers.I.Map.NowFightZoneIndx = 1;

		Managers.I.Mob.ResetPlayer();
		Managers.I.Mob.ClearInit();

		// 배틀 버프
		_battleReadyBuffValue = 0;

		// 마스터 스킬 사용여부 클리어
		_masterSkillFire = false;
	}

	/// <summary>
	/// Resets only the hero-side turn count and death count; enemy counters are left as they are.
	/// </summary>
	public void Revival()
	{
		_CountMyTurn = 0;
		_myPlayerDieCnt = 0;
	}

	/// <summary>
	/// Builds ally and opposing lists relative to the attacker, so for an enemy attacker heroList
	/// holds the living enemies. Only bodies that are alive and not flagged to die are included.
	/// The target type then chooses how to fill the main or buff list. Returns whether the chosen
	/// type aims at the opposing side; unhandled types return false with nothing added.
	/// </summary>
	private bool SetTargetListAuto(Body attacker, EUtil.SkillModeType eSkillModeType, bool isFindAddBuffTarget = false)
	{
		bool isEnemy = false;

		int targetCnt = 0;
		if (isFindAddBuffTarget)
		{
			targetCnt = GetAddBuffTargetCnt(attacker, eSkillModeType);
		}
		else
		{
			targetCnt = GetTargetCnt(attacker, eSkillModeType);
		}

		List<Body> enemyList = new List<Body>();
		List<Body> heroList = new List<Body>();

		// 파티원 갱신
		if (attacker.Hero)
		{
			for (int i = 0; i < Managers.I.Mob.HeroList.Count; i++)
			{
				Body hero = Managers.I.Mob.HeroList[i];
				if (hero != null && !hero.IsDie && !hero.IsBeforeDie)
				{
					heroList.Add(hero);
				}
			}

			for (int i = 0; i < Managers.I.Mob.NowBattleEnemyList.Count; i++)
			{
				Body enemy = Managers.I.Mob.NowBattleEnemyList[i];
				if (enemy != null && !enemy.IsDie && !enemy.IsBeforeDie)
				{
					enemyList.Add(enemy);
				}
			}
		}
		else
		{
			for (int i = 0; i < Managers.I.Mob.NowBattleEnemyList.Count; i++)
			{
				Body enemy = Managers.I.Mob.NowBattleEnemyList[i];
				if (enemy != null && !enemy.IsDie && !enemy.IsBeforeDie)
				{
					heroList.Add(enemy);
				}
			}

			for (int i = 0; i < Managers.I.Mob.HeroList.Count; i++)
			{
				Body hero = Managers.I.Mob.HeroList[i];
				if (hero != null && !hero.IsDie && !hero.IsBeforeDie)
				{
					enemyList.Add(hero);
				}
			}
		}

		EUtil.TargetType _AttackType = EUtil.TargetType.None;

		if (isFindAddBuffTarget)
		{
			_AttackType = GetSkillPlussBuffTargetType(eSkillModeType, attacker);
		}
		else
		{
			_AttackType = GetSkillTargetType(eSkillModeType, attacker);
		}
		
		switch (_AttackType)
		{
			// Self only, whatever the target count.
			case EUtil.TargetType.My:
				isEnemy = false;

				if (isFindAddBuffTarget)
				{
					attacker.AddBuffTargetList.Add(attacker);
				}
				else
				{
					attacker.TargetList.Add(attacker);
				}

				break;
            case EUtil.TargetType.FriendRandom:
                isEnemy = false;
                // Ally searches pass isFindEnemy false, which uses the heal-sorting and uniform
                // random branch of SetTargetFindRandom.
                SetTargetFindRandom(attacker, heroList, targetCnt, false, eSkillModeType, isFindAddBuffTarget);
                break;
			case EUtil.TargetType.EnemyTarget:
				isEnemy = true;
				// EnemyTarget and EnemyRandom are handled identically here.
				SetTargetFindRandom(attacker, enemyList, targetCnt, true, eSkillModeType, isFindAddBuffTarget);
				break;
			case EUtil.TargetType.EnemyRandom:
				isEnemy = true;
				SetTargetFindRandom(attacker, enemyList, targetCnt, true, eSkillModeType, isFindAddBuffTarget);
				break;
			case EUtil.TargetType.MinHpInFriend:
				isEnemy = false;
				Body target = MinHpTargetBody(attacker, heroList, isFindAddBuffTarget);
				if (target)
				{
				    if (isFindAddBuffTarget)
				    {
				        attacker.AddBuffTargetList.Add(target);
				    }
				    else
				    {
				        attacker.TargetList.Add(target);
				    }
				}
				break;
			case EUtil.TargetType.NotIncludeMeInFriend:
				isEnemy = false;
				// With only one living ally the attacker targets itself. Otherwise it is removed
				// from the local ally copy before a random pick.
				if (heroList.Count == 1)
				{
					if (isFindAddBuffTarget)
					{
						attacker.AddBuffTargetList.Add(attacker);
					}
					else
					{
						attacker.TargetList.Add(attacker);
					}
				}
				else
				{
					heroList.Remove(attacker);
					SetTargetFindRandom(attacker, heroList, targetCnt, false, eSkillModeType, isFindAddBuffTarget);
				}
				break;
			case EUtil.TargetType.TargetNearEnemy:
				isEnemy = true;
				// Only a single primary target is expected. More than one is logged, and
				// SetTargetFindNear then adds nothing because it needs exactly one entry.
				if (targetCnt > 1)
				{
					Debug.Log("TargetNearEnemy TargetCnt > 1!!");
				}
				SetTargetFindRandom(attacker, enemyList, targetCnt, true, eSkillModeType, isFindAddBuffTarget);
				// Adds the bodies beside the chosen primary target.
				SetTargetFindNear(attacker, enemyList, isFindAddBuffTarget);
				break;
		}

		enemyList.Clear();
		enemyList = null;
		
		heroList.Clear();
		heroList = null;

		return isEnemy;
	}

	/// <summary>
	/// Appends to the existing list without clearing it. When the request covers every candidate,
	/// all are added at once. Otherwise opposing targets come from aggro rolls, the player's
	/// selected slot, position-weighted rolls and finally damage-immune candidates. Ally targets
	/// come from heal sorting and uniform random picks.
	/// </summary>
	public void SetTargetFindRandom(Body attacker, List<Body> findList, int nFindCount, bool isFindEnemy, EUtil.SkillModeType eSkillModeType, bool isFindBuffTarget = false, bool isDummyTest = false)
	{
		List<Body> nAttackList = isFindBuffTarget ? attacker.AddBuffTargetList : attacker.TargetList;

		// i. 찾는 수가 적 전체 수보다 많으면 전부 선택
		if(nFindCount >= findList.Count)
		{
			for (int i = 0; i < findList.Count; i++)
			{
				nAttackList.Add(findList[i]);
			}
			return;
		}

		// ii. 찾는 수가 더 적으면
		if (isFindEnemy)
		{
			// 적이라면
			if (nFindCount > 0)
			{
				// 어그로 버프
				for (int i = 0; i < findList.Count; i++)
				{
					if (Managers.I.Mob.IsNoBeTargetList(nAttackList, findList[i]))
					{
						// Range(0, 100) yields 0 to 99, so an aggro value of 30 hits on 30 of 100
						// outcomes. Candidates already in the list are skipped.
						float aggroBuffValue = Managers.I.Mob.GetAddValueBuff(findList[i], EUtil.BuffEffect.Aggro);

						if (UnityEngine.Random.Range(0, 100) < aggroBuffValue)
						{
							nAttackList.Add(findList[i]);
							nFindCount--;

							if (nFindCount == 0)
								break;
						}
					}
				}

				// 어그로 버프로 타겟이 다 채워지면 끝
				if (nFindCount == 0)
					return;

				// 선택한 적 슬롯 타겟
				if (isDummyTest == false && attacker.Hero && Managers.I.Mob.SelectEnemyMob != EUtil.MobSlot.None)
				{

					// For a hero attacker, the enemy in the slot the player selected is taken
					// next, if it is still a candidate.
					for(int i = 0; i < findList.Count; ++i)
					{
						if (findList[i].eSlotNum == Managers.I.Mob.SelectEnemyMob && Managers.I.Mob.IsNoBeTargetList(nAttackList, findList[i]))
						{
							nAttackList.Add(findList[i]);
							nFindCount--;

							break;
						}
					}
				}

				if (nFindCount == 0)
					return;

				// Candidates that BuffDisableDamage reports are kept aside and used only if normal
				// candidates run out.
				List<Body> disableDamageList = new List<Body>();
				List<Body> findList2 = new List<Body>();

				for (int i = 0; i < findList.Count; i++)
				{
					if (Managers.I.Mob.IsNoBeTargetList(nAttackList, findList[i]))
					{
						if(Managers.I.Mob.BuffDisableDamage(findList[i], attacker, eSkillModeType ))
						{
							disableDamageList.Add(findList[i]);
						}
						else
						{
							findList2.Add(findList[i]);
						}
					}
				}

				int cnt = findList2.Count;
				
				// 타겟 종류가 떨어지면 순번으로 모두 집는다
				if (cnt <= nFindCount)
				{
					for (int i = 0; i < findList2.Count; i++)
					{
						nAttackList.Add(findList2[i]);
						nFindCount--;

						if (nFindCount == 0)
							break;
					}
				}

				else if (_mainBattleType == EUtil.BattleType.Dungeon &&
					attacker.Hero && isFindEnemy
				)
				{
					// Hero attacks in dungeons pick uniformly at random without replacement.
					for (; nFindCount > 0; nFindCount--)
					{
						int targetCount = findList2.Count;
						int rValue = UnityEngine.Random.Range(0, targetCount);
						nAttackList.Add(findList2[rValue]);
						findList2.Remove(findList2[rValue]);
					}
				}
				else if (isDummyTest)
				{
					for (; nFindCount > 0; nFindCount--)
					{
						int targetCount = findList2.Count;
						int rValue = UnityEngine.Random.Range(0, targetCount);
						nAttackList.Add(findList2[rValue]);
						findList2.Remove(findList2[rValue]);
					}
				}
				// 아니면 확률대로
				else
				{
					// Roulette by slot weight from BattlePosAdvantageData, with slot index
					// eSlotNum minus 1. The scan runs from the end and adds weights until the roll
					// is below the running sum. With weights 10, 20, 30 (total 60), a roll of 25
					// picks the last and a roll of 45 picks the middle one. A chosen body is
					// removed so it cannot be picked twice.
					while (nFindCount > 0)
					{
						int totalPosAdvantage = 0;
						for (int i = 0; i < findList2.Count; i++)
						{
							int ins_pos = (int)findList2[i].eSlotNum - 1;
							int BeTargetedPosAdv = BattlePosAdvantageData.I.GetPosAdvantageBeAttacted(ins_pos);
							totalPosAdvantage += BeTargetedPosAdv;
						}

						int whichone = UnityEngine.Random.Range(0, totalPosAdvantage);

						int rndPosAdvantage = 0;
						for (int i = findList2.Count - 1; i >= 0; i--)
						{
							int ins_pos = (int)findList2[i].eSlotNum - 1;
							rndPosAdvantage += BattlePosAdvantageData.I.GetPosAdvantageBeAttacted(ins_pos);
                            
							if (whichone < rndPosAdvantage)
							{
								nAttackList.Add(findList2[i]);
								findList2.Remove(findList2[i]);
								nFindCount--;
								break;
							}
						}
					}
				}

				// Any shortfall is filled with damage-immune candidates that are not flagged to
				// die.
				if (nFindCount > 0)
				{
					for (int i = 0; i < disableDamageList.Count; i++)
					{
						if (disableDamageList[i] != null && !disableDamageList[i].IsBeforeDie)
						{
							Debug.Log( disableDamageList[i].eSlotNum.ToString() );
							nAttackList.Add(disableDamageList[i]);
							nFindCount--;

							if (nFindCount == 0)
								break;
						}
					}
				}

				disableDamageList.Clear();
				disableDamageList = null;
				
				findList2.Clear();
				findList2 = null;
			}
		}
		// 적이 아니면 ( 가운데 ai에 찾는 인덱스 제한이 없어서 셋타겟 관리가 바로 보이지 않는 단점이 있다. 1~7끊어서 찾으려해도 우리는 슬롯 인덱스가 적이 선공자가 아니면 1~7 인덱스 )
		else
		{
            // For ally buff skills with a Heal buff, the caller's list is sorted by rising HP
            // percent, and members not at full HP are taken in that order until the count is met.
            SkillData.SkillInfo skillInfo = default;
            if (eSkillModeType != EUtil.SkillModeType.None)
            {
                skillInfo = (eSkillModeType == EUtil.SkillModeType.Skill00) ? attacker.Stat.SkillData0 : attacker.Stat.SkillData1;

                if (skillInfo.attackType == EUtil.AttackType.BuffAttack)
                {
                    for (int i = 0; i < 2; ++i)
                    {
                        int BuffIndex = (i == 0) ? skillInfo.AttackBuffIndex1 : skillInfo.AttackBuffIndex2;

                        if (BuffIndex != -1)
                        {
                            BuffData.BuffInfo? nBuffInfo = BuffData.I.GetBuffInfo(BuffIndex);

                            if (nBuffInfo != null)
                            {
                                switch (nBuffInfo.Value.BuffEffect)
                                {
                                    case EUtil.BuffEffect.Heal:
                                        findList.Sort(delegate(Body b1, Body b2)
                                        {
                                            if (b1.Stat.NowHpPercent < b2.Stat.NowHpPercent)
                                                return (-1);
                                            else if (b1.Stat.NowHpPercent > b2.Stat.NowHpPercent)
                                                return (1);
                                            else
                                                return (0);
                                        });

                                        for (int j = 0; j < findList.Count; j++)
                                        {
                                            if (findList[j].Stat.IsFullHp() == false)
                                            {
                                                nAttackList.Add(findList[j]);
                                                nFindCount--;

                                                if (nFindCount == 0)
                                                    break;
                                            }
                                        }


                                        break;
                                }
                            }
                        }
                    }
                }
            }			

			// Whatever count remains is filled with uniform random picks. A pick that is already
			// in the list is rejected and rolled again.
			while (nFindCount > 0)
			{
				int FrontOnly = UnityEngine.Random.Range(0,findList.Count );

				if (Managers.I.Mob.IsNoBeTargetList(nAttackList,findList[FrontOnly ] ))
				{
					nAttackList.Add(findList[FrontOnly]);
					nFindCount--;
				}
			}
		}
	}
	
	
	/// <summary>
	/// Acts only when exactly one target was chosen, and adds the candidates in its neighbouring
	/// slots. In the enemy layout ONE and FIVE have only a right neighbour, FOUR and SEVEN only a
	/// left one, EIGHT none, and other slots both; target THREE adds TWO and FOUR.
	/// </summary>
	public void SetTargetFindNear(Body attacker, List<Body> findList, bool isFindBuffTarget)
	{		
		if ((isFindBuffTarget ? attacker.AddBuffTargetList : attacker.TargetList).Count != 1)
			return;

	    List<Body> nAttackList = isFindBuffTarget ? attacker.AddBuffTargetList : attacker.TargetList;

		Body target = nAttackList[0];

		EUtil.MobSlot findLeft = EUtil.MobSlot.None;
		EUtil.MobSlot findRight = EUtil.MobSlot.None;

		// 던전일 때
		if (MainBattleType == EUtil.BattleType.Dungeon)
		{
			// 적이라면
			if (!target.Hero)
			{
				if (target.eSlotNum == EUtil.MobSlot.FIVE || target.eSlotNum == EUtil.MobSlot.ONE)
				{
					findRight = (EUtil.MobSlot)((int)target.eSlotNum + 1);
				}
				else if (target.eSlotNum == EUtil.MobSlot.FOUR || target.eSlotNum == EUtil.MobSlot.SEVEN)
				{
					findLeft = (EUtil.MobSlot)((int)target.eSlotNum - 1);
				}
				// 첨 체크할 때 IsCanAttackMobType에서 걸러주어야 메쉬가 뿌숴지지 않는다-_-;; ( 주의 요망 )
				else if (target.eSlotNum == EUtil.MobSlot.EIGHT)
				{
				}
				else
				{
					findLeft = (EUtil.MobSlot)((int)target.eSlotNum - 1);
					findRight = (EUtil.MobSlot)((int)target.eSlotNum + 1);
				}
			}
			// 내 영웅이라면 ( 한줄에 4줄 (ONE,TWO,THREE,FOUR), (FIVE,SIX,SEVEN,EIGHT) 가 있는 열에 해당, 인접한 영웅만 찾으면 된다. )
			else
			{
				// Dungeon hero slots use a fixed table: ONE adds THREE and TWO, TWO adds ONE and
				// FOUR, THREE adds ONE, FOUR adds TWO. Other slots add nothing.
				switch (target.eSlotNum)
				{
					case EUtil.MobSlot.ONE:
						findLeft = EUtil.MobSlot.THREE;
						findRight = EUtil.MobSlot.TWO;
						break;

					case EUtil.MobSlot.TWO:
						findLeft = EUtil.MobSlot.ONE;
						findRight = EUtil.MobSlot.FOUR;
						break;

					case EUtil.MobSlot.THREE:
						findRight = EUtil.MobSlot.ONE;
						break;

					case EUtil.MobSlot.FOUR:
						findLeft = EUtil.MobSlot.TWO;
						break;
				}
			}
		}
		// 방어전, 보스전
		else
		{
			// Outside dungeons the enemy-layout rule is used for any target, hero or enemy.
			if (target.eSlotNum == EUtil.MobSlot.FIVE || target.eSlotNum == EUtil.MobSlot.ONE)
			{
				findRight = (EUtil.MobSlot)((int)target.eSlotNum + 1);
			}
			else if (target.eSlotNum == EUtil.MobSlot.FOUR || target.eSlotNum == EUtil.MobSlot.SEVEN)
			{
				findLeft = (EUtil.MobSlot)((int)target.eSlotNum - 1);
			}
			// 첨 체크할 때 IsCanAttackMobType에서 걸러주어야 메쉬가 뿌숴지지 않는다-_-;; ( 주의 요망 )
			else if (target.eSlotNum == EUtil.MobSlot.EIGHT)
			{
			}
			else
			{
				findLeft = (EUtil.MobSlot)((int)target.eSlotNum - 1);
				findRight = (EUtil.MobSlot)((int)target.eSlotNum + 1);
			}
		}

		for (int i = 0; i < findList.Count; i++)
		{
			Body nfindTarget = findList[i];

			if (nfindTarget.eSlotNum == findLeft || nfindTarget.eSlotNum == findRight)
			{
				nAttackList.Add(nfindTarget);
			}
		}
	}

	
	/// <summary>
	/// 아직 안선공이고, AI인 것 중 선공에 가장 높은 Body
	/// </summary>
	/// <param name="isHero"></param>
	/// <returns></returns>
	private Body GetRandomOrderWaitBody(bool isHero)
	{
		// Returns null at once if any body of the side is still mid-order. Otherwise picks an
		// eligible living body with the highest eMainType value. Each later tie replaces the
		// current pick on a 50 percent roll, so ties are not uniform: with three tied, the last
		// wins half the time.
		Body nAttacker = null;

		List<Body> nAList = isHero ? Managers.I.Mob.HeroList : Managers.I.Mob.NowBattleEnemyList;

		for (int i = 0; i < nAList.Count; i++)
		{
			Body nBody = nAList[i];
			if (nBody)
			{
				if (IsAttackerOrdering(nBody))
					return null;

			    if (IsAttackerOneOrderTurn(nBody) && IsNoDie(nBody))
			    {
			        if (nAttacker == null || nBody.Stat.MyData.eMainType > nAttacker.Stat.MyData.eMainType)
			        {
			            nAttacker = nBody;
			        }
			        else if (nBody.Stat.MyData.eMainType == nAttacker.Stat.MyData.eMainType)
			        {
			            if (UnityEngine.Random.Range(0, 100) >= 50)
			                nAttacker = nBody;
			        }
			    }
			}
		}

		return nAttacker;
	}

	private bool IsAttackerOrdering(Body Attacker)
	{
		// True only while the body has both started its order and is still ordering.
		if (Attacker.MyOneOrder && Attacker.MyOrdering)
			return true;
		else
			return false;
	}

	/// <summary>
	/// 공격스킬을 사용할것인지 0 : defense, 1 : 일반, 2 : 스킬1, 3 : 스킬2
	/// </summary>
	/// <param name="attacker"></param>
	/// <returns></returns>
	public EUtil.EMobState GetAttackTypeEMobState(Body attacker, bool isDummyTest = false)
	{
		// Handcuffs, or a near-attack restriction on a near basic attack, forces Defense.
		// Otherwise a roll of Range(0, 100) at or below the type's rate, with a findable target,
		// gives Attack. A rate of 95 passes 96 of 100 outcomes and 90 passes 91. A main type not
		// listed keeps rate 0 and passes only on a roll of 0.
		EUtil.EMobState returnState = EUtil.EMobState.Defense;

		// 수갑 버프 걸려있음
		if (Managers.I.Mob.IsHaveBuff(attacker, EUtil.BuffEffect.Handcuffs))
		{
			return returnState;
		}

		// 원거리, 근거리 스킬 제한 걸려있음 - 원거리, 근거리 공격을 못한다.
		if (Managers.I.Mob.IsHaveBuff(attacker, EUtil.BuffEffect.RestrictNear))
		{
			if (attacker.Stat.AttackData.attackSubType1 == EUtil.AttackSubType.Near || attacker.Stat.AttackData.attackSubType2 == EUtil.AttackSubType.Near)
			{
				return returnState;
			}
		}
		
		{
			float attackRate = 0f;
			switch (attacker.Stat.MyData.eMainType)
			{
			    case EUtil.MobMainType.Attack:
			        attackRate = 95f;
			        break;
			    case EUtil.MobMainType.Defense:
			        attackRate = 90f;
			        break;
			    case EUtil.MobMainType.Support:
			        attackRate = 95f;
			        break;
			    case EUtil.MobMainType.Multiple:
			        attackRate = 90f;
			        break;
			}

			if (UnityEngine.Random.Range(0, 100) <= attackRate)
			{
				if (isCanFindTarget(attacker, EUtil.SkillModeType.None) || isDummyTest)
				{
					return EUtil.EMobState.Attack;
				}
			}
		}

		return returnState;
	}

	/// <summary>
	/// 공격스킬을 사용할것인지 0 : 일반, 1 : 스킬1, 2 : 스킬2
	/// </summary>
	/// <param name="attacker"></param>
	/// <returns></returns>
	public EUtil.SkillModeType GetSkillModeType(Body attacker, bool isDummyTest = false)
	{
		// 침묵 상태
		if (Managers.I.Mob.IsHaveBuff(attacker, EUtil.BuffEffect.Silence))
		{
			// Silence rules out both skills.
			return EUtil.SkillModeType.None;
		}

		// 선빵 스킬 없이
		if (_isFirstPvpAttackNonSkill)
			return EUtil.SkillModeType.None;


		// 액티브 스킬을 가진 자
		if (attacker.Stat.MyData.SkillIndex1 != -1)
		{
			// 스킬 1의 소모가 스킬 0보다 높지 않으면 
			if (attacker.Stat.SkillData1.MPConsume <= attacker.Stat.SkillData0.MPConsume)
			{
				// A skill 1 that costs no more than skill 0 is logged as a data error, but the
				// choice goes on.
				string msg = string.Format("Error Attacker : {0}, skill0 Mp : index {1} count {2}, skill1 Mp : index {3} count {4}", attacker.Stat.MyData.Index, attacker.Stat.SkillData0.Index, attacker.Stat.SkillData0.MPConsume, attacker.Stat.SkillData1.Index, attacker.Stat.SkillData1.MPConsume);
				Debug.LogError(msg);
			}

			bool isGiveUp = false;

			// With enough points, Skill01 is tried on 95 of 100 rolls. If its target check fails,
			// Skill00 is still considered normally. On the other 5 rolls isGiveUp forces Skill00
			// whenever it is affordable and has a target.
			if (attacker.Stat.SkillPoint >= attacker.Stat.SkillData1.MPConsume)
			{
				if (UnityEngine.Random.Range(0, 100) < 95)
				{
					if (isCanFindTarget(attacker, EUtil.SkillModeType.Skill01) || isDummyTest)
					{
						return EUtil.SkillModeType.Skill01;
					}
				}
				else
				{
					isGiveUp = true;
				}
			}

			if (attacker.Stat.SkillPoint >= attacker.Stat.SkillData0.MPConsume)
			{
				EUtil.AttackType nAtk = GetAttackType(EUtil.SkillModeType.Skill00, attacker);

				// The whole side's HP as a percent of its max HP lowers the skill chance as the
				// side gets healthier.
				float hpRate = (Managers.I.Mob.CurrentMobTotalHp(attacker.Hero) / Managers.I.Mob.CurrentMobTotalMaxHp(attacker.Hero)) * 100f;

				float rand = 0f;
				if (nAtk == EUtil.AttackType.Attack || nAtk == EUtil.AttackType.DashAttack || nAtk == EUtil.AttackType.RangeAttack)
				{
					// For damage skills the chance is 60 minus hpRate/6 plus 4 per point of cost
					// difference; at hpRate 60 with costs 5 and 3 that is 60 - 10 + 8 = 58. Other
					// skills use 33 plus 3 per point of difference, and heals add 30 minus
					// hpRate/4.
					rand = 60 - hpRate / 6 + ((attacker.Stat.SkillData1.MPConsume - attacker.Stat.SkillData0.MPConsume) * 4);
				}
				else
				{
					rand = 33 + ((attacker.Stat.SkillData1.MPConsume - attacker.Stat.SkillData0.MPConsume) * 3);

					if (attacker.Stat.SkillData0.attackSubType1 == EUtil.AttackSubType.Heal || attacker.Stat.SkillData0.attackSubType2 == EUtil.AttackSubType.Heal)
					{
						rand += 30 - hpRate / 4;
					}
				}

				if (isGiveUp || UnityEngine.Random.Range(0, 100) < rand)
				{
					if (isCanFindTarget(attacker, EUtil.SkillModeType.Skill00) || isDummyTest)
					{
						return EUtil.SkillModeType.Skill00;
					}
				}
			}
		}
		else if (attacker.Stat.SkillPoint >= attacker.Stat.SkillData0.MPConsume)
		{
			// Without skill 1, an affordable damage Skill00 always passes the roll (chance 100).
			// Other skills start at 40, and heals add 30 minus hpRate/4, so a heal at hpRate 40
			// gets 60.
			EUtil.AttackType nAtk = GetAttackType(EUtil.SkillModeType.Skill00, attacker);

			float hpRate = (Managers.I.Mob.CurrentMobTotalHp(attacker.Hero) / Managers.I.Mob.CurrentMobTotalMaxHp(attacker.Hero)) * 100f;
			float rand = 0f;
			if (nAtk == EUtil.AttackType.Attack || nAtk == EUtil.AttackType.DashAttack || nAtk == EUtil.AttackType.RangeAttack)
			{
				rand = 100;
			}
			else
			{
				rand = 40;
				if (attacker.Stat.SkillData0.attackSubType1 == EUtil.AttackSubType.Heal || attacker.Stat.SkillData0.attackSubType2 == EUtil.AttackSubType.Heal)
				{
					rand += 30 - hpRate / 4;
				}
			}

			if (UnityEngine.Random.Range(0, 100) < rand)
			{
				if (isCanFindTarget(attacker, EUtil.SkillModeType.Skill00) || isDummyTest)
				{
					return EUtil.SkillModeType.Skill00;
				}
			}
		}

		// None means the actor falls back to GetAttackTypeEMobState.
		return EUtil.SkillModeType.None;
	}

	/// <summary>
	/// 선택한 스킬이 타겟을 찾을 수 있는 조건인지 파악
	/// </summary>
	/// <param name="attacker"></param>
	/// <param name="eSkillType"></param>
	/// <returns></returns>
	private bool isCanFindTarget(Body attacker, EUtil.SkillModeType eSkillType)
	{
		// 원거리, 근거리 스킬 제한 걸려있음 - 원거리, 근거리 공격을 못한다.
		if (Managers.I.Mob.IsHaveBuff(attacker, EUtil.BuffEffect.RestrictNear))
		{
			// A near-attack restriction blocks a skill whose subtypes include Near.
			if (eSkillType == EUtil.SkillModeType.Skill00)
			{
				if (attacker.Stat.SkillData0.attackSubType1 == EUtil.AttackSubType.Near || attacker.Stat.SkillData0.attackSubType2 == EUtil.AttackSubType.Near)
				{
					return false;
				}
			}
			else if (eSkillType == EUtil.SkillModeType.Skill01)
			{
				if (attacker.Stat.SkillData1.attackSubType1 == EUtil.AttackSubType.Near || attacker.Stat.SkillData1.attackSubType2 == EUtil.AttackSubType.Near)
				{
					return false;
				}
			}
		}

		EUtil.AttackType attackType = GetAttackType(eSkillType, attacker);
		int targetCnt = GetTargetCnt(attacker, eSkillType);

		if (eSkillType == EUtil.SkillModeType.Skill00 || eSkillType == EUtil.SkillModeType.Skill01)
		{
			SkillData.SkillInfo skillInfo = (eSkillType == EUtil.SkillModeType.Skill00) ? attacker.Stat.SkillData0 : attacker.Stat.SkillData1;

			// A value of 0 marks the skill as never usable by the AI.
			if (skillInfo.AIUsableCheck == 0)
				return false;

			// 버프 스킬일 때
			if (skillInfo.attackType == EUtil.AttackType.BuffAttack || skillInfo.attackType == EUtil.AttackType.DeBuffAttack)
			{
				// Buff and debuff skills are refused only when they would do nothing. A Heal is
				// refused when the target (self, or the whole side) is at full HP, and
				// Bloodsucking when the attacker is at full HP.
				for (int i = 0; i < 2; ++i)
				{
					int BuffIndex = (i == 0) ? skillInfo.AttackBuffIndex1 : skillInfo.AttackBuffIndex2;

					if (BuffIndex != -1)
					{
						BuffData.BuffInfo? nBuffInfo = BuffData.I.GetBuffInfo(BuffIndex);

						if (nBuffInfo != null)
						{
							switch (nBuffInfo.Value.BuffEffect)
							{
								case EUtil.BuffEffect.Heal:
									if (skillInfo.AttackTargetType == EUtil.TargetType.My)
									{
										if (attacker.Stat.HP == attacker.Stat.MaxHP)
										{
											return false;
										}
									}
									else
									{
										if (Managers.I.Mob.CurrentMobTotalHp(attacker.Hero) == Managers.I.Mob.CurrentMobTotalMaxHp(attacker.Hero))
										{
											return false;
										}
									}
									break;

								case EUtil.BuffEffect.Bloodsucking:
									if (attacker.Stat.MaxHP == attacker.Stat.HP)
									{
										return false;
									}

									break;
							}
						}
					}
				}
			}
		}
		// 일반 스킬 일 때
		else if (targetCnt > 0)
		{
			// For the basic attack with at least one target, Mob.IsCanAttackMob decides. Damage
			// skills and zero-target cases fall through to true.
			EUtil.TargetType eTargetType = GetSkillTargetType(eSkillType, attacker);
			return Managers.I.Mob.IsCanAttackMob(attacker, eTargetType, eSkillType);
		}

		return true;
	}

	#region 결과 집계
	/// <summary>
	/// Called from outside this class for each death, on the side given by isHero.
	/// </summary>
	public void IncDieMobCount( bool isHero )
	{
	    if (isHero)
	    {
	        _myPlayerDieCnt++;
	    }
	    else
	    {
	        _enemyPlayerDieCnt++;
	    }
	}
	#endregion

	public void AddComandTurnAction(ActionCommand cmd)
	{
		// Commands are replayed in arrival order by CommandTurnAction during the enemy turn.
		ActionQueue.Add(cmd);
	}

#region 수동배틀 제한시간
	/// <summary>
	/// Starts stopped. OnRealPvpTimer starts it when the opponent's turn time runs out, and
	/// RestartPvpTimer stops it again at each turn change.
	/// </summary>
	bool _stopPvpTurnWaitTimer = true;
	float _pvpTurnWaitTimer;
	
	/// <summary>
	/// Counts down with unscaled time, so Time.timeScale changes do not slow it, and clamps at
	/// zero. Reaching zero finishes the match and sends the turn-wait loss and the end of PvP to
	/// the server.
	/// </summary>
	private void OnRealPvpWaitTurnTimer()
	{
		if (_stopPvpTurnWaitTimer)
			return;

		_pvpTurnWaitTimer -= Time.unscaledDeltaTime;
		_pvpTurnWaitTimer = Mathf.Max(_pvpTurnWaitTimer, 0);
		
		if (_pvpTurnWaitTimer == 0)
		{
			_stopPvpTurnWaitTimer = true;
			
			Managers.I.Battle.FinishPvp();
			Managers.I.Web.SendPvpTurnWaitLose();
			Managers.I.Web.SendEndPvp(Managers.I.UserInfo.OtherUserInfoData.accountID, SingletonMono<Managers>.I.Battle.PvpMode, true);
		}
	}

	/// <summary>
	/// Only in real PvP: refills both durations from EtcData and restarts the turn timer while
	/// keeping the wait timer stopped.
	/// </summary>
	public void RestartPvpTimer()
	{
		if (_pvpMode == EUtil.PvpMode.Real)
		{
			_pvpTurnWaitTimer = EtcData.DuelTurnDelayOverTime;
			_pvpTimer = EtcData.DuelTurnDelayTime;
			
			_stopPvpTimer = false;			
			_stopPvpTurnWaitTimer = true;
		}
	}
	
#endregion
	
#region 배틀 Pvp 타이머
	public bool stopPvpTurnWaitTimer
	{
		get { return _stopPvpTurnWaitTimer; }
	}

	/// <summary>
	/// Without an initializer this starts false. ClearInit and FinishPvp set it to true.
	/// </summary>
	bool _stopPvpTimer;

	float _pvpTimer = 0;
	public float PvpTimer
	{
		get { return this._pvpTimer; }
	}

	/// <summary>
	/// Set by FinishPvp, read by NextToMobTurn so no inactivity is marked after the end, and
	/// cleared by ClearInit.
	/// </summary>
	bool _endPvp = false;
	public bool EndPvp
	{
		get { return this._endPvp; }
	}

	int _pvpMap = -1;
	public int PvpMap
	{
		get { return _pvpMap; }
		set { _pvpMap = value; }
	}

	bool _pvpDoubleScoreMode = false;
	public bool PvpDoubleScoreMode
	{
		get { return _pvpDoubleScoreMode; }
		set { _pvpDoubleScoreMode = value; }
	}

	/// <summary>
	/// Counts hero-turn timeouts with no manual action; any processed button press resets it.
	/// </summary>
	int _pvpNotDoingCount = 0;

	/// <summary>
	/// Set at each new real PvP turn and by ClearInit; a processed button press clears it.
	/// </summary>
	bool _isNotDoingPvp = true;
	/// <summary>
	/// When the turn time hits zero on the hero turn, an inactive turn adds to the counter, and the
	/// third one gives up the match. Otherwise every living hero that has not ordered is marked as
	/// passed and sends a next-turn command. When it hits zero on the enemy turn, the wait timer
	/// starts instead.
	/// </summary>
	private void OnRealPvpTimer()
	{
		if (_stopPvpTimer)
			return;

		_pvpTimer -= Time.unscaledDeltaTime;
		_pvpTimer = Mathf.Max(_pvpTimer, 0);
		
		if (_pvpTimer == 0)
		{
			_stopPvpTimer = true;
			
			// 자동 패배
			if (_IsHeroTurnCheck)
			{
				if (_isNotDoingPvp)
				{
					_pvpNotDoingCount++;
					Debug.Log("Not doing Pvp Count : " + _pvpNotDoingCount);

					if (_pvpNotDoingCount >= 3)
					{
						Managers.I.Battle.FinishPvp();
						Managers.I.Web.SendPvpGiveup();
						return;
					}
				}

				// click turn
				List<Body> heroList = Managers.I.Mob.HeroList;
				for (int i = 0; i < heroList.Count; ++i)
				{
					Body hero = heroList[i];
					if (hero && IsNoDie(hero) && !hero.MyOneOrder)
					{
						hero.MyOneOrder = true;
						hero.MyTurn = true;
						
						hero.FireNextTurnActionCommand();

						CFunc.GetHUDC().SelectBtnEnable(hero.eSlotNum, false);
						CFunc.GetHUDC().ActiveFalse(CFunc.GetHUDC().BattleSkill.gameObject);
					}
				}
			}
			else
			{
				_stopPvpTurnWaitTimer = false;
			}
		}
	}
	
	public void FinishPvp()
	{
		// Stops the camera animation and shows the win presentation. OutGame mode and both pause
		// flags then make cUpdate stop driving turns.
		GameObject go_cameraObj = Camera.main.gameObject;
		go_cameraObj.animation.Stop();

		CFunc.GetHUDC().BattleUIVisible(false);
		Managers.I.Sound.BgmSoundPlay(CM_SOUND.BGM_WIN);

		CFunc.isCameraAni = true;

		CFunc.eGameMode = EUtil.GameMode.OutGame;
		isPauseBattle = true;

		CFunc.isPause = true;
		_endPvp = true;
		_stopPvpTimer = true;
		_stopPvpTurnWaitTimer = true;
	}
#endregion
	#endregion

	#region INNER CLASS
	/// <summary>
	/// 리전 정보
	/// </summary>
	public class ReBattleInfo
	{
		/// <summary>
		/// The opponent's account ID for the rematch.
		/// </summary>
		public int TargetAccountID;			// 리전 대상
		public int WinHero = 0;
		public int WinEnemy = 0;
		public bool IsHeroTurn = true;		// 현재 턴
		public int RemainTime = 0;			// 리전 제한 시간

		/// <summary>
		/// Rounds played so far, the sum of both sides' wins; 1 to 1 gives 2.
		/// </summary>
		public int Round
		{
			get
			{
				return WinHero + WinEnemy;
			}
		}

		/// <summary>
		/// True once the enemy side has two or more wins.
		/// </summary>
		public bool IsLose
		{
			get
			{
				return WinEnemy >= 2;
			}
		}
	}
	#endregion
}
