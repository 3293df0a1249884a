/*
 * Handles Socket.IO request and response pairs for guild, PvP opponent and hero item actions on
 * the shared WebManager. Each Send method builds a JSON object whose "pN" field names the request
 * and whose "arg" array starts with the local account ID. It emits the packet on the "fromclient"
 * event and turns the loading indicator on. Each matching Rev or Recv handler ignores a null
 * payload and shows a localized error popup when the "e" code is not "0". Otherwise it parses the
 * reply into the singleton managers under SingletonMono<Managers>.I and refreshes whichever UI
 * screens are open, and its success and error paths both end by turning loading off. The largest
 * handler builds another player's full profile and routes it by request type to a guild battle, a
 * profile view or a PvP start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class WebManager : MonoBehaviour
{
	/// <summary>
	/// Builds an OtherUserInfo from the server's reply and hands it to one of three flows chosen by
	/// the reply's "type" field. The reply can carry the opponent's profile, guild, previous duel
	/// result, heroes, decks and inventory. Each JSON section is optional, so a missing section
	/// leaves the matching fields at the defaults of a freshly constructed OtherUserInfo.
	/// </summary>
	public void RecvOtherDeckInfo(SocketIO.SocketIOEvent e)
	{
		// A null payload returns before any other step, including the Loading(false) calls further
		// down.
		if (e.data == null)
		{
			return;
		}
		if (CFunc.isWebLog)
		{
			UnityEngine.Debug.Log("RecvOtherDeckInfo =>" + e.data);
		}
		// The error code is compared as text, so only the exact string "0" counts as success; any
		// other code goes through CFunc.SetError into the popup body.
		if (!e.data["e"].ToString().Equals("0"))
		{
			PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildJoin, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), delegate(bool result)
			{
			}, string.Empty, string.Empty, string.Empty);
			CFunc.Loading(false);
			return;
		}
		// The request type is read up front, but it is only used at the end to decide which screen
		// receives the parsed data.
		EUtil.ReqUserInfoType reqUserInfoType = (EUtil.ReqUserInfoType)int.Parse(e.data["type"].ToString());
		UserManager.OtherUserInfo otherUserInfo = new UserManager.OtherUserInfo();
		// Only the first element of the "userinfo" array is read; any further elements are
		// ignored.
		JSONObject userInfoJson = e.data.GetField("userinfo");
		if (userInfoJson != null)
		{
			otherUserInfo.accountID = int.Parse(userInfoJson[0].GetField("AccountID").ToString());
			otherUserInfo.nickname = userInfoJson[0].GetField("NickName").str;
			otherUserInfo.Nation = int.Parse(userInfoJson[0].GetField("Nation").ToString());
			otherUserInfo.DuelScore = int.Parse(userInfoJson[0].GetField("DuelScore").ToString());
			otherUserInfo.Tier = int.Parse(userInfoJson[0].GetField("Tier").ToString());
			otherUserInfo.masterIndex = int.Parse(userInfoJson[0].GetField("SelectMasterIndex").ToString());
			otherUserInfo.level = int.Parse(userInfoJson[0].GetField("UserLevel").ToString());
			otherUserInfo.ReputationPoint = int.Parse(userInfoJson[0].GetField("ReputationPoint").ToString());
			otherUserInfo.LikeCount = int.Parse(userInfoJson[0].GetField("LikeCount").ToString());
		}
		JSONObject guildInfoJson = e.data.GetField("guildinfo");
		if (guildInfoJson != null)
		{
			// The server sends IsGuild as an integer, and only 1 means true. The name, marks,
			// league and rank are read only in that case, so a non-guild player keeps their
			// default values.
			otherUserInfo.IsGuild = (int.Parse(guildInfoJson[0].GetField("IsGuild").ToString()) == 1);
			if (otherUserInfo.IsGuild)
			{
				otherUserInfo.GuildName = guildInfoJson[0].GetField("Name").str;
				otherUserInfo.MarkA = int.Parse(guildInfoJson[0].GetField("MarkA").ToString());
				otherUserInfo.MarkB = int.Parse(guildInfoJson[0].GetField("MarkB").ToString());
				otherUserInfo.League = (GuildManager.LeagueType)int.Parse(guildInfoJson[0].GetField("League").ToString());
				otherUserInfo.CurrentRank = int.Parse(guildInfoJson[0].GetField("CurrentRank").ToString());
			}
		}
		JSONObject beforePvpJson = e.data.GetField("BeforePvPInfo");
		if (beforePvpJson != null)
		{
			otherUserInfo.IsBoforeDuelJoin = (int.Parse(beforePvpJson[0].GetField("IsJoin").ToString()) == 1);
			otherUserInfo.DuelRank = int.Parse(beforePvpJson[0].GetField("Rank").ToString());
			// Parsing with the invariant culture keeps a value such as "12.5" from being misread
			// on devices whose locale uses a comma as the decimal separator.
			otherUserInfo.DuelPercent = float.Parse(beforePvpJson[0].GetField("Percent").ToString(), System.Globalization.CultureInfo.InvariantCulture);
		}
		JSONObject heroListJson = e.data.GetField("herolist");
		// This temporary list exists only so the deck section below can look heroes up by
		// MobAccountID.
		List<UserManager.HeroInfo> heroes = new List<UserManager.HeroInfo>();
		if (heroListJson != null)
		{
			for (int i = 0; i < heroListJson.Count; i++)
			{
				UserManager.HeroInfo heroInfo = new UserManager.HeroInfo();
				heroInfo.MobAccountID = int.Parse(heroListJson[i].GetField("MobAccountID").ToString());
				heroInfo.AccountID = int.Parse(heroListJson[i].GetField("AccountID").ToString());
				heroInfo.MobLevel = int.Parse(heroListJson[i].GetField("MobLevel").ToString());
				heroInfo.MobExp = int.Parse(heroListJson[i].GetField("MobExp").ToString());
				heroInfo.MobIndex = int.Parse(heroListJson[i].GetField("MobIndex").ToString());
				heroInfo.MaxLevel = int.Parse(heroListJson[i].GetField("MaxLevel").ToString());
				heroInfo.EquipItem0 = int.Parse(heroListJson[i].GetField("EquipItem0").ToString());
				heroInfo.EquipItem1 = int.Parse(heroListJson[i].GetField("EquipItem1").ToString());
				heroInfo.EquipItem2 = int.Parse(heroListJson[i].GetField("EquipItem2").ToString());
				heroInfo.IsNew = true;
				// Avoid, accuracy, rating, property, leader skill, cost and base passives come
				// from the local MobData table keyed by MobIndex, not from the server reply.
				MobData.MobInfo? mobInfo = MobData.I.GetMobInfo(heroInfo.MobIndex);
				heroInfo.Avoid = mobInfo.Value.Avoid;
				heroInfo.Accuracy = mobInfo.Value.Accuracy;
				heroInfo.Rating = mobInfo.Value.Rating;
				heroInfo.eProperty = mobInfo.Value.eProperty;
				heroInfo.LeaderSkillIndex = mobInfo.Value.LeaderSkillIndex;
				heroInfo.Cost = mobInfo.Value.Cost;
				heroInfo.totalValue = 0f;
				// The four base passive slots are compacted so that -1 entries are skipped. For
				// example, base slots [-1, 12, -1, 30] put 12 at index 0 and 30 at index 1, which
				// leaves skillCount at 2.
				int skillCount = 0;
				for (int j = 0; j < 4; j++)
				{
					if (mobInfo.Value.PassiveSkillIndexs[j] != -1 && skillCount < 4)
					{
						heroInfo.PassvieSkillIndexs[skillCount] = mobInfo.Value.PassiveSkillIndexs[j];
						skillCount++;
					}
				}
				// The hero's own PassiveSkillA to D values, where -1 means empty, are appended
				// after the base passives and continue from skillCount. Continuing the example
				// above, A = 7 and B = -1 write 7 at index 2.
				int passiveSkill = int.Parse(heroListJson[i].GetField("PassiveSkillA").ToString());
				if (passiveSkill != -1)
				{
					heroInfo.PassvieSkillIndexs[skillCount] = passiveSkill;
					skillCount++;
				}
				passiveSkill = int.Parse(heroListJson[i].GetField("PassiveSkillB").ToString());
				if (passiveSkill != -1)
				{
					heroInfo.PassvieSkillIndexs[skillCount] = passiveSkill;
					skillCount++;
				}
				passiveSkill = int.Parse(heroListJson[i].GetField("PassiveSkillC").ToString());
				if (passiveSkill != -1)
				{
					heroInfo.PassvieSkillIndexs[skillCount] = passiveSkill;
					skillCount++;
				}
				passiveSkill = int.Parse(heroListJson[i].GetField("PassiveSkillD").ToString());
				if (passiveSkill != -1)
				{
					heroInfo.PassvieSkillIndexs[skillCount] = passiveSkill;
					skillCount++;
				}
				heroes.Add(heroInfo);
			}
		}
		JSONObject deckInfoJson = e.data.GetField("deckinfo");
		if (deckInfoJson != null)
		{
			for (int k = 0; k < deckInfoJson.Count; k++)
			{
				// TeamIdx is used directly as the index into deckInfos, so it must fall inside
				// that array.
				int teamIndex = int.Parse(deckInfoJson[k].GetField("TeamIdx").ToString());
				int slot0 = int.Parse(deckInfoJson[k].GetField("Slot0").ToString());
				int slot1 = int.Parse(deckInfoJson[k].GetField("Slot1").ToString());
				int slot2 = int.Parse(deckInfoJson[k].GetField("Slot2").ToString());
				int slot3 = int.Parse(deckInfoJson[k].GetField("Slot3").ToString());
				// Each hero is checked against the slots in order, and the else-if chain stops at
				// its first matching slot. A slot whose ID matches no hero keeps whatever
				// deckInfos held before.
				for (int l = 0; l < heroes.Count; l++)
				{
					if (slot0 == heroes[l].MobAccountID)
					{
						otherUserInfo.deckInfos[teamIndex].heros[0] = heroes[l];
					}
					else if (slot1 == heroes[l].MobAccountID)
					{
						otherUserInfo.deckInfos[teamIndex].heros[1] = heroes[l];
					}
					else if (slot2 == heroes[l].MobAccountID)
					{
						otherUserInfo.deckInfos[teamIndex].heros[2] = heroes[l];
					}
					else if (slot3 == heroes[l].MobAccountID)
					{
						otherUserInfo.deckInfos[teamIndex].heros[3] = heroes[l];
					}
				}
				// LeaderSlot is stored as the leader's MobAccountID for this team, separately from
				// the four hero slots.
				otherUserInfo.deckInfos[teamIndex].leaderMobAccountID = int.Parse(deckInfoJson[k].GetField("LeaderSlot").ToString());
			}
			// The hero list is released only when a deck section was present; otherwise it is
			// simply left for collection.
			heroes.Clear();
			heroes = null;
		}
		JSONObject itemListJson = e.data.GetField("itemlist");
		if (itemListJson != null)
		{
			for (int m = 0; m < itemListJson.Count; m++)
			{
				Item item = new Item();
				item.ItemAccountID = int.Parse(itemListJson[m].GetField("SerialNumber").ToString());
				item.Index = int.Parse(itemListJson[m].GetField("ItemIndex").ToString());
				item.Category = (EUtil.ItemCategory)int.Parse(itemListJson[m].GetField("Category").ToString());
				item.Rating = (EUtil.ItemRating)int.Parse(itemListJson[m].GetField("Rating").ToString());
				item.Name = itemListJson[m].GetField("Name").str;
				item.IsEquip = int.Parse(itemListJson[m].GetField("IsEquip").ToString());
				// Up to five ability set indexes are read, and -1 means none. The two stat sets go
				// to AbilitySets and the three passive sets go to PassiveAbilitySets. AbilityIndex
				// is set to 0 through 4 to record which server field each set came from.
				int abilitySetIndex = int.Parse(itemListJson[m].GetField("StatAbilitySetIndex1").ToString());
				if (abilitySetIndex != -1)
				{
					// Because GetAbility returns a nullable value type, abilityInfo is a local
					// copy, so setting AbilityIndex does not change the ItemAbilityData table.
					ItemAbilityData.AbilityInfo abilityInfo = ItemAbilityData.I.GetAbility(abilitySetIndex).Value;
					abilityInfo.AbilityIndex = 0;
					item.AbilitySets.Add(abilityInfo);
				}
				abilitySetIndex = int.Parse(itemListJson[m].GetField("StatAbilitySetIndex2").ToString());
				if (abilitySetIndex != -1)
				{
					ItemAbilityData.AbilityInfo abilityInfo = ItemAbilityData.I.GetAbility(abilitySetIndex).Value;
					abilityInfo.AbilityIndex = 1;
					item.AbilitySets.Add(abilityInfo);
				}
				abilitySetIndex = int.Parse(itemListJson[m].GetField("PassiveAbilitySetIndex1").ToString());
				if (abilitySetIndex != -1)
				{
					ItemAbilityData.AbilityInfo abilityInfo = ItemAbilityData.I.GetAbility(abilitySetIndex).Value;
					abilityInfo.AbilityIndex = 2;
					item.PassiveAbilitySets.Add(abilityInfo);
				}
				abilitySetIndex = int.Parse(itemListJson[m].GetField("PassiveAbilitySetIndex2").ToString());
				if (abilitySetIndex != -1)
				{
					ItemAbilityData.AbilityInfo abilityInfo = ItemAbilityData.I.GetAbility(abilitySetIndex).Value;
					abilityInfo.AbilityIndex = 3;
					item.PassiveAbilitySets.Add(abilityInfo);
				}
				abilitySetIndex = int.Parse(itemListJson[m].GetField("PassiveAbilitySetIndex3").ToString());
				if (abilitySetIndex != -1)
				{
					ItemAbilityData.AbilityInfo abilityInfo = ItemAbilityData.I.GetAbility(abilitySetIndex).Value;
					abilityInfo.AbilityIndex = 4;
					item.PassiveAbilitySets.Add(abilityInfo);
				}
				otherUserInfo.Inventory.Add(item);
			}
		}
		// Loading is turned off before routing, so any popup or screen opened below appears
		// without the loading overlay.
		CFunc.Loading(false);
		if (reqUserInfoType == EUtil.ReqUserInfoType.GuildBattleInfo)
		{
			// For a guild battle, the opponent is stored globally, and the battle starts only if
			// the guild battle screen is currently open.
			SingletonMono<Managers>.I.UserInfo.OtherUserInfoData = otherUserInfo;
			if (UIGuildBattle.GetActive())
			{
				UIGuildBattle.GetInst().StartGuildBattle();
			}
		}
		else if (reqUserInfoType == EUtil.ReqUserInfoType.UserSearchInfo)
		{
			SingletonMono<Managers>.I.UserInfo.OtherUserInfoData = otherUserInfo;
			// For a user search, the opponent is stored and the user info screen is opened in
			// TopMenu mode.
			CFunc.GetUICM().SetUICommand(UIManager.UICommand.UserInfo, EUtil.MainUIMode.TopMenu);
		}
		else if (reqUserInfoType == EUtil.ReqUserInfoType.AIPvpBattleInfo || reqUserInfoType == EUtil.ReqUserInfoType.RealPvpBattleInfo || reqUserInfoType == EUtil.ReqUserInfoType.FriendPvpBattleInfo)
		{
			// A PvP battle needs decks 0, 1 and 2 to all be present and non-empty. The first
			// failing deck shows a popup and returns, so none of the battle setup below runs.
			for (int n = 0; n < 3; n++)
			{
				if (otherUserInfo.deckInfos[n] == null || otherUserInfo.deckInfos[n].IsEmpty())
				{
					// When the popup closes, the wait screen is hidden. A real match is then
					// cancelled with the server. An AI match clears the duel selection, stores the
					// opponent and reports the match as ended in AI mode. A friend match only
					// hides the wait screen.
					PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get("Text_38"), LangData.Get("Text_1239"), delegate(bool result)
					{
						if (UIPvpWait.GetActive())
						{
							UIPvpWait.SetActive(false);
						}
						if (reqUserInfoType == EUtil.ReqUserInfoType.RealPvpBattleInfo)
						{
							SingletonMono<Managers>.I.Web.SendCancelPvpMatch();
						}
						else if (reqUserInfoType == EUtil.ReqUserInfoType.AIPvpBattleInfo)
						{
							SingletonMono<Managers>.I.UserInfo.duelSelectInfo.Clear();
							SingletonMono<Managers>.I.UserInfo.OtherUserInfoData = otherUserInfo;
							SingletonMono<Managers>.I.Web.SendEndPvp(otherUserInfo.accountID, EUtil.PvpMode.AI, true);
						}
					}, string.Empty, string.Empty, string.Empty);
					return;
				}
			}
			// The battle setup runs in order: close the menus, store the opponent, hide the wait,
			// AI select and result screens, set the battle type, set the PvP mode, and finally
			// show the start screen.
			CFunc.GetUICM().AllClose(UIManager.CloseMenuType.PvpBattle);
			SingletonMono<Managers>.I.UserInfo.OtherUserInfoData = otherUserInfo;
			if (UIPvpWait.GetActive())
			{
				UIPvpWait.SetActive(false);
			}
			if (UIPvpAISelect.GetActive())
			{
				UIPvpAISelect.SetActive(false);
			}
			if (UIPvpResult.GetActive())
			{
				UIPvpResult.SetActive(false, null, false);
			}
			SingletonMono<Managers>.I.Battle.MainBattleType = EUtil.BattleType.Pvp;
			switch (reqUserInfoType)
			{
			case EUtil.ReqUserInfoType.AIPvpBattleInfo:
				// Only AI mode clears duelSelectInfo before the battle.
				SingletonMono<Managers>.I.UserInfo.duelSelectInfo.Clear();
				SingletonMono<Managers>.I.Battle.PvpMode = EUtil.PvpMode.AI;
				break;
			case EUtil.ReqUserInfoType.RealPvpBattleInfo:
				SingletonMono<Managers>.I.Battle.PvpMode = EUtil.PvpMode.Real;
				break;
			case EUtil.ReqUserInfoType.FriendPvpBattleInfo:
				SingletonMono<Managers>.I.Battle.PvpMode = EUtil.PvpMode.Friend;
				break;
			}
			// The start screen is activated only if it is not already showing, so a repeated reply
			// does not reactivate it.
			if (!UIPvpStart.GetActive())
			{
				UIPvpStart.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Sends a guild master request; the args array is [own AccountID, GIndex].
	/// </summary>
	public void SendRequestmaster(int GIndex)
	{
		JSONObject packet = new JSONObject(JSONObject.Type.OBJECT);
		packet.AddField("pN", "requestmaster");
		JSONObject args = new JSONObject(JSONObject.Type.ARRAY);
		packet.AddField("arg", args);
		args.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
		args.Add(GIndex);
		if (CFunc.isWebLog)
		{
			UnityEngine.Debug.Log("SendRequestmaster !!!!");
		}
		Emit("fromclient", packet);
		CFunc.Loading(true);
	}

	/// <summary>
	/// On success, shows a fixed confirmation popup with inline text rather than LangData keys, and
	/// changes no local state.
	/// </summary>
	public void RevRequestmaster(SocketIO.SocketIOEvent e)
	{
		if (e.data == null)
		{
			return;
		}
		if (CFunc.isWebLog)
		{
			UnityEngine.Debug.Log("RevRequestmaster =>" + e.data);
		}
		if (!e.data["e"].ToString().Equals("0"))
		{
			UnityEngine.Debug.LogError("RevRequestmaster Error!! =>" + CFunc.SetError(e.data["e"].ToString()));
			PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildJoin, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), delegate(bool result)
			{
			}, string.Empty, string.Empty, string.Empty);
			CFunc.Loading(false);
			return;
		}
		PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildJoin, "길드 마스터 신청", "신청이 완료 되었습니다", delegate(bool result)
		{
		}, string.Empty, string.Empty, string.Empty);
		CFunc.Loading(false);
	}

	/// <summary>
	/// Sends the args in the order [own AccountID, target AccountID, GIndex, grade as an integer,
	/// iType], and the server reads them by position.
	/// </summary>
	public void SendAppointguildgrade(int GIndex, int AccountID, GuildManager.GuildMyPosition grade, int iType)
	{
		JSONObject packet = new JSONObject(JSONObject.Type.OBJECT);
		packet.AddField("pN", "appointguildgrade");
		JSONObject args = new JSONObject(JSONObject.Type.ARRAY);
		packet.AddField("arg", args);
		args.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
		args.Add(AccountID);
		args.Add(GIndex);
		args.Add((int)grade);
		args.Add(iType);
		if (CFunc.isWebLog)
		{
			UnityEngine.Debug.Log(string.Concat(new object[]
			{
				"SendAppointguildgrade !!!!",
				SingletonMono<Managers>.I.UserInfo.AccountID,
				"@@",
				AccountID
			}));
		}
		Emit("fromclient", packet);
		CFunc.Loading(true);
	}

	/// <summary>
	/// Applies a guild grade change to the cached member list, then picks the UI follow-up from the
	/// reply's "type".
	/// </summary>
	public void RevAppointguildgrade(SocketIO.SocketIOEvent e)
	{
		if (e.data == null)
		{
			return;
		}
		if (CFunc.isWebLog)
		{
			UnityEngine.Debug.Log("RevAppointguildgrade =>" + e.data);
		}
		if (!e.data["e"].ToString().Equals("0"))
		{
			PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildJoin, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), delegate(bool result)
			{
			}, string.Empty, string.Empty, string.Empty);
			CFunc.Loading(false);
			return;
		}
		int resultType = int.Parse(e.data.GetField("type").ToString());
		// The grades of both the acting account and the target account are updated in
		// MyGuild._guildUsers. The target field names, such as "tagetaccountid", are read exactly
		// as the server sends them.
		if (e.data.GetField("d") != null)
		{
			int guildIndex = int.Parse(e.data.GetField("d")[0].GetField("guildindex").ToString());
			int accountID = int.Parse(e.data.GetField("d")[0].GetField("accountid").ToString());
			GuildManager.GuildMyPosition grade = (GuildManager.GuildMyPosition)int.Parse(e.data.GetField("d")[0].GetField("grade").ToString());
			int targetAccountID = int.Parse(e.data.GetField("d")[0].GetField("tagetaccountid").ToString());
			GuildManager.GuildMyPosition targetGrade = (GuildManager.GuildMyPosition)int.Parse(e.data.GetField("d")[0].GetField("targetgrade").ToString());
			for (int i = 0; i < SingletonMono<Managers>.I.Guild.MyGuild._guildUsers.Count; i++)
			{
				GuildManager.GuildUserInfo guildUserInfo = SingletonMono<Managers>.I.Guild.MyGuild._guildUsers[i];
				// If both IDs match the same member, only the first branch runs, so that member
				// receives grade rather than targetGrade.
				if (guildUserInfo.AccountID == accountID)
				{
					guildUserInfo.Grade = grade;
				}
				else if (guildUserInfo.AccountID == targetAccountID)
				{
					guildUserInfo.Grade = targetGrade;
				}
			}
		}
		// Type 0 resets the guild manager screen and shows a fixed success popup. Type 1 refreshes
		// the guild info screen only when it is open. Any other type gets no UI update.
		if (resultType == 0)
		{
			if (UIGuildMgr.GetActive())
			{
				UIGuildMgr.GetInst().MsterReset();
			}
			PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildJoin, "길드 마스터 신청", "성공적으로 위임 하였습니다\n자동으로 길드대표 권한을\n획득하였습니다", delegate(bool result)
			{
			}, string.Empty, string.Empty, string.Empty);
		}
		else if (resultType == 1 && UIGuildInfo.GetActive())
		{
			UIGuildInfo.GetInst().ResetGuildUserInfo(1);
		}
		CFunc.Loading(false);
	}

	/// <summary>
	/// Asks the server for the local player's guild state; the only argument is the own account ID.
	/// </summary>
	public void SendGuildstate()
	{
		JSONObject packet = new JSONObject(JSONObject.Type.OBJECT);
		packet.AddField("pN", "guildstate");
		JSONObject args = new JSONObject(JSONObject.Type.ARRAY);
		packet.AddField("arg", args);
		args.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
		if (CFunc.isWebLog)
		{
			UnityEngine.Debug.Log("SendGuildstate !!!!");
		}
		Emit("fromclient", packet);
		CFunc.Loading(true);
	}

	public void RevGuildstate(SocketIO.SocketIOEvent e)
	{
		if (e.data == null)
		{
			return;
		}
		if (CFunc.isWebLog)
		{
			UnityEngine.Debug.Log("RevGuildstate =>" + e.data);
		}
		if (!e.data["e"].ToString().Equals("0"))
		{
			PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildJoin, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), delegate(bool result)
			{
			}, string.Empty, string.Empty, string.Empty);
			CFunc.Loading(false);
			return;
		}
		// The season index, total round and current round are stored whenever "d" is present,
		// whatever the guild state is.
		if (e.data.GetField("d") != null)
		{
			bool isGuild = int.Parse(e.data.GetField("d")[0].GetField("IsGuild").ToString()) == 1;
			int guildIndex = int.Parse(e.data.GetField("d")[0].GetField("GuildIndex").ToString());
			SingletonMono<Managers>.I.UserInfo.SeasonIndex = int.Parse(e.data.GetField("d")[0].GetField("SeasonIndex").ToString());
			SingletonMono<Managers>.I.UserInfo.TotalRound = int.Parse(e.data.GetField("d")[0].GetField("TotalRound").ToString());
			SingletonMono<Managers>.I.UserInfo.CurrentRound = int.Parse(e.data.GetField("d")[0].GetField("CurrentRound").ToString());
			// In a guild with a positive index, the player's guild state is stored and the full
			// guild info is requested. Without a guild, the guild screen is opened when it is
			// closed. The case of isGuild true with an index of 0 or less matches no branch.
			if (isGuild && guildIndex > 0)
			{
				SingletonMono<Managers>.I.UserInfo.IsGuild = isGuild;
				SingletonMono<Managers>.I.UserInfo.GuildIndex = guildIndex;
				SendGetguildinfo(guildIndex, 4);
			}
			else if (!isGuild && guildIndex > 0)
			{
				if (!UIGuild.GetActive())
				{
					UIGuild.SetActive(true);
				}
			}
			else if (!isGuild && guildIndex == 0 && !UIGuild.GetActive())
			{
				UIGuild.SetActive(true);
			}
		}
		CFunc.Loading(false);
	}

	/// <summary>
	/// Requests this season's guild war records; the args are [own AccountID, MyGuild.Index, 0].
	/// </summary>
	public void SendRecordseasonguildwar()
	{
		JSONObject packet = new JSONObject(JSONObject.Type.OBJECT);
		packet.AddField("pN", "recordseasonguildwar");
		JSONObject args = new JSONObject(JSONObject.Type.ARRAY);
		packet.AddField("arg", args);
		args.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
		args.Add(SingletonMono<Managers>.I.Guild.MyGuild.Index);
		args.Add(0);
		if (CFunc.isWebLog)
		{
			UnityEngine.Debug.Log("SendRecordseasonguildwar !!!!");
		}
		Emit("fromclient", packet);
		CFunc.Loading(true);
	}

	public void RevRecordseasonguildwar(SocketIO.SocketIOEvent e)
	{
		if (e.data == null)
		{
			return;
		}
		if (CFunc.isWebLog)
		{
			UnityEngine.Debug.Log("RevRecordseasonguildwar =>" + e.data);
		}
		if (!e.data["e"].ToString().Equals("0"))
		{
			PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildJoin, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), delegate(bool result)
			{
			}, string.Empty, string.Empty, string.Empty);
			CFunc.Loading(false);
			return;
		}
		// The record list is cleared before it is refilled, so a reply without "d" leaves the list
		// empty. The record screen is still opened below in that case.
		SingletonMono<Managers>.I.Guild.GuildRecord.Clear();
		if (e.data.GetField("d") != null)
		{
			// Each array element becomes one GuildRecordInfo holding both guilds' names, marks,
			// scores and user counts, plus the winner index and the time string.
			for (int i = 0; i < e.data["d"].Count; i++)
			{
				GuildManager.GuildRecordInfo guildRecordInfo = new GuildManager.GuildRecordInfo();
				guildRecordInfo.RecordIndex = int.Parse(e.data.GetField("d")[i].GetField("RecordIndex").ToString());
				guildRecordInfo.SeasonIndex = int.Parse(e.data.GetField("d")[i].GetField("SeasonIndex").ToString());
				guildRecordInfo.Round = int.Parse(e.data.GetField("d")[i].GetField("Round").ToString());
				guildRecordInfo.GuildIndexA = int.Parse(e.data.GetField("d")[i].GetField("GuildIndexA").ToString());
				guildRecordInfo.GuildIndexB = int.Parse(e.data.GetField("d")[i].GetField("GuildIndexB").ToString());
				guildRecordInfo.GuildNameA = e.data.GetField("d")[i].GetField("GuildNameA").str;
				guildRecordInfo.GuildNameB = e.data.GetField("d")[i].GetField("GuildNameB").str;
				guildRecordInfo.MarkAA = int.Parse(e.data.GetField("d")[i].GetField("MarkAA").ToString());
				guildRecordInfo.MarkAB = int.Parse(e.data.GetField("d")[i].GetField("MarkAB").ToString());
				guildRecordInfo.MarkBA = int.Parse(e.data.GetField("d")[i].GetField("MarkBA").ToString());
				guildRecordInfo.MarkBB = int.Parse(e.data.GetField("d")[i].GetField("MarkBB").ToString());
				guildRecordInfo.ScoreA = int.Parse(e.data.GetField("d")[i].GetField("ScoreA").ToString());
				guildRecordInfo.ScoreB = int.Parse(e.data.GetField("d")[i].GetField("ScoreB").ToString());
				guildRecordInfo.UserCountA = int.Parse(e.data.GetField("d")[i].GetField("UserCountA").ToString());
				guildRecordInfo.UserCountB = int.Parse(e.data.GetField("d")[i].GetField("UserCountB").ToString());
				guildRecordInfo.WinGuildIndex = int.Parse(e.data.GetField("d")[i].GetField("WinGuildIndex").ToString());
				guildRecordInfo.RecordTime = e.data.GetField("d")[i].GetField("RecordTime").str;
				SingletonMono<Managers>.I.Guild.GuildRecord.Add(guildRecordInfo);
			}
		}
		CFunc.GetUICM().SetUICommand(UIManager.UICommand.GuildRecord, EUtil.MainUIMode.TopMenu);
		CFunc.Loading(false);
	}

	/// <summary>
	/// Reports a finished guild round; the args are [own AccountID, MyGuild.Index, myWin,
	/// EnemyWin].
	/// </summary>
	public void SendReportGuildRound(int myWin, int EnemyWin)
	{
		JSONObject packet = new JSONObject(JSONObject.Type.OBJECT);
		packet.AddField("pN", "reportguildround");
		JSONObject args = new JSONObject(JSONObject.Type.ARRAY);
		packet.AddField("arg", args);
		args.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
		args.Add(SingletonMono<Managers>.I.Guild.MyGuild.Index);
		args.Add(myWin);
		args.Add(EnemyWin);
		if (CFunc.isWebLog)
		{
			UnityEngine.Debug.Log("SendReportGuildRound !!!!");
		}
		Emit("fromclient", packet);
		CFunc.Loading(true);
	}

	/// <summary>
	/// On success, this handler only turns loading off and changes no local state.
	/// </summary>
	public void RecvReportGuildRound(SocketIO.SocketIOEvent e)
	{
		if (e.data == null)
		{
			return;
		}
		if (CFunc.isWebLog)
		{
			UnityEngine.Debug.Log("RecvReportGuildRound =>" + e.data);
		}
		if (!e.data["e"].ToString().Equals("0"))
		{
			PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildJoin, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), delegate(bool result)
			{
			}, string.Empty, string.Empty, string.Empty);
			CFunc.Loading(false);
			return;
		}
		CFunc.Loading(false);
	}

	/// <summary>
	/// Asks the server to resume a guild war; the args are [own AccountID, MyGuild.Index].
	/// </summary>
	public void SendReconnectGuildWar()
	{
		JSONObject packet = new JSONObject(JSONObject.Type.OBJECT);
		packet.AddField("pN", "reconnectguildwar");
		JSONObject args = new JSONObject(JSONObject.Type.ARRAY);
		packet.AddField("arg", args);
		args.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
		args.Add(SingletonMono<Managers>.I.Guild.MyGuild.Index);
		if (CFunc.isWebLog)
		{
			UnityEngine.Debug.Log("SendReconnectGuildWar !!!!");
		}
		Emit("fromclient", packet);
		CFunc.Loading(true);
	}

	public void RecvReconnectGuildWar(SocketIO.SocketIOEvent e)
	{
		if (e.data == null)
		{
			return;
		}
		if (CFunc.isWebLog)
		{
			UnityEngine.Debug.Log("RecvReconnectGuildWar =>" + e.data);
		}
		if (!e.data["e"].ToString().Equals("0"))
		{
			PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.GuildJoin, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), delegate(bool result)
			{
			}, string.Empty, string.Empty, string.Empty);
			CFunc.Loading(false);
			return;
		}
		// The JSONObject boolean conversion tests whether the "info" field is present.
		JSONObject info = e.data.GetField("info");
		if (info)
		{
			// A new ReBattleInfo replaces any earlier one. RoundWin maps to WinHero and RoundLose
			// maps to WinEnemy.
			SingletonMono<Managers>.I.Battle.reBattleInfo = new BattleManager.ReBattleInfo();
			SingletonMono<Managers>.I.Battle.reBattleInfo.WinHero = int.Parse(info[0].GetField("RoundWin").ToString());
			SingletonMono<Managers>.I.Battle.reBattleInfo.WinEnemy = int.Parse(info[0].GetField("RoundLose").ToString());
			SingletonMono<Managers>.I.Battle.reBattleInfo.TargetAccountID = int.Parse(info[0].GetField("TargetAccountID").ToString());
			SingletonMono<Managers>.I.Battle.reBattleInfo.RemainTime = int.Parse(info[0].GetField("RemainTime").ToString());
		}
		// The reconnect battle starts whenever the guild battle screen is open, even without
		// "info", in which case reBattleInfo keeps its earlier value.
		if (UIGuildBattle.GetActive())
		{
			UIGuildBattle.GetInst().StartReconnectBattle();
		}
		CFunc.Loading(false);
	}

	/// <summary>
	/// Sells one hero item; the args are [own AccountID, itemAccountID].
	/// </summary>
	public void SendSellheroitem(int itemAccountID)
	{
		JSONObject packet = new JSONObject(JSONObject.Type.OBJECT);
		packet.AddField("pN", "sellheroitem");
		JSONObject args = new JSONObject(JSONObject.Type.ARRAY);
		packet.AddField("arg", args);
		args.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
		args.Add(itemAccountID);
		if (CFunc.isWebLog)
		{
			UnityEngine.Debug.Log("SendSellheroitem !!!!");
		}
		Emit("fromclient", packet);
		CFunc.Loading(true);
	}

	public void RevSellheroitem(SocketIO.SocketIOEvent e)
	{
		if (e.data == null)
		{
			return;
		}
		if (CFunc.isWebLog)
		{
			UnityEngine.Debug.Log("RecvSellheroitem =>" + e.data);
		}
		if (!e.data["e"].ToString().Equals("0"))
		{
			PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.sellhero, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), delegate(bool result)
			{
			}, string.Empty, string.Empty, string.Empty);
			CFunc.Loading(false);
			return;
		}
		// Gold is set to the server's CurrentGold rather than raised by SellGold locally. The sold
		// item is then removed from the local inventory, and SellGold is passed only to the list
		// screens for display.
		JSONObject info = e.data.GetField("info");
		if (info)
		{
			int soldItemAccountID = int.Parse(info[0].GetField("SellEquipItem").ToString());
			int sellGold = int.Parse(info[0].GetField("SellGold").ToString());
			SingletonMono<Managers>.I.UserInfo.Gold = int.Parse(info[0].GetField("CurrentGold").ToString());
			SingletonMono<Managers>.I.UserInfo.DeleteItem(soldItemAccountID);
			if (UIItemList.GetActive())
			{
				UIItemList.GetInst().SellItemResult(soldItemAccountID, sellGold);
			}
			// Both the item list and the sticker list are notified, since either screen may be the
			// one that is open.
			if (UIStickerList.GetActive())
			{
				UIStickerList.GetInst().SellItemResult(soldItemAccountID, sellGold);
			}
			CFunc.GetHUDC().TopInfos.SetValueUpdate();
		}
		CFunc.Loading(false);
	}

	/// <summary>
	/// Equips an item on a hero; the args are [own AccountID, heroAccountID, EquipPos,
	/// itemAccountID].
	/// </summary>
	public void SendEquipheroitem(int heroAccountID, int EquipPos, int itemAccountID)
	{
		JSONObject packet = new JSONObject(JSONObject.Type.OBJECT);
		packet.AddField("pN", "equipheroitem");
		JSONObject args = new JSONObject(JSONObject.Type.ARRAY);
		packet.AddField("arg", args);
		args.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
		args.Add(heroAccountID);
		args.Add(EquipPos);
		args.Add(itemAccountID);
		if (CFunc.isWebLog)
		{
			UnityEngine.Debug.Log("SendEquipheroitem !!!!");
		}
		Emit("fromclient", packet);
		CFunc.Loading(true);
	}

	public void RevEquipheroitem(SocketIO.SocketIOEvent e)
	{
		if (e.data == null)
		{
			return;
		}
		if (CFunc.isWebLog)
		{
			UnityEngine.Debug.Log("RevEquipheroitem =>" + e.data);
		}
		if (!e.data["e"].ToString().Equals("0"))
		{
			PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.EquipItem, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), delegate(bool result)
			{
			}, string.Empty, string.Empty, string.Empty);
			CFunc.Loading(false);
			return;
		}
		// The hero, slot, equipped item and DelItem values are only forwarded to the item list
		// screen when it is open; no local inventory is changed here.
		JSONObject info = e.data.GetField("info");
		if (info)
		{
			int mobAccountID = int.Parse(info[0].GetField("MobAccountID").ToString());
			int equipPos = int.Parse(info[0].GetField("EquipPos").ToString());
			int equipItem = int.Parse(info[0].GetField("EquipItem").ToString());
			int delItem = int.Parse(info[0].GetField("DelItem").ToString());
			if (UIItemList.GetActive())
			{
				UIItemList.GetInst().EquipItemResult(mobAccountID, equipPos, equipItem, delItem);
			}
		}
		CFunc.Loading(false);
	}
}
