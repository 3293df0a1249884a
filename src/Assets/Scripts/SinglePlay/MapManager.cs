/*
 * Holds the current map's identity (ID, type, chapter, dungeon, tournament) and the fight-zone
 * progress counters, and spawns enemies and places heroes by finding scene transforms by name.
 * Lookups follow one naming path: a ground named after the loaded scene plus "_00", its "_data"
 * child, a dummy "SP_Dummy_0g_0d", that dummy's "spawn_point", and the slots "spawn_NN" under it.
 * In dungeon and AI battles, Update moves _NowFightZoneIndx past each cleared round, calls
 * EnemyMonsterSetting for the next ground every three zones, re-places the heroes with
 * ReSettingHeroSp and switches the mode back to Battle. In versus battles, the coroutines spawn
 * one enemy every 0.1 seconds into slots spawn_04 and up, and set IsRivalSpawn only once they
 * finish. Update's versus branch waits for that flag before it starts the round.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapManager : MonoBehaviour
{
	private const int StartSpawnMonster = 4;
	private const int MaxEnemyZoneSettingIndex = 3;
	/// <summary>
	/// Number of fight zones (spawn dummies) per ground: zone z lives on ground z / 3 at dummy z %
	/// 3 in the trigger and SP_Dummy names.
	/// </summary>
	private const int MaxOneZoneIndex = 3;
	private const int NoEnemySettingIndex = 0;
	private const int BossMobSoltIndex = 4;

	protected string currentMapName;
	protected int currentMapID;
	protected int currentLeagueNum;
	protected int currentChpaterIndex;
	protected int currentDungeonIndex;
	protected int currentDungeonDiff;
	protected int _currentMapNPC;
	protected EUtil.MapType currentMapType;

	protected TournamentData.TournamentInfo? _currentTourment = null;
	public string CurrentMapName
	{
		get { return currentMapName; }
		set { currentMapName = value;}
	}
	public int CurrentMapID {
		get { return currentMapID; }
		set { currentMapID = value; }
	}
	public int CurrentLeagueNum {
		get { return currentLeagueNum; }
		set { currentLeagueNum = value; }
	}
	public int CurrentChpaterIndex {
		get { return currentChpaterIndex; }
		set { currentChpaterIndex = value; }
	}
	public int CurrentDungeonIndex {
		get { return currentDungeonIndex; }
		set { currentDungeonIndex = value; }
	}
	public int CurrentDungeonDiff {
		get { return currentDungeonDiff; }
		set { currentDungeonDiff = value; }
	}
	public int CurrentMapNPC {
		get { return _currentMapNPC; }
		set { _currentMapNPC = value; }
	}	
	public EUtil.MapType CurrentMapType
	{
		get { return currentMapType; }
		set { currentMapType = value; }
	}

	/// <summary>
	/// Delete sets this to null, so ResetLoad must not be called after Delete.
	/// </summary>
	private ArrayList _LoadArray = new ArrayList();
	/// <summary>
	/// Counts batches of three zones that have been spawned: starting at 1, Update calls
	/// EnemyMonsterSetting(2) when the zone index reaches 3, then EnemyMonsterSetting(3) when it
	/// reaches 6, and so on.
	/// </summary>
	protected int _mapFightZoneSettingIndex = 1;
	public int MapFightZoneSettingIndex
	{
		get { return _mapFightZoneSettingIndex; }
		set { _mapFightZoneSettingIndex = value; }
	}

	protected int _NowFightZoneIndx = 1; // 전투중인 위치
	public int NowFightZoneIndx
	{
		get { return _NowFightZoneIndx; }
		set { _NowFightZoneIndx = value; }
	}

	/// <summary>
	/// Name of the ground object that holds the most recently spawned enemy; ActiveMyNoGround never
	/// toggles this ground.
	/// </summary>
	protected  string _strNowground = string.Empty;
	public string strNowground
	{
		get { return _strNowground; }
		set { _strNowground = value; }
	}

	public TournamentData.TournamentInfo? CurrentTourment
	{
		get { return _currentTourment; }
		set { _currentTourment = value; }
	}

	protected bool _isBossMap = false;
	public bool IsBossMap
	{
		get { return _isBossMap; }
		set { _isBossMap = value; }
	}

	virtual public void Initialize()
	{
	}

    /// <summary>
    /// 로딩 어레이를 초기화해준다. ( 임시로 사용중. )
    /// </summary>
    public void ResetLoad()
    {
        _LoadArray.Clear();
    }

	virtual public void Delete()
	{
        _LoadArray = null;
	}

	void Start () 
	{
	}

	// 던전 달리기(Run): 파티가 다음 전투 지역의 트리거(씬의 콜라이더)에 닿으면 그 지역의 전투가 시작되고,
	// 지역을 클리어하면(BattleManager.ZoneClear: CurrnetRound++) 다음 지역으로 다시 달린다.
	void Update()
	{
		// 대전: 상대 팀이 소환되면 이번 라운드의 내 팀을 소환(다음 라운드는 준비된 팀을 보이기)하고 전투를 시작한다.
		if (currentMapType == EUtil.MapType.BattleZone && CFunc.IsVersusBattle() && CFunc.eGameMode == EUtil.GameMode.BattleReady && Managers.I.Mob.IsRivalSpawn)
		{
			// Points the hero slots and the two center transforms at dummy SP_Dummy_00_01 before
			// the team is created or shown again.
			ReSettingToHeroSp();
			if (Managers.I.Mob.HeroList.Count == 0)
				Managers.I.Mob.MyMonsterSetting(CFunc.GetOption().BattleDeck, Managers.I.Battle.CurrnetRound);
			else
				Managers.I.Mob.HeroVisible();
			CFunc.GetHUDC().SetBattleVisible(true);
			// Which side acts first this round comes from IsNextRoundStartHero, and only that
			// side's battle state is reset.
			Managers.I.Battle.IsHeroTurnCheck = Managers.I.Battle.IsNextRoundStartHero;
			if (Managers.I.Battle.IsHeroTurnCheck)
				Managers.I.Mob.ReSettingHeroBattle(true);
			else
				Managers.I.Mob.ReSettingEnemyBattle();
			Managers.I.Battle.RestartPvpTimer();
			// Leaving BattleReady here is what stops this block from running again on the next
			// frame.
			CFunc.eGameMode = EUtil.GameMode.Battle;
		}
		// Everything below runs only on BattleZone maps in Dungeon or AI battles with a player
		// present; && binds tighter than ||, so the two battle-type tests form a single clause.
		if (currentMapType != EUtil.MapType.BattleZone || Managers.I.Battle.MainBattleType != EUtil.BattleType.Dungeon && Managers.I.Battle.MainBattleType != EUtil.BattleType.AI || !Managers.I.Mob.MyPlayer) return;
		// _NowFightZoneIndx was set to round + 1 when the zone began, so once ZoneClear increments
		// the round the two are equal and the party is sent running again.
		if (CFunc.eGameMode == EUtil.GameMode.Battle && Managers.I.Battle.CurrnetRound == _NowFightZoneIndx && !CFunc.CheckZoneClear())
			CFunc.eGameMode = EUtil.GameMode.Run;
		// A new zone starts only in Run mode and only after every non-null hero's animation
		// controller reports ready.
		if (CFunc.eGameMode != EUtil.GameMode.Run || Managers.I.Mob.HeroList.Exists(hero => hero && !hero.AnimCtrl.ReadyCheck())) return; // 달리는 동안 영웅들의 행동(스킬)이 끝난다.
		// Example: after round 2 is cleared the next zone is 3; 3 >= 3 * 1, so zones 3 to 5 are
		// spawned and the batch counter becomes 2, and the next spawn happens at zone 6.
		_NowFightZoneIndx = Managers.I.Battle.CurrnetRound + 1;
		if (_NowFightZoneIndx >= MaxOneZoneIndex * _mapFightZoneSettingIndex) // 다음 그라운드의 지역들: 그 몬스터를 소환
			EnemyMonsterSetting(++_mapFightZoneSettingIndex);
		ReSettingHeroSp();
		if (Managers.I.Mob.HeroList.Count == 0)
			Managers.I.Mob.MyMonsterSetting(CFunc.GetOption().BattleDeck, CFunc.GetOption().BattleTeam);
		// The trigger name encodes ground and dummy, so zone 4 gives trigger_01_01 (4 / 3 = 1, 4 %
		// 3 = 1).
		Managers.I.Mob.AddEnemyRigidbody(CFunc.SetString("trigger_0", (_NowFightZoneIndx / MaxOneZoneIndex).ToString(), "_0", (_NowFightZoneIndx % MaxOneZoneIndex).ToString()));
		Managers.I.Mob.AddEnemyGaugeBar();
		Managers.I.Mob.ReSettingHeroBattle(true);
		Managers.I.Battle.IsHeroTurnCheck = true;
		CFunc.isCameraAni = false; // 씬을 열 때(StageManager.NStart)나 지난 승리에서 켠 카메라 연출 표시: 던전은 시작 카메라 없이 전투에 들어간다
		CFunc.eGameMode = EUtil.GameMode.Battle;
	}

	public void MakeLoad()
	{
	}

    /// <summary>
    /// Returns true only for the lobby main and lobby guild battle map types.
    /// </summary>
    public bool MapTutorialCheck(EUtil.MapType eType)
    {
        if (eType == EUtil.MapType.LobbyMain || eType == EUtil.MapType.LobbyGuildBattle)
        {
            return true;
        }

        return false;
    }

	/// <summary>
	/// 상대편 캐릭터의 위치에 한해서만 사용하는 트랜스폼
	/// </summary>
	public Transform GetRivalTrans( string szPoint )
	{
		int					nZoneCount					= MapData.I.GetMapZoneCount( currentMapID ) + 1; // 각 맵마다 넓이가 다름
		string				strSceneName				= Application.loadedLevelName; // Scene 이름
		string				strGround					= CFunc.SetString( strSceneName, "_00" ); // Ground
		string				strSPDummy					= "SP_Dummy_00";
		Transform			spGround					= null; // Ground 트랜스폼
		Transform			spGround_Data				= null; // Ground_Data 트랜스폼

		// 각 Ground에 접근
		spGround				= GameObject.Find( strGround ).transform;
		spGround_Data			= spGround.FindChild( CFunc.SetString( spGround.name, "_data" ) );
		Transform			spParent					= null;
		Transform			spSPDummy					= spGround_Data.FindChild( CFunc.SetString( strSPDummy, "_01" ) );
		spParent				= spSPDummy.FindChild( "spawn_point" );

		// Returns null when spawn_point has no child named szPoint; the lookups above are used
		// without checks, so a missing ground, data object or dummy throws instead.
		Transform tchild = spParent.FindChild( szPoint );

		return tchild;
	}


	/// <summary>
	/// 대전상대 캐릭터를 소환하는 함수
	/// </summary>
	public void RivalSetting()
	{
		// 유저 캐릭 소환 위치
		string				strSceneName				= Application.loadedLevelName; // Scene 이름
		string				strGround					= CFunc.SetString( strSceneName, "_00" ); // Ground
		string				strSPDummy					= "SP_Dummy_00";
		Transform			spGround					= null; // Ground 트랜스폼
		Transform			spGround_Data				= null; // Ground_Data 트랜스폼

		// 각 Ground에 접근
		spGround				= GameObject.Find( strGround ).transform;
		spGround_Data			= spGround.FindChild( CFunc.SetString( spGround.name, "_data" ) );
		Transform			spParent					= null;
		Transform			spSPDummy					= spGround_Data.FindChild( CFunc.SetString( strSPDummy, "_01" ) );
		spParent				= spSPDummy.FindChild( "spawn_point" );

		// The rival is attached to slot spawn_09 of SP_Dummy_00_01 with zero local offset and
		// rotation, so it takes that slot's world pose.
		GameObject RivalBoss = Managers.I.Mob.RivalSetting();

		// UnityEngine.Object converts to false when the reference is null or destroyed, so nothing
		// is placed in that case.
		if (true == RivalBoss)
		{
			Transform EnemyCenter = spParent.FindChild("spawn_09");
			RivalBoss.transform.parent = EnemyCenter;
			RivalBoss.transform.localPosition = new Vector3(0f, 0f, 0f);
			RivalBoss.transform.localRotation = Quaternion.Euler(0, 0, 0);
		}
	}

	public IEnumerator PvpEnemyMonsterSetting(int BattleCount)
	{
		// BattleCount selects the rival deck; values above 2 wrap to deck 0.
		if (BattleCount > 2)
		{
			BattleCount = 0;
		}


		string szSceneName = Application.loadedLevelName;
		string strGround = CFunc.SetString(szSceneName, "_00");
		string strSPDummy = "SP_Dummy_00";
		Transform spGround = null; // Ground 트랜스폼
		Transform spGround_Data = null; // Ground_Data 트랜스폼

		// 각 Ground에 접근
		spGround = GameObject.Find(strGround).transform;
		spGround_Data = spGround.FindChild(CFunc.SetString(spGround.name, "_data"));
		Transform spParent = null;
		Transform spSPDummy = spGround_Data.FindChild(CFunc.SetString(strSPDummy, "_01"));
		spParent = spSPDummy.FindChild("spawn_point");

		//소환하기 시간이 소비된다.
		UserManager.HeroInfo[] heros = Managers.I.UserInfo.OtherUserInfoData.deckInfos[BattleCount].heros;
	
		UserManager.HeroInfo LeaderHero = null;
		// The leader is the hero whose MobAccountID matches the deck's leaderMobAccountID; if
		// several match, the last one wins. CreatePvpHero below reads LeaderHero.LeaderSkillIndex,
		// so the deck must contain its leader.
		foreach (UserManager.HeroInfo p in heros)
		{
			if (null != p)
			{
				if (p.MobAccountID == Managers.I.UserInfo.OtherUserInfoData.deckInfos[BattleCount].leaderMobAccountID)
				{
					LeaderHero = p;
				}
			}
		}


		List<int> teamEffect = PartyData.I.GetPassiveListInParty(0, BattleCount, false);

		for (int i = 0; i < heros.Length; i++)
		{
			UserManager.HeroInfo p = heros[i];

			if (null != p)
			{	
				string spParentName			= "spawn_"; // Base Setting Prefix
				// The slot is i + 4, so hero 0 goes to spawn_04 and hero 6 to spawn_10; the added
				// zero keeps single-digit slot names two digits wide.
				if (i + 4 < 10) // 0~9까지는 Prefix에 0 붙이기
					spParentName = "spawn_0";
													// Monster Setting
				string nFightSettingString = CFunc.SetString("_00", "_01");
				Transform tParent			= spParent.FindChild( CFunc.SetString( spParentName, (i + 4).ToString() ) );

				int spawnIndex = i + 4;
				// The mob slot is i + 1, so it is offset differently from the spawn slot number.
				GameObject newChar = Managers.I.Mob.CreatePvpHero(
					BattleCount,
					i,
					p,
					(EUtil.MobSlot)(i + 1),
					tParent,
					spawnIndex,
					nFightSettingString,
					LeaderHero.LeaderSkillIndex,
					teamEffect

				);


				// A rating of 3 or lower gets the "scap" spawn effect, and higher ratings get
				// "scap_s".
				if (newChar.GetComponent<Body>().Stat.MyData.Rating <= 3)
				{
					GameObject spawnEff = (GameObject)GameObject.Instantiate((GameObject)Resources.Load("Effect/scap"));
					spawnEff.name = "scap";
					spawnEff.GetComponent<SpawnEffect>().InitEnemy(newChar.GetComponent<Body>(), tParent.position);
				}
				else
				{
					GameObject spawnEff = (GameObject)GameObject.Instantiate((GameObject)Resources.Load("Effect/scap_s"));
					spawnEff.name = "scap_s";
					spawnEff.GetComponent<SpawnEffect>().InitEnemy(newChar.GetComponent<Body>(), tParent.position);
				}

				// Records the grandparent of the new character's transform so that
				// ActiveMyNoGround keeps that ground active.
				Managers.I.Map.strNowground = newChar.transform.parent.parent.name;
				// Empty deck entries skip this wait, so only real heroes add 0.1 seconds each.
				yield return new WaitForSeconds(.1f);
			}
			
		}


		CFunc.tEnemyCenter = spParent.FindChild("spawn_09");
		// Stores the deck index, not a zone index, in the fight-zone position.
		Managers.I.Map.NowFightZoneIndx = BattleCount; // 내위치 저장
		// Set only after every hero has spawned; Update's versus branch waits on this flag to
		// summon the player's team.
		Managers.I.Mob.IsRivalSpawn = true;
		// Every rival in a versus round shares trigger_00_01.
		Managers.I.Mob.AddEnemyRigidbody("trigger_00_01");
		Managers.I.Mob.AddEnemyGaugeBar();
		Managers.I.Mob.TotalMobHpSetting();
	}


	public IEnumerator EnemyEventMonsterSetting(int BattleCount)
	{
		// Enemy 위치
		string				szSceneName					= Application.loadedLevelName; // Scene 이름
		string				strGround					= CFunc.SetString( szSceneName, "_00" ); // Ground
		string				strSPDummy					= "SP_Dummy_00";
		Transform			spGround					= null; // Ground 트랜스폼
		Transform			spGround_Data				= null; // Ground_Data 트랜스폼

		// 각 Ground에 접근
		spGround				= GameObject.Find( strGround ).transform;
		spGround_Data			= spGround.FindChild( CFunc.SetString( spGround.name, "_data" ) );
		Transform			spParent					= null;
		Transform			spSPDummy					= spGround_Data.FindChild( CFunc.SetString( strSPDummy, "_01" ) );
		spParent				= spSPDummy.FindChild( "spawn_point" );

		// With no zone setting for BattleCount, nothing spawns and IsRivalSpawn is left as it was.
		MapData.ZoneMobInfo? nZoneInfo = MapData.I.GetZoneSetting( currentMapID , BattleCount );
		if( nZoneInfo != null )
		{
			int iCurMobCount = 0;
			//몹 소환
			for (int i = 0; i < nZoneInfo.Value.Monster.Count; i++)
			{
				// Entries with index -1 are skipped with no wait and no increase of iCurMobCount,
				// but they still use up a slot number because the slot comes from i.
				if (nZoneInfo.Value.Monster[i].Spawn_MonsterIndex != -1)
				{
					string spParentName = "spawn_"; // Base Setting Prefix
					if (i + 4 < 10) // 0~9까지는 Prefix에 0 붙이기
						spParentName = "spawn_0";
					// Monster Setting
					string nFightSettingString = CFunc.SetString("_00", "_01");
					Transform tParent = spParent.FindChild(CFunc.SetString(spParentName, (i + 4).ToString()));
					GameObject newMob = Managers.I.Mob.CreateEnemy( nZoneInfo.Value.Monster[i], nFightSettingString, tParent, iCurMobCount );

					// When CreateEnemy returns null, there is no effect and no ground update, but
					// the wait and the counter still advance.
					if (null != newMob)
					{
						if ( newMob.GetComponent<Body>().Stat.MyData.Rating <= 3 )
						{
							GameObject spawnEff = (GameObject)GameObject.Instantiate((GameObject)Resources.Load("Effect/scap"));
							spawnEff.name = "scap";
							spawnEff.GetComponent<SpawnEffect>().InitEnemy( newMob.GetComponent<Body>(), tParent.position );
						}
						else
						{
							GameObject spawnEff = (GameObject)GameObject.Instantiate((GameObject)Resources.Load("Effect/scap_s"));
							spawnEff.name = "scap_s";
							spawnEff.GetComponent<SpawnEffect>().InitEnemy( newMob.GetComponent<Body>(), tParent.position );
						}

						Managers.I.Map.strNowground = newMob.transform.parent.parent.name;
					}
					
					yield return new WaitForSeconds(.1f);

					++iCurMobCount;
				}
			}
		
			CFunc.tEnemyCenter = spParent.FindChild("spawn_09");
			CFunc.tMyCenter = spParent.FindChild("spawn_center");
			Managers.I.Map.NowFightZoneIndx = BattleCount; // 내위치 저장
			Managers.I.Mob.IsRivalSpawn = true;
			Managers.I.Mob.AddEnemyRigidbody("trigger_00_01");
			Managers.I.Mob.AddEnemyGaugeBar();
		}
	}

	public void EnemyMonsterSetting( int Index )
	{
		// 앞에 3개의 몬스터 Index를 초기화 시켜줌
		for( int i = 0; i < MaxOneZoneIndex; i++ )
		{
			// Removes enemies registered under the three triggers of ground Index - 3; for
			// example, Index 5 removes trigger_02_00 through trigger_02_02.
			Managers.I.Mob.DeleteEnemy( CFunc.SetString( "trigger", "_0", ( Index - MaxOneZoneIndex ).ToString(), "_0", i.ToString() ) );
		}

		int nZoneCount = MapData.I.GetMapZoneCount( currentMapID ) + 1;
		// Example: a map with 5 zones gives nZoneCount 6, so Index 3 passes (6 >= 6) and Index 4
		// returns (6 < 9).
		if( nZoneCount < MaxOneZoneIndex * ( Index - 1 ) )
		{
			Debug.Log( CFunc.SetString( "No EnemyMonsterSetting() No Index : ", Index.ToString() ) );
			return;
		}

		int				nSettingCount	= 0;
		// nSettingCount is min(nZoneCount, 3 * Index), so with nZoneCount 6 and Index 2 the loop
		// covers zones 3 to 5.
		if( nZoneCount <= MaxOneZoneIndex * Index )
			nSettingCount		= nZoneCount;
		else
			nSettingCount		= MaxOneZoneIndex * Index;
		string			szSceneName		= Application.loadedLevelName;
		string			strGround		= CFunc.SetString( szSceneName, "_0" );
		string			strSPDummy		= "SP_Dummy_0";
		string			strTrigger		= "trigger_0";
		// The ground number up to which grounds are looked up by their own stage number; past it,
		// a ground is looked up by its offset and renamed.
		int				nRangeCount		= 3;
		for( int i = MaxOneZoneIndex * ( Index - 1 ); i < nSettingCount; i++ )
		{
			// Within one batch, i - 3 * (Index - 1) runs from 0 to 2, so nChgGround is 0 and
			// nChgSPDummy runs from 0 to 2.
			int nChgGround			= ( i - MaxOneZoneIndex * ( Index - 1 ) ) / MaxOneZoneIndex; // FU 위치값
			int nStageValue			= i / MaxOneZoneIndex;
			int nChgSPDummy			= ( i - MaxOneZoneIndex * ( Index - 1 ) ) % MaxOneZoneIndex; // Dummy 위치값
			int nSPDummyValue		= i % MaxOneZoneIndex;
			Transform		spGround;
			Transform		spGround_Data;
			// Example: Index 5 covers zones 12 to 14 with stage value 4; ground "<scene>_00" is
			// found, renamed "<scene>_04" together with its data object, and nRangeCount becomes 4
			// so later zones in the batch use the else branch.
			if( nRangeCount < nStageValue)
			{
				nRangeCount					= nStageValue;
				spGround					= GameObject.Find( CFunc.SetString( strGround, nChgGround.ToString() ) ).transform;
				spGround_Data				= spGround.FindChild( CFunc.SetString( spGround.name, "_data" ) );

				spGround.name				= CFunc.SetString( strGround, nStageValue.ToString() );
				spGround_Data.name			= CFunc.SetString( spGround.name, "_data" );
			}
			else // 몬스터가 다시 소환되야 될 때
			{
				spGround					= GameObject.Find( CFunc.SetString( strGround, nStageValue.ToString() ) ).transform;
				spGround_Data				= spGround.FindChild( CFunc.SetString( spGround.name, "_data" ) );
			}

			Transform		spParent;
			Transform		spSPDummy;
			// For batches after the fourth, the dummy and trigger are found by their old offsets
			// and renamed to the new stage and dummy, for example SP_Dummy_00_01 becoming
			// SP_Dummy_04_01.
			if( Index > 4 )
			{
				spSPDummy								= spGround_Data.FindChild( CFunc.SetString( strSPDummy, nChgGround.ToString(), "_0", nChgSPDummy.ToString() ) );
				Transform trigger						= spGround_Data.FindChild( CFunc.SetString( strTrigger, nChgGround.ToString(), "_0", nChgSPDummy.ToString() ) );
				spSPDummy.name							= CFunc.SetString( strSPDummy, nStageValue.ToString(), "_0", nSPDummyValue.ToString() );
				spParent								= spSPDummy.FindChild( "spawn_point" );
				trigger.name							= CFunc.SetString( strTrigger, nStageValue.ToString(), "_0", nSPDummyValue.ToString() );
			}
			else
			{
				spSPDummy = spGround_Data.FindChild(CFunc.SetString(strSPDummy, nStageValue.ToString(), "_0", nSPDummyValue.ToString()));
				spParent			= spSPDummy.FindChild( "spawn_point" );
			}

			// 몬스터 생성에 대한 정보 가져오기
			MapData.ZoneMobInfo? nZoneInfo			= MapData.I.GetZoneSetting( currentMapID , i - 1);
			if( nZoneInfo != null )
			{
				int iCurMobCount	= 0;
				for( int j = 0; j < nZoneInfo.Value.Monster.Count; j++ )
				{
					if( nZoneInfo.Value.Monster[j].Spawn_MonsterIndex != -1 ) // 몬스터 인덱스가 -1이 아니면 읽어 들여온다.
					{
						string spParentName		= "spawn_"; // Base Setting Prefix
						if( j + 4 < 10 ) // 0~9까지는 Prefix에 0 붙이기
							spParentName		= "spawn_0";
						// Monster Setting
						string nFightSettingString		= CFunc.SetString( "_0", nStageValue.ToString(), "_0", nSPDummyValue.ToString() );//Index
						Transform tParent				= spParent.FindChild( CFunc.SetString( spParentName, ( j + 4 ).ToString() ) );
						// Spawns the whole batch in one frame with no spawn effect, unlike the
						// coroutines.
						GameObject newMob				= Managers.I.Mob.CreateEnemy(	nZoneInfo.Value.Monster[j],
																					nFightSettingString,
																					tParent,
																					iCurMobCount ); ;
						++iCurMobCount;
					}
				}
			}
		}

		

	}

	public void ReSettingHeroSp()
	{
		// Hero위치 다시 셋팅해주기 FU001_data : 1 2
		int				nGround1									= _NowFightZoneIndx / MaxOneZoneIndex;
		int				nGround2									= _NowFightZoneIndx % MaxOneZoneIndex;
		string			strSPDummy									= CFunc.SetString( "SP_Dummy_0", nGround1.ToString(), "_0", nGround2.ToString() );
		GameObject		obj											= CFunc.GetChild( CFunc.GetZoneSetting().gameObject, strSPDummy );

		if( obj == null )
		{
			return;
		}

		// Daily dungeons use slot spawn_11 as the enemy center, and every other battle uses
		// spawn_09.
		if(Managers.I.Battle.MainBattleType == EUtil.BattleType.Dungeon
			&& Managers.I.Battle.DungeonType == EUtil.DungeonType.Daily)
		{
			CFunc.tEnemyCenter											= CFunc.GetChild( obj, "spawn_11" ).transform;
		}
		else
		{
			CFunc.tEnemyCenter											= CFunc.GetChild( obj, "spawn_09" ).transform;
		}

		CFunc.tMyCenter												= CFunc.GetChild( obj, "spawn_center" ).transform;
		// Heroes use slots spawn_00 to spawn_03, while enemies are spawned from spawn_04 upward.
		CFunc.GetZoneSetting().HeroSp[0]		= CFunc.GetChild( obj, "spawn_00" ).transform;
		CFunc.GetZoneSetting().HeroSp[1]		= CFunc.GetChild( obj, "spawn_01" ).transform;
		CFunc.GetZoneSetting().HeroSp[2]		= CFunc.GetChild( obj, "spawn_02" ).transform;
		CFunc.GetZoneSetting().HeroSp[3]	= CFunc.GetChild( obj, "spawn_03" ).transform;
	}

	public void ReSettingToHeroSp()
	{
		// Always uses dummy SP_Dummy_00_01, the same dummy into which the versus coroutines spawn
		// the rivals.
		int nGround1 = 0;
		int nGround2 = 1;
		string strSPDummy = CFunc.SetString("SP_Dummy_0", nGround1.ToString(), "_0", nGround2.ToString());
		GameObject obj = CFunc.GetChild(CFunc.GetZoneSetting().gameObject, strSPDummy);

		if (obj == null)
		{
			return;
		}

		CFunc.tEnemyCenter = CFunc.GetChild(obj, "spawn_09").transform;
		CFunc.tMyCenter = CFunc.GetChild(obj, "spawn_center").transform;
		CFunc.GetZoneSetting().HeroSp[0] = CFunc.GetChild(obj, "spawn_00").transform;
		CFunc.GetZoneSetting().HeroSp[1] = CFunc.GetChild(obj, "spawn_01").transform;
		CFunc.GetZoneSetting().HeroSp[2] = CFunc.GetChild(obj, "spawn_02").transform;
		CFunc.GetZoneSetting().HeroSp[3] = CFunc.GetChild(obj, "spawn_03").transform;
	}

	public void SettingBattleTrigger(GameObject obj)
	{
		// Turns the previously stored trigger back on before replacing it, so at most the latest
		// trigger stays inactive; obj must not be null.
		if (CFunc.GetZoneSetting().BeforeBattleTrigger)
		{
			CFunc.GetZoneSetting().BeforeBattleTrigger.SetActive(true);
		}

		CFunc.GetZoneSetting().BeforeBattleTrigger = obj;
		CFunc.GetZoneSetting().BeforeBattleTrigger.SetActive(false);
	}

	public void ActiveMyNoGround( bool b )
	{
		GameObject o = CFunc.GetBaseGround();
		string stageGround = Application.loadedLevelName;
		// 모든 지역을 찾아서 전부 비활성화 해준다 - strNowGround 제외
		for(int i = 0 ; i < o.transform.childCount ; i ++)
		{
			Transform t = o.transform.GetChild(i);
			// Only direct children of the base ground are toggled; passing false hides every
			// ground except strNowground and "<scene>_collider".
			if(t.name != strNowground && t.name != CFunc.SetString(stageGround, "_collider"))
			{
				t.gameObject.SetActive(b);
			}
		}
	}
}
