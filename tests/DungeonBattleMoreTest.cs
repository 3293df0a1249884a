using System.Linq;
using Xunit;

/// <summary>
/// Capture, battle info, skills and giving up inside a dungeon 1-1 battle.
/// </summary>
public class DungeonBattleMoreTest
{
	// A known player (level 12, 5000 gold, master skill points 2/5, heroes 1..4 of levels 5..8 in deck 0 team 0, dungeon 1-0 cleared and 1-1 open)
	// logs in as a guest and reaches the Village.
	static void LoginToVillage()
	{
		// Dungeon 1-0 has 3 stars and 1-1 none, so 1-1 is the one entered.
		Game.ToVillage(77, 12, 5000, 100, Game.Fighter + "dungeoninfo:[" + Game.Dungeon(0, 3) + "," + Game.Dungeon(1, 0) + "]", Game.Heroes());
	}

	// From the Village into the battle of dungeon 1-1, with the ready screen's supports picked (item0 capture, item1 master skill) and the server's entry answer.
	static void EnterBattle(string support, int masterPoint)
	{
		Game.Run("click DungeonBtn VillageBtnClick", "frames 30", "click UIDungeon/pPanel/0", "frames 30", "click UIDungeonDetail/pPanel/1", "frames 30");
		// With no support, the ready screen is left as it is.
		if (support != null) Game.Run("click " + support, "frames 5");
		// The master point count in the answer sets the points the battle starts with. CurrentGold
		// 4990 is 10 below the login's 5000.
		Game.Run("click StartBtn", "frames 5", "server startcontent {\"e\":0,\"ActionPoint\":45,\"ContentType\":1,\"CurrentMasterSkillPoint\":" + masterPoint
			+ ",\"HelpItem\":0,\"CurrentGold\":4990,\"CurrentOhoo\":100}", "frames 60");
	}

	// With capture bought on the ready screen, the auto battle weakens the second zone's dragon; on the heroes' turn the capture button
	// marks it, a tap on it plays the capture camera, and the game's own odds (its rating's table row and its HP) decide the throw.
	[Fact]
	public void CaptureIsThrownAtAWeakenedEnemy()
	{
		LoginToVillage();
		Game.Run("click DungeonBtn VillageBtnClick", "frames 30", "click UIDungeon/pPanel/0", "frames 30", "click UIDungeonDetail/pPanel/1", "frames 30", "click item0", "frames 5");
		// The capture support costs 10 gold, the difference between 5000 and the answer's 4990.
		Assert.Equal("10", Game.Label("UIDungeonBattleReady/tMid/gold"));
		Game.Run("click StartBtn", "frames 5");
		// The seventh argument 1 marks the capture support. Master skill recharge uses the eighth
		// (see GivingUpAfterAMasterSkill).
		Assert.Equal("{\"pN\":\"startcontent\",\"arg\":[77,1,0,0,0,0,1,0]}", Game.LastEmit());
		Game.Run("server startcontent {\"e\":0,\"ActionPoint\":45,\"ContentType\":1,\"CurrentMasterSkillPoint\":2,\"HelpItem\":0,\"CurrentGold\":4990,\"CurrentOhoo\":100}", "frames 60");
		Assert.Equal("Capture_3", Host.Find("HeroBtns/capturebtn/num").GetComponent<UISprite>().spriteName);
		UIButton capture = Host.Find("HeroBtns/capturebtn").GetComponent<UIButton>();
		// The button stays disabled at the start of the battle.
		Assert.False(capture.isEnabled);
		// auto for the first turns, off in the enemies' turn: the heroes' next turn waits with the dragon at 202 of 1550 HP
		Game.Run("click BattleBottomHUD/autobtn OnBattleBtnClick", "frames 1270", "click BattleBottomHUD/autobtn OnBattleBtnClick", "frames 100");
		// Single: only the dragon is left of the second zone's enemies.
		Body dragon = Managers.I.Mob.NowBattleEnemyList.Single();
		Assert.Equal(("Mob_Name_6_2", 202f, 1550f), (dragon.name, dragon.Stat.HP, dragon.Stat.MaxHP));
		Assert.True(capture.isEnabled);
		Game.Run("click HeroBtns/capturebtn CaptureClick", "frames 2");
		Assert.True(CFunc.isCaptureMode);
		Assert.Equal("Mob_Name_6_2", Host.Find("CaptureTargets").transform.GetChild(0).name);
		Game.Run("click spawn_06/Mob_Name_6_2", "frames 2");
		Assert.Equal(dragon, Managers.I.Mob.CheckClickMob);
		// The number sprite drops from Capture_3 to Capture_2 once the throw is made.
		Assert.Equal("Capture_2", Host.Find("HeroBtns/capturebtn/num").GetComponent<UISprite>().spriteName);
		// rating 4: 18% + (1 - 202/1550)^3 * 32% -> 39%, the throw drew 65: it fails, the dragon fights on and the button offers the next throw
		Game.Run("frames 90");
		// A failed throw counts in HuntFailCount and leaves no dropped hero.
		Assert.Equal(1, Managers.I.UserInfo.HuntFailCount);
		Assert.False(dragon.IsDie);
		Assert.Empty(Managers.I.Mob.NowBattleDropHero);
		Assert.False(CFunc.isCaptureMode);
		// The capture targets are removed after the throw.
		Assert.Equal(0, Host.Find("CaptureTargets").transform.childCount);
		Assert.True(capture.isEnabled);
		Assert.Empty(UnityEngine.Engine.Exceptions);
	}

	// In the battle the info screen lists both sides from the tables and the fight, its detail the picked enemy; a hero's skills show in
	// the skill popup, and a tap on an enemy marks it as the heroes' target and shows its info.
	[Fact]
	public void BattleInfoSkillsAndTheTappedEnemy()
	{
		LoginToVillage();
		EnterBattle(null, 2);
		Game.Run("click BattleBottomHUD/battleinfobtn battleInfoBtnClick", "frames 5");
		Assert.Equal("적", Game.Label("UIBattleInfo/enemy/title"));
		Assert.Equal("Lv.2", Game.Label("UIBattleInfo/enemy/4/main/Level"));
		Assert.Equal("icon_05", Host.Find("UIBattleInfo/enemy/5/main/Property").GetComponent<UISprite>().spriteName);
		Assert.Equal("Lv.5", Game.Label("UIBattleInfo/hero/1/main/Level"));
		Assert.Equal("Lv.8", Game.Label("UIBattleInfo/hero/3/main/Level"));
		Assert.Equal("[팀 보너스] 물과 불 외 1개", Game.Label("UIBattleInfo/hero/add/Panel/team"));
		Assert.Equal("리더 스킬이 없습니다.", Game.Label("UIBattleInfo/hero/add/Panel/leader"));
		Assert.False(CFunc.isAuto);
		Game.Run("click UIBattleInfo/enemy/4 OnInfoClick", "frames 5");
		Assert.Equal("Lv.2 아쿠아 슬라임", Game.Label("UIBattleInfoDetail/info/main/Level"));
		Assert.Equal("hp_bar01", Host.Find("UIBattleInfoDetail/info/main/Hpbar/Foreground").GetComponent<UISprite>().spriteName);
		Game.Run("click UIBattleInfoDetail/CloseBtn", "frames 5", "click UIBattleInfo/CloseBtn", "frames 5");
		Assert.False(UIBattleInfo.GetActive());
		Game.Run("click hero0btn OnBattleBtnClick", "frames 10", "click BattleSkill/skills/skillinfobtn SkillBtnPress", "frames 5");
		Assert.Equal("돌 던지기", Game.Label("UISkillPopup/one/Label2"));
		Assert.Equal("돌풍", Game.Label("UISkillPopup/two/Label2"));
		Assert.Equal("MP 소모 4", Game.Label("UISkillPopup/two/Label4"));
		Game.Run("click BattleSkill/skills/skillinfobtn SkillBtnPress", "frames 5", "click BattleSkill/skills/closebtn OnSkillClick", "frames 5");
		Assert.False(UISkillPopup.GetActive());
		Game.Run("click spawn_05/Mob_Name_2_1", "frames 3");
		Assert.Equal("Lv.2 화염 살라만더", Game.Label("UIMobInfo/name"));
		// spawn_05's mob is the second of the enemy list. Its slot becomes the heroes' target.
		Assert.Equal(Managers.I.Mob.NowBattleEnemyList[1].eSlotNum, Managers.I.Mob.SelectEnemyMob);
		// Only one target marker exists after the tap.
		Assert.Single(Host.Find("UI").GetComponentsInChildren<UITarget>());
		Assert.Empty(UnityEngine.Engine.Exceptions);
	}

	// With the master skill recharged on the ready screen, a master skill fired and the battle then left from the menu asks the server
	// to take the skill's points (giveup_dungeon), whose answer the game keeps.
	[Fact]
	public void GivingUpAfterAMasterSkill()
	{
		LoginToVillage();
		EnterBattle("item1", 5);
		// The request is searched among all emits, since later ones follow it.
		Assert.Equal("{\"pN\":\"startcontent\",\"arg\":[77,1,0,0,0,0,0,1]}", SocketIO.SocketIOComponent.Emitted.Last(x => x.data.ToString().Contains("startcontent")).data.ToString());
		// Auto runs the first turns, then is switched off so the master skill is fired by hand.
		Game.Run("click BattleBottomHUD/autobtn OnBattleBtnClick", "frames 330", "click BattleBottomHUD/autobtn OnBattleBtnClick", "frames 1");
		Assert.True(Host.Find("MasterSkills/skillbtn0").GetComponent<UIButton>().isEnabled);
		Game.Run("click MasterSkills/skillbtn0 OnMasterSkillBtn", "frames 150");
		Assert.True(Managers.I.Battle.MasterSkillFire);
		// All 5 points from the entry answer are spent by the one skill.
		Assert.Equal(0, Managers.I.UserInfo.CurrentMasterSkillPoint);
		Game.Run("click BattleBottomHUD/menubtn", "frames 5");
		Assert.Equal("게임을 종료하시겠습니까?", Game.Label("UIPopup/Label2"));
		Game.Run("click UIPopup/yes", "frames 5");
		// Contains over all emits, since other requests may follow the give-up.
		Assert.Contains("{\"pN\":\"giveup_dungeon\",\"arg\":[77,1]}", SocketIO.SocketIOComponent.Emitted.Select(x => x.data.ToString()));
		Game.Run("server giveup_dungeon {\"e\":0,\"CurrentMasterSkillPoint\":1}", "frames 2");
		// The server's count (1) replaces the local 0.
		Assert.Equal(1, Managers.I.UserInfo.CurrentMasterSkillPoint);
		Assert.Empty(UnityEngine.Engine.Exceptions);
	}
}
