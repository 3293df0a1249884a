/*
 * Holds the signed-in player's client-side state: profile and progress numbers, currencies, the
 * hero roster, dungeon progress, the hero book, friend, raid and PvP lists, and three decks that
 * each hold three four-slot teams. Start calls ClearInit, which resets every scalar, empties or
 * creates every list, clears the mail manager's counters, rebuilds blank decks through InitDeck
 * and makes a fresh TimeBonus. Delete later clears and nulls most of those lists, so the
 * list-scanning methods need ClearInit to have run since the last Delete. Query methods scan the
 * lists in order and return a match, or null, -1, 0 or false when none is found. Deck-editing
 * methods change HeroDeckInfos in place and most of them then send the change through Managers'
 * Web. Update counts down the action point timer once per second while logged in, and several
 * methods read this data through SingletonMono<Managers>.I.UserInfo instead of this instance.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class UserManager : MonoBehaviour
{
    public string UserID;
    public string NickName;
    public string FConnect;
    public string LConnect;
    public int UserLevel;
    public string LastField;
    public int Difficult;
    /// <summary>
    /// ClearInit starts this at 2, not 0.
    /// </summary>
    public int LeagueNum;
    /// <summary>
    /// ClearInit starts this at 3, not 0.
    /// </summary>
    public int LeagueRanking;
    public int AccountID;
    public int LeaderSlot;
    public int IsAllQuestClear;
    public int QuestNum;
    public bool RevCheck;
    public bool HunterBtnClick;
    /// <summary>
    /// ClearInit starts this at 60.
    /// </summary>
    public int HuntTime;
    public int HuntCount;
    public int HuntFailCount;
    public int Nation;
    public bool IsGuild;
    public int GuildIndex;
    public int AllDungeonClearCount;
    public int IsAllDungeonClear;
    public int SeasonIndex;
    public int TotalRound;
    public int CurrentRound;
    public int ManufactureStone;
    public int Tier;
    public int TeamCost;
    public int DuelRanking;
    public int DuelScore;
    public int DuelWin;
    public int DuelLose;
    public int DuelWinningStreak;
    public double DuelTime;
    public bool IsOpenRealPvp;
    public bool IsBeforeDuelJoin;
    public bool IsBeforeRewardShow;
    public int BeforeDuelRanking;
    public int BeforeDuelScore;
    public int BeforeDuelGrade;
    public float BeforeDuelPercent;
    public int LikeCount;
    public double CanRefreshRankingTime;
    public bool ReceivedRecordData;
    public int DuelUseCount;
    public int DuelMaxUseCount;
    public bool IsDuelJoin;
    public bool RevActionPointCheck;
    /// <summary>
    /// UpdateActionPoint only runs its countdown while CurrentActionPoint is below this value.
    /// </summary>
    public int MaxActionPoint;
    /// <summary>
    /// Seconds left until the next action point; ClearInit starts it at 300 and UpdateActionPoint
    /// lowers it by 1 for each second that passes.
    /// </summary>
    public int ActionPointRemainTime;
    public int JoinCount;
    public int IsEnd;
    public int SelectMasterIndex;
    public int ClearChapterIndex;
    public int ClearDungeonIndex;
    /// <summary>
    /// ClearInit empties this list and Delete nulls it.
    /// </summary>
    public List<int> Tutorials;
    /// <summary>
    /// ClearInit allocates 13 flags if the array is empty; otherwise it keeps the current length
    /// and sets every flag to false. isNewContent reports whether any flag is set.
    /// </summary>
    public bool[] IsContent;
    public int IsDungeonOpenEffect;
    public bool IsDungeonBossOpenEffect;
    public bool IsChapterOpenEffect;
    public bool isDungeonRePlay;
    public int DailyMaxJoinCount;
    public int DailyJoinCount;
    public bool isCapture;
    public int CurrentMasterSkillPoint;
    public int MaxMasterSkillPoint;
    public int FirstMasterIndex;
    public int DailyEventDay;
    public bool RecvDailyEventGift;
    public double MonthRemainTime;
    public int Lang;
    public int ChannelNumber;
    public bool IsNewFriendRaid;
    public bool IsNewPost;
    public bool IsRequestFriend;
    public bool IsPvPCount;
    public bool IsFreeProduct;
    public bool IsCanDeleteFriend;
    public int DailyDungeonVideoCount;
    public int Gold;
    public int Ohoo;
    public int Exp;
    public int CurrentActionPoint;
    public int FriendShipPoint;
    public int FriendshipPointOfTotay;
    public int ReputationPoint;
    public int ClearTicket;
    public int DuelCoin;
    public int RaidCoin;
    public int EvolutionStoneBlue;
    public int EvolutionStoneRed;
    public int EvolutionStoneOrange;
    public int EvolutionStoneGreen;
    public int EvolutionStoneGray;
    public List<int> MasterIndexs;
    public List<Item> Inventory;
    private List<PieceDungeonInfo> _pieceDungeonInfo;
    private List<FriendInfo> _gameFriends;
    private List<FriendInfo> _requestFriends;
    private List<FriendInfo> _recommendFriends;
    private List<FriendInfo> _guildFriends;
    private List<BossRaidUserInfo> _BossRaidUserInfos;
    private List<BossRaidInfo> _BossRaidInfos;
    protected List<Dungeoninfo> _Dungeoninfos;
    protected List<HeroInfo> _heros;
    protected List<HeroInfo> _tempheros;
    protected List<LeagueDifficultInfo> _leagueDifficultInfo;
    protected OtherUserInfo _otherUserInfoData;
    private List<PvpRankInfo> _pvpAllRankUserInfos;
    private List<PvpRankInfo> _pvpNationRankUserInfos;
    private List<PvpRankInfo> _pvpRecordInfos;
    protected List<HeroBook> _heroBook;
    protected List<HeroBookPiece> _heroBookPiece;
    protected List<DuelSelectInfo> _duelSelectInfo;
    /// <summary>
    /// Filled by InitDeck with 3 decks of 3 teams. Most deck methods find a deck or team by its
    /// index field rather than its position, but some overloads index the arrays by position
    /// directly.
    /// </summary>
    public DeckInfo[] HeroDeckInfos;
    /// <summary>
    /// Read-only from outside through timeBonus; ClearInit replaces it with a new instance each
    /// time it runs.
    /// </summary>
    protected TimeBonus _timeBonus;

    /// <summary>
    /// One owned or displayed hero. The six stat properties work out the hero's level-scaled values
    /// from MobData's base entry for MobIndex.
    /// </summary>
    [Serializable]
    public class HeroInfo
    {
        /// <summary>
        /// Key used by GetHero and by every deck slot and leaderIndex in this class; -1 means no
        /// hero.
        /// </summary>
        public int MobAccountID = -1;
        /// <summary>
        /// OtherTeamInfo.IsEmpty and the OtherUserInfo overload of GetAttributeTeamValue treat -1
        /// here as an empty slot.
        /// </summary>
        public int AccountID = -1;
        public int MobLevel = 1;
        public int MaxLevel = 1;
        public int LeaderSkillIndex;
        /// <summary>
        /// Four passive skill slots, each starting at -1.
        /// </summary>
        public int[] PassvieSkillIndexs = { -1, -1, -1, -1 };
        public int MobExp;
        public int MobIndex = -1;
        public int Cost;
        public bool IsNew;
        public int Rating = 1;
        /// <summary>
        /// Scratch sort key that GetAutoDeckSetting writes before it sorts the roster strongest
        /// first.
        /// </summary>
        public float totalValue = 0;
        public EUtil.MobProperty eProperty;
        public int EquipItem0 = -1;
        public int EquipItem1 = -1;
        public int EquipItem2 = -1;
        public int IsLock = 0;
        public float Avoid;
        public float Accuracy;
        /// <summary>
        /// Nullable cache of the MobData entry, filled the first time a stat property finds one.
        /// </summary>
        private MobData.MobInfo? pMobInfo;


        /// <summary>
        /// Fills the cache only while it is still null, so a failed lookup is tried again on the
        /// next call, but once an entry is found it is kept and never fetched again in this class,
        /// even if MobIndex changes later.
        /// </summary>
        private bool IsFindMobInfo()
        {
            if (pMobInfo == null)
                pMobInfo = MobData.I.GetMobInfo(MobIndex);
            if (pMobInfo != null)
                return true;

            return false;
        }

        /// <summary>
        /// Levels above 20 add a second growth step. For example, MobLevel 25 gives 5, and MobLevel
        /// 20 or lower gives 0.
        /// </summary>
        int ResLevel()
        {
            if (MobLevel > 20)
                return MobLevel - 20;
            else
                return 0;
        }

        /// <summary>
        /// Base Attack plus (MobLevel - 1) times step 1, plus ResLevel times step 2, with each
        /// product cut to int on its own. For example, base 100, step1 3.5, step2 5 and level 25
        /// give 100 + 84 + 25 = 209. It returns 0 when MobData has no entry for MobIndex.
        /// </summary>
        public int Attack
        {
            get
            {
                int att = 0;
                if (IsFindMobInfo())
                    att = pMobInfo.Value.Attack + (int)((MobLevel - 1) * pMobInfo.Value.AttIncreaseStep1) + (int)(ResLevel() * pMobInfo.Value.AttIncreaseStep2);
                return att;
            }
        }
        /// <summary>
        /// Same two-step growth as Attack, using the Defense base and steps; 0 when no MobData
        /// entry is found.
        /// </summary>
        public int Defense
        {
            get
            {
                int def = 0;
                if (IsFindMobInfo())
                    def = pMobInfo.Value.Defense + (int)((MobLevel - 1) * pMobInfo.Value.DefIncreaseStep1) + (int)(ResLevel() * pMobInfo.Value.DefIncreaseStep2);
                return def;
            }
        }
        /// <summary>
        /// Same two-step growth as Attack, using the Hp base and steps; 0 when no MobData entry is
        /// found.
        /// </summary>
        public int Hp
        {
            get
            {
                int hp = 0;
                if (IsFindMobInfo())
                    hp = pMobInfo.Value.Hp + (int)((MobLevel - 1) * pMobInfo.Value.HPIncreaseStep1) + (int)(ResLevel() * pMobInfo.Value.HPIncreaseStep2);
                return hp;
            }
        }
        /// <summary>
        /// Float version of the growth formula with no truncation, so a step of 0.1 at level 11
        /// adds exactly 1.0; 0 when no entry is found.
        /// </summary>
        public float CriticalPercent
        {
            get
            {
                float criticalPercent = 0;
                if (IsFindMobInfo())
                    criticalPercent = pMobInfo.Value.CriticalPercent + ((MobLevel - 1) * pMobInfo.Value.CCIncreaseStep1) + (ResLevel() * pMobInfo.Value.CCIncreaseStep2);
                return criticalPercent;
            }
        }
        /// <summary>
        /// Same float growth formula on the critical damage base and steps.
        /// </summary>
        public float CriticalDamage
        {
            get
            {
                float criticalDmg = 0;
                if (IsFindMobInfo())
                    criticalDmg = pMobInfo.Value.CriticalDamage + ((MobLevel - 1) * pMobInfo.Value.CDRIncreaseStep1) + (ResLevel() * pMobInfo.Value.CDRIncreaseStep2);
                return criticalDmg;
            }
        }
        /// <summary>
        /// Same float growth formula on the critical resist base and steps.
        /// </summary>
        public float CriticalResist
        {
            get
            {
                float criticalDmg = 0;
                if (IsFindMobInfo())
                    criticalDmg = pMobInfo.Value.CriticalResist + ((MobLevel - 1) * pMobInfo.Value.CRIncreaseStep1) + (ResLevel() * pMobInfo.Value.CRIncreaseStep2);
                return criticalDmg;
            }
        }
    }


    /// <summary>
    /// Profile, three teams and inventory of another player. AddPvpRecordInfo copies it into a
    /// record, and one overload of GetAttributeTeamValue totals its team stats.
    /// </summary>
    [Serializable]
    public class OtherUserInfo
    {
        public int accountID;
        public int masterIndex;
        public string nickname;
        public int level;
        public int Nation;
        public int DuelScore;
        public int ReputationPoint;
        public int Tier;
        public int LikeCount;
        public bool IsGuild;
        public string GuildName;
        public int MarkA;
        public int MarkB;
        public GuildManager.LeagueType League;
        public bool IsBoforeDuelJoin;
        public int CurrentRank;
        public int DuelRank;
        public float DuelPercent;
        public OtherTeamInfo[] deckInfos;
        public List<Item> Inventory;
        /// <summary>
        /// Creates all three team objects up front, so deckInfos[0] to deckInfos[2] are not null
        /// after construction, while their hero slots still are.
        /// </summary>
        public OtherUserInfo()
        {
            deckInfos = new OtherTeamInfo[3];
            for (int i = 0; i < 3; i++)
                deckInfos[i] = new OtherTeamInfo();

            Inventory = new List<Item>();

            IsGuild = false;
            IsBoforeDuelJoin = false;
        }

        /// <summary>
        /// Matches on ItemAccountID, not list position, and returns the first match, or null when
        /// the list is null or has no match.
        /// </summary>
        public Item GetItem(int index)
        {
            if (Inventory == null)
                return null;

            foreach (Item item in Inventory)
            {
                if (item.ItemAccountID == index)
                    return item;
            }
            return null;
        }
    }

    /// <summary>
    /// One team of another player; its four hero slots start null until they are filled.
    /// </summary>
    public class OtherTeamInfo
    {
        public int leaderMobAccountID;
        public HeroInfo[] heros;
        public OtherTeamInfo()
        {
            heros = new HeroInfo[4];
        }

        /// <summary>
        /// True only when every one of the four slots is null or holds a hero whose AccountID is
        /// -1; a single real hero in any slot makes it false.
        /// </summary>
        public bool IsEmpty()
        {
            if (heros[0] == null || heros[0].AccountID == -1)
            {
                if (heros[1] == null || heros[1].AccountID == -1)
                {
                    if (heros[2] == null || heros[2].AccountID == -1)
                    {
                        if (heros[3] == null || heros[3].AccountID == -1)
                            return true;
                    }
                }
            }
            return false;
        }
    }

    public class LeagueDifficultInfo
    {
        public int LeagueNum;
        public int Difficult;
        public int LeagueRank;
        public LeagueDifficultInfo()
        {

        }
    }

    /// <summary>
    /// One dungeon progress entry. The constructor marks chapter, dungeon and clear level as -1
    /// until they are filled.
    /// </summary>
    public class Dungeoninfo
    {
        public int ChapterIndex;
        public int DungeonIndex;
        public int ClearLevel;
        public int IsChapterClear;    //현재 챕터에 대해 모두 완료 했는지 확인용
        public int IsChapterGetReward;
        public int DungeonRotateClearIndex;
        public int DungeonRotateClearCount;


        public Dungeoninfo()
        {
            ChapterIndex = -1;
            DungeonIndex = -1;
            ClearLevel = -1;
            IsChapterClear = 0;
            IsChapterGetReward = 0;
            DungeonRotateClearIndex = 0;
            DungeonRotateClearCount = 0;
        }
    }

    /// <summary>
    /// One boss raid. GetBossRaidAccountID, GetBossRaidInfo and GetBossRaidInfoFromRaidIndex look
    /// these up by AccountID or Index.
    /// </summary>
    public class BossRaidInfo
    {
        public int Index;
        public int AccountID;
        public string NickName;
        public int BossMobIndex;
        public int BossTotalHP;
        public int BossRemainHP;
        public int JoinUserCount;
        public int Level;
        public int RemainTime;
        public float cTime;
        public int IsActive;
        public EUtil.BossRaidState bState;


        public BossRaidInfo()
        {
            Index = 0;
            AccountID = 0;
            NickName = string.Empty;
            BossMobIndex = 0;
            BossTotalHP = 0;
            BossRemainHP = 0;
            JoinUserCount = 0;
            Level = 0;
            RemainTime = 0;
            cTime = 0f;
            IsActive = 0;
            bState = EUtil.BossRaidState.None;
        }
    }

    public class BossRaidUserInfo
    {
        public int MasterIndex;		//군주 번호
        public int Level;			//레벨
        public string NickName;		//닉네임
        public int TotalHit;		//공격량					

        public BossRaidUserInfo()
        {
            MasterIndex = 0;
            Level = 0;
            NickName = string.Empty;
            TotalHit = 0;
        }
    }

    /// <summary>
    /// One friend or ranking entry. MarkA and MarkB start at -1 and the league defaults to
    /// LeagueType.One.
    /// </summary>
    public class FriendInfo
    {
        public int MasterIndex;             //마스터 번호
        public int AccountID;               //계정 번호
        public int Level;                   //레벨
        public string NickName;             //닉네임
        public int LastAcessTime;           //최근 접속 시간
        public double GiftRemainSecond;     //우호도 선물 카운트
        public int Nation;
        public int DuelScore;
        public int ReputationPoint;
        public bool IsGuild;
        public int MarkA;
        public int MarkB;
        public GuildManager.LeagueType BeforeSeasonLeague;


        public FriendInfo()
        {
            LastAcessTime = 0;
            GiftRemainSecond = 0;
            AccountID = 0;
            Level = 1;
            NickName = string.Empty;
            DuelScore = 0;
            ReputationPoint = 0;
            Nation = 0;
            IsGuild = false;
            MarkA = -1;
            MarkB = -1;
            BeforeSeasonLeague = GuildManager.LeagueType.One;
        }
    }

    /// <summary>
    /// Join limits and per-difficulty clear flags of one piece dungeon. ResetPieceDungeon refills
    /// JoinCount and MaxJoinCount.
    /// </summary>
    public class PieceDungeonInfo
    {
        public int DungeonIndex;
        public int JoinCount;
        public int MaxJoinCount;
        public int IsEasyClear;
        public int IsNormalClear;
        public int IsHardClear;


        public PieceDungeonInfo()
        {
            DungeonIndex = 0;
            JoinCount = 0;
            MaxJoinCount = 0;
            IsEasyClear = 0;
            IsNormalClear = 0;
            IsHardClear = 0;
        }
    }

    /// <summary>
    /// One reward line. The default constructor marks SubIndex -1 and both enums as None.
    /// </summary>
    public class RewardItem
    {
        public EUtil.RewardType rType;
        public int SubIndex;
        public int Value;
        public EUtil.RewardReceiveType ReceiveType;

        public RewardItem()
        {
            rType = EUtil.RewardType.None;
            SubIndex = -1;
            Value = 0;
            ReceiveType = EUtil.RewardReceiveType.None;
        }
        public RewardItem(EUtil.RewardType rType, int SubIndex, int Value, EUtil.RewardReceiveType ReceiveType)
        {
            this.rType = rType;
            this.SubIndex = SubIndex;
            this.Value = Value;
            this.ReceiveType = ReceiveType;
        }
    }

    /// <summary>
    /// Serves as both a ranking row and a match record. AddPvpRecordInfo fills IsWin, IsAIBattle
    /// and Time for records.
    /// </summary>
    public class PvpRankInfo
    {
        public bool IsAIBattle;
        public bool IsWin;
        public int AccountID = -1;
        public int Level;
        public int MasterIndex;
        public int ReputationPoint;
        public int DuelScore;
        public int Nation;
        public bool IsGuild = false;
        public int MarkA;
        public int MarkB;
        public GuildManager.LeagueType BeforeSeasonLeague = GuildManager.LeagueType.One;
        public string NickName = string.Empty;
        public string Time = string.Empty;


        public PvpRankInfo()
        {

        }
    }

    public class DuelSelectInfo
    {
        public int SelectLevel;
        public int Nation;
        public int AccountID;
        public int MasterIndex;
        public int Level;
        public int DuelScore;
        public string Nickname;
        public bool IsGuild;
        public int MarkA;
        public int MarkB;
        public GuildManager.LeagueType BeforeSeasonLeague;


        public DuelSelectInfo()
        {
            SelectLevel = 0;
            Nation = 0;
            AccountID = 0;
            MasterIndex = 0;
            Level = 0;
            DuelScore = 0;
            Nickname = string.Empty;
            IsGuild = false;
            MarkA = -1;
            MarkB = -1;
            BeforeSeasonLeague = GuildManager.LeagueType.One;
        }
    }

    /// <summary>
    /// Hero book entry for one species. Is20Lv and IsReward stay -1 until set, and the readers here
    /// only treat a value of 1 as set.
    /// </summary>
    public class HeroBook
    {
        public int MobIndex;
        public int Is20Lv;
        public int IsReward;
        public bool IsNew;

        public HeroBook()
        {
            MobIndex = -1;
            Is20Lv = -1;
            IsReward = -1;
            IsNew = false;
        }
    }

    /// <summary>
    /// Piece count per species; Count starts at -1 when built with the default constructor.
    /// </summary>
    public class HeroBookPiece
    {
        public int MobIndex;
        public int Count;

        public HeroBookPiece()
        {
            MobIndex = -1;
            Count = -1;
        }
    }

    public int DuelSeasonIndex = -1;

    /// <summary>
    /// One team of four hero slots. Any negative slot value counts as empty, and leaderIndex holds
    /// the MobAccountID of the leader or -1.
    /// </summary>
    public class teamInfo
    {
        public int index = -1;
        public int leaderIndex = -1;
        public int mobAccountIndex0 = -1;
        public int mobAccountIndex1 = -1;
        public int mobAccountIndex2 = -1;
        public int mobAccountIndex3 = -1;


        /// <summary>
        /// Slot numbers outside 0 to 3 count as empty, so IsEmpty(4) returns true.
        /// </summary>
        public bool IsEmpty(int slotIndex)
        {
            switch (slotIndex)
            {
                case 0: return mobAccountIndex0 < 0;
                case 1: return mobAccountIndex1 < 0;
                case 2: return mobAccountIndex2 < 0;
                case 3: return mobAccountIndex3 < 0;
                default: return true;
            }
        }

        /// <summary>
        /// True only when all four slots are negative.
        /// </summary>
        public bool IsAllEmpty()
        {
            if (IsEmpty(0) && IsEmpty(1) && IsEmpty(2) && IsEmpty(3))
                return true;
            else
                return false;
        }

    }

    /// <summary>
    /// One deck: its index field and three teams, as built by InitDeck.
    /// </summary>
    public class DeckInfo
    {
        public int index;
        public teamInfo[] teamInfos;
    }

    public class TimeBonusReward
    {
        public int targetIndex;
        public EUtil.RewardType rType;
        public int subIndex;
        public int nValue;
    }

    /// <summary>
    /// Time bonus progress; ClearInit makes a fresh one with these defaults.
    /// </summary>
    public class TimeBonus
    {
        public float initRemainTime = 0f;               //시작시 남은시간(초)
        public float targetRemainTime = 0f;             //타겟시간 남은시간(초)
        public int targetIndex = 0;                     //타겟번호
        public int isRecvLastTarget = 0;                //마지막 타겟 받았는가?
        public int mobIndex = -1;                       //마지막 타겟 몬스터 번호
        public List<TimeBonusReward> rewardInfos = new List<TimeBonusReward>();
    }

    //클랜닌자 같은 내가 가진 모든 내용
    public List<PieceDungeonInfo> PDungeonInfo
    {
        get { return _pieceDungeonInfo; }
        set { _pieceDungeonInfo = value; }
    }

    public List<FriendInfo> GameFriends
    {
        get { return _gameFriends; }
        set { _gameFriends = value; }
    }
    public List<FriendInfo> RequestFriends
    {
        get { return _requestFriends; }
        set { _requestFriends = value; }
    }
    public List<FriendInfo> RecommendFriends
    {
        get { return _recommendFriends; }
        set { _recommendFriends = value; }
    }
    public List<FriendInfo> GuildFriends
    {
        get { return _guildFriends; }
        set { _guildFriends = value; }
    }

    public List<BossRaidUserInfo> BossRaidUserInfos
    {
        get { return _BossRaidUserInfos; }
        set { _BossRaidUserInfos = value; }
    }

    public List<BossRaidInfo> BossRaidInfos
    {
        get { return _BossRaidInfos; }
        set { _BossRaidInfos = value; }
    }

    public List<Dungeoninfo> Dungeoninfos
    {
        get { return _Dungeoninfos; }
        set { _Dungeoninfos = value; }
    }

    public List<HeroInfo> Heros
    {
        get { return _heros; }
        set { _heros = value; }
    }

    public List<HeroInfo> TempHeros
    {
        get { return _tempheros; }
        set { _tempheros = value; }
    }

    public List<LeagueDifficultInfo> _LeagueDifficultInfo
    {
        get { return _leagueDifficultInfo; }
        set { _leagueDifficultInfo = value; }
    }

    public OtherUserInfo OtherUserInfoData
    {
        get { return _otherUserInfoData; }
        set { _otherUserInfoData = value; }
    }

    public List<PvpRankInfo> PvpAllRankUserInfos
    {
        get { return _pvpAllRankUserInfos; }
        set { _pvpAllRankUserInfos = value; }
    }

    public List<PvpRankInfo> PvpNationRankUserInfos
    {
        get { return _pvpNationRankUserInfos; }
        set { _pvpNationRankUserInfos = value; }
    }

    public List<PvpRankInfo> PvpRecordInfos
    {
        get { return _pvpRecordInfos; }
        set { _pvpRecordInfos = value; }
    }

    /// <summary>
    /// Read-only; only ClearInit and Delete change which list backs it.
    /// </summary>
    public List<HeroBook> heroBook
    {
        get { return _heroBook; }
    }

    public List<HeroBookPiece> heroBookPiece
    {
        get { return _heroBookPiece; }
    }

    public List<DuelSelectInfo> duelSelectInfo
    {
        get { return _duelSelectInfo; }
    }

    public TimeBonus timeBonus
    {
        get { return _timeBonus; }
    }

    public int CurrentHeroInvenCount = 100;

    /// <summary>
    /// Empty here; a derived class can override it.
    /// </summary>
    public virtual void Initialize()
    {

    }

    /// <summary>
    /// Each list is cleared before it is nulled, so other holders of the same list instance also
    /// see it emptied. All these lists must be non-null, so ClearInit has to have run first.
    /// MasterIndexs, the duel select list, the time bonus and the other-user data are left as they
    /// are.
    /// </summary>
    public virtual void Delete()
    {
        _heros.Clear();
        _heros = null;

        _Dungeoninfos.Clear();
        _Dungeoninfos = null;

        _tempheros.Clear();
        _tempheros = null;

        _leagueDifficultInfo.Clear();
        _leagueDifficultInfo = null;

        _heroBook.Clear();
        _heroBook = null;

        _heroBookPiece.Clear();
        _heroBookPiece = null;

        _BossRaidInfos.Clear();
        _BossRaidInfos = null;

        _BossRaidUserInfos.Clear();
        _BossRaidUserInfos = null;

        _gameFriends.Clear();
        _gameFriends = null;

        _pieceDungeonInfo.Clear();
        _pieceDungeonInfo = null;

        _requestFriends.Clear();
        _requestFriends = null;

        _recommendFriends.Clear();
        _recommendFriends = null;

        _guildFriends.Clear();
        _guildFriends = null;

        // Only the deck entries are nulled, not the array, so InitDeck can fill the same array
        // again on the next ClearInit.
        for (int i = 0; i < HeroDeckInfos.Length; i++)
        {
            HeroDeckInfos[i].teamInfos = null;
            HeroDeckInfos[i] = null;
        }

        Inventory.Clear();
        Inventory = null;

        Tutorials.Clear();
        Tutorials = null;

        _pvpAllRankUserInfos.Clear();
        _pvpAllRankUserInfos = null;

        _pvpNationRankUserInfos.Clear();
        _pvpNationRankUserInfos = null;

        _pvpRecordInfos.Clear();
        _pvpRecordInfos = null;
    }

    /// <summary>
    /// Unity calls this once before the first Update, so the lists exist before UpdateActionPoint
    /// or any query runs.
    /// </summary>
    private void Start()
    {
        ClearInit();
    }

    /// <summary>
    /// Returns the user to a logged-out starting state. Scalars go to their defaults, and each list
    /// is emptied in place if it already exists or created if it does not.
    /// </summary>
    public void ClearInit()
    {
        UserID = string.Empty;
        NickName = string.Empty;
        FConnect = string.Empty;
        LConnect = string.Empty;
        UserLevel = 0;
        Gold = 0;
        Ohoo = 0;
        Exp = 0;
        LastField = string.Empty;
        AccountID = 0;
        LeaderSlot = 0;
        MonthRemainTime = 0;
        Lang = 0;
        ChannelNumber = 0;
        AllDungeonClearCount = 0;
        IsAllDungeonClear = 0;
        DailyMaxJoinCount = 0;
        DailyJoinCount = 0;
        IsEnd = 0;
        ManufactureStone = 0;
        Difficult = 0;
        LeagueNum = 2;
        LeagueRanking = 3;
        HuntTime = 60;
        HuntCount = 0;
        HuntFailCount = 0;
        RevCheck = false;
        HunterBtnClick = false;
        Nation = 0;
        IsGuild = false;
        GuildIndex = 0;
        SeasonIndex = 0;
        TotalRound = 0;
        CurrentRound = 0;
        CurrentActionPoint = 0;
        MaxActionPoint = 0;
        ActionPointRemainTime = 300;
        RevActionPointCheck = false;
        SelectMasterIndex = 1101;
        ClearChapterIndex = -1;
        ClearDungeonIndex = -1;
        DuelRanking = 0;
        DuelScore = 0;
        DuelWin = 0;
        DuelLose = 0;
        DuelWinningStreak = 0;
        DuelTime = 0;
        IsOpenRealPvp = false;
        IsBeforeDuelJoin = false;
        IsBeforeRewardShow = false;
        BeforeDuelRanking = 0;
        BeforeDuelScore = 0;
        BeforeDuelGrade = 0;
        // Starts at 100 rather than 0.
        BeforeDuelPercent = 100f;
        IsDungeonOpenEffect = 0;
        IsDungeonBossOpenEffect = false;
        IsChapterOpenEffect = false;
        LikeCount = 0;
        FirstMasterIndex = -1;
        FriendShipPoint = 0;
        FriendshipPointOfTotay = 0;
        ReputationPoint = 0;
        ClearTicket = 0;
        DuelCoin = 0;
        RaidCoin = 0;
        EvolutionStoneBlue = 0;
        EvolutionStoneRed = 0;
        EvolutionStoneOrange = 0;
        EvolutionStoneGreen = 0;
        EvolutionStoneGray = 0;
        isCapture = false;
        CurrentMasterSkillPoint = 0;
        MaxMasterSkillPoint = 0;
        Tier = 0;
        CanRefreshRankingTime = 0;
        ReceivedRecordData = false;
        DuelUseCount = 0;
        DuelMaxUseCount = 0;
        IsDuelJoin = false;
        JoinCount = 0;
        isDungeonRePlay = false;
        // Restarting the accumulator makes the next action point tick wait a full second again.
        fCurTime = 0f;
        DailyEventDay = 0;
        IsNewFriendRaid = false;
        RecvDailyEventGift = false;
        IsNewPost = false;
        IsRequestFriend = false;
        IsPvPCount = false;
        IsFreeProduct = false;
        IsCanDeleteFriend = false;
        IsAllQuestClear = 0;
        DailyDungeonVideoCount = 0;

        // Clearing instead of replacing keeps the same list instance, so anything that already
        // holds a reference sees it emptied rather than left stale.
        if (_heros != null) { _heros.Clear(); }
        else { _heros = new List<HeroInfo>(); }
        if (_Dungeoninfos != null) { _Dungeoninfos.Clear(); }
        else { _Dungeoninfos = new List<Dungeoninfo>(); }
        if (_tempheros != null) { _tempheros.Clear(); }
        else { _tempheros = new List<HeroInfo>(); }
        if (_leagueDifficultInfo != null) { _leagueDifficultInfo.Clear(); }
        else { _leagueDifficultInfo = new List<LeagueDifficultInfo>(); }

        if (MasterIndexs != null) { MasterIndexs.Clear(); }
        else { MasterIndexs = new List<int>(); }
        if (Tutorials != null) { Tutorials.Clear(); }
        else { Tutorials = new List<int>(); }
        if (_heroBook != null) { _heroBook.Clear(); }
        else { _heroBook = new List<HeroBook>(); }
        if (_heroBookPiece != null) { _heroBookPiece.Clear(); }
        else { _heroBookPiece = new List<HeroBookPiece>(); }
        if (Inventory != null) { Inventory.Clear(); }
        else { Inventory = new List<Item>(); }

        if (_BossRaidInfos != null) { _BossRaidInfos.Clear(); }
        else { _BossRaidInfos = new List<BossRaidInfo>(); }
        if (_BossRaidUserInfos != null) { _BossRaidUserInfos.Clear(); }
        else { _BossRaidUserInfos = new List<BossRaidUserInfo>(); }
        if (_gameFriends != null) { _gameFriends.Clear(); }
        else { _gameFriends = new List<FriendInfo>(); }
        if (_requestFriends != null) { _requestFriends.Clear(); }
        else { _requestFriends = new List<FriendInfo>(); }
        if (_recommendFriends != null) { _recommendFriends.Clear(); }
        else { _recommendFriends = new List<FriendInfo>(); }
        if (_guildFriends != null) { _guildFriends.Clear(); }
        else { _guildFriends = new List<FriendInfo>(); }
        if (_pieceDungeonInfo != null) { _pieceDungeonInfo.Clear(); }
        else { _pieceDungeonInfo = new List<PieceDungeonInfo>(); }
        if (_pvpAllRankUserInfos != null)
        {
            _pvpAllRankUserInfos.Clear();
        }
        else
        {
            _pvpAllRankUserInfos = new List<PvpRankInfo>();
        }
        if (_pvpNationRankUserInfos != null)
        {
            _pvpNationRankUserInfos.Clear();
        }
        else
        {
            _pvpNationRankUserInfos = new List<PvpRankInfo>();
        }
        if (_pvpRecordInfos != null)
        {
            _pvpRecordInfos.Clear();
        }
        else
        {
            _pvpRecordInfos = new List<PvpRankInfo>();
        }
        if (_duelSelectInfo != null)
        {
            _duelSelectInfo.Clear();
        }
        else
        {
            _duelSelectInfo = new List<DuelSelectInfo>();
        }

        // IsContent must already be non-null here. An empty array is grown to 13 flags, and a
        // non-empty one keeps its size.
        if (IsContent.Length == 0)
        {
            IsContent = new bool[13];
        }
        for (int i = 0; i < IsContent.Length; i++)
        {
            IsContent[i] = false;
        }

        // Dropping the backup makes ResetTutorialDeck return without doing anything until
        // SetTutorialInitDeck runs again.
        _otherUserInfoData = null;
        SaveTempDeckInfos = null;

        // Mail state is reset with the user, so Managers and its MailMgr must exist whenever
        // ClearInit runs, including from Start.
        SingletonMono<Managers>.I.MailMgr.MailClear();
        SingletonMono<Managers>.I.MailMgr.FriendShipMailLastIndex = 0;
        SingletonMono<Managers>.I.MailMgr.RandomMailLastIndex = 0;
        SingletonMono<Managers>.I.MailMgr.GiftMailLastIndex = 0;
        SingletonMono<Managers>.I.MailMgr.NoticeMailLastIndex = 0;

        // Rebuilds all decks with every slot and leader set to -1.
        InitDeck();

        _timeBonus = null;
        _timeBonus = new TimeBonus();
    }

    /// <summary>
    /// The count check runs before the add, so a roster holding exactly EtcData.MAXMonsterCount
    /// heroes still accepts one more; only a larger count returns false. When bDefault is false the
    /// species is also registered in the book held by Managers' UserInfo.
    /// </summary>
    public bool AddHeros(HeroInfo pInfo, bool bDefault = false)
    {
        if (_heros.Count <= EtcData.MAXMonsterCount)
        {
            if (bDefault == false)
            {
                SingletonMono<Managers>.I.UserInfo.AddBookHero(pInfo.MobIndex);
            }
            _heros.Add(pInfo);
        }
        else
            return false;

        return true;
    }

    //내가가진 영웅 정보에서 도감 정보에 없을 경우에는....
    public void AddBookHero(int mobIndex)
    {
        bool isExist = false;
        foreach (HeroBook book in _heroBook)
        {
            if (book.MobIndex == mobIndex)
            {
                isExist = true;
                break;
            }
        }

        if (isExist == false)
        {
            HeroBook pBook = new HeroBook();
            pBook.MobIndex = mobIndex;
            pBook.IsReward = -1;  //기본값 -1
            pBook.Is20Lv = -1;    //기본값 -1
            pBook.IsNew = true;
            _heroBook.Add(pBook);
        }
    }

    //신규 컨텐츠
    public bool isNewContent()
    {
        for (int i = 0; i < IsContent.Length; i++)
        {
            if (IsContent[i])
                return true;
        }
        return false;
    }

    //도감 정보에 있어?
    public bool IsNewBookHero(int mobIndex)
    {
        foreach (HeroBook book in _heroBook)
        {
            if (book.MobIndex == mobIndex)
                return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the raid Index of the first raid whose owner AccountID matches, or -1 if there is
    /// none.
    /// </summary>
    public int GetBossRaidAccountID(int AccountID)
    {
        for (int i = 0; i < _BossRaidInfos.Count; i++)
        {
            if (AccountID == _BossRaidInfos[i].AccountID)
            {
                return _BossRaidInfos[i].Index;
            }
        }

        return -1;
    }

    /// <summary>
    /// Counts owned heroes of one species. For example, three copies of the same MobIndex give 3.
    /// </summary>
    public int GetMobIndexHeroCnt(int mobIndex)
    {
        int MobCnt = 0;
        for (int i = 0; i < _heros.Count; i++)
        {
            if (_heros[i].MobIndex == mobIndex)
                MobCnt++;
        }
        return MobCnt;
    }

    /// <summary>
    /// First entry with this DungeonIndex, or null.
    /// </summary>
    public PieceDungeonInfo GetPieceDungeon(int Index)
    {
        for (int i = 0; i < _pieceDungeonInfo.Count; i++)
        {
            if (_pieceDungeonInfo[i].DungeonIndex == Index)
            {
                return _pieceDungeonInfo[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Sets every piece dungeon back to zero joins with the EtcData limit.
    /// </summary>
    public void ResetPieceDungeon()
    {
        for (int i = 0; i < _pieceDungeonInfo.Count; i++)
        {
            _pieceDungeonInfo[i].JoinCount = 0;
            _pieceDungeonInfo[i].MaxJoinCount = EtcData.MAXBattleCountPieceDungeon;
        }
    }

    /// <summary>
    /// True as soon as any book entry is still marked new.
    /// </summary>
    public bool IsNewHeroBook()
    {
        foreach (HeroBook book in _heroBook)
        {
            if (book.IsNew == true)
                return true;
        }
        return false;
    }

    /// <summary>
    /// True if any owned hero is of this species.
    /// </summary>
    public bool IsMyHeroInven(int mobIndex)
    {
        for (int i = 0; i < _heros.Count; i++)
        {
            if (_heros[i].MobIndex == mobIndex)
                return true;
        }
        return false;
    }

    /// <summary>
    /// The first book entry with this mobIndex decides the answer. Is returns true as soon as an
    /// entry exists; Reward, MaxLevel and New return that entry's flag, where only 1 or true count.
    /// No entry, or any other check type, gives false, so an entry still at -1 reads as false.
    /// </summary>
    public bool IsGetHeroBookValue(int mobIndex, EUtil.HeroBookCheckType cType)
    {
        foreach (HeroBook book in _heroBook)
        {
            if (cType == EUtil.HeroBookCheckType.Is)
            {
                if (book.MobIndex == mobIndex)
                    return true;
            }
            else if (cType == EUtil.HeroBookCheckType.Reward)
            {
                if (book.MobIndex == mobIndex)
                {
                    if (book.IsReward == 1)
                        return true;
                    else
                        return false;
                }
            }
            else if (cType == EUtil.HeroBookCheckType.MaxLevel)
            {
                if (book.MobIndex == mobIndex)
                {
                    if (book.Is20Lv == 1)
                        return true;
                    else
                        return false;
                }
            }
            else if (cType == EUtil.HeroBookCheckType.New)
            {
                if (book.MobIndex == mobIndex)
                {
                    if (book.IsNew == true)
                        return true;
                    else
                        return false;
                }
            }
        }
        return false;
    }

    //도감 정보에 있어?
    public HeroBookPiece GetBookHeroPiece(int mobIndex)
    {
        foreach (HeroBookPiece piece in _heroBookPiece)
        {
            if (piece.MobIndex == mobIndex)
                return piece;
        }
        return null;
    }

    //도감 정보에 있어?
    public int GetBookHeroPieceCnt(int mobIndex)
    {
        foreach (HeroBookPiece piece in _heroBookPiece)
        {
            if (piece.MobIndex == mobIndex)
                return piece.Count;
        }
        return 0;
    }

    //20레벨까지 몇이나 해봤는가?
    public int GetBookMaxLevelCnt()
    {
        int cnt = 0;
        foreach (HeroBook book in _heroBook)
        {
            if (book.Is20Lv == 1)
                cnt++;
        }
        return cnt;
    }

    /// <summary>
    /// Sets the flag on every matching entry, not just the first one.
    /// </summary>
    public void SetBookMaxLevel(int mobIndex)
    {
        foreach (HeroBook book in _heroBook)
        {
            if (book.MobIndex == mobIndex)
            {
                book.Is20Lv = 1;
            }
        }
    }

    //계정 번호를 찾아서 정보를 리턴
    public HeroInfo GetLeaderHero(int deck, int team)
    {
        for (int i = 0; i < HeroDeckInfos.Length; i++)
        {
            DeckInfo hero = HeroDeckInfos[i];
            if (hero.index == deck)
            {
                for (int j = 0; j < hero.teamInfos.Length; j++)
                {
                    teamInfo heroTeam = hero.teamInfos[j];

                    if (heroTeam.index == team)
                    {
                        for (int k = 0; k < 4; k++)
                        {
                            int MobAccountIndex = -1;

                            switch (k)
                            {
                                case 0:
                                    MobAccountIndex = heroTeam.mobAccountIndex0;
                                    break;
                                case 1:
                                    MobAccountIndex = heroTeam.mobAccountIndex1;
                                    break;
                                case 2:
                                    MobAccountIndex = heroTeam.mobAccountIndex2;
                                    break;
                                case 3:
                                    MobAccountIndex = heroTeam.mobAccountIndex3; break;
                                default:
                                    break;
                            }
                            if (heroTeam.leaderIndex == MobAccountIndex)
                                return GetHero(MobAccountIndex);
                        }
                    }
                }
            }
        }
        return null;
    }

    //계정 번호를 찾아서 정보를 리턴
    public int GetMobAccountID(int deck, int team, int slot)
    {
        for (int i = 0; i < HeroDeckInfos.Length; i++)
        {
            DeckInfo hero = HeroDeckInfos[i];
            if (hero.index == deck)
            {
                for (int j = 0; j < hero.teamInfos.Length; j++)
                {
                    teamInfo heroTeam = hero.teamInfos[j];

                    if (heroTeam.index == team)
                    {
                        int MobAccountIndex = -1;

                        switch (slot)
                        {
                            case 0:
                                MobAccountIndex = heroTeam.mobAccountIndex0;
                                break;
                            case 1:
                                MobAccountIndex = heroTeam.mobAccountIndex1;
                                break;
                            case 2:
                                MobAccountIndex = heroTeam.mobAccountIndex2;
                                break;
                            case 3:
                                MobAccountIndex = heroTeam.mobAccountIndex3; break;
                            default:
                                break;
                        }
                        return MobAccountIndex;
                    }

                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Replaces one hero id with another across every deck and team: the leader when it matches,
    /// plus only the first matching slot per team because of the else-if chain. It changes local
    /// data only and sends nothing.
    /// </summary>
    public void SetRevolutionDeck(int beforeAccountID, int NewAccountID)
    {
        for (int i = 0; i < HeroDeckInfos.Length; i++)
        {
            DeckInfo hero = HeroDeckInfos[i];
            for (int j = 0; j < hero.teamInfos.Length; j++)
            {
                teamInfo heroTeam = hero.teamInfos[j];

                if (heroTeam.leaderIndex == beforeAccountID)
                {
                    heroTeam.leaderIndex = NewAccountID;
                }

                if (heroTeam.mobAccountIndex0 == beforeAccountID)
                {
                    heroTeam.mobAccountIndex0 = NewAccountID;
                }
                else if (heroTeam.mobAccountIndex1 == beforeAccountID)
                {
                    heroTeam.mobAccountIndex1 = NewAccountID;
                }
                else if (heroTeam.mobAccountIndex2 == beforeAccountID)
                {
                    heroTeam.mobAccountIndex2 = NewAccountID;
                }
                else if (heroTeam.mobAccountIndex3 == beforeAccountID)
                {
                    heroTeam.mobAccountIndex3 = NewAccountID;
                }
            }
        }
    }

    /// <summary>
    /// Turns a deck, team and slot into a hero; -1 from GetMobAccountID means an empty or unknown
    /// slot and gives null.
    /// </summary>
    public HeroInfo GetHero(int deck, int team, int slot)
    {
        int MobAccountIndex = GetMobAccountID(deck, team, slot);

        if (MobAccountIndex == -1)
            return null;

        return GetHero(MobAccountIndex);
    }

    //계정 번호를 찾아서 정보를 리턴
    public HeroInfo GetHero(int _AccountID)
    {
        for (int i = 0; i < _heros.Count; i++)
        {
            HeroInfo hero = _heros[i];
            if (hero.MobAccountID == _AccountID)
            {
                return hero;
            }
        }
        return null;
    }

    /// <summary>
    /// Walks the decks in order. In each deck the first team that has any slot set ends the team
    /// loop with its first set slot, even if GetHero finds no hero for it. If no deck gives a hero
    /// it falls back to the first roster hero, so the roster must not be empty.
    /// </summary>
    public HeroInfo GetDefaultHero()
    {
        HeroInfo hero = null;

        for (int i = 0; i < HeroDeckInfos.Length; i++)
        {
            DeckInfo deck = HeroDeckInfos[i];
            for (int j = 0; j < deck.teamInfos.Length; j++)
            {
                teamInfo teamInfos = deck.teamInfos[j];

                if (teamInfos.mobAccountIndex0 != -1)
                {
                    hero = GetHero(teamInfos.mobAccountIndex0);
                    break;
                }
                else if (teamInfos.mobAccountIndex1 != -1)
                {
                    hero = GetHero(teamInfos.mobAccountIndex1);
                    break;
                }
                else if (teamInfos.mobAccountIndex2 != -1)
                {
                    hero = GetHero(teamInfos.mobAccountIndex2);
                    break;
                }
                else if (teamInfos.mobAccountIndex3 != -1)
                {
                    hero = GetHero(teamInfos.mobAccountIndex3);
                    break;
                }
            }

            if (hero != null)
                break;
        }

        return hero != null ? hero : _heros[0];
    }

    //새로운 영웅 얻었음?
    public bool IsNewHero()
    {
        for (int i = 0; i < _heros.Count; i++)
        {
            HeroInfo hero = _heros[i];

            // 신규
            if (hero.IsNew)
            {
                return true;
            }
        }

        return false;
    }

    //새로운 영웅 정보 날려야됨
    public void ClearNewHero()
    {
        for (int i = 0; i < _heros.Count; i++)
        {
            HeroInfo hero = _heros[i];

            hero.IsNew = false;
        }
    }

    /// <summary>
    /// Matches both chapter and dungeon indexes; null if no entry matches.
    /// </summary>
    public Dungeoninfo GetDungeonInfo(int ChapterIndex, int DungeonIndex)
    {
        foreach (Dungeoninfo info in _Dungeoninfos)
        {
            if (info.ChapterIndex == ChapterIndex)
            {
                if (info.DungeonIndex == DungeonIndex)
                {
                    return info;
                }
            }
        }

        return null;
    }

    //던젼 완료는 던젼 인덱스로 하지만 해당 챕터를 완료 했는지는 다른 인덱스(챕터 인덱스)가 들어오면서 처리 해야 된다.

    //챕터 완료 및 별개수 세팅
    public void SetDungeonInfoClear(int ChapterIndex, int DungeonIndex, int ClearLevel, int ClearChapterIndex, int RotateClearIndex, int RotateClearCount)
    {
        foreach (Dungeoninfo info in _Dungeoninfos)
        {
            if (info.ChapterIndex == ClearChapterIndex)
            {
                info.IsChapterClear = 1;
            }

            if (info.ChapterIndex == ChapterIndex)
            {
                //챕터 락 1로 한 건 던젼들중 챕터 인덱스만 김.. 던전은 -1임
                info.DungeonRotateClearIndex = RotateClearIndex;
                info.DungeonRotateClearCount = RotateClearCount;

                if (info.DungeonIndex == DungeonIndex)
                {
                    // 현재 값이 더 낮을때만 세팅
                    if (info.ClearLevel <= ClearLevel)
                    {
                        info.ClearLevel = ClearLevel;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 던전 로테이트 갯수 교체
    /// </summary>
    /// <param name="ChapterIndex"></param>
    /// <param name="RotateClearIndex"></param>
    /// <param name="RotateClearCount"></param>
    public void SetDungeonRotateInfo(int ChapterIndex, int RotateClearIndex, int RotateClearCount)
    {
        foreach (Dungeoninfo info in _Dungeoninfos)
        {
            if (info.ChapterIndex == ChapterIndex)
            {
                info.DungeonRotateClearIndex = RotateClearIndex;
                info.DungeonRotateClearCount = RotateClearCount;
            }
        }
    }

    /// <summary>
    /// Reads the first entry of the chapter, which is enough because SetDungeonRotateInfo writes
    /// every entry alike; 0 when the chapter has no entry.
    /// </summary>
    public int GetDungeonRotateCount(int ChapterIndex)
    {
        foreach (Dungeoninfo info in _Dungeoninfos)
        {
            if (info.ChapterIndex == ChapterIndex)
            {
                return info.DungeonRotateClearCount;
            }
        }

        return 0;
    }

    /// <summary>
    /// 어느 미션까지진행 했는지 가져오는것
    /// </summary>
    /// <param name="ChapterIndex"></param>
    /// <returns></returns>
    public int GetChapterClearMissionIndex(int ChapterIndex)
    {
        foreach (Dungeoninfo info in _Dungeoninfos)
        {
            if (info.ChapterIndex == ChapterIndex)
            {
                return info.DungeonRotateClearIndex;
            }
        }

        return 0;
    }

    //내가 클리어한 별의 숫자...
    public int GetAllChapterStar()
    {
        int cnt = 0;

        foreach (Dungeoninfo info in _Dungeoninfos)
        {
            cnt += info.ClearLevel;
        }

        return cnt;
    }

    //몇잪까지 별을 먹었는지.???
    public int GetChapterStar(int ChapterIndex)
    {
        int cnt = 0;

        foreach (Dungeoninfo info in _Dungeoninfos)
        {
            if (info.ChapterIndex == ChapterIndex)
            {
                cnt += info.ClearLevel;
            }
        }

        return cnt;
    }

    /// <summary>
    /// For each entry it looks up DungeonData using the requested chapter and that entry's
    /// DungeonIndex, before filtering by chapter. It returns true unless a non-hidden entry of this
    /// chapter has ClearLevel exactly 0, so a level of -1 counts as cleared here.
    /// </summary>
    public bool GetHiddenVisibleCheck(int ChapterIndex)
    {
        int MaxStar = DungeonData.I.ChapterMaxStar(ChapterIndex);
        bool NonCountStar = true;

        foreach (Dungeoninfo info in _Dungeoninfos)
        {
            //던전 정보를 가져옴
            DungeonData.DungeonInfo CheckDungeonDatas = (DungeonData.I.GetDungeonInfo(ChapterIndex, info.DungeonIndex)).Value;
            if (!CheckDungeonDatas.Hidden)
            {
                if (info.ChapterIndex == ChapterIndex)
                {
                    if (info.ClearLevel == 0)
                        NonCountStar = false;
                }
            }
        }
        if (NonCountStar)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Compares the chapter's summed stars with DungeonData's maximum. For example, a maximum of 9
    /// with levels 3, 3 and 2 gives 8 and returns false.
    /// </summary>
    public bool GetMaxCheck(int ChapterIndex)
    {
        int MaxStar = DungeonData.I.ChapterMaxStar(ChapterIndex);
        int cnt = 0;

        foreach (Dungeoninfo info in _Dungeoninfos)
        {
            if (info.ChapterIndex == ChapterIndex)
            {
                cnt += info.ClearLevel;
            }
        }

        if (cnt >= MaxStar)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Number of entries stored for the chapter.
    /// </summary>
    public int GetChapterCount(int ChapterIndex)
    {
        int cnt = 0;

        foreach (Dungeoninfo info in _Dungeoninfos)
        {
            if (info.ChapterIndex == ChapterIndex)
            {
                cnt++;
            }
        }

        return cnt;
    }

    //몇개나 클리어했는지?
    public int GetClearChapter(int ChapterIndex)
    {
        foreach (Dungeoninfo info in _Dungeoninfos)
        {
            if (info.ChapterIndex == ChapterIndex)
            {
                return info.IsChapterClear;
            }
        }

        return -1;
    }

    /// <summary>
    /// Marks every entry of the chapter as rewarded.
    /// </summary>
    public void SetRewardChapter(int ChapterIndex)
    {
        foreach (Dungeoninfo info in _Dungeoninfos)
        {
            if (info.ChapterIndex == ChapterIndex)
            {
                info.IsChapterGetReward = 1;
            }
        }
    }

    //무슨 챕터의 보상을 받았는지
    public int GetRewardChapter(int ChapterIndex)
    {
        foreach (Dungeoninfo info in _Dungeoninfos)
        {
            if (info.ChapterIndex == ChapterIndex)
            {
                return info.IsChapterGetReward;
            }
        }

        return -1;
    }


    /// <summary>
    /// Runs the single-id overload once per argument; an empty argument list does nothing.
    /// </summary>
    public void DeleteItem(params int[] itemID)
    {
        for (int i = 0; i < itemID.Length; i++)
        {
            DeleteItem(itemID[i]);
        }
    }

    /// <summary>
    /// Walks the inventory by position and removes entries whose ItemAccountID matches; a null
    /// inventory makes this a no-op.
    /// </summary>
    public void DeleteItem(int itemID)
    {
        if (Inventory == null) return;
        for (int id = 0; id < Inventory.Count; ++id)
        {
            if (Inventory[id].ItemAccountID == itemID)
            {
                Inventory.Remove(Inventory[id]);
            }
        }
    }

    /// <summary>
    /// Looks up by ItemAccountID and returns the first match or null.
    /// </summary>
    public Item GetItem(int accountID)
    {
        if (Inventory == null) return null;

        foreach (Item item in Inventory)
        {
            if (item.ItemAccountID == accountID)
                return item;
        }
        return null;
    }
    /// <summary>
    /// Matches the item's Index field, not its position in the list.
    /// </summary>
    public Item GetItemAtIndex(int index)
    {
        if (Inventory == null) return null;

        foreach (Item item in Inventory)
        {
            if (item.Index == index)
                return item;
        }
        return null;
    }


    /// <summary>
    /// A threshold of 10 points: 9 returns false and 10 returns true.
    /// </summary>
    public bool IsActionPoint()
    {
        if (CurrentActionPoint >= 10)
            return true;
        else
            return false;
    }

    /// <summary>
    /// Returns the first entry whose LeagueNum matches, whatever its Difficult; null if none does.
    /// </summary>
    public LeagueDifficultInfo GetLeaugeDifficultInfo(int leagueIndex)
    {
        //리그별, 데피컬티별 치료사의 구역 정보 획득
        foreach (LeagueDifficultInfo info in _LeagueDifficultInfo)
        {
            if (info.LeagueNum == leagueIndex)
                return info;
        }
        return null;
    }

    //MobAccountID를 찾아 내용을 지운다.
    public bool DeleteHeros(int MobAccountID)
    {
        for (int i = 0; i < _heros.Count; i++)
        {
            if (_heros[i].MobAccountID == MobAccountID)
            {
                _heros.Remove(_heros[i]);
            }
        }
        return true;
    }

    /// <summary>
    /// Keeps an existing array and its length, and only allocates 3 decks when the array is null.
    /// Each deck gets 3 teams whose index fields match their positions, with every slot and leader
    /// at -1.
    /// </summary>
    private void InitDeck()
    {
        if (HeroDeckInfos == null)
            HeroDeckInfos = new DeckInfo[3];

        for (int i = 0; i < HeroDeckInfos.Length; i++)
        {
            DeckInfo pInfo = new DeckInfo();
            pInfo.teamInfos = new teamInfo[3];
            pInfo.index = i;
            for (int j = 0; j < 3; j++)
            {
                teamInfo pInfoTeam = new teamInfo();
                pInfoTeam.index = j;
                pInfoTeam.leaderIndex = -1;
                pInfoTeam.mobAccountIndex0 = -1;
                pInfoTeam.mobAccountIndex1 = -1;
                pInfoTeam.mobAccountIndex2 = -1;
                pInfoTeam.mobAccountIndex3 = -1;

                pInfo.teamInfos[j] = pInfoTeam;
            }

            HeroDeckInfos[i] = pInfo;
        }
    }

    //계정번호로 항목을 찾아 존재유무를 리턴한다.
    public bool CheckSlotExistMob(int MobAccountID)
    {
        for (int i = 0; i < HeroDeckInfos.Length; i++)
        {
            DeckInfo hero = HeroDeckInfos[i];
            for (int j = 0; j < hero.teamInfos.Length; j++)
            {
                teamInfo heroTeam = hero.teamInfos[j];

                if (heroTeam.mobAccountIndex0 == MobAccountID)
                    return true;
                if (heroTeam.mobAccountIndex1 == MobAccountID)
                    return true;
                if (heroTeam.mobAccountIndex2 == MobAccountID)
                    return true;
                if (heroTeam.mobAccountIndex3 == MobAccountID)
                    return true;
            }
        }

        return false;
    }

    //계정번호로 항목을 찾아 덱 번호, 팀번호를 리턴한다.
    public bool CheckSlotExistMob(int MobAccountID, out int deck, out int team)
    {
        deck = -1;
        team = -1;

        for (int i = 0; i < HeroDeckInfos.Length; i++)
        {
            DeckInfo hero = HeroDeckInfos[i];
            for (int j = 0; j < hero.teamInfos.Length; j++)
            {
                teamInfo heroTeam = hero.teamInfos[j];

                if (heroTeam.mobAccountIndex0 == MobAccountID)
                {
                    deck = i;
                    team = j;
                    return true;
                }
                if (heroTeam.mobAccountIndex1 == MobAccountID)
                {
                    deck = i;
                    team = j;
                    return true;
                }
                if (heroTeam.mobAccountIndex2 == MobAccountID)
                {
                    deck = i;
                    team = j;
                    return true;
                }
                if (heroTeam.mobAccountIndex3 == MobAccountID)
                {
                    deck = i;
                    team = j;
                    return true;
                }
            }
        }
        return false;
    }

    //해당 덱에 계정번호에 해당하는 항목의 존재유무를 리턴한다
    public bool CheckExistDeckMob(int DeckIndex, int MobAccountID)
    {
        for (int i = 0; i < HeroDeckInfos.Length; i++)
        {
            DeckInfo hero = HeroDeckInfos[i];
            if (hero.index == DeckIndex)
            {
                for (int j = 0; j < hero.teamInfos.Length; j++)
                {
                    teamInfo heroTeam = hero.teamInfos[j];

                    if (heroTeam.mobAccountIndex0 == MobAccountID)
                        return true;
                    if (heroTeam.mobAccountIndex1 == MobAccountID)
                        return true;
                    if (heroTeam.mobAccountIndex2 == MobAccountID)
                        return true;
                    if (heroTeam.mobAccountIndex3 == MobAccountID)
                        return true;
                }
            }
        }

        return false;
    }

    //슬롯에 등록된 몬스터 인덱스번호 존재여부
    public bool CheckExistDeckMobIndex(int MobIndex)
    {
        for (int i = 0; i < HeroDeckInfos.Length; i++)
        {
            DeckInfo hero = HeroDeckInfos[i];
            for (int j = 0; j < hero.teamInfos.Length; j++)
            {
                teamInfo heroTeam = hero.teamInfos[j];

                if (heroTeam.mobAccountIndex0 != -1)
                {
                    HeroInfo heroInfo = GetHero(heroTeam.mobAccountIndex0);
                    if (heroInfo != null && heroInfo.MobIndex == MobIndex)
                        return true;
                }
                if (heroTeam.mobAccountIndex1 != -1)
                {
                    HeroInfo heroInfo = GetHero(heroTeam.mobAccountIndex1);
                    if (heroInfo != null && heroInfo.MobIndex == MobIndex)
                        return true;
                }
                if (heroTeam.mobAccountIndex2 != -1)
                {
                    HeroInfo heroInfo = GetHero(heroTeam.mobAccountIndex2);
                    if (heroInfo != null && heroInfo.MobIndex == MobIndex)
                        return true;
                }
                if (heroTeam.mobAccountIndex3 != -1)
                {
                    HeroInfo heroInfo = GetHero(heroTeam.mobAccountIndex3);
                    if (heroInfo != null && heroInfo.MobIndex == MobIndex)
                        return true;
                }
            }
        }

        return false;
    }

    //해당 덱과 팀에 해당하는 비탕으로 팀 정보 획득 함수
    public teamInfo GetTeamInfo(int DeckIndex, int TeamIndex)
    {
        for (int i = 0; i < HeroDeckInfos.Length; i++)
        {
            DeckInfo hero = HeroDeckInfos[i];
            if (hero.index == DeckIndex)
            {
                for (int j = 0; j < hero.teamInfos.Length; j++)
                {
                    teamInfo heroTeam = hero.teamInfos[j];

                    if (heroTeam.index == TeamIndex)
                    {
                        return heroTeam;
                    }
                }
            }
        }

        return null;
    }

    //스탭덱(덱)에서 계정에 해당하는 팀 번호 리턴
    public int CheckTeamNumber(int DeckIndex, int MobAccountID)
    {
        for (int i = 0; i < HeroDeckInfos.Length; i++)
        {
            DeckInfo hero = HeroDeckInfos[i];
            if (hero.index == DeckIndex)
            {
                for (int j = 0; j < hero.teamInfos.Length; j++)
                {
                    teamInfo heroTeam = hero.teamInfos[j];

                    if (heroTeam.mobAccountIndex0 == MobAccountID || heroTeam.mobAccountIndex1 == MobAccountID || heroTeam.mobAccountIndex2 == MobAccountID || heroTeam.mobAccountIndex3 == MobAccountID)
                    {
                        return j;
                    }
                }
            }
        }
        return -1;
    }

    //덱과 팀에 따른 무사 번호 획득
    public int CheckSlotNum(int DeckIndex, int TeamIndex, int MobAccountID)
    {
        for (int i = 0; i < HeroDeckInfos.Length; i++)
        {
            DeckInfo hero = HeroDeckInfos[i];
            if (hero.index == DeckIndex)
            {
                for (int j = 0; j < hero.teamInfos.Length; j++)
                {
                    teamInfo heroTeam = hero.teamInfos[j];

                    if (heroTeam.index == TeamIndex)
                    {
                        if (heroTeam.mobAccountIndex0 == MobAccountID)
                            return 0;
                        if (heroTeam.mobAccountIndex1 == MobAccountID)
                            return 1;
                        if (heroTeam.mobAccountIndex2 == MobAccountID)
                            return 2;
                        if (heroTeam.mobAccountIndex3 == MobAccountID)
                            return 3;
                    }
                }
            }
        }
        return -1;
    }


    /// <summary>
    /// Slot number in the first team, in array order, that holds the id; the caller cannot tell
    /// which team it was.
    /// </summary>
    public int CheckDeckSlotNum(int DeckIndex, int MobAccountID)
    {
        for (int i = 0; i < HeroDeckInfos.Length; i++)
        {
            DeckInfo hero = HeroDeckInfos[i];
            if (hero.index == DeckIndex)
            {
                for (int j = 0; j < hero.teamInfos.Length; j++)
                {
                    teamInfo heroTeam = hero.teamInfos[j];

                    if (heroTeam.mobAccountIndex0 == MobAccountID)
                        return 0;
                    if (heroTeam.mobAccountIndex1 == MobAccountID)
                        return 1;
                    if (heroTeam.mobAccountIndex2 == MobAccountID)
                        return 2;
                    if (heroTeam.mobAccountIndex3 == MobAccountID)
                        return 3;
                }
            }
        }
        return -1;
    }

    //슬롯번호에 계정번호의 인덱스 리턴
    public int CheckSlotMobIndex(int DeckIndex, int TeamIndex, int slotNum)
    {
        for (int i = 0; i < HeroDeckInfos.Length; i++)
        {
            DeckInfo hero = HeroDeckInfos[i];
            if (hero.index == DeckIndex)
            {
                for (int j = 0; j < hero.teamInfos.Length; j++)
                {
                    teamInfo heroTeam = hero.teamInfos[j];

                    if (heroTeam.index == TeamIndex)
                    {
                        if (slotNum == 0)
                            return heroTeam.mobAccountIndex0;
                        if (slotNum == 1)
                            return heroTeam.mobAccountIndex1;
                        if (slotNum == 2)
                            return heroTeam.mobAccountIndex2;
                        if (slotNum == 3)
                            return heroTeam.mobAccountIndex3;
                    }
                }
            }
        }
        return -1;
    }

    //덱에서 리더에 해당하는 계정번호 존재여부
    public bool CheckSlotLeaderMob(int DeckIndex, int MobAccountID)
    {
        for (int i = 0; i < HeroDeckInfos.Length; i++)
        {
            DeckInfo hero = HeroDeckInfos[i];
            if (hero.index == DeckIndex)
            {
                for (int j = 0; j < hero.teamInfos.Length; j++)
                {
                    teamInfo heroTeam = hero.teamInfos[j];

                    if (heroTeam.leaderIndex == MobAccountID)
                        return true;
                }
            }
        }
        return false;
    }

    //덱에서 리더에 해당하는 계정번호 존재여부
    public bool CheckSlotLeaderMob(int DeckIndex, int TeamIndex, int MobAccountID)
    {
        for (int i = 0; i < HeroDeckInfos.Length; i++)
        {
            DeckInfo hero = HeroDeckInfos[i];
            if (hero.index == DeckIndex)
            {
                for (int j = 0; j < hero.teamInfos.Length; j++)
                {
                    teamInfo heroTeam = hero.teamInfos[j];

                    if (heroTeam.index == TeamIndex)
                    {
                        if (heroTeam.leaderIndex == MobAccountID)
                            return true;
                    }
                }
            }
        }
        return false;
    }

    //덱에서 특정 팀의 리더를 체크
    public void SetLeaderSetting(int DeckIndex, int TeamIndex, int MobAccoutID)
    {
        for (int i = 0; i < HeroDeckInfos.Length; i++)
        {
            DeckInfo hero = HeroDeckInfos[i];
            if (hero.index == DeckIndex)
            {
                for (int j = 0; j < hero.teamInfos.Length; j++)
                {
                    teamInfo heroTeam = hero.teamInfos[TeamIndex];

                    if (heroTeam.index == TeamIndex)
                    {
                        if (heroTeam.leaderIndex != MobAccoutID)
                        {
                            heroTeam.leaderIndex = MobAccoutID;

                            //팀장 지정 패킷
                            SingletonMono<Managers>.I.Web.SendTeamSlotChanage(DeckIndex, heroTeam);
                        }
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// True if any roster hero is of this species.
    /// </summary>
    public bool CheckMobIndex(int MobIndex)
    {
        foreach (HeroInfo info in _heros)
        {
            if (info.MobIndex == MobIndex)
                return true;
        }
        return false;
    }

    //덱설정에서 제거 동작시 셋팅
    public void SetRemoveInDeck(int MobAccountID)
    {
        for (int i = 0; i < 3; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                int SlotNum = SingletonMono<Managers>.I.UserInfo.CheckSlotNum(i, j, MobAccountID);

                if (SlotNum > -1)
                {
                    SetOneSlotChange(i, j, SlotNum, -1);
                }
            }
        }
    }

    //모바일에서 슬롯을 센서로 변경시 처리 함수
    //Login 튜토리얼 및 시작시에 대한 셋팅
    public void SetOneSlotChange(int DeckIndex, int TeamIndex, int SlotIndex, int MobAccountID)
    {
        int leaderAccountID = -1;

        for (int i = 0; i < HeroDeckInfos.Length; i++)
        {
            DeckInfo hero = HeroDeckInfos[i];
            if (hero.index == DeckIndex)
            {
                for (int j = 0; j < hero.teamInfos.Length; j++)
                {
                    teamInfo heroTeam = hero.teamInfos[j];

                    if (heroTeam.index == TeamIndex)
                    {
                        bool isCurrentLeader = false;
                        switch (SlotIndex)
                        {
                            case 0:
                                if (heroTeam.mobAccountIndex0 == heroTeam.leaderIndex)
                                    isCurrentLeader = true;
                                heroTeam.mobAccountIndex0 = MobAccountID;
                                break;
                            case 1:
                                if (heroTeam.mobAccountIndex1 == heroTeam.leaderIndex)
                                    isCurrentLeader = true;
                                heroTeam.mobAccountIndex1 = MobAccountID;
                                break;
                            case 2:
                                if (heroTeam.mobAccountIndex2 == heroTeam.leaderIndex)
                                    isCurrentLeader = true;
                                heroTeam.mobAccountIndex2 = MobAccountID;
                                break;
                            case 3:
                                if (heroTeam.mobAccountIndex3 == heroTeam.leaderIndex)
                                    isCurrentLeader = true;
                                heroTeam.mobAccountIndex3 = MobAccountID;
                                break;
                        }

                        if (isCurrentLeader)
                        {
                            if (MobAccountID < 0)
                            {
                                heroTeam.leaderIndex = -1;
                                if (heroTeam.IsEmpty(0) == false)
                                    heroTeam.leaderIndex = heroTeam.mobAccountIndex0;
                                else if (heroTeam.IsEmpty(1) == false)
                                    heroTeam.leaderIndex = heroTeam.mobAccountIndex1;
                                else if (heroTeam.IsEmpty(2) == false)
                                    heroTeam.leaderIndex = heroTeam.mobAccountIndex2;
                                else if (heroTeam.IsEmpty(3) == false)
                                    heroTeam.leaderIndex = heroTeam.mobAccountIndex3;
                            }
                            else
                                heroTeam.leaderIndex = MobAccountID;
                        }

                        leaderAccountID = heroTeam.leaderIndex;
                        break;
                    }
                }
            }
        }

        SingletonMono<Managers>.I.Web.SendSlotChanage(MobAccountID, DeckIndex, TeamIndex, SlotIndex, leaderAccountID);
    }

    //덱설정화면에서 센서버튼 API REQ용.
    public void SetTeamSlotChange(int DeckIndex, teamInfo team)
    {
        for (int i = 0; i < HeroDeckInfos.Length; i++)
        {
            DeckInfo hero = HeroDeckInfos[i];
            if (hero.index == DeckIndex)
            {
                hero.teamInfos[team.index] = team;
                SingletonMono<Managers>.I.Web.SendTeamSlotChanage(DeckIndex, team);
                break;
            }
        }
    }

    //덱설정화면에서 센서버튼 API REQ용.
    public void SetDeckSlotChange(int DeckIndex, teamInfo team0, teamInfo team1, teamInfo team2)
    {
        for (int i = 0; i < HeroDeckInfos.Length; i++)
        {
            DeckInfo hero = HeroDeckInfos[i];
            if (hero.index == DeckIndex)
            {
                hero.teamInfos[0] = team0;
                hero.teamInfos[1] = team1;
                hero.teamInfos[2] = team2;
                SingletonMono<Managers>.I.Web.SendDeckSlotChanage(DeckIndex, team0, team1, team2);
                break;
            }
        }
    }

    //튜토리얼 덱 처리 함수
    DeckInfo SaveTempDeckInfos = null;
    /// <summary>
    /// Copies the deck's three teams into the single SaveTempDeckInfos backup, then blanks the live
    /// teams in place. Calling it twice before a reset overwrites the backup with the blanked deck.
    /// Nothing is sent to the server.
    /// </summary>
    public void SetTutorialInitDeck(int DeckIndex)
    {

        SaveTempDeckInfos = new DeckInfo();

        for (int i = 0; i < HeroDeckInfos.Length; i++)
        {
            DeckInfo hero = HeroDeckInfos[i];
            if (hero.index == DeckIndex)
            {
                SaveTempDeckInfos.teamInfos = new teamInfo[3];
                SaveTempDeckInfos.index = i;
                for (int j = 0; j < 3; j++)
                {
                    teamInfo heroTeam = hero.teamInfos[j];
                    SaveTempDeckInfos.teamInfos[j] = new teamInfo();
                    SaveTempDeckInfos.teamInfos[j].index = j;
                    SaveTempDeckInfos.teamInfos[j].leaderIndex = heroTeam.leaderIndex;
                    SaveTempDeckInfos.teamInfos[j].mobAccountIndex0 = heroTeam.mobAccountIndex0;
                    SaveTempDeckInfos.teamInfos[j].mobAccountIndex1 = heroTeam.mobAccountIndex1;
                    SaveTempDeckInfos.teamInfos[j].mobAccountIndex2 = heroTeam.mobAccountIndex2;
                    SaveTempDeckInfos.teamInfos[j].mobAccountIndex3 = heroTeam.mobAccountIndex3;

                    heroTeam.index = j;
                    heroTeam.leaderIndex = -1;
                    heroTeam.mobAccountIndex0 = -1;
                    heroTeam.mobAccountIndex1 = -1;
                    heroTeam.mobAccountIndex2 = -1;
                    heroTeam.mobAccountIndex3 = -1;
                }

                break;
            }
        }
    }

    //튜토리얼 덱 리셋
    public void ResetTutorialDeck(int DeckIndex)
    {
        if (SaveTempDeckInfos == null)
            return;

        for (int i = 0; i < HeroDeckInfos.Length; i++)
        {
            DeckInfo hero = HeroDeckInfos[i];
            if (hero.index == DeckIndex)
            {
                for (int j = 0; j < 3; j++)
                {
                    teamInfo heroTeam = hero.teamInfos[j];
                    heroTeam.index = j;
                    heroTeam.leaderIndex = SaveTempDeckInfos.teamInfos[j].leaderIndex;
                    heroTeam.mobAccountIndex0 = SaveTempDeckInfos.teamInfos[j].mobAccountIndex0;
                    heroTeam.mobAccountIndex1 = SaveTempDeckInfos.teamInfos[j].mobAccountIndex1;
                    heroTeam.mobAccountIndex2 = SaveTempDeckInfos.teamInfos[j].mobAccountIndex2;
                    heroTeam.mobAccountIndex3 = SaveTempDeckInfos.teamInfos[j].mobAccountIndex3;
                }
            }
        }

        SaveTempDeckInfos = null;
    }


    //덱 위치변경 API REQ용.
    public void SetDeckSlotPosChange(int DeckIndex, int index1, int index2)
    {
        for (int i = 0; i < HeroDeckInfos.Length; i++)
        {
            DeckInfo hero = HeroDeckInfos[i];
            if (hero.index == DeckIndex)
            {
                if (hero.teamInfos[index1].IsAllEmpty() && hero.teamInfos[index2].IsAllEmpty())
                    break;

                teamInfo tempInfo = null;

                tempInfo = hero.teamInfos[index1];
                hero.teamInfos[index1] = hero.teamInfos[index2];
                hero.teamInfos[index1].index = index1;

                hero.teamInfos[index2] = tempInfo;
                hero.teamInfos[index2].index = index2;

                SingletonMono<Managers>.I.Web.SendDeckSlotChanage(DeckIndex, hero.teamInfos[0], hero.teamInfos[1], hero.teamInfos[2]);
                break;
            }
        }
    }

    //자동배치 정보 획득
    public List<int> GetAutoDeckSetting(int deckIndex, bool isTeamSetting)
    {
        List<int> list = new List<int>();

        _tempheros.Clear();

        //자동 배치에 대한 순서
        for (int i = 0; i < SingletonMono<Managers>.I.UserInfo.Heros.Count; i++)
        {
            HeroInfo info = SingletonMono<Managers>.I.UserInfo.Heros[i];

            MobData.MobInfo? mobInfo = MobData.I.GetMobInfo(info.MobIndex);

            // Rating weighs ten times more than level. For example, Rating 3, level 15 and Tier 2
            // give 30 + 15 + 2 = 47.
            float Sum = info.Rating * 10 + info.MobLevel + mobInfo.Value.Tier; //등급 + 레벨 + 티어 : 강한순

            _tempheros.Add(SingletonMono<Managers>.I.UserInfo.Heros[i]);
            // _tempheros was just cleared and filled in the same order, so position i is the hero
            // just added. That hero is the roster object itself, so the score is written onto the
            // roster entry.
            _tempheros[i].totalValue = Sum;
        }

        //기준에 따라 내림차순 정렬
        _tempheros = (from go in _tempheros
                      orderby go.totalValue descending
                      select go).ToList();

        if (isTeamSetting)
        {
            List<HeroInfo> datas = GetAutoTeamSetting(deckIndex);
            for (int i = 0; i < datas.Count; i++)
            {
                list.Add(datas[i].MobAccountID);
            }
        }
        else
        {
            for (int i = 0; i < 3; i++)
            {
                List<HeroInfo> datas = GetAutoTeamSetting(list);
                for (int j = 0; j < datas.Count; j++)
                {
                    list.Add(datas[j].MobAccountID);
                }
            }
        }

        // Emptying the scratch list afterwards stops later calls from seeing stale candidates.
        _tempheros.Clear();

        return list;
    }

    /// <summary>
    /// Takes candidates strongest first, skipping ids in checklist. After each add, if the team's
    /// total Cost goes over TeamCost, it removes the member with the highest Cost minus
    /// MobLevel/10, the later one on ties. For example, TeamCost 10 and costs 4,4,4 at levels
    /// 10,20,5 total 12, with scores 3,2,4, so the third hero is dropped. It stops once four
    /// remain.
    /// </summary>
    private List<HeroInfo> GetAutoTeamSetting(List<int> checklist)
    {
        List<HeroInfo> tempList = new List<HeroInfo>();

        //덱 전체에 해당하는 항목으로 필터링
        for (int i = 0; i < _tempheros.Count; i++)
        {
            HeroInfo info = _tempheros[i];

            //계정 번호에 해당하는 대상이 있으면 포함
            if (!checklist.Contains(info.MobAccountID))
            {
                tempList.Add(info);

                //코스트가 넘었다면 가장 낮은 등급의 애들(레어기준+rank)부터 삭제해서 코스트 체크
                int totalCost = 0;
                for (int j = 0; j < tempList.Count; j++)
                {
                    totalCost += tempList[j].Cost;
                }

                if (totalCost > TeamCost)
                {
                    //리스트의 등급 + rank의 가장 낮은 대상을 찾아 순번 획득
                    int TempNum = 0;
                    int MinUnderNum = -1;
                    for (int j = 0; j < tempList.Count; j++)
                    {
                        int Scale = tempList[j].Cost - (tempList[j].MobLevel / 10);
                        if (MinUnderNum == -1 || Scale >= TempNum)
                        {
                            MinUnderNum = j;
                            TempNum = Scale;
                        }
                    }

                    //가장 위험한 배치 제외 시키기
                    tempList.RemoveAt(MinUnderNum);
                }


                // Four is the slot count of a team.
                if (tempList.Count >= 4)
                    break;
            }
        }

        return tempList;
    }

    /// <summary>
    /// Same greedy cost-trimmed pick, except that it skips heroes already placed anywhere in the
    /// deck, checked through Managers' UserInfo.
    /// </summary>
    private List<HeroInfo> GetAutoTeamSetting(int deckIndex)
    {
        List<HeroInfo> tempList = new List<HeroInfo>();

        for (int i = 0; i < _tempheros.Count; i++)
        {
            HeroInfo info = _tempheros[i];
            if (!SingletonMono<Managers>.I.UserInfo.CheckExistDeckMob(deckIndex, info.MobAccountID))
            {
                tempList.Add(info);

                //코스트가 넘었다면 가장 낮은 등급의 애들(레어기준+rank)부터 삭제해서 코스트 체크
                int totalCost = 0;
                for (int j = 0; j < tempList.Count; j++)
                {
                    totalCost += tempList[j].Cost;
                }

                if (totalCost > TeamCost)
                {
                    int TempNum = 0;
                    int MinUnderNum = -1;
                    for (int j = 0; j < tempList.Count; j++)
                    {
                        int Scale = tempList[j].Cost - (tempList[j].MobLevel / 10);
                        if (MinUnderNum == -1 || Scale >= TempNum)
                        {
                            MinUnderNum = j;
                            TempNum = Scale;
                        }
                    }

                    tempList.RemoveAt(MinUnderNum);
                }


                if (tempList.Count >= 4)
                    break;
            }
        }

        return tempList;
    }

    //덱정보 비교
    public bool IsSameDeck(int deckIndex, List<int> list)
    {
        for (int i = 0; i < HeroDeckInfos.Length; i++)
        {
            DeckInfo hero = HeroDeckInfos[i];
            if (hero.index == deckIndex)
            {
                List<int> select = new List<int>();

                for (int j = 0; j < 3; j++)
                {
                    teamInfo heroTeam = hero.teamInfos[j];

                    select.Add(heroTeam.mobAccountIndex0);
                    select.Add(heroTeam.mobAccountIndex1);
                    select.Add(heroTeam.mobAccountIndex2);
                    select.Add(heroTeam.mobAccountIndex3);
                }

                if (select.Count == list.Count)
                {
                    for (int k = 0; k < select.Count; k++)
                    {
                        if (select[k] != list[k])
                        {
                            select.Clear();
                            select = null;
                            return false;
                        }
                    }

                    select.Clear();
                    select = null;
                    return true;
                }
                break;
            }
        }
        return false;
    }

    //팀정보 비교
    public bool IsSameTeam(int deckIndex, int teamIndex, List<int> list)
    {
        for (int i = 0; i < HeroDeckInfos.Length; i++)
        {
            DeckInfo hero = HeroDeckInfos[i];
            if (hero.index == deckIndex)
            {
                List<int> select = new List<int>();

                for (int j = 0; j < 3; j++)
                {
                    teamInfo heroTeam = hero.teamInfos[j];

                    if (heroTeam.index == teamIndex)
                    {
                        select.Add(heroTeam.mobAccountIndex0);
                        select.Add(heroTeam.mobAccountIndex1);
                        select.Add(heroTeam.mobAccountIndex2);
                        select.Add(heroTeam.mobAccountIndex3);
                        break;
                    }
                }

                if (select.Count == list.Count)
                {
                    for (int k = 0; k < select.Count; k++)
                    {
                        if (select[k] != list[k])
                        {
                            select.Clear();
                            select = null;
                            return false;
                        }
                    }

                    return true;
                }
            }
        }
        return false;
    }

    //팀을 덱에서 제외
    public void ClearTeam(int deckIndex, int teamIndex)
    {
        for (int i = 0; i < HeroDeckInfos.Length; i++)
        {
            DeckInfo hero = HeroDeckInfos[i];
            if (hero.index == deckIndex)
            {
                for (int j = 0; j < 3; j++)
                {
                    teamInfo heroTeam = hero.teamInfos[j];

                    if (heroTeam.index == teamIndex)
                    {
                        heroTeam.leaderIndex = -1;
                        heroTeam.mobAccountIndex0 = -1;
                        heroTeam.mobAccountIndex1 = -1;
                        heroTeam.mobAccountIndex2 = -1;
                        heroTeam.mobAccountIndex3 = -1;
                        break;
                    }
                }
                break;
            }
        }
    }

    //해당 덱에 팀이 비워져있는게 있나 확인
    public bool IsEmptyTeamInDeck(int deckIndex)
    {
        for (int i = 0; i < HeroDeckInfos.Length; i++)
        {
            DeckInfo hero = HeroDeckInfos[i];
            if (hero.index == deckIndex)
            {
                for (int j = 0; j < 3; j++)
                {
                    teamInfo heroTeam = hero.teamInfos[j];

                    if (heroTeam.IsAllEmpty())
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    //슬롯에 영웅 갯수만큼 들어있어?
    public bool CheckSlotMob(int CheckNum)
    {
        bool IsCheck0 = false;
        bool IsCheck1 = false;
        bool IsCheck2 = false;

        for (int i = 0; i < _heros.Count; i++)
        {
            HeroInfo hero = _heros[i];
            if (CheckSlotNum(0, 0, hero.MobAccountID) > -1)
            {
                IsCheck0 = true;
            }

            if (CheckSlotNum(0, 1, hero.MobAccountID) > -1)
            {
                IsCheck1 = true;
            }

            if (CheckSlotNum(0, 2, hero.MobAccountID) > -1)
            {
                IsCheck2 = true;
            }
        }

        if (CheckNum == 2)
        {
            if (IsCheck0 == false || IsCheck1 == false)
            {
                return false;
            }
        }
        else if (CheckNum == 3)
        {
            if (IsCheck0 == false || IsCheck1 == false || IsCheck2 == false)
            {
                return false;
            }
        }

        return true;
    }

    //영웅 정보 획득
    public void GetAttributeMobValue(int mobAccountIndex, out float HPValue, out float AttackValue, out float DefenceValue, out float CriticalValue, out float SkillValue)
    {
        HPValue = 0;
        AttackValue = 0;
        DefenceValue = 0;
        CriticalValue = 0;
        SkillValue = 0;

        HeroInfo hero = GetHero(mobAccountIndex);

        //영웅 정보 획득
        MobData.MobInfo mobData = MobData.I.GetMobInfo(hero.MobIndex).Value;

        SkillData.SkillInfo attackData = SkillData.I.GetSkill(mobData.AttackIndex).Value;

        SkillData.SkillInfo? skillData0 = SkillData.I.GetSkill(mobData.SkillIndex0);
        SkillData.SkillInfo? skillData1 = SkillData.I.GetSkill(mobData.SkillIndex1);

        AttackValue += hero.Attack;
        DefenceValue += hero.Defense;
        HPValue += hero.Hp;
        CriticalValue += (hero.CriticalPercent * 4 + hero.CriticalDamage);
        //우리 인게임 처리로는 실제론 CC,CR,CD 처리에서 저렇게 4배로 한다.
        //사기는 아니지만... 전투력(??)계산에서 수치상으로 높게 처리 하는 방식으로.
        if (skillData0 != null)
        {
            SkillValue += skillData0.Value.SkillRate;
        }
        if (skillData1 != null)
        {
            SkillValue += skillData1.Value.SkillRate;
        }
    }

    //팀정보 획득
    public void GetAttributeTeamValue(OtherUserInfo userInfo, int team, out float HPValue, out float AttackValue, out float DefenceValue, out float CriticalValue, out float SkillValue)
    {
        HPValue = 0;
        AttackValue = 0;
        DefenceValue = 0;
        CriticalValue = 0;
        SkillValue = 0;

        {
            //영웅 정보 획득
            MobData.MobInfo MonsterCheckingInfo;
            SkillData.SkillInfo SkillCheckingInfo;

            SkillData.SkillInfo? PassiveSkillCK0;
            SkillData.SkillInfo? PassiveSkillCK1;
            for (int i = 0; i < userInfo.deckInfos[team].heros.Length; i++)
            {
                HeroInfo hero = userInfo.deckInfos[team].heros[i];
                if (hero != null && hero.AccountID != -1)
                {
                    //영웅 정보 획득
                    MonsterCheckingInfo = MobData.I.GetMobInfo(hero.MobIndex).Value;

                    SkillCheckingInfo = SkillData.I.GetSkill(MonsterCheckingInfo.AttackIndex).Value;
                    PassiveSkillCK0 = SkillData.I.GetSkill(MonsterCheckingInfo.SkillIndex0);
                    PassiveSkillCK1 = SkillData.I.GetSkill(MonsterCheckingInfo.SkillIndex1);

                    AttackValue += hero.Attack;
                    DefenceValue += hero.Defense;
                    HPValue += hero.Hp;
                    CriticalValue += (hero.CriticalPercent * 4 + hero.CriticalDamage);
                    //우리 인게임 처리로는 실제론 CC,CR,CD 처리에서 저렇게 4배로 한다.
                    //사기는 아니지만... 전투력(??)계산에서 수치상으로 높게 처리 하는 방식으로.
                    if (PassiveSkillCK0 != null)
                    {
                        SkillValue += PassiveSkillCK0.Value.SkillRate;
                    }
                    if (PassiveSkillCK1 != null)
                    {
                        SkillValue += PassiveSkillCK1.Value.SkillRate;
                    }
                }
            }
        }
    }

    //팀정보 획득 D덱T팀
    public void GetAttributeTeamValue(int deck, int team, out float HPValue, out float AttackValue, out float DefenceValue, out float CriticalValue, out float SkillValue)
    {
        HPValue = 0;
        AttackValue = 0;
        DefenceValue = 0;
        CriticalValue = 0;
        SkillValue = 0;

        //영웅 정보 획득
        MobData.MobInfo MonsterCheckingInfo;
        SkillData.SkillInfo SkillCheckingInfo;

        SkillData.SkillInfo? PassiveSkillCK0;
        SkillData.SkillInfo? PassiveSkillCK1;

        if (HeroDeckInfos[deck].teamInfos[team].mobAccountIndex0 > -1)
        {
            HeroInfo hero = GetHero(HeroDeckInfos[deck].teamInfos[team].mobAccountIndex0);
            if (hero == null)
                return;

            //영웅 정보 획득
            MonsterCheckingInfo = MobData.I.GetMobInfo(hero.MobIndex).Value;

            SkillCheckingInfo = SkillData.I.GetSkill(MonsterCheckingInfo.AttackIndex).Value;
            PassiveSkillCK0 = SkillData.I.GetSkill(MonsterCheckingInfo.SkillIndex0);
            PassiveSkillCK1 = SkillData.I.GetSkill(MonsterCheckingInfo.SkillIndex1);

            AttackValue += hero.Attack;
            DefenceValue += hero.Defense;
            HPValue += hero.Hp;
            CriticalValue += (hero.CriticalPercent * 4 + hero.CriticalDamage);
            //우리 인게임 처리로는 실제론 CC,CR,CD 처리에서 저렇게 4배로 한다.
            //사기는 아니지만... 전투력(??)계산에서 수치상으로 높게 처리 하는 방식으로.
            if (PassiveSkillCK0 != null)
            {
                SkillValue += PassiveSkillCK0.Value.SkillRate;
            }
            if (PassiveSkillCK1 != null)
            {
                SkillValue += PassiveSkillCK1.Value.SkillRate;
            }
        }

        if (HeroDeckInfos[deck].teamInfos[team].mobAccountIndex1 > -1)
        {
            HeroInfo hero = GetHero(HeroDeckInfos[deck].teamInfos[team].mobAccountIndex1);
            if (hero == null)
                return;

            //영웅 정보 획득
            MonsterCheckingInfo = MobData.I.GetMobInfo(hero.MobIndex).Value;

            SkillCheckingInfo = SkillData.I.GetSkill(MonsterCheckingInfo.AttackIndex).Value;
            PassiveSkillCK0 = SkillData.I.GetSkill(MonsterCheckingInfo.SkillIndex0);
            PassiveSkillCK1 = SkillData.I.GetSkill(MonsterCheckingInfo.SkillIndex1);

            AttackValue += hero.Attack;
            DefenceValue += hero.Defense;
            HPValue += hero.Hp;
            CriticalValue += (hero.CriticalPercent * 4 + hero.CriticalDamage);
            //우리 인게임 처리로는 실제론 CC,CR,CD 처리에서 저렇게 4배로 한다.
            //사기는 아니지만... 전투력(??)계산에서 수치상으로 높게 처리 하는 방식으로.
            if (PassiveSkillCK0 != null)
            {
                SkillValue += PassiveSkillCK0.Value.SkillRate;
            }
            if (PassiveSkillCK1 != null)
            {
                SkillValue += PassiveSkillCK1.Value.SkillRate;
            }
        }

        if (HeroDeckInfos[deck].teamInfos[team].mobAccountIndex2 > -1)
        {
            HeroInfo hero = GetHero(HeroDeckInfos[deck].teamInfos[team].mobAccountIndex2);
            if (hero == null)
                return;

            //영웅 정보 획득
            MonsterCheckingInfo = MobData.I.GetMobInfo(hero.MobIndex).Value;

            SkillCheckingInfo = SkillData.I.GetSkill(MonsterCheckingInfo.AttackIndex).Value;
            PassiveSkillCK0 = SkillData.I.GetSkill(MonsterCheckingInfo.SkillIndex0);
            PassiveSkillCK1 = SkillData.I.GetSkill(MonsterCheckingInfo.SkillIndex1);

            AttackValue += hero.Attack;
            DefenceValue += hero.Defense;
            HPValue += hero.Hp;
            CriticalValue += (hero.CriticalPercent * 4 + hero.CriticalDamage);
            //우리 인게임 처리로는 실제론 CC,CR,CD 처리에서 저렇게 4배로 한다.
            //사기는 아니지만... 전투력(??)계산에서 수치상으로 높게 처리 하는 방식으로.
            if (PassiveSkillCK0 != null)
            {
                SkillValue += PassiveSkillCK0.Value.SkillRate;
            }
            if (PassiveSkillCK1 != null)
            {
                SkillValue += PassiveSkillCK1.Value.SkillRate;
            }
        }

        if (HeroDeckInfos[deck].teamInfos[team].mobAccountIndex3 > -1)
        {
            HeroInfo hero = GetHero(HeroDeckInfos[deck].teamInfos[team].mobAccountIndex3);
            if (hero == null)
                return;

            //영웅 정보 획득
            MonsterCheckingInfo = MobData.I.GetMobInfo(hero.MobIndex).Value;

            SkillCheckingInfo = SkillData.I.GetSkill(MonsterCheckingInfo.AttackIndex).Value;
            PassiveSkillCK0 = SkillData.I.GetSkill(MonsterCheckingInfo.SkillIndex0);
            PassiveSkillCK1 = SkillData.I.GetSkill(MonsterCheckingInfo.SkillIndex1);

            AttackValue += hero.Attack;
            DefenceValue += hero.Defense;
            HPValue += hero.Hp;
            CriticalValue += (hero.CriticalPercent * 4 + hero.CriticalDamage);
            //우리 인게임 처리로는 실제론 CC,CR,CD 처리에서 저렇게 4배로 한다.
            //사기는 아니지만... 전투력(??)계산에서 수치상으로 높게 처리 하는 방식으로.
            if (PassiveSkillCK0 != null)
            {
                SkillValue += PassiveSkillCK0.Value.SkillRate;
            }
            if (PassiveSkillCK1 != null)
            {
                SkillValue += PassiveSkillCK1.Value.SkillRate;
            }
        }
    }

    /// <summary>
    /// Seconds gathered since the last action point tick.
    /// </summary>
    private float fCurTime = 0f;
    /// <summary>
    /// Runs every frame; the action point countdown only moves while CFunc reports a login.
    /// </summary>
    private void Update()
    {
        if (CFunc.isLogin)
            UpdateActionPoint();
    }

    /// <summary>
    /// Runs only while action points are below the maximum, and freezes the accumulator otherwise.
    /// Each time more than a second of unscaled time has passed, the remaining time drops by 1 and
    /// the HUD is refreshed. At 0 it sends a single update request and sets RevActionPointCheck so
    /// the request is not sent again until that flag is cleared.
    /// </summary>
    void UpdateActionPoint()
    {
        // Limit으로인해 시간이 흐른다.
        if (SingletonMono<Managers>.I.UserInfo.CurrentActionPoint < SingletonMono<Managers>.I.UserInfo.MaxActionPoint)
        {
            if (fCurTime > 1f)
            {
                if (SingletonMono<Managers>.I.UserInfo.ActionPointRemainTime > 0)
                {
                    SingletonMono<Managers>.I.UserInfo.ActionPointRemainTime -= 1;
                    CFunc.GetHUDC().TopInfos.SetActionPoint(CFunc.SecToFullTime(SingletonMono<Managers>.I.UserInfo.ActionPointRemainTime, 0));
                }
                else if (SingletonMono<Managers>.I.UserInfo.ActionPointRemainTime <= 0 && !SingletonMono<Managers>.I.UserInfo.RevActionPointCheck)
                {
                    SingletonMono<Managers>.I.UserInfo.RevActionPointCheck = true;
                    SingletonMono<Managers>.I.Web.SendActiontimeUpdate(1);
                }
                fCurTime = 0;
            }
            // Unscaled time keeps the countdown running even when Time.timeScale is 0.
            fCurTime += Time.unscaledDeltaTime;
        }
    }

    /// <summary>
    /// Looks up the raid owned by this user's AccountID.
    /// </summary>
    public BossRaidInfo GetMyBossRaidInfo()
    {
        return GetBossRaidInfo(AccountID);
    }

    /// <summary>
    /// Keeps scanning after a match, so it returns the last raid with this owner, unlike
    /// GetBossRaidAccountID, which stops at the first; null when none matches.
    /// </summary>
    public BossRaidInfo GetBossRaidInfo(int AccountID)
    {
        BossRaidInfo bossRaid = null;
        for (int i = 0; i < SingletonMono<Managers>.I.UserInfo.BossRaidInfos.Count; i++)
        {
            if (SingletonMono<Managers>.I.UserInfo.BossRaidInfos[i].AccountID == AccountID)
            {
                bossRaid = SingletonMono<Managers>.I.UserInfo.BossRaidInfos[i];

            }
        }

        return bossRaid;
    }

    /// <summary>
    /// Returns the last raid with this Index, or null.
    /// </summary>
    public BossRaidInfo GetBossRaidInfoFromRaidIndex(int BossRaidIndex)
    {
        BossRaidInfo bossRaid = null;
        for (int i = 0; i < SingletonMono<Managers>.I.UserInfo.BossRaidInfos.Count; i++)
        {
            if (SingletonMono<Managers>.I.UserInfo.BossRaidInfos[i].Index == BossRaidIndex)
            {
                bossRaid = SingletonMono<Managers>.I.UserInfo.BossRaidInfos[i];

            }
        }

        return bossRaid;
    }

    /// <summary>
    /// Builds a match record from the current other-user data, which must not be null and is nulled
    /// by ClearInit. Inserting at position 0 keeps the newest record first.
    /// </summary>
    public void AddPvpRecordInfo(bool isWin, bool isAI, string time)
    {
        PvpRankInfo pNewInfo = new PvpRankInfo();

        pNewInfo.AccountID = _otherUserInfoData.accountID;
        pNewInfo.Level = _otherUserInfoData.level;
        pNewInfo.MasterIndex = _otherUserInfoData.masterIndex;
        pNewInfo.ReputationPoint = _otherUserInfoData.ReputationPoint;
        pNewInfo.DuelScore = _otherUserInfoData.DuelScore;
        pNewInfo.Nation = _otherUserInfoData.Nation;
        pNewInfo.IsGuild = _otherUserInfoData.IsGuild;
        pNewInfo.MarkA = _otherUserInfoData.MarkA;
        pNewInfo.MarkB = _otherUserInfoData.MarkB;
        pNewInfo.BeforeSeasonLeague = _otherUserInfoData.League;
        pNewInfo.NickName = _otherUserInfoData.nickname;
        pNewInfo.IsWin = isWin;
        pNewInfo.IsAIBattle = isAI;
        pNewInfo.Time = time;

        _pvpRecordInfos.Insert(0, pNewInfo);
    }
}
