/*
 * Holds game-wide tuning values as public static fields that any code can read. Some fields start
 * with built-in defaults; the rest start at zero. EtcDataTable overwrites them from a list of
 * rows. Each row is a Hashtable whose "Index" entry names a setting and whose "Value" entry holds
 * its text. A switch matches each name to a field and parses the text as int or float. Any field
 * no row names keeps its starting value. Code that reads these fields before the load, or when the
 * table leaves a setting out, therefore sees the default or zero.
 */
using System;
using System.Collections.Generic;

using System.Collections;
using System.Globalization;

public class EtcData
{
	/// <summary>
	/// Min and max pairs are loaded independently, and nothing here checks that a loaded min is not
	/// above its max.
	/// </summary>
	public static int AttackSkillPointMin = 2;
	public static int AttackSkillPointMax = 4;
	public static int SkillSkillPointMin = 2;
	public static int SkillSkillPointMax = 4;
	
	/// <summary>
	/// Float settings are parsed with the invariant culture, so text such as "0.3" becomes 0.3f
	/// whatever the device locale is.
	/// </summary>
	public static float DefenceInc = 0.3f;
	public static float AttackDefenceActiveInc = 1.4f;
	public static float SkillDefenceActiveInc = 2f;
	
	public static int CriPercentProperty = 5;
	public static int CriPercentNoneProperty = 1;
	public static float CriPercentDamage = 1.5f;
	
	public static int RatingInc = 1;
	
	/// <summary>
	/// These defaults stay in force whenever the loaded table has no row for the setting.
	/// </summary>
	public static float TurnDelayTime = 2f;
	public static float HpPercentBossMinHpTarget = 30f;
	public static float HpPercentNoBossMinHpTarget = 30f;
	public static float HeroTurnEndDelay = 0.7f;
	public static float EnemyTurnEndDelay = 1.2f;
	
	public static int AttackHpPointMin = 2;
	public static int AttackHpPointMax = 4;
	
	public static int LimitInventoryCount = 150;
	public static int InventoryBuyPrice = 100;
	/// <summary>
	/// Fields with no initializer start at 0 and remain 0 until a row with the matching name is
	/// loaded.
	/// </summary>
	public static int TranscendenceMAXLevel;
	
	/// <summary>
	/// Starts at 10 and is replaced only by a row whose Index is exactly "DuelTurnDelayOverTime".
	/// </summary>
	public static int DuelTurnDelayOverTime = 10;
	
	public static int NormalDungeonMAXInstalment = 99;
	
	public static int MonsterBasicMAXLevel;
	
	public static int SearchGuildPowerMIN;
	public static int SearchGuildPowerMAX;
	public static int SearchGuildJoinConditionMIN;
	public static int SearchGuildJoinConditionMAX;
	public static int RequireGoldGuildCreation;
	public static int GuildMarkAMax;
	public static int GuildMarkBMax;
	
	public static int MAXInventoryCount;
	public static int MAXMonsterCount;
	
	public static int MAXMasterRefUserLevel = 60;
	public static int UseClearTicketCount = 1;

	/// <summary>
	/// Loaded from the key "GuildBattleGuildBonus", not from its own field name, so renaming the
	/// field does not change which row sets it.
	/// </summary>
	public static int GuildBattleBonus;
	
	public static int RaidBossEnterCost;
	public static int RaidBossMAXJoinCount;
	
	public static int ConsumeAPMonsterBattle;
	public static int ConsumeAPPieceDungeon;
	public static int ConsumeAPDailyDungeon;
	
	public static int MAXBattleCountPieceDungeon;
	public static int LimitBattleCountPieceDungeon;
	public static int MAXBattleCountDailyDungeon;
	
	public static int PieceDungeonBattleCountPrice;
	
	public static int RaidBossTimeStep1;
	public static int RaidBossTimeStep2;
	
	/// <summary>
	/// Ten separate fields, each set only by the row with the identical name. Supporting an
	/// eleventh bonus needs both a new field and a new case in EtcDataTable.
	/// </summary>
	public static int WinningStreakBonus1;
	public static int WinningStreakBonus2;
	public static int WinningStreakBonus3;
	public static int WinningStreakBonus4;
	public static int WinningStreakBonus5;
	public static int WinningStreakBonus6;
	public static int WinningStreakBonus7;
	public static int WinningStreakBonus8;
	public static int WinningStreakBonus9;
	public static int WinningStreakBonus10;
	
	public static int WinDC_Normal;
	public static int LoseDC_Normal;
	public static int WinDS_Normal;
	public static int LoseDS_Normal;
	public static int WinDC_RealTime;
	public static int LoseDC_RealTime;
	public static int WinDS_RealTime;
	public static int LoseDS_RealTime;

	/// <summary>
	/// Starts at 25 and is replaced by a row named "DungeonReplayOhoo".
	/// </summary>
	public static int DungeonReplayOhoo = 25;

	public static int DifficultyBonus_Nightmare;
	public static int DifficultyBonus_Hell;
	
	public static int DuelTurnDelayTime;
	public static int DuelRoundDelayTime;
	public static int DuelBattleCountPrice;
	public static int LimitBattleCountDuel;
	
	public static int FriendPointWaitingTime;
	public static int MAXFriendshipPoint;
	/// <summary>
	/// Loaded from the key "LimitFPReceivePerDay", not from its own field name.
	/// </summary>
	public static int DailyMaxFriendshipPoint;
	
	/// <summary>
	/// Starts at 1 and is loaded as a float with the invariant culture, like the other float
	/// settings.
	/// </summary>
	public static float GameSpeed = 1f;
	public static int InstalmentGoldConstant;
	public static int InstalmentGoldMAXCount;

	public static int RaidBossLevelBase;
	public static int UnequipCost;

	public static int MAXCaptureCountPerBattle;
	public static int RefillCaptureCountPrice;
	public static int RefillMasterSkillPrice;
	public static int ActionPointChargeTime;
	public static int ActionPointChargeAmount;

	/// <summary>
	/// Both costs have defaults that a loaded row with the same name replaces.
	/// </summary>
	public static int EquipUniqueOptionCost = 100;
	public static int EquipNormalOptionCost = 10000;

	public static int LocalPushTimeGift = 19;
	public static int LocalPushSwitchGift = 1;

	/// <summary>
	/// Defaults of 20 and 90 stay unless the table supplies rows with these exact names.
	/// </summary>
	public static int FreeBonus4thPieceAmount = 20;
	public static int FreeBonus4thPieceCost = 90;

	/// <summary>
	/// The body is empty, so calling it clears nothing; every field keeps whatever value was last
	/// loaded or its default.
	/// </summary>
	public static void Delete()
	{

	}
	
	/// <summary>
	/// Copies each named setting from pData into the matching static field, parsing the text of
	/// "Value" as an int or, for the float settings, as a float with the invariant culture. Loading
	/// a second table overwrites only the fields that table names and leaves the others as they
	/// are.
	/// </summary>
	public static void EtcDataTable(ArrayList pData)
	{
		// The loop starts at 1, so the first element is never read as a setting. A list with zero
		// or one element changes no field.
		for(int i = 1; i < pData.Count; i++)
		{
			// Each element must be a Hashtable, or the cast throws InvalidCastException. If
			// "Index" or "Value" is absent, the lookup returns null and ToString throws
			// NullReferenceException. The exception stops the loop, so earlier rows stay applied
			// and later ones are not.
			Hashtable table = (Hashtable)pData[i];
			string key = table["Index"].ToString();
			string val = table["Value"].ToString();
			
			// Key matching is exact and case-sensitive, and the switch has no default branch. A
			// row with an unknown key is ignored without error. When a key appears twice, the
			// later row wins because it is assigned last.
			switch(key)
			{
			case "AttackSkillPointMin":
				// int.Parse throws FormatException for text that is not an integer, such as "2.5",
				// and OverflowException for values outside the int range. Either exception ends
				// the load part-way through the list.
				AttackSkillPointMin = int.Parse(val);
				break;
			case "AttackSkillPointMax":
				AttackSkillPointMax = int.Parse(val);
				break;
			case "SkillSkillPointMin":
				SkillSkillPointMin = int.Parse(val);
				break;
			case "SkillSkillPointMax":
				SkillSkillPointMax = int.Parse(val);
				break;
			case "DefenceInc":
				// The float parse uses the invariant culture, where the period is the decimal
				// separator. For example, "1.4" gives 1.4f even on a device whose locale writes
				// decimals with a comma.
				DefenceInc = float.Parse(val, CultureInfo.InvariantCulture);
				break;
			case "AttackDefenceActiveInc":
				AttackDefenceActiveInc = float.Parse(val, CultureInfo.InvariantCulture);
				break;
			case "SkillDefenceActiveInc":
				SkillDefenceActiveInc = float.Parse(val, CultureInfo.InvariantCulture);
				break;
			case "CriPercentProperty":
				CriPercentProperty = int.Parse(val);
				break;
			case "CriPercentNoneProperty":
				CriPercentNoneProperty = int.Parse(val);
				break;
			case "CriPercentDamage":
				CriPercentDamage = float.Parse(val, CultureInfo.InvariantCulture);
				break;
			case "RatingInc":
				RatingInc = int.Parse(val);
				break;
			case "TurnDelayTime":
				TurnDelayTime = float.Parse(val, CultureInfo.InvariantCulture);
				break;
			case "HpPercentBossMinHpTarget":
				HpPercentBossMinHpTarget = float.Parse(val, CultureInfo.InvariantCulture);
				break;
			case "HpPercentNoBossMinHpTarget":
				HpPercentNoBossMinHpTarget = float.Parse(val, CultureInfo.InvariantCulture);
				break;
			case "AttackHpPointMin":
				AttackHpPointMin = int.Parse(val);
				break;
			case "AttackHpPointMax":
				AttackHpPointMax = int.Parse(val);
				break;
			case "TranscendenceMAXLevel":
				TranscendenceMAXLevel = int.Parse(val);
				break;
			case "SearchGuildPowerMIN":
				SearchGuildPowerMIN = int.Parse(val);
				break;
			case "SearchGuildPowerMAX":
				SearchGuildPowerMAX = int.Parse(val);
				break;
			case "SearchGuildJoinConditionMIN":
				SearchGuildJoinConditionMIN = int.Parse(val);
				break;
			case "SearchGuildJoinConditionMAX":
				SearchGuildJoinConditionMAX = int.Parse(val);
				break;
			case "RequireGoldGuildCreation":
				RequireGoldGuildCreation = int.Parse(val);
				break;
			case "GuildMarkAMax":
				GuildMarkAMax = int.Parse(val);
				break;
			case "GuildMarkBMax":
				GuildMarkBMax = int.Parse(val);
				break;
			case "MAXInventoryCount":
				MAXInventoryCount = int.Parse(val);
				break;
			case "MAXMonsterCount":
				MAXMonsterCount = int.Parse(val);
				break;
			case "GuildBattleGuildBonus":
				// This key differs from the field name GuildBattleBonus, so a table must use
				// "GuildBattleGuildBonus" to set that field.
				GuildBattleBonus = int.Parse(val);
				break;
			case "MonsterBasicMAXLevel":
				MonsterBasicMAXLevel = int.Parse(val);
				break;
			case "RaidBossEnterCost":
				RaidBossEnterCost = int.Parse(val);
				break;
			case "RaidBossMAXJoinCount":
				RaidBossMAXJoinCount = int.Parse(val);
				break;
				
			case "ConsumeAPMonsterBattle":
				ConsumeAPMonsterBattle = int.Parse(val);
				break;
			case "ConsumeAPPieceDungeon":
				ConsumeAPPieceDungeon = int.Parse(val);
				break;
			case "ConsumeAPDailyDungeon":
				ConsumeAPDailyDungeon = int.Parse(val);
				break;
				
			case "MAXBattleCountPieceDungeon":
				MAXBattleCountPieceDungeon = int.Parse(val);
				break;
			case "LimitBattleCountPieceDungeon":
				LimitBattleCountPieceDungeon = int.Parse(val);
				break;
			case "MAXBattleCountDailyDungeon":
				MAXBattleCountDailyDungeon = int.Parse(val);
				break;
				
			case "PieceDungeonBattleCountPrice":
				PieceDungeonBattleCountPrice = int.Parse(val);
				break;

			case "RaidBossTimeStep1":
				RaidBossTimeStep1 = int.Parse(val);
				break;
			case "RaidBossTimeStep2":
				RaidBossTimeStep2 = int.Parse(val);
				break;

			case "WinningStreakBonus1":
				WinningStreakBonus1 = int.Parse(val);
				break;
			case "WinningStreakBonus2":
				WinningStreakBonus2 = int.Parse(val);
				break;
			case "WinningStreakBonus3":
				WinningStreakBonus3 = int.Parse(val);
				break;
			case "WinningStreakBonus4":
				WinningStreakBonus4 = int.Parse(val);
				break;
			case "WinningStreakBonus5":
				WinningStreakBonus5 = int.Parse(val);
				break;
			case "WinningStreakBonus6":
				WinningStreakBonus6 = int.Parse(val);
				break;
			case "WinningStreakBonus7":
				WinningStreakBonus7 = int.Parse(val);
				break;
			case "WinningStreakBonus8":
				WinningStreakBonus8 = int.Parse(val);
				break;
			case "WinningStreakBonus9":
				WinningStreakBonus9 = int.Parse(val);
				break;
			case "WinningStreakBonus10":
				WinningStreakBonus10 = int.Parse(val);
				break;
				
			case "WinDC_Normal":
				WinDC_Normal = int.Parse(val);
				break;
			case "LoseDC_Normal":
				LoseDC_Normal = int.Parse(val);
				break;
			case "WinDS_Normal":
				WinDS_Normal = int.Parse(val);
				break;
			case "LoseDS_Normal":
				LoseDS_Normal = int.Parse(val);
				break;
			case "WinDC_RealTime":
				WinDC_RealTime = int.Parse(val);
				break;
			case "LoseDC_RealTime":
				LoseDC_RealTime = int.Parse(val);
				break;
			case "WinDS_RealTime":
				WinDS_RealTime = int.Parse(val);
				break;
			case "LoseDS_RealTime":
				LoseDS_RealTime = int.Parse(val);
				break;
				
			case "DifficultyBonus_Nightmare":
				DifficultyBonus_Nightmare = int.Parse(val);
				break;
			case "DifficultyBonus_Hell":
				DifficultyBonus_Hell = int.Parse(val);
				break;
				
			case "DuelTurnDelayTime":
				DuelTurnDelayTime = int.Parse(val);
				break;
			// Overwrites the default of 10 set at declaration.
			case "DuelTurnDelayOverTime":
				DuelTurnDelayOverTime = int.Parse(val);
				break;
			case "DuelRoundDelayTime":
				DuelRoundDelayTime = int.Parse(val);
				break;
			case "DuelBattleCountPrice":
				DuelBattleCountPrice = int.Parse(val);
				break;
				
			case "FriendPointWaitingTime":
				FriendPointWaitingTime = int.Parse(val);
				break;
			case "MAXFriendshipPoint":
				MAXFriendshipPoint = int.Parse(val);
				break;
			// Overwrites the default of 99 set at declaration.
			case "NormalDungeonMAXInstalment":
				NormalDungeonMAXInstalment = int.Parse(val);
				break;

			case "InstalmentGoldConstant":
				InstalmentGoldConstant = int.Parse(val);
				break;
			case "InstalmentGoldMAXCount":
				InstalmentGoldMAXCount = int.Parse(val);
				break;

			case "RaidBossLevelBase":
				RaidBossLevelBase = int.Parse(val);
				break;
			case "UnequipCost":
				UnequipCost = int.Parse(val);
				break;
				
			case "MAXMasterRefUserLevel":
				MAXMasterRefUserLevel = int.Parse(val);
				break;
			case "UseClearTicketCount":
				UseClearTicketCount = int.Parse(val);
				break;
				
			case "LimitBattleCountDuel":
				LimitBattleCountDuel = int.Parse(val);
				break;
				
			// Overwrites the default of 1 set at declaration.
			case "GameSpeed":
				GameSpeed = float.Parse(val, CultureInfo.InvariantCulture);
				break;
			case "MAXCaptureCountPerBattle":
				MAXCaptureCountPerBattle = int.Parse(val);
				break;
			case "RefillCaptureCountPrice":
				RefillCaptureCountPrice = int.Parse(val);
				break;
			case "RefillMasterSkillPrice":
				RefillMasterSkillPrice = int.Parse(val);
				break;
				
			case "DungeonReplayOhoo":
				DungeonReplayOhoo = int.Parse(val);
				break;

			case "ActionPointChargeTime":
				ActionPointChargeTime = int.Parse(val);
				break;
			case "ActionPointChargeAmount":
				ActionPointChargeAmount = int.Parse(val);
				break;
			case "LimitFPReceivePerDay":
				// The row key "LimitFPReceivePerDay" fills DailyMaxFriendshipPoint, whose name
				// does not match the key.
				DailyMaxFriendshipPoint = int.Parse(val);
				break;

			case "EquipUniqueOptionCost":
				EquipUniqueOptionCost = int.Parse(val);
				break;
			case "EquipNormalOptionCost":
				EquipNormalOptionCost = int.Parse(val);
				break;

			case "LocalPushTimeGift":
				LocalPushTimeGift = int.Parse(val);
				break;
			case "LocalPushSwitchGift":
				LocalPushSwitchGift = int.Parse(val);
				break;

			// Replaces the inventory defaults of 150 and 100, and is independent of
			// MAXInventoryCount, which starts at 0 and has its own key.
			case "LimitInventoryCount":
				LimitInventoryCount = int.Parse(val);
				break;
			case "InventoryBuyPrice":
				InventoryBuyPrice = int.Parse(val);
				break;

			case "FreeBonus4thPieceAmount":
				FreeBonus4thPieceAmount = int.Parse(val);
				break;
			case "FreeBonus4thPieceCost":
				FreeBonus4thPieceCost = int.Parse(val);
				break;
			}
			
		}
	}
	
	private static Dictionary<string, int> indexTable;
}
