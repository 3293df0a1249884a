/*
 * Tracks which tutorial is running and at which step, stores which numbered tutorials the user has
 * cleared, and sets which village HUD buttons are locked for the user's level. StartTutorial
 * records the tutorial type, sets a fixed starting step index and opens the talk window.
 * DetailTutorial then runs the highlight or simulated click for whatever step _currentTIndex
 * holds, and TutorialEndCheck compares TutorialData at that step with the running type.
 * SetVillageStarterEffect spawns marker effects for the current level and, one second later,
 * applies the login lock layout through SetVillageButtonCheck(3). Clear flags live in
 * UserInfo.Tutorials, indexed from 1 by callers and from 0 in storage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Coroutines started here (SetAfterVillageButton, Talk, UIAfter) run on this MonoBehaviour, so
/// they only run while its GameObject is active.
/// </summary>
public class TutorialManager : MonoBehaviour
{	
	// 튜토리얼 타입 	
	private EUtil.TutorialIndex _tIndex = EUtil.TutorialIndex.None;
	/// <summary>
	/// Step index into TutorialData; -1 until StartTutorial picks a starting index. DetailTutorial
	/// only reacts to specific values of it.
	/// </summary>
	private int	_currentTIndex = -1;
	


	#region [ Property ]
	public EUtil.TutorialIndex  tIndex
	{
		set { _tIndex = value;}
		get { return _tIndex;}
	}
	
	/// <summary>
	/// The setter only stores the value. Nothing runs for the new step until DetailTutorial is
	/// called afterwards.
	/// </summary>
	public int CurrentTIndex
	{
		set { _currentTIndex = value; }
		get { return _currentTIndex;}
	}


	#endregion
	
	
	void Start()
	{
	}

	public void Delete()
	{
	}
	
	
	public virtual void Initialize ()
	{
	}
	
	void Update () 
	{
	} 
	
	/// <summary>
	/// Returns true for any UserLevel below 2. Level 1 gives true and level 2 gives false, as would
	/// 0 or a negative level give true.
	/// </summary>
	public bool CheckTutorialLevel()
	{
		if(SingletonMono<Managers>.I.UserInfo.UserLevel < 2)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Num is 1-based: Num = 1 reads Tutorials[0]. Only a stored value of exactly 1 counts as
	/// cleared. Num of 0 or past the end of Tutorials indexes out of range and throws.
	/// </summary>
	public bool GetTutorialClear(int Num)
	{
		if(SingletonMono<Managers>.I.UserInfo.Tutorials[Num-1] == 1)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// The int parameter tIndex is a tutorial number, not the EUtil.TutorialIndex held in _tIndex.
	/// It uses the same 1-based mapping as GetTutorialClear.
	/// </summary>
	public void EndTutorial(int tIndex)
	{
		// The local flag is written before the send call, so GetTutorialClear(tIndex) reports
		// cleared from this point, whatever SendCleartutorial does.
		SingletonMono<Managers>.I.UserInfo.Tutorials[tIndex-1] = 1;
		SingletonMono<Managers>.I.Web.SendCleartutorial(tIndex);
    }
	
	/// <summary>
	/// Looks up every village button first, then spawns marker effects for the current UserLevel,
	/// then schedules the delayed lock refresh. A missing "btns" child makes tVillage null, and the
	/// later FindChild calls throw.
	/// </summary>
	public void SetVillageStarterEffect()
	{
		Transform tVillage = CFunc.GetHUDC().Village.FindChild("btns");
		Transform tInvenBtn = tVillage.FindChild("InvenBtn");
		Transform tStoreBtn = tVillage.FindChild("StoreBtn");
		Transform tPvpBtn = tVillage.FindChild("PvpBtn");
		Transform tTraningBtn = tVillage.FindChild("TraningBtn");
		Transform tSpecialShopBtn = tVillage.FindChild("SpecialShopBtn");
		Transform tDayBtn =  tVillage.FindChild("DayBtn");
		Transform tBossBtn =  tVillage.FindChild("BossBtn");
		Transform tGuildBtn =  tVillage.FindChild("GuildBtn");
		Transform tBossListBtn =  tVillage.FindChild("BossListBtn");
		Transform tMailBtn = tVillage.FindChild("MailBtn");
		// The dungeon and piece dungeon buttons sit under "Bottom", not under "btns" like the
		// others.
		Transform tDungeonBtn = CFunc.GetHUDC().Village.FindChild("Bottom").FindChild("DungeonBtn");
		Transform tPieceDungeonBtn = CFunc.GetHUDC().Village.FindChild("Bottom").FindChild("PieceDungeonBtn");
		Debug.Log("SetVillageButton User Level =>" + SingletonMono<Managers>.I.UserInfo.UserLevel);
		
		// Only levels 2, 3, 4, 6, 8, 10 and 12 spawn effects. Any other level skips the switch but
		// still reaches the coroutine below.
		switch( SingletonMono<Managers>.I.UserInfo.UserLevel)
		{
			case 2: //메일
				// The ui_stater2 effect is parented directly to the button at local zero, so it
				// sits on the button and follows it.
				GameObject tE1 = Instantiate(Resources.Load("Effect/ui_stater2")) as GameObject;
        		tE1.transform.parent = tDungeonBtn.transform;
        		tE1.transform.localPosition = Vector3.zero;
        		tE1.transform.localScale = Vector3.one;

				// The ui_stater effect is attached through CFunc.UIChildAttach and then given the
				// mail button's local position raised by 10.9 on y. A button at (120, -40, 0)
				// gives the effect (120, -29.1, 0).
				GameObject tClearEffect2 = Instantiate(Resources.Load("Effect/ui_stater")) as GameObject;
				CFunc.UIChildAttach(tClearEffect2);
				tClearEffect2.transform.localPosition = new Vector3(tMailBtn.localPosition.x , tMailBtn.localPosition.y + 10.9f, tMailBtn.localPosition.z);
				tClearEffect2.transform.localScale = Vector3.one;
				break;
			case 3: // 수련의 숲
				GameObject tClearEffect3 = Instantiate(Resources.Load("Effect/ui_stater")) as GameObject;
				CFunc.UIChildAttach(tClearEffect3);
				tClearEffect3.transform.localPosition = new Vector3(tTraningBtn.localPosition.x , tTraningBtn.localPosition.y + 10.9f, tTraningBtn.localPosition.z);
				tClearEffect3.transform.localScale = Vector3.one;
				break;
			case 4://상점
				GameObject tClearEffect4 = Instantiate(Resources.Load("Effect/ui_stater")) as GameObject;
				CFunc.UIChildAttach(tClearEffect4);
				tClearEffect4.transform.localPosition = new Vector3(tStoreBtn.localPosition.x , tStoreBtn.localPosition.y + 10.9f, tStoreBtn.localPosition.z);
				tClearEffect4.transform.localScale = Vector3.one;
				break;
			case 6:// 출석
				GameObject tClearEffect6 = Instantiate(Resources.Load("Effect/ui_stater")) as GameObject;
				CFunc.UIChildAttach(tClearEffect6);
				tClearEffect6.transform.localPosition = new Vector3(tDayBtn.localPosition.x , tDayBtn.localPosition.y + 10.9f, tDayBtn.localPosition.z);
				break;
			case 8:// 조각 던전 
				// Level 8 does the same pairing as level 2: an on-button effect on the piece
				// dungeon button plus a raised marker at the inventory button's position.
				GameObject tE2 = Instantiate(Resources.Load("Effect/ui_stater2")) as GameObject;
        		tE2.transform.parent = tPieceDungeonBtn.transform;
        		tE2.transform.localPosition = Vector3.zero;
        		tE2.transform.localScale = Vector3.one;

				GameObject tClearEffect8 = Instantiate(Resources.Load("Effect/ui_stater")) as GameObject;
				CFunc.UIChildAttach(tClearEffect8);
				tClearEffect8.transform.localPosition = new Vector3(tInvenBtn.localPosition.x , tInvenBtn.localPosition.y + 10.9f, tInvenBtn.localPosition.z);
				tClearEffect8.transform.localScale = Vector3.one;
				break;
			case 10:// 보스 레이드 
				// Level 10 places two raised markers, one for the boss list button and one for the
				// special shop button.
				GameObject tClearEffect10_1 = Instantiate(Resources.Load("Effect/ui_stater")) as GameObject;
				CFunc.UIChildAttach(tClearEffect10_1);
				tClearEffect10_1.transform.localPosition = new Vector3(tBossListBtn.localPosition.x , tBossListBtn.localPosition.y + 10.9f, tBossListBtn.localPosition.z);
				tClearEffect10_1.transform.localScale = Vector3.one;
				
				GameObject tClearEffect10_2 = Instantiate(Resources.Load("Effect/ui_stater")) as GameObject;
				CFunc.UIChildAttach(tClearEffect10_2);
				tClearEffect10_2.transform.localPosition = new Vector3(tSpecialShopBtn.localPosition.x , tSpecialShopBtn.localPosition.y + 10.9f, tSpecialShopBtn.localPosition.z);
				tClearEffect10_2.transform.localScale = Vector3.one;
				break;
			case 12:// PVP
				GameObject tClearEffect12 = Instantiate(Resources.Load("Effect/ui_stater")) as GameObject;
				CFunc.UIChildAttach(tClearEffect12);
				tClearEffect12.transform.localPosition = new Vector3(tPvpBtn.localPosition.x , tPvpBtn.localPosition.y + 10.9f, tPvpBtn.localPosition.z);
				tClearEffect12.transform.localScale = Vector3.one;
				break;
		}
		
		// Runs after the effects are placed, so the lock layout is applied one second after the
		// markers appear.
		StartCoroutine(SetAfterVillageButton());
	}
		
	IEnumerator SetAfterVillageButton()
	{
        // WaitForSeconds counts scaled time, so the one second stretches or never ends if
        // Time.timeScale is lowered or zero.
        yield return new WaitForSeconds(1);
		// Calls through SingletonMono<Managers>.I.Tutorial rather than this, with mode 3, the
		// login layout.
		SingletonMono<Managers>.I.Tutorial.SetVillageButtonCheck(3);
	}


	/// <summary>
	/// iType 1 unlocks every button it locks. iType 2 applies a per-level layout and shows one-time
	/// unlock notices. iType 3 applies a per-level layout without notices. Any other iType, or a
	/// level without a matching case, leaves the all-locked state from the first pass. tBossBtn is
	/// looked up but never passed to SetLock here.
	/// </summary>
	public void SetVillageButtonCheck(int iType)
	{
		Transform tVillage = CFunc.GetHUDC().Village.FindChild("btns");
		Transform tInvenBtn = tVillage.FindChild("InvenBtn");
		Transform tStoreBtn = tVillage.FindChild("StoreBtn");
		Transform tPvpBtn = tVillage.FindChild("PvpBtn");
		Transform tTraningBtn = tVillage.FindChild("TraningBtn");
		Transform tGuildBtn = tVillage.FindChild("GuildBtn");
		Transform tSpecialShopBtn = tVillage.FindChild("SpecialShopBtn");
		Transform tDayBtn =  tVillage.FindChild("DayBtn");
		Transform tBossBtn =  tVillage.FindChild("BossBtn");
		Transform tBossListBtn =  tVillage.FindChild("BossListBtn");
		Transform tMailBtn = tVillage.FindChild("MailBtn");
		Transform tDungeonBtn = CFunc.GetHUDC().Village.FindChild("Bottom").FindChild("DungeonBtn");
		Transform tPieceDungeonBtn = CFunc.GetHUDC().Village.FindChild("Bottom").FindChild("PieceDungeonBtn");
		
		// First Lock All Menu
		SetLock(tDungeonBtn,true);
		// Every button is locked first, so the branches below only need SetLock(false) to open
		// one. Their SetLock(true) calls restate the same locked state, and repeated calls on one
		// button change nothing.
		SetLock(tPieceDungeonBtn,true);
		SetLock(tTraningBtn,true);
		SetLock(tInvenBtn,true);
		SetLock(tPvpBtn,true);
		
		SetLock(tDayBtn,true);
		SetLock(tStoreBtn,true);
		SetLock(tBossListBtn,true);
		SetLock(tSpecialShopBtn,true);
		SetLock(tMailBtn,true);
		SetLock(tTraningBtn,true);
		SetLock(tGuildBtn,true);
		
		SetLock(tGuildBtn,true);
		
		
		// Unlock
		if(iType == 1)
		{
			// A single SetLock(false) per button overrides the lock pass above, so every button
			// ends unlocked.
			SetLock(tDungeonBtn,false);
			SetLock(tPieceDungeonBtn,false);
			SetLock(tTraningBtn,false);
			SetLock(tInvenBtn,false);
			SetLock(tPvpBtn,false);
		
			SetLock(tDayBtn,false);
			SetLock(tStoreBtn,false);
			SetLock(tBossListBtn,false);
			SetLock(tSpecialShopBtn,false);
			SetLock(tMailBtn,false);
			SetLock(tTraningBtn,false);
			SetLock(tGuildBtn,false);
		}
		else if(iType == 2)
		{
			// Each case from 2 to 13 clears IsContent[level - 1] once it has been checked, so its
			// notice shows only the first time this mode runs at that level. For example, level 4
			// reads and clears IsContent[3]. Levels 5, 7, 9, 11 and 13 clear the flag without
			// showing a notice.
			switch( SingletonMono<Managers>.I.UserInfo.UserLevel)
			{
			    case 1:
					// Level 1 changes no locks, so every button stays locked. The welcome talk is
					// skipped while Battle.IsQuest is true.
					if(!SingletonMono<Managers>.I.Battle.IsQuest)
					{
               		 	UITutorialTalk.SetActive(true,true,EUtil.TutorialIndex.Other,LangData.Get("Welcome_0"));
					}
					break;
				// Level 2 in this mode unlocks nothing. It shows the mail notice once, and then
				// either the event banner or the daily gift popup, never both.
				case 2: // mail
					if(SingletonMono<Managers>.I.UserInfo.IsContent[1])
					{
                		UITutorialTalk.SetActive(true,true,EUtil.TutorialIndex.Starter,LangData.Get("Notice_Open_1"));
						SingletonMono<Managers>.I.UserInfo.IsContent[1] = false;
						// The banner wins when IsShowBanner is set and BannerInfos has at least
						// one entry. Clearing IsShowBanner keeps it from reopening on the next
						// call.
						if(SingletonMono<Managers>.I.Stage.IsShowBanner == true && EventBannerData.BannerInfos.Count > 0)
						{
							UIBanner.SetActive(true);
							SingletonMono<Managers>.I.Stage.IsShowBanner = false;
						}
						else if(SingletonMono<Managers>.I.UserInfo.RecvDailyEventGift == true)
						{
							UIEventPopup.SetActive(true, UIEventPopup.NoticeEventType.Daily);
						}
					}
					break;
					
				case 3:
					// At level 3, dungeon and mail open here, while the same level in mode 3 also
					// opens training and guild.
					SetLock(tDungeonBtn,false);
					SetLock(tMailBtn,false);
					SetLock(tTraningBtn,true);
				
					SetLock(tStoreBtn,true);
					SetLock(tDayBtn,true);
					SetLock(tPieceDungeonBtn,true);
					SetLock(tInvenBtn,true);
					SetLock(tBossListBtn,true);
					SetLock(tSpecialShopBtn,true);
					SetLock(tPvpBtn,true);
					SetLock(tGuildBtn,true);
					
					if(SingletonMono<Managers>.I.UserInfo.IsContent[2])
					{
                		UITutorialTalk.SetActive(true,true,EUtil.TutorialIndex.Starter,LangData.Get("Notice_Open_2"));
						SingletonMono<Managers>.I.UserInfo.IsContent[2] = false;
					}
					break;
				case 4:
					SetLock(tDungeonBtn,false);
					SetLock(tMailBtn,false);
					SetLock(tTraningBtn,false);
				
					SetLock(tStoreBtn,true);
					SetLock(tDayBtn,true);
					SetLock(tPieceDungeonBtn,true);
					SetLock(tInvenBtn,true);
					SetLock(tBossListBtn,true);
					SetLock(tSpecialShopBtn,true);
					SetLock(tPvpBtn,true);
					// Guild opens from level 4 in this mode, one level later than in mode 3.
					SetLock(tGuildBtn,false);
					
					if(SingletonMono<Managers>.I.UserInfo.IsContent[3])// 수련의 숲 해금
					{
                		UITutorialTalk.SetActive(true,true,EUtil.TutorialIndex.Starter,LangData.Get("Notice_Open_3"));
						SingletonMono<Managers>.I.UserInfo.IsContent[3] = false;
					}
					break;
					
					
				case 5:
					SetLock(tDungeonBtn,false);
					SetLock(tMailBtn,false);
					SetLock(tTraningBtn,false);
					SetLock(tStoreBtn,false);
				
					SetLock(tDayBtn,true);
					SetLock(tPieceDungeonBtn,true);
					SetLock(tInvenBtn,true);
					SetLock(tBossListBtn,true);
					SetLock(tSpecialShopBtn,true);
					SetLock(tPvpBtn,true);
					SetLock(tGuildBtn,false);

					// Level 5 opens the store but has no notice. The flag is still cleared so it
					// is not left pending.
					if(SingletonMono<Managers>.I.UserInfo.IsContent[4])
						SingletonMono<Managers>.I.UserInfo.IsContent[4] = false;
					break;
					
				case 6:
					SetLock(tDungeonBtn,false);
					SetLock(tMailBtn,false);
					SetLock(tTraningBtn,false);
					SetLock(tStoreBtn,false);
				
					SetLock(tDayBtn,true);
					SetLock(tPieceDungeonBtn,true);
					SetLock(tInvenBtn,true);
					SetLock(tBossListBtn,true);
					SetLock(tSpecialShopBtn,true);
					SetLock(tPvpBtn,true);
					SetLock(tGuildBtn,false);
					
					if(SingletonMono<Managers>.I.UserInfo.IsContent[5])
					{
                		UITutorialTalk.SetActive(true,true,EUtil.TutorialIndex.Starter,LangData.Get("Notice_Open_4"));
						SingletonMono<Managers>.I.UserInfo.IsContent[5] = false;
					}
					break;
					
				case 7:
					SetLock(tDungeonBtn,false);
					SetLock(tMailBtn,false);
					SetLock(tTraningBtn,false);
					SetLock(tStoreBtn,false);
					// Day opens at level 7 in this mode and at level 6 in mode 3.
					SetLock(tDayBtn,false);
				
					SetLock(tPieceDungeonBtn,true);
					SetLock(tInvenBtn,true);
					SetLock(tBossListBtn,true);
					SetLock(tSpecialShopBtn,true);
					SetLock(tPvpBtn,true);
					SetLock(tGuildBtn,false);
					if(SingletonMono<Managers>.I.UserInfo.IsContent[6])
					{
						SingletonMono<Managers>.I.UserInfo.IsContent[6] = false;
					}
					break;
					
				case 8:
					SetLock(tDungeonBtn,false);
					SetLock(tMailBtn,false);
					SetLock(tTraningBtn,false);
					SetLock(tStoreBtn,false);
					SetLock(tDayBtn,false);
				
					SetLock(tPieceDungeonBtn,true);
					SetLock(tInvenBtn,true);
					SetLock(tBossListBtn,true);
					SetLock(tSpecialShopBtn,true);
					SetLock(tPvpBtn,true);
					SetLock(tGuildBtn,false);
					if(SingletonMono<Managers>.I.UserInfo.IsContent[7])
					{
                		UITutorialTalk.SetActive(true,true,EUtil.TutorialIndex.Starter,LangData.Get("Notice_Open_5"));
						SingletonMono<Managers>.I.UserInfo.IsContent[7] = false;
					}
					break;
					
				case 9:
					SetLock(tDungeonBtn,false);
					SetLock(tMailBtn,false);
					SetLock(tTraningBtn,false);
					SetLock(tStoreBtn,false);
					SetLock(tDayBtn,false);
				
					// Piece dungeon and inventory open together from level 9 here and from level 8
					// in mode 3.
					SetLock(tPieceDungeonBtn,false);
					SetLock(tInvenBtn,false);
					SetLock(tBossListBtn,true);
					SetLock(tSpecialShopBtn,true);
					SetLock(tPvpBtn,true);
					SetLock(tGuildBtn,false);
					if(SingletonMono<Managers>.I.UserInfo.IsContent[8])
					{
						SingletonMono<Managers>.I.UserInfo.IsContent[8] = false;
					}
					break;
					
				case 10:
					SetLock(tDungeonBtn,false);
					SetLock(tMailBtn,false);
					SetLock(tTraningBtn,false);
					SetLock(tStoreBtn,false);
					SetLock(tDayBtn,false);
				
					SetLock(tPieceDungeonBtn,false);
					SetLock(tInvenBtn,false);
					SetLock(tBossListBtn,true);
					SetLock(tSpecialShopBtn,true);
					SetLock(tPvpBtn,true);
					SetLock(tGuildBtn,false);
					if(SingletonMono<Managers>.I.UserInfo.IsContent[9])
					{
                		UITutorialTalk.SetActive(true,true,EUtil.TutorialIndex.Starter,LangData.Get("Notice_Open_6"));
						SingletonMono<Managers>.I.UserInfo.IsContent[9] = false;
					}
					break;
					
				case 11:
					SetLock(tDungeonBtn,false);
					SetLock(tMailBtn,false);
					SetLock(tTraningBtn,false);
					SetLock(tStoreBtn,false);
					SetLock(tDayBtn,false);
				
					SetLock(tPieceDungeonBtn,false);
					SetLock(tInvenBtn,false);
					// Boss list and special shop open together from level 11 here and from level
					// 10 in mode 3.
					SetLock(tBossListBtn,false);
					SetLock(tSpecialShopBtn,false);
					SetLock(tPvpBtn,true);
					SetLock(tGuildBtn,false);
					if(SingletonMono<Managers>.I.UserInfo.IsContent[10])
					{
						SingletonMono<Managers>.I.UserInfo.IsContent[10] = false;
					}
					break;
					
				case 12:
					SetLock(tDungeonBtn,false);
					SetLock(tMailBtn,false);
					SetLock(tTraningBtn,false);
					SetLock(tStoreBtn,false);
					SetLock(tDayBtn,false);
				
					SetLock(tPieceDungeonBtn,false);
					SetLock(tInvenBtn,false);
					SetLock(tBossListBtn,false);
					SetLock(tSpecialShopBtn,false);
					SetLock(tPvpBtn,true);
					SetLock(tGuildBtn,false);
					if(SingletonMono<Managers>.I.UserInfo.IsContent[11])
					{
                		UITutorialTalk.SetActive(true,true,EUtil.TutorialIndex.Starter,LangData.Get("Notice_Open_7"));
						SingletonMono<Managers>.I.UserInfo.IsContent[11] = false;
					}
					break;
				case 13:
					SetLock(tDungeonBtn,false);
					SetLock(tMailBtn,false);
					SetLock(tTraningBtn,false);
					SetLock(tStoreBtn,false);
					SetLock(tDayBtn,false);
				
					SetLock(tPieceDungeonBtn,false);
					SetLock(tInvenBtn,false);
					SetLock(tBossListBtn,false);
					SetLock(tSpecialShopBtn,false);
					// PVP opens only at level 13 in this mode, where every button tracked here is
					// unlocked.
					SetLock(tPvpBtn,false);
					SetLock(tGuildBtn,false);
					if(SingletonMono<Managers>.I.UserInfo.IsContent[12])
					{
						SingletonMono<Managers>.I.UserInfo.IsContent[12] = false;
					}
					break;
			}	
		}
		else if(iType == 3) // 로그인 시
		{
			// Login layout: the same kind of per-level table as mode 2 with no IsContent checks or
			// notices. At most levels it opens one feature a level earlier than mode 2. For
			// example, level 3 unlocks training here but keeps it locked in mode 2.
			switch( SingletonMono<Managers>.I.UserInfo.UserLevel)
			{
			    case 1:
					if(!SingletonMono<Managers>.I.Battle.IsQuest)
					{
               		 	UITutorialTalk.SetActive(true,true,EUtil.TutorialIndex.Other,LangData.Get("Welcome_0"));
					}
					break;
				case 2: // mail
					// Level 2 on login opens dungeon and mail. The same level in mode 2 leaves
					// both locked.
					SetLock(tDungeonBtn,false);
					SetLock(tMailBtn,false);
					SetLock(tTraningBtn,true);
				
					SetLock(tStoreBtn,true);
					SetLock(tDayBtn,true);
					SetLock(tPieceDungeonBtn,true);
					SetLock(tInvenBtn,true);
					SetLock(tBossListBtn,true);
					SetLock(tSpecialShopBtn,true);
					SetLock(tPvpBtn,true);
					SetLock(tGuildBtn,true);
					break;
				case 3:
					SetLock(tDungeonBtn,false);
					SetLock(tMailBtn,false);
					SetLock(tTraningBtn,false);
					SetLock(tStoreBtn,true);
					SetLock(tDayBtn,true);
					SetLock(tPieceDungeonBtn,true);
					SetLock(tInvenBtn,true);
					SetLock(tBossListBtn,true);
					SetLock(tSpecialShopBtn,true);
					SetLock(tPvpBtn,true);
					SetLock(tGuildBtn,false);
					break;
				case 4:
					SetLock(tDungeonBtn,false);
					SetLock(tMailBtn,false);
					SetLock(tTraningBtn,false);
					SetLock(tStoreBtn,false);
					SetLock(tDayBtn,true);
					SetLock(tPieceDungeonBtn,true);
					SetLock(tInvenBtn,true);
					SetLock(tBossListBtn,true);
					SetLock(tSpecialShopBtn,true);
					SetLock(tPvpBtn,true);
					SetLock(tGuildBtn,false);
					break;
				case 5:
					SetLock(tDungeonBtn,false);
					SetLock(tMailBtn,false);
					SetLock(tTraningBtn,false);
					SetLock(tStoreBtn,false);
					SetLock(tDayBtn,true);
					SetLock(tPieceDungeonBtn,true);
					SetLock(tInvenBtn,true);
					SetLock(tBossListBtn,true);
					SetLock(tSpecialShopBtn,true);
					SetLock(tPvpBtn,true);
					SetLock(tGuildBtn,false);
					break;
				case 6:
					SetLock(tDungeonBtn,false);
					SetLock(tMailBtn,false);
					SetLock(tTraningBtn,false);
					SetLock(tStoreBtn,false);
					SetLock(tDayBtn,false);
					SetLock(tPieceDungeonBtn,true);
					SetLock(tInvenBtn,true);
					SetLock(tBossListBtn,true);
					SetLock(tSpecialShopBtn,true);
					SetLock(tPvpBtn,true);
					SetLock(tGuildBtn,false);
					break;
				case 7:
					SetLock(tDungeonBtn,false);
					SetLock(tMailBtn,false);
					SetLock(tTraningBtn,false);
					SetLock(tStoreBtn,false);
					SetLock(tDayBtn,false);
					
					SetLock(tPieceDungeonBtn,true);
					SetLock(tInvenBtn,true);
					SetLock(tBossListBtn,true);
					SetLock(tSpecialShopBtn,true);
					SetLock(tPvpBtn,true);
					SetLock(tGuildBtn,false);
					break;
				case 8:
					SetLock(tDungeonBtn,false);
					SetLock(tMailBtn,false);
					SetLock(tTraningBtn,false);
					SetLock(tStoreBtn,false);
					SetLock(tDayBtn,false);
				
					SetLock(tPieceDungeonBtn,false);
					SetLock(tInvenBtn,false);
					SetLock(tBossListBtn,true);
					SetLock(tSpecialShopBtn,true);
					SetLock(tPvpBtn,true);
					SetLock(tGuildBtn,false);
					break;
				case 9:
					SetLock(tDungeonBtn,false);
					SetLock(tMailBtn,false);
					SetLock(tTraningBtn,false);
					SetLock(tStoreBtn,false);
					SetLock(tDayBtn,false);
				
					SetLock(tPieceDungeonBtn,false);
					SetLock(tInvenBtn,false);
					SetLock(tBossListBtn,true);
					SetLock(tSpecialShopBtn,true);
					SetLock(tPvpBtn,true);
					SetLock(tGuildBtn,false);
					break;
				case 10:
					SetLock(tDungeonBtn,false);
					SetLock(tMailBtn,false);
					SetLock(tTraningBtn,false);
					SetLock(tStoreBtn,false);
					SetLock(tDayBtn,false);
				
					SetLock(tPieceDungeonBtn,false);
					SetLock(tInvenBtn,false);
					SetLock(tBossListBtn,false);
					SetLock(tSpecialShopBtn,false);
					SetLock(tPvpBtn,true);
					SetLock(tGuildBtn,false);
					break;
				case 11:
					SetLock(tDungeonBtn,false);
					SetLock(tMailBtn,false);
					SetLock(tTraningBtn,false);
					SetLock(tStoreBtn,false);
					SetLock(tDayBtn,false);
				
					SetLock(tPieceDungeonBtn,false);
					SetLock(tInvenBtn,false);
					SetLock(tBossListBtn,false);
					SetLock(tSpecialShopBtn,false);
					SetLock(tPvpBtn,true);
					SetLock(tGuildBtn,false);
					break;
				case 12:
					SetLock(tDungeonBtn,false);
					SetLock(tMailBtn,false);
					SetLock(tTraningBtn,false);
					SetLock(tStoreBtn,false);
					SetLock(tDayBtn,false);
				
					SetLock(tPieceDungeonBtn,false);
					SetLock(tInvenBtn,false);
					SetLock(tBossListBtn,false);
					SetLock(tSpecialShopBtn,false);
					// PVP unlocks at level 12 on login.
					SetLock(tPvpBtn,false);
					SetLock(tGuildBtn,false);
					break;
			}
		}
	}
	
	/// <summary>
	/// 트랜스 폼 자식에게 레벨 언락 코드
	/// </summary>
	public void SetLock(Transform t,bool b)
	{
		// Locked shows the "lock" child and hides "Background" and "Label", and unlocked does the
		// reverse. Only these three children are toggled. Each must exist under t, or FindChild
		// returns null and the SetActive call throws.
		if(b)
		{
			t.FindChild("lock").gameObject.SetActive(true);
			t.FindChild("Background").gameObject.SetActive(false);
			t.FindChild("Label").gameObject.SetActive(false);
		}
		else 
		{
			t.FindChild("lock").gameObject.SetActive(false);
			t.FindChild("Background").gameObject.SetActive(true);
			t.FindChild("Label").gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// 튜토리얼을 시작할 경우, 모든 UI 창 최 상단에서 튜토리얼에대한 컨트롤.
	/// </summary>
	public void StartTutorial(EUtil.TutorialIndex tIndex,bool isTop)
	{
		// The type is stored before the step is chosen, so DetailTutorial and TutorialEndCheck see
		// the new type right away.
		_tIndex = tIndex;
		CFunc.GetHUDC().SetBlackBg(true);
		
		// Each listed type maps to a fixed starting step. For example, Deck starts at 25, so the
		// talk opens at step 25. A type with no case keeps whatever _currentTIndex already held.
		switch(tIndex)
		{
			case EUtil.TutorialIndex.Battle:
				_currentTIndex = 0;
				break;
			case EUtil.TutorialIndex.Exploration:
				_currentTIndex = 20;
				break;
			case EUtil.TutorialIndex.Deck:
				_currentTIndex = 25;
				break;
			case EUtil.TutorialIndex.Traning:
				_currentTIndex = 35;
				break;				
			case EUtil.TutorialIndex.FriendAdd:
				_currentTIndex = 42;
				break;
			case EUtil.TutorialIndex.PVP:
				_currentTIndex = 44;
				break;
			case EUtil.TutorialIndex.BossRaidOne:
				_currentTIndex = 50;
				break;	
			case EUtil.TutorialIndex.BossRaidTwo:
				_currentTIndex = 53;
				break;	
			case EUtil.TutorialIndex.BossRaidThree:
				_currentTIndex = 57;
				break;					
		}
		
		// isTop is passed straight to the talk window together with the chosen type and step.
		UITutorialTalk.SetActive(true,isTop,_tIndex,_currentTIndex);
	}

	public bool TutorialEndCheck()
	{
		// GetTutorial returns a nullable entry; .Value is only read after the null check.
		var t = TutorialData.I.GetTutorial(_currentTIndex);
		
		// The tutorial counts as ended when the current step has no data, or when that step's
		// entry is tagged with a different type. For example, if Exploration is running and the
		// index has moved onto an entry tagged Deck, this returns true.
		if(t == null)
			return true;
		else if(t.Value.tIndex != _tIndex)
			return true;
		
		return false;
	}
	
	IEnumerator Talk(float fTime,bool isTop,EUtil.TutorialIndex t,int i)
	{
		// The step i is copied when the coroutine starts, so the talk reopens at that step even if
		// _currentTIndex changes during the wait.
		yield return new WaitForSeconds(fTime);
		UITutorialTalk.SetActive(true,isTop,t,i);
	}
	
	/// <summary>
	/// 특정 UI에 대한 튜토리얼 마크.
	/// </summary>
	IEnumerator UIAfter(GameObject obj,int num)
	{
		// The short wait lets the UI command issued just before the call build its window, so the
		// named child can be found. A null obj starts another UIAfter with the same arguments
		// after this wait. Any num not listed below marks nothing.
		yield return new WaitForSeconds(0.1f); // Waiting

		if(obj != null)
		{
			// Step 22 looks up child "1" of the dungeon detail window and then that child's
			// "mark", so the highlight goes on the mark rather than the whole entry.
			if(num == 22)// 던전 ㅡ 던전 대해설창 전투하러가기
			{
				var tTargetObj = CFunc.GetChild(UIDungeonDetail.GetInst().gameObject,"1");
				tTargetObj = CFunc.GetChild(tTargetObj,"mark");
				
				UITutorialTarget.SetVisible(tTargetObj,true);
			}
			else if(num == 24) // 던전 battle ready ui 시작버튼에 대해
			{
				var tTargetObj = CFunc.GetChild(UIDungeonBattleReady.GetInst().gameObject,"StartBtn");
				UITutorialTarget.SetVisible(tTargetObj,true);
			}
			else if(num == 27)// 카드리스트에 0번째 슬롯.
			{
				var tTargetObj = CFunc.GetChild(UICardList.GetInst().gameObject,"Slot0");
				
				UITutorialTarget.SetVisible(tTargetObj,true);
			}
			else if(num == 28)// 카드정보창에 으로 이동
			{
				var tTargetObj = CFunc.GetChild(UICardInfos.GetInst().gameObject,"EquipBtn");
				
				UITutorialTarget.SetVisible(tTargetObj,true);
			}
			else if(num ==29)// 팀선택창 두번째자리.
			{
				var tTargetObj = CFunc.GetChild(UITeamSetting.GetInst().gameObject,"2Slot");
				
				UITutorialTarget.SetVisible(tTargetObj,true);
			}
			else if(num == 38) // 수련의숲 으로 이동 카드리스트 네번째 슬롯.
			{
					// Step 38 marks slot 4 of the card list, while step 27 marks slot 0.
					var tTargetObj = CFunc.GetChild(UICardList.GetInst().gameObject,"Slot4");
				UITutorialTarget.SetVisible(tTargetObj,true);	
			}
		}
		else
		{
			StartCoroutine(UIAfter(obj,num));
		}
	}
	
	public void BattleTutorialReset()
	{
		// Clears the dropped hero list, resets the battle, then sets the quest event state to
		// Failed, in that order.
		SingletonMono<Managers>.I.Mob.NowBattleDropHero.Clear();
		SingletonMono<Managers>.I.Battle.ClearInit();
		SingletonMono<Managers>.I.QuestMgr.eEventState = EUtil.EventState.Failed;
	}

	/// <summary>
	/// Runs the action for the current step of the running type. A step with no branch does
	/// nothing, for example Battle steps 6, 11 and 15. The usual pattern is that one step
	/// highlights a target and the next step fires that target's handler, hides the highlight and
	/// reopens the talk after a delay. FriendAdd and the BossRaid types have no case here.
	/// </summary>
	public void DetailTutorial()
	{
		Debug.Log("DetailTutorial _currentTIndex =>" + _currentTIndex);
		switch(_tIndex)
		{
			case EUtil.TutorialIndex.Battle:
				if(_currentTIndex == 2)
				{
					// 선택 적용 
					SingletonMono<Managers>.I.Mob.SelectEnemyMob = SingletonMono<Managers>.I.Mob.NowBattleEnemyList[0].eSlotNum;
					// Step 2 needs at least one entry in NowBattleEnemyList, and step 7 needs at
					// least two, because they read index 0 and index 1.
					UITutorialTarget.SetVisible(SingletonMono<Managers>.I.Mob.NowBattleEnemyList[0].gameObject,false);
				}
				else if(_currentTIndex == 3)
				{
					var tTargetObj = CFunc.GetHUDChild("hero0");
					UITutorialTarget.SetVisible(tTargetObj,true);
				}
				else if(_currentTIndex == 4)
				{
					var tTargetObj = CFunc.GetHUDChild("hero0btn");
					// Step 4 runs the HUD's own click handler for hero0btn before highlighting
					// Attackbtn, so the hero is already selected when the attack button is marked.
					CFunc.GetHUDC().OnBattleBtnClick(tTargetObj);
					
					tTargetObj = CFunc.GetHUDChild("Attackbtn");
					UITutorialTarget.SetVisible(tTargetObj,true);
				}
				else if(_currentTIndex == 5)
				{
					var tTargetObj = CFunc.GetHUDChild("Attackbtn");
					CFunc.GetHUDC().OnSkillClick(tTargetObj);
					
					UITutorialTarget.SetNotVisible();
					// The talk resumes at the same step index after a delay that differs per
					// action: 1.5, 6, 2 and 8 seconds at steps 5, 10, 14 and 17.
					StartCoroutine(Talk(1.5f,true,EUtil.TutorialIndex.Battle,_currentTIndex));
				}
				else if(_currentTIndex == 7)
				{
					SingletonMono<Managers>.I.Mob.SelectEnemyMob =  SingletonMono<Managers>.I.Mob.NowBattleEnemyList[1].eSlotNum;
					UITutorialTarget.SetVisible(SingletonMono<Managers>.I.Mob.NowBattleEnemyList[1].gameObject,false);
				}
				else if(_currentTIndex == 8)
				{
					var tTargetObj = CFunc.GetHUDChild("hero1");
					UITutorialTarget.SetVisible(tTargetObj,true);
				}
				else if(_currentTIndex == 9)
				{
					var tTargetObj = CFunc.GetHUDChild("hero1btn");
					CFunc.GetHUDC().OnBattleBtnClick(tTargetObj);
					tTargetObj = CFunc.GetHUDChild("skill0btn");
					UITutorialTarget.SetVisible(tTargetObj,true);
				}
				else if(_currentTIndex == 10)
				{
					var tTargetObj = CFunc.GetHUDChild("skill0btn");
					CFunc.GetHUDC().OnSkillClick(tTargetObj);
					
					UITutorialTarget.SetNotVisible();
                    StartCoroutine(Talk(6f,true,EUtil.TutorialIndex.Battle,_currentTIndex));					
				}
				else if(_currentTIndex == 12)
				{
					var tTargetObj = CFunc.GetHUDChild("hero2");
					UITutorialTarget.SetVisible(tTargetObj,true);
				}
				else if(_currentTIndex == 13)
				{
					var tTargetObj = CFunc.GetHUDChild("hero2btn");
					CFunc.GetHUDC().OnBattleBtnClick(tTargetObj);
					tTargetObj = CFunc.GetHUDChild("defencebtn");
					UITutorialTarget.SetVisible(tTargetObj,true);
				}
				else if(_currentTIndex == 14)
				{
					var tTargetObj = CFunc.GetHUDChild("defencebtn");
					CFunc.GetHUDC().OnSkillClick(tTargetObj);
					
					UITutorialTarget.SetNotVisible();
					StartCoroutine(Talk(2.0f,true,EUtil.TutorialIndex.Battle,_currentTIndex));							
				}
				else if(_currentTIndex == 16)
				{
					var tTargetObj = CFunc.GetHUDChild("skillbtn0");
					UITutorialTarget.SetVisible(tTargetObj,true);
				}
				else if(_currentTIndex == 17)
				{
					var tTargetObj = CFunc.GetHUDChild("skillbtn0");
					// Step 17 fires the master skill handler for skillbtn0, which step 16
					// highlighted.
					CFunc.GetHUDC().OnMasterSkillBtn(tTargetObj);
					
					UITutorialTarget.SetNotVisible();
                    StartCoroutine(Talk(8f,true,EUtil.TutorialIndex.Battle,_currentTIndex));						
				}
								
				break;
			case EUtil.TutorialIndex.Exploration:
				if(_currentTIndex == 21)
				{
					var tTargetObj = CFunc.GetChild(UIDungeon.GetInst().gameObject,"0");// 0
					tTargetObj = CFunc.GetChild(tTargetObj,"mark");
					UITutorialTarget.SetVisible(tTargetObj,true);
				}
				else if(_currentTIndex == 22)// ui 던전 대해설창
				{
					// The selected chapter is set before the DungeonDetail command is issued, so
					// it is already in place when the window opens.
					CFunc.GetUICM().SelectChapter = 0;
					CFunc.GetUICM().SetUICommand(UIManager.UICommand.DungeonDetail, EUtil.MainUIMode.TopMenu);
					StartCoroutine(UIAfter(UIDungeonDetail.GetInst().gameObject,22));
				}
				else if(_currentTIndex == 23)// 던전대해설창
				{
					// no target
					UITutorialTarget.SetNotVisible();
					
					// Step 23 highlights nothing and reopens the talk directly at step 23.
					UITutorialTalk.SetActive(true,true,EUtil.TutorialIndex.Exploration,23);
				}
				else if(_currentTIndex == 24)// 던전대해설창
				{
					CFunc.GetUICM().SelectChapter = 0;
					CFunc.GetUICM().SelectDungeon = 1;
					// Step 24 sets chapter 0, dungeon 1 and calls SaveBattleDeckTeam(0,0) before
					// opening the battle ready window.
					CFunc.GetOption().SaveBattleDeckTeam(0,0);
					CFunc.GetUICM().SetUICommand(UIManager.UICommand.DungeonBattleReady, EUtil.MainUIMode.TopMenu);
					StartCoroutine(UIAfter(UIDungeonBattleReady.GetInst().gameObject,24));
				}
				break;
				
			case EUtil.TutorialIndex.Deck:
				if(_currentTIndex == 26)
				{
					var tTargetObj = CFunc.GetChild(UIDeckSetting.GetInst().gameObject,"Team1Btn");
					UITutorialTarget.SetVisible(tTargetObj,true);	
				}
				else if(_currentTIndex == 27)
				{
					CFunc.GetUICM().SelectTeam = 0;
					// The card list tutorial flag is set before TeamSetting opens, and step 37
					// sets it again for training.
					CFunc.GetUICM().IsCardListTutorial = true;
					CFunc.GetUICM().SetUICommand(UIManager.UICommand.TeamSetting, EUtil.MainUIMode.TopMenu);
					
					StartCoroutine(UIAfter(UICardList.GetInst().gameObject,27));
				}
				else if(_currentTIndex == 28)
				{
					CFunc.GetUICM().SelectDeck = 0;
					// Step 28 reads Tutorialheros[0] from the card list, so the list must exist
					// and hold at least one hero. Step 27 is the step that opens it.
					CFunc.GetUICM().SelectInfo = UICardList.GetInst().Tutorialheros[0];
					CFunc.GetUICM().SetUICommand(UIManager.UICommand.SelectCardInfo, EUtil.MainUIMode.TopMenu);
					StartCoroutine(UIAfter(UICardInfos.GetInst().gameObject,28));
				}
				else if(_currentTIndex == 29)
				{
					CFunc.GetUICM().SetUICommand(UIManager.UICommand.TeamSetting, EUtil.MainUIMode.TopMenu);
					StartCoroutine(UIAfter(UITeamSetting.GetInst().gameObject,29));
				}
				else if(_currentTIndex == 30)
				{
					// Steps 30 and 32 call the default card setup with false and true, and each
					// reopens the talk at its own step.
					UITeamSetting.GetInst().TutorialDefaultSetttingCard(false);
					UITutorialTarget.SetNotVisible();
					UITutorialTalk.SetActive(true,true,EUtil.TutorialIndex.Deck,30);
				}
				else if(_currentTIndex == 31)
				{
					var tTargetObj = CFunc.GetChild(UITeamSetting.GetInst().gameObject,"1");
					UITutorialTarget.SetVisible(tTargetObj,true);
				}
				else if(_currentTIndex == 32)
				{
					UITeamSetting.GetInst().TutorialDefaultSetttingCard(true);
					UITutorialTarget.SetNotVisible();
					UITutorialTalk.SetActive(true,true,EUtil.TutorialIndex.Deck,32);
				}
				break;
				
			// Training starts at step 35, but only steps 37 to 40 have actions here.
			case EUtil.TutorialIndex.Traning:
				if(_currentTIndex == 37)
				{
					CFunc.GetUICM().IsCardListTutorial = true;
						var tTargetObj = CFunc.GetChild(UICardEnchantMenu.GetInst().gameObject,"LevelupBtn");
					UITutorialTarget.SetVisible(tTargetObj,true);								
				}
				else if(_currentTIndex == 38)
				{
					CFunc.GetUICM().SetUICommand(UIManager.UICommand.CardLevelup, EUtil.MainUIMode.TopMenu);
					StartCoroutine(UIAfter(UICardList.GetInst().gameObject,38));
				}
				else if(_currentTIndex == 39)// 레벨업 누른이후.
				{
					// The level-up card is selected before EnChantBtn is highlighted.
					UICardList.GetInst().SelectTutorialLevelupCard();
					var tTargetObj = CFunc.GetChild(UICardLevelup.GetInst().gameObject,"EnChantBtn");
					UITutorialTarget.SetVisible(tTargetObj,true);
				}
				else if(_currentTIndex == 40)
				{
					// Step 40 only calls the enchant tutorial handler. It sets no highlight and
					// opens no talk.
					UICardLevelup.GetInst().OnBtnEnchantTutorial();
				}
				break;	
			case EUtil.TutorialIndex.PVP:
				// PVP starts at step 44, but only step 49 has an action: highlighting AIRanking in
				// the PVP battle window.
				if(_currentTIndex == 49)
				{
						var tTargetObj = CFunc.GetChild(UIPvpBattle.GetInst().gameObject,"AIRanking");
					UITutorialTarget.SetVisible(tTargetObj,true);								
				}
				break;
		}
	}
}
