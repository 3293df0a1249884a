/*
 * Splits a boss raid into a simulated fight and a live replay. BeforeProcessBossRaid builds
 * throwaway Bodies from the battle deck and the boss, runs a turn loop offline and sends the
 * boss's HP loss to the server. After the server's answer, StartBossRaid loads the boss map.
 * StartSetting resets timing, PlayBossRaid starts it, and cUpdate runs the live fight each frame
 * until EndPlayBossRaid opens the result window. _isPlay, _playTime and _patternTime are the live
 * timing state, and ClearInit resets all three.
 */
using UnityEngine;
using System.Collections.Generic;

// 보스 레이드 : 입장 때 줄 데미지를 서버에 보내고(BeforeProcessBossRaid), 답을 받으면 보스 맵에서 전투를 보여준 뒤(StartBossRaid ~ EndPlayBossRaid) 결과를 띄운다.
public class BossRaidManager : MonoBehaviour
{
	// 레이드의 상수들은 어느 파일에도 없어 정한 값이다.
	const int RaidAttackCount = 10;		// 한 레이드에서 영웅마다 행동하는 횟수 (BeforeProcessBossRaid의 더미 전투)
	const float PlayTime = 30f;			// 전투 시간(초), 지나면 보스가 도망간다.
	const float PatternTime = 8f;		// 보스 패턴 공격 간격(초)

	UserManager.BossRaidInfo _bossRaidInfo;
	/// <summary>
	/// Stays -1 until a caller sets it, and EndPlayBossRaid passes it on to the result window.
	/// </summary>
	int _currentBossRaidIndex = -1;
	float _bossRaidResultDamage;
	Vector3 _bossTargetPos;
	bool _isPlay;
	float _playTime;
	float _patternTime;

	public UserManager.BossRaidInfo BossRaidInfo { get { return _bossRaidInfo; } }
	public int CurrentBossRaidIndex { get { return _currentBossRaidIndex; } set { _currentBossRaidIndex = value; } }
	public float BossRaidResultDamage { get { return _bossRaidResultDamage; } set { _bossRaidResultDamage = value; } }
	public Vector3 BossTargetPos { get { return _bossTargetPos; } set { _bossTargetPos = value; } }

	public void Initialize()
	{
		ClearInit();
	}

	public void Delete()
	{
		_bossRaidInfo = null;
	}

	public void ClearInit()
	{
		_isPlay = false;
		_playTime = 0f;
		_patternTime = 0f;
		// Also returns the global game mode to OutGame, so it must run before PlayBossRaid
		// switches the mode to Battle.
		CFunc.eGameMode = EUtil.GameMode.OutGame;
	}

	// 전투 덱 영웅들과 보스를 더미로 세워(Body.DummySetup) 전투의 규칙대로 레이드 동안 싸우게 하고, 보스가 잃은 HP를 준다.
	public void BeforeProcessBossRaid(UserManager.BossRaidInfo info)
	{
		int deck = CFunc.GetOption().BattleDeck;
		var masterInfo = MasterData.I.GetMasterInfo(SingletonMono<Managers>.I.UserInfo.SelectMasterIndex);
		List<Body> heroes = new List<Body>();
		// Walks 3 teams × 4 slots of the chosen deck and skips empty slots, giving at most 12 hero
		// dummies.
		for (int team = 0; team < 3; ++team)
		{
			for (int slot = 0; slot < 4; ++slot)
			{
				UserManager.HeroInfo hero = SingletonMono<Managers>.I.UserInfo.GetHero(deck, team, slot);
				if (hero == null)
					continue;
				List<int> buffs;
				MobData.MobInfo? mobInfo = SingletonMono<Managers>.I.Mob.GetSettingMobInfo(deck, team, true, hero, SingletonMono<Managers>.I.UserInfo.GetLeaderHero(deck, team).LeaderSkillIndex, masterInfo.Value, SingletonMono<Managers>.I.UserInfo.Inventory, PartyData.I.GetPassiveListInParty(deck, team, true), out buffs);
				if (mobInfo.HasValue)
					heroes.Add(DummyBody(mobInfo.Value, (EUtil.MobSlot)(slot + 1), hero.MobLevel, true, buffs));	// 팀 안의 자리 : DummySetup의 자리 보너스
			}
		}
		Body boss = DummyBody(MobData.I.GetMobInfo(info.BossMobIndex, info.Level).Value, EUtil.MobSlot.THIRTEEN, info.Level, false, null);
		// The total HP becomes the maximum and the server's remaining HP the current value, so
		// damage is measured from where the boss stood at entry.
		boss.Stat.SetDefaultHp(info.BossTotalHP);
		boss.Stat.SetCurrentHp(info.BossRemainHP);
		boss.IsBoss = true;
		List<Body> bosses = new List<Body> { boss };

		// 영웅마다 RaidAttackCount 번 행동하고(한 차례는 PlayTime / RaidAttackCount 초), 보스는 PatternTime 마다 살아 있는 영웅 모두를 공격한다.
		for (int turn = 0; turn < RaidAttackCount && !boss.IsBeforeDie; ++turn)
		{
			for (int i = 0; i < heroes.Count && !boss.IsBeforeDie; ++i)
			{
				if (!heroes[i].IsBeforeDie)
					DummyAction(heroes[i], heroes.FindAll(b => !b.IsBeforeDie), bosses);
			}
			// One turn covers PlayTime / RaidAttackCount = 3 s. The boss acts when
			// floor((turn+1)·3/8) > floor(turn·3/8), which is true after turns 2, 5 and 7 (9 s, 18
			// s, 24 s), giving three patterns in the 30 s span.
			if ((int)((turn + 1) * PlayTime / RaidAttackCount / PatternTime) > (int)(turn * PlayTime / RaidAttackCount / PatternTime))
				DummyAction(boss, bosses, heroes.FindAll(b => !b.IsBeforeDie));
			// Buff turns tick for every hero dummy, including dead ones, and then for the boss.
			heroes.ForEach(b => SingletonMono<Managers>.I.Mob.BuffTurnApply(b, true));
			SingletonMono<Managers>.I.Mob.BuffTurnApply(boss, true);
		}
		heroes.ForEach(b => Destroy(b.gameObject));
		Destroy(boss.gameObject);
		// The dummies are destroyed first. The damage sent is the remaining HP at entry minus the
		// HP left after the simulation, e.g. 5000 − 3200 = 1800.
		SingletonMono<Managers>.I.Web.SendHitBossRaid(info.AccountID, info.Index, info.BossRemainHP - boss.Stat.BeforeHP);
	}

	Body DummyBody(MobData.MobInfo mobInfo, EUtil.MobSlot eNum, int level, bool isHero, List<int> buffs)
	{
		Body body = ((GameObject)Instantiate(Resources.Load("Mob/" + mobInfo.imageName, typeof(GameObject)))).GetComponent<Body>();
		body.DummySetup(eNum, mobInfo, level, isHero, buffs);
		return body;
	}

	// 더미의 한 행동 : 전투 AI처럼 스킬, 공격, 방어를 정해 대상을 찾고 데미지와 공격 버프를 준다. 보스의 패턴은 일반 공격으로 모두를.
	void DummyAction(Body attacker, List<Body> friends, List<Body> enemies)
	{
		BattleManager battle = SingletonMono<Managers>.I.Battle;
		// The boss always makes a plain attack, while a hero asks BattleManager whether a skill is
		// ready.
		attacker.SkillMode = attacker.IsBoss ? EUtil.SkillModeType.None : battle.GetSkillModeType(attacker, true);
		EUtil.EMobState state = attacker.SkillMode != EUtil.SkillModeType.None ? EUtil.EMobState.Skill : attacker.IsBoss ? EUtil.EMobState.Attack : battle.GetAttackTypeEMobState(attacker, true);
		EUtil.TargetType targetType = battle.GetSkillTargetType(attacker.SkillMode, attacker);
		bool isEnemy = targetType >= EUtil.TargetType.EnemyTarget && targetType <= EUtil.TargetType.TargetNearEnemy;
		attacker.TargetList.Clear();
		if (state != EUtil.EMobState.Defense)
			battle.SetTargetFindRandom(attacker, isEnemy ? enemies : friends, attacker.IsBoss ? enemies.Count : battle.GetTargetCnt(attacker, attacker.SkillMode), isEnemy, attacker.SkillMode, false, true);
		attacker.TargetList.ForEach(target => battle.SetBeforeDamage(attacker, target));
		if (attacker.MakeActionCommand(state, true).attackBuffApply)
			attacker.TargetList.ForEach(target => target.SetBuffHit(attacker, false, true));
		// Using a skill resets that skill's points, while attacking or defending adds the points
		// set in the mob's data.
		if (state == EUtil.EMobState.Skill)
			attacker.Cal.RestSetSkillPoint(attacker.SkillMode);
		else
			attacker.Cal.SetPlusSkillPoint(state == EUtil.EMobState.Attack ? attacker.Stat.MyData.GetMagicPointOnAttack : attacker.Stat.MyData.GetMagicPointOnDefence);
	}

	// 서버가 데미지를 받았으면 보스 맵으로
	public void StartBossRaid(UserManager.BossRaidInfo info)
	{
		// Kept for later reads through BossRaidInfo.
		_bossRaidInfo = info;
		SingletonMono<Managers>.I.Battle.MainBattleType = EUtil.BattleType.BossRaid;
		SingletonMono<Managers>.I.Stage.Next(EUtil.MapType.BossRaid, "ground_boss", EUtil.BGType.Black);
	}

	// 보스 맵 로딩 후, 몹 배치 전
	public void StartSetting()
	{
		ClearInit();
	}

	// 등장 카메라가 끝나면 전투 시작
	public void PlayBossRaid()
	{
		_isPlay = true;
		CFunc.eGameMode = EUtil.GameMode.Battle;
		CFunc.GetHUDC().SettingBossRaidUI(true);
	}

	// 보스 패턴 : 살아 있는 영웅 모두를 공격
	public void ActionCameraBossRaid()
	{
		Body boss = SingletonMono<Managers>.I.Mob.NowBattleEnemyList[0];
		boss.MyOneOrder = false;
		boss.MyTurn = false;
		Attack(boss, AliveHeroes());
	}

	// 전투 끝 (보스 사망, 도망, 건너뛰기, 나가기) : 결과 창
	public void EndPlayBossRaid()
	{
		// The first call clears IsPlayingBattle, so further calls in the same battle return here
		// and the result window opens only once.
		if (!SingletonMono<Managers>.I.Battle.IsPlayingBattle)
			return;
		_isPlay = false;
		SingletonMono<Managers>.I.Battle.IsPlayingBattle = false;
		CFunc.GetHUDC().SettingBossRaidUI(false);
		UIBossRaidResult.SetActive(true, _currentBossRaidIndex);
	}

	public void cUpdate()
	{
		// Timers do not advance during a game pause or a battle pause.
		if (!_isPlay || CFunc.isPause || SingletonMono<Managers>.I.Battle.IsPauseBattle)
			return;

		_playTime += Time.deltaTime;
		List<Body> heroes = AliveHeroes();
		// Running out of time or losing all living heroes ends the fight before the boss is
		// examined.
		if (_playTime >= PlayTime || heroes.Count == 0)
		{
			EndPlayBossRaid();
			return;
		}

		Body boss = SingletonMono<Managers>.I.Mob.NowBattleEnemyList[0];
		// While the boss is dying nothing new is queued, but _playTime keeps running, so the 30 s
		// limit can still end the fight.
		if (boss.IsDie || boss.IsBeforeDie)
			return;

		_patternTime += Time.deltaTime;
		// The timer resets to 0 and any overshoot is dropped. A pattern at 8.02 s makes the next
		// one due 8 s later, and that frame queues no hero attack.
		if (_patternTime >= PatternTime)
		{
			_patternTime = 0f;
			ActionCameraBossRaid();
			return;
		}

		// 영웅들이 차례로 보스를 공격하고, 모두 끝나면 다음 차례
		bool isAllTurn = true;
		// At most one hero gets an order per frame: the first one without MyOneOrder attacks and
		// the method returns. Only when every living hero has both flags set are the flags cleared
		// to start the next round.
		for (int i = 0; i < heroes.Count; i++)
		{
			if (!heroes[i].MyOneOrder)
			{
				Attack(heroes[i], new List<Body> { boss });
				return;
			}
			isAllTurn &= heroes[i].MyTurn;
		}
		if (isAllTurn)
		{
			for (int i = 0; i < heroes.Count; i++)
			{
				heroes[i].MyOneOrder = false;
				heroes[i].MyTurn = false;
			}
		}
	}

	List<Body> AliveHeroes()
	{
		// The implicit Unity bool check drops Bodies whose objects have already been destroyed.
		return SingletonMono<Managers>.I.Mob.HeroList.FindAll(b => b && !b.IsDie && !b.IsBeforeDie);
	}

	void Attack(Body attacker, List<Body> targets)
	{
		attacker.MyOneOrder = true;
		attacker.SkillMode = EUtil.SkillModeType.None;
		attacker.TargetList.Clear();
		attacker.TargetList.AddRange(targets);
		for (int i = 0; i < targets.Count; i++)
		{
			SingletonMono<Managers>.I.Battle.SetBeforeDamage(attacker, targets[i]);
		}
		EUtil.AttackType attackType = SingletonMono<Managers>.I.Battle.GetAttackType(attacker.SkillMode, attacker);
		// SkillMode was set to None above, so GetAttackType gives the plain attack type, and the
		// order is queued with no delay.
		SingletonMono<Managers>.I.Order.AddOrder(attacker, EUtil.EMobState.Attack, CFunc.GetOffenseType(attackType, EUtil.EMobState.Attack), 0f);
	}
}
