/*
 * Holds only enums that are shared across the game. They cover data-table and text kinds, options
 * and login, rewards and the shop, mail and social lists, scenes and modes, battle targeting, mob
 * states and stats, and buff effects. Several enums give two names the same value, and some pin
 * explicit numbers. Because of this, the int behind a member depends on those numbers and on
 * declaration order, not on how many names there are. Code elsewhere compares or casts these
 * values. BossRaidManager checks a TargetType range and casts slot numbers to MobSlot, and
 * ShopManager sends a MarketType as an int. Reordering members can therefore change behaviour even
 * where no number is written.
 */
namespace EUtil
{
	// ReadDataManager.filename 순서
	public enum DataType
	{
		/// <summary>
		/// No member has an explicit value, so Max equals the number of table kinds listed before
		/// it (41). A new kind must go before Max, or Max stops matching the list length.
		/// </summary>
		Map, Skill, MobData, MobPropertyPlus, EtcData, EffectData, QuestData, NpcData, CaptureData, BuffData1,
		TournamentData, TrainingEvolutionData, TrainingEvolutionConfigData, TrainingLevelUpData, TrainingProductionData, TrainingLevelUpExpData,
		BattlePosAdvantageData, TrainingComposeConfigData, TrainingTranscendenceData, User_LevelUpEXPData, MasterData, ItemAbilityData,
		ChapterData, DungeonData, PartyData, TutorialData, BuffData2, DailyDungeonData, PieceDungeonData, AchievementData, RewardData,
		BattleDungeonHelpItem, DuealWeeklyRewardData, ProductData, ProductPrice, DungeonInstalmentData, EventBanner, QuestMasterReward,
		DailyEventRewardData, EventNoticeData, BuffData3, Max
	}

	public enum CSVType { Text_0, Text_1, Text_Error, Text_UI, Text_Buff, Text_Words }

	public enum FileData { force, local, web, webImg, localImg }

	// 0 : 옵션 없음(기기 언어), 1부터 언어 텍스트 줄 순서
	public enum Language { None, Korean, English, Japanese, Chinese, Chinese_TW, Spanish, Russian, Portuguese, German, French, Italian, Thai, Indonesian, Vietnamese, Turkish, India }

	public enum SDKType { None, Guest, GooglePlus }

	public enum OverhaulState { Normal }

	public enum KickOut { None, AdministratorKick, DuplicateLogin }

	/// <summary>
	/// ShopManager sends PlayStore to the server as its int value 1, so moving members changes what
	/// the purchase request reports.
	/// </summary>
	public enum MarketType { None, PlayStore }

	// 0 : 골드, 1 : 다이아
	public enum MoneyType { Gold, Ohoo, DuelCoin, FriendShipPoint, RaidCoin, Cash }

	// Image/RewardIcon/{값}
	public enum RewardType
	{
		/// <summary>
		/// Values are grouped by hundreds. Currencies and items run from 0 (None is -1, so Gold is
		/// 0). Account points start at 101, and evolution stones run 201–205.
		/// </summary>
		None = -1, Gold, Ohoo, Card, CardPiece, Sticker, Master, CardPackageItem1_3, CardPackageItem2_4,
		Exp = 101, ActionPoint, FriendshipPoint, ReputationPoint, ClearTicket, DuelCoin, DuelScore, RaidCoin,
		EvolutionStoneBlue = 201, EvolutionStoneRed, EvolutionStoneOrange, EvolutionStoneGreen, EvolutionStoneGray
	}

	/// <summary>
	/// Blue..Gray take 201–205, the same numbers as RewardType's EvolutionStone members, so casting
	/// one enum to the other keeps the colour.
	/// </summary>
	public enum EvolutionObjectType { Blue = 201, Red, Orange, Green, Gray }

	public enum RewardReceiveType { None, Mail }

	public enum RewardUsedPlace { }

	/// <summary>
	/// ShopManager.IsHaveFreeProduct treats None as "every tab" and skips the category test when
	/// given it.
	/// </summary>
	public enum ShopTab { None, StickerGacya, Package, RandomBox, Charge, Ohoo, Function, DuelCoin, RaidCoin }

	public enum RandomBoxEffectType { Shop, MailBox }

	// UIMailBox 탭 순서
	public enum MailPostType { FriendShipPoint, Random, Gift, Notice, FriendShip = FriendShipPoint }

	public enum MailTitleType { None, Unknown, AdminReward, AttendEvent, ContactEvent, RaidReward, Event, Notice, Monthly, ShopBuy }

	/// <summary>
	/// UserSearchInfo is an alias of UserInfo (0). AIPvpBattleInfo is pinned at 2, so the following
	/// members take 2–5 and no member has the value 1.
	/// </summary>
	public enum ReqUserInfoType { UserInfo, UserSearchInfo = UserInfo, AIPvpBattleInfo = 2, RealPvpBattleInfo, FriendPvpBattleInfo, GuildBattleInfo }

	public enum FrinedType { GameFriend, Recommend, Request }

	public enum FindUserType { Friend, Battle }

	public enum GetGuildListType { Recommend, Refresh, Ranking, Reserch }

	public enum GetGuildType { My, Other }

	public enum GuildBattleReward { Non, Item, Hero }

	// 0 : 졌을경우 1 : 이겼을경우 2: 무승부
	public enum BattleResult { Lose, Win, Draw }

	/// <summary>
	/// Index shares 0 with Is, so parsing either name yields the same value.
	/// </summary>
	public enum HeroBookCheckType { Is, Reward, MaxLevel, New, Index = Is }

	/// <summary>
	/// Daily is an alias of Day, so both names compare equal.
	/// </summary>
	public enum AssignCategory { Day, Week, Month, Daily = Day }

	// UserInfo.Tutorials[값 - 1]
	public enum TutorialIndex { None, Battle, Exploration, Deck, Traning, FriendAdd, PVP, BossRaidOne, BossRaidTwo, BossRaidThree, Starter, Other }

	public enum TutorialType { None, Dialog, Function }

	public enum TalkType { None, Start, Yes, No, Failed }

	/// <summary>
	/// BossRaidManager passes BossRaid to the stage loader to switch to the boss map.
	/// </summary>
	public enum MapType { LobbyLoading, LobbyLogin, Opening, LobbyNickName, LobbyMain, Village, BattleZone, BossRaid, LobbyGuildBattle, Scene }

	public enum BGType { Black }

	public enum UIMode { Login, NickName, Main, Village, Battle, Guild, Friend }

	public enum MainUIMode { None, Lobby, TopMenu }

	/// <summary>
	/// BossRaidManager sets OutGame whenever it resets raid timing and Battle when the live raid
	/// starts. Other code can read the current value through CFunc.eGameMode.
	/// </summary>
	public enum GameMode { OutGame, RunReady, Run, BattleReady, Battle }

	public enum ExitType { Outside, Village, CommonDungeon, CommonDungeonReady, PieceDungeon, PieceDungeonReady, DailyDungeonReady, BossRaid, GiveupManager, GiveupShop, Make }

	public enum ExtraQuestType { None, Process, End }

	public enum EventState { None, Succeed, Failed, Victory }

	public enum PopType { Decide, YesNo }

	public enum PopupID
	{
		None, Common, Login, NetworkError, Exit, Shop, NoneGold, GoldApply, Mail, MailList, Quest, Clear, Levelup, Capture, MakeCard, Manufacture,
		EquipItem, SelectItem, SellItem, sellhero, SlotChange, SlotReset, ComposeNoneSlot, LeaderChange, BattleSlotCheck, HeroBook,
		DungeonIn, DungeonOpen, DungeonCount, PieceDungeon, PvpEnterRoom, Tournament, GuildCreate, GuildJoin, GuildInfo, GuildMgr, FaceBook
	}

	// 0 : 일반 1: 대회 2 : 길드결투
	public enum BattleType { None, Tournament, GuildBattle, Pvp, Dungeon, AI, BossRaid, Raid = AI }

	/// <summary>
	/// Battle, Normal and ImageRaid all alias Common (1), so only four distinct values exist: None,
	/// Common, Daily and Piece (0–3).
	/// </summary>
	public enum DungeonType { None, Common, Daily, Piece, Battle = Common, Normal = Common, ImageRaid = Common }

	public enum PvpMode { None, AI, Friend, Real }

	public enum PvpActionType { None, NextTurn, Attack, Defense, Skill1, Skill2, Die }

	public enum BossRaidState { None, MyBattle, FriendBattle, Reward }

	public enum DeckType { Normal, PvP, Boss }

	public enum BattleBtnMode { Battle, Buff }

	public enum BattleTalkTarget { My, Rival, RivalTwo }

	public enum PlayerType { Player, Rival }

	public enum RoundType { All }

	// ONE..EIGHT 연속, THIRTEEN 보스
	public enum MobSlot { None, ONE, TWO, THREE, FOUR, FIVE, SEVEN = 7, EIGHT, THIRTEEN = 13, __NOT_USING__ }

	// 0 : 일반, 1 : 스킬1, 2 : 스킬2
	public enum SkillModeType { None, Skill00, Skill01, Attack = None }

	public enum SkillFireLevel { None, OneFull, TwoFull }

	/// <summary>
	/// BossRaidManager's simulated action picks Skill, Attack or Defense from this list. Only
	/// Defense skips target finding, so a defending body deals no damage.
	/// </summary>
	public enum EMobState { Wait, Stand, Move, Action, Attack, Skill, Defense, Hit, HitDown, StandUp, Die, Win }

	public enum EOrderType
	{
		None, Stand, Move, DashAction, DashAttackMove, DashSkillMove, DashBack, Hit, Miss, Win, HitDown, StandUp, Defense, Die,
		Attack, RangeAttack, BuffAttack, DashAttack, StartSkill, Skill, StartBuffSkill, BuffSkill, StartRangeSkill, RangeSkill, DashSkill, ToolSkill0, ToolSkill1
	}

	public enum Offense { None, DashAttack, RangeAttack, BuffAttack, DeBuffAttack, DashSkill, RangeSkill, BuffSkill, DeBuffSkill }

	public enum AttackType { Attack, BuffAttack, DeBuffAttack, DashAttack, RangeAttack }

	public enum AttackSubType { None, Hit, Cut, Throw, Near, Element, Heal, RangeTarget }

	/// <summary>
	/// BossRaidManager treats values from EnemyTarget to TargetNearEnemy (2–4) as enemy targeting
	/// by comparing numbers. Anything outside that range, including None and the friend-side
	/// members, targets allies, so inserting a member inside that range changes which side it
	/// picks.
	/// </summary>
	public enum TargetType { None, My, EnemyTarget, EnemyRandom, TargetNearEnemy, FriendRandom, MinHpInFriend, NotIncludeMeInFriend }

	public enum DamageType { Common, Critical, Miss, DisableDamage, Recovery, Buff }

	public enum MessageType { Critical, AddHP, Die, Miss, DisableDamage, Buff }

	public enum TextColorType { Green, Red, Purple, Blue, Yellow }

	public enum DieState { CommonDie }

	public enum MagneticEffectType { SkillPoint }

	public enum RangeEffectType { Projectile, Line, End }

	// Text_122~126 순서
	public enum MobProperty { Free, Water, Fire, Wind, Earth, None = Free, Non = Free, Balance = Free, Loving = Free }

	public enum MobMainType { None, Attack, Defense, Multiple, Support }

	public enum MobSubType { None, Human, Animal, Nature, Darkness, Heaven }

	public enum DropGrade { None, Normal, Rare, HighRare, EpicRare }

	/// <summary>
	/// Lists the same eight stats in the same order as ItemAbility below, so equal int values in
	/// the two enums name the same stat.
	/// </summary>
	public enum AttributeType { Hp, Attack, Defense, CriticalPercent, CriticalDamage, CriticalResist, Avoid, Accuracy }

	public enum ItemAbility { HP, Attack, Defence, CriPercent, CriDamage, CriResist, Avoid, Accuracy }

	/// <summary>
	/// Plus is an alias of FlatInc (0), so a flat addition parses from either name.
	/// </summary>
	public enum ItemAddType { FlatInc, PercentInc, Plus = FlatInc }

	/// <summary>
	/// WeaponRune is an alias of AttackRune (0).
	/// </summary>
	public enum ItemCategory { AttackRune, DefenceRune, HPRune, CriRune, WeaponRune = AttackRune }

	/// <summary>
	/// Only 1 and 4 have names. Values 2 and 3 are still valid casts, but Enum.ToString prints them
	/// as plain numbers.
	/// </summary>
	public enum ItemRating { Normal = 1, Legend = 4 }

	public enum BuffType { ActiveBuff }

	public enum BuffEffectKind { Buff, Debuff, Positive, Master }

	public enum BuffAddType { Absolute, PercentInc }

	public enum BuffTurnCheck { None, Basic, Action, Immediately }

	public enum BuffEffect
	{
		/// <summary>
		/// Members are in alphabetical order with implicit values, so adding a name in its
		/// alphabetical place renumbers every member after it.
		/// </summary>
		Accumulated, Aggro, AllKillGoldEarningUp, AttackDown, AttackUp, Bleeding, Bloodsucking, Buff_AccDown, Buff_AccUp, Buff_DodDown, Buff_DodUp,
		Burn, Chilled, Concentrate, CritDmgUp_Per, CritResUp_Per, CritUp_Per, CriticalDown, CriticalUp, Darkness_TurnMPGain, DeathBlow, DefAll,
		DefCut, DefElement, DefHit, DefNear, DefThrow, DefenseDown, DefenseUp, Despair, Earth_MPGain, Earth_ReduceDmg, EasyTatget_M, EasyTatget_S,
		Fainting, FinalDamageDown, Fire_MPGain, Fire_ReduceDmg, GetEarthProperty, GetFireProperty, GetNoneProperty, GetWaterProperty, GetWindProperty,
		GradeDamageInvalidity, Handcuffs, Heal, HitImpact, HitTakeGold, Immune_Buff, Immune_Debuff, Leader_Team_HealUp, Lethargy, MPBurn, MPHalf,
		Marking_Cut, Marking_Element, Marking_Hit, Marking_Near, Marking_Throw, Passive_Angelus, Passive_Beholder, Passive_BlackCommander,
		Passive_CastleRook, Passive_Cat, Passive_Cattleya, Passive_Crab, Passive_CrazyBeholder, Passive_Earthlock, Passive_FireBerserker,
		Passive_GhostCap, Passive_GiantLizard, Passive_Golem, Passive_HalloweenArcher, Passive_IceSpear, Passive_KnightRyo, Passive_Molebi,
		Passive_Nor, Passive_Pumpkin, Passive_RushOgre, Passive_Scavenger, Passive_SeniorPriest, Passive_SoulEagle, Passive_SporeMon,
		Passive_Stealbi, Passive_Stump, Passive_Taurus, Passive_TwoSwordsGiant, Passive_Valkyrie, Passive_Win, Passive_WolfRun, Passive_Wood,
		PerfectShield, Poisoned, Purify, Refine, Reflection, RestrictNear, Silence, Sleep, StaticCharge, Sticky, Tolerance_Bleeding, Tolerance_Buff,
		Tolerance_Burn, Tolerance_Chilled, Tolerance_Cut, Tolerance_Debuff, Tolerance_Element, Tolerance_Fainting, Tolerance_Heal, Tolerance_Hit,
		Tolerance_HitImpact, Tolerance_Near, Tolerance_Poisoned, Tolerance_Sleep, Tolerance_StaticCharge, Tolerance_Throw, TurnMPHPGain,
		Utilize_AccuracyDown, Utilize_AttackDown, Utilize_Bleeding, Utilize_Burn, Utilize_Chilled, Utilize_CritDwon, Utilize_DefenseDown,
		Utilize_DodgeDown, Utilize_Marking_Cut, Utilize_Marking_Element, Utilize_Marking_Hit, Utilize_Marking_Near, Utilize_Marking_Throw,
		Utilize_Poisoned, Utilize_StaticCharge, Water_MPGain, Water_ReduceDmg, Wild, Wind_MPGain, Wind_ReduceDmg
	}
}
