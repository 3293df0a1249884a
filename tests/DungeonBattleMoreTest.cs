using System.Linq;
using Xunit;
using Xunit.Abstractions;

public class DungeonBattleMoreTest
{
	readonly ITestOutputHelper o;
	public DungeonBattleMoreTest(ITestOutputHelper o) { this.o = o; }

	static void LoginToVillage()
	{
		string ints = string.Join(",", ("UserLevel:12 Gold:5000 Exp:300 Ohoo:100 AccountID:77 QuestNum:1 Difficult:0 LeagueIndex:0 LeagueRank:10 Nation:0 IsGuild:0 GuildIndex:-1 "
			+ "ManufactureStone:0 AllDungeonClearCount:0 IsAllDungeonClear:0 Tier:0 TeamCost:30 SelectMasterIndex:1 ClearChapterIndex:0 ClearDungeonIndex:1 EvolutionStoneBlue:0 "
			+ "EvolutionStoneRed:0 EvolutionStoneOrange:0 EvolutionStoneGreen:0 EvolutionStoneGray:0 FriendShipPoint:0 ReputationPoint:0 ClearTicket:3 RaidCoin:0 DuelCoin:0 "
			+ "DuelScore:0 LikeCount:0 CurrentMasterSkillPoint:2 MaxMasterSkillPoint:5 FirstMasterIndex:1 HeroInvenCount:50").Split(' ').Select(p => "\"" + p.Replace(":", "\":")));
		string tutorial = string.Join(",", Enumerable.Range(1, 13).Select(i => "\"Index_" + i + "\":1"));
		string dungeons = string.Join(",", new[] { 3, 0 }.Select((s, d) => "{\"ChapterIndex\":0,\"DungeonIndex\":" + d + ",\"ClearLevel\":" + s
			+ ",\"IsChapterClear\":0,\"IsChapterGetReward\":0,\"DungeonRotateClearCount\":0,\"DungeonRotateClearIndex\":0}"));
		string heroes = string.Join(",", Enumerable.Range(0, 4).Select(k => "{\"MobAccountID\":" + (1000 + k) + ",\"AccountID\":77,\"MobLevel\":" + (5 + k) + ",\"MaxLevel\":30,\"MobExp\":0,\"MobIndex\":" + (k + 1)
			+ ",\"IsLock\":0,\"EquipItem0\":-1,\"EquipItem1\":-1,\"EquipItem2\":-1,\"PassiveSkillA\":-1,\"PassiveSkillB\":-1,\"PassiveSkillC\":-1,\"PassiveSkillD\":-1}"));
		Game.Start();
		Game.Run("click UITitleLogin/touch OnSubmit", "frames 5", "click GuestBtn", "frames 5",
			"server userlogin {\"e\":0,\"Info\":[{\"AccountID\":77,\"IsNickName\":1,\"BlockState\":0,\"IsOpenServer\":1,\"ServerDate\":\"2026-12-10 12:00:00\"}]}", "frames 2",
			"server userinfo {\"e\":0,\"userinfo\":{\"UserID\":\"guest77\",\"NickName\":\"Hero77\",\"FConnect\":\"\",\"LConnect\":\"\",\"LastField\":\"Village\"," + ints
				+ "},\"ActionPoint\":[{\"CurrentActionPoint\":50,\"MaxActionPoint\":60,\"RemainTime\":100}],\"masterinfo\":[{\"MasterIndex\":1}],\"Tutorial\":[{" + tutorial + "}],"
				+ "\"dungeoninfo\":[" + dungeons + "]}", "frames 2",
			"server herolist {\"d\":[" + heroes + "],\"dd\":[{\"DeckIdx\":0,\"TeamIdx\":0,\"Slot0\":1000,\"Slot1\":1001,\"Slot2\":1002,\"Slot3\":1003,\"LeaderSlot\":1000}]}", "frames 120");
	}

	const string Startcontent = "server startcontent {\"e\":0,\"ActionPoint\":45,\"ContentType\":1,\"CurrentMasterSkillPoint\":2,\"HelpItem\":0,\"CurrentGold\":4990,\"CurrentOhoo\":100}";

	[Fact]
	public void Explore()
	{
		LoginToVillage();
		Game.Run("click DungeonBtn VillageBtnClick", "frames 30", "click UIDungeon/pPanel/0", "frames 30", "click UIDungeonDetail/pPanel/1", "frames 30",
			"click item0", "frames 5", "click StartBtn", "frames 5", Startcontent, "frames 60", "click BattleBottomHUD/autobtn OnBattleBtnClick", "frames 500", "click BattleBottomHUD/autobtn OnBattleBtnClick");
		UIButton cb = Host.Find("HeroBtns/capturebtn").GetComponent<UIButton>();
		for (int f = 0; f < 1500; f++)
		{
			Game.Run("frames 1");
			if (f % 10 == 0) o.WriteLine(f + " turn " + Managers.I.Battle.IsHeroTurnCheck + " " + string.Join(" ", Managers.I.Mob.NowBattleEnemyList.Select(b => b.name + ":" + b.Stat.HP)));
			if (cb.isEnabled) { o.WriteLine("enabled at " + f + " " + string.Join(" ", Managers.I.Mob.NowBattleEnemyList.Select(b => b.name + ":" + b.transform.parent.name + ":" + b.Stat.HP + "/" + b.Stat.MaxHP + ":" + b.gameObject.layer))); break; }
		}
		Game.Run("click HeroBtns/capturebtn CaptureClick", "frames 2");
		o.WriteLine("mode " + CFunc.isCaptureMode + " auto " + CFunc.isAuto + " hunt " + Managers.I.UserInfo.HuntCount + " targets " + string.Join(",", Host.Find("UI/CaptureTargets").transform.Cast<UnityEngine.Transform>().Select(t => t.name + t.GetComponent<UICaptureTarget>())));
		Body m = Managers.I.Mob.NowBattleEnemyList.First(b => !b.IsDie);
		System.Func<UnityEngine.Transform, string> path = null; path = t => t.parent == null ? t.name : path(t.parent) + "/" + t.name;
		o.WriteLine(path(m.transform) + " hud " + path(CFunc.GetHUDC().transform) + " ct " + CFunc.GetHUDC().transform.FindChild("CaptureTargets").childCount + " " + path(CFunc.GetHUDC().transform.FindChild("CaptureTargets").GetChild(0)) + " " + UnityEngine.Camera.main.name);
		o.WriteLine(Host.Find("ENode/" + m.transform.parent.name + "/" + m.name) == m.gameObject ? "found" : "notfound");
		Game.Run("click spawn_06/Mob_Name_6_2", "frames 2");
		o.WriteLine(string.Join(",", UnityEngine.Camera.main.gameObject.animation.Cast<UnityEngine.AnimationState>().Select(a => a.clip.name)));
		o.WriteLine("cam " + CFunc.isCameraAni + " hunt " + Managers.I.UserInfo.HuntCount + " click " + Managers.I.Mob.CheckClickMob);
		Game.Run("frames 90");
		o.WriteLine("mode " + CFunc.isCaptureMode + " die " + m.IsDie + " drop " + Managers.I.Mob.NowBattleDropHero.Count + " fail " + Managers.I.UserInfo.HuntFailCount + " btn " + cb.isEnabled);
		for (int k = 0; k < 2; k++) {
		Game.Run("click HeroBtns/capturebtn CaptureClick", "frames 2", "click spawn_06/Mob_Name_6_2", "frames 2");
		o.WriteLine("cam " + CFunc.isCameraAni + " hunt " + Managers.I.UserInfo.HuntCount + " click " + Managers.I.Mob.CheckClickMob);
		Game.Run("frames 90");
		o.WriteLine("mode " + CFunc.isCaptureMode + " die " + m.IsDie + " drop " + Managers.I.Mob.NowBattleDropHero.Count + " fail " + Managers.I.UserInfo.HuntFailCount + " btn " + cb.isEnabled);
		}
		foreach (var e in UnityEngine.Engine.Exceptions) o.WriteLine(e.ToString());
	}
}
