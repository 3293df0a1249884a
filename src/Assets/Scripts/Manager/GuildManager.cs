/*
 * Keeps the client's guild state: the player's own guild, an enemy guild, a scratch guild, three
 * guild lists (general, search results and rankings), match records, a log of guild-war battles
 * and a scratch member list. Start creates the lists and the own and scratch GuildInfo objects,
 * and Delete clears and nulls them. The clear, lookup and count methods don't null-check, so they
 * depend on Start having run and Delete not having run yet. Lookups are linear scans by guild
 * Index or AccountID. They return null, or Recon for grades, when nothing matches. The rest of the
 * helpers turn enum values into display text with bracketed hex colour tags, sprite names, or a
 * Texture loaded from Resources.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuildManager : MonoBehaviour
{
    // 길드가입자정보
    public class GuildUserBattleInfo
    {
        /// <summary>
        /// Per-member guild-war counters and flags, one instance per GuildUserInfo. IsCanBattle
        /// reads the attack count and join flag, and SortUserInfoAtBlindIndex reads BlindIndex.
        /// </summary>
        public int CanAttackCount;			// 공격횟수
        public int WinOfAttackCount;		// 공격승리횟수
        public int LoseOfAttackCount;		// 공격패배횟수
        public int WinOfDefenseCount;		// 방어승리횟수
        public int LoseOfDefenseCount;		// 방어패배횟수
        public bool IsCanJoinBattle;		// 전투참여여부
        public bool IsPlayingAttackBattle;	// 공격중여부
        public bool IsPlayingDefenseBattle; // 방어중 여부

        /// <summary>
        /// Starts at 1101, and Clear does not reset it, so it keeps whatever was set last.
        /// </summary>
        public int MasterIndex = 1101;		// 마스터토르
        public int TargetAccountID;			// 길드타겟유저
        /// <summary>
        /// Starts at -1, and Clear puts it back to -1. Members still at -1 sort ahead of any member
        /// given a zero or positive index.
        /// </summary>
        public int BlindIndex = -1;		// 블라인드

        /// <summary>
        /// Clear does not reset these four result fields, so after ClearGuildBattle they still hold
        /// the previous battle's values.
        /// </summary>
        public int AttackResultID1;			// 첫번째게임결과
        public int AttackResultID2;			// 두번째게임결과
        public bool AttackResultWin1;		// 첫번째게임결과승패
        public bool AttackResultWin2;		// 두번째게임결과승패

        public bool IsCanAttack()
        {
            // Only a positive count allows an attack. Zero or a negative value both give false.
            return CanAttackCount > 0;
        }

        public bool IsBlind()
        {
            // True while the member has no defense losses and false from the first loss on. For
            // example, 0 losses gives true and 2 losses gives false.
            return LoseOfDefenseCount > 0 ? false : true;
        }

        /// <summary>
        /// Called for each member of MyGuild by ClearGuildBattle. It resets the counters, target,
        /// blind index and all three battle flags.
        /// </summary>
        public void Clear()
        {
            TargetAccountID = 0;
            CanAttackCount = 0;
            WinOfAttackCount = 0;
            LoseOfAttackCount = 0;
            WinOfDefenseCount = 0;
            LoseOfDefenseCount = 0;
            BlindIndex = -1;

            IsPlayingAttackBattle = false;
            IsPlayingDefenseBattle = false;
            IsCanJoinBattle = false;
        }
    }

    // 길드 직급
    public enum GuildMyPosition
    {
        /// <summary>
        /// GetGuildMyPosition and both GetGuildPosition overloads fall back to Recon when no member
        /// matches. CheckGuildMaster counts only JointLeader and Leader as master grades.
        /// </summary>
        Recon = 0,	//정찰
        Elite = 1,	//정예
        JointLeader = 2,  //길드대표
        Leader = 3,  //길드장
    };
    public enum JoinType
    {
        /// <summary>
        /// Both GetGuildJoinString overloads give Secret red-tagged text and give Free and Accept
        /// white-tagged text.
        /// </summary>
        Secret,
        Free,
        Accept, //가입인증
    }
    public enum LeagueType
    {
        /// <summary>
        /// Seven values, Zero to Six. The default _leagueMax of 6 equals the value of Six.
        /// </summary>
        Zero,
        One,
        Two,
        Three,
        Four,
        Five,
        Six
    }
    // getguildinfo 요청 타입 (RevGetguildinfo의 type)
    public enum EnterState
    {
        Ranking = 2,
        join = 3,
    }
    // 일반 유저 정보
    public class GuildUserInfo
    {
        public int AccountID;					// 계정
        public int GuildIndex;					// 길드인덱스
        public int Nation;							// 국가
        public GuildMyPosition Grade;			// 길드 직급
        public int Level;								// 레벨
        public int TotalWin;						// 승리
        public int TotalLose;						// 패배
        public int Contribution;				// 길드 기여도
        public string NickName;					// 이름
        public string JoinTime;					// UTC 가입 시간
        public int IsNew;								// 신입인가
        public LeagueType CurrentSeasonLeague; // 현재 길드 시즌리그
        public GuildUserBattleInfo BattleInfo;	//길드전정보

        public int Ranking;
        public int Tier;
        public int PrivateScore;

        public string RequestTime;

        public GuildUserInfo()
        {
            // Creating BattleInfo here means every new member has one. ClearGuildBattle and
            // IsCanBattle dereference it without a null check.
            BattleInfo = new GuildUserBattleInfo();
        }
    }

    // 길드 정보
    public class GuildInfo
    {
        public int Index;									// 길드 인덱스
        public string Name;								// 길드 이름
        public int MarkA;									// 마크 A
        public int MarkB;									// 마크 B
        public int Nation;								// 제조국
        public int Level;									// 길드 레벨
        public int CurrentUser;						// 현재가입수
        public int MaxUser;								// 최대수
        public JoinType JoinConditionType;		// 가입조건 타입
        public int JoinCondition;					// 가입조건
        public LeagueType League;					// 길드 시즌 리그
        public LeagueType BeforeSeasonLeague;	// 직전시즌 리그
        public int BeforeSeasonRank;				// 직전시즌 순위
        public int BeforeSeasonScore;				// 직전시즌 점수
        public int NationWarScore;				// 국가전 득점
        public string Note;   					  // 노트
        public string CreateTime;					// UTC 길드 생성 시간
        public int MasterAccountID;				// 마스터 어카운트
        public int CurrentRank;
        public int BeforeRank;
        public int WarWinCount;
        public int WarLoseCount;

        public int WarWinScore;
        public int GuildPower;
        /// <summary>
        /// Created by the constructor. ClearGuild, ClearSearchGuild, ClearRankGuild and Delete
        /// empty it before dropping the owning guild.
        /// </summary>
        public List<GuildUserInfo> _guildUsers;

        public int BattleScore;
        public int BattleRewardGold;

        /// <summary>
        /// ClearGuildBattle sets both of these markers back to -1.
        /// </summary>
        public int FirstWinOfAttacker = -1; // 에러방지용 -1 : 미전투, 0 : 상대방, 1 : 나
        public int FirstBattleAttacker = -1; // 에러방지용 -1 : 미전투, 0 : 상대방, 1 : 나

        public GuildInfo()
        {
            _guildUsers = new List<GuildUserInfo>();
        }

        public void SortUserInfoAtBlindIndex()
        {
            // List.Sort is not a stable sort, so members with the same BlindIndex, such as several
            // still at -1, may swap relative order. The order is ascending by BlindIndex.
            _guildUsers.Sort(
                delegate(GuildUserInfo gui1, GuildUserInfo gui2)
                {
                    return gui1.BattleInfo.BlindIndex.CompareTo(gui2.BattleInfo.BlindIndex);
                });
        }
    }

    // 길드대결전적
    public class GuildRecordInfo
    {
        public int RecordIndex;			// 전적인덱스
        public int SeasonIndex;			// 시즌인덱스
        public int Round;						// 라운드
        public int GuildIndexA;			// 길드인덱스A
        public int GuildIndexB;			// 길드인덱스B
        public string GuildNameA;		// 길드이름A
        public string GuildNameB;		// 길드이름B
        public int MarkAA;
        public int MarkAB;
        public int MarkBA;
        public int MarkBB;
        public int ScoreA;
        public int ScoreB;
        public string RecordTime;		// (UTC) 전적시간
        public int UserCountA;
        public int UserCountB;
        public int WinGuildIndex;		// 승리길드인덱스
    }

    public class GuildBattleState
    {
        /// <summary>
        /// One entry in the war log. GetLastBattleStateIndex reads index from the last entry in the
        /// list.
        /// </summary>
        public int index;                 // 해당 배틀의 전투수
        public int attackGuildIndex;      // 공격한 길드인덱스
        public string attackUserNick;     // 공격 유저
        public int defenseGuildIndex;     // 방어한 길드인덱스
        public string defenseUserNick;    // 방어 유저
        public int winGuildIndex;         // 승리한 길드인덱스
        public string time;               // 시간

        public override string ToString()
        {
            string result = string.Empty;
            // Which side is "mine" depends on comparing indices with MyGuild.Index, so MyGuild
            // must be set. For example, with MyGuild.Index 7, attackGuildIndex 7 and winGuildIndex
            // 9, the attacker's nick is mine, the attack text is Text_0 and the result is the red
            // Text_310.
            bool isMineAttack = (SingletonMono<Managers>.I.Guild.MyGuild.Index == attackGuildIndex);
            bool isMineWin = (SingletonMono<Managers>.I.Guild.MyGuild.Index == winGuildIndex);

            string mineNickName = isMineAttack ? attackUserNick : defenseUserNick;
            string enemyNickName = isMineAttack ? defenseUserNick : attackUserNick;
            string attackText = isMineAttack ? LangData.Get("Text_0") : LangData.Get("Text_1");
            // The win text is wrapped in green and the loss text in red. Both end with a white tag
            // so that the text after them goes back to white.
            string winText = isMineWin ? "[00FF00]" + LangData.Get("Text_309") + "[FFFFFF]" : "[FF0000]" + LangData.Get("Text_310") + "[FFFFFF]";

            // The localized format receives five arguments in this order: time, own nick, enemy
            // nick, attack/defense text, result text.
            result = string.Format(LangData.Get("Text_1207"), time, mineNickName, enemyNickName, attackText, winText);
            return result;
        }
    }

    /// <summary>
    /// Scratch member list. SetMasterAccrpt refills it with every member of MyGuild except the
    /// current account.
    /// </summary>
    protected List<GuildUserInfo> _tempUsers;
    protected List<GuildInfo> _Guilds;
    protected List<GuildInfo> _SearchGuilds;
    protected List<GuildInfo> _RankingGuilds;
    /// <summary>
    /// Created empty in Start. ClearGuildBattle, GetGuildUser and IsCanBattle dereference it
    /// directly.
    /// </summary>
    protected GuildInfo _MyGuild;
    protected GuildInfo _TempGuild;
    /// <summary>
    /// Start does not create this one. ClearGuildBattle resets it to null.
    /// </summary>
    protected GuildInfo _EnemyGuild;
    protected List<GuildRecordInfo> _GuildRecord;

    #region GetSet
    /// <summary>
    /// Plain pass-through properties. Assigning null to a list here leaves the clear and lookup
    /// methods without a list to work on, since they don't null-check.
    /// </summary>
    public List<GuildUserInfo> TempUsers
    {
        get { return _tempUsers; }
        set { _tempUsers = value; }
    }

    public List<GuildInfo> Guilds
    {
        get { return _Guilds; }
        set { _Guilds = value; }
    }

    public List<GuildInfo> SearchGuilds
    {
        get { return _SearchGuilds; }
        set { _SearchGuilds = value; }
    }

    public List<GuildInfo> RankingGuilds
    {
        get { return _RankingGuilds; }
        set { _RankingGuilds = value; }
    }
    public GuildInfo MyGuild
    {
        get { return _MyGuild; }
        set { _MyGuild = value; }
    }
    public GuildInfo TempGuild
    {
        get { return _TempGuild; }
        set { _TempGuild = value; }
    }
    public GuildInfo EnemyGuild
    {
        get { return _EnemyGuild; }
        set { _EnemyGuild = value; }
    }
    public List<GuildRecordInfo> GuildRecord
    {
        get { return _GuildRecord; }
        set { _GuildRecord = value; }
    }

    // 리그 최대 클래스
    protected int _leagueMax = 6;
    public int LeagueMax
    {
        get { return _leagueMax; }
        set { _leagueMax = value; }
    }

    protected LeagueType _lType;
    /// <summary>
    /// GetGuildLeagueString reads this value through SingletonMono&lt;Managers&gt;.I.Guild.
    /// </summary>
    public LeagueType lType
    {
        get { return _lType; }
        set { _lType = value; }
    }

    // 가입 수락 최대 수
    protected int _JoinMax = 3;
    public int JoinMax
    {
        get { return _JoinMax; }
        set { _JoinMax = value; }
    }

    // 가입 타입
    protected JoinType _jType;
    public JoinType jType
    {
        get { return _jType; }
        set { _jType = value; }
    }

    //길드 전투력
    protected int _GuildPower;
    public int GuildPower
    {
        get { return _GuildPower; }
        set { _GuildPower = value; }
    }

    //트로피
    protected int _Trophy;
    public int Trophy
    {
        get { return _Trophy; }
        set { _Trophy = value; }
    }

    protected int _isJoin;
    public int isJoin
    {
        get { return _isJoin; }
        set { _isJoin = value; }
    }

    protected List<GuildBattleState> _battleState;
    public List<GuildBattleState> BattleState
    {
        get { return _battleState; }
        set { _battleState = value; }
    }
    #endregion

    /// <summary>
    /// Empty hook for subclasses. The lists are created in Start, not here.
    /// </summary>
    public virtual void Initialize()
    {
    }

    /// <summary>
    /// 길드 정보 지우기
    /// </summary>
    public void ClearGuild()
    {
        // 길드 정보 리스트 클리어
        for( int i=0; i<_Guilds.Count; ++i ) {
            // Each guild's member list is emptied before the outer list is cleared. Any GuildInfo
            // still held elsewhere is left with no members.
            _Guilds[i]._guildUsers.Clear();
        }

        _Guilds.Clear();
    }

    /// <summary>
    /// 검색한 길드 정보 지우기
    /// </summary>
    public void ClearSearchGuild()
    {
        for( int i=0; i<_SearchGuilds.Count; ++i ) {
            _SearchGuilds[i]._guildUsers.Clear();
        }
        _SearchGuilds.Clear();
    }

    /// <summary>
    /// 길드 순위 지우기
    /// </summary>
    public void ClearRankGuild()
    {
        for( int i=0; i<_RankingGuilds.Count; ++i ) {
            _RankingGuilds[i]._guildUsers.Clear();
        }
        _RankingGuilds.Clear();
    }

    /// <summary>
    /// Clears and nulls every list, plus the member lists of MyGuild and TempGuild. It has no null
    /// checks, so it needs Start to have run and can't be called twice. _EnemyGuild is not touched.
    /// </summary>
    public virtual void Delete()
    {
        _Guilds.Clear();
        _Guilds = null;
        _RankingGuilds.Clear();
        _RankingGuilds = null;
        _SearchGuilds.Clear();
        _SearchGuilds = null;
        // The member lists are cleared and nulled while MyGuild and TempGuild are still
        // referenced, and the two guilds themselves are nulled last.
        _MyGuild._guildUsers.Clear();
        _MyGuild._guildUsers = null;
        _TempGuild._guildUsers.Clear();
        _TempGuild._guildUsers = null;
        _battleState.Clear();
        _battleState = null;
        _tempUsers.Clear();
        _tempUsers = null;
        _GuildRecord.Clear();
        _GuildRecord = null;
		
        _MyGuild = null;
        _TempGuild = null;
    }

    // Use this for initialization
    void Start()
    {
        // Unity calls Start before the component's first Update. Any call into the lists before
        // then finds them null.
        _Guilds = new List<GuildInfo>();
        _RankingGuilds = new List<GuildInfo>();
        _SearchGuilds = new List<GuildInfo>();
        _MyGuild = new GuildInfo();
        _TempGuild = new GuildInfo();

        _battleState = new List<GuildBattleState>();
        _tempUsers = new List<GuildUserInfo>();
        _GuildRecord = new List<GuildRecordInfo>();
    }


    /// <summary>
    /// 인덱스로 길드정보 구하기(전체)
    /// </summary>
    public GuildInfo GetSelectGuildInfo(int SelectGuild)
    {
        // Checks the general list first, then search results, then rankings, and the first hit
        // wins. An index that is in both search and ranking lists returns the search copy. It
        // returns null if no list has it.
        GuildInfo tempG = GetGuild(SelectGuild);
        if (tempG == null)
            tempG = GetSearchGuild(SelectGuild);

        if (tempG == null)
            tempG = GetRankingGuild(SelectGuild);
        return tempG;
    }

    /// <summary>
    /// 인덱스로 길드정보 구하기
    /// </summary>
    public GuildInfo GetGuild(int iIndex)
    {
        // Returns the first guild whose Index matches. Duplicates after it are never reached.
        for (int i = 0; i < _Guilds.Count; i++)
        {
            if (_Guilds[i].Index == iIndex)
                return _Guilds[i];
        }
        return null;
    }

    /// <summary>
    /// 검색한 길드 정보 구하기
    /// </summary>
    public GuildInfo GetSearchGuild(int iIndex)
    {
        for (int i = 0; i < _SearchGuilds.Count; i++)
        {
            if (_SearchGuilds[i].Index == iIndex)
                return _SearchGuilds[i];
        }
        return null;
    }

    /// <summary>
    /// 길드 순위 구하기
    /// </summary>
    public GuildInfo GetRankingGuild(int iIndex)
    {
        for (int i = 0; i < _RankingGuilds.Count; i++)
        {
            if (_RankingGuilds[i].Index == iIndex)
                return _RankingGuilds[i];
        }
        return null;
    }

    /// <summary>
    /// 길드 리스트 정보 확인
    /// </summary>
    public bool CheckGetGuildList()
    {
        // An empty list gives false, and any entry gives true. CheckGetRankingGuildList below
        // applies the same test to the ranking list.
        if (_Guilds.Count <= 0)
            return false;

        return true;
    }

    /// <summary>
    /// 길드 랭킹 리스트 정보 확인
    /// </summary>
    public bool CheckGetRankingGuildList()
    {
        if (_RankingGuilds.Count <= 0)
            return false;

        return true;
    }


    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// 리그 클래스 문자 가져오기
    /// </summary>
    public string GetGuildLeagueString()
    {
        string tempString = string.Empty;
        // Reads the league type from the Guild instance on the Managers singleton, not from this
        // object's field. A value outside Zero to Six returns an empty string.
        switch (SingletonMono<Managers>.I.Guild.lType)
        {
            case LeagueType.Zero:
                tempString = "우주컵";
                break;
            case LeagueType.One:
                tempString = "정자동배";
                break;
            case LeagueType.Two:
                tempString = "국무총리배";
                break;
            case LeagueType.Three:
                tempString = "구청장배";
                break;
            case LeagueType.Four:
                tempString = "시장배";
                break;
            case LeagueType.Five:
                tempString = "도지사배";
                break;
            case LeagueType.Six:
                tempString = "월드컵";
                break;
        }
        return tempString;
    }

    public string GetGuildJoinString()
    {
        string tempString = string.Empty;

        // Uses the stored _jType. The overload below takes the type as an argument instead. Both
        // return an empty string for an undefined value.
        switch (_jType)
        {
            case JoinType.Secret:
                tempString = "[ff0000]비공개";
                break;
            case JoinType.Free:
                tempString = "[ffffff]공개";
                break;
            case JoinType.Accept:
                tempString = "[ffffff]인증";
                break;
        }

        return tempString;
    }

    public string GetGuildJoinString(JoinType _j)
    {
        string tempString = string.Empty;

        switch (_j)
        {
            case JoinType.Secret:
                tempString = "[ff0000]비공개";
                break;
            case JoinType.Free:
                tempString = "[ffffff]공개";
                break;
            case JoinType.Accept:
                tempString = "[ffffff]인증";
                break;
        }

        return tempString;
    }

    public string GetGuildMyPositionString(GuildManager.GuildMyPosition g)
    {
        string tempString = string.Empty;
        // An undefined grade value falls through and returns an empty string.
        switch (g)
        {
            case GuildMyPosition.Recon:
                tempString = "정찰요원";
                break;
            case GuildMyPosition.Elite:
                tempString = "정예요원";
                break;
            case GuildMyPosition.JointLeader:
                tempString = "길드대표";
                break;
            case GuildMyPosition.Leader:
                tempString = "길드장";
                break;
        }

        return tempString;
    }
    
    /// <summary>
    /// 길드 리스트 리그클래스 표시
    /// </summary>
    public string GetGuildListCurrentRankMark(LeagueType lType)
    {
        string tempString = string.Empty;
        // Zero to Three map to rank0 to rank3 and Four maps to Unrank. Five and Six reuse the
        // rank2 and rank3 names.
        switch (lType)
        {
            case LeagueType.Zero:
                tempString = "new_guild_rank0";
                break;
            case LeagueType.One:
                tempString = "new_guild_rank1";
                break;
            case LeagueType.Two:
                tempString = "new_guild_rank2";
                break;
            case LeagueType.Three:
                tempString = "new_guild_rank3";
                break;
            case LeagueType.Four:
                tempString = "new_guild_Unrank";
                break;
            case LeagueType.Five:
                tempString = "new_guild_rank2";
                break;
            case LeagueType.Six:
                tempString = "new_guild_rank3";
                break;
        }
        return tempString;
    }

	/// <summary>
    /// 길드 전투 큰 리그클래스 표시
    /// </summary>
    public string GetGuildBigRankMark(LeagueType lType)
    {
        string tempString = string.Empty;
        // Zero to Four map to icons 0 to 4, and Five and Six reuse icon 0. The default branch
        // covers cast values outside the enum and gives the Unrank icon.
        switch (lType)
        {
            case LeagueType.Zero:
                tempString = "icon_guild_rank_0";
                break;
            case LeagueType.One:
                tempString = "icon_guild_rank_1";
                break;
            case LeagueType.Two:
                tempString = "icon_guild_rank_2";
                break;
            case LeagueType.Three:
                tempString = "icon_guild_rank_3";
                break;
            case LeagueType.Four:
                tempString = "icon_guild_rank_4";
                break;
            case LeagueType.Five:
                tempString = "icon_guild_rank_0";
                break;
            case LeagueType.Six:
                tempString = "icon_guild_rank_0";
                break;
			default:
                tempString = "icon_guild_rank_Unrank";
				break;
        }
        return tempString;
    }
	
	/// <summary>
    /// 길드 전투 길드 리그마크 표시
	/// </summary>
    public Texture GetGuildLegueMark(LeagueType lType)
    {
       string tempString = string.Empty;
        switch (lType)
        {
            case LeagueType.Zero:
                tempString = "before_mark_0";
                break;
            case LeagueType.One:
                tempString = "before_mark_1";
                break;
            case LeagueType.Two:
                tempString = "before_mark_2";
                break;
            case LeagueType.Three:
                tempString = "before_mark_3";
                break;
            case LeagueType.Four:
                tempString = "before_mark_4";
                break;
            case LeagueType.Five:
                tempString = "before_mark_5";
                break;
            case LeagueType.Six:
                tempString = "before_mark_6";
                break;
        }

        // Resources.Load returns null when no asset exists at the path, and the as cast gives null
        // for a non-Texture asset, so the caller can receive null.
        Texture tempImg = Resources.Load("Image/Guild/" + tempString, typeof(Texture)) as Texture;
        return tempImg;
    }
	
	/// <summary>
    /// 길드 전투 길드원 리그 클래스 이미지 표시
	/// </summary>
	public string GetGuildUserRankImg(LeagueType lType)
	{
        string tempString = string.Empty;
        // Zero to Three map to single-rank icons 0 to 3 and Four maps to Unrank. Five and Six
        // reuse icon 0.
        switch (lType)
        {
            case LeagueType.Zero:
                tempString = "icon_single_rank_0";
                break;
            case LeagueType.One:
                tempString = "icon_single_rank_1";
                break;
            case LeagueType.Two:
                tempString = "icon_single_rank_2";
                break;
            case LeagueType.Three:
                tempString = "icon_single_rank_3";
                break;
            case LeagueType.Four:
                tempString = "icon_single_Unrank";
                break;
            case LeagueType.Five:
                tempString = "icon_single_rank_0";
                break;
            case LeagueType.Six:
                tempString = "icon_single_rank_0";
                break;
        }
        return tempString;
    }

    /// <summary>
    /// 길드전 초기화
    /// </summary>
    public void ClearGuildBattle()
    {
        // Resets guild-war state: drops the enemy guild, empties the battle log, zeroes score and
        // reward gold, resets the first-battle markers and clears each member's BattleInfo. It
        // also nulls the rematch and other-user data held by other managers. It needs MyGuild to
        // be non-null.
        _EnemyGuild = null;
        _battleState.Clear();
        MyGuild.BattleScore = 0;
        MyGuild.BattleRewardGold = 0;

        MyGuild.FirstWinOfAttacker = -1;
        MyGuild.FirstBattleAttacker = -1;

        for (int i = 0; i < MyGuild._guildUsers.Count; ++i)
        {
            MyGuild._guildUsers[i].BattleInfo.Clear();
        }

        SingletonMono<Managers>.I.Battle.reBattleInfo = null;
        SingletonMono<Managers>.I.UserInfo.OtherUserInfoData = null;
    }

    public bool CheckGuildMaster()
    {
        // Returns true only when the logged-in account matches a member graded JointLeader or
        // Leader. A null MyGuild or no match gives false.
        if (MyGuild == null)
            return false;

        for (int i = 0; i < MyGuild._guildUsers.Count; i++)
        {
            if (MyGuild._guildUsers[i].Grade == GuildMyPosition.JointLeader ||
                MyGuild._guildUsers[i].Grade == GuildMyPosition.Leader)
            {
                if (SingletonMono<Managers>.I.UserInfo.AccountID == MyGuild._guildUsers[i].AccountID)
                    return true;
            }
        }

        return false;
    }

    public GuildUserInfo GetGuildUser(int AccountID)
    {
        // Returns the first member of MyGuild with the account, or null. The overload below
        // searches a given guild instead.
        for (int i = 0; i < MyGuild._guildUsers.Count; i++)
        {
            if (AccountID == MyGuild._guildUsers[i].AccountID)
                return MyGuild._guildUsers[i];
        }

        return null;
    }

    public GuildUserInfo GetGuildUser(GuildInfo gInfo, int AccountID)
    {
        for(int i=0; i<gInfo._guildUsers.Count; ++i) {
            if(AccountID == gInfo._guildUsers[i].AccountID)
                return gInfo._guildUsers[i];
        }

        return null;
    }

    public GuildMyPosition GetGuildMyPosition()
    {
        // Returns Recon both for a real Recon member and for an account that isn't found. The
        // result alone can't tell these two apart.
        if (MyGuild == null)
            return GuildMyPosition.Recon;

        for (int i = 0; i < MyGuild._guildUsers.Count; i++)
        {
            if (SingletonMono<Managers>.I.UserInfo.AccountID == MyGuild._guildUsers[i].AccountID)
                return MyGuild._guildUsers[i].Grade;
        }

        return GuildMyPosition.Recon;
    }

    /// <summary>
    /// Same lookup as GetGuildMyPosition, but for any account in MyGuild.
    /// </summary>
    public GuildMyPosition GetGuildPosition(int AccountID)
    {
        if (MyGuild == null)
            return GuildMyPosition.Recon;

        for (int i = 0; i < MyGuild._guildUsers.Count; i++)
        {
            if (AccountID == MyGuild._guildUsers[i].AccountID)
                return MyGuild._guildUsers[i].Grade;
        }
        return GuildMyPosition.Recon;
    }

    public GuildMyPosition GetGuildPosition(GuildInfo gInfo, int AccountID)
    {
        // Same as above, but the search runs over the given guild, and a null guild also falls
        // back to Recon.
        if (gInfo == null)
            return GuildMyPosition.Recon;

        for (int i = 0; i < gInfo._guildUsers.Count; i++)
        {
            if (AccountID == gInfo._guildUsers[i].AccountID)
                return gInfo._guildUsers[i].Grade;
        }
        return GuildMyPosition.Recon;
    }

    public int GetLastBattleStateIndex()
    {
        // Takes the index field of the last entry in list order, not the largest value. Entries
        // with indices 1, 5 and 2 give 2. An empty log gives 0.
        if (_battleState.Count > 0)
            return _battleState[_battleState.Count - 1].index;
        else
        {
            return 0;
        }
    }

    public bool IsCanBattle(int AccountID)
    {
        // Looks up the account in the own guild through the Managers singleton.
        List<GuildUserInfo> tempInfo = SingletonMono<Managers>.I.Guild.MyGuild._guildUsers;

        for (int i = 0; i < tempInfo.Count; i++)
        {
            GuildUserInfo tempUser = tempInfo[i];
            if (tempUser.AccountID == AccountID)
            {
                // Both conditions must hold. A member with IsCanJoinBattle true but CanAttackCount
                // 0 gives false.
                if (tempUser.BattleInfo.IsCanJoinBattle && tempUser.BattleInfo.IsCanAttack())
                {
                    return true;
                }
                else
                {
                    // Stops at the first member with the account, so later duplicates are not
                    // checked. An account that isn't found also gives false.
                    break;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// 마스터 위임
    /// </summary>
    public void SetMasterAccrpt()
    {
        // TempUsers is rebuilt with every other member of MyGuild before the master-entrust popup
        // opens.
        TempUsers.Clear();
        for (int i = 0; i < _MyGuild._guildUsers.Count; i++)
        {
            if (SingletonMono<Managers>.I.UserInfo.AccountID != _MyGuild._guildUsers[i].AccountID)
            {
                _tempUsers.Add(_MyGuild._guildUsers[i]);
            }
        }

        UIPopupDataList.SetActive(true, UIPopupDataList.PopupType.MasterEntrust, EUtil.PopType.Decide, "마스터위임", "마스터를 위임하세요", "OK", "YES", "NO");
    }
}
