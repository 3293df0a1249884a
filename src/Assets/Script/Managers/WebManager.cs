/*
 * Sends account requests to the game server over Socket.IO and applies the replies to the shared
 * user state held in Managers.I.UserInfo. Each Send method builds a packet whose "pN" names the
 * request and whose "arg" array starts with the local AccountID, emits it on "fromclient", then
 * turns the loading indicator on. The matching Recv handler ignores an empty payload, shows an
 * error popup and clears loading when "e" is not "0", and otherwise writes the reply fields into
 * UserInfo and refreshes whichever UI window is open. ChangeExp and GetRewardItems parse shared
 * parts of a reply; the time bonus handlers use GetRewardItems to apply a reward and list it for
 * the reward popup.
 */
using UnityEngine;

using System.Collections.Generic;
using System;

using SocketIO;

// print 로그를 찍고 싶다면 CFunc.isWebLog를 true로 바꿔가면서 찍어보면 됨

public partial class WebManager : MonoBehaviour
{
    /// <summary>
    /// Shows the result of a coupon redemption. The server error code is checked first; only when
    /// it is "0" is the CoupomResult string turned into a localized message. Both paths clear the
    /// loading indicator before the popup opens.
    /// </summary>
    public void RecvCoupon(SocketIOEvent e)
    {
        // With no payload, nothing is parsed and no popup is shown.
        if(e.data == null)
        {
            return;
        }
        
        if (CFunc.isWebLog)
            UnityEngine.Debug.Log("RecvCoupon=>" + e.data);

        // Error가 있으면 띄워주고 진행중단.
        if (e.data["e"].ToString().Equals("0") == false)
        {
            // Any "e" value other than the exact string "0" counts as an error, and CFunc.SetError
            // turns that code into the popup text.
            CFunc.Loading(false);
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.NetworkError, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (bool result) =>
            {
            }, string.Empty, string.Empty, string.Empty);
            return;
        }

        // The lookup uses the key exactly as written here, so the spelling has to match the
        // payload field.
        string sCoupon = e.data.GetField("CoupomResult").str;

        CFunc.Loading(false);
        string sMsg = string.Empty;
        // The match is exact and case-sensitive. For example, "OK" maps to Text_1232, while
        // "ERR05", an empty string or "ok" fall to the default, which uses the same key as ERR01
        // and ERR98.
        switch(sCoupon)
        {
            case "ERR01":
                sMsg = LangData.Get("Text_1231");
                break;
            case "ERR02":
                sMsg = LangData.Get("Text_1230");
                break;
            case "ERR03":
                sMsg = LangData.Get("Text_1229");
                break;
            case "ERR04":
                sMsg = LangData.Get("Text_1309");
                break;
            case "ERR98":
                sMsg = LangData.Get("Text_1231");
                break;
            case "ERR99":
                sMsg = LangData.Get("Text_1308");
                break;
            case "OK":
                sMsg = LangData.Get("Text_1232");
                break;
            default:
                sMsg = LangData.Get("Text_1231");
                break;
        }
        
        // The popup callback does nothing, so closing it has no further effect.
        PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None, LangData.Get("Text_38"), sMsg, (bool check) =>
        {
        }, string.Empty, string.Empty, string.Empty);
    }



    /// <summary>
    /// Handles a kick notice. The event carries an AccountID, and the kick popup opens only on the
    /// client whose local AccountID matches it. This handler does not change the loading indicator.
    /// </summary>
    public void RecvKick(SocketIOEvent e)
    {
        if (e.data == null)
        {
            return;
        }

        if (CFunc.isWebLog)
            UnityEngine.Debug.Log("RecvKick=>" + e.data);


        // GetField(...).ToString() gives the JSON text of the value, and int.Parse throws if that
        // text is not a plain integer.
        int nAccountID = int.Parse(e.data.GetField("AccountID").ToString());
        if (nAccountID == Managers.I.UserInfo.AccountID)
        {
            // The numeric Reason is cast straight to the KickOut enum, and the popup receives that
            // value as it is.
            EUtil.KickOut nReason = (EUtil.KickOut) int.Parse(e.data.GetField("Reason").ToString());

            UIKickPopup.SetActive(true, nReason);
        }
    }
    /// <summary>
    /// Applies an experience change from a reply. It reads only the first element of the ChangeExp
    /// array. It returns false, with addExp 0 and isLevelUp false, when that array is absent. On a
    /// level-up it also unlocks content, refreshes action points and the HUD, and may flag the
    /// review prompt.
    /// </summary>
    public bool ChangeExp(JSONObject data, out int addExp, out bool isLevelUp)
	{
		// The out values are set before anything else, so the false path still returns defined
		// values.
		addExp = 0;
		isLevelUp = false;
		JSONObject pChangeExpList = data.GetField("ChangeExp");
		if (pChangeExpList != null)
		{
			Managers.I.UserInfo.UserLevel = int.Parse(pChangeExpList[0].GetField("UserLevel").ToString());
			Managers.I.UserInfo.Exp = int.Parse(pChangeExpList[0].GetField("Exp").ToString());
			// The server sends IsLevelUp as an integer, and only the value 1 counts as a level-up.
			isLevelUp = int.Parse(pChangeExpList[0].GetField("IsLevelUp").ToString()) == 1;
			addExp = int.Parse(pChangeExpList[0].GetField("AddExp").ToString());
			if (isLevelUp)
			{
				// IsContent holds one flag per level from 1 to 12, at index level - 1. For
				// example, reaching level 5 sets IsContent[4], while reaching level 13 sets no
				// flag.
				if (Managers.I.UserInfo.UserLevel <= 12)
				{
					Managers.I.UserInfo.IsContent[Managers.I.UserInfo.UserLevel - 1] = true;
				}
				// LevelUpInfo is optional. When it is missing, the action point values and
				// TeamCost stay as they were, but the HUD below is still refreshed.
				JSONObject leveluppointdata = data.GetField("LevelUpInfo");
				if (leveluppointdata != null)
				{
					Managers.I.UserInfo.CurrentActionPoint = int.Parse(leveluppointdata[0].GetField("CurrentActionPoint").ToString());
					Managers.I.UserInfo.MaxActionPoint = int.Parse(leveluppointdata[0].GetField("MaxActionPoint").ToString());
					Managers.I.UserInfo.ActionPointRemainTime = int.Parse(leveluppointdata[0].GetField("RemainSec").ToString());
                    Managers.I.UserInfo.TeamCost = int.Parse(leveluppointdata[0].GetField("TeamCost").ToString());
                }
                CFunc.GetHUDC().LevelCheckVillageHideMenuBtns();
				CFunc.GetHUDC().TopInfos.SetActionPoint(CFunc.SecToFullTime(Managers.I.UserInfo.ActionPointRemainTime, 0));
			}
			// The profile display is updated on every experience change, whether or not the level
			// went up.
			CFunc.GetHUDC().TopInfos.SetProfileUpdate();

			// The review prompt is flagged only when reviews are not opted out and the new level
			// is a multiple of 5. For example, reaching level 10 sets the flag and reaching level
			// 11 does not.
			if (CFunc.GetOption().etcData.DontOpenReview == 0)
			{
				if (isLevelUp && Managers.I.UserInfo.UserLevel % 5 == 0)
				{
					Managers.I.Stage.IsShowReview = true;
				}
			}
			return true;
		}
		return false;
    }

    /// <summary>
    /// Reads two lists from a reply. RewardList becomes the returned items for display. ChangeList
    /// holds new totals that are written into UserInfo; these values replace the stored ones rather
    /// than being added to them, so a Gold entry of 1500 sets Gold to 1500. The method returns
    /// null, and applies nothing, if either list is missing.
    /// </summary>
    public List<UserManager.RewardItem> GetRewardItems(JSONObject data)
	{
		JSONObject pRewardList = data.GetField("RewardList");
		JSONObject pChangeList = data.GetField("ChangeList");

		if(pRewardList == null || pChangeList == null)
		{
			UnityEngine.Debug.LogError("Not Find RewardList, ChangeList");
			return null;
		}

		List<UserManager.RewardItem> items = new List<UserManager.RewardItem>();

		for (int i = 0; i < pRewardList.Count; i++)
		{
			UserManager.RewardItem item = new UserManager.RewardItem();
			item.rType = (EUtil.RewardType)int.Parse(pRewardList[i].GetField("Type").ToString());
			item.SubIndex = int.Parse(pRewardList[i].GetField("SubIndex").ToString());
			item.Value = int.Parse(pRewardList[i].GetField("Value").ToString());
			item.ReceiveType = (EUtil.RewardReceiveType)int.Parse(pRewardList[i].GetField("ReceiveType").ToString());

			// Mail rewards raise the new-post flag, but they are still added to the returned list.
			if(item.ReceiveType == EUtil.RewardReceiveType.Mail)
			{
				Managers.I.UserInfo.IsNewPost = true;
			}

			items.Add(item);
		}

		// The Type of each ChangeList entry decides which named field is read from it, so each
		// entry carries only the fields for its own type.
		for (int j = 0; j < pChangeList.Count; j++)
		{
			EUtil.RewardType eType = (EUtil.RewardType)int.Parse(pChangeList[j].GetField("Type").ToString());

			switch (eType)
			{
				case EUtil.RewardType.Gold:
					int Gold = int.Parse(pChangeList[j].GetField("Gold").ToString());
					Managers.I.UserInfo.Gold = Gold;
					break;
				case EUtil.RewardType.Ohoo:
					int Ohoo = int.Parse(pChangeList[j].GetField("Ohoo").ToString());
					Managers.I.UserInfo.Ohoo = Ohoo;
					break;
				// The three action point values arrive together, and the HUD timer is redrawn at
				// once from the new remaining seconds.
				case EUtil.RewardType.ActionPoint:
					int CurrentActionPoint = int.Parse(pChangeList[j].GetField("CurrentActionPoint").ToString());
					int MaxActionPoint = int.Parse(pChangeList[j].GetField("MaxActionPoint").ToString());
					int RemainSec = int.Parse(pChangeList[j].GetField("RemainSec").ToString());
					Managers.I.UserInfo.CurrentActionPoint = CurrentActionPoint;
					Managers.I.UserInfo.MaxActionPoint = MaxActionPoint;
					Managers.I.UserInfo.ActionPointRemainTime = RemainSec;
					CFunc.GetHUDC().TopInfos.SetActionPoint(CFunc.SecToFullTime(Managers.I.UserInfo.ActionPointRemainTime, 0));
					break;
				case EUtil.RewardType.FriendshipPoint:
					int FriendShipPoint = int.Parse(pChangeList[j].GetField("FriendShipPoint").ToString());
					Managers.I.UserInfo.FriendShipPoint = FriendShipPoint;
					break;
				case EUtil.RewardType.ReputationPoint:
					int ReputationPoint = int.Parse(pChangeList[j].GetField("ReputationPoint").ToString());
					Managers.I.UserInfo.ReputationPoint = ReputationPoint;
					break;
				case EUtil.RewardType.ClearTicket:
					int ClearTicket = int.Parse(pChangeList[j].GetField("ClearTicket").ToString());
					Managers.I.UserInfo.ClearTicket = ClearTicket;
					break;
				case EUtil.RewardType.DuelCoin:
					int DuelCoin = int.Parse(pChangeList[j].GetField("DuelCoin").ToString());
					Managers.I.UserInfo.DuelCoin = DuelCoin;
					break;
				case EUtil.RewardType.RaidCoin:
					int RaidCoin = int.Parse(pChangeList[j].GetField("RaidCoin").ToString());
					Managers.I.UserInfo.RaidCoin = RaidCoin;
					break;
				case EUtil.RewardType.EvolutionStoneBlue:
					int bStone = int.Parse(pChangeList[j].GetField("EvolutionStoneBlue").ToString());
					Managers.I.UserInfo.EvolutionStoneBlue = bStone;
					break;
				case EUtil.RewardType.EvolutionStoneRed:
					int rStone = int.Parse(pChangeList[j].GetField("EvolutionStoneRed").ToString());
					Managers.I.UserInfo.EvolutionStoneRed = rStone;
					break;
				case EUtil.RewardType.EvolutionStoneOrange:
					int oStone = int.Parse(pChangeList[j].GetField("EvolutionStoneOrange").ToString());
					Managers.I.UserInfo.EvolutionStoneOrange = oStone;
					break;
				case EUtil.RewardType.EvolutionStoneGreen:
					int gStone = int.Parse(pChangeList[j].GetField("EvolutionStoneGreen").ToString());
					Managers.I.UserInfo.EvolutionStoneGreen = gStone;
					break;
				case EUtil.RewardType.EvolutionStoneGray:
					int grStone = int.Parse(pChangeList[j].GetField("EvolutionStoneGray").ToString());
					Managers.I.UserInfo.EvolutionStoneGray = grStone;
					break;
				// Builds a new hero by combining the server fields with MobData master data for
				// MobIndex. The hero is marked new, and its three equip slots start at -1, the
				// same value the code uses for an empty skill or ability index.
				case EUtil.RewardType.Card:
					UserManager.HeroInfo h1 = new UserManager.HeroInfo();
					h1.MobAccountID = int.Parse(pChangeList[j].GetField("MobAccountID").ToString());
					h1.AccountID = Managers.I.UserInfo.AccountID;
					h1.MobLevel = int.Parse(pChangeList[j].GetField("MobLevel").ToString());
					h1.MaxLevel = int.Parse(pChangeList[j].GetField("MaxLevel").ToString());
					h1.MobExp = int.Parse(pChangeList[j].GetField("MobExp").ToString());
					h1.MobIndex = int.Parse(pChangeList[j].GetField("MobIndex").ToString());
					h1.EquipItem0 = -1;
					h1.EquipItem1 = -1;
					h1.EquipItem2 = -1;
					h1.IsNew = true;
					var masterinfo1 = MobData.I.GetMobInfo(h1.MobIndex);
					// When MobData has no entry for MobIndex, the index is logged and the break
					// leaves the switch without adding the hero. The loop then goes on with the
					// next ChangeList entry.
					if (masterinfo1 == null)
					{
						UnityEngine.Debug.LogError(h1.MobIndex);
						break;
					}
					h1.LeaderSkillIndex = masterinfo1.Value.LeaderSkillIndex;
					h1.Avoid = masterinfo1.Value.Avoid;
					h1.Accuracy = masterinfo1.Value.Accuracy;
					h1.Rating = masterinfo1.Value.Rating;
					h1.eProperty = masterinfo1.Value.eProperty;
					h1.totalValue = 0.0f;

					h1.LeaderSkillIndex = masterinfo1.Value.LeaderSkillIndex;
					h1.Cost = masterinfo1.Value.Cost;
					// Fills the passive skill slots in two steps. The master data skills are
					// copied first, skipping -1 entries so the filled slots stay packed at the
					// front; then the server's PassiveSkillA to PassiveSkillD are appended after
					// them. For example, master skills [10,-1,12,-1] fill slots 0 and 1 and leave
					// passiveCount at 2, so a PassiveSkillA of 30 goes into slot 2.
					int passiveCount = 0;
					for (int u = 0; u < 4; u++)
					{
						if (masterinfo1.Value.PassiveSkillIndexs[u] != -1 && passiveCount < 4)
						{
							h1.PassvieSkillIndexs[passiveCount] = masterinfo1.Value.PassiveSkillIndexs[u];
							passiveCount++;
						}
					}
					int skillidx = int.Parse(pChangeList[j].GetField("PassiveSkillA").ToString());
					if (skillidx != -1)
					{
						h1.PassvieSkillIndexs[passiveCount] = skillidx;
						passiveCount++;
					}
					skillidx = int.Parse(pChangeList[j].GetField("PassiveSkillB").ToString());
					if (skillidx != -1)
					{
						h1.PassvieSkillIndexs[passiveCount] = skillidx;
						passiveCount++;
					}
					skillidx = int.Parse(pChangeList[j].GetField("PassiveSkillC").ToString());
					if (skillidx != -1)
					{
						h1.PassvieSkillIndexs[passiveCount] = skillidx;
						passiveCount++;
					}
					skillidx = int.Parse(pChangeList[j].GetField("PassiveSkillD").ToString());
					if (skillidx != -1)
					{
						h1.PassvieSkillIndexs[passiveCount] = skillidx;
						passiveCount++;
					}
					Managers.I.UserInfo.AddHeros(h1, true);
					break;
				// Count is the new total number of pieces for that MobIndex. A new HeroBookPiece
				// entry is created the first time; after that, the existing entry's Count is
				// overwritten.
				case EUtil.RewardType.CardPiece:
					int nHeroBookIdx = int.Parse(pChangeList[j].GetField("MobIndex").ToString());
					int nCount = int.Parse(pChangeList[j].GetField("Count").ToString());

					if(Managers.I.UserInfo.GetBookHeroPiece(nHeroBookIdx) == null)
					{
						UserManager.HeroBookPiece piece = new UserManager.HeroBookPiece();
						piece.MobIndex = nHeroBookIdx;
						piece.Count = nCount;
						Managers.I.UserInfo.heroBookPiece.Add(piece);
					}
					else
					{
						Managers.I.UserInfo.GetBookHeroPiece(nHeroBookIdx).Count = nCount;
					}
					break;
				// Builds an inventory item. Each ability index of -1 means the slot is empty and
				// is skipped. AbilityIndex records the slot number: 0 and 1 for the stat slots in
				// AbilitySets, and 2, 3 and 4 for the passive slots in PassiveAbilitySets.
				case EUtil.RewardType.Sticker:
					Item item = new Item();
					item.ItemAccountID = int.Parse(pChangeList[j].GetField("SerialNumber").ToString());
					item.Index = int.Parse(pChangeList[j].GetField("ItemIndex").ToString());
					item.Category = (EUtil.ItemCategory)int.Parse(pChangeList[j].GetField("Category").ToString());
					item.Rating = (EUtil.ItemRating)int.Parse(pChangeList[j].GetField("Rating").ToString());
					item.Name = pChangeList[j].GetField("Name").str;
					item.IsEquip = 0;
					int idx = int.Parse(pChangeList[j].GetField("StatAbilitySetIndex1").ToString());
					if (idx != -1)
					{
						var info1 = ItemAbilityData.I.GetAbility(idx).Value;
						ItemAbilityData.AbilityInfo ab;
						ab = new ItemAbilityData.AbilityInfo();
						ab = info1;
						ab.AbilityIndex = 0;
						item.AbilitySets.Add(ab);
					}
					int idx1 = int.Parse(pChangeList[j].GetField("StatAbilitySetIndex2").ToString());
					if (idx1 != -1)
					{
						var info1 = ItemAbilityData.I.GetAbility(idx1).Value;
						ItemAbilityData.AbilityInfo ab;
						ab = new ItemAbilityData.AbilityInfo();
						ab = info1;
						ab.AbilityIndex = 1;
						item.AbilitySets.Add(ab);
					}
					int idx2 = int.Parse(pChangeList[j].GetField("PassiveAbilitySetIndex1").ToString());
					if (idx2 != -1)
					{
						var info1 = ItemAbilityData.I.GetAbility(idx2).Value;
						ItemAbilityData.AbilityInfo ab;
						ab = new ItemAbilityData.AbilityInfo();
						ab = info1;
						ab.AbilityIndex = 2;
						item.PassiveAbilitySets.Add(ab);
					}
					int idx3 = int.Parse(pChangeList[j].GetField("PassiveAbilitySetIndex2").ToString());
					if (idx3 != -1)
					{
						var info1 = ItemAbilityData.I.GetAbility(idx3).Value;
						ItemAbilityData.AbilityInfo ab;
						ab = new ItemAbilityData.AbilityInfo();
						ab = info1;
						ab.AbilityIndex = 3;
						item.PassiveAbilitySets.Add(ab);
					}
					int idx4 = int.Parse(pChangeList[j].GetField("PassiveAbilitySetIndex3").ToString());
					if (idx4 != -1)
					{
						var info1 = ItemAbilityData.I.GetAbility(idx4).Value;
						ItemAbilityData.AbilityInfo ab;
						ab = new ItemAbilityData.AbilityInfo();
						ab = info1;
						ab.AbilityIndex = 4;
						item.PassiveAbilitySets.Add(ab);
					}
					Managers.I.UserInfo.Inventory.Add(item);
					break;
				case EUtil.RewardType.Master:
					// The master index is appended without a check, so a repeated entry is added
					// again.
					Managers.I.UserInfo.MasterIndexs.Add(int.Parse(pChangeList[j].GetField("MasterIndex").ToString()));
					break;
				// A type not listed here is logged and skipped, and the rest of the list is still
				// applied.
				default:
					UnityEngine.Debug.LogError("no type");
					break;
			}
		}

		// The currency and profile displays are refreshed once, after all entries have been
		// applied.
		CFunc.GetHUDC().TopInfos.SetValueUpdate();
		CFunc.GetHUDC().TopInfos.SetProfileUpdate();

		return items;
	}

    /// <summary>
    /// RecvLockHero declares a local variable with the same name, so that handler neither reads nor
    /// sets this property.
    /// </summary>
    public UserManager.HeroInfo pInfo { get; set; }

    /// <summary>
    /// Sends AccountID, the hero's MobAccountID and the lock value, in that order. The loading
    /// indicator stays on until RecvLockHero clears it.
    /// </summary>
    public void SendLockHero(int MobAccountID, int IsLock)
    {

        JSONObject packet = new JSONObject(JSONObject.Type.OBJECT);
        packet.AddField("pN", "lockhero");
        JSONObject args = new JSONObject(JSONObject.Type.ARRAY);
        packet.AddField("arg", args);
        args.Add(Managers.I.UserInfo.AccountID);
        args.Add(MobAccountID);
        args.Add(IsLock);

        Emit("fromclient", packet);

        CFunc.Loading(true);
    }

    /// <summary>
    /// Applies the lock state that the server returns, not the value that was sent. If the hero is
    /// not in the local list, only the open card window is updated.
    /// </summary>
    public void RecvLockHero(SocketIOEvent e)
    {
        if (e.data == null)
        {
            return;
        }

        if (CFunc.isWebLog)
            Debug.Log("RecvLockHero received: " + e.name + " " + e.data);


        // Error가 있으면 띄워주고 진행중단.
        if (e.data["e"].ToString().Equals("0") == false)
        {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.sellhero, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (bool result) =>
            {
            }, string.Empty, string.Empty, string.Empty);
            CFunc.Loading(false);
            return;
        }


        int MobAccountID = int.Parse(e.data.GetField("MobAccountID").ToString());
        int IsLock = int.Parse(e.data.GetField("IsLock").ToString());
        UserManager.HeroInfo pInfo = Managers.I.UserInfo.GetHero(MobAccountID);
        if (pInfo != null)
        {
            pInfo.IsLock = IsLock;
        }

        // 선택된 카드리스트에 잠금 업데이트
        if (UICardInfos.GetActive())
        {
            // The card window receives the server's IsLock, so its display matches the stored
            // hero.
            UICardInfos.GetInst().LockUpdate(IsLock);
        }
        CFunc.Loading(false);
    }

    /// <summary>
    /// Asks the server to expand hero inventory for the local account. The reply returns the new
    /// Ohoo balance and the new inventory size.
    /// </summary>
    public void SendAddHeroInven()
    {
        JSONObject packet = new JSONObject(JSONObject.Type.OBJECT);
        packet.AddField("pN", "addheroinven");
        JSONObject args = new JSONObject(JSONObject.Type.ARRAY);
        packet.AddField("arg", args);
        args.Add(Managers.I.UserInfo.AccountID);

        Emit("fromclient", packet);

        CFunc.Loading(true);
    }

    /// <summary>
    /// Writes the returned Ohoo balance and inventory count as totals, then refreshes the card list
    /// if it is open and the currency display.
    /// </summary>
    public void RecvAddHeroInven(SocketIOEvent e)
    {
        if (e.data == null)
        {
            return;
        }

        if (CFunc.isWebLog)
            Debug.Log("RecvAddHeroInven received: " + e.name + " " + e.data);


        // Error가 있으면 띄워주고 진행중단.
        if (e.data["e"].ToString().Equals("0") == false)
        {
            // Unlike the other handlers here, the error text is a fixed localized key rather than
            // the message CFunc.SetError builds from the code.
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.sellhero, LangData.Get("Text_38"), LangData.Get("Text_1328"), (bool result) =>
            {
            }, string.Empty, string.Empty, string.Empty);
            CFunc.Loading(false);
            return;
        }


        Managers.I.UserInfo.Ohoo = int.Parse(e.data.GetField("CurrentOhoo").ToString());
        Managers.I.UserInfo.CurrentHeroInvenCount = int.Parse(e.data.GetField("HeroInvenCount").ToString());

        if (UICardList.GetActive())
        {
            UICardList.GetInst().AddInvenUpdate();
        }

        CFunc.GetHUDC().TopInfos.SetValueUpdate();

        CFunc.Loading(false);
    }

    /// <summary>
    /// Requests purchase of the master with the given index. RecvBuyMaster applies the result.
    /// </summary>
    public void SendBuyMaster(int masterindex)
    {
        JSONObject packet = new JSONObject(JSONObject.Type.OBJECT);
        packet.AddField("pN", "buymaster");
        JSONObject args = new JSONObject(JSONObject.Type.ARRAY);
        packet.AddField("arg", args);
        args.Add(Managers.I.UserInfo.AccountID);
        args.Add(masterindex);

        Emit("fromclient", packet);

        CFunc.Loading(true);
    }

    /// <summary>
    /// The reply names the currency that was spent and its new balance. Only that one currency is
    /// overwritten, and a MoneyType not listed leaves every balance unchanged. The bought master
    /// becomes the selected master and is added to the owned list.
    /// </summary>
    void RecvBuyMaster(SocketIOEvent e)
    {
        if (e.data == null)
        {
            return;
        }

        if (CFunc.isWebLog)
            Debug.Log("RecvBuyMaster received: " + e.name + " " + e.data);


        // Error가 있으면 띄워주고 진행중단.
        if (e.data["e"].ToString().Equals("0") == false)
        {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.sellhero, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (bool result) =>
            {
            }, string.Empty, string.Empty, string.Empty);
            CFunc.Loading(false);
            return;
        }

        EUtil.MoneyType eMoneyType = (EUtil.MoneyType)int.Parse(e.data.GetField("MoneyType").ToString());
        int CurrentValue = int.Parse(e.data.GetField("CurrentValue").ToString());
        int SelectMaster = int.Parse(e.data.GetField("SelectMaster").ToString());

        switch (eMoneyType)
        {
            case EUtil.MoneyType.Gold:
                Managers.I.UserInfo.Gold = CurrentValue;
                break;
            case EUtil.MoneyType.Ohoo:
                Managers.I.UserInfo.Ohoo = CurrentValue;
                break;
            case EUtil.MoneyType.DuelCoin:
                Managers.I.UserInfo.DuelCoin = CurrentValue;
                break;
            case EUtil.MoneyType.FriendShipPoint:
                Managers.I.UserInfo.FriendShipPoint = CurrentValue;
                break;
            case EUtil.MoneyType.RaidCoin:
                Managers.I.UserInfo.RaidCoin = CurrentValue;
                break;
        }

        Managers.I.UserInfo.SelectMasterIndex = SelectMaster;
        // The index is appended without a check for an existing entry.
        Managers.I.UserInfo.MasterIndexs.Add(SelectMaster);

        if (UIMasterSelect.GetActive())
        {
            UIMasterSelect.GetInst().BuyComplete();
        }

        CFunc.GetHUDC().TopInfos.SetValueUpdate();

        CFunc.Loading(false);
    }

    /// <summary>
    /// Claims the final time bonus reward for the local account.
    /// </summary>
    public void SendRewardTimeBonusLast()
    {
        JSONObject packet = new JSONObject(JSONObject.Type.OBJECT);
        packet.AddField("pN", "rewardtimebonus_last");
        JSONObject args = new JSONObject(JSONObject.Type.ARRAY);
        packet.AddField("arg", args);
        args.Add(Managers.I.UserInfo.AccountID);

        Emit("fromclient", packet);

        CFunc.Loading(true);
    }

    /// <summary>
    /// Marks the final bonus as received, stores the next state and timers, and sets Ohoo. It then
    /// rebuilds the reward schedule, applies the reward through GetRewardItems and opens the reward
    /// popup.
    /// </summary>
    void RecvRewardTimeBonusLast(SocketIOEvent e)
    {
        if (e.data == null)
        {
            return;
        }

        if (CFunc.isWebLog)
            Debug.Log("RecvRewardTimeBonusLast received: " + e.name + " " + e.data);


        // Error가 있으면 띄워주고 진행중단.
        if (e.data["e"].ToString().Equals("0") == false)
        {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.sellhero, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (bool result) =>
            {
            }, string.Empty, string.Empty, string.Empty);
            CFunc.Loading(false);
            return;
        }

        Managers.I.UserInfo.timeBonus.isRecvLastTarget = 1;
        Managers.I.UserInfo.timeBonus.targetIndex = int.Parse(e.data.GetField("NextState").ToString());
        Managers.I.UserInfo.timeBonus.targetRemainTime = int.Parse(e.data.GetField("RemainTimeSec").ToString());
        Managers.I.UserInfo.timeBonus.initRemainTime = int.Parse(e.data.GetField("InitRemainTimeSec").ToString());

        // Ohoo is set before GetRewardItems runs, so an Ohoo entry in ChangeList replaces this
        // value.
        Managers.I.UserInfo.Ohoo = int.Parse(e.data.GetField("Ohoo").ToString());


        // The schedule is cleared before it is rebuilt, so stale entries do not remain. If
        // GetRewardTimeBonus is missing, the list stays empty.
        Managers.I.UserInfo.timeBonus.rewardInfos.Clear();
        JSONObject getRewardTimeBonus = e.data.GetField("GetRewardTimeBonus");
        if (getRewardTimeBonus != null)
        {
            for (int i = 0; i < getRewardTimeBonus.Count; i++)
            {
                UserManager.TimeBonusReward info = new UserManager.TimeBonusReward();
                info.targetIndex = int.Parse(getRewardTimeBonus[i].GetField("State").ToString());
                info.rType = (EUtil.RewardType)int.Parse(getRewardTimeBonus[i].GetField("Type").ToString());
                info.subIndex = int.Parse(getRewardTimeBonus[i].GetField("SubIndex").ToString());
                info.nValue = int.Parse(getRewardTimeBonus[i].GetField("Value").ToString());
                Managers.I.UserInfo.timeBonus.rewardInfos.Add(info);
            }
        }

        // This can be null when RewardList or ChangeList is missing, and the result is passed on
        // to the popup as it is.
        List<UserManager.RewardItem> pRewards = GetRewardItems(e.data);

        UIRewardPopup.SetActive(true, UIRewardPopup.RewardRecvType.TimeBonus, -1, pRewards);

        if (UITimeBonus.GetActive())
        {
            UITimeBonus.GetInst().UpdateBonus();
        }

        CFunc.GetHUDC().TopInfos.SetValueUpdate();

        CFunc.Loading(false);
    }

	

    /// <summary>
    /// Claims the time bonus reward for the given target state.
    /// </summary>
    public void SendRewardTimeBonus(int targetindex)
    {
        JSONObject packet = new JSONObject(JSONObject.Type.OBJECT);
        packet.AddField("pN", "rewardtimebonus");
        JSONObject args = new JSONObject(JSONObject.Type.ARRAY);
        packet.AddField("arg", args);
        args.Add(Managers.I.UserInfo.AccountID);
        args.Add(targetindex);

        Emit("fromclient", packet);

        CFunc.Loading(true);
    }

    /// <summary>
    /// Does the same as the final-bonus handler, except that it does not set isRecvLastTarget or
    /// Ohoo and does not refresh the currency display itself; GetRewardItems refreshes that
    /// display.
    /// </summary>
    void RecvRewardTimeBonus(SocketIOEvent e)
    {
        if (e.data == null)
        {
            return;
        }

        if (CFunc.isWebLog)
            Debug.Log("RecvRewardTimeBonus received: " + e.name + " " + e.data);


        // Error가 있으면 띄워주고 진행중단.
        if (e.data["e"].ToString().Equals("0") == false)
        {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.sellhero, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (bool result) =>
            {
            }, string.Empty, string.Empty, string.Empty);
            CFunc.Loading(false);
            return;
        }


        Managers.I.UserInfo.timeBonus.targetIndex = int.Parse(e.data.GetField("NextState").ToString());
        Managers.I.UserInfo.timeBonus.targetRemainTime = int.Parse(e.data.GetField("RemainTimeSec").ToString());
        Managers.I.UserInfo.timeBonus.initRemainTime = int.Parse(e.data.GetField("InitRemainTimeSec").ToString());


        Managers.I.UserInfo.timeBonus.rewardInfos.Clear();
        JSONObject getRewardTimeBonus = e.data.GetField("GetRewardTimeBonus");
        if (getRewardTimeBonus != null)
        {
            for (int i = 0; i < getRewardTimeBonus.Count; i++)
            {
                UserManager.TimeBonusReward info = new UserManager.TimeBonusReward();
                info.targetIndex = int.Parse(getRewardTimeBonus[i].GetField("State").ToString());
                info.rType = (EUtil.RewardType)int.Parse(getRewardTimeBonus[i].GetField("Type").ToString());
                info.subIndex = int.Parse(getRewardTimeBonus[i].GetField("SubIndex").ToString());
                info.nValue = int.Parse(getRewardTimeBonus[i].GetField("Value").ToString());
                Managers.I.UserInfo.timeBonus.rewardInfos.Add(info);
            }
        }

        List<UserManager.RewardItem> pRewards = GetRewardItems(e.data);

        UIRewardPopup.SetActive(true, UIRewardPopup.RewardRecvType.TimeBonus, -1, pRewards);

        if (UITimeBonus.GetActive())
        {
            UITimeBonus.GetInst().UpdateBonus();
        }

        CFunc.Loading(false);
    }

    /// <summary>
    /// Requests the current time bonus state for the local account.
    /// </summary>
    public void SendTimeBonusInfo()
    {
        JSONObject packet = new JSONObject(JSONObject.Type.OBJECT);
        packet.AddField("pN", "timebonusinfo");
        JSONObject args = new JSONObject(JSONObject.Type.ARRAY);
        packet.AddField("arg", args);
        args.Add(Managers.I.UserInfo.AccountID);

        Emit("fromclient", packet);

        CFunc.Loading(true);
    }

    /// <summary>
    /// Replaces the whole time bonus state with the server copy, including the last-bonus flag and
    /// the reward schedule.
    /// </summary>
    void RecvTimeBonusInfo(SocketIOEvent e)
    {
        if (e.data == null)
        {
            return;
        }

        if (CFunc.isWebLog)
            Debug.Log("RecvTimeBonusInfo received: " + e.name + " " + e.data);


        // Error가 있으면 띄워주고 진행중단.
        if (e.data["e"].ToString().Equals("0") == false)
        {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.sellhero, LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (bool result) =>
            {
            }, string.Empty, string.Empty, string.Empty);
            CFunc.Loading(false);
            return;
        }
        
        Managers.I.UserInfo.timeBonus.mobIndex = int.Parse(e.data.GetField("MobIndex").ToString());
        Managers.I.UserInfo.timeBonus.targetIndex = int.Parse(e.data.GetField("State").ToString());
        Managers.I.UserInfo.timeBonus.isRecvLastTarget = int.Parse(e.data.GetField("IsGetLastBonus").ToString());
        Managers.I.UserInfo.timeBonus.targetRemainTime = int.Parse(e.data.GetField("RemainTimeSec").ToString());
        Managers.I.UserInfo.timeBonus.initRemainTime = int.Parse(e.data.GetField("InitRemainTimeSec").ToString());

        Managers.I.UserInfo.timeBonus.rewardInfos.Clear();
        JSONObject getRewardTimeBonus = e.data.GetField("GetRewardTimeBonus");
        if(getRewardTimeBonus != null)
        {
            for (int i = 0; i < getRewardTimeBonus.Count; i++)
            {
                UserManager.TimeBonusReward info = new UserManager.TimeBonusReward();
                info.targetIndex = int.Parse(getRewardTimeBonus[i].GetField("State").ToString());
                info.rType = (EUtil.RewardType)int.Parse(getRewardTimeBonus[i].GetField("Type").ToString());
                info.subIndex = int.Parse(getRewardTimeBonus[i].GetField("SubIndex").ToString());
                info.nValue = int.Parse(getRewardTimeBonus[i].GetField("Value").ToString());
                Managers.I.UserInfo.timeBonus.rewardInfos.Add(info);
            }
        }

        // The time bonus window is opened if it is closed, or refreshed with the new state if it
        // is already open.
        if (!UITimeBonus.GetActive())
        {
            UITimeBonus.SetActive(true);
        }
        else
        {
            UITimeBonus.GetInst().UpdateBonus();
        }

        CFunc.Loading(false);
    }

    /// <summary>
    /// Reports a rewarded video view. The arguments are AccountID, the ad zone as an integer, then
    /// pieceDungeonIndex and nDiff, which default to -1 when the caller leaves them out.
    /// </summary>
    public void SendShowVideoReward(AdsManager.AdsZoneType type, int pieceDungeonIndex = -1, int nDiff = -1)
    {
        JSONObject packet = new JSONObject(JSONObject.Type.OBJECT);
        packet.AddField("pN", "rewardshowvideo");
        JSONObject args = new JSONObject(JSONObject.Type.ARRAY);
        packet.AddField("arg", args);
        args.Add(Managers.I.UserInfo.AccountID);
        args.Add((int)type);
        args.Add(pieceDungeonIndex);
        args.Add(nDiff);

        Emit("fromclient", packet);

        CFunc.Loading(true);
    }
}
