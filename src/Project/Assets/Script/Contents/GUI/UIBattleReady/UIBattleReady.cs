/*
 * Shows the pre-battle screen for a tournament match and starts the battle when asked. The screen
 * holds the player's league rank and the rival's, both names, the models of the player's selected
 * master and of the rival NPC, cards for the player's slotted heroes, and cards for the monsters
 * of the tournament map. The static SetActive opens and closes the panel, loading the prefab on
 * demand. Each instance registers itself in s_inst from OnEnable and clears it in OnDisable. Start
 * builds the whole screen once from the tournament selection held by the UI manager, and the
 * StartBtn handler copies that tournament into the map and battle managers before it switches
 * stage.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIBattleReady : MonoBehaviour 
{
	/// <summary>
	/// Set only by OnEnable and cleared by OnDisable, so it is non-null exactly while an instance
	/// is enabled.
	/// </summary>
	private static UIBattleReady s_inst = null;
	/// <summary>
	/// When the prefab is active, the new object's OnEnable runs during Instantiate, and that call
	/// fills s_inst before it is returned; the local child is not stored anywhere.
	/// </summary>
	private static UIBattleReady Inst
	{
		get
		{
			if(s_inst == null)
			{
				GameObject child = Instantiate(Resources.Load("UI/UIBattleReady", typeof(GameObject)), Vector3.zero, Quaternion.identity) as GameObject;
				child.name = "UIBattleReady";
				CFunc.UIChildAttach(child);
				child.gameObject.transform.localPosition = new Vector3(0, 0, 0);
				child.gameObject.transform.localScale = Vector3.one;
			}			
			
			return s_inst;
		}
	}  
	
	private void OnEnable()
	{
		s_inst = this;
	}
	
	private void OnDisable()
	{
		s_inst = null;
	}
	
	int SelectmapID;
	/// <summary>
	/// Both stay -1 until Start reads the selected tournament index and the user's league ranking;
	/// the rank is drawn as MyRanking + 1.
	/// </summary>
	int SelectLeague = -1;
	int MyRanking = -1;
	
	public Transform tTop;
	public Transform tBottom;
	public Transform tMid;

	/// <summary>
	/// Tournament entry picked in Start; OnBtnClick later copies it into the map manager.
	/// </summary>
	TournamentData.TournamentInfo tInfo;
	
	GameObject Hero;
	GameObject Rival;
	
	/// <summary>
	/// Monster indices from the first configured zone of the tournament map, filled in Start.
	/// </summary>
	private List<int> pMobList = new List<int>();
	
	Vector3 vTwo = new Vector3(-185,8,0);
	Vector3 vOne = new Vector3(-197,8,0);
	
	/// <summary>
	/// Destroys both character models, then clears pMobList and leaves it null.
	/// </summary>
	void AllDelete()
	{
		if(Hero)
		{
			Destroy(Hero);
		}
		if(Rival)
		{
			Destroy(Rival);
		}
		if(pMobList != null)
		{
			pMobList.Clear();
			pMobList = null;
		}
	}
	
	// Use this for initializa
	void Start () 
	{
		SelectLeague = CFunc.GetUICM().SelectTournamentIndex;
		MyRanking = SingletonMono<Managers>.I.UserInfo.LeagueRanking;
		
		// GetTournament returns a nullable, so .Value throws InvalidOperationException when the
		// league and NPC pair has no entry.
		tInfo = TournamentData.I.GetTournament(TournamentData.I.GetLeague(SelectLeague).TournamentName,CFunc.GetUICM().SelectTournamentNpc).Value;
		
		tTop.FindChild("name").GetComponent<UILabel>().text = LangData.Get("Text_40");
		
		// Ranks 0 to 9 use one digit sprite with the tens sprite hidden. Rank 0 appears while
		// MyRanking is still -1 and gets the rank_00 frame. Ranks 1 to 3 get the gold, silver and
		// bronze frames.
		if(MyRanking+1 >= 0 && MyRanking+1 <= 9)
		{
			tMid.FindChild("num10").gameObject.SetActive(false);
			tMid.FindChild("num11").GetComponent<UISprite>().spriteName = (MyRanking+1).ToString();
			tMid.FindChild("num11").localPosition = new Vector3(-191,338,0);
			if(MyRanking + 1 == 1)
				tMid.FindChild("rank1").GetComponent<UISprite>().spriteName = "rank_gold";
			else if(MyRanking + 1 == 2)
				tMid.FindChild("rank1").GetComponent<UISprite>().spriteName = "rank_Silver";
			else if(MyRanking + 1 == 3)
				tMid.FindChild("rank1").GetComponent<UISprite>().spriteName = "rank_bronze";
			else
				tMid.FindChild("rank1").GetComponent<UISprite>().spriteName = "rank_00";
		}
		else
		{
			// Two-digit path. The tens digit always takes its _w sprite, but the ones digit takes
			// _w only when it is 1, 2 or 3. Rank 12 gives "1_w" and "2_w", and rank 15 gives "1_w"
			// and "5". num11 shifts from x -191 to -178.
			tMid.FindChild("num10").gameObject.SetActive(true);
			tMid.FindChild("num11").localPosition = new Vector3(-178,338,0);
			string temp = (MyRanking + 1).ToString();
			tMid.FindChild("num10").GetComponent<UISprite>().spriteName = temp[0].ToString() + "_w";
			if(temp[1].ToString() == "1" || temp[1].ToString() == "2" || temp[1].ToString() == "3")
			{
				tMid.FindChild("num11").GetComponent<UISprite>().spriteName = temp[1].ToString() +"_w";
			}
			else
			{
				tMid.FindChild("num11").GetComponent<UISprite>().spriteName = temp[1].ToString();
			}
		}
		
		
		// The rival's rank starts at its tournament index plus one and moves down one place when
		// the player's rank is at or above it. With index 3 and player rank 2, the value becomes 4
		// and then 5 because 2 <= 4. With player rank 7 it stays 4.
		int nextinfo = tInfo.Index+1;
		if(MyRanking + 1 <= nextinfo)
		{
			nextinfo ++;
		}
		// The rival's rank is drawn the same way on num20, num21 and rank2, with num21 at x 198 or
		// 210.
		if(nextinfo >= 0 && nextinfo <= 9)
		{
			tMid.FindChild("num20").gameObject.SetActive(false);
			tMid.FindChild("num21").GetComponent<UISprite>().spriteName = nextinfo.ToString();
			tMid.FindChild("num21").localPosition = new Vector3(198,338,0);
			if(nextinfo == 1)
				tMid.FindChild("rank2").GetComponent<UISprite>().spriteName = "rank_gold";
			else if(nextinfo == 2)
				tMid.FindChild("rank2").GetComponent<UISprite>().spriteName = "rank_Silver";
			else if(nextinfo == 3)
				tMid.FindChild("rank2").GetComponent<UISprite>().spriteName = "rank_bronze";
			else
				tMid.FindChild("rank2").GetComponent<UISprite>().spriteName = "rank_00";
		}
		else
		{
			tMid.FindChild("num20").gameObject.SetActive(true);
			tMid.FindChild("num21").localPosition = new Vector3(210,338,0);
			string temp = nextinfo.ToString();
			tMid.FindChild("num20").GetComponent<UISprite>().spriteName = temp[0].ToString() + "_w";
			if(temp[1].ToString() == "1" || temp[1].ToString() == "2" || temp[1].ToString() == "3")
			{
				tMid.FindChild("num21").GetComponent<UISprite>().spriteName = temp[1].ToString() +"_w";
			}
			else
			{
				tMid.FindChild("num21").GetComponent<UISprite>().spriteName = temp[1].ToString();
			}
		}
		
		
		// The rival's name and model come from the master entry of the tournament NPC.
		MasterData.MasterInfo rivalInfo = MasterData.I.GetMasterInfo(tInfo.NpcIndex).Value;
		
		tMid.FindChild("name1").GetComponent<UILabel>().text = SingletonMono<Managers>.I.UserInfo.NickName;
		tMid.FindChild("name2").GetComponent<UILabel>().text = LangData.Get(rivalInfo.Name);
		
		tMid.FindChild("t1").GetComponent<UILabel>().text = LangData.Get("Text_41");
		tMid.FindChild("t2").GetComponent<UILabel>().text = LangData.Get("Text_42");
		
		tMid.FindChild("buffname").GetComponent<UILabel>().text = LangData.Get("Text_833");
		tMid.FindChild("buffsubject").GetComponent<UILabel>().text = LangData.Get("Text_834");
			
		tMid.FindChild("btn1").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_43");
		tMid.FindChild("fullbtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_44");
		tMid.FindChild("changebtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_45");
		
		tBottom.FindChild("StartBtn").FindChild("Label").GetComponent<UILabel>().text = LangData.Get("Text_46");
		
		
		if(Hero != null)
			DestroyImmediate(Hero);
		
		MasterData.MasterInfo tempitem =  MasterData.I.GetMasterInfo(SingletonMono<Managers>.I.UserInfo.SelectMasterIndex).Value;
		// The selected master is instantiated under point1, moved with its children to the UI
		// layer, and given scale 80 and z 100 inside that point.
		Hero = Instantiate(Resources.Load(CFunc.SetString("Player/" + tempitem.Resources), typeof(GameObject))) as GameObject;	
		Hero.transform.parent = tMid.FindChild("point1");
		Hero.GetComponent<Player>().UIInit(tempitem.Resources,0,tempitem.Texture,string.Empty);
		CFunc.SetChildLayer(Hero, LayerMask.NameToLayer("UI"));
		Hero.transform.localScale = new Vector3(80,80,80);
		Hero.transform.localPosition = new Vector3(0,0,100);
		
		if(Rival != null)
			DestroyImmediate(Rival);
		
		Rival = Instantiate(Resources.Load(CFunc.SetString("Player/" + rivalInfo.Resources), typeof(GameObject))) as GameObject;	
		Rival.transform.parent =  tMid.FindChild("point2");
		Rival.GetComponent<Player>().UIInit(rivalInfo.Resources,0,rivalInfo.Texture,string.Empty);
		CFunc.SetChildLayer(Rival, LayerMask.NameToLayer("UI"));
		Rival.transform.localScale = new Vector3(80,80,80);
		Rival.transform.localPosition = new Vector3(0,0,100);
		
		// slot advances only for heroes that are drawn, so the cards under card1 sit 45 units
		// apart with no gaps; the third drawn hero lands at x 90.
		int slot = 0;
		
		
		for(int i = 0; i < SingletonMono<Managers>.I.UserInfo.Heros.Count; ++i)
		{
			// Heroes for which CheckSlotNum(0, 0, id) returns -1 or less get no card.
			if(SingletonMono<Managers>.I.UserInfo.CheckSlotNum(0, 0,SingletonMono<Managers>.I.UserInfo.Heros[i].MobAccountID) <= -1)
				continue;
			
			System.Nullable<MobData.MobInfo> mi = MobData.I.GetMobInfo(SingletonMono<Managers>.I.UserInfo.Heros[i].MobIndex);
			
			if(mi != null)
			{
				GameObject t =  Instantiate(Resources.Load("UI/UIResultCardMob")) as GameObject;
				t.transform.parent = tMid.FindChild("card1");
				t.transform.localScale = new Vector3(0.5f,0.5f,0.5f);
				float movex = 45*slot;
				float movey = 0;
				t.transform.localPosition = new Vector3(movex,movey,-1);
				
				Texture icon = Resources.Load(CFunc.SetString("Image/Mon/Mon" + mi.Value.Icon), typeof(Texture)) as Texture;
				t.transform.FindChild("img").GetComponent<UITexture>().mainTexture = icon;
				t.transform.FindChild("img").gameObject.name = mi.Value.Index.ToString();
				t.transform.FindChild("p").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture(mi.Value.eProperty);

				// Each card has seven star children named "0" to "6", and the first Rating of them
				// are shown. Rating 4 lights 0 to 3, and any Rating above 7 shows all seven.
				for(int j = 0; j < 7; ++j)
				{
					if(j < mi.Value.Rating)
						t.transform.FindChild(j.ToString()).gameObject.SetActive(true);
					else
						t.transform.FindChild(j.ToString()).gameObject.SetActive(false);
				}
				// The card object takes the localized mob name, and its img child takes the mob
				// index.
				t.name = LangData.Get(mi.Value.Name);
				slot++;
			}
		}
		
		//몹
		pMobList.Clear();

		// Only the first zone for which GetZoneSetting returns a value is read, because the break
		// ends the search there. Spawn entries with an index of 0 or less are left out.
		for(int i = 0; i < MapData.I.GetMapZoneCount(tInfo.MapIndex); ++i)
		{
			System.Nullable<MapData.ZoneMobInfo> mi = MapData.I.GetZoneSetting(tInfo.MapIndex, i);
			
			if(mi != null)
			{
				for(int j = 0; j < mi.Value.Monster.Count; ++j)
				{
					if(mi.Value.Monster[j].Spawn_MonsterIndex > 0)
						pMobList.Add(mi.Value.Monster[j].Spawn_MonsterIndex);
				}
				break;
			}
		}
		
		for(int i = 0; i < pMobList.Count; ++i)
		{
			System.Nullable<MobData.MobInfo> mi = MobData.I.GetMobInfo(pMobList[i]);
			
			if(mi != null)
			{
				// 몹
				GameObject t =  Instantiate(Resources.Load("UI/UIResultCardMob")) as GameObject;
				t.transform.parent = tMid.FindChild("card2");
				t.transform.localScale = new Vector3(0.5f,0.5f,0.5f);
				// Positions use the list index rather than a count of drawn cards, so a monster
				// index with no MobData entry leaves an empty 45-unit space.
				float movex = 45*i;
				float movey = 0;
				t.transform.localPosition = new Vector3(movex,movey,-1);
				
				Texture icon = Resources.Load(CFunc.SetString("Image/Mon/Mon" + mi.Value.Icon), typeof(Texture)) as Texture;
				t.transform.FindChild("img").GetComponent<UITexture>().mainTexture = icon;
				t.transform.FindChild("img").gameObject.name = mi.Value.Index.ToString();
				t.transform.FindChild("p").GetComponent<UISprite>().spriteName = CFunc.GetUIMobPropertyTexture(mi.Value.eProperty);
				
				for(int j = 0; j < 7; ++j)
				{
					if(j < mi.Value.Rating)
						t.transform.FindChild(j.ToString()).gameObject.SetActive(true);
					else
						t.transform.FindChild(j.ToString()).gameObject.SetActive(false);
				}
				
				t.name = LangData.Get(mi.Value.Name);
			}
		}
	}  
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	/// <summary>
	/// Shared click handler for the panel's buttons; it acts only when the clicked button is named
	/// StartBtn.
	/// </summary>
	public void OnBtnClick()
	{
		if(UIButton.current.gameObject.name.Equals("StartBtn"))
		{
			// Closes open menus for a tournament battle, then writes the battle setup: not a
			// quest, not a boss map, the tournament battle type, and the tournament's map, NPC and
			// league.
			CFunc.GetUICM().AllClose(UIManager.CloseMenuType.TournamentBattle);
			
			SingletonMono<Managers>.I.Map.CurrentTourment = tInfo;		
			
			SingletonMono<Managers>.I.Battle.IsQuest = false;
			
			SingletonMono<Managers>.I.Map.IsBossMap = false;
			SingletonMono<Managers>.I.Battle.MainBattleType = EUtil.BattleType.Tournament;
			
			SingletonMono<Managers>.I.Map.CurrentMapID = tInfo.MapIndex;
			SingletonMono<Managers>.I.Map.CurrentMapNPC = tInfo.NpcIndex;
			SingletonMono<Managers>.I.Map.CurrentLeagueNum = SelectLeague;
			
			CFunc.eGameMode = EUtil.GameMode.BattleReady;

			// The stage change comes after every manager field above is set. It loads the battle
			// zone with the tournament's map image on a black background.
			SingletonMono<Managers>.I.Stage.Next( EUtil.MapType.BattleZone, tInfo.MapImage, EUtil.BGType.Black);
		}
	}	  
	
	/// <summary>
	/// Returns false when no instance is enabled, otherwise the object's own active flag.
	/// </summary>
	public static bool GetActive()
	{
		if(s_inst == null)
			return false;
		return s_inst.gameObject.activeSelf;
	}
	
	/// <summary>
	/// Opening goes through Inst, which creates the panel only if none exists. Closing deactivates
	/// before it destroys: deactivation runs OnDisable at once and clears s_inst, while Destroy
	/// only takes effect at the end of the frame. As a result, GetActive reports false right away.
	/// </summary>
	public static void SetActive(bool bActive)
	{
		UIBattleReady tInst = null;
		
		if(bActive)
		{
			tInst = Inst;
		}
		else
		{
			tInst = s_inst;
			if(tInst)
			{
				if(tInst.gameObject.activeSelf)
					tInst.gameObject.SetActive(false);
				GameObject.Destroy(tInst.gameObject);	
			}
		}
	}
}
