/*
 * Keeps the player-side and enemy-side Body lists for a battle and drives them from spawn to
 * teardown. Heroes are built from deck and team data, from fixed tutorial entries or as a
 * boss-raid lineup. Enemies go into a trigger-keyed pool, and AddEnemyRigidbody later moves one
 * trigger's enemies into the current-fight list. GetSettingMobInfo builds hero stats by adding
 * item, passive-buff and ready-item bonuses to a copy of the MobData row before Body.Setup runs.
 * During turns the class resets turn flags, picks random range targets, sums buff effects into
 * damage, defense, critical, avoid and accuracy deltas, and ticks buff counters, removing expired
 * buffs through CheckRemoveBuff. Initialize must run before anything else, because every list
 * starts null, and Delete nulls them again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Several methods reach this manager again through Managers.I.Mob instead of this. The hero and
/// enemy lists below are what other battle systems read through the public properties, so their
/// contents must stay consistent with the rules noted on each field.
/// </summary>
public class MobManager : MonoBehaviour
{
    /// <summary>
    /// Player-side bodies. CreateHero and BossRaidMonsterSetting append to it; AllDeleteHero,
    /// AllHeroRevival and TournamentGameReSetting clear it. Lookups here match entries by eSlotNum,
    /// not by list position, so the order in the list carries no slot meaning.
    /// </summary>
    protected List<Body>    _heroList           = null; //아군 캐릭터
    /// <summary>
    /// Pool of every spawned enemy across all triggers. It is kept index-parallel with
    /// _allEnemyFightSettingString, so every Add and RemoveAt here touches both lists at the same
    /// index; breaking that pairing would make trigger lookups pick the wrong enemy.
    /// </summary>
    protected List<Body>    _allEnemyList       = null; //모든 적
    /// <summary>
    /// Trigger name for each pooled enemy, built as "trigger" followed by the fight-setting string.
    /// Entry i names the trigger of _allEnemyList[i], and DeleteEnemy, CheckBoss and
    /// AddEnemyRigidbody search on it.
    /// </summary>
    protected List<string>  _allEnemyFightSettingString = null;
    /// <summary>
    /// Enemies of the active fight. AddEnemyRigidbody fills it from the pool entries whose trigger
    /// matches, and BossRaidMonsterSetting adds the raid boss directly. OneDeleteNowBattleEnemy
    /// removes single bodies as they die.
    /// </summary>
    protected List<Body>    _NowBattleEnemyList = null; //지금 전투에 나오고있는 적
    /// <summary>
    /// Snapshot records for each enemy added by AddEnemyRigidbody. OneDeleteNowBattleEnemy and
    /// NowAllDeleteEnemy leave this list alone, so the records outlive removed enemies until the
    /// next AddEnemyRigidbody or ClearInit.
    /// </summary>
    protected List<BattleInfo> _NowBattleEnemyInfoList = null;
    /// <summary>
    /// Plain record copied from a Body when a fight starts; it holds no reference to the Body
    /// itself.
    /// </summary>
    public class BattleInfo
    {
        public EUtil.MobSlot eSlotNum;		
        public int MobIndex;
        /// <summary>
        /// Compared against the searched value by GetNowBattleEnemyIndex and
        /// GetNowBattleEnemyMobIndex.
        /// </summary>
        public int Spawn_Index;
    }
    /// <summary>
    /// Allocated in Initialize and released in Delete along with the other lists.
    /// </summary>
    protected List<Body> _NowBattleDropHero = null; //현재 드롭된 유저 리스트

    /// <summary>
    /// Enemy slot picked by tapping; None means no pick. UpdateControl toggles it, and
    /// IsCanAttackMob tries this slot first before falling back to any valid enemy.
    /// </summary>
    private EUtil.MobSlot _SelectEnemyMob = EUtil.MobSlot.None; //내가 선택한 적 위치.

    /// <summary>
    /// -1 means no slot is selected; ClearInit and OneDeleteNowBattleEnemy put it back to -1.
    /// </summary>
    private int _SelectSlotNum = -1; //현재 선택된 슬롯 0~3

    /// <summary>
    /// Reused on each ended touch to hold the screen position as a Vector3 with z 0 for
    /// CFunc.IsUITouch.
    /// </summary>
    private Vector3 _touchPosition = Vector3.zero;   //터치한 손가락 정보.    
    private int _touchFingerId = -1;            //터치된 손가락 인덱스
    private Vector3 vCenterPos = Vector3.zero;  

    /// <summary>
    /// The local player's Player component. CreateHero reads its MasterInfo, so it must be set
    /// before any hero spawns; Delete and ClearInit destroy it.
    /// </summary>
    protected Player _MyPlayer = null;
    /// <summary>
    /// The opponent's Player component. CreatePvpHero reads its MasterInfo, and SetNextRival
    /// replaces its GameObject.
    /// </summary>
    protected Player _Rival = null;
    protected bool   _IsRivalSpawn = false;

    /// <summary>
    /// Exposed through AllEffect for other systems to assign and read.
    /// </summary>
    protected GameObject _AllEffect = null;

    /// <summary>
    /// Set by CheckHPDownMob to the low-HP enemy whose name matched a capture tap.
    /// </summary>
    protected Body _CheckClickMob = null;

    public List<Body> HeroList { get { return _heroList; } }
    public int SelectSlotNum { get { return _SelectSlotNum; } set { _SelectSlotNum = value; } }
    public List<Body> AllEnemyList              { get { return _allEnemyList;           } }
    public List<string> AllEnemyFightSettingString { get { return _allEnemyFightSettingString; } }
    public List<Body> NowBattleEnemyList        { get { return _NowBattleEnemyList;     } }
    public List<BattleInfo> NowBattleEnemyInfoList        { get { return _NowBattleEnemyInfoList;     } }
    public List<Body> NowBattleDropHero  { get { return _NowBattleDropHero;     } }
    public EUtil.MobSlot SelectEnemyMob         { get { return _SelectEnemyMob;         } set { _SelectEnemyMob = value;        } }
    public Player MyPlayer                      { get{ return _MyPlayer;} set { _MyPlayer = value; } }
    public Player Rival                         { get{ return _Rival;  } set { _Rival = value;  } }
    public bool IsRivalSpawn                    { get{ return _IsRivalSpawn;  } set { _IsRivalSpawn = value;  } }
    public GameObject AllEffect                 { get { return _AllEffect; } set { _AllEffect = value; } }

    /// <summary>
    /// Holds whichever body CheckHPDownMob last accepted; nothing here resets it.
    /// </summary>
    public Body CheckClickMob                   { get { return _CheckClickMob; } set { _CheckClickMob = value; } }

    /// <summary>
    /// Filled by TotalMobHpSetting as the sum of MaxHP over the current enemies, not their
    /// remaining HP.
    /// </summary>
    private float _totalEnemyHp = 0f;      //적의 몹 전체 hp
    private float _totalHeroHp = 0f;       //우리편 몹 전체 hp

    /// <summary>
    /// Both totals stay at the last TotalMobHpSetting values until ClearInit sets them back to 0.
    /// </summary>
    public float TotalEnemyHp   { get { return _totalEnemyHp;      } }     //추가체크 : 적의 몹 전체 hp
    public float TotalHeroHp    { get { return _totalHeroHp;       } }     //추가체크 : 우리편 몹 전체 hp

    private void Start()
    {
                 
    }

    /// <summary>
    /// Tears down what Initialize built: each list is cleared and then nulled, so any later call
    /// that touches a list throws until Initialize runs again. The Player checks use Unity's bool
    /// conversion on Object, which reads false for null or already destroyed objects, so a second
    /// Delete skips Destroy for the players.
    /// </summary>
    public virtual void Delete()
    {
        //각종 리스트 초기화.
        _heroList.Clear();
        // Nulling after Clear means GetHeroCount and every loop over this list fail until
        // Initialize is called again.
        _heroList = null;

        _allEnemyList.Clear();
        _allEnemyList = null;

        _allEnemyFightSettingString.Clear();
        _allEnemyFightSettingString = null;

        _NowBattleEnemyList.Clear();
        _NowBattleEnemyList = null;

        _NowBattleEnemyInfoList.Clear();
        _NowBattleEnemyInfoList = null;

        _NowBattleDropHero.Clear();
        _NowBattleDropHero = null;

        // Destroy takes the Player component itself, and the field is then nulled so CreateHero
        // cannot read a stale player.
        if (_MyPlayer)
        {
            Destroy(_MyPlayer);
            _MyPlayer = null;
        }

        if (_Rival)
        {
            Destroy(_Rival);
            _Rival = null;
        }
    }

    /// <summary>
    /// Allocates all six lists empty. This must run before any other member, since the lists start
    /// null and almost every method iterates one of them.
    /// </summary>
    public virtual void Initialize()
    {                       
        _heroList           = new List<Body>();
        _allEnemyList       = new List<Body>();
        _allEnemyFightSettingString = new List<string>();
        _NowBattleEnemyList = new List<Body>();
        _NowBattleEnemyInfoList = new List<BattleInfo>();
        _NowBattleDropHero  = new List<Body>();        
    }

    /// <summary>
    /// Resets between battles while keeping the lists allocated, unlike Delete. Marks and turn
    /// flags are reset first, while _heroList still holds bodies, because AllDeleteHero later
    /// empties it and ReSettingHeroBattle would then find nothing to reset.
    /// </summary>
    public void ClearInit()
    {
        // Removes every capture mark under the HUD's CaptureTargets node.
        DeleteAllMobMark();
        ReSettingHeroBattle(false); // 버튼 음영을 바꾸지 않는다=false;
        // Goes through the property; the effect is the same as setting _SelectSlotNum to -1.
        SelectSlotNum = -1;
        //나와 상대방 캐릭터 삭제
        if (_MyPlayer) Destroy(_MyPlayer.gameObject);
        if (_Rival) Destroy(_Rival.gameObject);

        //각 트리거 슬롯에 있는 아군 캐릭터 삭제
        AllDeleteHero();

        //각 트리거 슬롯에 있는 적 캐릭터 삭제
        AllDeleteEnemy();
        NowBattleEnemyList.Clear();

        _NowBattleEnemyInfoList.Clear();

        AllEnemyFightSettingString.Clear();
        //각종데이터 초기화
        _totalEnemyHp = 0;
        _totalHeroHp = 0;
    }

    // 저장된 히어로의 수 반환
    public int GetHeroCount() { return _heroList.Count; }
    /// <summary>
    /// Counts every listed current enemy, dead ones included, as long as they have not been
    /// removed.
    /// </summary>
    public int GetNowBattleEnemyCount()
        { return _NowBattleEnemyList.Count; }

    // 지금 전투중인 적 몹
    // nSlotNum : 1~4                                                            
    public Body GetNowBattleEnemy(EUtil.MobSlot nSlotNum)
    {
        // Linear search by slot; the first match wins, and null means no current enemy holds that
        // slot. Dead bodies are still returned, since IsDie is not tested.
        for (int a = 0; a < _NowBattleEnemyList.Count; a++)
        {
            if (nSlotNum == _NowBattleEnemyList[a].eSlotNum)
                return _NowBattleEnemyList[a];
        }
        return null;
    }
    // 지금 전투중인 몹들의, 해당 스폰 인덱스의 몹이 있는지.
    public bool GetNowBattleEnemyIndex(int SpawnIndex)
    {
        // True if any snapshot record has that spawn index, including records of enemies already
        // removed from _NowBattleEnemyList.
        for (int a = 0; a < _NowBattleEnemyInfoList.Count; a++)
        {
            if (SpawnIndex == _NowBattleEnemyInfoList[a].Spawn_Index)
                return true;
        }
        return false;
    }

    // SpawnIndex로 지금 전투중인 몹 가져오기.
    public BattleInfo GetNowBattleEnemyMobIndex(int SpawnIndex)
    {
        // Same search as GetNowBattleEnemyIndex, but it returns the first matching record, or null
        // when none matches.
        for (int a = 0; a < _NowBattleEnemyInfoList.Count; a++)
        {
            if (SpawnIndex == _NowBattleEnemyInfoList[a].Spawn_Index)
                return _NowBattleEnemyInfoList[a];
        }
        return null;
    }

    // 전투시작시 아군 몹 보이기. 히어로 전쟁 나타나는 연출.
    public void HeroVisible() {
        // Runs the staggered reveal as a coroutine, so this call returns at once and the spawn
        // effects appear over later frames.
        StartCoroutine(HeroVisibleDetail());
    }
    private IEnumerator HeroVisibleDetail()
    {
        // Starts from the identity order 0..n-1 of hero indices, which the next loop shuffles.
        int[] iCnt = new int[_heroList.Count];
        for(int i=0; i < _heroList.Count; i++)
        {
            iCnt[i] = i;
        }
        // Shuffles by n random swaps of two picks each. The picks may coincide, so some entries
        // can keep their place. With four heroes the order might end as 2, 0, 3, 1 or stay 0, 1,
        // 2, 3.
        for (int i = 0; i < _heroList.Count; i++)
        {
            // The int overload of Random.Range excludes the upper bound, so both picks stay in
            // 0..Count-1.
            int pick_a = Random.Range(0, _heroList.Count);
            int pick_b = Random.Range(0, _heroList.Count);
            int temp = iCnt[pick_a];
            iCnt[pick_a] = iCnt[pick_b];
            iCnt[pick_b] = temp;
        }

        for(int i = 0; i < _heroList.Count; i++)
        {
            // iCnt[i] is a hero index, so the reveal order follows the shuffle rather than the
            // list order.
            Body pBody = _heroList[iCnt[i]];
            // Destroyed or dead heroes are skipped without a wait, so only shown heroes add to the
            // 0.1 second cadence.
            if (pBody && !pBody.IsDie)
            {                        
                // scap              
                if (pBody.Stat.MyData.Rating <= 3)
                {
                    GameObject effect = (GameObject)Instantiate(Resources.Load("Effect/scap"));
                    effect.name = "scap";
                    effect.GetComponent<SpawnEffect>().Init(pBody);
                }
                else
                {
                    GameObject effect = (GameObject)Instantiate(Resources.Load("Effect/scap_s"));
                    effect.name = "scap_s";
                    effect.GetComponent<SpawnEffect>().Init(pBody);
                }
                // Waits 0.1 s after each shown hero; four living heroes take about 0.4 s in total,
                // the last wait included.
                yield return new WaitForSeconds(0.1f);
            }
        }
       
    }

    // 전투 끝났을때 아군 몹 사라지는 것
    public void HeroNotVisible()
    {
        ZoneSetting pZone = CFunc.GetZoneSetting();
        //각 트리거 슬롯에 있는 아군 캐릭터 삭제
        for (int a = 0; a < _heroList.Count; a++)
        {            
            // Only deactivates the GameObjects; the bodies stay in _heroList, so counts and slot
            // lookups still see them.
            _heroList[a].gameObject.SetActive(false);            
        }
        // Clears bBattleReady on each hero so the next BattleReadyCheck starts from false.
        ResetBattleReady();
    }

    // 살아있는 유닛 카운트
    public int GetLiveHeroCount(bool isHero)
    {
        // false counts the current-fight enemies instead. Entries are dereferenced without a null
        // test, so the chosen list must hold no destroyed bodies when this runs.
        List<Body> pList = isHero ? _heroList : _NowBattleEnemyList;
        int iLiveHeroCount = 0;
        for (int a = 0; a < pList.Count; a++)
        {
            if (!pList[a].IsDie)
                iLiveHeroCount++;
        }
        return iLiveHeroCount;
    }

    // 하나라도 스킬 시전중이면. !IsClickCamera
    public bool isSkillHero() {
        // Returns false as soon as one living hero fails ClickCameraCheck. It returns true only
        // when every living hero passes, which includes an empty list or one with only dead
        // heroes.
        for (int a = 0; a < _heroList.Count; a++)
        {
            if (_heroList[a] && !_heroList[a].IsDie)
            {
                if (!_heroList[a].AnimCtrl.ClickCameraCheck())
                {
                    return false;
                }
            }
        }
        return true;
    }

    // 지정한 위치에 유닛이 죽었는지 체크.
    public int GetHeroDie(EUtil.MobSlot nSlotNum)
    {        
        // Returns -1 when no hero holds the slot; otherwise 1 if the matched entry compares equal
        // to null, else 0.
        for (int a = 0; a < _heroList.Count; a++)
        {
            if (nSlotNum == _heroList[a].eSlotNum)
            {
                if (_heroList[a] == null) return 1; //die
                else return 0; //not die            
            }
        }
        return -1;
    }

    // 지정한 위치에 유닛 받아오기.
    public Body GetHero(EUtil.MobSlot nSlotNum)
    {
        // First hero in that slot, or null; dead heroes are returned too.
        for (int a = 0; a < _heroList.Count; a++)
        {
            if (nSlotNum == _heroList[a].eSlotNum) { return _heroList[a]; }
        }
        return null;
    }

    // hp가 가장 적은 몹 구분해줌
    public Body GetMinHPMob(bool isHero)
    {
        // -1 marks that nothing has been seen yet. The first living body seeds the minimum, and
        // later ones replace it only when strictly lower, so ties keep the earliest. Example: HPs
        // 50, 30, 30 return the second body. The result is null when no body is alive.
        List<Body> findBody = isHero ? _heroList : _NowBattleEnemyList;        
        Body returnBody = null;
        float HP = -1f;

        for(int a = 0; a < findBody.Count; a++)
        {
            if (findBody[a] != null && !findBody[a].IsDie) {
                if (HP == -1f) {
                    returnBody = findBody[a];
                    HP = findBody[a].Stat.HP;
                    continue;
                }
                else {
                    if (HP > findBody[a].Stat.HP) {
                        returnBody = findBody[a];
                        HP = findBody[a].Stat.HP;
                    }
                }
            }
        }

        return returnBody;
    }
    /// <summary>
    /// Same slot search as GetHero over whichever list the caller passes.
    /// </summary>
    public Body GetMob(List<Body> LtargetList, EUtil.MobSlot nSlotNum)
    {
        for (int a = 0; a < LtargetList.Count; a++)
        {
            if (nSlotNum == LtargetList[a].eSlotNum) { return LtargetList[a]; }            
        }
        return null;
    }

    /// <summary>
    /// nCount is zero-based: it matches a body whose slot value minus one equals it, so 0 finds the
    /// body in the slot cast from 1. A match that is dying or dead yields no result from that
    /// entry, and the search continues.
    /// </summary>
    public Body FindCountbody(int nCount, List<Body> LtargetList)
    {
        int iCnt = 0;
        for (int a = 0; a < LtargetList.Count; a++)
        {
            // The cast subtracts one to line the enum value up with the zero-based nCount.
            if (nCount == ((int)LtargetList[a].eSlotNum - 1))
            {
                if (!LtargetList[a].IsBeforeDie && !LtargetList[a].IsDie)
                    return LtargetList[a];
            }
            iCnt++;
        }
        return null;
    }

    // 지정한 목록 모든 유닛 제거
    public void AllDeleteHero()
    {
        // Calls Body.Delete on each entry that Unity's bool check still reports as alive, then
        // empties the list so later slot lookups find nothing.
        for (int a = 0; a < _heroList.Count; a++)
        {
            Body data = _heroList[a];
            if (data)
            {
                data.Delete();
            }
        }
        // Clear runs even if some Delete calls were skipped for destroyed entries.
        _heroList.Clear();

        // Logged after Clear, so the count printed is 0.
        s.dbg(s.LogType.Server, "AllDeleteHero!!! : " + _heroList.Count);
    }

    // 타미즈 라이드 몹 세팅하기.
    public void BossRaidMonsterSetting()
    {
        // Uses the battle deck from options and spawns all three teams at once, unlike
        // MyMonsterSetting, which spawns a single team.
        int deck = CFunc.GetOption().BattleDeck;
        
        // masterInfo.Value is read unchecked in the loop, so the selected master index must exist
        // in MasterData.
        var masterInfo = MasterData.I.GetMasterInfo(Managers.I.UserInfo.SelectMasterIndex);
        GameObject pMyGO = GameObject.Find("ground_boss_Character_point");
        // Three teams times four positions give at most 12 heroes. The position index is team * 4
        // + i: team 2 with i 1 gives 9, and slot value 10.
        for (int team = 0; team < 3; ++team)
        {
            List<int> effectIndexList = PartyData.I.GetPassiveListInParty(deck, team, true);
            var leaderHero = Managers.I.UserInfo.GetLeaderHero(deck, team);
            for (int i = 0; i < 4; ++i)
            {
                // nIdx both names the spawn point and, plus one, becomes the slot, so slots run
                // 1..12 across the three teams.
                int nIdx = (team * 4) + i;
                EUtil.MobSlot nSlotNum = (EUtil.MobSlot)(nIdx + 1);
                var hero = Managers.I.UserInfo.GetHero(deck, team, i);
                
                if (hero != null)
                {
                    // The format pads to two digits, so nIdx 9 looks up point_09 and nIdx 11 looks
                    // up point_11.
                    string szN = string.Format("point_{0:D2}", nIdx);
                    Transform spPoint = pMyGO.transform.FindChild(szN);

                    var buffs = new List<int>();
                    // GetSettingMobInfo returns null when MobData has no row for the hero's index
                    // and level; that hero is skipped and its position stays empty.
                    var masterInfoMobData = GetSettingMobInfo(deck, team, true, hero, leaderHero.LeaderSkillIndex, masterInfo.Value, Managers.I.UserInfo.Inventory, effectIndexList, out buffs);
                    if (!masterInfoMobData.HasValue)
                        continue;

                    var mobData = masterInfoMobData.Value;
                    // MobInfo is a value type read through .Value, so halving Size changes only
                    // this local copy before Setup reads it.
                    mobData.Size /= 2;

                    // The prefab path is Mob/ followed by the row's imageName.
                    GameObject pObj = (GameObject)Instantiate(Resources.Load(CFunc.SetString(new string[] { "Mob/", mobData.imageName }), typeof(GameObject)));
                    pObj.name = mobData.Name;
                    pObj.transform.parent = spPoint;
                    pObj.transform.localPosition = Vector3.zero;
                    pObj.tag = "MyMob";
                    CFunc.SetChildLayer(pObj, LayerMask.NameToLayer("MyMob"));

                    Body pBody = pObj.GetComponent<Body>();
                    pBody.Setup(deck, team, nSlotNum, mobData, hero.MobLevel, hero.MobAccountID, true, buffs); 
                    // The Body is added after Setup, so the list only ever gains configured
                    // heroes.
                    _heroList.Add(pObj.GetComponent<Body>());                    
                }
            }
        }

        // Stand is ordered once per hero after all of them exist.
        for (int i = 0; i < _heroList.Count; i++)
        {
            _heroList[i].AnimCtrl.PlayOrder(EUtil.EOrderType.Stand);
        }

        // boss_target supplies the world position stored on BossRaid and also becomes
        // CFunc.tEnemyCenter.
        Transform EnemypSpawnPoint = pMyGO.transform.FindChild("boss_target");
        Managers.I.BossRaid.BossTargetPos = EnemypSpawnPoint.position;

        // 보스몹. 
        UserManager.BossRaidInfo myBossInfo = Managers.I.BossRaid.BossRaidInfo;
        // point_12 is the parent of the boss model and carries the entrance animation played at
        // the end.
        Transform EnemyGround = pMyGO.transform.FindChild("point_12");

        CFunc.tEnemyCenter = EnemypSpawnPoint.transform;
        // point_04 becomes the hero-side center.
        CFunc.tMyCenter = pMyGO.transform.FindChild("point_04");

        // Boss stats come from MobData by the raid's boss index and level. With no row the method
        // returns here, leaving the heroes spawned but no boss.
        var bossMobInfoData = MobData.I.GetMobInfo(myBossInfo.BossMobIndex, myBossInfo.Level);
        if (!bossMobInfoData.HasValue)
            return;

        var bossMobData = bossMobInfoData.Value;
        GameObject pObject = null;
        pObject = (GameObject)Instantiate(Resources.Load(CFunc.SetString(new string[] { "Mob/" + bossMobInfoData.Value.imageName }), typeof(GameObject)));
        pObject.name = bossMobInfoData.Value.Name;
        pObject.tag = "EnemyMob";
        
        pObject.transform.parent = EnemyGround;
        pObject.transform.localPosition = Vector3.zero;
        pObject.transform.localRotation = Quaternion.identity;
        CFunc.SetChildLayer(pObject, LayerMask.NameToLayer("EnemyMob"));

        Body pBody1 = pObject.GetComponent<Body>();
        // The boss takes slot THIRTEEN, with deck, team and account id all -1, false as the hero
        // flag and no buff list.
        pBody1.Setup(-1, -1, EUtil.MobSlot.THIRTEEN, bossMobData, myBossInfo.Level, -1, false, null);
        // HP is overwritten after Setup: the raid total becomes the default and the remaining
        // amount becomes current HP, so the fight starts from BossRemainHP.
        pBody1.Stat.SetDefaultHp(myBossInfo.BossTotalHP);
        pBody1.Stat.SetCurrentHp(myBossInfo.BossRemainHP);
        pBody1.IsBoss = true;
        pBody1.AnimCtrl.PlayOrder(EUtil.EOrderType.Move);
        // Added straight to _NowBattleEnemyList, bypassing the pool and AddEnemyRigidbody, so no
        // trigger string or snapshot record exists for the boss.
        _NowBattleEnemyList.Add(pBody1);

        // 몹 등장 연출.
        string nParantsObject = "point_12_ani";
        // Searches the Animation component on point_12 for a clip named point_12_ani and makes it
        // the default clip; if none matches, Play runs whatever clip was already set.
        foreach (AnimationState anim in EnemyGround.gameObject.animation)
        {
            if (nParantsObject.Equals(((AnimationClip)anim.clip).name))
            {
                EnemyGround.gameObject.animation.clip = anim.clip;
                break;            
            }
        }
        // Played after the boss is parented under point_12, so the animation moves the boss with
        // it.
        EnemyGround.gameObject.animation.Play();
    }
    // 지정한 덱 팀에 등록되어 있는 유저 몹 위치 정보로 매칭시켜 몹 생성 
    public void MyMonsterSetting(int deck = 0, int team = 0)
    {
        // Until tutorial step 1 is cleared, fixed tutorial heroes replace the deck and nothing
        // below runs.
        if (!Managers.I.Tutorial.GetTutorialClear(1))
        {
            MyTutorialMonsterSetting();
            return;
        }
        // The leader hero supplies the leader buff index passed to every CreateHero call in this
        // method.
        var leaderHero = Managers.I.UserInfo.GetLeaderHero(deck, team);
        List<int> effectIndexList = PartyData.I.GetPassiveListInParty(deck, team, true);
        // Each of the four account fields is read separately, and -1 means empty. The spawn slot
        // comes from CheckSlotNum plus one, not from which of the four fields held the id.
        int id0 = Managers.I.UserInfo.HeroDeckInfos[deck].teamInfos[team].mobAccountIndex0;
        
        if (id0 != -1)
        {
            var hero = Managers.I.UserInfo.GetHero(id0);
            if (hero != null)
            {
                // Called through Managers.I.Mob, and the returned object is not kept; CreateHero
                // itself adds the hero to _heroList.
                GameObject pObject = Managers.I.Mob.CreateHero(deck, team, hero, (EUtil.MobSlot)(Managers.I.UserInfo.CheckSlotNum(deck, team, hero.MobAccountID) + 1), leaderHero.LeaderSkillIndex, effectIndexList);
            }
        }
    
        int id1 = Managers.I.UserInfo.HeroDeckInfos[deck].teamInfos[team].mobAccountIndex1;

        if (id1 != -1)
        {
            var hero = Managers.I.UserInfo.GetHero(id1);
            if (hero != null)
            {
                GameObject pObject = Managers.I.Mob.CreateHero(deck, team, hero, (EUtil.MobSlot)(Managers.I.UserInfo.CheckSlotNum(deck, team, hero.MobAccountID) + 1), leaderHero.LeaderSkillIndex, effectIndexList);
            }
        }

        int id2 = Managers.I.UserInfo.HeroDeckInfos[deck].teamInfos[team].mobAccountIndex2;
        if (id2 != -1)
        {
            var hero = Managers.I.UserInfo.GetHero(id2);
            if (hero != null)
            {
                GameObject pObject = Managers.I.Mob.CreateHero(deck, team, hero, (EUtil.MobSlot)(Managers.I.UserInfo.CheckSlotNum(deck, team, hero.MobAccountID) + 1), leaderHero.LeaderSkillIndex, effectIndexList);
            }
        }

        int id3 = Managers.I.UserInfo.HeroDeckInfos[deck].teamInfos[team].mobAccountIndex3;
        if (id3 != -1)
        {
            var hero = Managers.I.UserInfo.GetHero(id3);
            if (hero != null)
            {
                GameObject pObject = Managers.I.Mob.CreateHero(deck, team, hero, (EUtil.MobSlot)(Managers.I.UserInfo.CheckSlotNum(deck, team, hero.MobAccountID) + 1), leaderHero.LeaderSkillIndex, effectIndexList);
            }
        }
        // HUD hero buttons are refreshed once, after all four fields have been tried.
        CFunc.GetHUDC().UIHeroSetting();
    }

    /// <summary>
    /// Builds a hero's battle stats on a copy of the MobData row. tempBuffs is assigned first, so
    /// callers get an empty list even when null is returned. The buff list is the leader index,
    /// then master buffs, the hero's passives and the party passives, and that same list feeds
    /// GetAddValuePassiveBuff for every stat.
    /// </summary>
    public MobData.MobInfo? GetSettingMobInfo(int deck, int team, bool isHero, UserManager.HeroInfo hero, int LeaderBuffIndex, MasterData.MasterInfo masterInfo, List<Item> Inventory, List<int> teamEffect, out List<int> tempBuffs)
    {
        // Assigned before the early return so the out parameter is always set.
        tempBuffs = new List<int>();

        var mobInfo = MobData.I.GetMobInfo(hero.MobIndex, hero.MobLevel);
        if (!mobInfo.HasValue)
            return null;

        // The leader index is added even when it is -1, which MyTutorialMonsterSetting passes.
        tempBuffs.Add(LeaderBuffIndex);
        tempBuffs.AddRange(masterInfo.Buffs);
        tempBuffs.AddRange(hero.PassvieSkillIndexs);
        // Party passives are fetched again here with the given isHero flag.
        tempBuffs.AddRange(PartyData.I.GetPassiveListInParty(deck, team, isHero));

        MobData.MobInfo data = mobInfo.Value;
        // Integer stats truncate each bonus separately before adding: an item bonus of 12.7 and a
        // buff bonus of 3.6 add 12 + 3 = 15, not 16.
        data.Hp += (int)CFunc.GetAddValueFromHeroItem(hero, EUtil.ItemAbility.HP, Inventory) + (int)CFunc.GetAddValuePassiveBuff(deck, team, hero, EUtil.AttributeType.Hp, tempBuffs, isHero);
        data.Attack += (int)CFunc.GetAddValueFromHeroItem(hero, EUtil.ItemAbility.Attack, Inventory) + (int)CFunc.GetAddValuePassiveBuff(deck, team, hero, EUtil.AttributeType.Attack, tempBuffs, isHero);
        data.Defense += (int)CFunc.GetAddValueFromHeroItem(hero, EUtil.ItemAbility.Defence, Inventory) + (int)CFunc.GetAddValuePassiveBuff(deck, team, hero, EUtil.AttributeType.Defense, tempBuffs, isHero);
        // Float stats add both bonuses without rounding.
        data.CriticalPercent += CFunc.GetAddValueFromHeroItem(hero, EUtil.ItemAbility.CriPercent, Inventory) + CFunc.GetAddValuePassiveBuff(deck, team, hero, EUtil.AttributeType.CriticalPercent, tempBuffs, isHero);
        data.CriticalDamage += CFunc.GetAddValueFromHeroItem(hero, EUtil.ItemAbility.CriDamage, Inventory) + CFunc.GetAddValuePassiveBuff(deck, team, hero, EUtil.AttributeType.CriticalDamage, tempBuffs, isHero);
        data.CriticalResist += CFunc.GetAddValueFromHeroItem(hero, EUtil.ItemAbility.CriResist, Inventory) + CFunc.GetAddValuePassiveBuff(deck, team, hero, EUtil.AttributeType.CriticalResist, tempBuffs, isHero);
        data.Avoid += CFunc.GetAddValueFromHeroItem(hero, EUtil.ItemAbility.Avoid, Inventory) + CFunc.GetAddValuePassiveBuff(deck, team, hero, EUtil.AttributeType.Avoid, tempBuffs, isHero);
        data.Accuracy += CFunc.GetAddValueFromHeroItem(hero, EUtil.ItemAbility.Accuracy, Inventory) + CFunc.GetAddValuePassiveBuff(deck, team, hero, EUtil.AttributeType.Accuracy, tempBuffs, isHero);
        
        // BattleReadyBuffValue is a bit set, and bit 1 selects help item 1. Its multiplier scales
        // the hero record's own stat, not the already boosted data value: hero Attack 200 with
        // Value 0.1 adds 20.
        if ((Managers.I.Battle.BattleReadyBuffValue & 1) > 0)
        {
            // helpItem.Value is read without a HasValue check, so item 1 must exist whenever its
            // bit is set.
            var helpItem = DungeonHelpItemData.I.GetDungeonHelpItem(1);
            switch (helpItem.Value.aType)
            {
                case EUtil.AttributeType.Hp:
                    // The product is truncated to int: hero Hp 1234 with Value 0.05 is 61.7 and
                    // adds 61.
                    data.Hp += (int)(hero.Hp * helpItem.Value.Value);
                    break;
                case EUtil.AttributeType.Attack:
                    data.Attack += (int)(hero.Attack * helpItem.Value.Value);
                    break;
                case EUtil.AttributeType.Defense:
                    data.Defense += (int)(hero.Defense * helpItem.Value.Value);
                    break;
                case EUtil.AttributeType.CriticalPercent:
                    data.CriticalPercent += hero.CriticalPercent * helpItem.Value.Value;
                    break;
                case EUtil.AttributeType.CriticalDamage:
                    data.CriticalDamage += hero.CriticalDamage * helpItem.Value.Value;
                    break;
                case EUtil.AttributeType.CriticalResist:
                    data.CriticalResist += hero.CriticalResist * helpItem.Value.Value;
                    break;
                case EUtil.AttributeType.Avoid:
                    data.Avoid += hero.Avoid * helpItem.Value.Value;
                    break;
                case EUtil.AttributeType.Accuracy:
                    data.Accuracy += hero.Accuracy * helpItem.Value.Value;
                    break;
                default:
                    break;
            }
        }



        // Same as bit 1 for help item 2; the bits are tested independently, so two or three items
        // can stack on one stat.
        if ((Managers.I.Battle.BattleReadyBuffValue & 2) > 0)
        {
            var helpItem = DungeonHelpItemData.I.GetDungeonHelpItem(2);
            switch (helpItem.Value.aType)
            {
                case EUtil.AttributeType.Hp:
                    data.Hp += (int)(hero.Hp * helpItem.Value.Value);
                    break;
                case EUtil.AttributeType.Attack:
                    data.Attack += (int)(hero.Attack * helpItem.Value.Value);
                    break;
                case EUtil.AttributeType.Defense:
                    data.Defense += (int)(hero.Defense * helpItem.Value.Value);
                    break;
                case EUtil.AttributeType.CriticalPercent:
                    data.CriticalPercent += hero.CriticalPercent * helpItem.Value.Value;
                    break;
                case EUtil.AttributeType.CriticalDamage:
                    data.CriticalDamage += hero.CriticalDamage * helpItem.Value.Value;
                    break;
                case EUtil.AttributeType.CriticalResist:
                    data.CriticalResist += hero.CriticalResist * helpItem.Value.Value;
                    break;
                case EUtil.AttributeType.Avoid:
                    data.Avoid += hero.Avoid * helpItem.Value.Value;
                    break;
                case EUtil.AttributeType.Accuracy:
                    data.Accuracy += hero.Accuracy * helpItem.Value.Value;
                    break;
                default:
                    break;
            }
        }

        // Same again for bit 4 and help item 4.
        if ((Managers.I.Battle.BattleReadyBuffValue & 4) > 0)
        {
            var helpItem = DungeonHelpItemData.I.GetDungeonHelpItem(4);
            switch (helpItem.Value.aType)
            {
                case EUtil.AttributeType.Hp:
                    data.Hp += (int)(hero.Hp * helpItem.Value.Value);
                    break;
                case EUtil.AttributeType.Attack:
                    data.Attack += (int)(hero.Attack * helpItem.Value.Value);
                    break;
                case EUtil.AttributeType.Defense:
                    data.Defense += (int)(hero.Defense * helpItem.Value.Value);
                    break;
                case EUtil.AttributeType.CriticalPercent:
                    data.CriticalPercent += hero.CriticalPercent * helpItem.Value.Value;
                    break;
                case EUtil.AttributeType.CriticalDamage:
                    data.CriticalDamage += hero.CriticalDamage * helpItem.Value.Value;
                    break;
                case EUtil.AttributeType.CriticalResist:
                    data.CriticalResist += hero.CriticalResist * helpItem.Value.Value;
                    break;
                case EUtil.AttributeType.Avoid:
                    data.Avoid += hero.Avoid * helpItem.Value.Value;
                    break;
                case EUtil.AttributeType.Accuracy:
                    data.Accuracy += hero.Accuracy * helpItem.Value.Value;
                    break;
                default:
                    break;
            }        
    }

        // Returns the boosted copy; the row MobData holds is not changed by these additions.
        return data;
    }

    //지정한 몹 생성 
    public GameObject CreateHero(int deck, int team, UserManager.HeroInfo hero, EUtil.MobSlot eSlotNum, int LeaderBuffIndex, List<int> teamEffect, bool bRevival = false)
    {
        // The list is replaced by the out argument of GetSettingMobInfo.
        List<int> myBuffs = new List<int>();

        // Uses the local player's master info and inventory, so _MyPlayer must be set before this
        // runs.
        var masterInfoMobData = GetSettingMobInfo(deck, team, true, hero, LeaderBuffIndex, _MyPlayer.MasterInfo, Managers.I.UserInfo.Inventory, teamEffect, out myBuffs);
        if (!masterInfoMobData.HasValue)
            return null;

        MobData.MobInfo data = masterInfoMobData.Value;
        // Copies the hero's account id into the stats passed to Setup.
        data.MobAccountID = hero.MobAccountID;

        GameObject pObject = (GameObject)Instantiate(Resources.Load(CFunc.SetString(new string[] { "Mob/", data.imageName }), typeof(GameObject)));        
        pObject.name = data.Name;
        pObject.tag = "MyMob";
        CFunc.SetChildLayer(pObject, LayerMask.NameToLayer("MyMob"));
        CFunc.PNodeAttach(pObject);

        ZoneSetting pZone = CFunc.GetZoneSetting();
        // Slots ONE..FOUR map to HeroSp indices 0..3. Only those four slots are handled by either
        // switch; any other slot leaves the prefab's local position as instantiated.
        int iIndex = (int)eSlotNum - 1; // 0~3까지로 표현

        GameObject pEffect = null;

        // A revival spawns at height 0 with a revive effect parented under the hero; a normal
        // spawn sits at height 0.2 and then re-lays the spawn points.
        if (bRevival)
        {
            // Added to the list before Setup, so the Stand loop at the end also covers this hero.
            _heroList.Add(pObject.GetComponent<Body>());

            switch (eSlotNum)
            {
                case EUtil.MobSlot.ONE:
                    pObject.transform.localPosition = new Vector3(pZone.HeroSp[iIndex].position.x, 0.0f, pZone.HeroSp[iIndex].position.z);
                    pEffect = (GameObject)Instantiate(Resources.Load(CFunc.SetString(new string[] { "Effect/revive" }), typeof(GameObject)));
                    pEffect.transform.parent = pObject.transform;
                    pEffect.transform.localPosition = Vector3.zero;
                    break;
                case EUtil.MobSlot.TWO:
                    pObject.transform.localPosition = new Vector3(pZone.HeroSp[iIndex].position.x, 0.0f, pZone.HeroSp[iIndex].position.z);
                    pEffect = (GameObject)Instantiate(Resources.Load(CFunc.SetString(new string[] { "Effect/revive" }), typeof(GameObject)));
                    pEffect.transform.parent = pObject.transform;
                    pEffect.transform.localPosition = Vector3.zero;
                    break;
                case EUtil.MobSlot.THREE:
                    pObject.transform.localPosition = new Vector3(pZone.HeroSp[iIndex].position.x, 0.0f, pZone.HeroSp[iIndex].position.z);
                    pEffect = (GameObject)Instantiate(Resources.Load(CFunc.SetString(new string[] { "Effect/revive" }), typeof(GameObject)));
                    pEffect.transform.parent = pObject.transform;
                    pEffect.transform.localPosition = Vector3.zero;
                    break;
                case EUtil.MobSlot.FOUR:
                    pObject.transform.localPosition = new Vector3(pZone.HeroSp[iIndex].position.x, 0.0f, pZone.HeroSp[iIndex].position.z);
                    pEffect = (GameObject)Instantiate(Resources.Load(CFunc.SetString(new string[] { "Effect/revive" }), typeof(GameObject)));
                    pEffect.transform.parent = pObject.transform;
                    pEffect.transform.localPosition = Vector3.zero;
                    break;
            }
        }
        else
        {
            _heroList.Add(pObject.GetComponent<Body>());
            switch (eSlotNum)
            {
                case EUtil.MobSlot.ONE:
                    // Only x and z come from the spawn point; y is fixed at 0.2 for a normal
                    // spawn.
                    pObject.transform.localPosition = new Vector3(pZone.HeroSp[iIndex].position.x, 0.2f, pZone.HeroSp[iIndex].position.z);
                    break;
                case EUtil.MobSlot.TWO:
                    pObject.transform.localPosition = new Vector3(pZone.HeroSp[iIndex].position.x, 0.2f, pZone.HeroSp[iIndex].position.z);
                    break;
                case EUtil.MobSlot.THREE:
                    pObject.transform.localPosition = new Vector3(pZone.HeroSp[iIndex].position.x, 0.2f, pZone.HeroSp[iIndex].position.z);
                    break;
                case EUtil.MobSlot.FOUR:
                    pObject.transform.localPosition = new Vector3(pZone.HeroSp[iIndex].position.x, 0.2f, pZone.HeroSp[iIndex].position.z);
                    break;
            }

            // Tournament, Pvp and GuildBattle call ReSettingToHeroSp; every other battle type
            // calls ReSettingHeroSp.
            if (Managers.I.Battle.MainBattleType == EUtil.BattleType.Tournament || Managers.I.Battle.MainBattleType == EUtil.BattleType.Pvp || Managers.I.Battle.MainBattleType == EUtil.BattleType.GuildBattle)
            {                
                Managers.I.Map.ReSettingToHeroSp();
                
            }
            else
                Managers.I.Map.ReSettingHeroSp();
        }
        
        // Setup receives the boosted data and the buff list built by GetSettingMobInfo.
        pObject.GetComponent<Body>().Setup(deck, team, eSlotNum, data, hero.MobLevel, hero.MobAccountID, true, myBuffs);

        // Every hero, not just the new one, is ordered to Stand, so spawning one hero mid-fight
        // also resets the others' animation order.
        for (int i = 0; i < _heroList.Count; i++)
        {
            _heroList[i].AnimCtrl.PlayOrder(EUtil.EOrderType.Stand);
        }

        return pObject;
    }
    //지정한 몹 생성 
    public GameObject CreatePvpHero(int team, int iIndex, UserManager.HeroInfo hero, EUtil.MobSlot eSlotNum, Transform pParent, int SpawnIndex, string nFightSettingString, int LeaderBuffIndex, List<int> teamEffect)
    {
        List<int> myBuffs = new List<int>();

        // Passes deck 0, the current round as team, false as the hero flag, the rival's master
        // info and the other user's inventory. _Rival must therefore be set before enemy heroes
        // spawn.
        var data = GetSettingMobInfo(0, Managers.I.Battle.CurrnetRound, false, hero, LeaderBuffIndex, _Rival.MasterInfo, Managers.I.UserInfo.OtherUserInfoData.Inventory, teamEffect, out myBuffs);
        if (!data.HasValue)
            return null;

        var mobData = data.Value;

        GameObject pObject = (GameObject)Instantiate(Resources.Load(CFunc.SetString(new string[] { "Mob/", data.Value.imageName }), typeof(GameObject)));
        pObject.name = mobData.Name;
        pObject.tag = "EnemyMob";       

        CFunc.SetChildLayer(pObject, LayerMask.NameToLayer("EnemyMob"));
        pObject.transform.parent = pParent;
        pObject.transform.localPosition = Vector3.zero;
        pObject.transform.localRotation = Quaternion.identity;
        
        // The pool entry and its trigger string are added together so both lists stay
        // index-aligned.
        _allEnemyList.Add(pObject.GetComponent<Body>());
        _allEnemyFightSettingString.Add(CFunc.SetString(new string[] { "trigger", nFightSettingString }));
        // Setup gets deck 0 and the given team; Spawn_Index is set after Setup.
        pObject.GetComponent<Body>().Setup(0, team, eSlotNum, mobData, hero.MobLevel, hero.MobAccountID, false, myBuffs);
        pObject.GetComponent<Body>().Spawn_Index = SpawnIndex;

        return pObject;
    }

    //지정한 몹 생성 
    public GameObject CreateEnemy(MapData.MonsterSpawnInfo nMapMobData, string nFightSettingString, Transform nParent, int nMobSoltIndex)
    {
        // Outside quests, Common dungeons raise the spawn level by the total dungeon clear count:
        // level 5 with 12 clears looks up level 17.
        int masterLv = nMapMobData.Spawn_MonsterLv;
        if (!Managers.I.Battle.IsQuest)
        {
            if (Managers.I.Battle.DungeonType == EUtil.DungeonType.Common)
                masterLv += Managers.I.UserInfo.AllDungeonClearCount;
        }

        var mobInfo = MobData.I.GetMobInfo(nMapMobData.Spawn_MonsterIndex, masterLv);
        if (!mobInfo.HasValue)
            return null;

        var mobData = mobInfo.Value;

        // Each spawn bonus is added only when positive; zero or negative values are ignored.
        if (nMapMobData.PlusHP_Spawn > 0)
            mobData.Hp += nMapMobData.PlusHP_Spawn;
        if (nMapMobData.PlusAttack_Spawn > 0)
            mobData.Attack  += (int)nMapMobData.PlusAttack_Spawn;
        if (nMapMobData.PlusDefence_Spawn > 0)
            mobData.Defense += (int)nMapMobData.PlusDefence_Spawn;

        if (nMapMobData.PlusCriticalResist_Spawn > 0)
            mobData.CriticalResist += nMapMobData.PlusCriticalResist_Spawn;

        // The same quest and dungeon test as above also gates the instalment scaling.
        if (!Managers.I.Battle.IsQuest)
        {
            if (Managers.I.Battle.DungeonType == EUtil.DungeonType.Common)
            {
                // The revision row is looked up by clear count. HP, attack and defense grow by a
                // percentage of themselves, and critical resist by the flat RevisionCritDmg.
                // Example: Hp 1000 with RevisionHP 15 gives 1000 + 15000 / 100 = 1150, after the
                // spawn bonuses were added.
                var instData = DungeonInstalmentData.I.GetDungeonInstalmentData(Managers.I.UserInfo.AllDungeonClearCount);
                if (instData.HasValue)
                {
                    mobData.Hp += mobData.Hp * instData.Value.RevisionHP / 100;
                    mobData.Attack += mobData.Attack * instData.Value.RevisionAtk / 100;
                    mobData.Defense += mobData.Defense * instData.Value.RevisionDef / 100;
                    mobData.CriticalResist += instData.Value.RevisionCritDmg;
                }
            }            
        }

        GameObject pObject = null;

        pObject = (GameObject)Instantiate(Resources.Load(CFunc.SetString(new string[] { "Mob/" + mobInfo.Value.imageName }), typeof(GameObject)));
        // The name gets an underscore and the slot index, so two of the same mob in one fight get
        // different names; capture marks and gauge bars are keyed on these names.
        pObject.name = mobInfo.Value.Name + "_" + nMobSoltIndex.ToString();
        pObject.tag = "EnemyMob";
                
        CFunc.SetChildLayer(pObject, LayerMask.NameToLayer("EnemyMob"));
        _allEnemyList.Add(pObject.GetComponent<Body>());
        // Pool entry and trigger string added together, as in CreatePvpHero.
        _allEnemyFightSettingString.Add(CFunc.SetString(new string[] { "trigger", nFightSettingString }));

        //idx = 0~3
        //spawn_index 1~4로 배치되어 있음.
        pObject.transform.parent = nParent;
        pObject.transform.localPosition = Vector3.zero;
        pObject.transform.localRotation = Quaternion.identity;

        // The slot index is zero-based, and the slot value is the index plus one.
        EUtil.MobSlot mobslotnum = (EUtil.MobSlot)(nMobSoltIndex + 1);

        Body body = pObject.GetComponent<Body>();
        // The level passed is the raised masterLv; deck, team and account id are -1, with no
        // buffs.
        body.Setup(-1, -1, mobslotnum, mobData, masterLv, -1, false, null);
        body.IsBoss                 = nMapMobData.isBoss;
        body.Spawn_Index    = nMapMobData.Spawn_Index;

        return pObject;
    }

    public void ResetPlayer()
    {
        
    }

    // 시작할때.
    public void SetNextRival()
    {
        // DestroyImmediate removes the old rival in this frame instead of at frame end, before the
        // new one is placed.
        if ((bool)_Rival.gameObject)
        {
            DestroyImmediate(_Rival.gameObject);
        }
      
        // The map's NPC index selects the master row, and its Resources name picks the prefab
        // under Player/.
        MasterData.MasterInfo masterInfo = MasterData.I.GetMasterInfo(Managers.I.Map.CurrentMapNPC).Value;
        GameObject rival_playerGO = (GameObject)Instantiate(Resources.Load(CFunc.SetString(new string[] { "Player/" + masterInfo.Resources }), typeof(GameObject)));
        rival_playerGO.GetComponent<Player>().Init(EUtil.PlayerType.Rival, masterInfo);
        if (rival_playerGO)
        {
            Transform rival_sp = Managers.I.Map.GetRivalTrans("spawn_10");
            rival_playerGO.transform.parent             = rival_sp;
            rival_playerGO.transform.localPosition      = new Vector3(0.0f, 0.0f, 0.0f);
            rival_playerGO.transform.localRotation      = Quaternion.Euler(0.0f, 0.0f, 0.0f);
        }         
       
        // Both tournament win counters restart for the new rival.
        Managers.I.Battle.TournamentWinHero = 0;
        Managers.I.Battle.TournamentWinEnemy = 0;

        // Plays Call on whatever Player the Rival property currently holds.
        if (Managers.I.Mob.Rival)
            Managers.I.Mob.Rival.SetRivalAni("Call");
    }    
    
    /// <summary>
    /// Same spawn as SetNextRival without destroying the old rival or parenting the new one; the
    /// caller places the returned object.
    /// </summary>
    public GameObject RivalSetting()
    {
        Debug.Log("Rival =>" + Managers.I.Map.CurrentMapNPC);
        MasterData.MasterInfo nNpcData = MasterData.I.GetMasterInfo(Managers.I.Map.CurrentMapNPC).Value;
        string nPath = nNpcData.Resources;
        
        GameObject rival_playerGO = (GameObject)Instantiate(Resources.Load(CFunc.SetString(new string[] { "Player/" + nPath }), typeof(GameObject)));
        rival_playerGO.GetComponent<Player>().Init(EUtil.PlayerType.Rival, nNpcData);

        return rival_playerGO;
    }
    /// <summary>
    /// Instantiates and initialises the player's selected master prefab; the returned object is not
    /// stored here.
    /// </summary>
    public void MyPlayerSetting()
    {
        MasterData.MasterInfo masterInfo = MasterData.I.GetMasterInfo(Managers.I.UserInfo.SelectMasterIndex).Value;

        GameObject my_playerGO = (GameObject)Instantiate(Resources.Load(CFunc.SetString(new string[] { "Player/" + masterInfo.Resources }), typeof(GameObject)));
        my_playerGO.GetComponent<Player>().Init(EUtil.PlayerType.Player, masterInfo);        
    }

    /// <summary>
    /// Builds a display-only model: SpinMouse is added, UISetup is used instead of Setup, and the
    /// Body is not added to any list, so battle queries never see it.
    /// </summary>
    public GameObject CreateHUDHero(int iMobIndex)
    {
        var mobInfo = MobData.I.GetMobInfo(iMobIndex);
        if (!mobInfo.HasValue)
            return null;

        GameObject pObject = (GameObject)Instantiate(Resources.Load(CFunc.SetString(new string[] { "Mob/", mobInfo.Value.imageName }), typeof(GameObject)));
        pObject.name = mobInfo.Value.Name;
        pObject.tag = "MyMob";        
        CFunc.SetChildLayer(pObject, LayerMask.NameToLayer("MyMob"));
        pObject.AddComponent<SpinMouse>();
        // UISetup receives slot None, the level-less MobData row and 1.
        pObject.GetComponent<Body>().UISetup(true, EUtil.MobSlot.None, mobInfo.Value, 1, true);
        pObject.GetComponent<Body>().AnimCtrl.PlayOrder(EUtil.EOrderType.Win);

        return pObject;
    }

    // 모든 몹이 battle ready 상태인지 확인함
    public bool BattleReadyCheck()
    {
        // res starts true, and any non-destroyed hero whose bBattleReady is false clears it.
        // Destroyed entries are skipped, and an empty list reads as ready.
        bool res = true;
        for(int a=0; a < _heroList.Count;a++)
        {
            Body pBody = _heroList[a];
            if(pBody)
            {
                if (!pBody.bBattleReady)
                    res &= false;
            }
        }

        if (!res) // 아직체크 안된 몹.
            return false;
        return true;
    }
    /// <summary>
    /// Clears bBattleReady on each non-destroyed hero.
    /// </summary>
    public void ResetBattleReady()
    {
        for (int a = 0; a < _heroList.Count; a++)
        {
            Body pBody = _heroList[a];
            if (pBody)
            {
                pBody.bBattleReady = false;
            }
        }
    }
    /// <summary>
    /// Clears bRunReady on each non-destroyed hero.
    /// </summary>
    public void ResetRunReady()
    {
        for (int a = 0; a < _heroList.Count; a++)
        {
            Body pBody = _heroList[a];
            if (pBody)
            {
                pBody.bRunReady = false;
            }
        }
    }

    // UPDATE
    // ===================================================================================
    // ===================================================================================
    public void cUpdate()
    {
        // Not named Update, so Unity does not call it by itself; some caller must call it each
        // frame. Touch handling runs before the camera zoom step.
        UpdateControl(Time.deltaTime);
        ZoomInAndOut();
    }
    private void UpdateControl(float deltaTime)
    {
        // Only single-finger input is handled here; the two-finger branch is empty.
        int touchCount = Input.touchCount;
        if (touchCount == 1)
        {
            for (int i = 0; i < touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                switch (touch.phase)
                {
                    case TouchPhase.Began:
                        break;
                    case TouchPhase.Moved:
                        break;
                    // All work happens on Ended, so a touch that moves and then lifts over a mob
                    // still counts as a tap.
                    case TouchPhase.Ended:

                        _touchPosition.Set(touch.position.x, touch.position.y, 0);

                        // Taps that hit UI, or that come outside the hero turn, do nothing.
                        if (!CFunc.IsUITouch(_touchPosition) && Managers.I.Battle.IsHeroTurnCheck)
                        {                            
                            // 적(몹) 선택
                            RaycastHit hit = new RaycastHit();
                            // The enemy pick is tried first; the friendly pick runs only when no
                            // enemy was hit.
                            if (CFunc.GetEnemyMobPick(touch.position, out hit))
                            {
                                Body data = hit.transform.GetComponent<Body>();
                                if (data && !data.IsDie)
                                {
                                    // Normal mode: tapping the selected enemy again clears the
                                    // target marker, and tapping another moves it there; both
                                    // cases show the mob info panel.
                                    if (!CFunc.isCaptureMode)
                                    {
                                        if (_SelectEnemyMob == data.eSlotNum)
                                        {
                                            _SelectEnemyMob = EUtil.MobSlot.None;
                                            UITarget.SetNotVisible();
                                            UIMobInfo.Visible(data, 0, true);
                                        }
                                        else
                                        {
                                            _SelectEnemyMob = data.eSlotNum;
                                            UITarget.SetVisible(hit.transform.gameObject);
                                            UIMobInfo.Visible(data, 0, true);
                                        }
                                    }
                                    else
                                    {
                                        // Capture mode works only while no camera animation runs
                                        // and only on an enemy that CheckHPDownMob accepts.
                                        // isCameraAni is set before the clip search, so it stays
                                        // true even if no clip named capture_ plus the enemy's
                                        // parent name exists.
                                        if (!CFunc.isCameraAni)
                                        {
                                            if (SingletonMono<Managers>.I.Mob.CheckHPDownMob(data.gameObject.name))
                                            {
                                                CFunc.isCameraAni = true;
                                                GameObject maincamera = Camera.main.gameObject;
                                                // The clip name is built from the name of the
                                                // enemy's parent spawn point.
                                                string Cname = "capture_" + data.gameObject.transform.parent.name;
                                                foreach (AnimationState anim in maincamera.animation)
                                                {
                                                    if (Cname.Equals(((AnimationClip)anim.clip).name))
                                                    {
                                                        CFunc.GetHUDC().UseCapture();
                                                        maincamera.animation.clip = anim.clip;
                                                        maincamera.animation.Play();
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }                                
                            }
                            else if (CFunc.GetMyMobPick(touch.position, out hit) && CFunc.eGameMode == EUtil.GameMode.BattleReady)// 아군 터치
                            {
                                    // Friendly taps only count in BattleReady mode. A Body plays
                                    // Win unless it is already in Win; a Player plays UIWin unless
                                    // already in Win, except on the guild battle lobby map.
                                    Body mob = hit.transform.GetComponent<Body>();
                                    if (mob)
                                    {
                                        if (mob.AnimCtrl.eMobState != EUtil.EMobState.Win)
                                            mob.AnimCtrl.PlayOrder(EUtil.EOrderType.Win);

                                    }
                                    else
                                    {
                                        Player player = hit.transform.GetComponent<Player>();
                                        if (player && Managers.I.Map.CurrentMapType != EUtil.MapType.LobbyGuildBattle)
                                        {
                                            if (player.EState != EUtil.EMobState.Win)
                                                player.SetAni("UIWin");
                                        }
                                    }
                            }
                        }
                        break;
                    case TouchPhase.Canceled:
                        // 터치 끊겼을 때의 처리
                        if (touch.fingerId == _touchFingerId)
                        {
                            // 손가락이 끊겼다...!
                        }
                        break;
                    default:
                        break;
                }
            }
        }
        else if(touchCount == 2)
        {
            
        }
    }

    /// <summary>
    /// Eases camera c toward vTargetPos by Time.deltaTime * 3 of the remaining distance each call,
    /// so the gap shrinks geometrically and never quite closes. A 2-unit threshold ends the move.
    /// Nothing happens until isCheck is true and c is assigned.
    /// </summary>
    void ZoomInAndOut()
    {
        if (isCheck)
        {
            c.transform.localPosition = Vector3.Lerp(c.transform.localPosition, vTargetPos, Time.deltaTime * 3);
            c.transform.LookAt(vTargetPos);
                        
            // Distance is measured from c's world position to vTargetPos, while the Lerp moves its
            // local position.
            float dist = System.Math.Abs(Vector3.Distance(c.transform.position, vTargetPos));
            if (dist <= 2f)
            {
                isCheck = false;
                Debug.Log("@#$@# ZoomInEnd!!!!!");
            }
        }
    }

    /// <summary>
    /// vTargetPos is the zoom destination, and isCheck switches the zoom on until the threshold is
    /// reached.
    /// </summary>
    private Vector3 vPos = Vector3.zero;
    private Vector3 vTargetPos = Vector3.zero;
    private bool isCheck = false;    

    /// <summary>
    /// Camera moved by ZoomInAndOut; it must be assigned before isCheck is set.
    /// </summary>
    private Camera c;
    private Transform _lookTargetTransform = null;

    // 범위형 버프 체크. 몇명에게 줄지 targetCount에 적용됨.
    // isHero : 버프 사용한 유저가 아군인지? 
    // targetList : 버프 경우는 적용받을 유닛의 리스트.
    // targetCnt :타겟  수
    public void RangeBuffFindBody(bool isHero, Body attacker, int targetCnt)
    {
        // 아군 휴식걸기, 적 타겟걸기
        if (isHero)
        {
            // Adds targetCnt random picks to attacker.TargetList, and picks avoid bodies already
            // in that list. When fewer candidates remain than targetCnt, RangeBuffFind returns
            // null and null entries are appended. The do-while repeats only if the side's list
            // changed size during a pass, which normally runs it once.
            bool bJumpOut = false;
            do
            {
                // 아군 버프 타겟으로 최대수만 뽑아야한다. 
                int cnt = _heroList.Count;
                for (int i = 0; i < targetCnt; i++)
                {
                    Body pA = RangeBuffFind(isHero, attacker.TargetList);
                    attacker.TargetList.Add(pA);
                }
                // cnt is taken before the picks, so a list size change during the picks triggers
                // another full pass.
                if (cnt == _heroList.Count)
                    bJumpOut = true;
            } while (!bJumpOut);
        }
        else
        {
            // Same as the hero branch, over _NowBattleEnemyList.
            bool bJumpOut = false;
            do
            {
                // 적 타겟 index로 최대수만 뽑아야한다.                
                int cnt = _NowBattleEnemyList.Count;
                for (int i = 0; i < targetCnt; i++)
                {
                    Body pA = RangeBuffFind(isHero, attacker.TargetList);
                    attacker.TargetList.Add(pA);
                }
                if (cnt == _NowBattleEnemyList.Count)
                    bJumpOut = true;
            } while (!bJumpOut);
        }
    }
    /// <summary>
    /// Uses two passes: the first counts living, not dying bodies absent from targetList, and the
    /// second returns the pick-th such body, giving each candidate an equal chance. Example:
    /// candidates A, B, C with pick 1 return B.
    /// </summary>
    public Body RangeBuffFind(bool isHero, List<Body> targetList)
    {
        // 아군 휴식걸기, 적 타겟걸기
        if (isHero)
        {
            int iFindCnt = 0;
            for (int a = 0; a < _heroList.Count; a++)
            {
                Body pBody = _heroList[a];
                if (pBody && !pBody.IsDie && !pBody.IsBeforeDie)
                {
                    if (IsNoBeTargetList(targetList, pBody))
                        iFindCnt++;
                }
            }

            // With no candidates Random.Range(0, 0) yields 0, the second pass matches nothing, and
            // null is returned.
            int pick = UnityEngine.Random.Range(0, iFindCnt);
            int itemp = 0;
            for (int a = 0; a < _heroList.Count; a++)
            {
                Body pBody = _heroList[a];
                if (pBody && !pBody.IsDie && !pBody.IsBeforeDie)
                {
                    if (IsNoBeTargetList(targetList, pBody))
                    {
                        if (itemp == pick)
                            return pBody;
                        ++itemp;
                    }
                }
            }
        }
        else
        {
            // Same counting and picking over the current enemies.
            int iFindCnt = 0;
            for (int a = 0; a < _NowBattleEnemyList.Count; a++)
            {
                Body pBody = _NowBattleEnemyList[a];
                if (pBody && !pBody.IsDie && !pBody.IsBeforeDie)
                {
                    if (IsNoBeTargetList(targetList, pBody))
                        iFindCnt++;
                }
            }

            int pick = UnityEngine.Random.Range(0, iFindCnt);
            int itemp = 0;
            for (int a = 0; a < _NowBattleEnemyList.Count; a++)
            {
                Body pBody = _NowBattleEnemyList[a];
                if (pBody && !pBody.IsDie && !pBody.IsBeforeDie)
                {
                    if (IsNoBeTargetList(targetList, pBody))
                    {
                        if (itemp == pick)
                            return pBody;
                        ++itemp;
                    }
                }
            }
        }
        return null;
    }

    // 버프류 아닌..?
    // 아군 ->적 공격 범위형
    public void RangeHerotoMobBody(Body attacker, int targetCnt)
    {
        // Enemy-only version of RangeBuffFindBody: it always draws from _NowBattleEnemyList, with
        // the same repeat-on-size-change loop and the same null appends when candidates run out.
        bool bJumpOut = false;
        do
        {
            // 아군 버프 타겟으로 최대수만 뽑아야한다. 
            int cnt = _NowBattleEnemyList.Count;
            for (int i = 0; i < targetCnt; i++)
            {
                Body pA = RangeHerotoMob(attacker.TargetList);
                attacker.TargetList.Add(pA);
            }
            if (cnt == _NowBattleEnemyList.Count)
                bJumpOut = true;
        } while (!bJumpOut);
    }
    /// <summary>
    /// Same two-pass uniform pick as RangeBuffFind over the current enemies.
    /// </summary>
    public Body RangeHerotoMob(List<Body> targetList)
    {
        int iFindCnt = 0;
        for (int a = 0; a < _NowBattleEnemyList.Count; a++)
        {
            Body pBody = _NowBattleEnemyList[a];
            if (pBody && !pBody.IsDie && !pBody.IsBeforeDie)
            {
                if (IsNoBeTargetList(targetList, pBody))
                    iFindCnt++;
            }
        }

        int pick = UnityEngine.Random.Range(0, iFindCnt);
        int itemp = 0;
        for (int a = 0; a < _NowBattleEnemyList.Count; a++)
        {
            Body pBody = _NowBattleEnemyList[a];
            if (pBody && !pBody.IsDie && !pBody.IsBeforeDie)
            {
                if (IsNoBeTargetList(targetList, pBody))
                {
                    if (itemp == pick)
                        return pBody;
                    ++itemp;
                }
            }
        }
        return null;
    }

    // target리스트에 b가 있는지 체크
    // 없으면 true, 있으면 false
    public bool IsNoBeTargetList(List<Body> targetList, Body b)
    {
        // Compares with Unity's == on Body, which treats a destroyed Body as equal to null.
        // Returns true when b is absent; a null b matches any null entry already added.
        for (int a = 0; a < targetList.Count; a++)
        {
            if (targetList[a] == b)
                return false;
        }
        return true;
    }

    // 아군이나 적의 턴 카운트 => 버프 체크에서 사용
    public int GetTurnCount(bool isHero)
    {
        // Counts bodies that have used their turn, are dead, or compare as null. IsCanCapture
        // compares this against the hero count to tell whether every hero is done.
        List<Body> pList = isHero ? _heroList : _NowBattleEnemyList;
        int result = 0;
        for (int i = 0; i < pList.Count; i++)
        {
            Body pBody = pList[i];
            if (pBody)
            {
                // Null or destroyed entries also count, so a removed body never holds up the turn
                // total.
                if (pBody.MyTurn || pBody.IsDie) result++;
            }
            else
            {
                result++;
            }
        }
        return result;
    }

    // 누군가 스킬 중인지 확인
    public bool IsHeroSkillIng()
    {
        // True while some hero has an order queued but not yet spent its turn, with a skill mode
        // other than None.
        for (int i = 0; i < _heroList.Count; i++)
        {
            Body pBody = _heroList[i];
            if (pBody)
            {
                if (!pBody.MyTurn && pBody.MyOneOrder && pBody.SkillMode != EUtil.SkillModeType.None)
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Matches by GameObject name. A living body whose HP to MaxHP ratio is at or under
    /// CFunc.ChecklowHP becomes _CheckClickMob and returns true; name matches above the threshold
    /// are passed over and the search continues.
    /// </summary>
    public bool CheckHPDownMob(string szName)
    {
        for (int a = 0; a < _NowBattleEnemyList.Count; a++)
        {
            Body data = _NowBattleEnemyList[a];
            if (data && data.gameObject.name.Equals(szName))
            {
                float fhp = data.Stat.HP / data.Stat.MaxHP;
                if (!data.IsDie && fhp <= CFunc.ChecklowHP)
                {
                    _CheckClickMob = data;
                    return true;
                }
            }
        }
        return false;            
    }
    /// <summary>
    /// Capture marks are children of the HUD's CaptureTargets node, named after their enemy; this
    /// tests for one by name.
    /// </summary>
    public bool CheckHpMark(string szName)
    {
        Transform targets = CFunc.GetHUDC().transform.FindChild("CaptureTargets");
        for (int a = 0; a < targets.childCount; a++)
        {
            Transform target = targets.GetChild(a);
            if (target.name.Equals(szName))
                return true;            
        }
        return false;
    }
    /// <summary>
    /// Destroys every child with that name, not only the first.
    /// </summary>
    public void DeleteHpMark(string szName)
    {
        Transform targets = CFunc.GetHUDC().transform.FindChild("CaptureTargets");
        for (int a = 0; a < targets.childCount; a++)
        {
            Transform target = targets.GetChild(a);
            if (target.name.Equals(szName))
                Destroy(target.gameObject);
        }
        
    }
    /// <summary>
    /// Destroy takes effect at frame end, so childCount does not drop inside the loop and every
    /// child is visited once.
    /// </summary>
    public void DeleteAllMobMark()
    {
        Transform targets = CFunc.GetHUDC().transform.FindChild("CaptureTargets");
        if (targets.childCount > 0)
        {
            for (int a = 0; a < targets.childCount; a++)
            {
                Transform target = targets.GetChild(a);
                Destroy(target.gameObject);
            }
        }
    }
    /// <summary>
    /// False while any living hero has an order queued and has not acted. It is also false once
    /// GetTurnCount reaches the hero count, meaning every hero has acted, died or is missing.
    /// </summary>
    public bool IsCanCapture()
    {
        bool b = true;        
        for (int i = 0; i < _heroList.Count; i++)
        {
            Body pBody = _heroList[i];
            if (pBody && !pBody.IsDie && pBody.MyOneOrder && !pBody.MyTurn)
            {
                b = false;
                break;
            }
        }
        // Checked only when the first test passed, through Managers.I.Mob.
        if (b && Managers.I.Mob.GetTurnCount(true) >= Managers.I.Mob.GetHeroCount())
        {
            b = false;
        }

        return b;
    }
    /// <summary>
    /// With show true, the capture button appears only if capture is allowed now, the user has
    /// capture enabled, some non-boss enemy is at low HP and the hunter button is not already
    /// pressed. With show false, capture mode is left and its flags and marks are cleared before
    /// the button is hidden.
    /// </summary>
    public void CheckCapture(bool show)
    {
        if (show)
        {
            bool b = IsCanCapture();
            if (b && SingletonMono<Managers>.I.UserInfo.isCapture && SingletonMono<Managers>.I.Mob.CheckHPDown() && !SingletonMono<Managers>.I.UserInfo.HunterBtnClick)
            {                                    
                CFunc.GetHUDC().VisibleCaptureButton(true);                    
            }
            else
            {
                CFunc.GetHUDC().VisibleCaptureButton(false);                
            }
        }else
        {            
            // Leaving capture mode resets isCameraAni too, so the next capture tap can start a
            // camera animation.
            if (CFunc.isCaptureMode)
            {
                CFunc.isCaptureMode = false;
                CFunc.isCameraAni = false;
                SingletonMono<Managers>.I.UserInfo.HunterBtnClick = false;
                SingletonMono<Managers>.I.Mob.DeleteAllMobMark();
            }
            CFunc.GetHUDC().VisibleCaptureButton(false);
        }
    }
    // 특정 체력 이하 체크
    public bool CheckHPDown()
    {
        for(int a = 0; a < _NowBattleEnemyList.Count; a++)
        {
            Body data = _NowBattleEnemyList[a];
            if (data)
            {
                float fhp = data.Stat.HP / data.Stat.MaxHP;                
                // The parent name test dereferences the parent, so every current enemy here must
                // have one.
                if (!data.IsDie && fhp <= CFunc.ChecklowHP && !data.gameObject.transform.parent.name.Equals("spawn_11")) //보스 제외 
                {
                    return true;
                }
            }
        }
        return false;
    }
    // 특정 체력 이하 발견 시 HpDown 이펙트 보이게.
    public void IsHPDown()
    {
        for (int a = 0; a < _NowBattleEnemyList.Count; a++)
        {
            Body data = _NowBattleEnemyList[a];
            if (data)
            {
                float fhp = data.Stat.HP / data.Stat.MaxHP;
                if (!data.IsDie && fhp <= CFunc.ChecklowHP)
                {
                    // The mark name is the Body's name, which equals its GameObject name.
                    if(!CheckHpMark(data.name))
                    {
                        GameObject pObject = (GameObject)Instantiate(Resources.Load("UI/UICaptureTarget", typeof(GameObject)), Vector3.zero, Quaternion.identity);
                        pObject.GetComponent<UICaptureTarget>().Init(data);
                        pObject.transform.parent = CFunc.GetHUDC().transform.FindChild("CaptureTargets");
                        pObject.transform.localScale = Vector3.one;
                        pObject.name = data.name;
                    }
                    else{
                        CFunc.GetHUDC().transform.FindChild("CaptureTargets").FindChild(data.name).gameObject.SetActive(true);
                    }
                }
            }
        }
    }

    //적 몬스터 중 죽은게 있는지 체크
    public bool IsEnemyListDie()
    {
        // True if some current enemy is still listed while IsDie is set; enemies already removed
        // by OneDeleteNowBattleEnemy are not seen.
        for (int a = 0; a < _NowBattleEnemyList.Count; a++)
        {
            Body data = _NowBattleEnemyList[a];            
            if (data && data.IsDie)
            {
                return true;
            }                            
        }
        return false;
    }

    // 모든 몬스터가 대기중 상태인지 체크
    public bool IsAllStandEnemy()
    {
        // Destroyed entries are skipped, and an empty list returns true.
        for (int a = 0; a < _NowBattleEnemyList.Count; a++)
        {
            Body data = _NowBattleEnemyList[a];
            if (data)
            {
                if (data.AnimCtrl.eMobState != EUtil.EMobState.Stand)
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Counts non-null entries that pass the state test and returns true only when that count
    /// equals the list size, so a single null entry makes the result false.
    /// </summary>
    public bool IsEnemySkillAndAttacking()
    {
        int cnt = 0;
        for (int a = 0; a < _NowBattleEnemyList.Count; a++)
        {
            Body data = _NowBattleEnemyList[a];
            if (data)
            {
                if ((data.AnimCtrl.eMobState != EUtil.EMobState.Action) || (data.AnimCtrl.eMobState != EUtil.EMobState.Skill || data.AnimCtrl.eMobState != EUtil.EMobState.Attack))
                {
                    cnt++;
                }
            }
        }

        if (cnt == _NowBattleEnemyList.Count) return true;
        return false;
    }

    // 전투 시작때 초기화 
    // isHero가 false일 때는 적군으로 초기화됨.
    // 아군 캐릭의 모든 행동 리셋,
    public void ReSettingHeroBattle(bool UIButtonSetting) //True일때만 UI버튼 음영을 바꾼다.
    {
        // Collects living heroes that are free to act; the PVP block below may lock some of them.
        List<Body> AbnormalBody = new List<Body>();
        for (int a = 0; a < _heroList.Count; a++)
        {
            if (!_heroList[a].IsDie)
            {
                // A stunned hero, meaning Lethargy, Fainting or Sleep, has MyTurn and MyOneOrder
                // set as if it had already acted. In real-time PVP, while the match has not ended,
                // its next-turn action is also fired at once.
                bool b = IsSturn(_heroList[a]);
                if (UIButtonSetting)
                {
                    CFunc.GetHUDC().SelectBtnEnable(_heroList[a].eSlotNum, !b);
                }
                _heroList[a].IsDefense = false;
                _heroList[a].SkillMode = EUtil.SkillModeType.None;
                if (b)
                {                    
                    // Defense and skill mode are cleared for every living hero before the stun
                    // split.
                    _heroList[a].MyTurn = true;
                    _heroList[a].MyOneOrder = true;
                    if (Managers.I.Battle.PvpMode == EUtil.PvpMode.Real && !Managers.I.Battle.EndPvp)
                    {
                        _heroList[a].FireNextTurnActionCommand();
                    }
                }else
                {
                    _heroList[a].MyTurn = false;
                    _heroList[a].MyOneOrder = false;
                    AbnormalBody.Add(_heroList[a]);
                }
            }
        }
        // PVP only: total is the number of turns so far plus the current one. If more heroes are
        // free than that, total of them are kept free at random and the rest are locked like
        // stunned heroes. On the first turn total is 1, so with four free heroes only one may act.
        if (Managers.I.Battle.MainBattleType == EUtil.BattleType.Pvp)
        {                            // 이번턴의 벌어진 턴 갯수
            int total = Managers.I.Battle.CountEnemyTurn + Managers.I.Battle.CountMyTurn + 1; //이번턴 갯수를 포함해줌
            if (total < AbnormalBody.Count)
            {
                // Removing a body from AbnormalBody is what keeps it free; the bodies left in the
                // list are the ones locked next.
                for (int a = 0; a < total; a++)
                {
                    int iRandom = UnityEngine.Random.Range(0, AbnormalBody.Count);
                    AbnormalBody.RemoveAt(iRandom);
                }

                // Locked heroes get their select buttons disabled when UIButtonSetting is true,
                // and real-time PVP fires their next-turn action.
                for (int a = 0; a < AbnormalBody.Count; a++)
                {
                    AbnormalBody[a].MyTurn = true;
                    AbnormalBody[a].MyOneOrder = true;
                    if (UIButtonSetting)
                    {
                        CFunc.GetHUDC().SelectBtnEnable(AbnormalBody[a].eSlotNum, false);
                    }

                    if (Managers.I.Battle.PvpMode == EUtil.PvpMode.Real && !Managers.I.Battle.EndPvp)
                    {
                        AbnormalBody[a].FireNextTurnActionCommand();
                    }
                    
                }
                AbnormalBody.Clear();
            }
        }
    }

    // 적군 캐릭의 모든 행동 리셋,
    public void ReSettingEnemyBattle()
    {
        // Simpler than the hero version: MyTurn and MyOneOrder equal the stun test, with no PVP
        // limit and no UI update.
        for (int a = 0; a < _NowBattleEnemyList.Count; a++)
        {
            if (!_NowBattleEnemyList[a].IsDie)
            {
                bool b = IsSturn(_NowBattleEnemyList[a]);
                _NowBattleEnemyList[a].MyTurn = b;
                _NowBattleEnemyList[a].MyOneOrder = b;
                _NowBattleEnemyList[a].IsDefense = false;
                _NowBattleEnemyList[a].SkillMode = EUtil.SkillModeType.None;
            }
        }
    }

    // 각 턴의 마지막 턴 종료 일때 할 작업 처리.
    // 회피여부
    public void ReSettingEndTurn(bool isHero)
    {
        // Clears IsAversion on each living, non-dying body of one side; GetDamageBuffApply reads
        // that flag for the Passive_SoulEagle bonus.
        List<Body> pBody = isHero ? _heroList : _NowBattleEnemyList;
        for (int a = 0; a < pBody.Count; a++)
        {
            if (!pBody[a].IsDie && !pBody[a].IsBeforeDie)
            {
                pBody[a].IsAversion = false;
            }
        }
    }
    // ====================================================================================
    // BUFF ===============================================================================
    // hero인지 enemy인지에 따른 체크를 안하는 이유는. 
    // 적의 Body가 살짝 스쳐가도 체크 할수 있게 하기 위함. hero&enemy 둘다 적용한다.
    // ====================================================================================
    // 기절여부 
    public bool IsSturn(Body b)
    {
        // Any one of Lethargy, Fainting or Sleep counts as stunned; no other buff does.
        if (IsHaveBuff(b, EUtil.BuffEffect.Lethargy) || IsHaveBuff(b, EUtil.BuffEffect.Fainting) || IsHaveBuff(b, EUtil.BuffEffect.Sleep))
        {
            return true;
        }
        return false;
    }

    // =========================================
    // 방어
    public bool SetDefense(Body attacker)
    {
        // Each Set* wrapper in this group returns false outside GameMode.Battle and otherwise
        // returns what the Body's method of the same name returns.
        if (CFunc.eGameMode != EUtil.GameMode.Battle)
        {
            return false;
        }
        return attacker.SetDefense();
    }
    // 일단 공격. 방어모드->공격모드
    public bool SetAttack(Body attacker)
    {
        if (CFunc.eGameMode != EUtil.GameMode.Battle)
        {
            return false;
        }
        return attacker.SetAttack();
    }
    // 돌진. 방어모드->공격모드 같음. 애님만 다름.
    public bool SetDashAttack(Body attacker)
    {
        if (CFunc.eGameMode != EUtil.GameMode.Battle)
        {
            return false;
        }
        return attacker.SetDashAttack();
    }
    // 원거리. 방어모드->공격모드 같음. 애님만 다름.
    public bool SetRangeAttack(Body attacker)
    {
        if (CFunc.eGameMode != EUtil.GameMode.Battle)
        {
            return false;
        }
        return attacker.SetRangeAttack();
    }

    // 스킬공격 버프어택. 방어모드->공격모드 같음. 애님만 다름.
    public bool SetBuffAttack(Body attacker)
    {
        if (CFunc.eGameMode != EUtil.GameMode.Battle)
        {
            return false;
        }
        return attacker.SetBuffAttack();
    }

    // skill
    public bool SetSkill(Body attacker)
    {
        if (CFunc.eGameMode != EUtil.GameMode.Battle)
        {
            return false;
        }
        return attacker.SetSkill();
    }

    // skill
    public bool SetDashSkill(Body attacker)
    {
        if (CFunc.eGameMode != EUtil.GameMode.Battle)
        {
            return false;
        }
        return attacker.SetDashSkill();
    }

    // skill
    public bool SetRangeSkill(Body attacker)
    {
        if (CFunc.eGameMode != EUtil.GameMode.Battle)
        {
            return false;
        }
        return attacker.SetRangeSkill();
    }
    
    // skill버프
    public bool SetBuffSkill(Body attacker)
    {
        if (CFunc.eGameMode != EUtil.GameMode.Battle)
        {
            return false;
        }
        return attacker.SetBuffSkill();
    }

    // ====================================================================================
    // ENEMY ==============================================================================
    // ====================================================================================
    // 지금 스테이지를 클리어(모든 몹이 죽었을 때) 하고 다음 스테이지로 넘어가게 될 때
    // 몬스터를 새로 배치하기 위해서 모든 몬스터를 제거 해 주도록 한다.
    // 적 캐릭터 갯수 
    public int GetEnemyCount()
    {
        // Counts the whole pool, not only the current fight.
        return _allEnemyList.Count;
    }
    //적 캐릭터 모두 삭제
    public void AllDeleteEnemy()
    {
        // Deletes and destroys each pooled enemy, then clears both parallel lists together so they
        // stay aligned.
        for (int a = 0; a < _allEnemyList.Count; a++)
        {
            Body data = _allEnemyList[a];
            if (data)
            {
                data.Delete();
                Destroy(data.gameObject);
            }
        }
        _allEnemyList.Clear();
        _allEnemyFightSettingString.Clear();
    }
    //적 캐릭터 모두 삭제
    public void NowAllDeleteEnemy()
    {
        // Each current enemy gets a return2 effect at its dummy 0 position before it is deleted
        // and destroyed. The list is cleared, but _NowBattleEnemyInfoList keeps its records.
        for (int a = 0; a < _NowBattleEnemyList.Count; a++)
        {
            Body data = _NowBattleEnemyList[a];
            if (data)
            {
                GameObject effect = (GameObject)Instantiate(Resources.Load("Effect/return2"));
                effect.name = "return2";
                effect.transform.position = CFunc.GetBodyDummy(data.GetComponent<Body>(), 0).position;
                data.Delete();
                Destroy(data.gameObject);
            }
        }
        _NowBattleEnemyList.Clear();
    }
    //적 몬스터 한마리 삭제
    public void DeleteEnemy(string nTriggerName)
    {
        // Loops as many times as the pool held at the start, and each OneDeleteEnemy call removes
        // at most one entry with that trigger. Since the matches cannot outnumber the pool, every
        // live match is removed by the end.
        for (int a = _allEnemyList.Count - 1; a >= 0; a--)
        {
            OneDeleteEnemy(nTriggerName);
        }
    }

    //적 몬스터 하나 누가 죽었을때 -=1 
    public void OneDeleteEnemy(string nTriggerName)
    {
        // Removes the first matching entry at the same index in both lists and stops. A destroyed
        // body at a matching index is not removed, and the search continues past it.
        for (int a = 0; a < _allEnemyList.Count; a++)
        {
            if (_allEnemyFightSettingString[a] == nTriggerName)
            {
                Body data = _allEnemyList[a];
                if (data)
                {
                    data.Delete();
                    Destroy(data.gameObject);
                    _allEnemyList.RemoveAt(a);
                    _allEnemyFightSettingString.RemoveAt(a);
                    break;
                }
            }
        }
    }

    // 보스몹 죽음 연출 위해 찾음.
    public GameObject CheckBoss(string nTriggerName)
    {
        // Returns the first boss among pooled enemies of that trigger, or null. Once
        // AddEnemyRigidbody has moved a trigger's enemies out of the pool, this finds none for
        // that trigger.
        for (int a = 0; a < _allEnemyList.Count; a++)
        {
            if (_allEnemyFightSettingString[a] == nTriggerName)
            {
                if (_allEnemyList[a].IsBoss)
                {
                    return _allEnemyList[a].gameObject;
                }
            }
        }
        return null;
    }

    //3)적 몬스터 box에 rigidbody 붙이기
    public void AddEnemyRigidbody(string nTriggerName)
    {        
        // Starts the fight for one trigger: both current lists are replaced, not appended to.
        _NowBattleEnemyList.Clear();
        _NowBattleEnemyInfoList.Clear();
        for (int a = 0; a < _allEnemyList.Count; a++)
        {
            if (_allEnemyFightSettingString[a] == nTriggerName)
            {

                //지금 전투에 나오고 있는 적 monster추가
                _NowBattleEnemyList.Add(_allEnemyList[a]);

                // The record copies the slot, the mob index from the stat data and the spawn
                // index.
                BattleInfo info = new BattleInfo();
                info.eSlotNum = _allEnemyList[a].eSlotNum;
                info.MobIndex = _allEnemyList[a].Stat.MyData.Index;
                info.Spawn_Index = _allEnemyList[a].Spawn_Index;
                _NowBattleEnemyInfoList.Add(info);

                int index =  _NowBattleEnemyList.Count - 1;// 맨마지막 추가한 몬스터를 말한다.

                // Collider radius is the mob Size capped at 3, and the capsule center is raised to
                // the radius. Example: Size 5 gives radius 3 and center y 3; Size 2 gives radius 2
                // and center y 2.
                float radius = 0;
                if (_NowBattleEnemyList[index].Stat.MyData.Size > 3) radius = 3;
                else radius = _NowBattleEnemyList[index].Stat.MyData.Size;

                //cylinder 조정
                _NowBattleEnemyList[index].gameObject.GetComponent<CapsuleCollider>().radius = radius;
                float y = _NowBattleEnemyList[index].gameObject.GetComponent<CapsuleCollider>().radius;
                Vector3 newC = _NowBattleEnemyList[index].gameObject.GetComponent<CapsuleCollider>().center;
                _NowBattleEnemyList[index].gameObject.GetComponent<CapsuleCollider>().center = new Vector3(newC.x, y, newC.z);

                //첨가된 몬스터의 boxcollider에 RigidBody 붙이기
                _allEnemyList[a].gameObject.AddComponent<Rigidbody>();
                if (_allEnemyList[a].rigidbody)
                {
                    _allEnemyList[a].rigidbody.freezeRotation = true;
                }
                
            }
        }


        //잘못된 적 지우기
        for (int a = 0; a < _NowBattleEnemyList.Count; a++)
        {
            // Runs EnemyRemoveAt once per current enemy, each removing the first pool entry with
            // that trigger, so the moved enemies leave the pool and both pool lists stay aligned.
            EnemyRemoveAt(nTriggerName);
        }
    }

    /// <summary>
    /// Removes only list entries; the GameObjects stay alive, referenced from _NowBattleEnemyList.
    /// </summary>
    private void EnemyRemoveAt(string nTriggerName)
    {
        for (int a = 0; a < _allEnemyFightSettingString.Count; a++)
        {
            if (_allEnemyFightSettingString[a] == nTriggerName)
            {
                _allEnemyList.RemoveAt(a);
                _allEnemyFightSettingString.RemoveAt(a);
                break; // 하나만 지우기.
            }
        }
    }

    // 적 생성하고 위에 띄우기
    public void AddEnemyGaugeBar()
    {
        // Daily dungeons show the info panel for the first current enemy only, so the list must
        // not be empty there. Other dungeons get one UIGaugebar per enemy under the HUD's
        // MonsterGauge node, scaled 0.7 and named bar plus the enemy's name.
        if (SingletonMono<Managers>.I.Battle.DungeonType == EUtil.DungeonType.Daily)
        {
            UIMobInfo.Visible(_NowBattleEnemyList[0], 0, false);
        }
        else
        {
            GameObject obj = null;
            for (int a = 0; a < _NowBattleEnemyList.Count; a++)
            {
                obj = (GameObject)Instantiate(Resources.Load("UI/UIGaugebar", typeof(GameObject)));
                obj.GetComponent<UIGaugebar>().Setup(_NowBattleEnemyList[a].gameObject);
                obj.GetComponent<UIGaugebar>().SetVisible(true);

                obj.transform.parent        = CFunc.GetHUDChild("MonsterGauge").gameObject.transform;
                obj.transform.localScale    = new Vector3(0.7f, 0.7f, 1.0f);
                obj.gameObject.name         = "bar" + _NowBattleEnemyList[a].gameObject.name;
            }
        }
    }

    // 적 몬스터 죽었을 때 리스트에서 삭제.
    public void OneDeleteNowBattleEnemy(Body DeleteObj)
    {
        // Removing a body that is not listed changes nothing.
        if (_NowBattleEnemyList.Count > 0)
        {
            _NowBattleEnemyList.Remove(DeleteObj);
        }
        // When the last enemy goes, the hero button order is cleared. After tutorial step 1,
        // ZoneClear runs, and dungeon battles move the mini zone unless NowFightZoneIndx minus one
        // equals the map's zone count.
        if (_NowBattleEnemyList.Count == 0)
        {
            Managers.I.Battle.ButtonOrderHeroIndex.Clear();
            if (!Managers.I.Tutorial.GetTutorialClear(1))
            {          
            }
            else
            {
                // 스테이지가 클리어 되면 UI띄움.
                SingletonMono<Managers>.I.Battle.ZoneClear();
                if (Managers.I.Battle.MainBattleType == EUtil.BattleType.Dungeon && MapData.I.GetMapZoneCount(Managers.I.Map.CurrentMapID) != Managers.I.Map.NowFightZoneIndx - 1)
                {
                    CFunc.GetHUDC().MiniZoneMove(Managers.I.Map.NowFightZoneIndx);
                }
            }
            // The selected slot is reset only when the list has become empty.
            _SelectSlotNum = -1;
        }
    }

    //아군들이 모두 죽었을 때 처리해줌
    public void OneDeleteNowBattleHero()
    {
        // AllDieCheck makes this body run once per wipe until something clears the flag.
        // IsAllRealDie is true when every non-null hero is dead or really dead.
        if (Managers.I.Mob.IsAllRealDie(true) && !Managers.I.Battle.AllDieCheck)
        {
            //죽으면 체크를 해준다.
            
            Managers.I.Battle.AllDieCheck = true;
            // Tournament: a wipe gives the enemy a win, advances the round and removes the current
            // enemies. The match ends when enemy wins exceed the tournament's entry count minus
            // one; with 3 entries that is the third enemy win.
            if (Managers.I.Battle.MainBattleType == EUtil.BattleType.Tournament)
            {
                Managers.I.Battle.CurrnetRound++;
                Managers.I.Battle.TournamentWinEnemy++;
                Managers.I.Mob.NowAllDeleteEnemy();

                CFunc.GetHUDC().WinSetting(false, Managers.I.Battle.TournamentWinEnemy);
                // CurrentTourment.Value is read unchecked, so a tournament must be set on the map.
                if (Managers.I.Battle.TournamentWinEnemy > Managers.I.Map.CurrentTourment.Value.Count - 1)
                {
                    if (CFunc.GetOption().gameOption.BattleEndVib == 1)
                    {
                        Handheld.Vibrate();
                    }

                    CFunc.isCameraAni = true;
                    CFunc.BattleResultUIMode();
                    CFunc.GetHUDC().BattleUIVisible(false);
                    UIResult.SetActive(true, false, 0, 0, 0, false);
                }
                else
                {
                    // Otherwise the round banner shows the total rounds played so far, hero wins
                    // plus enemy wins.
                    int total = Managers.I.Battle.TournamentWinHero + Managers.I.Battle.TournamentWinEnemy;
                    UIRoundFight.SetActive(true, EUtil.RoundType.All, total);
                }
            }
            else if(Managers.I.Battle.MainBattleType == EUtil.BattleType.Pvp || Managers.I.Battle.MainBattleType == EUtil.BattleType.GuildBattle)
            {
                Managers.I.Battle.CurrnetRound++;
                Managers.I.Battle.TournamentWinEnemy++;
               
                Managers.I.Mob.NowAllDeleteEnemy();

                CFunc.GetHUDC().WinSetting(false, Managers.I.Battle.TournamentWinEnemy);
                // PVP and guild battles are best of three: the second enemy win, being greater
                // than 1, ends the match.
                int tournament = 2; // 3판 2승제
                if (Managers.I.Battle.TournamentWinEnemy > tournament - 1)
                {
                    if (CFunc.GetOption().gameOption.BattleEndVib == 1)
                    {
                        Handheld.Vibrate();
                    }
                    CFunc.GetHUDC().BattleUIVisible(false);
                    CFunc.isCameraAni = true;
                    CFunc.BattleResultUIMode();
                    // Guild battles report Lose to the server. PVP ends locally first; friend
                    // matches then show the result screen with the current score and rank as the
                    // before values, while other PVP modes send the end to the server.
                    if(Managers.I.Battle.MainBattleType == EUtil.BattleType.GuildBattle)
                        Managers.I.Web.SendEndAttackGuild(Managers.I.UserInfo.OtherUserInfoData.accountID, Managers.I.Guild.EnemyGuild.Index, EUtil.BattleResult.Lose);
                    else if (Managers.I.Battle.MainBattleType == EUtil.BattleType.Pvp)
                    {
                        Managers.I.Battle.FinishPvp();
                        if (Managers.I.Battle.PvpMode == EUtil.PvpMode.Friend)
                        {
                            UIPvpResult.ResultInfo pvpResult = new UIPvpResult.ResultInfo();
                            pvpResult.isWin = false;
                            pvpResult.beforeDuelScore = Managers.I.UserInfo.DuelScore;
                            pvpResult.beforeRank = Managers.I.UserInfo.DuelRanking;
                            UIPvpResult.SetActive(true, pvpResult);
                        }
                        else
                        {
                            Managers.I.Web.SendEndPvp(Managers.I.UserInfo.OtherUserInfoData.accountID, Managers.I.Battle.PvpMode, false);
                        }
                    }
                }
                else
                {
                    int total = Managers.I.Battle.TournamentWinHero + Managers.I.Battle.TournamentWinEnemy;
                    UIRoundFight.SetActive(true, EUtil.RoundType.All, total);                

                    // Between rounds, guild battles also report the running score.
                    if (Managers.I.Battle.MainBattleType == EUtil.BattleType.GuildBattle)                
                        Managers.I.Web.SendReportGuildRound(Managers.I.Battle.TournamentWinHero, Managers.I.Battle.TournamentWinEnemy);
                }
            }
            else if (Managers.I.Battle.MainBattleType == EUtil.BattleType.BossRaid)
            {
                // Boss raids only vibrate here, when the option allows it.
                if (CFunc.GetOption().gameOption.BattleEndVib == 1)
                {
                    Handheld.Vibrate();
                }
            }
            else
            {
                if (CFunc.GetOption().gameOption.BattleEndVib == 1)
                {
                    Handheld.Vibrate();
                }
                // Quests end at once with the result screen and ClearInit. Other modes pause in
                // grayscale with the player's Lose animation and offer revival of all heroes.
                if (Managers.I.Battle.IsQuest)
                {                    
                    CFunc.isCameraAni = true;

                    CFunc.BattleResultUIMode();
                    Managers.I.Mob.NowAllDeleteEnemy();
                    CFunc.GetHUDC().BattleUIVisible(false);
                    Managers.I.Battle.ClearInit();
                    UIResult.SetActive(true, false, 0, 0, 0, false);
                }
                else
                {
                    // isPause is set last, after the revival button and grayscale are switched on.
                    Managers.I.Mob.MyPlayer.SetAni("Lose");
                    CFunc.GetHUDC().TrueButtonAllHeroRevival(true);
                    CFunc.MCamera().SetGrayScaleEffect(true);
                    CFunc.isPause = true;
                }
            }
        }
    }

    /// <summary>
    /// Re-enables the HUD change button for each living hero. Slot ONE maps to HERO1, TWO to HERO2,
    /// THREE to HERO0 and FOUR to HERO3, so button numbering does not follow slot order.
    /// </summary>
    public void ResetHeros() {
        for (EUtil.MobSlot i = EUtil.MobSlot.ONE; i <= EUtil.MobSlot.FOUR; i++)
        {            
            Body body = Managers.I.Mob.GetHero(i);
            if (body == null)
                continue;
            switch (i)
            {
                case EUtil.MobSlot.ONE:
                    if (!body.IsDie)
                        CFunc.GetHUDC().SettingHeroChangeBtnEnable((int)UIHero.TOUCHTYPE.HERO1);
                    break;
                case EUtil.MobSlot.TWO:
                    if (!body.IsDie)
                        CFunc.GetHUDC().SettingHeroChangeBtnEnable((int)UIHero.TOUCHTYPE.HERO2);
                    break;
                case EUtil.MobSlot.THREE:
                    if (!body.IsDie)
                        CFunc.GetHUDC().SettingHeroChangeBtnEnable((int)UIHero.TOUCHTYPE.HERO0);
                    break;
                case EUtil.MobSlot.FOUR:
                    if (!body.IsDie)
                        CFunc.GetHUDC().SettingHeroChangeBtnEnable((int)UIHero.TOUCHTYPE.HERO3);
                    break;
            }
        }
    }
    //아군 몹 리바이벌
    public void AllHeroRevival()
    {
        // Clears the list, then respawns all four positions of the battle deck and team as
        // revivals in slots i + 1.
        _heroList.Clear();
        int deck = CFunc.GetOption().BattleDeck;
        int team = CFunc.GetOption().BattleTeam;

        var leaderHero = Managers.I.UserInfo.GetLeaderHero(deck, team);
        List<int> effectIndexList = PartyData.I.GetPassiveListInParty(deck, team, true);

        // Positions with no hero are skipped, so their slots stay empty after revival.
        for (int i = 0; i < 4; ++i)
        {
            var hero = Managers.I.UserInfo.GetHero(deck, team, i);

            if (hero != null)
            {
                GameObject pObject = Managers.I.Mob.CreateHero(deck, team, hero, (EUtil.MobSlot)(i + 1), leaderHero.LeaderSkillIndex, effectIndexList, true);
            }
        }

        Managers.I.Battle.Revival();
        Managers.I.Battle.IsHeroTurnCheck = true;
        // Runs after the respawn so the new bodies get their turn flags and button states.
        ReSettingHeroBattle(true);
        // Revived heroes start with skill points filled to their top skill's cost.
        AllFillSkillPoint();
        CFunc.GetHUDC().SetBattleVisible(true);
        CFunc.GetHUDC().SettingHeroChangeBtnEnable((int)UIHero.TOUCHTYPE.HERO0);
        CFunc.GetHUDC().SettingHeroChangeBtnEnable((int)UIHero.TOUCHTYPE.HERO1);
        CFunc.GetHUDC().SettingHeroChangeBtnEnable((int)UIHero.TOUCHTYPE.HERO2);
        CFunc.GetHUDC().SettingHeroChangeBtnEnable((int)UIHero.TOUCHTYPE.HERO3);
        CFunc.eGameMode = EUtil.GameMode.Battle;
    }
    //현재 살아있는 몬스터가 모두다 죽어가고 있는지 여부
    //살아있는 몬스터가 한마리라도 죽어가고 있지 않다면 false
    public bool IsAllBeforeDie(bool isHero)
    {
        // Vacuously true for an empty list or one holding only null entries.
        List<Body> pList = isHero ? _heroList : _NowBattleEnemyList;
        for (int a = 0; a < pList.Count; a++)
        {
            Body pBody = pList[a];
            if (pBody != null)
            {
                if (!pBody.IsBeforeDie) return false;
            }
        }
        return true;
    }

    //현재 살아있는 몬스터가 모두다 죽어있는지 여부
    //살아있는 몬스터가 한마리라도 죽어있지 않다면 false
    public bool IsAllDie(bool isHero)
    {
        // Also vacuously true for an empty list; null entries are skipped.
        List<Body> pList = isHero ? _heroList : _NowBattleEnemyList;       
        for (int a = 0; a < pList.Count; a++)
        {
            Body pBody = pList[a];
            if (pBody != null)
            {
                if (!pBody.IsDie) return false;
            }
        }
        return true;
    }
    //현재 살아있는 몬스터가 모두다 죽어있는지 여부
    //살아있는 몬스터가 한마리라도 죽어있지 않다면 false
    public bool IsAllRealDie(bool isHero)
    {
        // A body counts as gone if either IsDie or IsRealDie is set; null entries are skipped.
        List<Body> pList = isHero ? _heroList : _NowBattleEnemyList;        
        for (int a = 0; a < pList.Count; a++)
        {
            Body pBody = pList[a];
            if (pBody != null)
            {
                if (!pBody.IsDie)
                {
                    if (!pBody.IsRealDie)
                        return false;
                }
            }
        }
        return true;
    }

    //아군 몬스터 스킬포인트 MAX로
    public void AllFillSkillPoint()
    {
        // Sets SkillPoint to the cost of the top skill: SkillData0's cost for one skill and
        // SkillData1's for two. Other skill counts are left unchanged. AddHeroSkillPoint caps at
        // these same values.
        for (int a = 0; a < _heroList.Count; a++)
        {
            Body data = _heroList[a];
            if (data != null)
            {
                if (data.Stat.MyData.SkillTotalCnt == 1)
                {
                    data.Stat.SkillPoint = data.Stat.SkillData0.MPConsume;
                }else if (data.Stat.MyData.SkillTotalCnt == 2)
                {
                    data.Stat.SkillPoint = data.Stat.SkillData1.MPConsume;
                }
            }
        }
    }

    //아군, 또는 적군 캐릭터의 버프 턴 수 증가시켜 주기
    public void IncreBuffTurn(bool isHero)
    {
        // Ticks TurnC on every non-Action buff of each living body, then removes expired ones.
        // Action-type buffs are not ticked here, and CheckRemoveBuff never removes them by turn
        // count.
        List<Body> body = isHero ? _heroList : _NowBattleEnemyList;
        if (body.Count > 0)
        {
            //아군 캐릭터
            for (int a = 0; a < body.Count; a++)
            {
                Body data = body[a];
                if (data && !data.IsDie)
                {
                    //버프 턴 수 증가
                    for (int b = data.Stat.BuffStates.Count - 1; b >= 0; b--)
                    {
                        State.BuffState bState = data.Stat.BuffStates[b];
                        // This test matches the one in CheckRemoveBuff, so only buffs that can
                        // expire by count are aged here.
                        if (bState.buffData.TurnCheck != EUtil.BuffTurnCheck.Action)
                        {
                            bState.TurnC++;
                        }
                    }

                    //해당 턴 수 제거
                    CheckRemoveBuff(data, false);
                }

            }
        }
        // Buff cards on the HUD are refreshed even when the list was empty.
        CFunc.GetHUDC().CardBuffUpdate();
    }

    // 버프 적용. 행동 + 리스토어 여부
    public bool BuffApply(bool isHero)
    {
        // Runs BuffTurnApply on each body of one side and refreshes the buff cards.
        List<Body> body = isHero ? _heroList : _NowBattleEnemyList;
        if (body.Count > 0)
        {
            bool restore = false;
            for (int a = 0; a < body.Count; a++)
            {
                Body data = body[a];
                // restore is overwritten for each body, so the return value is the last body's
                // result.
                restore = BuffTurnApply(data, false);
            }
            CFunc.GetHUDC().CardBuffUpdate();

            return restore;
        }
        else
            return false;
    }

    // 조회시에도 쓸 수 있게
    // true가 리스토어 됐냐 안됐냐
    public bool BuffTurnApply(Body body, bool isDummyTest = false)
    {
        // Sums per-turn healing into restoreHP and damage over time into damage across all buffs,
        // ticking each non-Action buff as it goes. It then applies each sum once and removes
        // expired buffs. Returns true when any heal or damage was applied.
        bool restore = false;
        if (body && !body.IsDie)
        {
            float damage = 0;
            float restoreHP = 0;
            if (body.Stat.BuffStates.Count > 0)
            {
                // The property reflects Get*Property buffs, so an element-changing buff affects
                // Heal targeting and the element MP gains.
                EUtil.MobProperty MobProperty = GetMobBuffProperty(body);
                for (int b = body.Stat.BuffStates.Count - 1; b >= 0; b--)
                {
                    State.BuffState bState = body.Stat.BuffStates[b];
                    if (bState != null)
                    {
                        switch (bState.buffData.BuffEffect)
                        {
                            case EUtil.BuffEffect.Heal:
                                // 상대 성향에 따라.
                                bool All = false;
                                // Heal applies only to bodies matching the first target entry:
                                // each of property, main type and sub type is either None or equal
                                // to the body's. Every attribute then adds, flat for Absolute or
                                // as a percent of MaxHP for PercentInc; MaxHP 800 with 5 adds 40.
                                BuffData.BuffTargetInfo TargetInfo = bState.buffData.BuffTargetInfo[0];
                                if (TargetInfo.Property == EUtil.MobProperty.None || MobProperty == TargetInfo.Property)
                                {
                                    if (TargetInfo.MainType == EUtil.MobMainType.None || body.Stat.MyData.eMainType == TargetInfo.MainType)
                                    {
                                        if (TargetInfo.SubType == EUtil.MobSubType.None || body.Stat.MyData.eSubType == TargetInfo.SubType)
                                        {
                                            All = true;
                                        }
                                    }
                                }

                                if (All)
                                {
                                    // All attribute entries add to the same heal sum, so one Heal
                                    // buff may combine a flat and a percent part.
                                    for (int d = 0; d < bState.buffData.BuffAttType.Length; d++)
                                    {
                                        BuffData.BuffAttributeInfo BuffAttType = bState.buffData.BuffAttType[d];
                                        if (BuffAttType.AddType == EUtil.BuffAddType.Absolute)
                                        {
                                            restoreHP += BuffAttType.AddValue;
                                        }
                                        else if (BuffAttType.AddType == EUtil.BuffAddType.PercentInc)
                                        {
                                            restoreHP += ((body.Stat.MaxHP * BuffAttType.AddValue) / 100f);
                                        }
                                    }
                                }

                                break;
                            case EUtil.BuffEffect.Burn:
                            case EUtil.BuffEffect.Chilled:
                            case EUtil.BuffEffect.Poisoned:
                            case EUtil.BuffEffect.StaticCharge:
                            case EUtil.BuffEffect.Bleeding:
                                // Damage over time uses only the first attribute. The sum is
                                // applied later only if negative, so these values must be negative
                                // to hurt; -3 percent of MaxHP 800 adds -24.
                                BuffData.BuffAttributeInfo BuffAttType4 = bState.buffData.BuffAttType[0];
                                if (BuffAttType4.AddType == EUtil.BuffAddType.Absolute)
                                {
                                    damage += BuffAttType4.AddValue;
                                }
                                else if (BuffAttType4.AddType == EUtil.BuffAddType.PercentInc)
                                {
                                    damage += ((body.Stat.MaxHP * BuffAttType4.AddValue) / 100f);
                                }
                                break;            
                            case EUtil.BuffEffect.Concentrate:
                                // Concentrate adds its first attribute to skill points at once,
                                // clamped by AddHeroSkillPoint.
                                AddHeroSkillPoint(body, bState.buffData.BuffAttType[0].AddValue);
                                break;
                            // TurnMPHPGain works only for the Darkness sub type: entry 0 heals,
                            // and entry 1 adds skill points when it is Absolute.
                            case EUtil.BuffEffect.TurnMPHPGain:
                                if (body.Stat.MyData.eSubType == EUtil.MobSubType.Darkness)
                                {
                                    BuffData.BuffAttributeInfo hp = bState.buffData.BuffAttType[0];
                                    if (hp.AddType == EUtil.BuffAddType.Absolute)
                                        restoreHP += hp.AddValue;
                                    else if (hp.AddType == EUtil.BuffAddType.PercentInc)
                                        restoreHP += ((body.Stat.MaxHP * hp.AddValue) / 100f);

                                    float fMPGain = 0;
                                    BuffData.BuffAttributeInfo mp = bState.buffData.BuffAttType[1];
                                    if (mp.AddType == EUtil.BuffAddType.Absolute)
                                        fMPGain += mp.AddValue;
                                    AddHeroSkillPoint(body, fMPGain);
                                }                                
                                break;
                            case EUtil.BuffEffect.Fire_MPGain:
                            case EUtil.BuffEffect.Wind_MPGain:
                            case EUtil.BuffEffect.Earth_MPGain:
                            case EUtil.BuffEffect.Water_MPGain:
                            case EUtil.BuffEffect.Darkness_TurnMPGain:
                                // Element MP gains pay out when the current property matches,
                                // while Darkness_TurnMPGain checks the sub type. All Absolute
                                // entries sum into one AddHeroSkillPoint call.
                                bool GetMP = false;
                                if (bState.buffData.BuffEffect == EUtil.BuffEffect.Fire_MPGain)
                                {
                                    GetMP = MobProperty == EUtil.MobProperty.Fire;
                                }
                                else if (bState.buffData.BuffEffect == EUtil.BuffEffect.Wind_MPGain)
                                {
                                    GetMP = MobProperty == EUtil.MobProperty.Wind;
                                }
                                else if (bState.buffData.BuffEffect == EUtil.BuffEffect.Earth_MPGain)
                                {
                                    GetMP = MobProperty == EUtil.MobProperty.Earth;
                                }
                                else if (bState.buffData.BuffEffect == EUtil.BuffEffect.Water_MPGain)
                                {
                                    GetMP = MobProperty == EUtil.MobProperty.Water;
                                }
                                else if (bState.buffData.BuffEffect == EUtil.BuffEffect.Darkness_TurnMPGain)
                                {
                                    GetMP = (body.Stat.MyData.eSubType == EUtil.MobSubType.Darkness);
                                }

                                if (GetMP)
                                {
                                    float fMPGain = 0;
                                    for (int d = 0; d < bState.buffData.BuffAttType.Length; d++)
                                    {
                                        BuffData.BuffAttributeInfo BuffAttType = bState.buffData.BuffAttType[d];
                                        if (BuffAttType.AddType == EUtil.BuffAddType.Absolute)
                                        {
                                            fMPGain += BuffAttType.AddValue;
                                        }
                                    }
                                    AddHeroSkillPoint(body, fMPGain);
                                }
                                break;
                        }

                        // Ticked inside the loop, so CheckRemoveBuff at the end already sees the
                        // new counts.
                        if (bState.buffData.TurnCheck != EUtil.BuffTurnCheck.Action)
                        {
                            bState.TurnC++;
                        }
                    }
                }

                // 면역 체크
                if (IsHaveBuff(body, EUtil.BuffEffect.Tolerance_Heal))
                {
                    // Tolerance_Heal zeroes healing only; damage over time still applies.
                    restoreHP = 0;
                }

                // A positive damage sum falls through here and is not applied.
                if (damage < 0 || restoreHP > 0)
                {
                    if (restoreHP > 0)
                    {
                        body.Cal.SetPlusHP(restoreHP);
                        if (!isDummyTest)
                        {
                            body.AddDamageText(EUtil.DamageType.Recovery, restoreHP);
                        }
                    }

                    if (damage < 0)
                    {
                        // HP loss goes to BuffMinusHP as a positive amount, while the floating
                        // text shows the negative value. With isDummyTest, HP still changes and
                        // only the text is skipped.
                        body.Cal.BuffMinusHP(null, Mathf.Abs(damage));
                        if (!isDummyTest)
                        {
                            body.AddDamageText(EUtil.DamageType.Common, damage);
                        }
                    }
                    restore = true;
                }
                else
                {
                    restore = false;                    
                }
            }

            CheckRemoveBuff(body, isDummyTest);
        }
        return restore;
    }

    //아군, 또는 적군 몬스터 버프 적용
    //이건 대상에게 함수 실행..
    public void ActionBuffApply(Body body, State.BuffState bS, bool isDummyTest = false)
    {
        // Applies the single buff bS at the moment it is used, unlike BuffTurnApply, which walks
        // every buff. bS.TurnC is ticked whatever its TurnCheck, then the heal and damage sums are
        // floored and applied and expired buffs are removed.
        float restoreHP = 0f;
        float damage = 0f;

        // Read before the switch, so a property buff being applied now does not change this call's
        // Heal or MP checks.
        EUtil.MobProperty MobProperty = GetMobBuffProperty(body);
        if (bS != null)
        {
            switch (bS.buffData.BuffEffect)
            {
                case EUtil.BuffEffect.Heal:
                    // 상대 성향에 따라.
                    bool All = false;
                    BuffData.BuffTargetInfo TargetInfo = bS.buffData.BuffTargetInfo[0];
                    if (TargetInfo.Property == EUtil.MobProperty.None || MobProperty == TargetInfo.Property)
                    {
                        if (TargetInfo.MainType == EUtil.MobMainType.None || body.Stat.MyData.eMainType == TargetInfo.MainType)
                        {
                            if (TargetInfo.SubType == EUtil.MobSubType.None || body.Stat.MyData.eSubType == TargetInfo.SubType)
                            {
                                All = true;
                            }
                        }
                    }

                    if (All)
                    {
                        for (int a = 0; a < bS.buffData.BuffAttType.Length; a++)
                        {
                            BuffData.BuffAttributeInfo BuffAttType = bS.buffData.BuffAttType[a];
                            if (BuffAttType.AddType == EUtil.BuffAddType.Absolute)
                            {
                                restoreHP += BuffAttType.AddValue;
                            }
                            else if (BuffAttType.AddType == EUtil.BuffAddType.PercentInc)
                            {
                                restoreHP += ((body.Stat.MaxHP * BuffAttType.AddValue) / 100f);
                            }
                        }
                    }
                    break;
                //<! 데스페어 감소
                case EUtil.BuffEffect.Despair:
                    {
                        // Despair pushes every non-Action debuff on the body closer to expiry by
                        // its first attribute: a value of 2 adds two turns to each count.
                        BuffData.BuffAttributeInfo att = bS.buffData.BuffAttType[0];

                        for (int i = body.Stat.BuffStates.Count - 1; i >= 0; i--)
                        {
                            State.BuffState buff = body.Stat.BuffStates[i];
                            if (buff != null)
                            {
                                if (buff.buffData.TurnCheck != EUtil.BuffTurnCheck.Action)
                                {
                                    if (buff.buffData.BuffEffectKind == EUtil.BuffEffectKind.Debuff)
                                    {
                                        buff.TurnC += (int)att.AddValue;
                                    }
                                }
                            }
                        }                        
                    }
                    break;
                case EUtil.BuffEffect.Concentrate:
                    AddHeroSkillPoint(body, bS.buffData.BuffAttType[0].AddValue);
                    break;
                // MPHalf subtracts exactly 1 skill point, and AddHeroSkillPoint clamps the result
                // at 0.
                case EUtil.BuffEffect.MPHalf:
                    AddHeroSkillPoint(body, -1 * 1.0f);
                    break;
                case EUtil.BuffEffect.MPBurn:
                    // MPBurn subtracts the current total, leaving 0.
                    AddHeroSkillPoint(body, -1 * body.Stat.SkillPoint);
                    break;

                case EUtil.BuffEffect.Fire_MPGain:
                case EUtil.BuffEffect.Wind_MPGain:
                case EUtil.BuffEffect.Earth_MPGain:
                case EUtil.BuffEffect.Water_MPGain:
                case EUtil.BuffEffect.Darkness_TurnMPGain:
                    bool GetMP = false;
                    if (bS.buffData.BuffEffect == EUtil.BuffEffect.Fire_MPGain)
                    {
                        GetMP = MobProperty == EUtil.MobProperty.Fire;
                    }
                    else if (bS.buffData.BuffEffect == EUtil.BuffEffect.Wind_MPGain)
                    {
                        GetMP = MobProperty == EUtil.MobProperty.Wind;
                    }
                    else if (bS.buffData.BuffEffect == EUtil.BuffEffect.Earth_MPGain)
                    {
                        GetMP = MobProperty == EUtil.MobProperty.Earth;
                    }
                    else if (bS.buffData.BuffEffect == EUtil.BuffEffect.Water_MPGain)
                    {
                        GetMP = MobProperty == EUtil.MobProperty.Water;
                    }
                    else if (bS.buffData.BuffEffect == EUtil.BuffEffect.Darkness_TurnMPGain)
                    {
                        GetMP = (body.Stat.MyData.eSubType == EUtil.MobSubType.Darkness);
                    }

                    if (GetMP)
                    {
                        float fMPGain = 0;
                        for (int d = 0; d < bS.buffData.BuffAttType.Length; d++)
                        {
                            BuffData.BuffAttributeInfo BuffAttType = bS.buffData.BuffAttType[d];
                            if (BuffAttType.AddType == EUtil.BuffAddType.Absolute)
                            {
                                fMPGain += BuffAttType.AddValue;
                            }
                        }
                        AddHeroSkillPoint(body, fMPGain);
                    }
                    break;

                // Setting TurnC to TurnCnt makes CheckRemoveBuff at the end drop the buff in this
                // same call. Refine ends non-Action debuffs other than Immune_Buff.
                case EUtil.BuffEffect.Refine://정화
                    for (int a = body.Stat.BuffStates.Count - 1; a >= 0; a--)
                    {
                        State.BuffState buff = body.Stat.BuffStates[a];
                        if (buff != null)
                        {
                            if (buff.buffData.TurnCheck != EUtil.BuffTurnCheck.Action)
                            {
                                if ((buff.buffData.BuffEffectKind == EUtil.BuffEffectKind.Debuff) && (buff.buffData.BuffEffect != EUtil.BuffEffect.Immune_Buff))
                                {
                                    buff.TurnC = buff.buffData.TurnCnt;
                                }
                            }
                        }
                   }
                    break;
                // Purify ends every non-Action buff, positive or debuff alike.
                case EUtil.BuffEffect.Purify://순화
                    for (int a = body.Stat.BuffStates.Count - 1; a >= 0; a--)
                    {
                        State.BuffState buff = body.Stat.BuffStates[a];
                        if (buff != null)
                        {
                            if (buff.buffData.TurnCheck != EUtil.BuffTurnCheck.Action)
                            {
                                buff.TurnC = buff.buffData.TurnCnt;
                            }
                        }
                    }
                    break;
                // Wild ends non-Action positive buffs other than Immune_Debuff.
                case EUtil.BuffEffect.Wild://광폭화
                    for (int a = body.Stat.BuffStates.Count - 1; a >= 0; a--)
                    {
                        State.BuffState buff = body.Stat.BuffStates[a];
                        if (buff != null)
                        {
                            if (buff.buffData.TurnCheck != EUtil.BuffTurnCheck.Action)
                            {
                                if ((buff.buffData.BuffEffectKind == EUtil.BuffEffectKind.Positive) && (buff.buffData.BuffEffect != EUtil.BuffEffect.Immune_Debuff))
                                {
                                    buff.TurnC = buff.buffData.TurnCnt;
                                }
                            }
                        }
                    }
                    break;

                // Burn and Chilled cancel each other: applying one sets any of the other to its
                // end count. TurnCheck is not tested here, but CheckRemoveBuff still keeps
                // Action-type entries.
                case EUtil.BuffEffect.Burn://각성하여 상태이상 제거
                    {
                        for (int a = body.Stat.BuffStates.Count - 1; a >= 0; a--)
                        {
                            State.BuffState buff = body.Stat.BuffStates[a];
                            if (buff != null)
                            {
                                if (buff.buffData.BuffEffect == EUtil.BuffEffect.Chilled)
                                {
                                    buff.TurnC = buff.buffData.TurnCnt;
                                }
                            }
                        }
                    }
                    break;
                case EUtil.BuffEffect.Chilled:
                    {
                        for (int a = body.Stat.BuffStates.Count - 1; a >= 0; a--)
                        {
                            State.BuffState buff = body.Stat.BuffStates[a];
                            if (buff != null)
                            {
                                if (buff.buffData.BuffEffect == EUtil.BuffEffect.Burn)
                                {
                                    buff.TurnC = buff.buffData.TurnCnt;
                                }
                            }
                        }
                    }
                    break;

                // Each tolerance sets existing buffs of its kind to their end count;
                // IsImmunityBuffCheck refuses new ones while the tolerance is held.
                case EUtil.BuffEffect.Tolerance_Burn://불면역
                    {
                        for (int a = body.Stat.BuffStates.Count - 1; a >= 0; a--)
                        {
                            State.BuffState buff = body.Stat.BuffStates[a];
                            if (buff != null)
                            {
                                if (buff.buffData.BuffEffect == EUtil.BuffEffect.Burn)
                                {
                                    buff.TurnC = buff.buffData.TurnCnt;
                                }
                            }
                        }
                    }
                    break;
                case EUtil.BuffEffect.Tolerance_Chilled://한기면역
                    {
                        for (int a = body.Stat.BuffStates.Count - 1; a >= 0; a--)
                        {
                            State.BuffState buff = body.Stat.BuffStates[a];
                            if (buff != null)
                            {
                                if (buff.buffData.BuffEffect == EUtil.BuffEffect.Chilled)
                                {
                                    buff.TurnC = buff.buffData.TurnCnt;
                                }
                            }
                        }
                    }
                    break;
                case EUtil.BuffEffect.Tolerance_Poisoned://중독면역
                    {
                        for (int a = body.Stat.BuffStates.Count - 1; a >= 0; a--)
                        {
                            State.BuffState buff = body.Stat.BuffStates[a];
                            if (buff != null)
                            {
                                if (buff.buffData.BuffEffect == EUtil.BuffEffect.Poisoned)
                                {
                                    buff.TurnC = buff.buffData.TurnCnt;
                                }
                            }
                        }
                    }
                    break;
                case EUtil.BuffEffect.Tolerance_StaticCharge://감전면역
                    {
                        for (int a = body.Stat.BuffStates.Count - 1; a >= 0; a--)
                        {
                            State.BuffState buff = body.Stat.BuffStates[a];
                            if (buff != null)
                            {
                                if (buff.buffData.BuffEffect == EUtil.BuffEffect.StaticCharge)
                                {
                                    buff.TurnC = buff.buffData.TurnCnt;
                                }
                            }
                        }
                    }
                    break;
                case EUtil.BuffEffect.Tolerance_Bleeding://출혈면역
                    {
                        for (int a = body.Stat.BuffStates.Count - 1; a >= 0; a--)
                        {
                            State.BuffState buff = body.Stat.BuffStates[a];
                            if (buff != null)
                            {
                                if (buff.buffData.BuffEffect == EUtil.BuffEffect.Bleeding)
                                {
                                    buff.TurnC = buff.buffData.TurnCnt;
                                }
                            }
                        }
                    }
                    break;
                case EUtil.BuffEffect.Tolerance_HitImpact://히트임팩트면역
                    {
                        for (int a = body.Stat.BuffStates.Count - 1; a >= 0; a--)
                        {
                            State.BuffState buff = body.Stat.BuffStates[a];
                            if (buff != null)
                            {
                                if (buff.buffData.BuffEffect == EUtil.BuffEffect.HitImpact)
                                {
                                    buff.TurnC = buff.buffData.TurnCnt;
                                }
                            }
                        }
                    }
                    break;

                // Applying any property buff sets every property-change buff on the body to its
                // end count, bS included if it is already in the list.
                case EUtil.BuffEffect.GetFireProperty:
                case EUtil.BuffEffect.GetWindProperty:
                case EUtil.BuffEffect.GetEarthProperty:
                case EUtil.BuffEffect.GetWaterProperty:
                case EUtil.BuffEffect.GetNoneProperty:
                    {
                        for (int a = body.Stat.BuffStates.Count - 1; a >= 0; a--)
                        {
                            State.BuffState buff = body.Stat.BuffStates[a];
                            if (buff != null)
                            {
                                if (buff.buffData.BuffEffect == EUtil.BuffEffect.GetFireProperty || buff.buffData.BuffEffect == EUtil.BuffEffect.GetWindProperty || buff.buffData.BuffEffect == EUtil.BuffEffect.GetEarthProperty
                                    || buff.buffData.BuffEffect == EUtil.BuffEffect.GetWaterProperty || buff.buffData.BuffEffect == EUtil.BuffEffect.GetNoneProperty)
                                {
                                    buff.TurnC = buff.buffData.TurnCnt;
                                }
                            }
                        }
                    }
                    break;

                default:   
                    // Effects without a case only log their name; bS is still ticked below.
                    UnityEngine.Debug.Log("To do ActionBuffApply Buff : " + bS.buffData.BuffEffect.ToString());
                    break;
            }

            // Ticked after the effect and regardless of TurnCheck.
            bS.TurnC++;
        }

        // 면역 체크
        if (IsHaveBuff(body, EUtil.BuffEffect.Tolerance_Heal))
        {
            restoreHP = 0;
        }

        if (damage < 0 || restoreHP > 0)
        {
            if (restoreHP > 0)
            {
                // Unlike BuffTurnApply, the amounts are floored: a heal of 40.7 becomes 40 and
                // damage of -24.3 becomes -25.
                restoreHP = Mathf.Floor(restoreHP);
                body.Cal.SetPlusHP(restoreHP);
                if (!isDummyTest)
                {
                    body.AddDamageText(EUtil.DamageType.Recovery, restoreHP);
                }
            }

            if (damage < 0)
            {
                damage = Mathf.Floor(damage);
                body.Cal.BuffMinusHP(null, Mathf.Abs(damage));
                if (!isDummyTest)
                {
                    body.AddDamageText(EUtil.DamageType.Common, damage);
                }
            }
        }

        CheckRemoveBuff(body, isDummyTest);
    }

    // 마지막 공격을 넣어준다.
    public float BuffDamageUpDownApply(Body body)
    {
        // Starts at 100 and adds the first attribute of each DeathBlow buff: two such buffs with
        // 20 and 30 give 150. With none, 100 is returned.
        float damage = 100f;
        if(body && body.Stat.BuffStates.Count > 0)
        {
            for (int i = body.Stat.BuffStates.Count - 1; i >= 0; i--)
            {
                State.BuffState buff = body.Stat.BuffStates[i];
                if (buff != null)
                {
                    // 체력비례 데미지 증감
                    if (buff.buffData.BuffEffect == EUtil.BuffEffect.DeathBlow)
                    {
                        damage += buff.buffData.BuffAttType[0].AddValue;
                    }
                }
            }
        }

        return damage;
    }

    // 조회시에도 쓸 수 있게
    // 크리 체크, 회피 체크는 끝났을때만 들어왔다.
    public float BuffFinalDamage(float damage, Body defender, Body attacker)
    {
        // Adds buff effects to the incoming damage, defender buffs first and attacker buffs
        // second. Percent entries always scale the original damage, not the running total, so two
        // +10 percent entries on 200 give 240, not 242.
        float finalDamage = damage;
        // buffCount and debuffCount tally the defender's positive and debuff entries as the loop
        // runs; buffCount then feeds Passive_Nor in the attacker pass.
        int buffCount = 0;
        int debuffCount = 0;
        if (defender && defender.Stat.BuffStates.Count > 0)
        {
            EUtil.MobProperty MobProperty = GetMobBuffProperty(defender);
            for (int i = defender.Stat.BuffStates.Count - 1; i >= 0; i--)
            {
                State.BuffState buff = defender.Stat.BuffStates[i];
                if (buff.buffData.BuffEffectKind == EUtil.BuffEffectKind.Positive)
                {
                    buffCount++;
                }else if(buff.buffData.BuffEffectKind == EUtil.BuffEffectKind.Debuff)
                {
                    debuffCount++;
                }

                if (buff != null)
                {
                    bool isAdd = false;
                    if (buff.buffData.BuffEffect == EUtil.BuffEffect.FinalDamageDown)
                    {
                        isAdd = true;
                    }
                    else if (buff.buffData.BuffEffect == EUtil.BuffEffect.Fire_ReduceDmg)
                    {
                        isAdd = MobProperty == EUtil.MobProperty.Fire;
                    }
                    else if (buff.buffData.BuffEffect == EUtil.BuffEffect.Wind_ReduceDmg)
                    {
                        isAdd = MobProperty == EUtil.MobProperty.Wind;
                    }
                    else if (buff.buffData.BuffEffect == EUtil.BuffEffect.Earth_ReduceDmg)
                    {
                        isAdd = MobProperty == EUtil.MobProperty.Earth;
                    }
                    else if (buff.buffData.BuffEffect == EUtil.BuffEffect.Water_ReduceDmg)
                    {
                        isAdd = MobProperty == EUtil.MobProperty.Water;
                    }
                    else if (buff.buffData.BuffEffect == EUtil.BuffEffect.Passive_Molebi || buff.buffData.BuffEffect == EUtil.BuffEffect.Passive_Cattleya || buff.buffData.BuffEffect == EUtil.BuffEffect.Passive_GhostCap)
                    {
                        // Chooses the attacker's skill data by SkillMode: Skill00 and Skill01
                        // switch to the skill entries, and any other mode keeps the normal attack
                        // data.
                        SkillData.SkillInfo attackSkill = attacker.Stat.AttackData;
                        if (attacker.SkillMode == EUtil.SkillModeType.None)
                        {
                            attackSkill = attacker.Stat.AttackData;
                        }
                        else if (attacker.SkillMode == EUtil.SkillModeType.Skill00)
                        {
                            attackSkill = attacker.Stat.SkillData0;
                        }
                        else if (attacker.SkillMode == EUtil.SkillModeType.Skill01)
                        {
                            attackSkill = attacker.Stat.SkillData1;
                        }

                        // Passive_Molebi applies against Throw attacks, Passive_Cattleya against
                        // Element and Passive_GhostCap against Near; either sub type slot may
                        // match.
                        if (buff.buffData.BuffEffect == EUtil.BuffEffect.Passive_Molebi)
                        {
                            if (attackSkill.attackSubType1 == EUtil.AttackSubType.Throw || attackSkill.attackSubType2 == EUtil.AttackSubType.Throw)
                            {
                                isAdd = true;
                            }
                        }
                        else if (buff.buffData.BuffEffect == EUtil.BuffEffect.Passive_Cattleya)
                        {
                            if (attackSkill.attackSubType1 == EUtil.AttackSubType.Element || attackSkill.attackSubType2 == EUtil.AttackSubType.Element)
                            {
                                isAdd = true;
                            }
                        }
                        else if (buff.buffData.BuffEffect == EUtil.BuffEffect.Passive_GhostCap)
                        {
                            if (attackSkill.attackSubType1 == EUtil.AttackSubType.Near || attackSkill.attackSubType2 == EUtil.AttackSubType.Near)
                            {
                                isAdd = true;
                            }
                        }
                    }
                    else if (buff.buffData.BuffEffect == EUtil.BuffEffect.Passive_TwoSwordsGiant)
                    {
                        // When the attacker carries the paired status (HitImpact, Bleeding,
                        // Chilled, Burn or Poisoned), the defender's passive adds its second
                        // attribute. The attacker-side checks later use the first attribute and
                        // the defender's status instead.
                        if (IsHaveBuff(attacker, EUtil.BuffEffect.HitImpact))
                        {
                            BuffData.BuffAttributeInfo att = buff.buffData.BuffAttType[1];
                            if (att.AddType == EUtil.BuffAddType.Absolute)
                            {
                                finalDamage += att.AddValue;
                            }
                            else if (att.AddType == EUtil.BuffAddType.PercentInc)
                            {
                                finalDamage += ((damage * att.AddValue) / 100f);
                            }
                        }
                    }
                    else if (buff.buffData.BuffEffect == EUtil.BuffEffect.Passive_WolfRun)
                    {
                        if (IsHaveBuff(attacker, EUtil.BuffEffect.Bleeding))
                        {
                            BuffData.BuffAttributeInfo att = buff.buffData.BuffAttType[1];
                            if (att.AddType == EUtil.BuffAddType.Absolute)
                            {
                                finalDamage += att.AddValue;
                            }
                            else if (att.AddType == EUtil.BuffAddType.PercentInc)
                            {
                                finalDamage += ((damage * att.AddValue) / 100f);
                            }
                        }
                    }
                    else if (buff.buffData.BuffEffect == EUtil.BuffEffect.Passive_KnightRyo)
                    {
                        if (IsHaveBuff(attacker, EUtil.BuffEffect.Chilled))
                        {
                            BuffData.BuffAttributeInfo att = buff.buffData.BuffAttType[1];
                            if (att.AddType == EUtil.BuffAddType.Absolute)
                            {
                                finalDamage += att.AddValue;
                            }
                            else if (att.AddType == EUtil.BuffAddType.PercentInc)
                            {
                                finalDamage += ((damage * att.AddValue) / 100f);
                            }
                        }
                    }
                    else if (buff.buffData.BuffEffect == EUtil.BuffEffect.Passive_Taurus)
                    {
                        if (IsHaveBuff(attacker, EUtil.BuffEffect.Burn))
                        {
                            BuffData.BuffAttributeInfo att = buff.buffData.BuffAttType[1];
                            if (att.AddType == EUtil.BuffAddType.Absolute)
                            {
                                finalDamage += att.AddValue;
                            }
                            else if (att.AddType == EUtil.BuffAddType.PercentInc)
                            {
                                finalDamage += ((damage * att.AddValue) / 100f);
                            }
                        }
                    }
                    else if (buff.buffData.BuffEffect == EUtil.BuffEffect.Passive_CastleRook)
                    {
                        if (IsHaveBuff(attacker, EUtil.BuffEffect.Poisoned))
                        {
                            BuffData.BuffAttributeInfo att = buff.buffData.BuffAttType[1];
                            if (att.AddType == EUtil.BuffAddType.Absolute)
                            {
                                finalDamage += att.AddValue;
                            }
                            else if (att.AddType == EUtil.BuffAddType.PercentInc)
                            {
                                finalDamage += ((damage * att.AddValue) / 100f);
                            }
                        }
                    }
                    else if (buff.buffData.BuffEffect == EUtil.BuffEffect.Passive_RushOgre)
                    {
                        // RushOgre adds its first attribute as a percent against RangeTarget
                        // attacks, without checking AddType.
                        SkillData.SkillInfo attackSkill = new SkillData.SkillInfo();
                        attackSkill.Init();
                        if (attacker.SkillMode == EUtil.SkillModeType.None)
                        {
                            attackSkill = attacker.Stat.AttackData;
                        }
                        else if (attacker.SkillMode == EUtil.SkillModeType.Skill00)
                        {
                            attackSkill = attacker.Stat.SkillData0;
                        }
                        else if (attacker.SkillMode == EUtil.SkillModeType.Skill01)
                        {
                            attackSkill = attacker.Stat.SkillData1;
                        }

                        if (attackSkill.attackSubType1 == EUtil.AttackSubType.RangeTarget || attackSkill.attackSubType2 == EUtil.AttackSubType.RangeTarget)
                        {
                            BuffData.BuffAttributeInfo att = buff.buffData.BuffAttType[0];                            
                            finalDamage += ((damage * att.AddValue) / 100f);                            
                        }
                    }
                    else if (buff.buffData.BuffEffect == EUtil.BuffEffect.DefHit || buff.buffData.BuffEffect == EUtil.BuffEffect.DefCut || buff.buffData.BuffEffect == EUtil.BuffEffect.DefThrow
                        || buff.buffData.BuffEffect == EUtil.BuffEffect.DefNear || buff.buffData.BuffEffect == EUtil.BuffEffect.DefElement
                        || buff.buffData.BuffEffect == EUtil.BuffEffect.Marking_Hit || buff.buffData.BuffEffect == EUtil.BuffEffect.Marking_Cut || buff.buffData.BuffEffect == EUtil.BuffEffect.Marking_Throw
                        || buff.buffData.BuffEffect == EUtil.BuffEffect.Marking_Near || buff.buffData.BuffEffect == EUtil.BuffEffect.Marking_Element)
                    {
                        // Def* and Marking_* buffs apply when the attack's sub type matches the
                        // buff's kind; both sub type slots are checked.
                        SkillData.SkillInfo attackSkill = new SkillData.SkillInfo();
                        attackSkill.Init();
                        if (attacker.SkillMode == EUtil.SkillModeType.None)
                        {
                            attackSkill = attacker.Stat.AttackData;
                        }
                        else if (attacker.SkillMode == EUtil.SkillModeType.Skill00)
                        {
                            attackSkill = attacker.Stat.SkillData0;
                        }
                        else if (attacker.SkillMode == EUtil.SkillModeType.Skill01)
                        {
                            attackSkill = attacker.Stat.SkillData1;
                        }

                        switch (buff.buffData.BuffEffect)
                        {
                            case EUtil.BuffEffect.DefHit:
                            case EUtil.BuffEffect.Marking_Hit:
                                isAdd = attackSkill.attackSubType1 == EUtil.AttackSubType.Hit || attackSkill.attackSubType2 == EUtil.AttackSubType.Hit;
                                break;
                            case EUtil.BuffEffect.DefCut:
                            case EUtil.BuffEffect.Marking_Cut:
                                isAdd = attackSkill.attackSubType1 == EUtil.AttackSubType.Cut || attackSkill.attackSubType2 == EUtil.AttackSubType.Cut;
                                break;
                            case EUtil.BuffEffect.DefThrow:
                            case EUtil.BuffEffect.Marking_Throw:
                                isAdd = attackSkill.attackSubType1 == EUtil.AttackSubType.Throw || attackSkill.attackSubType2 == EUtil.AttackSubType.Throw;
                                break;
                            case EUtil.BuffEffect.DefNear:
                            case EUtil.BuffEffect.Marking_Near:
                                isAdd = attackSkill.attackSubType1 == EUtil.AttackSubType.Near || attackSkill.attackSubType2 == EUtil.AttackSubType.Near;
                                break;
                            case EUtil.BuffEffect.DefElement:
                            case EUtil.BuffEffect.Marking_Element:
                                isAdd = attackSkill.attackSubType1 == EUtil.AttackSubType.Element || attackSkill.attackSubType2 == EUtil.AttackSubType.Element;
                                break;
                        }
                    }

                    // A matched buff applies every one of its attribute entries.
                    if (isAdd)
                    {
                        for (int a = 0; a < buff.buffData.BuffAttType.Length; a++)
                        {
                            BuffData.BuffAttributeInfo att = buff.buffData.BuffAttType[a];
                            if (att.AddType == EUtil.BuffAddType.Absolute)
                            {
                                finalDamage += att.AddValue;
                            }
                            else if (att.AddType == EUtil.BuffAddType.PercentInc)
                            {
                                finalDamage += ((damage * att.AddValue) / 100f);
                            }
                        }
                    }
                }
            }
        }

        // The attacker's buffs are read even when the defender has none.
        if (attacker && attacker.Stat.BuffStates.Count > 0)
        {
            for (int i = attacker.Stat.BuffStates.Count - 1; i >= 0; i--)
            {
                State.BuffState buff = attacker.Stat.BuffStates[i];
                if (buff != null)
                {
                    bool isAdd = false;
                    // Each Utilize_* status pays off when the defender has the paired status.
                    if (buff.buffData.BuffEffect == EUtil.BuffEffect.Utilize_Burn)
                    {
                        isAdd = IsHaveBuff(defender, EUtil.BuffEffect.Burn);
                    }
                    else if (buff.buffData.BuffEffect == EUtil.BuffEffect.Utilize_StaticCharge)
                    {
                        isAdd = IsHaveBuff(defender, EUtil.BuffEffect.StaticCharge);
                    }
                    else if (buff.buffData.BuffEffect == EUtil.BuffEffect.Utilize_Poisoned)
                    {
                        isAdd = IsHaveBuff(defender, EUtil.BuffEffect.Poisoned);
                    }
                    else if (buff.buffData.BuffEffect == EUtil.BuffEffect.Utilize_Chilled)
                    {
                        isAdd = IsHaveBuff(defender, EUtil.BuffEffect.Chilled);
                    }
                    else if (buff.buffData.BuffEffect == EUtil.BuffEffect.DefAll)
                    {
                        // DefAll on the attacker always applies.
                        isAdd = true;
                    }
                    else if (buff.buffData.BuffEffect == EUtil.BuffEffect.Passive_TwoSwordsGiant)
                    {
                        if (IsHaveBuff(defender, EUtil.BuffEffect.HitImpact))
                        {
                            BuffData.BuffAttributeInfo att = buff.buffData.BuffAttType[0];
                            if (att.AddType == EUtil.BuffAddType.Absolute)
                            {
                                finalDamage += att.AddValue;
                            }
                            else if (att.AddType == EUtil.BuffAddType.PercentInc)
                            {
                                finalDamage += ((damage * att.AddValue) / 100f);
                            }
                        }
                    }
                    else if (buff.buffData.BuffEffect == EUtil.BuffEffect.Passive_WolfRun)
                    {
                        if (IsHaveBuff(defender, EUtil.BuffEffect.Bleeding))
                        {
                            BuffData.BuffAttributeInfo att = buff.buffData.BuffAttType[0];
                            if (att.AddType == EUtil.BuffAddType.Absolute)
                            {
                                finalDamage += att.AddValue;
                            }
                            else if (att.AddType == EUtil.BuffAddType.PercentInc)
                            {
                                finalDamage += ((damage * att.AddValue) / 100f);
                            }
                        }
                    }
                    else if (buff.buffData.BuffEffect == EUtil.BuffEffect.Passive_KnightRyo)
                    {
                        if (IsHaveBuff(defender, EUtil.BuffEffect.Chilled))
                        {
                            BuffData.BuffAttributeInfo att = buff.buffData.BuffAttType[0];
                            if (att.AddType == EUtil.BuffAddType.Absolute)
                            {
                                finalDamage += att.AddValue;
                            }
                            else if (att.AddType == EUtil.BuffAddType.PercentInc)
                            {
                                finalDamage += ((damage * att.AddValue) / 100f);
                            }
                        }
                    }
                    else if (buff.buffData.BuffEffect == EUtil.BuffEffect.Passive_Taurus)
                    {
                        if (IsHaveBuff(defender, EUtil.BuffEffect.Burn))
                        {
                            BuffData.BuffAttributeInfo att = buff.buffData.BuffAttType[0];
                            if (att.AddType == EUtil.BuffAddType.Absolute)
                            {
                                finalDamage += att.AddValue;
                            }
                            else if (att.AddType == EUtil.BuffAddType.PercentInc)
                            {
                                finalDamage += ((damage * att.AddValue) / 100f);
                            }
                        }
                    }
                    else if (buff.buffData.BuffEffect == EUtil.BuffEffect.Passive_CastleRook)
                    {
                        if (IsHaveBuff(defender, EUtil.BuffEffect.Poisoned))
                        {
                            BuffData.BuffAttributeInfo att = buff.buffData.BuffAttType[0];
                            if (att.AddType == EUtil.BuffAddType.Absolute)
                            {
                                finalDamage += att.AddValue;
                            }
                            else if (att.AddType == EUtil.BuffAddType.PercentInc)
                            {
                                finalDamage += ((damage * att.AddValue) / 100f);
                            }
                        }
                    }
                    else if (buff.buffData.BuffEffect == EUtil.BuffEffect.Passive_Earthlock)//체인 액트
                    {
                        // Against an Earth defender, an int roll in 0..99 below the first value
                        // adds the second value as a percent. A first value of 30 gives 30 chances
                        // in 100.
                        EUtil.MobProperty MobProperty = GetMobBuffProperty(defender);
                        if (MobProperty == EUtil.MobProperty.Earth)
                        {
                            BuffData.BuffAttributeInfo att = buff.buffData.BuffAttType[0];
                            if (att.AddValue > Mathf.Round(UnityEngine.Random.Range(0, 100)))
                            {
                                att = buff.buffData.BuffAttType[1];
                                finalDamage += ((damage * att.AddValue) / 100f);
                            }
                        }
                    }
                    else if (buff.buffData.BuffEffect == EUtil.BuffEffect.Passive_Nor)//아우른..
                    {
                        // Scales with the defender's positive-buff count: damage 200, value 5 and
                        // 3 buffs add 200 * 5 * 3 / 100 = 30.
                        BuffData.BuffAttributeInfo att = buff.buffData.BuffAttType[0]; //0, 수치 1.지불타입.
                        finalDamage += (damage) * ( att.AddValue) * buffCount / 100f;
                    }
                    else if (buff.buffData.BuffEffect == EUtil.BuffEffect.Passive_Cat)
                    {                        
                        if (IsHaveBuff(defender, EUtil.BuffEffect.Bleeding))
                        {
                            isAdd = true;
                        }
                    }
                    else if (buff.buffData.BuffEffect == EUtil.BuffEffect.Passive_Crab)//crab
                    {
                        //적대자(피격자) 버프효과 개수
                        int count = 0;
                        // Counts five defender statuses, each once however many copies exist. Each
                        // of the first two attributes then adds damage * value * count / 100, with
                        // the same formula for Absolute and PercentInc. Damage 100, values 10 and
                        // 5, count 2 add 20 + 10 = 30.
                        if (IsHaveBuff(defender, EUtil.BuffEffect.Buff_DodDown))
                        {
                            count++;
                        }
                        if (IsHaveBuff(defender, EUtil.BuffEffect.Buff_AccDown))
                        {
                            count++;
                        }
                        if (IsHaveBuff(defender, EUtil.BuffEffect.AttackDown))
                        {
                            count++;
                        }
                        if (IsHaveBuff(defender, EUtil.BuffEffect.DefenseDown))
                        {
                            count++;
                        }
                        if (IsHaveBuff(defender, EUtil.BuffEffect.CriticalDown))
                        {
                            count++;
                        }

                        //공격력 증가
                            for (int a = 0; a < 2; a++)
                            {
                                BuffData.BuffAttributeInfo att = buff.buffData.BuffAttType[a];
                                if (att.AddType == EUtil.BuffAddType.Absolute)
                                {
                                    finalDamage += (damage * att.AddValue * count / 100f);
                                }
                                else if (att.AddType == EUtil.BuffAddType.PercentInc)
                                {
                                    finalDamage += (damage * att.AddValue * count / 100f);
                                }
                            }
                    }
                    else if (buff.buffData.BuffEffect == EUtil.BuffEffect.Utilize_Marking_Hit || buff.buffData.BuffEffect == EUtil.BuffEffect.Utilize_Marking_Cut || buff.buffData.BuffEffect == EUtil.BuffEffect.Utilize_Marking_Throw
                        || buff.buffData.BuffEffect == EUtil.BuffEffect.Utilize_Marking_Near || buff.buffData.BuffEffect == EUtil.BuffEffect.Utilize_Marking_Element
                        || buff.buffData.BuffEffect == EUtil.BuffEffect.Utilize_AttackDown || buff.buffData.BuffEffect == EUtil.BuffEffect.Utilize_DefenseDown || buff.buffData.BuffEffect == EUtil.BuffEffect.Utilize_DodgeDown
                        || buff.buffData.BuffEffect == EUtil.BuffEffect.Utilize_CritDwon || buff.buffData.BuffEffect == EUtil.BuffEffect.Utilize_AccuracyDown || buff.buffData.BuffEffect == EUtil.BuffEffect.Utilize_Bleeding)
                    {
                        // Each Utilize_* case requires the defender to carry its paired status.
                        switch (buff.buffData.BuffEffect)
                        {
                            case EUtil.BuffEffect.Utilize_Marking_Hit:
                                isAdd = IsHaveBuff(defender, EUtil.BuffEffect.Marking_Hit);
                                break;
                            case EUtil.BuffEffect.Utilize_Marking_Cut:
                                isAdd = IsHaveBuff(defender, EUtil.BuffEffect.Marking_Cut);
                                break;
                            case EUtil.BuffEffect.Utilize_Marking_Throw:
                                isAdd = IsHaveBuff(defender, EUtil.BuffEffect.Marking_Throw);
                                break;
                            case EUtil.BuffEffect.Utilize_Marking_Near:
                                isAdd = IsHaveBuff(defender, EUtil.BuffEffect.Marking_Near);
                                break;
                            case EUtil.BuffEffect.Utilize_Marking_Element:
                                isAdd = IsHaveBuff(defender, EUtil.BuffEffect.Marking_Element);
                                break;

                            case EUtil.BuffEffect.Utilize_DodgeDown:
                                isAdd = IsHaveBuff(defender, EUtil.BuffEffect.Buff_DodDown);
                                break;
                            case EUtil.BuffEffect.Utilize_AccuracyDown:
                                isAdd = IsHaveBuff(defender, EUtil.BuffEffect.Buff_AccDown);
                                break;
                            case EUtil.BuffEffect.Utilize_Bleeding:
                                isAdd = IsHaveBuff(defender, EUtil.BuffEffect.Bleeding);
                                break;
                            case EUtil.BuffEffect.Utilize_AttackDown:
                                isAdd = IsHaveBuff(defender, EUtil.BuffEffect.AttackDown);
                                break;
                            case EUtil.BuffEffect.Utilize_DefenseDown:
                                isAdd = IsHaveBuff(defender, EUtil.BuffEffect.DefenseDown);
                                break;
                            case EUtil.BuffEffect.Utilize_CritDwon:
                                isAdd = IsHaveBuff(defender, EUtil.BuffEffect.CriticalDown);
                                break;
                        }
                    }

                    if (isAdd)
                    {
                        for (int a = 0; a < buff.buffData.BuffAttType.Length; a++)
                        {
                            BuffData.BuffAttributeInfo att = buff.buffData.BuffAttType[a];
                            if (att.AddType == EUtil.BuffAddType.Absolute)
                            {
                                finalDamage += att.AddValue;
                            }
                            else if (att.AddType == EUtil.BuffAddType.PercentInc)
                            {
                                finalDamage += ((damage * att.AddValue) / 100f);
                            }
                        }
                    }
                }
            }
        }

        return finalDamage;
    }

    // 공격시 증감
    public float GetDamageBuffApply(float damage, Body attacker, Body defender, EUtil.SkillModeType eSkillNum)
    {
        // Returns only the change to add to the damage, starting from 0; the caller combines it
        // with the base.
        float finalValue = 0f;
        for (int b = attacker.Stat.BuffStates.Count - 1; b >= 0; b--)
        {
            State.BuffState bState = attacker.Stat.BuffStates[b];
            if (bState != null)
            {
                // 공격력업, 공격력 다운
                if (bState.buffData.BuffEffect == EUtil.BuffEffect.AttackUp || bState.buffData.BuffEffect == EUtil.BuffEffect.AttackDown)
                {
                    for (int a = 0; a < bState.buffData.BuffAttType.Length; a++)
                    {
                        BuffData.BuffAttributeInfo att = bState.buffData.BuffAttType[a];
                        if (att.AddType == EUtil.BuffAddType.Absolute)
                        {
                            finalValue += att.AddValue;
                        }
                        else if (att.AddType == EUtil.BuffAddType.PercentInc)
                        {
                            finalValue += ((damage * att.AddValue) / 100f);
                        }
                    }
                }
                else if (bState.buffData.BuffEffect == EUtil.BuffEffect.Poisoned)
                {
                    // Poisoned also changes attack, through its second attribute.
                    BuffData.BuffAttributeInfo att = bState.buffData.BuffAttType[1];
                    if (att.AddType == EUtil.BuffAddType.Absolute)
                    {
                        finalValue += att.AddValue;
                    }
                    else if (att.AddType == EUtil.BuffAddType.PercentInc)
                    {
                        finalValue += ((damage * att.AddValue) / 100f);
                    }
                }
                else if (bState.buffData.BuffEffect == EUtil.BuffEffect.Passive_HalloweenArcher)
                {
                    // The bonus steps with the HP percent computed here: 100 or more gives 50, at
                    // least 90 gives 40, and so on down to at least 60 giving 10; below 60 adds
                    // nothing. Damage 300 at a computed 85 adds 90.
                    float hp = attacker.Stat.HP / attacker.Stat.MaxHP * 100f;
                    float addV = 0;
                    if (hp >= 100)
                        addV = 50;
                    else if (hp >= 90)
                        addV = 40;
                    else if (hp >= 80)
                        addV = 30;
                    else if (hp >= 70)
                        addV = 20;
                    else if (hp >= 60)
                        addV = 10;
                    finalValue += ((damage * addV) / 100f);                    
                }
                else if (bState.buffData.BuffEffect == EUtil.BuffEffect.Passive_BlackCommander)
                {                    
                    // Counts the same five statuses as Passive_Crab but on the attacker itself,
                    // and uses only the first attribute.
                    int count = 0;
                    if (IsHaveBuff(attacker, EUtil.BuffEffect.Buff_DodDown))
                    {
                        count++;
                    }
                    if (IsHaveBuff(attacker, EUtil.BuffEffect.Buff_AccDown))
                    {
                        count++;
                    }
                    if (IsHaveBuff(attacker, EUtil.BuffEffect.AttackDown))
                    {
                        count++;
                    }
                    if (IsHaveBuff(attacker, EUtil.BuffEffect.DefenseDown))
                    {
                        count++;
                    }
                    if (IsHaveBuff(attacker, EUtil.BuffEffect.CriticalDown))
                    {
                        count++;
                    }

                    //공격력 증가
                        BuffData.BuffAttributeInfo att = bState.buffData.BuffAttType[0];
                        if (att.AddType == EUtil.BuffAddType.Absolute)
                        {
                            finalValue += (damage * att.AddValue * count / 100f);
                        }
                        else if (att.AddType == EUtil.BuffAddType.PercentInc)
                        {
                            finalValue += (damage * att.AddValue * count / 100f);
                        }
                }
                else if (bState.buffData.BuffEffect == EUtil.BuffEffect.Passive_SoulEagle)
                {
                    // Applies only while IsAversion is set; ReSettingEndTurn clears that flag.
                    if (attacker.IsAversion)
                    {
                        BuffData.BuffAttributeInfo att = bState.buffData.BuffAttType[0];
                        finalValue += ((damage * att.AddValue) / 100f);
                    }
                }
                else if (bState.buffData.BuffEffect == EUtil.BuffEffect.Passive_Valkyrie)
                {
                    // Needs at least three living, non-dying bodies on the attacker's own side.
                    // The loop breaks at the third, so the bonus is added once per buff.
                    bool bHero = attacker.Hero;
                    int nActiveChar = 0;
                    List<Body> bodyList = bHero ? _heroList : _NowBattleEnemyList;
                    for (int i = 0; i < bodyList.Count; i++)
                    {
                        Body pBody = bodyList[i];
                        if (pBody != null && !pBody.IsDie && !pBody.IsBeforeDie)
                        {
                            nActiveChar++;
                            if (nActiveChar >= 3)
                            {
                                BuffData.BuffAttributeInfo att = bState.buffData.BuffAttType[0];
                                if (att.AddType == EUtil.BuffAddType.Absolute)
                                {
                                    finalValue += att.AddValue;
                                }
                                else if (att.AddType == EUtil.BuffAddType.PercentInc)
                                {
                                    finalValue += ((damage * att.AddValue) / 100f);
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }
        return finalValue;
    }

    //누적 user단위 계산식
    //fValue : 버프 적용해야하는 수치
    //attType : 버프 속성
    public float GetAccumulated(Body body, float fValue, EUtil.AttributeType abt)
    {
        // Grows a stat with the side's turn count. A matching Accumulated buff adds value times
        // turns, with turns capped by its second attribute. Example: Absolute 5, cap 4 and 6 turns
        // add 20; PercentInc 10 on 100 with 3 turns adds 30.
        int cnt = body.Hero ? Managers.I.Battle.CountMyTurn : Managers.I.Battle.CountEnemyTurn;
        float returnValue = fValue;
        EUtil.MobProperty MobProperty = GetMobBuffProperty(body);

        for (int i = body.Stat.BuffStates.Count - 1; i >= 0; i--)
        {
            State.BuffState buff = body.Stat.BuffStates[i];
            if (buff != null)
            {
                bool isAdd = false;
                //!<이펙트 찾아서 설정값 비교 후 관련 값 설정값 * 카운터
                // 스텟 타입이 맞아야 한다.
                if (buff.buffData.BuffEffect == EUtil.BuffEffect.Accumulated)
                {
                    BuffData.BuffTargetInfo TargetInfo = buff.buffData.BuffTargetInfo[0];
                    if (buff.buffData.BuffAttType[0].AttrType == abt)
                    {
                        if (TargetInfo.Property == EUtil.MobProperty.None || MobProperty == TargetInfo.Property)
                        {
                            if (TargetInfo.MainType == EUtil.MobMainType.None || body.Stat.MyData.eMainType == TargetInfo.MainType)
                            {
                                if (TargetInfo.SubType == EUtil.MobSubType.None || body.Stat.MyData.eSubType == TargetInfo.SubType)
                                {
                                    isAdd = true;
                                }
                            }
                        }
                    }
                }

                //값 설정
                if (isAdd)
                {
                    BuffData.BuffAttributeInfo att = buff.buffData.BuffAttType[0];
                    BuffData.BuffAttributeInfo MaxAdd = buff.buffData.BuffAttType[1];
                    if (cnt > MaxAdd.AddValue)
                    {
                        // The cap lowers cnt itself, so it also holds for any later matching buff
                        // in the same loop.
                        cnt = (int)MaxAdd.AddValue;
                    }

                    if (att.AddType == EUtil.BuffAddType.Absolute)
                    {
                        returnValue += (att.AddValue * cnt); //! 계산에 필요한 턴수 체크
                    }
                    else if (att.AddType == EUtil.BuffAddType.PercentInc)
                    {
                        returnValue += ((fValue * cnt * att.AddValue) / 100f);
                    }
                }
            }
        }

        return returnValue;
    }

    /// <summary>
    ///  방어력증감
    /// </summary>    
    public float GetDefenseBuffApply(float defense, Body body)
    {
        // Returns only the change to defense, starting from 0.
        float finalValue = 0f;
        for (int b = body.Stat.BuffStates.Count - 1; b >= 0; b--)
        {
            State.BuffState bState = body.Stat.BuffStates[b];
            if (bState != null)
            {
                if (bState.buffData.BuffEffect == EUtil.BuffEffect.DefenseUp || bState.buffData.BuffEffect == EUtil.BuffEffect.DefenseDown)
                {
                    for (int a = 0; a < bState.buffData.BuffAttType.Length; a++)
                    {
                        BuffData.BuffAttributeInfo att = bState.buffData.BuffAttType[a];
                        if (att.AddType == EUtil.BuffAddType.Absolute)
                        {
                            finalValue += att.AddValue;
                        }
                        else if (att.AddType == EUtil.BuffAddType.PercentInc)
                        {
                            finalValue += ((defense * att.AddValue) / 100f);
                        }
                    }
                }
                else if (bState.buffData.BuffEffect == EUtil.BuffEffect.Burn)
                {
                    // Burn also changes defense, through its second attribute.
                    BuffData.BuffAttributeInfo att = bState.buffData.BuffAttType[1];
                    if (att.AddType == EUtil.BuffAddType.Absolute)
                    {
                        finalValue += att.AddValue;
                    }
                    else if (att.AddType == EUtil.BuffAddType.PercentInc)
                    {
                        finalValue += ((defense * att.AddValue) / 100f);
                    }
                }
                else if (bState.buffData.BuffEffect == EUtil.BuffEffect.Passive_Golem || bState.buffData.BuffEffect == EUtil.BuffEffect.Passive_Pumpkin)
                {
                    // Golem and Pumpkin passives count only while the body is in defense.
                    if (body.IsDefense)
                    {
                        BuffData.BuffAttributeInfo att = bState.buffData.BuffAttType[0];
                        finalValue += ((defense * att.AddValue) / 100f);
                    }
                }
                else if (bState.buffData.BuffEffect == EUtil.BuffEffect.Passive_CrazyBeholder)
                {
                    // Scales by the number of debuff entries on the body: 3 debuffs, value 10 and
                    // defense 50 add 15.
                    int cnt = 0;
                    for (int a = body.Stat.BuffStates.Count - 1; a >= 0; a--)
                    {
                        State.BuffState data = body.Stat.BuffStates[a];
                        if (data != null && data.buffData.BuffEffectKind == EUtil.BuffEffectKind.Debuff)
                        {
                            cnt++;
                        }
                    }

                    BuffData.BuffAttributeInfo att = bState.buffData.BuffAttType[0];
                    finalValue += ((defense * att.AddValue * cnt) / 100f);
                }
                else if (bState.buffData.BuffEffect == EUtil.BuffEffect.Passive_FireBerserker)
                {
                    // The first attribute is an HP percent limit; at or under it, a PercentInc
                    // second attribute adds that percent of defense.
                    BuffData.BuffAttributeInfo hpPer = bState.buffData.BuffAttType[0];
                    float limitpercent = hpPer.AddValue;
                    float hppercent = body.Stat.HP / body.Stat.MaxHP * 100f;
                    if (hppercent <= limitpercent)
                    {
                        BuffData.BuffAttributeInfo att = bState.buffData.BuffAttType[1];
                        if (att.AddType == EUtil.BuffAddType.PercentInc)
                        {
                            finalValue += ((defense * att.AddValue) / 100f);
                        }
                    }
                }
            }
        }
        return finalValue;
    }

    //Kill 골드 버프
    public int GetKillGoldBuffApply(int gold, Body attacker)
    {
        // Adds the flat AllKillGoldEarningUp value, then a Passive_Scavenger percent that is cast
        // to int and divided with integer math. Gold 150, flat 20 and Scavenger 10 give 150 + 20 +
        // 15 = 185; gold 7 at 10 percent adds 0.
        int res = gold;
        res += (int)Managers.I.Mob.GetAddValueBuff(attacker, EUtil.BuffEffect.AllKillGoldEarningUp); // 전체 몹 상승값
        res += gold * (int)Managers.I.Mob.GetAddValueBuff(attacker, EUtil.BuffEffect.Passive_Scavenger) / 100; // 골드추가상승
        return res;
    }

    /// <summary>
    /// Sums Absolute entries only; PercentInc entries are not counted. StaticCharge's second
    /// attribute also counts.
    /// </summary>
    public float GetCriticalPercentBuffApply(Body body)
    {
        float finalValue = 0f;
        for (int b = body.Stat.BuffStates.Count - 1; b >= 0; b--)
        {
            State.BuffState bState = body.Stat.BuffStates[b];
            if (bState != null)
            {
                // 치명타 발생확률 증감
                if (bState.buffData.BuffEffect == EUtil.BuffEffect.CriticalUp || bState.buffData.BuffEffect == EUtil.BuffEffect.CriticalDown || bState.buffData.BuffEffect == EUtil.BuffEffect.CritUp_Per)
                {
                    for (int a = 0; a < bState.buffData.BuffAttType.Length; a++)
                    {
                        BuffData.BuffAttributeInfo att = bState.buffData.BuffAttType[a];
                        if (att.AddType == EUtil.BuffAddType.Absolute)
                        {
                            finalValue += att.AddValue;
                        }
                    }
                }
                else if (bState.buffData.BuffEffect == EUtil.BuffEffect.StaticCharge)
                {
                    // StaticCharge is read only at its second entry, and only when that entry is
                    // Absolute.
                    BuffData.BuffAttributeInfo att = bState.buffData.BuffAttType[1];
                    if (att.AddType == EUtil.BuffAddType.Absolute)
                    {
                        finalValue += att.AddValue;
                    }
                }
            }
        }

        return finalValue;
    }

    /// <summary>
    /// Only Absolute entries of CritDmgUp_Per buffs count.
    /// </summary>
    public float GetCriticalDamageBuffApply(Body body)
    {
        float finalValue = 0f;
        for (int b = body.Stat.BuffStates.Count - 1; b >= 0; b--)
        {
            State.BuffState bState = body.Stat.BuffStates[b];
            if (bState != null)
            {
                // 치명적 피해량 증감
                if (bState.buffData.BuffEffect == EUtil.BuffEffect.CritDmgUp_Per)
                {
                    for (int a = 0; a < bState.buffData.BuffAttType.Length; a++)
                    {
                        BuffData.BuffAttributeInfo att = bState.buffData.BuffAttType[a];
                        if (att.AddType == EUtil.BuffAddType.Absolute)
                        {
                            finalValue += att.AddValue;
                        }
                    }
                }
            }
        }
        
        return finalValue;
    }

    /// <summary>
    /// Only Absolute entries of CritResUp_Per buffs count.
    /// </summary>
    public float GetCriticalResistBuffApply(Body body)
    {
        float finalValue = 0f;
        for (int b = body.Stat.BuffStates.Count - 1; b >= 0; b--)
        {
            State.BuffState bState = body.Stat.BuffStates[b];
            if (bState != null)
            {
                // 치명적 피해 감소                
                if (bState.buffData.BuffEffect == EUtil.BuffEffect.CritResUp_Per)
                {
                    for (int a = 0; a < bState.buffData.BuffAttType.Length; a++)
                    {
                        BuffData.BuffAttributeInfo att = bState.buffData.BuffAttType[a];
                        if (att.AddType == EUtil.BuffAddType.Absolute)
                        {
                            finalValue += att.AddValue;
                        }
                    }
                }
            }
        }
        return finalValue;
    }
    
    /// 회피증감
    public float GetAvoidBuffApply(Body body)
    {
        // Uses Chilled's second attribute, and the first attribute of Sleep and the dodge buffs.
        // Passive_Angelus scales with the side's dead count, and for enemies only outside
        // dungeons.
        float finalValue = 0f;
        for (int b = body.Stat.BuffStates.Count - 1; b >= 0; b--)
        {
            State.BuffState bState = body.Stat.BuffStates[b];
            if (bState != null)
            {
                if (bState.buffData.BuffEffect == EUtil.BuffEffect.Chilled)
                {
                    BuffData.BuffAttributeInfo att = bState.buffData.BuffAttType[1];
                    if (att.AddType == EUtil.BuffAddType.Absolute)
                    {
                        finalValue += att.AddValue;
                    }
                }
                else if (bState.buffData.BuffEffect == EUtil.BuffEffect.Sleep || bState.buffData.BuffEffect == EUtil.BuffEffect.Buff_DodUp || bState.buffData.BuffEffect == EUtil.BuffEffect.Buff_DodDown)
                {
                    BuffData.BuffAttributeInfo att = bState.buffData.BuffAttType[0];
                    if (att.AddType == EUtil.BuffAddType.Absolute)
                    {
                        finalValue += att.AddValue;
                    }
                }
                else if (bState.buffData.BuffEffect == EUtil.BuffEffect.Passive_Angelus)
                {
                    // Enemies in dungeon battles keep a count of 0, so Angelus adds nothing for
                    // them.
                    int MaxPlayerCnt = 0;
                    if (body.Hero)
                    {
                        MaxPlayerCnt = Managers.I.Battle.MyPlayerDieCnt;
                    }
                    else if (Managers.I.Battle.MainBattleType != EUtil.BattleType.Dungeon)
                    {
                        MaxPlayerCnt = Managers.I.Battle.EnemyPlayerDieCnt;
                    }
                    BuffData.BuffAttributeInfo att = bState.buffData.BuffAttType[0];
                    finalValue += (att.AddValue * MaxPlayerCnt);//(사망 캐릭터 수) × N%
                }
            }
        }

        return finalValue;
    }

    // 명중증감
    public float GetAccuracyBuffApply(Body body)
    {
        // Sums Absolute entries of accuracy up and down buffs.
        float finalValue = 0f;
        for (int b = body.Stat.BuffStates.Count - 1; b >= 0; b--)
        {
            State.BuffState bState = body.Stat.BuffStates[b];
            if (bState != null)
            {
                if (bState.buffData.BuffEffect == EUtil.BuffEffect.Buff_AccDown || bState.buffData.BuffEffect == EUtil.BuffEffect.Buff_AccUp)
                {
                    for (int a = 0; a < bState.buffData.BuffAttType.Length; a++)
                    {
                        BuffData.BuffAttributeInfo att = bState.buffData.BuffAttType[a];
                        if (att.AddType == EUtil.BuffAddType.Absolute)
                        {
                            finalValue += att.AddValue;
                        }
                    }
                }
            }
        }
        return finalValue;
    }

    /// <summary>
    /// When the body carries Bleeding, the magnitude of its second attribute goes to the body's
    /// ReflectionDamage, whatever its sign.
    /// </summary>
    public void AttackedBuffApply(Body body, bool isDummyTest = false)
    {
        if (IsHaveBuff(body, EUtil.BuffEffect.Bleeding))
        {
            float damage = GetAddValueBuff(body, EUtil.BuffEffect.Bleeding, 1);
            damage = Mathf.Abs(damage);
            body.Cal.ReflectionDamage(body, damage, isDummyTest);            
        }
    }

    // 버프효과 value값 얻어옴
    public float GetAddValueBuff(Body body, EUtil.BuffEffect buffType, int ValueIndex = 0)
    {
        // Returns the chosen attribute of the last matching buff in the list, because the search
        // runs from the end. It is a single value, not a sum, and 0 when no match exists or the
        // body is null.
        if (body)
        {
            for (int a = body.Stat.BuffStates.Count - 1; a >= 0; a--)
            {
                State.BuffState bState = body.Stat.BuffStates[a];
                if (bState != null)
                {
                    if (bState.buffData.BuffEffect == buffType)
                    {
                        return bState.buffData.BuffAttType[ValueIndex].AddValue;
                    }
                }
            }
        }
        return 0;
    }

    // 버프효과 특정 데미지 대상
    public bool BuffDisableDamage(Body defender, Body attacker, EUtil.SkillModeType eSkillNum)
    {
        // True when the defender takes no damage. GradeDamageInvalidity blocks attackers rated two
        // or more above, such as 5 against 3; PerfectShield blocks everything; Tolerance_* blocks
        // attacks whose sub type matches.
        if (defender && defender.Stat.BuffStates.Count > 0)
        {
            for (int a = defender.Stat.BuffStates.Count - 1; a >= 0; a--)
            {
                State.BuffState bState = defender.Stat.BuffStates[a];
                if (bState != null)
                {
                    if (bState.buffData.BuffEffect == EUtil.BuffEffect.GradeDamageInvalidity)
                    {
                        if (attacker != null)
                        {
                            // A rating gap of exactly 1 does not block; 2 or more does.
                            int rating = attacker.Stat.MyData.Rating - defender.Stat.MyData.Rating;
                            if (rating >= 2)
                            {
                                return true;
                            }
                        }

                    }
                    else if (bState.buffData.BuffEffect == EUtil.BuffEffect.PerfectShield)
                    {
                        return true;                        
                    }else if(bState.buffData.BuffEffect == EUtil.BuffEffect.Tolerance_Hit || bState.buffData.BuffEffect == EUtil.BuffEffect.Tolerance_Cut
                    || bState.buffData.BuffEffect == EUtil.BuffEffect.Tolerance_Throw || bState.buffData.BuffEffect == EUtil.BuffEffect.Tolerance_Near || bState.buffData.BuffEffect == EUtil.BuffEffect.Tolerance_Element)
                    {
                        // The skill data is chosen by eSkillNum here, not by attacker.SkillMode as
                        // in BuffFinalDamage.
                        SkillData.SkillInfo attackSkill = new SkillData.SkillInfo();
                        attackSkill.Init();
                        if (eSkillNum == EUtil.SkillModeType.None)
                        {
                            attackSkill = attacker.Stat.AttackData;
                        }
                        else if (eSkillNum == EUtil.SkillModeType.Skill00)
                        {
                            attackSkill = attacker.Stat.SkillData0;
                        }
                        else if (eSkillNum == EUtil.SkillModeType.Skill01)
                        {
                            attackSkill = attacker.Stat.SkillData1;
                        }

                        bool bFound = false;
                        switch(bState.buffData.BuffEffect) 
                        {
                            case EUtil.BuffEffect.Tolerance_Hit:
                                bFound = attackSkill.attackSubType1 == EUtil.AttackSubType.Hit || attackSkill.attackSubType2 == EUtil.AttackSubType.Hit;
                                break;
                            case EUtil.BuffEffect.Tolerance_Cut:
                                bFound = attackSkill.attackSubType1 == EUtil.AttackSubType.Cut || attackSkill.attackSubType2 == EUtil.AttackSubType.Cut;
                                break;
                            case EUtil.BuffEffect.Tolerance_Throw:
                                bFound = attackSkill.attackSubType1 == EUtil.AttackSubType.Throw || attackSkill.attackSubType2 == EUtil.AttackSubType.Throw;
                                break;
                            case EUtil.BuffEffect.Tolerance_Near:
                                bFound = attackSkill.attackSubType1 == EUtil.AttackSubType.Near || attackSkill.attackSubType2 == EUtil.AttackSubType.Near;
                                break;
                            case EUtil.BuffEffect.Tolerance_Element:
                                bFound = attackSkill.attackSubType1 == EUtil.AttackSubType.Element || attackSkill.attackSubType2 == EUtil.AttackSubType.Element;
                                break;                            
                        }
                        if (bFound)
                            return true;
                    }
                }
            }
        }
        return false;
    }

    // 해당 버프 적용 가능 체크
    public bool IsImmunityBuffCheck(Body body, BuffData.BuffInfo buff)
    {
        // 타미즈 
        if(body.IsBoss)
        {
            // Bosses refuse this fixed set of control and MP effects before any other test.
            if (buff.BuffEffect == EUtil.BuffEffect.EasyTatget_S || buff.BuffEffect == EUtil.BuffEffect.EasyTatget_M
                || buff.BuffEffect == EUtil.BuffEffect.Sticky || buff.BuffEffect == EUtil.BuffEffect.RestrictNear
                || buff.BuffEffect == EUtil.BuffEffect.Handcuffs || buff.BuffEffect == EUtil.BuffEffect.Silence
                || buff.BuffEffect == EUtil.BuffEffect.Lethargy || buff.BuffEffect == EUtil.BuffEffect.Sleep
                || buff.BuffEffect == EUtil.BuffEffect.Fainting || buff.BuffEffect == EUtil.BuffEffect.MPHalf
                || buff.BuffEffect == EUtil.BuffEffect.MPBurn)
            {
                return true;
            }
        }

        // Purify, Refine and Wild are always accepted, ignoring every tolerance below.
        if (buff.BuffEffect == EUtil.BuffEffect.Purify || buff.BuffEffect == EUtil.BuffEffect.Refine || buff.BuffEffect == EUtil.BuffEffect.Wild)
        {
            return false;
        }   
        
        // A held Tolerance_Debuff or Immune_Debuff refuses every debuff; the positive-buff check
        // below mirrors it.
        if (buff.BuffEffectKind == EUtil.BuffEffectKind.Debuff)
        {
            if (IsHaveBuff(body, EUtil.BuffEffect.Tolerance_Debuff) || IsHaveBuff(body, EUtil.BuffEffect.Immune_Debuff))
            {
                return true;
            }
        }

        if (buff.BuffEffectKind == EUtil.BuffEffectKind.Positive)
        {
            if (IsHaveBuff(body, EUtil.BuffEffect.Tolerance_Buff) || IsHaveBuff(body, EUtil.BuffEffect.Immune_Buff))
            {
                return true;
            }
        }
        // Each remaining check pairs a held buff with the incoming effects it refuses; the first
        // hit returns true.
        if (IsHaveBuff(body, EUtil.BuffEffect.Passive_Stealbi))
        {
            if (buff.BuffEffect == EUtil.BuffEffect.Burn || buff.BuffEffect == EUtil.BuffEffect.Chilled)
            {
                return true;
            }
        }
        if (IsHaveBuff(body, EUtil.BuffEffect.Passive_Stump))
        {
            if (buff.BuffEffect == EUtil.BuffEffect.Bleeding)
            {
                return true;
            }
        }
        if (IsHaveBuff(body, EUtil.BuffEffect.Tolerance_Burn))
        {
            if (buff.BuffEffect == EUtil.BuffEffect.Burn)
            {
                return true;
            }
        }
        if (IsHaveBuff(body, EUtil.BuffEffect.Tolerance_Chilled))
        {
            if (buff.BuffEffect == EUtil.BuffEffect.Chilled)
            {
                return true;
            }
        }
        if (IsHaveBuff(body, EUtil.BuffEffect.Tolerance_Poisoned))
        {
            if (buff.BuffEffect == EUtil.BuffEffect.Poisoned)
            {
                return true;
            }
        }
        if (IsHaveBuff(body, EUtil.BuffEffect.Tolerance_StaticCharge))
        {
            if (buff.BuffEffect == EUtil.BuffEffect.StaticCharge)
            {
                return true;
            }
        }

        if (IsHaveBuff(body, EUtil.BuffEffect.Tolerance_Bleeding))
        {
            if (buff.BuffEffect == EUtil.BuffEffect.Bleeding)
            {
                return true;
            }
        }
        if (IsHaveBuff(body, EUtil.BuffEffect.Tolerance_HitImpact))
        {
            if (buff.BuffEffect == EUtil.BuffEffect.HitImpact)
            {
                return true;
            }
        }

        if (IsHaveBuff(body, EUtil.BuffEffect.Passive_SporeMon))
        {
            if (buff.BuffEffect == EUtil.BuffEffect.Poisoned)
            {
                return true;
            }
        }

        if (IsHaveBuff(body, EUtil.BuffEffect.Tolerance_Sleep))
        {
            if (buff.BuffEffect == EUtil.BuffEffect.Sleep || buff.BuffEffect == EUtil.BuffEffect.Lethargy)
            {
                return true;
            }
        }

        if (IsHaveBuff(body, EUtil.BuffEffect.Tolerance_Fainting))
        {
            if (buff.BuffEffect == EUtil.BuffEffect.Sleep || buff.BuffEffect == EUtil.BuffEffect.Lethargy || buff.BuffEffect == EUtil.BuffEffect.Fainting)
            {
                return true;
            }
        }

        // With Passive_GiantLizard, Bleeding and Marking_* are refused and the Beholder roll is
        // skipped. Without it, a Passive_Beholder holder refuses an incoming debuff when an int
        // roll in 0..99 falls below that incoming buff's first attribute.
        if (IsHaveBuff(body, EUtil.BuffEffect.Passive_GiantLizard))
        {
            if (buff.BuffEffect == EUtil.BuffEffect.Bleeding)
            {
                return true;
            }else if(buff.BuffEffect == EUtil.BuffEffect.Marking_Hit || buff.BuffEffect == EUtil.BuffEffect.Marking_Cut || buff.BuffEffect == EUtil.BuffEffect.Marking_Throw
                          || buff.BuffEffect == EUtil.BuffEffect.Marking_Near || buff.BuffEffect == EUtil.BuffEffect.Marking_Element)
            {
                return true;
            }
        }else{
            // Only debuffs reach the Beholder roll.
            if (buff.BuffEffectKind == EUtil.BuffEffectKind.Debuff)
            {
                if (IsHaveBuff(body, EUtil.BuffEffect.Passive_Beholder))
                {
                    BuffData.BuffAttributeInfo att = buff.BuffAttType[0];
                    if (Mathf.Round(UnityEngine.Random.Range(0, 100)) < att.AddValue)
                    {
                        // 버프 무시
                        return true;
                    }
                }
            }
        }
        
        return false;
    }
       

    //공격 성공시에만 들어와야 함
    public void ApplyBloodysuckingBuff(Body attacker)
    {        
        // Heals the attacker by a percent of its own MaxHP: Bloodsucking always, and
        // Passive_IceSpear only on normal attacks from a body with a real deck and team when the
        // CFunc team check passes.
        float BuffPlusHPValue = 0f;
        for (int i = attacker.Stat.BuffStates.Count - 1; i >= 0; i--)
        {
            State.BuffState buff = attacker.Stat.BuffStates[i];
            if (buff != null)
            {                
                switch(buff.buffData.BuffEffect)
                {
                    case EUtil.BuffEffect.Bloodsucking:
                        BuffData.BuffAttributeInfo att = buff.buffData.BuffAttType[0];
                        BuffPlusHPValue += ((attacker.Stat.MaxHP * att.AddValue) / 100f);                        
                        break;
                    // IceSpear needs SkillMode None, and deck and team other than -1.
                    case EUtil.BuffEffect.Passive_IceSpear:
                        //skillMode == none일때 아직 패시브는 평타만 되니까..
                        if (attacker.SkillMode == EUtil.SkillModeType.None)
                        {
                            if (attacker.MyDeck != -1 && attacker.MyTeam != -1)
                            {
                                if (CFunc.CheckNotSameTemMobMainTypeInTeam(attacker.MyDeck, attacker.MyTeam, attacker.Hero))
                                {
                                    BuffData.BuffAttributeInfo att2 = buff.buffData.BuffAttType[0];
                                    BuffPlusHPValue += ((attacker.Stat.MaxHP * att2.AddValue) / 100f);
                                }
                            }
                        }
                        break;
                }
            }            
        }

        // SetPlusHP is called even when the sum is 0.
        attacker.Cal.SetPlusHP(BuffPlusHPValue);
    }    

    // effect로 버프 제거
    public void RemoveBuff(Body body, EUtil.BuffEffect effect, bool isDummyTest)
    {
        // Removes only the last matching buff in the list.
        for (int a = body.Stat.BuffStates.Count - 1; a >= 0; a--)
        {
            State.BuffState bState = body.Stat.BuffStates[a];
            if (bState != null)
            {
                
                if (bState.buffData.BuffEffect == effect)
                {
                    IDictionary<int, int> imageIndex = new SortedDictionary<int, int>();
                    
                    body.Stat.BuffStates.Remove(bState);
                    // With isDummyTest the effect image is left in place.
                    if (isDummyTest)
                        break;
                    //이펙트는 키에만 담아 지우고 나머지는 버프 제거로 기능동작하게...
                    imageIndex.Add(bState.buffData.ImageIndex, 1);
                    body.DeleteBuffEffect(imageIndex);
                    imageIndex.Clear();
                    imageIndex = null;
                    break;
                }
            }
        }
    }
        
    // 해당 버프가 있는지 체크
    public bool IsHaveBuff(Body body, EUtil.BuffEffect buffEffect)
    {
        // A null or destroyed body returns false.
        if (body)
        {
            for (int a = body.Stat.BuffStates.Count - 1; a >= 0; a--)
            {
                State.BuffState bState = body.Stat.BuffStates[a];
                if (bState != null)
                {
                    if (bState.buffData.BuffEffect == buffEffect)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    // 버프에 의해 속성이 달라졌는지 체크
    public EUtil.MobProperty GetMobBuffProperty(Body body)
    {
        // The last property buff in the list wins; GetNoneProperty yields Free rather than None.
        // With none, the base property is returned.
        for (int a = body.Stat.BuffStates.Count - 1; a >= 0; a--)
        {
            State.BuffState bState = body.Stat.BuffStates[a];
            if (bState != null)
            {
                if (bState.buffData.BuffEffect == EUtil.BuffEffect.GetFireProperty)
                {
                    return EUtil.MobProperty.Fire;
                }else if (bState.buffData.BuffEffect == EUtil.BuffEffect.GetWindProperty)
                {
                    return EUtil.MobProperty.Wind;
                }else if (bState.buffData.BuffEffect == EUtil.BuffEffect.GetEarthProperty)
                {
                    return EUtil.MobProperty.Earth;
                }else if (bState.buffData.BuffEffect == EUtil.BuffEffect.GetWaterProperty)
                {
                    return EUtil.MobProperty.Water;
                }else if (bState.buffData.BuffEffect == EUtil.BuffEffect.GetNoneProperty)
                {
                    // GetNoneProperty maps to Free.
                    return EUtil.MobProperty.Free;
                }                
            }
        }
        return body.Stat.MyData.eProperty;

    }

    // 버프 리스트에서 턴수가 지난 애들 삭제
    private void CheckRemoveBuff(Body body, bool isDummyTest)
    {
        // First removes non-Action buffs whose TurnC has reached TurnCnt. Then, unless this is a
        // dummy test, counts the remaining buffs per image index in a sorted map and hands it to
        // DeleteBuffEffect: two buffs sharing image 7 give {7: 2}.
        if (body)
        {
            IDictionary<int, int> imageIndex = new SortedDictionary<int, int>();
            for (int a = body.Stat.BuffStates.Count - 1; a >= 0; a--)
            {
                State.BuffState bState = body.Stat.BuffStates[a];
                if (bState != null)
                {
                    if (bState.buffData.TurnCheck != EUtil.BuffTurnCheck.Action && bState.TurnC >= bState.buffData.TurnCnt)
                    {
                        body.Stat.BuffStates.Remove(bState);
                    }
                }
            }

            // Dummy tests stop after the list change and touch no effects.
            if (isDummyTest)
                return;

            // The count is taken over the buffs that survived the removal pass.
            for (int a = body.Stat.BuffStates.Count - 1; a >= 0; a--)
            {
                State.BuffState bState = body.Stat.BuffStates[a];                
                if (imageIndex.ContainsKey(bState.buffData.ImageIndex))
                    imageIndex[bState.buffData.ImageIndex]++;
                else
                    imageIndex.Add(bState.buffData.ImageIndex, 1);                
            }
            body.DeleteBuffEffect(imageIndex);
            imageIndex.Clear();
            imageIndex = null;
        }
    }
   

    /// <summary>
    /// Rounds wrap after 2 back to 0, and the round number is used as the team index, so round n
    /// fields team n of the battle deck.
    /// </summary>
    public void TournamentGameReSetting() {

        CFunc.eGameMode = EUtil.GameMode.BattleReady;

        _heroList.Clear();
        // A round above 2 starts over at 0.
        if (Managers.I.Battle.CurrnetRound > 2)
        {
            Managers.I.Battle.CurrnetRound = 0;
        }

        // MyMonsterSetting falls back to the tutorial lineup if tutorial step 1 is not cleared.
        Managers.I.Mob.MyMonsterSetting(CFunc.GetOption().BattleDeck, Managers.I.Battle.CurrnetRound);

        Managers.I.Mob.ResetHeros();
        // The spawned heroes are hidden right away and their battle-ready flags cleared.
        Managers.I.Mob.HeroNotVisible();


        CFunc.GetHUDC().SetBattleVisible(false);

        // PVP and guild battles alternate which side starts each round; other modes always let the
        // hero side start.
        if (SingletonMono<Managers>.I.Battle.MainBattleType == EUtil.BattleType.Pvp || SingletonMono<Managers>.I.Battle.MainBattleType == EUtil.BattleType.GuildBattle)
        {
            SingletonMono<Managers>.I.Battle.IsNextRoundStartHero = !SingletonMono<Managers>.I.Battle.IsNextRoundStartHero;
            SingletonMono<Managers>.I.Battle.IsHeroTurnCheck = SingletonMono<Managers>.I.Battle.IsNextRoundStartHero;
            
        }
        else
        {
            SingletonMono<Managers>.I.Battle.IsHeroTurnCheck = true;
        }

        // Turn counters restart at 0, which ReSettingHeroBattle's PVP limit reads as the first
        // turn.
        SingletonMono<Managers>.I.Battle.CountMyTurn = 0;
        SingletonMono<Managers>.I.Battle.CountEnemyTurn = 0;
    }

    /// <summary>
    /// Adds value, clamped below at 0 and above at the top skill's cost: SkillData0 for one skill,
    /// SkillData1 for two. Example: cost 5, 4 points and +3 give 5. Dead or dying bodies are left
    /// unchanged.
    /// </summary>
    public void AddHeroSkillPoint(Body body, float value)
    {
        if (body != null)
        {
            if (body && !body.IsDie && !body.IsBeforeDie)
            {
                body.Stat.SkillPoint += value;
                if (body.Stat.SkillPoint < 0f)
                {
                    body.Stat.SkillPoint = 0f;
                }
                else
                {
                    // 스킬 출력 가능 할때 포인트 체크
                    if (body.Stat.MyData.SkillTotalCnt == 1)
                    {
                        if (body.Stat.SkillPoint >= body.Stat.SkillData0.MPConsume)
                        {
                            body.Stat.SkillPoint = body.Stat.SkillData0.MPConsume;
                        }
                    }
                    else if (body.Stat.MyData.SkillTotalCnt == 2)
                    {
                        if (body.Stat.SkillPoint >= body.Stat.SkillData1.MPConsume)
                        {
                            body.Stat.SkillPoint = body.Stat.SkillData1.MPConsume;
                        }
                    }
                }
            }
        }
    }

    // ====================================================================================
    // ====================================================================================
    // ====================================================================================
    // 전체 체력 체크하기 
    // ====================================================================================
    // ====================================================================================
    // ====================================================================================
    // 아군 전체 적전체 몹의 fHp를 첨가해줘야 한다.
    public void TotalMobHpSetting()
    {       
        // Both totals use MaxHP, so they hold capacity rather than remaining health.
        _totalEnemyHp   = CurrentMobTotalMaxHp(false);
        _totalHeroHp    = CurrentMobTotalMaxHp(true);
    }

    // 현재 맥스체력 구하기    
    public float CurrentMobTotalMaxHp(bool isHero)
    {
        // Sums MaxHP over every listed body, dead ones included; entries must not be null.
        List<Body> pList = isHero ? _heroList : _NowBattleEnemyList;
        float fMaxHp = 0f;
        for (int a = 0; a < pList.Count; a++)
        {
            fMaxHp += pList[a].Stat.MaxHP;
        }
        return fMaxHp;
    }

    // 현재 전체 아군 체력.
    public float CurrentMobTotalHp(bool isHero)
    {
        // Sums current HP over every listed body, dead ones included.
        List<Body> pList = isHero ? _heroList : _NowBattleEnemyList;
        float fMaxHp = 0f;
        for (int a = 0; a < pList.Count; a++)
        {
            fMaxHp += pList[a].Stat.HP;
        }
        return fMaxHp;
    }

    // 공격 할 모브가 있는지 어떻게 검사?
    // 피어리스 or 노슬롯 or 다이 or 기타상황. 그냥 스킵하게 만들기.
    public bool IsCanAttackMob(Body attacker, EUtil.TargetType targetType, EUtil.SkillModeType eSKillModeType)
    {
        // body is the side opposite the attacker for every target type.
        List<Body> body = attacker.Hero ? _NowBattleEnemyList : _heroList;
        bool res = false;
        if (targetType == EUtil.TargetType.EnemyTarget)
        {
            // EnemyTarget tries the selected slot first; a live, non-dying, non-blocked body there
            // makes the result true.
            if (SelectEnemyMob != EUtil.MobSlot.None) // 노슬롯이 아닐때
            {
                for (int a = 0; a < body.Count; a++)
                {
                    if (body[a].eSlotNum == SelectEnemyMob)
                    {
                        // 선택 몹이 살아 있을 때
                        if (!body[a].IsBeforeDie && !body[a].IsDie && !BuffDisableDamage(body[a], attacker, eSKillModeType))
                        {
                            res = true;
                        }
                        break; // 선택된 몹만 찾았으면 끝.
                    }
                }
            }

            // If the selected slot failed or none is set, any valid body on that side makes the
            // result true.
            if (!res)
            {
                // 선택된 몹이 죽거나 없으면 다른 몹 찾기.
                for (int a = 0; a < body.Count; a++)
                {
                    if (!body[a].IsBeforeDie && !body[a].IsDie && !BuffDisableDamage(body[a], attacker, eSKillModeType))
                    {
                        res = true;
                        break;
                    }
                }
            }
        }
        else if (targetType == EUtil.TargetType.EnemyRandom || targetType == EUtil.TargetType.TargetNearEnemy)
        {
            // Random and near-target attacks need any valid body on that side.
            for (int a = 0; a < body.Count; a++)
            {
                if (!body[a].IsBeforeDie && !body[a].IsDie && !BuffDisableDamage(body[a], attacker, eSKillModeType))
                {
                    res = true;
                    break;
                }
            }
        }
        else if (targetType == EUtil.TargetType.NotIncludeMeInFriend)
        {
            // NotIncludeMeInFriend needs a living entry other than the attacker, without the
            // damage-block test. Other target types return false.
            for (int a = 0; a < body.Count; a++)
            {
                if (body[a] == attacker) continue;
                if (!body[a].IsBeforeDie && !body[a].IsDie )
                {
                    res = true;
                    break;
                }
            }
        }

        return res;
    }

    // 마그네틱 : 전체몹 지속대미지   
    public void SetDamageMasterSkill(float value, bool isLast)
    {
        // Calls MasterSkillMinusHP on every non-destroyed current enemy, dead or alive.
        for (int a = 0; a < _NowBattleEnemyList.Count; a++)
        {
            Body body = _NowBattleEnemyList[a];
            if (body)
            {
                body.Cal.MasterSkillMinusHP(value, isLast);
            }
        }
    }

    // 특정몹 버프다. isHero에서 false이면 몹이다.
    public void SetMasterBuffHit(SkillData.SkillInfo skillInfo)
    {
        // BuffAttack skills target the heroes; any other attack type targets the current enemies.
        bool isHero = skillInfo.attackType == EUtil.AttackType.BuffAttack;
        List<Body> pList = isHero ? _heroList : _NowBattleEnemyList;

        for (int a = 0; a < pList.Count; a++)
        {
            Body pBody = pList[a];
            if (pBody)
            {
                if (skillInfo.AttackBuffIndex1 != -1)
                {
                    var buffInfo1 = BuffData.I.GetBuffInfo(skillInfo.AttackBuffIndex1);
                    if (buffInfo1.HasValue)
                    {
                        BuffData.BuffTargetInfo TargetInfo = buffInfo1.Value.BuffTargetInfo[0];
                        // The first buff's target filter compares the base eProperty, not
                        // GetMobBuffProperty's result.
                        if (TargetInfo.Property == EUtil.MobProperty.None || pBody.Stat.MyData.eProperty == TargetInfo.Property)
                        {
                            if (TargetInfo.MainType == EUtil.MobMainType.None || pBody.Stat.MyData.eMainType == TargetInfo.MainType)
                            {
                                if (TargetInfo.SubType == EUtil.MobSubType.None || pBody.Stat.MyData.eSubType == TargetInfo.SubType)
                                {
                                    // The body passes itself as the source of its own buff.
                                    pBody.SetBuffHit(skillInfo.AttackBuffIndex1, pBody, false);
                                }
                            }
                        }
                    }                    
                }

                if (skillInfo.AttackBuffIndex2 != -1)
                {
                    var buffInfo2 = BuffData.I.GetBuffInfo(skillInfo.AttackBuffIndex2);
                    if (buffInfo2.HasValue)
                    {
                        BuffData.BuffTargetInfo TargetInfo = buffInfo2.Value.BuffTargetInfo[0];
                        // The second buff's filter uses continue; nothing follows it in the loop
                        // body, so the effect matches the nested form used for the first buff.
                        if (TargetInfo.Property != EUtil.MobProperty.None)
                        {
                            if (pBody.Stat.MyData.eProperty != TargetInfo.Property)
                                continue;
                        }

                        if (TargetInfo.MainType != EUtil.MobMainType.None)
                        {
                            if (pBody.Stat.MyData.eMainType != TargetInfo.MainType)
                                continue;
                        }

                        if (TargetInfo.SubType != EUtil.MobSubType.None)
                        {
                            if (pBody.Stat.MyData.eSubType != TargetInfo.SubType)
                                continue;
                        }

                        pBody.SetBuffHit(skillInfo.AttackBuffIndex2, pBody, false);
                    }
                }
            }
        }
    }

    // 공격자 빼고 모두 색 처리.
    public void FocusTargetVisible(Body attacker, bool visible)
    {
        // Hides or shows the player, each hero other than the attacker and its targets, and the
        // buff effects of non-target enemies; targeted enemies are forced visible.
        if (_MyPlayer != null)
        {            
            _MyPlayer.SetVisible(visible);

        }
        for (int i = 0; i < _heroList.Count; i++)
        {
            Body body = _heroList[i];
            // List.Find returns the matching Body or null, and Unity's bool conversion turns that
            // into a membership test.
            if ((body == attacker) || attacker.TargetList.Find(b => b == body))
                continue;

            body.SetVisible(visible);
            body.HideBuffEffect(visible);            
        }

        for (int i = 0; i < _NowBattleEnemyList.Count; i++)
        {
            Body body = _NowBattleEnemyList[i];
            // Enemies that are not targets keep their model state; only their buff effects follow
            // visible.
            if (attacker.TargetList.Find(b => b == body))        
                body.SetVisible(true);
            else
            {
                body.HideBuffEffect(visible);
            }
        }
    }

    // 슬롯에맞는 주변 몬스터 리스트로 리턴
    public List<Body> GetNearMonsters(Body body)
    {
        // Returns same-side neighbours by slot; an end left at None only matches a body whose slot
        // is None.
        List<Body> bodys = body.Hero ? _heroList : _NowBattleEnemyList;

        List<Body> nearbys = new List<Body>();

        EUtil.MobSlot begin = EUtil.MobSlot.None;
        EUtil.MobSlot end = EUtil.MobSlot.None;

        // For enemies, neighbours are slot value ±1: ONE and FIVE have only the next slot, FOUR
        // and SEVEN only the previous, and EIGHT none. So THREE yields TWO and FOUR.
        if (!body.Hero)
        {
            if (body.eSlotNum == EUtil.MobSlot.FIVE || body.eSlotNum == EUtil.MobSlot.ONE)
            {
                end = body.eSlotNum + 1;
            }
            else if (body.eSlotNum == EUtil.MobSlot.FOUR || body.eSlotNum == EUtil.MobSlot.SEVEN)
            {
                begin = body.eSlotNum - 1;
            }
            else if (body.eSlotNum == EUtil.MobSlot.EIGHT)
            {
                // 주변의 몬스터가 없음
            }
            else
            {
                begin = body.eSlotNum - 1;
                end = body.eSlotNum + 1;
            }
        }
        else
        {
            // For heroes the map is fixed: ONE gives THREE and TWO, TWO gives ONE and FOUR, THREE
            // gives ONE, FOUR gives TWO.
            switch (body.eSlotNum)
            {
                case EUtil.MobSlot.ONE:
                    begin = EUtil.MobSlot.THREE;
                    end = EUtil.MobSlot.TWO;
                    break;
                case EUtil.MobSlot.TWO:
                    begin = EUtil.MobSlot.ONE;
                    end = EUtil.MobSlot.FOUR;
                    break;
                case EUtil.MobSlot.THREE:
                    end = EUtil.MobSlot.ONE;
                    break;
                case EUtil.MobSlot.FOUR:
                    begin = EUtil.MobSlot.TWO;
                    break;
            }
        }

        // Bodies are taken in list order, not begin-then-end order.
        for (int a = 0; a < bodys.Count; a++)
        {
            Body b = bodys[a];
            if (b.eSlotNum == begin || b.eSlotNum == end)
                nearbys.Add(b);
        }

        return nearbys;
    }

    // 슬롯에 맞는 몬스터 구하기
    public Body GetSlotBody(EUtil.MobSlot slot, bool isHero)
    {
        // Same first-match slot search as GetHero or GetNowBattleEnemy, chosen by isHero.
        List<Body> bodys = isHero ? _heroList : _NowBattleEnemyList;
        Body result = null;

        for (int i = 0; i < bodys.Count; i++)
        {
            if (bodys[i].eSlotNum == slot)
            {
                result = bodys[i];
                break;
            }
        }

        return result;
    }

    public void MyTutorialMonsterSetting()
    {
        // Builds four hero records from fixed mob indexes with no account (-1), copying rating,
        // leader skill, avoid, accuracy, property and cost from MobData. Each index must exist
        // there, since .Value is read unchecked.
        MobData.MobInfo? mobInfo;
        mobInfo = null;
        UserManager.HeroInfo hero0 = new UserManager.HeroInfo();
        hero0.MobAccountID = -1;
        hero0.AccountID = -1;
        hero0.MobIndex = 517;        
        mobInfo = MobData.I.GetMobInfo(hero0.MobIndex);
        hero0.Rating = mobInfo.Value.Rating;
        hero0.LeaderSkillIndex = mobInfo.Value.LeaderSkillIndex;
        hero0.Avoid = mobInfo.Value.Avoid;
        hero0.Accuracy = mobInfo.Value.Accuracy;
        hero0.Rating = mobInfo.Value.Rating;
        hero0.eProperty = mobInfo.Value.eProperty;
        hero0.totalValue = 0;
        hero0.LeaderSkillIndex = mobInfo.Value.LeaderSkillIndex; //리더스킬                                               
        hero0.Cost = mobInfo.Value.Cost;
        // Spawned in slots ONE through FOUR with leader buff -1 and a null team effect.
        Managers.I.Mob.CreateHero(0, 0, hero0, EUtil.MobSlot.ONE, -1, null);
        
        UserManager.HeroInfo hero1 = new UserManager.HeroInfo();
        hero1.MobAccountID = -1;
        hero1.AccountID = -1;
        hero1.MobIndex = 510;
        mobInfo = MobData.I.GetMobInfo(hero1.MobIndex);
        hero1.Rating = mobInfo.Value.Rating;
        hero1.LeaderSkillIndex = mobInfo.Value.LeaderSkillIndex;
        hero1.Avoid = mobInfo.Value.Avoid;
        hero1.Accuracy = mobInfo.Value.Accuracy;
        hero1.Rating = mobInfo.Value.Rating;
        hero1.eProperty = mobInfo.Value.eProperty;
        hero1.totalValue = 0;
        hero1.LeaderSkillIndex = mobInfo.Value.LeaderSkillIndex; //리더스킬                                               
        hero1.Cost = mobInfo.Value.Cost;
        Managers.I.Mob.CreateHero(0, 0, hero1, EUtil.MobSlot.TWO, -1, null);
        
        UserManager.HeroInfo hero2 = new UserManager.HeroInfo();
        hero2.MobAccountID = -1;
        hero2.AccountID = -1;
        hero2.MobIndex = 521;
        mobInfo = MobData.I.GetMobInfo(hero2.MobIndex);
        hero2.Rating = mobInfo.Value.Rating;
        hero2.LeaderSkillIndex = mobInfo.Value.LeaderSkillIndex;
        hero2.Avoid = mobInfo.Value.Avoid;
        hero2.Accuracy = mobInfo.Value.Accuracy;
        hero2.Rating = mobInfo.Value.Rating;
        hero2.eProperty = mobInfo.Value.eProperty;
        hero2.totalValue = 0;
        hero2.LeaderSkillIndex = mobInfo.Value.LeaderSkillIndex; //리더스킬                                               
        hero2.Cost = mobInfo.Value.Cost;
        Managers.I.Mob.CreateHero(0, 0, hero2, EUtil.MobSlot.THREE, -1, null);

        UserManager.HeroInfo hero3 = new UserManager.HeroInfo();
        hero3.MobAccountID = -1;
        hero3.AccountID = -1;
        hero3.MobIndex = 507;
        mobInfo = MobData.I.GetMobInfo(hero3.MobIndex);
        hero3.Rating = mobInfo.Value.Rating;
        hero3.LeaderSkillIndex = mobInfo.Value.LeaderSkillIndex;
        hero3.Avoid = mobInfo.Value.Avoid;
        hero3.Accuracy = mobInfo.Value.Accuracy;
        hero3.Rating = mobInfo.Value.Rating;
        hero3.eProperty = mobInfo.Value.eProperty;
        hero3.totalValue = 0;
        hero3.LeaderSkillIndex = mobInfo.Value.LeaderSkillIndex; //리더스킬                                               
        hero3.Cost = mobInfo.Value.Cost;
        Managers.I.Mob.CreateHero(0, 0, hero3, EUtil.MobSlot.FOUR, -1, null);

        // HUD hero buttons are refreshed after all four exist, as in MyMonsterSetting.
        CFunc.GetHUDC().UIHeroSetting();
    }
}
