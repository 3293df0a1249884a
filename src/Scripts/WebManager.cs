/*
 * Sends client requests over a Socket.IO connection and handles the server's replies for the hero
 * roster and deck layout, team and leader slots, hero selling, zone and dungeon clears, quick
 * clears and dungeon continues. Each Send method builds an object with a packet name under "pN"
 * and a positional argument array under "arg", then emits it on the "fromclient" event. The
 * matching Rev/Recv handler checks the reply's "e" code and, when it is "0", copies fields into
 * the shared Managers.I.UserInfo state and refreshes the UI. Many requests turn the loading
 * indicator on with CFunc.Loading(true), and their handlers turn it off on both the success path
 * and the error path. RevHeroList ends the login flow by setting CFunc.isLogin and then either
 * moving to the village or requesting guild info.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SocketIO;

public partial class WebManager : MonoBehaviour
{
	//======================================================
	//서버(Server) 연동부분
	//-----------------------------------------------------------
	//	퇴장시 유저 정보 저장.
	//-----------------------------------------------------------
	public void SendExitUserInfoSave(string userID)
	{
		// Every request here has the same shape: a packet name in "pN" and an "arg" array. The
		// server gets the arguments by position, so the order of the Add calls is the protocol.
		JSONObject jsonObj = new JSONObject (JSONObject.Type.OBJECT);
		jsonObj.AddField("pN","exituserinfo");
		
		JSONObject arrySend = new JSONObject (JSONObject.Type.ARRAY);
		jsonObj.AddField("arg",arrySend);
		// The exit request sends the leader slot first and the user id second; it does not send
		// AccountID as most other requests do.
		arrySend.Add(Managers.I.UserInfo.LeaderSlot);
		arrySend.Add(userID);		//id
		
		// No loading indicator is shown for this request.
		Emit ("fromclient", jsonObj);
	}

	/// <summary>
	/// Any reply with non-null data quits the application without checking the "e" code. A reply
	/// with null data is ignored and the app keeps running.
	/// </summary>
	public void RevExitUserInfoSave(SocketIOEvent e)
	{
		if(e.data == null)
		{
			return;
		}
		
		if(CFunc.isWebLog) Debug.Log("RevExitUserInfoSave received: " + e.name + " " + e.data);

		//종료함.
		Application.Quit();
	}

	//-----------------------------------------------------------
	//	보유 카드 리스트.
	//-----------------------------------------------------------
	//카드 리스트.
	public void SendHeroList()
	{
		// Asks for every hero and deck row of the account. RevHeroList handles the reply and
		// completes login.
		JSONObject jsonObj = new JSONObject (JSONObject.Type.OBJECT);
		jsonObj.AddField("pN","herolist");
		
		JSONObject arrySend = new JSONObject (JSONObject.Type.ARRAY);
		jsonObj.AddField("arg",arrySend);
		arrySend.Add(Managers.I.UserInfo.AccountID);		//계정 번호를 보낸다.
		
		Emit ("fromclient", jsonObj);
	}
	
	//-----------------------------------------------------------
	//	ㄴ서버에서 받아옴.(Server->Client)
	//-----------------------------------------------------------
	public void RevHeroList(SocketIOEvent e)
	{
		if(e.data == null)
		{
			return;
		}
		
		if(CFunc.isWebLog) Debug.Log("RevHeroList received: " + e.name + " " + e.data);
		
		//==================================================
		//영웅 리스트.
		if(e.data.GetField("d") != null)
		{
			// "d" holds one entry per owned hero. Each value is read with ToString and then
			// int.Parse, so the fields must come back as plain numbers; a parse failure throws and
			// stops the handler before login completes.
			for (int i = 0; i < e.data["d"].Count; i++)
			{
				UserManager.HeroInfo info = new UserManager.HeroInfo();
				info.MobAccountID = int.Parse(e.data.GetField("d")[i].GetField("MobAccountID").ToString());
				info.AccountID = int.Parse(e.data.GetField("d")[i].GetField("AccountID").ToString());
				info.MobLevel = int.Parse(e.data.GetField("d")[i].GetField("MobLevel").ToString());
				info.MaxLevel = int.Parse(e.data.GetField("d")[i].GetField("MaxLevel").ToString());
				info.MobExp = int.Parse(e.data.GetField("d")[i].GetField("MobExp").ToString());
				info.MobIndex = int.Parse(e.data.GetField("d")[i].GetField("MobIndex").ToString());
				info.IsLock = int.Parse(e.data.GetField("d")[i].GetField("IsLock").ToString());				
				info.EquipItem0 = int.Parse(e.data.GetField("d")[i].GetField("EquipItem0").ToString());
				info.EquipItem1 = int.Parse(e.data.GetField("d")[i].GetField("EquipItem1").ToString());
				info.EquipItem2 = int.Parse(e.data.GetField("d")[i].GetField("EquipItem2").ToString());

				// Heroes loaded at login are flagged as not new.
				info.IsNew = false;
				
				//Mob테이블에서 넣어준다.
				MobData.MobInfo? mb = MobData.I.GetMobInfo(info.MobIndex);
				// If the local mob table has no entry for MobIndex, the hero is logged and
				// skipped, so it is never added to the roster. Deck rows read below are still
				// applied and may point at its MobAccountID.
				if(!mb.HasValue)
				{
					Debug.LogError("Not Found Mob Index : " + info.MobIndex);
					continue;
				}
				
				// The static stats come from the local mob table keyed by MobIndex, not from the
				// server: leader skill, avoid, accuracy, rating, property and cost. totalValue
				// starts at 0.
				info.LeaderSkillIndex = mb.Value.LeaderSkillIndex;
				info.Avoid = mb.Value.Avoid;
				info.Accuracy = mb.Value.Accuracy;
				info.Rating = mb.Value.Rating;
				info.eProperty = mb.Value.eProperty;
				info.totalValue = 0;
				info.LeaderSkillIndex = mb.Value.LeaderSkillIndex;
				info.Cost = mb.Value.Cost;
				
				//패시브는 리스트 개수만큼 추가.
				int cnt = 0;
				// Copies the table's passives first, skipping -1 entries and packing the rest to
				// the front. The cnt > 3 check stops writing after four entries. Example: table
				// passives {5, -1, 9, -1} give slot 0 = 5, slot 1 = 9 and cnt = 2.
				for ( int j = 0; j < 4; j++)
				{
					if(mb.Value.PassiveSkillIndexs[j] == -1) continue;
					if(cnt > 3) continue;
					info.PassvieSkillIndexs[cnt] = mb.Value.PassiveSkillIndexs[j];
					++cnt;
				}
				
				// Passives A to D from the server are appended after the table passives, each only
				// when it is not -1, starting at the current cnt. Continuing the example,
				// PassiveSkillA = 12 with the others at -1 puts 12 at slot 2 and leaves cnt at 3.
				int psIdx = int.Parse(e.data.GetField("d")[i].GetField("PassiveSkillA").ToString());
				if(psIdx != -1)
				{
					info.PassvieSkillIndexs[cnt] = psIdx;
					++cnt;
				}
				psIdx = int.Parse(e.data.GetField("d")[i].GetField("PassiveSkillB").ToString());
				if(psIdx != -1)
				{
					info.PassvieSkillIndexs[cnt] = psIdx;
					++cnt;
				}
				
				psIdx = int.Parse(e.data.GetField("d")[i].GetField("PassiveSkillC").ToString());
				if(psIdx != -1)
				{
					info.PassvieSkillIndexs[cnt] = psIdx;
					++cnt;
				}
				
				psIdx = int.Parse(e.data.GetField("d")[i].GetField("PassiveSkillD").ToString());
				if(psIdx != -1)
				{
					info.PassvieSkillIndexs[cnt] = psIdx;
					++cnt;
				}


				// Each hero is added to the shared roster only after it has been fully built, and
				// all heroes are added before any deck row is read.
				Managers.I.UserInfo.AddHeros(info, true);		//카드리스트에 넣어준다.
			}
		}
		//==================================================
		//덱 정보.
		if(e.data.GetField("dd") != null)
		{
			// "dd" holds one row per deck and team pair. DeckIdx and TeamIdx index HeroDeckInfos
			// and teamInfos directly, so they must fall inside those arrays or the assignment
			// throws.
			for (int i = 0; i < e.data["dd"].Count; i++)
			{
				int deckIdx = int.Parse(e.data.GetField("dd")[i].GetField("DeckIdx").ToString());
				int teamIdx = int.Parse(e.data.GetField("dd")[i].GetField("TeamIdx").ToString());
				
				int slot0 = int.Parse(e.data.GetField("dd")[i].GetField("Slot0").ToString());
				int slot1 = int.Parse(e.data.GetField("dd")[i].GetField("Slot1").ToString());
				int slot2 = int.Parse(e.data.GetField("dd")[i].GetField("Slot2").ToString());
				int slot3 = int.Parse(e.data.GetField("dd")[i].GetField("Slot3").ToString());
				
				int LeaderSlot = int.Parse(e.data.GetField("dd")[i].GetField("LeaderSlot").ToString());
				
				//-------------------------------------------------
				//딱 한번만 넣어준다.
				Managers.I.UserInfo.HeroDeckInfos[deckIdx].teamInfos[teamIdx].leaderIndex = LeaderSlot;
				// Slot0 to Slot3 go to mobAccountIndex0 to 3 in order, and LeaderSlot goes to
				// leaderIndex. If a later row has the same deck and team, it overwrites the
				// earlier one.
				Managers.I.UserInfo.HeroDeckInfos[deckIdx].teamInfos[teamIdx].mobAccountIndex0 = slot0;
				Managers.I.UserInfo.HeroDeckInfos[deckIdx].teamInfos[teamIdx].mobAccountIndex1 = slot1;
				Managers.I.UserInfo.HeroDeckInfos[deckIdx].teamInfos[teamIdx].mobAccountIndex2 = slot2;
				Managers.I.UserInfo.HeroDeckInfos[deckIdx].teamInfos[teamIdx].mobAccountIndex3 = slot3;
			}
		}
		
		//로그인 됨.
		CFunc.isLogin = true;

		// Login is flagged before this branch. A player without a guild goes straight to the
		// village. A guild member is not moved here; instead SendGetguildinfo is sent with the
		// guild index and 0.
		if(Managers.I.UserInfo.IsGuild == false)
		{
			Managers.I.Stage.Next(EUtil.MapType.Village, "Village", EUtil.BGType.Black);	//곧바로 마을로 이동.
		}
		else 
		{
			//길드피 상태값 갱신.
				SendGetguildinfo(Managers.I.UserInfo.GuildIndex,0);
		}
	}

	//내 정보.
	public void SendMyInfo()
	{
		JSONObject jsonObj = new JSONObject (JSONObject.Type.OBJECT);
		// The packet name is likecount, and RecvMyInfo reads only the likecount field from the
		// reply.
		jsonObj.AddField("pN", "likecount");
		
		JSONObject arrySend = new JSONObject (JSONObject.Type.ARRAY);
		jsonObj.AddField("arg",arrySend);
		arrySend.Add(Managers.I.UserInfo.AccountID);		//계정 번호로 서버에서 정보값을  찾음.
		
		Emit ("fromclient", jsonObj);
	}
	
	//내 정보.
	public void RecvMyInfo(SocketIOEvent e)
	{
		if(e.data == null)
		{
			return;
		}

		// A non-"0" code shows a Decide popup whose title is text key Text_38 and whose message
		// comes from CFunc.SetError. It then clears the loading indicator and returns without
		// changing any state; the popup callback does nothing. Most handlers below use the same
		// pattern.
		if(e.data["e"].ToString().Equals("0") == false)
		{
			PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.None,
			                       LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (result)=>{}
				                   , string.Empty, string.Empty, string.Empty);
			//강제 종료.
			CFunc.Loading(false);
			return;
		}

		//받아온다.
		Managers.I.UserInfo.LikeCount = int.Parse(e.data.GetField("likecount").ToString());

		
		CFunc.Loading(false);
		// The MyInfo screen is opened only when UIUserInfo is not already active, so a repeated
		// reply does not open it a second time.
		if(UIUserInfo.GetActive() == false)
		{
			CFunc.GetUICM().SetUICommand(UIManager.UICommand.MyInfo, EUtil.MainUIMode.TopMenu);
		}
		
	}
	#region MyRegion
	//slot 체인지
	public void SendSlotChanage(int MobAccountID,int DeckIndex,int TeamIndex, int slotIndex,int LeaderIndex)
	{
		// Loading is shown before the emit, and RevSlotChange clears it on success and on error
		// alike.
		CFunc.Loading(true);

		JSONObject jsonObj = new JSONObject (JSONObject.Type.OBJECT);
		jsonObj.AddField("pN","slotchange");
		JSONObject arrySend = new JSONObject (JSONObject.Type.ARRAY);
		jsonObj.AddField("arg",arrySend);
		// The argument order is account, mob id, leader index, deck, team, slot. The leader index
		// goes in the same request as the mob placement.
		arrySend.Add(Managers.I.UserInfo.AccountID);//계정 번호.
		arrySend.Add(MobAccountID);			//몹 id
		arrySend.Add(LeaderIndex);		//같이 보낸다.
		arrySend.Add(DeckIndex);//0
		arrySend.Add(TeamIndex);
		arrySend.Add(slotIndex);		//2 [0,1,2] [3,4,5] 
		Emit ("fromclient", jsonObj);
	}
	
	/// <summary>
	/// On success this only clears the loading indicator; no local deck data is changed here.
	/// </summary>
	public void RevSlotChange(SocketIOEvent e)
	{
		if(e.data == null)
		{
			return;
		}
		
		if(e.data["e"].ToString().Equals("0") == false)
		{
			PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.SlotChange,
			                         LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (result)=>{}
			, string.Empty, string.Empty, string.Empty);
			//강제 종료.
			CFunc.Loading(false);
			return;
		}
		
		CFunc.Loading(false);
	}
	//slot체인지
	public void SendTeamSlotChanage(int DeckIndex, UserManager.teamInfo team)
	{
		CFunc.Loading(true);
		
		JSONObject jsonObj = new JSONObject (JSONObject.Type.OBJECT);
		jsonObj.AddField("pN","teamslotchange");
		JSONObject arrySend = new JSONObject (JSONObject.Type.ARRAY);
		jsonObj.AddField("arg",arrySend);
		arrySend.Add(Managers.I.UserInfo.AccountID);//계정 번호.
		// Sends one whole team: deck index, team index, leader, then the four slot values in
		// order.
		arrySend.Add(DeckIndex);
		arrySend.Add(team.index);		//2 [0,1,2] [3,4,5] 
		arrySend.Add(team.leaderIndex);
		arrySend.Add(team.mobAccountIndex0);
		arrySend.Add(team.mobAccountIndex1);
		arrySend.Add(team.mobAccountIndex2);
		arrySend.Add(team.mobAccountIndex3);
		Emit ("fromclient", jsonObj);
	}
	
	public void RevTeamSlotChange(SocketIOEvent e)
	{
		if(e.data == null)
		{
			return;
		}
		
		if(e.data["e"].ToString().Equals("0") == false)
		{
			PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.SlotChange,
			                         LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (result)=>{}
			, string.Empty, string.Empty, string.Empty);
			//강제 종료.
			CFunc.Loading(false);
			return;
		}
		
		CFunc.Loading(false);
	}
	//slot체인지
	public void SendDeckSlotChanage(int DeckIndex, UserManager.teamInfo team0 , UserManager.teamInfo team1, UserManager.teamInfo team2)
	{
		CFunc.Loading(true);
		
		JSONObject jsonObj = new JSONObject (JSONObject.Type.OBJECT);
		jsonObj.AddField("pN","deckslotchange");
		JSONObject arrySend = new JSONObject (JSONObject.Type.ARRAY);
		jsonObj.AddField("arg",arrySend);
		// Sends all three teams of one deck in a single request. Each team adds six values (index,
		// leader, four slots), so the array holds 2 + 18 = 20 entries.
		arrySend.Add(Managers.I.UserInfo.AccountID);//계정 번호.
		arrySend.Add(DeckIndex);//0
		arrySend.Add(team0.index);
		arrySend.Add(team0.leaderIndex);
		arrySend.Add(team0.mobAccountIndex0);
		arrySend.Add(team0.mobAccountIndex1);
		arrySend.Add(team0.mobAccountIndex2);
		arrySend.Add(team0.mobAccountIndex3);
		
		arrySend.Add(team1.index);
		arrySend.Add(team1.leaderIndex);
		arrySend.Add(team1.mobAccountIndex0);
		arrySend.Add(team1.mobAccountIndex1);
		arrySend.Add(team1.mobAccountIndex2);
		arrySend.Add(team1.mobAccountIndex3);
		
		arrySend.Add(team2.index);
		arrySend.Add(team2.leaderIndex);
		arrySend.Add(team2.mobAccountIndex0);
		arrySend.Add(team2.mobAccountIndex1);
		arrySend.Add(team2.mobAccountIndex2);
		arrySend.Add(team2.mobAccountIndex3);
		Emit ("fromclient", jsonObj);
	}
	
	public void RevDeckSlotChange(SocketIOEvent e)
	{
		if(e.data == null)
		{
			return;
		}
		
		if(e.data["e"].ToString().Equals("0") == false)
		{
			PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.SlotChange,
			                         LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (result)=>{}
			, string.Empty, string.Empty, string.Empty);
			//강제 종료.
			CFunc.Loading(false);
			return;
		}
		
		CFunc.Loading(false);
	}
	//slot체인지
	public void SendLeaderSlot(int MobAccountID,int slotGroupIndex, int isSet)
	{
		// The account id is taken from the hero record rather than from UserInfo.AccountID. The
		// returned hero's fields are read at once, so MobAccountID must be in the roster.
		UserManager.HeroInfo heromob = Managers.I.UserInfo.GetHero(MobAccountID);
		
		JSONObject jsonObj = new JSONObject (JSONObject.Type.OBJECT);
		jsonObj.AddField("pN","leaderslot");
		JSONObject arrySend = new JSONObject (JSONObject.Type.ARRAY);
		jsonObj.AddField("arg",arrySend);
		arrySend.Add(heromob.AccountID);//계정 번호.
		arrySend.Add(heromob.MobAccountID);	//몹 id
		arrySend.Add(slotGroupIndex);//어디로 보낼지.
		arrySend.Add(isSet);		//0 해제 1 설정.

		Emit ("fromclient", jsonObj);

		// Here loading is turned on after the emit, while the slot change requests turn it on
		// before.
		CFunc.Loading(true);
	}
	
	public void RevLeaderSlotChange(SocketIOEvent e)
	{
		if(e.data == null)
		{
			return;
		}
		
		if(e.data["e"].ToString().Equals("0") == false)
		{
			PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.LeaderChange,
			                         LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (result)=>{}
			, string.Empty, string.Empty, string.Empty);
			//강제 종료.
			CFunc.Loading(false);
			return;
		}
		
		CFunc.Loading(false);
	}
	#endregion
	
	public void SendSellHero(int MobAccountID)
	{
		// As in SendLeaderSlot, both ids come from the hero record found by MobAccountID.
		UserManager.HeroInfo hero = Managers.I.UserInfo.GetHero(MobAccountID);
		
		JSONObject jsonObj = new JSONObject (JSONObject.Type.OBJECT);
		jsonObj.AddField("pN","sellhero");
		
		JSONObject arrySend = new JSONObject (JSONObject.Type.ARRAY);
		jsonObj.AddField("arg",arrySend);
		arrySend.Add(hero.AccountID);
		arrySend.Add(hero.MobAccountID);
		Emit ("fromclient", jsonObj);
		
		CFunc.Loading(true);
	}
	
	public void RevSellHero(SocketIOEvent e)
	{
		if(e.data == null)
		{
			return;
		}
		
		if(CFunc.isWebLog) Debug.Log("RevHeroList received: " + e.name + " " + e.data);
		

		
		if(e.data["e"].ToString().Equals("0") == false)
		{
			PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.sellhero,
			                         LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (result)=>{}
			, string.Empty, string.Empty, string.Empty);
			//강제 종료.
			CFunc.Loading(false);
			return;
		}
		
		// Only the first element of the "info" array is read. It holds the deleted hero's id, the
		// new gold total and three equipped item serials, which are removed together with the
		// hero.
		JSONObject sellInfos = e.data.GetField("info");
		
		if(sellInfos != null)
		{
			int MobIndex = int.Parse(sellInfos[0].GetField("DelMobAccountID").ToString());
			Managers.I.UserInfo.Gold = int.Parse(sellInfos[0].GetField("Gold").ToString());
			int itemIdx0 = int.Parse(sellInfos[0].GetField("DelEquipItem0").ToString());
			int itemIdx1 = int.Parse(sellInfos[0].GetField("DelEquipItem1").ToString());
			int itemIdx2 = int.Parse(sellInfos[0].GetField("DelEquipItem2").ToString());

			//보유 몹 지우기
			Managers.I.UserInfo.DeleteHeros(MobIndex);
			//보유 아이템 지우기
			Managers.I.UserInfo.DeleteItem(new int[]{itemIdx0, itemIdx1, itemIdx2});

			// The card list is refreshed only if it is open; after that the UI always switches to
			// TeamSetting.
			if(UICardList.GetActive())
			{
				UICardList.GetInst().SellHeroUpdate();
			}

			CFunc.GetUICM().SetUICommand(UIManager.UICommand.TeamSetting, EUtil.MainUIMode.TopMenu);
		}
		
		//금액 반영
		CFunc.GetHUDC().TopInfos.SetValueUpdate();
		
		// When "info" is missing the HUD refresh and loading reset still run, but no hero or item
		// is removed.
		CFunc.Loading(false);
	}

	public void SendSellTotalHero(int check1, int check2, int check3, int check4 , int check20)
	{
		JSONObject jsonObj = new JSONObject (JSONObject.Type.OBJECT);
		jsonObj.AddField("pN","selltotalheros");
		
		JSONObject arrySend = new JSONObject (JSONObject.Type.ARRAY);
		jsonObj.AddField("arg",arrySend);
		// The five check values are sent unchanged after the account id, in parameter order.
		arrySend.Add(Managers.I.UserInfo.AccountID);
		arrySend.Add(check1);		//일반
		arrySend.Add(check2);
		arrySend.Add(check3);
		arrySend.Add(check4);
		arrySend.Add(check20);

		if(CFunc.isWebLog) Debug.Log("SendSellTotalHero =>" + check1 + "@@" + check2 + "@@" + check3 + "@@" + check4 + "@@" + check20);

		Emit ("fromclient", jsonObj);
		
		CFunc.Loading(true);
	}

	public void RevSelltotalheros(SocketIOEvent e)
	{
		if(e.data == null)
		{
			return;
		}
		
		if(CFunc.isWebLog) Debug.Log("RevHeroList received: " + e.name + " " + e.data);
		
		
		
		if(e.data["e"].ToString().Equals("0") == false)
		{
			PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.sellhero,
			                         LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (result)=>{}
			, string.Empty, string.Empty, string.Empty);
			//강제 종료.
			CFunc.Loading(false);
			return;
		}

		// The first element of SellInfo gives the four DelCount_Rate counts, the gold from the
		// sale and the new total. If the element is missing these stay 0, and the summary popup
		// still opens, showing zeros.
		JSONObject sellInfos = e.data.GetField("SellInfo");
	
		int DelCount_Rate1 = 0;
		int DelCount_Rate2 = 0;
		int DelCount_Rate3 = 0;
		int DelCount_Rate4 = 0;
		int SellGold = 0;

		if(sellInfos != null)
		{
			
			DelCount_Rate1 = int.Parse(sellInfos[0].GetField("DelCount_Rate1").ToString());
			DelCount_Rate2 = int.Parse(sellInfos[0].GetField("DelCount_Rate2").ToString());
			DelCount_Rate3 = int.Parse(sellInfos[0].GetField("DelCount_Rate3").ToString());
			DelCount_Rate4 = int.Parse(sellInfos[0].GetField("DelCount_Rate4").ToString());
			SellGold = int.Parse(sellInfos[0].GetField("SellGold").ToString());

			Managers.I.UserInfo.Gold = int.Parse(sellInfos[0].GetField("TotalGold").ToString());
		}
		
		
		JSONObject delHeros = e.data.GetField("DelHero");
		
		if(delHeros != null)
		{
			// Each DelHero entry removes one hero by DelMobAccountID.
			for (int i = 0, imax = delHeros.Count; i < imax; ++i)
			{
				int MobIndex= int.Parse(delHeros[i].GetField("DelMobAccountID").ToString());
				//보유 몹 지우기
				Managers.I.UserInfo.DeleteHeros(MobIndex);
			}
		}
		
		JSONObject delItems = e.data.GetField("DelItem");
		
		if(delItems != null)
		{
			// Each DelItem entry removes one item by serial number through the single-int
			// DeleteItem call. RevSellHero uses the array form instead.
			for (int i = 0, imax = delItems.Count; i < imax; ++i)
			{
				int SerialNumber = int.Parse(delItems[i].GetField("DelSerialNumber").ToString());
				Managers.I.UserInfo.DeleteItem(SerialNumber);
			}
		}
		

		if(UICardList.GetActive())
		{
			UICardList.GetInst().SellHeroUpdate();
		}
		// The UI backs out of the current menu before the summary popup opens in Check2 mode with
		// the counts and gold.
		CFunc.GetUICM().BackMenu();

		UISellCheckPopup.SetActive(true, UISellCheckPopup.PType.Check2, DelCount_Rate1,DelCount_Rate2,DelCount_Rate3,DelCount_Rate4, SellGold);
		
		//금액 반영
		CFunc.GetHUDC().TopInfos.SetValueUpdate();
		
		CFunc.Loading(false);
	}

	//-----------------------------------------------------------
	//	맵 클리어 정보 보내기.
	//-----------------------------------------------------------
	//클리어 했음.
	public void SendZoneClear(int i,int j)
	{
		JSONObject jsonObj = new JSONObject (JSONObject.Type.OBJECT);
		jsonObj.AddField("pN","zoneclear");
		
		JSONObject arrySend = new JSONObject (JSONObject.Type.ARRAY);
		jsonObj.AddField("arg",arrySend);
		arrySend.Add(Managers.I.UserInfo.AccountID);		//계정 번호.
		
		// The zone key is "0-" followed by i, a dash and j; for example, i = 2 and j = 5 give
		// "0-2-5".
		string str = "0-" + i.ToString() + "-" + j.ToString();
		
		arrySend.Add(str);
		
		Emit ("fromclient", jsonObj);
	}
	
	//-----------------------------------------------------------
	//	ㄴ서버에서 받아옴.(Server->Client)
	//-----------------------------------------------------------
	//클리어 했음.
	public void RevZoneClear(SocketIOEvent e)
	{
		if(e.data == null)
		{
			return;
		}

		//에러메시지.
		if(e.data["e"].ToString().Equals("0") == false)
		{
			PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.Clear,
			                         LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (result)=>{}
			, string.Empty, string.Empty, string.Empty);
			//강제 종료.
			CFunc.Loading(false);
			return;
		}

		bool isup;
		int currentExp;
		// On success only ChangeExp runs; its two outputs are not used here, and no loading reset
		// happens in this handler.
		ChangeExp( e.data, out currentExp, out isup);
	}

	public void SendContinueDungeon()
	{
		//로딩중.
		CFunc.Loading(true);
		
		JSONObject jsonObj = new JSONObject (JSONObject.Type.OBJECT);
		jsonObj.AddField("pN","continuedungeon");
		JSONObject arrySend = new JSONObject (JSONObject.Type.ARRAY);
		jsonObj.AddField("arg",arrySend);
		arrySend.Add(Managers.I.UserInfo.AccountID);
		Emit ("fromclient", jsonObj);
	}

	//던전 이어하기 결과.
	public void RecvContinueDungeon(SocketIOEvent e)
	{
		if(e.data == null)
		{
			return;
		}

		if(CFunc.isWebLog) Debug.Log("RecvContinueDungeon =>" + e.data);

		// Loading is cleared before the error check, so it ends up off on both paths.
		CFunc.Loading(false);
		//에러메시지.
		if(e.data["e"].ToString().Equals("0") == false)
		{
			PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.Clear,
			                         LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (result)=>{}
			, string.Empty, string.Empty, string.Empty);
			return;
		}

		JSONObject continueInfo = e.data.GetField("Info");
		if(continueInfo != null)
		{
			// Ohoo is set to the server's current value. The HUD is then refreshed and the replay
			// starts; none of this happens when "Info" is absent.
			Managers.I.UserInfo.Ohoo = int.Parse(continueInfo.GetField("CurrentOhoo").ToString());
			int spendOhoo = int.Parse(continueInfo.GetField("SpendOhoo").ToString());

			CFunc.GetHUDC().TopInfos.SetValueUpdate();
			CFunc.GetHUDC().OnRePlay();
		}
	}
	
	//-----------------------------------------------------------
	//	던전 클리어 정보 보내기.
	//-----------------------------------------------------------
	//클리어 정보
	public void SendDungeonClear()
	{
		CFunc.Loading(true);
		JSONObject jsonObj = new JSONObject (JSONObject.Type.OBJECT);
		jsonObj.AddField("pN", "dungeonclear");
		
		JSONObject arrySend = new JSONObject (JSONObject.Type.ARRAY);
		jsonObj.AddField("arg",arrySend);
		arrySend.Add(Managers.I.UserInfo.AccountID);
		// The arguments are account, chapter, dungeon, turn count, death count, master skill flag,
		// five drop slots and play gold: 12 entries in all.
		arrySend.Add(Managers.I.Map.CurrentChpaterIndex);
		arrySend.Add(Managers.I.Map.CurrentDungeonIndex);
		arrySend.Add(Managers.I.Battle.CountMyTurn);
		arrySend.Add(Managers.I.Battle.MyPlayerDieCnt);
		//영주스킬 on/off 0 - off , 1 - on
		int iFire = 0;
		if(Managers.I.Battle.MasterSkillFire == true)
		{
			iFire = 1;
		}
		arrySend.Add(iFire);

		// 5 마리까지 드랍된다
		for(int idx=0; idx < 5; idx++)
		{
			// Exactly five drop slots are always sent. The first ones hold mob table indexes from
			// NowBattleDropHero and the rest hold -1; for example, two drops give {a, b, -1, -1,
			// -1}. Drops beyond the fifth are not sent.
			if(idx < Managers.I.Mob.NowBattleDropHero.Count)
			{
				int mobIdx = Managers.I.Mob.NowBattleDropHero[idx].Stat.MyData.Index;
				arrySend.Add(mobIdx);
			}else
			{
				arrySend.Add(-1);
			}
		}
		arrySend.Add(Managers.I.Battle.PlayGold);

		Emit ("fromclient", jsonObj);
	}

	public void RevDungeonclear(SocketIOEvent e)
	{
		if(e.data == null)
		{
			return;
		}
		
		CFunc.Loading(false);
		if(CFunc.isWebLog) Debug.Log("RevDungeonclear =>" + e.data);
		//에러메시지.
		if(e.data["e"].ToString().Equals("0") == false)
		{
			PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.Clear,
			                         LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (result)=>{}
			, string.Empty, string.Empty, string.Empty);
			return;
		}

		//보상 정보.
		int addLevel = -1;
		// If ClearInfo is absent, addLevel stays -1, clearGold stays 0 and both event flags stay
		// false, and UIResult receives these defaults.
		int beforeDungeonClerLevel = 0;
		int clearGold = 0;



		bool isEventGold = false;//trueEvent
		bool isEventExp = false;
		JSONObject clearInfos = e.data.GetField("ClearInfo");
		if(clearInfos != null)
		{
			int ChapterIndex = int.Parse(clearInfos[0].GetField("ChapterIndex").ToString());
			int DungeonIndex = int.Parse(clearInfos[0].GetField("DungeonIndex").ToString());
			int CurrentGold = int.Parse(clearInfos[0].GetField("CurrentGold").ToString());
			clearGold = int.Parse(clearInfos[0].GetField("ClearGold").ToString());
			addLevel = int.Parse(clearInfos[0].GetField("ClearLevel").ToString());
			int ClearChapterIndex = int.Parse(clearInfos[0].GetField("ClearChapterIndex").ToString());
			int ClearDungeonIndex = int.Parse(clearInfos[0].GetField("ClearDungeonIndex").ToString());
			int rotateClearIndex = int.Parse(clearInfos[0].GetField("DungeonRotateClearIndex").ToString());
			int rotateClearCount = int.Parse(clearInfos[0].GetField("DungeonRotateClearCount").ToString());

			Managers.I.UserInfo.CurrentMasterSkillPoint = int.Parse(clearInfos[0].GetField("CurrentMasterSkillPoint").ToString());

			Managers.I.UserInfo.IsAllDungeonClear = int.Parse(clearInfos[0].GetField("IsAllDungeonClear").ToString());

			int IsOpenBoss = int.Parse(clearInfos[0].GetField("IsOpenBoss").ToString());
			if(IsOpenBoss == 1)
			{
				Managers.I.UserInfo.IsDungeonBossOpenEffect = true;
			}
			else
			{
				Managers.I.UserInfo.IsDungeonBossOpenEffect = false;
			}

			int IsOpenNextChapter = int.Parse(clearInfos[0].GetField("IsOpenNextChapter").ToString());

			if(IsOpenNextChapter == 1)
			{
				Managers.I.UserInfo.IsChapterOpenEffect = true;
			}
			else
			{
				Managers.I.UserInfo.IsChapterOpenEffect = false;
			}
				

			if(CFunc.isWebLog) Debug.Log("ClearChapterIndex =>" + ClearChapterIndex + " ClearDungeonIndex =>" + ClearDungeonIndex);
			//이전에 클리어한 적이 없다면 
			beforeDungeonClerLevel = Managers.I.UserInfo.GetDungeonInfo(ClearChapterIndex, ClearDungeonIndex).ClearLevel;

			if(beforeDungeonClerLevel == 0)	//처음 이벤트 획득.
			{
				// On the first clear of dungeon 1, 2 or 3, IsDungeonOpenEffect is set to that
				// index to trigger the cutscene. Otherwise it is left unchanged.
				if(ClearDungeonIndex == 1 || ClearDungeonIndex == 2 || ClearDungeonIndex == 3)
				{
					//컷신이 나옴.
					Managers.I.UserInfo.IsDungeonOpenEffect = ClearDungeonIndex;
				}
			}

			
			//보낸 데이터를 갱신해준다.
			Managers.I.UserInfo.SetDungeonInfoClear(ChapterIndex, DungeonIndex ,addLevel, ClearChapterIndex, rotateClearIndex, rotateClearCount);
			Managers.I.UserInfo.Gold = CurrentGold;
			Managers.I.UserInfo.ClearChapterIndex = ClearChapterIndex;
			Managers.I.UserInfo.ClearDungeonIndex = ClearDungeonIndex;


			// PlayGold is replaced with the server's total mob gold, so the client's own value no
			// longer counts after this point.
			Managers.I.Battle.PlayGold = int.Parse(clearInfos[0].GetField("GetMobGold").ToString());//얻은 총골드.

			isEventGold = (int.Parse(clearInfos[0].GetField("IsEventGold").ToString()) == 1);//EventTime
			isEventExp = (int.Parse(clearInfos[0].GetField("IsEventExp").ToString()) == 1);	//EventTime
		}
		
		//-------------------------------------------------
		//그후에 유저의 경험치를 올린다.(Exp부분은 항상 있지는 않다.)
		
		bool isup;
		int currentExp;
		// ChangeExp runs after ClearInfo has been applied, and the result screen opens after the
		// reward items have been read.
		ChangeExp( e.data, out currentExp, out isup);
		
		
		//Drop 아이템에 대한 정보.
		List<UserManager.RewardItem> rewardItems = GetRewardItems(e.data);
		
		UIResult.SetActive(true, true, clearGold, currentExp, addLevel, isup , isEventGold, isEventExp, rewardItems);
	}
	
	#region 배틀에서 퀵배틀 분리
	//-----------------------------------------------------------
	//	퀵 던젼 완료
	//-----------------------------------------------------------
	public void SendQuickDungeonClear(int chapter, int dungeonIndex)
	{
		CFunc.Loading(true);
		JSONObject jsonObj = new JSONObject (JSONObject.Type.OBJECT);
		jsonObj.AddField("pN", "quickdungeonclear");

		JSONObject arrySend = new JSONObject (JSONObject.Type.ARRAY);
		jsonObj.AddField("arg",arrySend);
		// A quick clear sends only account, chapter and dungeon, with no battle statistics.
		arrySend.Add(Managers.I.UserInfo.AccountID);
		arrySend.Add(chapter);
		arrySend.Add(dungeonIndex);

		Emit ("fromclient", jsonObj);
	}

	public void RecvQuickDungeonClear(SocketIOEvent e)
	{
		if(e.data == null)
		{
			return;
		}

		CFunc.Loading(false);
		if(CFunc.isWebLog) Debug.Log("RecvQuickDungeonclear =>" + e.data);
		//에러메시지.
		if(e.data["e"].ToString().Equals("0") == false)
		{
			PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.Clear,
			                         LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()), (result)=>{}
			, string.Empty, string.Empty, string.Empty);
			//강제 종료.
			return;
		}

		//보상 정보.
		int clearGold = 0;


		bool isEventGold = false;//trueEvent
		bool isEventExp = false;
		JSONObject clearInfos = e.data.GetField("ClearInfo");
		if(clearInfos != null)
		{
			int ChapterIndex = int.Parse(clearInfos[0].GetField("ChapterIndex").ToString());
			int DungeonIndex = int.Parse(clearInfos[0].GetField("DungeonIndex").ToString());
			int CurrentGold = int.Parse(clearInfos[0].GetField("CurrentGold").ToString());

			Managers.I.UserInfo.Gold = CurrentGold;

			clearGold = int.Parse(clearInfos[0].GetField("ClearGold").ToString());

			isEventGold = (int.Parse(clearInfos[0].GetField("IsEventGold").ToString()) == 1);//EventTime
			isEventExp = (int.Parse(clearInfos[0].GetField("IsEventExp").ToString()) == 1);	//EventTime


			// A quick clear also updates clear tickets and action points from the server.
			Managers.I.UserInfo.ClearTicket = int.Parse(clearInfos[0].GetField("CurrentClearTicket").ToString());

			Managers.I.UserInfo.CurrentActionPoint = int.Parse(clearInfos[0].GetField("CurrentActionPoint").ToString());
		}
		
		//-------------------------------------------------
		//그후에 유저의 경험치를 올린다.(Exp부분은 항상 있지는 않다.)
		
		bool isup;
		int currentExp;
		ChangeExp( e.data, out currentExp, out isup);
		
		//레벨업 시 퀘스트 준이의 레벨업 확인 모션 나옴
		if(isup == true)
		{
			// 사냥터 레벨에 따라 퀘스러 준이 호출로 준이 형택 변경
			QuestData.QuestInfo info = QuestData.I.GetQuest( Managers.I.UserInfo.QuestNum).Value;

			// The NPC comes from the current quest's NpcIndex, and the guide object is found by
			// that NPC's name.
			NpcData.NpcInfo? data = NpcData.I.GetNpc(info.NpcIndex);			

			GameObject guideObj = CFunc.GetHUDC().GetNpc(data.Value.Name);

			// The two branches cover every case, so on level-up exactly one of them runs. An open
			// UINpcQuest is reset; otherwise a new one is opened. The flag passed is true when
			// UserLevel has reached the quest's LimitLevel.
			if(Managers.I.UserInfo.UserLevel >= info.LimitLevel)
			{
				if (UINpcQuest.GetInst() != null)
				{
					UINpcQuest.GetInst().Reset(true, guideObj, info.Index.ToString());
				}
				else
				{
					UINpcQuest.SetActive(true, true , guideObj, info.Index.ToString());
				}
			}
			else if(Managers.I.UserInfo.UserLevel < info.LimitLevel)
			{
				if (UINpcQuest.GetInst() != null)
				{
					UINpcQuest.GetInst().Reset(false, guideObj, info.Index.ToString());
				}
				else
				{
					UINpcQuest.SetActive(true, false , guideObj, info.Index.ToString());
				}
			}

		}


		//Drop 아이템에 대한 정보.
		List<UserManager.RewardItem> rewardItems = GetRewardItems(e.data);

		// Results go to the quick battle popup only if it is open. If it is not, the state updates
		// above still happen but nothing is shown.
		if (UIQuickBattlePopup.GetActive())
		{
			UIQuickBattlePopup.GetInst().SetResult(isup,clearGold, currentExp, rewardItems, isEventGold, isEventExp);
		}

	}
	#endregion
	//-----------------------------------------------------------
	//	피스 스테이지 클리어
	//-----------------------------------------------------------
	public void SendPieceDungeonClear()
	{
		CFunc.Loading(true);
		JSONObject jsonObj = new JSONObject (JSONObject.Type.OBJECT);
		jsonObj.AddField("pN", "piecedungeonclear");
		
		JSONObject arrySend = new JSONObject (JSONObject.Type.ARRAY);
		jsonObj.AddField("arg",arrySend);
		arrySend.Add(Managers.I.UserInfo.AccountID);
		arrySend.Add(Managers.I.Map.CurrentDungeonIndex);

        // The master skill flag is encoded as 1 or 0, as in SendDungeonClear. This request sends
        // account, dungeon index, the flag and play gold, with no chapter index.
        int iFire = 0;
        if (Managers.I.Battle.MasterSkillFire == true)
        {
            iFire = 1;
        }
        arrySend.Add(iFire);

		arrySend.Add(Managers.I.Battle.PlayGold);//골드 보너스
		
		Emit ("fromclient", jsonObj);
	}

}
