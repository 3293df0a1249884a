/*
 * Client-side handlers for paired Socket.IO requests and responses covering dungeon and quest
 * clears, gold, tournament results, stamina and capture timers, hero level-up and hero
 * composition. Each Send method builds an object whose "pN" names a server procedure and whose
 * "arg" array holds positional values, with the account ID first, and emits it on the "fromclient"
 * event. Each Rev/Recv method takes the matching SocketIOEvent, returns at once on null data,
 * usually treats any "e" other than "0" as an error, and otherwise copies the returned values into
 * the shared UserInfo and Battle state on the Managers singleton. Several sends turn the loading
 * overlay on before the reply, and the matching receivers turn it off, on both success and error
 * paths. Afterwards the HUD's top bar or the result, talk, level-up or compose UI is refreshed.
 */
using UnityEngine;
using System.Collections.Generic;
using SocketIO;
using System;

public partial class WebManager : MonoBehaviour 
{
    // tournamentclear의 isWin 값
    public static class TournamentResult
    {
        /// <summary>
        /// Integer values a caller can pass as isWin to SendTournamentClear; the server receives
        /// only the plain integer.
        /// </summary>
        public const int Lose = 0;
        public const int Win = 1;
    }

    // 파조2 클린(시작)
    public void RevPieceDungeonclear(SocketIOEvent e)
    {
        // Handles the piece-dungeon clear reply: it updates the stored dungeon record, gold,
        // master skill points and hero-book pieces, shows a first-clear popup when flagged, and
        // finally opens the piece result screen.
        if ( e.data == null )
            return;

        if ( CFunc.isWebLog ) Debug.Log( "RevPieceDungeonclear =>" + e.data );

        // The overlay is turned off before the error check, so the error path below does not need
        // to do it again.
        CFunc.Loading(false);

        // The server reports success with an "e" of "0"; any other code is turned into a localized
        // message by CFunc.SetError and shown in a popup whose callback does nothing.
        if (e.data["e"].ToString().Equals("0") != true)                         // 에러 체크
        {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.Clear,
                LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString()),
                delegate(bool result) { return; });
            return;
        }

        // Every field read below goes through int.Parse on the JSON text, so a missing or
        // non-numeric field throws instead of defaulting.
        JSONObject TdataInfo = e.data.GetField("Info");
        int iJoinLv = 0;
        int iClear = 0;
        int iDungeonIndex = 0;
        int iCalc = 0;
        int iIsFirstClear = 0;
        bool isEventGold = false;
        bool isEventExp = false;
        UserManager.PieceDungeonInfo Ppd = null;
        // When Info is absent, iClear, iJoinLv and the event flags keep their zero/false defaults
        // and Ppd stays null.
        if (TdataInfo != null)
        {
            iDungeonIndex = int.Parse(TdataInfo.GetField("DungeonIndex").ToString());
            // Ppd is the client's stored record for this dungeon; the join counts and the easy,
            // normal and hard clear flags are written straight into it.
            Ppd = SingletonMono<Managers>.I.UserInfo.GetPieceDungeon(iDungeonIndex);
            iJoinLv = int.Parse(TdataInfo.GetField("JoinLevel").ToString());
            Ppd.MaxJoinCount = int.Parse(TdataInfo.GetField("MaxJoinCount").ToString());
            Ppd.JoinCount = int.Parse(TdataInfo.GetField("JoinCount").ToString());
            Ppd.IsEasyClear = int.Parse(TdataInfo.GetField("IsEasyClear").ToString());
            Ppd.IsNormalClear = int.Parse(TdataInfo.GetField("IsNormalClear").ToString());
            Ppd.IsHardClear = int.Parse(TdataInfo.GetField("IsHardClear").ToString());
            iClear = int.Parse(TdataInfo.GetField("ClearGold").ToString());
            int iCurGold = int.Parse(TdataInfo.GetField("CurrentGold").ToString());
            isEventGold = int.Parse(TdataInfo.GetField("IsEventGold").ToString()) == 1;
            isEventExp = int.Parse(TdataInfo.GetField("IsEventExp").ToString()) == 1;
            // Gold is replaced with the server's CurrentGold total, not increased by ClearGold, so
            // client and server totals match after every clear.
            SingletonMono<Managers>.I.UserInfo.Gold = iCurGold;
            SingletonMono<Managers>.I.UserInfo.CurrentMasterSkillPoint = int.Parse(TdataInfo.GetField("CurrentMasterSkillPoint").ToString());
            iIsFirstClear = int.Parse(TdataInfo.GetField("IsFirstClear").ToString());
            // Only on a first clear is FirstPieceList read and the reward popup shown.
            if (iIsFirstClear == 1)
            {
                JSONObject TdataFirstPiece = e.data.GetField("FirstPieceList");
                if (TdataFirstPiece != null)
                {
                    int FirstPieceCnt = 0;
                    int iIdx = 0;
                    // The counts of all entries are summed, but iIdx is overwritten each pass, so
                    // the popup shows the last entry's MobIndex. For example, entries (MobIndex 5,
                    // Count 2) and (MobIndex 9, Count 3) give FirstPieceCnt 5 and iIdx 9.
                    for (int Tcnt = 0; Tcnt < TdataFirstPiece.Count; Tcnt++)
                    {
                        iIdx = int.Parse(TdataFirstPiece[Tcnt].GetField("MobIndex").ToString());
                        int iCnt = int.Parse(TdataFirstPiece[Tcnt].GetField("Count").ToString());
                        FirstPieceCnt += iCnt;
                    }

                    // Text_520 is used as a format string whose {0} receives the summed piece
                    // count.
                    string TStr = string.Format(LangData.Get("Text_520"), FirstPieceCnt);
                    UIPopupPiece.SetActive(true, LangData.Get("Text_519"), TStr, iIdx, FirstPieceCnt, LangData.Get("Text_48"));
                }
            }

            // An IsChangeDay of 1 makes the client clear its piece-dungeon records through
            // ResetPieceDungeon.
            int iIsChangeDay = int.Parse(TdataInfo.GetField("IsChangeDay").ToString());
            if (iIsChangeDay == 1)
                SingletonMono<Managers>.I.UserInfo.ResetPieceDungeon();

            // PlayGold is set from the server's GetMobGold so Battle holds the gold figure the
            // server credited.
            SingletonMono<Managers>.I.Battle.PlayGold = int.Parse(TdataInfo.GetField("GetMobGold").ToString());	//획득한 골드 정보
        }

        JSONObject TdataPieceList = e.data.GetField("PieceList");
        if (TdataPieceList != null)
        {
            // Only the Count values are totalled into iCalc, which the result screen receives as
            // the number of pieces gained.
            for (int Tcnt = 0; Tcnt < TdataPieceList.Count; Tcnt++)
            {
                int iIdx = int.Parse(TdataPieceList[Tcnt].GetField("MobIndex").ToString());
                int iCnt = int.Parse(TdataPieceList[Tcnt].GetField("Count").ToString());
                iCalc += iCnt;
            }
        }

        // ChangePieceList is applied as an upsert keyed by MobIndex: an unknown index adds a new
        // HeroBookPiece, a known one has its Count replaced, not added to, by the server's value.
        JSONObject TdataChangePieceList = e.data.GetField("ChangePieceList");
        if( TdataChangePieceList != null )
        {
            for( int i = 0; i< TdataChangePieceList.Count; i++)
            {
                int MobIdx = int.Parse( TdataChangePieceList[i].GetField("MobIndex").ToString() );
                int PieceCount = int.Parse( TdataChangePieceList[i].GetField("Count").ToString() );

                if( SingletonMono<Managers>.I.UserInfo.GetBookHeroPiece( MobIdx ) == null )
                {
                    UserManager.HeroBookPiece heroBookPiece = new UserManager.HeroBookPiece();
                    heroBookPiece.MobIndex = MobIdx;
                    heroBookPiece.Count = PieceCount;
                    SingletonMono<Managers>.I.UserInfo.heroBookPiece.Add( heroBookPiece );
                }
                else
                {
                    // Assignment, not addition: if the local count is 4 and the server sends 6,
                    // the stored count becomes 6.
                    SingletonMono<Managers>.I.UserInfo.GetBookHeroPiece( MobIdx ).Count = PieceCount;
                }
            }
        }

        //exp
        bool IsMaxJoinLv = false;
        int expAdd = 0;
        // ChangeExp reads the experience data from the same reply and returns the gained amount
        // and a max-join-level flag through the out parameters.
        ChangeExp(e.data, out expAdd, out IsMaxJoinLv);
        // The dungeon definition is looked up through Ppd, so this line depends on Info having
        // been present above.
        PieceDungeonData.DungeonInfo Tpd =
            (PieceDungeonData.DungeonInfo)PieceDungeonData.I.GetDungeon(Ppd.DungeonIndex);

        // The argument order must match UIResultPiece.SetActive; PlayTime is taken from Battle,
        // not from the reply.
        UIResultPiece.SetActive(true, iClear, expAdd, SingletonMono<Managers>.I.Battle.PlayTime, iJoinLv, iDungeonIndex, Tpd.RelatedMonster, iCalc, iIsFirstClear, IsMaxJoinLv, isEventGold, isEventExp);
    }
    // 파조2 클린(끝)

    // 3.2 일일 던전 클리어 (시작)
    public void SendDailyDungeonClear()
    {
        // Shows the loading overlay; RecDailydungeonclear turns it off when the reply arrives.
        CFunc.Loading(true);

        // 보낼 데이터 설정
        JSONObject Tdata = new JSONObject (JSONObject.Type.OBJECT);

        //함수이름 지정
        Tdata.AddField("pN", "dailydungeonclear");			// 지정된 아규먼트다

        //보내는 데이터 지정(array)
        JSONObject param = new JSONObject(JSONObject.Type.ARRAY);
        // param is attached before anything is added to it, and values added afterwards still
        // appear in the sent "arg" array.
        Tdata.AddField("arg", param);

        // Server arguments are positional: account ID, master-skill flag, then play gold.
        param.Add(SingletonMono<Managers>.I.UserInfo.AccountID);

        // The boolean MasterSkillFire is sent as 1 or 0 here.
        int iMasterSkill = 0;
        if (SingletonMono<Managers>.I.Battle.MasterSkillFire)
            iMasterSkill = 1;

        param.Add(iMasterSkill);
        param.Add(SingletonMono<Managers>.I.Battle.PlayGold);

        // Sends a message with "pN" = "dailydungeonclear"; the reply is handled by
        // RecDailydungeonclear.
        Emit("fromclient", Tdata);
    }

    /// <summary>
    /// Handles the daily-dungeon clear reply: it updates join counts, gold, master skill points and
    /// the five evolution stone totals, picks one stone reward to show, applies experience and
    /// opens the daily result screen.
    /// </summary>
    public void RecDailydungeonclear(SocketIOEvent e)
    {
        if ( e.data == null )
            return;

        if ( CFunc.isWebLog ) Debug.Log( "RecDailydungeonclear =>" + e.data );

        CFunc.Loading(false);

        // Same error convention as the other handlers: "e" other than "0" shows a localized error
        // popup and stops.
        if ( e.data["e"].ToString().Equals ("0") != true )						// 에러 체크
        {
            PopupManager.P.ShowPopup ( EUtil.PopType.Decide,EUtil.PopupID.Clear
                                      , LangData.Get ("Text_38")
                                      , CFunc.SetError ( e.data["e"].ToString () )
                                      , delegate( bool result ) {	return;	} );
            return;
        }

        // As in the piece-dungeon handler, absent Info leaves the displayed values at zero and
        // false.
        JSONObject TdataInfo = e.data.GetField("Info");
        int iJoinLv = 0;
        int iClear = 0;
        int iDungeonIndex = 0;
        bool isEventGold = false;
        bool isEventExp = false;
        if ( TdataInfo != null )
        {
            iDungeonIndex = int.Parse ( TdataInfo.GetField("DungeonIndex").ToString () );
            iJoinLv = int.Parse ( TdataInfo.GetField( "JoinLevel" ).ToString() );
            // The daily join counts are stored directly on UserInfo, not on a per-dungeon record.
            SingletonMono<Managers>.I.UserInfo.DailyMaxJoinCount = int.Parse( TdataInfo.GetField("MaxJoinCount").ToString() );
            SingletonMono<Managers>.I.UserInfo.DailyJoinCount = int.Parse( TdataInfo.GetField("JoinCount").ToString() );
            int iLastGold = int.Parse( TdataInfo.GetField("CurrentGold").ToString() ) ;
            SingletonMono<Managers>.I.UserInfo.Gold = iLastGold;
            iClear = int.Parse(TdataInfo.GetField("ClearGold").ToString());
            SingletonMono<Managers>.I.UserInfo.CurrentMasterSkillPoint = int.Parse( TdataInfo.GetField ("CurrentMasterSkillPoint").ToString() );

            int iIsChangeDay = int.Parse(TdataInfo.GetField("IsChangeDay").ToString());
            // A day change resets the piece-dungeon records here as well.
            if (iIsChangeDay == 1)
                SingletonMono<Managers>.I.UserInfo.ResetPieceDungeon();

            SingletonMono<Managers>.I.Battle.PlayGold = int.Parse(TdataInfo.GetField("GetMobGold").ToString());			//획득한 골드 정보
            isEventGold = int.Parse(TdataInfo.GetField("IsEventGold").ToString()) == 1;
            isEventExp = int.Parse(TdataInfo.GetField("IsEventExp").ToString()) == 1;
        }

        // 진화석 정보
        JSONObject TdataEvolutionInfo = e.data.GetField("EvolutionStoneInfo");

        // Each stone colour total is replaced with the server's figure rather than incremented.
        if( TdataEvolutionInfo != null )
        {
            SingletonMono<Managers>.I.UserInfo.EvolutionStoneBlue = int.Parse ( TdataEvolutionInfo.GetField("EvolutionStoneBlue").ToString() );
            SingletonMono<Managers>.I.UserInfo.EvolutionStoneOrange = int.Parse ( TdataEvolutionInfo.GetField("EvolutionStoneOrange").ToString() );
            SingletonMono<Managers>.I.UserInfo.EvolutionStoneRed = int.Parse ( TdataEvolutionInfo.GetField("EvolutionStoneRed").ToString() );
            SingletonMono<Managers>.I.UserInfo.EvolutionStoneGreen = int.Parse ( TdataEvolutionInfo.GetField("EvolutionStoneGreen").ToString() );
            SingletonMono<Managers>.I.UserInfo.EvolutionStoneGray = int.Parse (TdataEvolutionInfo.GetField("EvolutionStoneGray").ToString() );
        }

        // 일일 던전 보상 받은 정보
        int iLastEvoluionNum = 0;
        // iLastEvoluionNum and iCurEvolutionCount hold the type and count of a single reward entry
        // for the result screen, starting at 0 when nothing matches.
        int iCurEvolutionCount = 0;
        JSONObject TdataRewardList = e.data.GetField("RewardList");
        if ( TdataRewardList != null )
        {
            // Every pass that matches a known stone type overwrites both values, so only the last
            // matching entry is shown. For example, [Blue ×2, Red ×1] results in Red with count 1.
            for ( int Tcnt = 0; Tcnt < TdataRewardList.Count; Tcnt++ )
            {
                int iTempEvolutionStoneType = int.Parse ( TdataRewardList[ Tcnt ].GetField("EvolutionStoneType").ToString() );
                int iTempCount = int.Parse( TdataRewardList[ Tcnt ].GetField("Count").ToString() );

                // All five listed colours take the same action; a type outside them leaves the
                // previous values unchanged.
                switch( iTempEvolutionStoneType )
                {
                case (int)EUtil.EvolutionObjectType.Green:
                    iLastEvoluionNum = iTempEvolutionStoneType;
                    iCurEvolutionCount = iTempCount;
                    break;
                case (int)EUtil.EvolutionObjectType.Orange:
                    iLastEvoluionNum = iTempEvolutionStoneType;
                    iCurEvolutionCount = iTempCount;
                    break;
                case (int)EUtil.EvolutionObjectType.Red:
                    iLastEvoluionNum = iTempEvolutionStoneType;
                    iCurEvolutionCount = iTempCount;
                    break;
                case (int)EUtil.EvolutionObjectType.Blue:
                    iLastEvoluionNum = iTempEvolutionStoneType;
                    iCurEvolutionCount = iTempCount;
                    break;
                case (int)EUtil.EvolutionObjectType.Gray:
                    iLastEvoluionNum = iTempEvolutionStoneType;
                    iCurEvolutionCount = iTempCount;
                    break;
                default :
                    break;
                }
            }
        }

        //exp
        bool IsMaxJoinLv = false;
        int expAdd = 0;
        // Experience is applied after the stone and gold updates; ChangeExp reads its own fields
        // from the same reply.
        ChangeExp (e.data, out expAdd, out IsMaxJoinLv);

        // The argument order must match UIResultDaily.SetActive.
        UIResultDaily.SetActive(true, iClear, expAdd, SingletonMono<Managers>.I.Battle.PlayTime, iJoinLv, iLastEvoluionNum, iCurEvolutionCount, IsMaxJoinLv, isEventGold, isEventExp);
    }
    // 3.2 일일 던전 클리어 (끝)

    public void SendQuestClear(int QuestNum)
    {
        // The overlay stays up until RecvQuestClear turns it off on either path.
        CFunc.Loading(true);

        // 보낼 데이터 설정
        JSONObject Tdata = new JSONObject (JSONObject.Type.OBJECT);

        //함수이름 지정
        Tdata.AddField("pN", "questclear");			// 지정된 아규먼트다

        //보내는 데이터 지정(array)
        JSONObject param = new JSONObject(JSONObject.Type.ARRAY);
        Tdata.AddField("arg", param);

        param.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
        // Positional arguments: account ID, quest number, play gold.
        param.Add(QuestNum);
        param.Add(SingletonMono<Managers>.I.Battle.PlayGold);

        Emit("fromclient", Tdata);
    }
    /// <summary>
    /// Handles the quest-clear reply by storing the new gold total and the server's mob gold, then
    /// opening the result screen.
    /// </summary>
    public void RecvQuestClear(SocketIOEvent e)
    {
        if ( e.data == null )
            return;

        if ( CFunc.isWebLog ) Debug.Log( "RecvQuestClear !!!! =>" + e.data );

        // On error the popup is shown and the overlay is turned off before returning.
        if ( e.data["e"].ToString().Equals ("0") != true )						// 에러 체크
        {
            PopupManager.P.ShowPopup ( EUtil.PopType.Decide,EUtil.PopupID.GoldApply
                                      , LangData.Get ("Text_38")
                                      , CFunc.SetError ( e.data["e"].ToString () )
                                      , delegate( bool result ) {	return;	} );

            CFunc.Loading(false);
            return;
        }

        // Here CurrentGold and GetMobGold are read from the top level of the reply, not from an
        // Info object.
        SingletonMono<Managers>.I.UserInfo.Gold = int.Parse(e.data.GetField("CurrentGold").ToString());
        SingletonMono<Managers>.I.Battle.PlayGold = int.Parse(e.data.GetField("GetMobGold").ToString());			//획득한 골드 정보

        // The result screen is opened with fixed zero, false and null arguments, so it shows no
        // reward values from this reply.
        UIResult.SetActive(true, true, 0, 0, 0, false, false, false, null);

        CFunc.Loading(false);
    }

    /// <summary>
    /// Reports a gold amount for the account; this send does not show the loading overlay.
    /// </summary>
    public void SendGoldApply(int iG)
    {
        JSONObject Tdata = new JSONObject (JSONObject.Type.OBJECT);
        Tdata.AddField("pN", "goldapply");			// 지정된 아규먼트다

        JSONObject param = new JSONObject(JSONObject.Type.ARRAY);
        Tdata.AddField("arg", param);

        param.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
        // Positional arguments: account ID, then the gold value iG.
        param.Add(iG);

        Emit("fromclient", Tdata);
    }
    /// <summary>
    /// Handles the gold-apply reply by storing the returned gold and refreshing the HUD top bar.
    /// </summary>
    public void RevGoldApply(SocketIOEvent e)
    {
        if ( e.data == null )
            return;

        // On error, the popup is shown and the overlay is turned off before returning.
        if ( e.data["e"].ToString().Equals ("0") != true )						// 에러 체크
        {
            PopupManager.P.ShowPopup ( EUtil.PopType.Decide,EUtil.PopupID.GoldApply
                                      , LangData.Get ("Text_38")
                                      , CFunc.SetError ( e.data["e"].ToString () )
                                      , delegate( bool result ) {	return;	} );
            
            CFunc.Loading(false);
            return;
        }

        // The new gold total comes from the nested path d.gold, unlike the quest and dungeon
        // replies that use CurrentGold.
        SingletonMono<Managers>.I.UserInfo.Gold = int.Parse ( e.data.GetField("d").GetField("gold").ToString() );
        // The top bar is redrawn so the displayed gold matches the stored value.
        CFunc.GetHUDC().TopInfos.SetValueUpdate();
    }
    /// <summary>
    /// Reports the end of a quest; nothing is sent when CFunc.isTotalDebug is set.
    /// </summary>
    public void SendEndQuest(int iNum)
    {
        if ( CFunc.isTotalDebug == true )
            return;

        JSONObject Tdata = new JSONObject (JSONObject.Type.OBJECT);
        Tdata.AddField("pN", "endquest");

        JSONObject param = new JSONObject(JSONObject.Type.ARRAY);
        Tdata.AddField("arg", param);

        param.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
        param.Add(iNum);

        // MasterSkillFire is added as a JSON boolean here, whereas the daily-dungeon send converts
        // it to 1 or 0.
        param.Add( SingletonMono<Managers>.I.Battle.MasterSkillFire );

        if ( CFunc.isWebLog ) Debug.Log( "SendEndQuest Index=>" + iNum );

        Emit("fromclient", Tdata);
        // The overlay is turned on after Emit; RevEndQuest turns it off.
        CFunc.Loading(true);
    }

    /// <summary>
    /// Handles the end-of-quest reply: it applies experience, collects rewards, stores quest
    /// progress and master skill points, refreshes the HUD and passes the rewards to the talk UI if
    /// it is open.
    /// </summary>
    public void RevEndQuest(SocketIOEvent e)
    {
        if ( e.data == null )
            return;

        if ( CFunc.isWebLog ) Debug.Log( "RevEndQuest !!!! =>" + e.data );

        if ( e.data["e"].ToString().Equals ("0") != true )						// 에러 체크
        {
            PopupManager.P.ShowPopup ( EUtil.PopType.Decide,EUtil.PopupID.Quest
                , LangData.Get ("Text_38"), CFunc.SetError ( e.data["e"].ToString () )
                                      , delegate( bool result ) {	return;	} );
            
            CFunc.Loading(false);
            return;
        }

        if ( CFunc.isWebLog ) Debug.Log("RevEndQuest => "+SingletonMono<Managers>.I.UserInfo.QuestNum);

        CFunc.Loading(false);

        //exp
        bool IsMaxJoinLv = false;
        int expAdd = 0;
        // ChangeExp and GetRewardItems both run before Info is read, so the rewards list exists
        // before the talk UI is updated.
        ChangeExp(e.data, out expAdd, out IsMaxJoinLv);

        //rewardlist
        List<UserManager.RewardItem> lRew = GetRewardItems ( e.data );

        //info
        SingletonMono<Managers>.I.UserInfo.QuestNum = int.Parse(e.data.GetField("Info")[0].GetField("QuestNum").ToString());
        // Info is an array and only its first element is read for quest number, master skill
        // points and the all-clear flag.
        SingletonMono<Managers>.I.UserInfo.CurrentMasterSkillPoint = int.Parse(e.data.GetField("Info")[0].GetField("CurrentMasterSkillPoint").ToString());
        SingletonMono<Managers>.I.UserInfo.IsAllQuestClear = int.Parse(e.data.GetField("Info")[0].GetField("IsAllClear").ToString());
        CFunc.GetHUDC().TopInfos.SetProfileUpdate();
        CFunc.GetHUDC().TopInfos.SetValueUpdate();

        // If the talk UI is not active, the rewards list is built but not shown anywhere by this
        // method.
        if( UITalk.GetActive() )
        {
            UITalk.GetInst().SetEndTalk( lRew, IsMaxJoinLv );
        }
    }

    /// <summary>
    /// Handles a reply that grants new heroes: each entry in AddHero becomes a level-1 HeroInfo
    /// filled from the mob table and added to the user's roster.
    /// </summary>
    public void RevAddMob(SocketIOEvent e)
	{
        if ( e.data == null )
            return;

        // On error, the popup is shown and the overlay is turned off before returning.
        if ( e.data["e"].ToString().Equals ("0") != true )						// 에러 체크
        {
            PopupManager.P.ShowPopup ( EUtil.PopType.Decide,EUtil.PopupID.GoldApply
                , LangData.Get ("Text_38")
                , CFunc.SetError ( e.data["e"].ToString () )
                , delegate( bool result ) {	return;	} );

            CFunc.Loading(false);
            return;
        }

        // An AddHero array with zero entries makes the loop below add nothing.
        int MaxCnt = e.data.GetField ("AddHero").Count;

		for(int i = 0; i < MaxCnt; i++)
		{
			UserManager.HeroInfo a_hero = new UserManager.HeroInfo ();

			a_hero.MobAccountID = int.Parse(e.data.GetField ("AddHero") [i].GetField ("MobAccountID").ToString ());
			a_hero.MobIndex = int.Parse(e.data.GetField ("AddHero") [i].GetField ("MobIndex").ToString ());

			// Static stats such as avoid, accuracy, rating, property, cost and leader skill come
			// from the local mob table keyed by MobIndex, not from the reply.
			MobData.MobInfo m_Info = (MobData.MobInfo)MobData.I.GetMobInfo (a_hero.MobIndex);

			a_hero.Avoid = m_Info.Avoid;
			a_hero.Accuracy = m_Info.Accuracy;
			a_hero.Rating = m_Info.Rating;
			a_hero.eProperty = m_Info.eProperty;

			a_hero.Cost = m_Info.Cost;
			a_hero.AccountID = SingletonMono<Managers>.I.UserInfo.AccountID;
			a_hero.LeaderSkillIndex = m_Info.LeaderSkillIndex;

			// New heroes always start at level 1 with 0 exp, capped at
			// EtcData.MonsterBasicMAXLevel.
			a_hero.MobLevel = 1;
			a_hero.MaxLevel = EtcData.MonsterBasicMAXLevel;
			a_hero.MobExp = 0;

			// Marks the hero as new for UI that checks this flag.
			a_hero.IsNew = true;

			int cnt = 0;
			// Base passives from the mob table are packed to the front, skipping -1 entries. For
			// example, a table of [3, -1, 7, -1] fills slots 0 and 1 with 3 and 7 and leaves cnt
			// at 2.
			for (int ii = 0; ii < 4; ii++)
			{
				if (m_Info.PassiveSkillIndexs [ii] != -1 && cnt < 4)
				{
					a_hero.PassvieSkillIndexs [cnt] = m_Info.PassiveSkillIndexs [ii];
					cnt++;
				}
			}
			{
				// 학습한 패시브 정보
				int learnSkillIdx = int.Parse(e.data.GetField ("AddHero") [i].GetField ("PassiveSkillA").ToString ());
				// Learned passives A to D from the reply are appended after the base ones, with -1
				// meaning none. Continuing the example, PassiveSkillA = 12 goes into slot 2.
				if( learnSkillIdx != -1 )
				{
					a_hero.PassvieSkillIndexs [cnt] = learnSkillIdx;
					cnt++;
				}
				learnSkillIdx = int.Parse(e.data.GetField ("AddHero") [i].GetField ("PassiveSkillB").ToString ());
				if( learnSkillIdx != -1 )
				{
					a_hero.PassvieSkillIndexs [cnt] = learnSkillIdx;
					cnt++;
				}
				learnSkillIdx = int.Parse(e.data.GetField ("AddHero") [i].GetField ("PassiveSkillC").ToString ());
				if( learnSkillIdx != -1 )
				{
					a_hero.PassvieSkillIndexs [cnt] = learnSkillIdx;
					cnt++;
				}
				learnSkillIdx = int.Parse(e.data.GetField ("AddHero") [i].GetField ("PassiveSkillD").ToString ());
				if( learnSkillIdx != -1 )
				{
					a_hero.PassvieSkillIndexs [cnt] = learnSkillIdx;
					cnt++;
				}
			}

			// totalValue starts at 0 for a new hero.
			a_hero.totalValue = 0f;

			// Each hero is added to UserInfo one at a time inside the loop.
			SingletonMono<Managers>.I.UserInfo.AddHeros ( a_hero );
		}
	}

    // 12.16 토너먼트 클랜
    public void SendTournamentClear(int isWin, int LeagueNum, int LeagueRank)
    {
        // Nothing is sent in total-debug mode.
        if (CFunc.isTotalDebug == true)
            return;

        JSONObject Tdata = new JSONObject(JSONObject.Type.OBJECT);
        Tdata.AddField("pN", "tournamentclear");

        JSONObject param = new JSONObject(JSONObject.Type.ARRAY);
        Tdata.AddField("arg", param);

        param.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
        param.Add(isWin);   // 0 : 졌을경우 1 : 이겼을경우 2: 무승부
        param.Add(SingletonMono<Managers>.I.UserInfo.Difficult);
        param.Add(LeagueNum);
        // The caller's rank is zero-based while the server expects it one-based, so a local rank
        // of 0 is sent as 1.
        LeagueRank += 1;    // LeagueRank는 0부터 시작이다. 
        param.Add(LeagueRank);

        // The reply is handled by RevTournamentClear, which turns the overlay off.
        Emit("fromclient", Tdata);
        CFunc.Loading(true);
    }

    /// <summary>
    /// Handles the tournament result reply by storing the difficulty, league index and league
    /// ranking returned under "d".
    /// </summary>
    public void RevTournamentClear(SocketIOEvent e)
    {
        if (e.data == null)
            return;

        if (e.data["e"].ToString().Equals("0") != true)						// 에러 체크
        {
            PopupManager.P.ShowPopup(EUtil.PopType.Decide, EUtil.PopupID.Tournament
                , LangData.Get("Text_38"), CFunc.SetError(e.data["e"].ToString())
                                      , delegate (bool result) { return; });

            CFunc.Loading(false);
            return;
        }

        // The difficulty sent in SendTournamentClear is replaced with whatever the server returns.
        SingletonMono<Managers>.I.UserInfo.Difficult = int.Parse(e.data.GetField("d").GetField("Difficult").ToString());
        SingletonMono<Managers>.I.UserInfo.LeagueNum = int.Parse(e.data.GetField("d").GetField("LeagueIndex").ToString());
        SingletonMono<Managers>.I.UserInfo.LeagueRanking = int.Parse(e.data.GetField("d").GetField("LeagueRanking").ToString());

        CFunc.Loading(false);
    }

    // 체력 회복 타임 업데이트
    public void SendCapturetimeUpdate(int isPlus)
	{
		// Nothing is sent in total-debug mode.
		if ( CFunc.isTotalDebug == true )
			return;

		JSONObject Tdata = new JSONObject (JSONObject.Type.OBJECT);
		Tdata.AddField("pN", "capturetimeupdate");

		JSONObject param = new JSONObject(JSONObject.Type.ARRAY);
		Tdata.AddField("arg", param);

		param.Add(SingletonMono<Managers>.I.UserInfo.AccountID);

		// Positional arguments: account ID, then the isPlus value given by the caller.
		param.Add(isPlus);

        if ( CFunc.isWebLog ) Debug.Log( "SendCapturetimeUpdate!!!!" );

		Emit("fromclient", Tdata);
	}

	/// <summary>
	/// Handles the capture-time update reply; on success only the RevCheck flag is cleared.
	/// </summary>
	public void RevCapturetimeUpdate(SocketIOEvent e)
	{
		if ( e.data == null )
			return;

		// On error this handler shows no popup; it only turns the overlay off and returns, leaving
		// RevCheck unchanged.
		if ( e.data["e"].ToString().Equals ("0") != true )						// 에러 체크
		{
			CFunc.Loading(false);
			return;
		}

        // RevCheck is set to false only after a successful reply.
        SingletonMono<Managers>.I.UserInfo.RevCheck = false;
    }

	// 스태미너
	public void SendActiontimeUpdate(int isPlus)
	{
		// Nothing is sent in total-debug mode; the procedure name is "actionpointupdate".
		if ( CFunc.isTotalDebug == true )
			return;

		JSONObject Tdata = new JSONObject (JSONObject.Type.OBJECT);
		Tdata.AddField("pN", "actionpointupdate");

		JSONObject param = new JSONObject(JSONObject.Type.ARRAY);
		Tdata.AddField("arg", param);

		param.Add(SingletonMono<Managers>.I.UserInfo.AccountID);

		param.Add(isPlus);

		Emit("fromclient", Tdata);
	}

	/// <summary>
	/// Handles the stamina reply: it stores the current action points and remaining regeneration
	/// time, refreshes the HUD, clears RevActionPointCheck and then compares the server version
	/// with the client's.
	/// </summary>
	public void RevActiontimeUpdate(SocketIOEvent e)
	{
		if ( e.data == null )
			return;

        if ( CFunc.isWebLog ) Debug.Log( "RevActiontimeUpdate =>" + e.data );

        // No "e" check happens here; all values come from the first element of ActionPointInfo.
        int iIsAdd = int.Parse(e.data.GetField("ActionPointInfo") [0].GetField ("IsAdd").ToString ());

        int iCurActionPoint = int.Parse(e.data.GetField("ActionPointInfo")[0].GetField("CurrentActionPoint").ToString());

        // Both branches store the server value; only the deduction branch then clamps it.
        if (iIsAdd == 1)
        {
            SingletonMono<Managers>.I.UserInfo.CurrentActionPoint = iCurActionPoint;
        } else
        {

            // 스태미너
            SingletonMono<Managers>.I.UserInfo.CurrentActionPoint = iCurActionPoint;
            // 차감하는경우 체력이 다 떨어졌는데 정확하게 0 이 안떨어질수도있으니 체크 후 셋팅
            if (SingletonMono<Managers>.I.UserInfo.CurrentActionPoint < 0)
            {
                // A deduction can bring the value below zero, so negatives are stored as 0. For
                // example, -3 becomes 0.
                SingletonMono<Managers>.I.UserInfo.CurrentActionPoint = 0;
            }
        }


        // RemainTime is in seconds and is formatted for the top bar by CFunc.SecToFullTime.
        SingletonMono<Managers>.I.UserInfo.ActionPointRemainTime = int.Parse(e.data.GetField("ActionPointInfo")[0].GetField("RemainTime").ToString());
		CFunc.GetHUDC ().TopInfos.SetActionPoint ( CFunc.SecToFullTime(SingletonMono<Managers>.I.UserInfo.ActionPointRemainTime,0) );
		CFunc.GetHUDC ().TopInfos.SetActionPointCnt();
		// This flag is cleared before the version check, so it is reset even when the client is
		// about to quit.
		SingletonMono<Managers>.I.UserInfo.RevActionPointCheck = false;

        // 버젼 체크.
        string iV = e.data.GetField("ActionPointInfo") [0].GetField ("Version").str;
		// The check uses plain string inequality, so any difference from NetUtil.szVersion
		// triggers the update prompt.
		if ( iV != NetUtil.szVersion )
		{
			// A yes/no popup is used: yes opens the store page at NetUtil.s_reviewurl.
			PopupManager.P.ShowPopup ( EUtil.PopType.YesNo,EUtil.PopupID.Login
				, LangData.Get ("Text_38"), LangData.Get ("Text_1247"), delegate( bool result )
				{
					if ( result )
						PlatformUtil.OpenPlayStore ( NetUtil.s_reviewurl );
					// Quit runs whatever the player chooses, so a version mismatch always ends the
					// app.
					Application.Quit ();
				} );
			return;
		}
	}

    /// <summary>
    /// Tells the server the dungeon was abandoned and whether the master skill was used.
    /// </summary>
    public void SendGiveupDungeon( int isUseMasterSkill )
    {
        JSONObject Tdata = new JSONObject( JSONObject.Type.OBJECT );
        Tdata.AddField( "pN", "giveup_dungeon" );			// 지정된 아규먼트다

        JSONObject param = new JSONObject( JSONObject.Type.ARRAY );
        Tdata.AddField( "arg", param );

        param.Add( SingletonMono<Managers>.I.UserInfo.AccountID );
        // The master-skill value is sent as the integer given by the caller.
        param.Add( isUseMasterSkill );

        Emit( "fromclient", Tdata );
    }

    /// <summary>
    /// Handles the give-up reply by storing only the updated master skill points.
    /// </summary>
    public void RecvGiveupDungeon( SocketIOEvent e )
    {
        if ( e.data == null )
            return;

        if ( CFunc.isWebLog )
            Debug.Log( "RecvGiveupDungeon =>" + e.data );

        // This handler does not check "e"; a reply without CurrentMasterSkillPoint makes ToString
        // or int.Parse fail here.
        SingletonMono<Managers>.I.UserInfo.CurrentMasterSkillPoint = int.Parse( e.data.GetField( "CurrentMasterSkillPoint" ).ToString() );
    }

    // 파조2.0 카드 강화(시작)
    public void SendHeroLevelup( int MobAccountID,int mob0=-1, int mob1 = -1, int mob2 = -1, int mob3 = -1, int mob4 = -1,  int mob5 = -1)
	{
		// Level-up request for MobAccountID, with up to six material heroes in mob0 to mob5;
		// nothing is sent in total-debug mode.
		if ( CFunc.isTotalDebug == true )
			return;

		JSONObject Tdata = new JSONObject (JSONObject.Type.OBJECT);

		Tdata.AddField("pN", "herolevelup");			// 지정된 아규먼트다

		JSONObject param = new JSONObject(JSONObject.Type.ARRAY);
		Tdata.AddField("arg", param);

		param.Add(SingletonMono<Managers>.I.UserInfo.AccountID);
		param.Add(MobAccountID);
		// All six material slots are always sent, and unused ones stay at their default of -1. For
		// example, two materials A and B give arguments (account, main, A, B, -1, -1, -1, -1).
		param.Add(mob0);
		param.Add(mob1);
		param.Add(mob2);
		param.Add(mob3);
		param.Add(mob4);
		param.Add(mob5);

		if( CFunc.isWebLog ) Debug.Log( "SendHeroLevelup =>" + SingletonMono<Managers>.I.UserInfo.AccountID
			+"@"+ MobAccountID +"@"+ mob0 +"@"+ mob1 +"@"+ mob2 +"@"+ mob3 +"@"+ mob4 +"@"+ mob5 );

		// The overlay is turned on after Emit; RevHeroLevelup turns it off.
		Emit("fromclient", Tdata);
		CFunc.Loading(true);
	}
	/// <summary>
	/// Handles the level-up reply: it updates the hero's level and exp, applies a first-level-20
	/// bonus if present, removes the consumed items, reports to the level-up UI and stores the new
	/// gold.
	/// </summary>
	public void RevHeroLevelup(SocketIOEvent e)
	{
		if ( e.data == null )
			return;

        if (CFunc.isWebLog) Debug.Log("RevHeroLevelup =>" + e.data);

        if (e.data["e"].ToString().Equals ("0") != true )						// 에러 체크
		{
            // On error, the open level-up UI is told about the failure before the popup appears.
            if (UICardLevelup.GetActive())
            {
                UICardLevelup.GetInst().LevelupFail();
            }

            PopupManager.P.ShowPopup ( EUtil.PopType.Decide,EUtil.PopupID.Capture
                , LangData.Get ("Text_38"), CFunc.SetError ( e.data["e"].ToString () )
                                      , delegate( bool result ) {	return;	} );

			CFunc.Loading(false);
			return;
		}

		// All main values come from the first element of the Info array.
		int MAccountID = int.Parse(e.data.GetField ("Info") [0].GetField ("MainHero").ToString ());
		int CurLevel = int.Parse(e.data.GetField ("Info") [0].GetField ("Level").ToString ());
		int CurExp = int.Parse(e.data.GetField ("Info") [0].GetField ("exp").ToString ());
        int gold = int.Parse(e.data.GetField("Info")[0].GetField("gold").ToString());

        UserManager.HeroInfo m_Info = (UserManager.HeroInfo)SingletonMono<Managers>.I.UserInfo.GetHero( MAccountID );
        // The level before the update is kept so the level-up UI can compare old and new levels.
        int iBeforeLevel = m_Info.MobLevel;
        m_Info.MobLevel = CurLevel;
        m_Info.MobExp = CurExp;
  
        {
            // FirstLevel20Info is optional; without it, both bonus values stay 0.
            JSONObject firstLevelInfo = e.data.GetField("FirstLevel20Info");
            int firstLevelUp = 0;
            int getOhoos = 0;

            if (firstLevelInfo != null)
            {
                firstLevelUp = int.Parse(firstLevelInfo.GetField("IsFirst20LV").ToString());

                // Only a positive IsFirst20LV reads GetOhoo and replaces the stored Ohoo total
                // with CurrentOhoo.
                if (firstLevelUp > 0)
                {
                    getOhoos = int.Parse(firstLevelInfo.GetField("GetOhoo").ToString());
                    SingletonMono<Managers>.I.UserInfo.Ohoo = int.Parse(firstLevelInfo.GetField("CurrentOhoo").ToString());
                }
            }

            // DelItem lists the serial numbers of every item consumed by the operation; each one
            // is removed from the local inventory.
            JSONObject TdataDel = e.data.GetField("DelItem");

            if (TdataDel != null)							// 삭제한 아이템(카드/장비 합침) 목록
            {
                int iTempCnt = TdataDel.Count;
                for (int Tcnt = 0; Tcnt < iTempCnt; Tcnt++)
                {
                    int iDelNumber = int.Parse(TdataDel[Tcnt].GetField("DelSerialNumber").ToString());
                    SingletonMono<Managers>.I.UserInfo.DeleteItem(iDelNumber);
                }
            }

            // The UI result is reported before gold is updated and the HUD redrawn below.
            if (UICardLevelup.GetActive())
            {
                UICardLevelup.GetInst().LevelupResult(iBeforeLevel, firstLevelUp, getOhoos);
            }
        }

        // Gold is replaced with the server's total rather than reduced by a cost.
        SingletonMono<Managers>.I.UserInfo.Gold = gold;

        CFunc.GetHUDC().TopInfos.SetValueUpdate();
   
		CFunc.Loading(false);
	}
    // 파조2.0 카드 강화(끝)


    // 카드 합성(시작)
    public void SendComposehero( int MobAccountID0, int MobAccountID1 )
    {
        // Composition request that merges two heroes; nothing is sent in total-debug mode.
        if( CFunc.isTotalDebug == true )
            return;

        JSONObject Tdata = new JSONObject( JSONObject.Type.OBJECT );

        Tdata.AddField( "pN", "composehero" );			// 지정된 아규먼트다

        JSONObject param = new JSONObject( JSONObject.Type.ARRAY );
        Tdata.AddField( "arg", param );

        param.Add( SingletonMono<Managers>.I.UserInfo.AccountID );
        // Positional arguments: account ID, then the two hero account IDs to merge.
        param.Add( MobAccountID0 );
        param.Add( MobAccountID1 );

        if( CFunc.isWebLog ) Debug.Log( "SendComposehero =>" + SingletonMono<Managers>.I.UserInfo.AccountID
            + "@" + MobAccountID0 + "@" + MobAccountID1 );

        Emit( "fromclient", Tdata );
        CFunc.Loading( true );
    }
    /// <summary>
    /// Handles the composition reply: it deletes the two source heroes, builds and adds the
    /// resulting hero, removes consumed items, opens the info popup and stores the new gold.
    /// </summary>
    public void RevComposehero( SocketIOEvent e )
    {
        if( e.data == null )
            return;

        if( CFunc.isWebLog ) Debug.Log( "RevComposehero =>" + e.data );

        if ( e.data["e"].ToString().Equals ("0") != true )						// 에러 체크
        {
            PopupManager.P.ShowPopup ( EUtil.PopType.Decide,EUtil.PopupID.Capture
                                      , LangData.Get ("Text_38"), CFunc.SetError ( e.data["e"].ToString () )
                                      , delegate( bool result ) {	return;	} );

            CFunc.Loading(false);
            return;
        }

        // 합성할 몬스터 삭제
        int DelMobAccountID = int.Parse( e.data.GetField( "DelMobAccountID1" ).ToString( ) );
        // The two heroes removed are the ones named in the reply, DelMobAccountID1 and
        // DelMobAccountID2, not the IDs the client sent.
        SingletonMono<Managers>.I.UserInfo.DeleteHeros( DelMobAccountID );
        // The second deletion reuses the same variable after the first hero is removed.
        DelMobAccountID = int.Parse( e.data.GetField( "DelMobAccountID2" ).ToString( ) );
        SingletonMono<Managers>.I.UserInfo.DeleteHeros( DelMobAccountID );

        // 생산 몬스터 생성
        int gold =  int.Parse( e.data.GetField( "AddHero" )[ 0 ].GetField( "Gold" ).ToString() );

        // The new hero is built as in RevAddMob: level 1, 0 exp, stats from the mob table and a
        // new flag, but only AddHero[0] is read.
        UserManager.HeroInfo a_hero = new UserManager.HeroInfo();

        a_hero.MobAccountID = int.Parse( e.data.GetField( "AddHero" )[0].GetField( "MobAccountID" ).ToString() );
        a_hero.AccountID = SingletonMono<Managers>.I.UserInfo.AccountID;
        a_hero.MobLevel = 1;
        a_hero.MaxLevel = EtcData.MonsterBasicMAXLevel;
        a_hero.MobExp = 0;
        a_hero.MobIndex = int.Parse( e.data.GetField( "AddHero" )[ 0 ].GetField( "MobIndex" ).ToString() );
        a_hero.IsNew = true;

        // Table stats are copied from the local mob data for the returned MobIndex.
        MobData.MobInfo m_Info = (MobData.MobInfo)MobData.I.GetMobInfo( a_hero.MobIndex );
        a_hero.Avoid = m_Info.Avoid;
        a_hero.Accuracy = m_Info.Accuracy;
        a_hero.Rating = m_Info.Rating;
        a_hero.eProperty = m_Info.eProperty;
        a_hero.LeaderSkillIndex = m_Info.LeaderSkillIndex;
        a_hero.Cost = m_Info.Cost;

        // The new hero's total value is reset to 0.
        a_hero.totalValue = 0f;
        a_hero.MobLevel = 1;

        // 생산된 애 초기 스킬 세팅
        int cnt = 0;
        // Base passives are packed first, skipping -1; learned passives A to D from the reply are
        // appended after them in the same way as in RevAddMob.
        for( int i = 0; i < 4; i++ )
        {
            if( m_Info.PassiveSkillIndexs[i] != -1 && cnt < 4 )
            {
                a_hero.PassvieSkillIndexs[cnt] = m_Info.PassiveSkillIndexs[i];
                cnt++;
            }
        }
        {
            // 학습한 패시브 정보
            int learnSkillIdx = int.Parse( e.data.GetField( "AddHero" )[0].GetField( "PassiveSkillA" ).ToString() );
            if( learnSkillIdx != -1 )
            {
                a_hero.PassvieSkillIndexs[cnt] = learnSkillIdx;
                cnt++;
            }
            learnSkillIdx = int.Parse( e.data.GetField( "AddHero" )[0].GetField( "PassiveSkillB" ).ToString() );
            if( learnSkillIdx != -1 )
            {
                a_hero.PassvieSkillIndexs[cnt] = learnSkillIdx;
                cnt++;
            }
            learnSkillIdx = int.Parse( e.data.GetField( "AddHero" )[0].GetField( "PassiveSkillC" ).ToString() );
            if( learnSkillIdx != -1 )
            {
                a_hero.PassvieSkillIndexs[cnt] = learnSkillIdx;
                cnt++;
            }
            learnSkillIdx = int.Parse( e.data.GetField( "AddHero" )[0].GetField( "PassiveSkillD" ).ToString() );
            if( learnSkillIdx != -1 )
            {
                a_hero.PassvieSkillIndexs[cnt] = learnSkillIdx;
                cnt++;
            }
        }

        // The hero is added before the popup below looks it up by its MobAccountID.
        SingletonMono<Managers>.I.UserInfo.AddHeros( a_hero );

        // 아이템 삭제
        JSONObject TdataDel = e.data.GetField( "DelItem" );
        // Consumed items are removed by serial number, as in the level-up handler.
        if( TdataDel != null )							// 삭제한 아이템(카드/장비 합침) 목록
        {
            int iTempCnt = TdataDel.Count;
            for( int Tcnt = 0; Tcnt < iTempCnt; Tcnt++ )
            {
                int iDelNumber = int.Parse( TdataDel[Tcnt].GetField( "DelSerialNumber" ).ToString() );
                SingletonMono<Managers>.I.UserInfo.DeleteItem( iDelNumber );
            }
        }

        // 합성 UI ON
        if( UICardCompose.GetActive() )
        {
            // The info popup shows the newly added hero from UserInfo, and only when the compose
            // UI is active.
            UserManager.HeroInfo MyHero = (UserManager.HeroInfo)SingletonMono<Managers>.I.UserInfo.GetHero( a_hero.MobAccountID );
            UIPopupInfo2.SetActive( true, UICardList.SlotState.Compose, MyHero, true );
        }

        // Gold comes from AddHero[0].Gold and replaces the stored total; the HUD redraw and the
        // overlay shutdown come after it.
        SingletonMono<Managers>.I.UserInfo.Gold = gold;

        CFunc.GetHUDC().TopInfos.SetValueUpdate();
        CFunc.Loading( false );
    }
    // 카드 합성(끝)
}
