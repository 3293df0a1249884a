using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the game as the player does and drives it with its commands.
public static class Game
{
	/// <summary>
	/// Starts a new game; every earlier game's state is thrown away first, so a test calls this (or
	/// ToVillage) before any other command.
	/// </summary>
	public static StringWriter Start(int frames = 600)
	{
		StringWriter output = new StringWriter();
		Host.Out = output;
		// The game before ends (its screens close with the state they knew), then
		// a new process for the game: its static state as at load (taken before the first game ran), and a new device.
		Engine.Reset();
		// The exit hook is added once, on the first start, because only then is device still null.
		if (device == null) System.AppDomain.CurrentDomain.ProcessExit += (s, e) => Delete();
		// Runs before the path is set, so the first start deletes nothing; later starts empty the
		// same folder, since the path is kept.
		Delete();
		Application.persistentDataPath = device = device ?? Path.Combine(Path.GetTempPath(), "game-test-" + System.Guid.NewGuid().ToString("N"));
		// The static fields are captured only once, on the first start, and then restored on every
		// start. Const and readonly fields are neither captured nor restored. Fields of open
		// generic types are skipped, since they can't be read without type arguments.
		if (initial == null)
			initial = typeof(Managers).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
				.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				.Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, Copy(f.GetValue(null)))).ToList();
		// Copies again on restore, so a game that changes a restored list or dictionary leaves the
		// snapshot as it was for the next game.
		foreach ((FieldInfo f, object v) in initial) f.SetValue(null, Copy(v));
		Banner = false;
		Host.Start();
		// The scene gets 600 frames by default before the first command runs.
		Host.Frames(frames);
		return output;
	}

	static List<(FieldInfo, object)> initial;

	// The device's folder, one for every game (NetUtil keeps the first game's path): the game before's files go when the next game starts, the folder when the tests end.
	static string device;

	static void Delete() { if (device != null && Directory.Exists(device)) Directory.Delete(device, true); }

	// A collection anew with the same items; other values as they are.
	static object Copy(object v)
	{
		// A shallow copy: the new collection holds the same item objects. Strings and arrays are
		// left out of this branch, and so are collections without a parameterless constructor.
		if (v is IEnumerable items && !(v is string) && !v.GetType().IsArray && v.GetType().GetConstructor(System.Type.EmptyTypes) != null)
		{
			object c = System.Activator.CreateInstance(v.GetType());
			if (c is IDictionary d) foreach (DictionaryEntry e in (IDictionary)v) d.Add(e.Key, e.Value);
			else if (c is IList l) foreach (object x in items) l.Add(x);
			return c;
		}
		// Arrays are cloned one level deep. Any other object is returned as the same reference, so
		// changes made to it carry over from game to game.
		return v is System.Array a ? a.Clone() : v;
	}

	public static void Run(params string[] commands)
	{
		foreach (string c in commands) Host.Command(c);
	}

	public static string Label(string path) { return Host.Find(path).GetComponent<UILabel>().text; }

	/// <summary>
	/// Throws if the game has sent nothing yet.
	/// </summary>
	public static string LastEmit() { return SocketIO.SocketIOComponent.Emitted.Last().data.ToString(); }

	/// <summary>
	/// The name is matched with its closing quote, so "giftfriend" doesn't match a "giftfriendall"
	/// request.
	/// </summary>
	public static bool Emitted(string pN) { return SocketIO.SocketIOComponent.Emitted.Any(e => e.data.ToString().Contains("\"pN\":\"" + pN + "\"")); }

	public static string Popup() { return Label("UIPopup/Label2"); }

	// A server answer of <ev> with the error <code> shows the game's error popup with that code's text.
	public static void ServerError(string ev, string code, int frames = 2)
	{
		// The code goes in unquoted, as a JSON number.
		Run("server " + ev + " {\"e\":" + code + "}", "frames " + frames);
		Assert.True(UIPopup.GetActive(), ev);
		Assert.Equal(LangData.Get("Text_38"), Label("UIPopup/Label1"));
		Assert.Equal(LangData.GetError(code), Popup());
	}

	// The battle runs on auto (the auto button stays on from battle to battle) until the game asks the server for <end>.
	public static void AutoBattle(string end)
	{
		Run("frames 60");
		// The button is clicked only while auto is off, so it never gets a second click while auto
		// is already on.
		if (!CFunc.isAuto) Run("click BattleBottomHUD/autobtn OnBattleBtnClick");
		// Waits at most 200 × 10 frames and then returns without failing, even if <end> was never
		// sent.
		for (int i = 0; i < 200 && !LastEmit().Contains(end); i++) Run("frames 10");
	}

	// A known player (guest<account>, Hero<account>) reaches the Village: the title's guest login, the server's userlogin, userinfo and herolist, then <after>.
	public static void ToVillage(int account, int level, int gold, int ohoo, string fields = "", string herolist = "{\"d\":[],\"dd\":[]}", params string[] after)
	{
		Start();
		Login(account, level, gold, ohoo, fields, herolist, after);
	}

	// The same in a game started.
	public static void Login(int account, int level, int gold, int ohoo, string fields = "", string herolist = "{\"d\":[],\"dd\":[]}", params string[] after)
	{
		// Each "frames" gives the scene time to act on the step before it. The 120 frames at the
		// end let the Village load before the banner is checked.
		Run("click UIAgree/InfoAgree/CheckBoxInfo", "click UIAgree/PersonAgree/CheckBoxPerson", "click UIAgree/OkBtn", "click UITitleLogin/touch OnSubmit", "frames 5", "click GuestBtn", "frames 5",
			"server userlogin {\"e\":0,\"Info\":[{\"AccountID\":" + account + ",\"IsNickName\":1,\"BlockState\":0,\"IsOpenServer\":1,\"ServerDate\":\"2026-12-10 12:00:00\"}]}", "frames 2",
			"server userinfo " + UserInfo(account, level, gold, ohoo, fields), "frames 2", "server herolist " + herolist, "frames 120");
		// With Banner left false, an open banner is closed, so <after> starts in a bare Village.
		if (!Banner) CloseBanner();
		Run(after);
	}

	// A test that wants the Village's first banner (Event_Banner) open sets this before the login; each game starts without it.
	public static bool Banner;

	// The banner open (the Village shows it first to a player above level 1): the server's limited products answered, it is closed as a player does.
	public static void CloseBanner()
	{
		// A player at level 1 or a closed banner leaves nothing to do.
		if (!UIBanner.GetActive()) return;
		Run("server limitproductlist {\"e\":0,\"Product_LimitList\":[]}", "frames 10", "click UIBanner/CloseBtn", "frames 120");
	}

	// The userinfo of a known player: its defaults with <fields> over them ("Key:value,...", keys quoted or not; a value left empty drops its key),
	// a scalar in the userinfo, an array or object beside it.
	public static string UserInfo(int account, int level, int gold, int ohoo, string fields = "")
	{
		// <fields> comes after the defaults, so a key given again replaces the default in its
		// place. For example, "Nation:0," keeps Nation where it was with the value 0.
		List<(string k, string v)> m = Members("UserID:\"guest" + account + "\",NickName:\"Hero" + account + "\",FConnect:\"\",LConnect:\"\",LastField:\"Village\",UserLevel:" + level + ",Gold:" + gold
			+ ",Exp:0,Ohoo:" + ohoo + ",AccountID:" + account + ",QuestNum:1,Difficult:0,LeagueIndex:0,LeagueRank:1,Nation:1,IsGuild:0,GuildIndex:-1,ManufactureStone:0,AllDungeonClearCount:0,"
			+ "IsAllDungeonClear:0,Tier:0,TeamCost:30,SelectMasterIndex:1,ClearChapterIndex:0,ClearDungeonIndex:0,EvolutionStoneBlue:0,EvolutionStoneRed:0,EvolutionStoneOrange:0,EvolutionStoneGreen:0,"
			+ "EvolutionStoneGray:0,FriendShipPoint:0,ReputationPoint:0,ClearTicket:0,RaidCoin:0,DuelCoin:0,DuelScore:0,LikeCount:0,CurrentMasterSkillPoint:0,MaxMasterSkillPoint:5,FirstMasterIndex:1,"
			+ "HeroInvenCount:50,ActionPoint:[{\"CurrentActionPoint\":50,\"MaxActionPoint\":60,\"RemainTime\":100}],masterinfo:[{\"MasterIndex\":1}],Tutorial:[{"
			+ string.Join(",", Enumerable.Range(1, 13).Select(i => "\"Index_" + i + "\":1")) + "}]," + fields);
		// The empty value is tested before p.v[0] is read. A value starting with [ or { is nested:
		// "ActionPoint:[...]" goes beside userinfo, while "Gold:1000" goes inside it.
		string Join(bool nested) => string.Join(",", m.Where(p => p.v != "" && "[{".Contains(p.v[0]) == nested).Select(p => "\"" + p.k + "\":" + p.v));
		return "{\"e\":0,\"userinfo\":{" + Join(false) + "}," + Join(true) + "}";
	}

	// A player who has fought (the userinfo's fields of the dungeon tests).
	public const string Fighter = "Exp:300,LeagueRank:10,Nation:0,ClearDungeonIndex:1,ClearTicket:3,CurrentMasterSkillPoint:2,";

	// Hana of the village tests: her likes, fame and duel score, 25/60 action points, no master skill points.
	public const string Villager = "NickName:\"Hana\",FConnect:\"2026-01-01\",LConnect:\"2026-12-10\",Exp:340,LeagueRank:2,ManufactureStone:3,Tier:1,FriendShipPoint:5,ReputationPoint:40,"
		+ "ClearTicket:2,DuelScore:1200,LikeCount:4,MaxMasterSkillPoint:0,ActionPoint:[{\"CurrentActionPoint\":25,\"MaxActionPoint\":60,\"RemainTime\":300}],";

	// A dungeon of chapter 0 as the server's userinfo lists it: its stars and the chapter's rotation clears.
	public static string Dungeon(int dungeon, int stars, int rotations = 0)
	{
		return "{\"ChapterIndex\":0,\"DungeonIndex\":" + dungeon + ",\"ClearLevel\":" + stars + ",\"IsChapterClear\":0,\"IsChapterGetReward\":0,\"DungeonRotateClearCount\":" + rotations
			+ ",\"DungeonRotateClearIndex\":0}";
	}

	public const string Stones = "EvolutionStoneBlue:4,EvolutionStoneRed:1,EvolutionStoneOrange:2,EvolutionStoneGreen:3,EvolutionStoneGray:5,";

	// Daily 2/5 entries unless told, piece dungeon 1 at 1/3 (easy cleared) and 2 at 3/3, 7 pieces of mob 5.
	public static string Dungeons(int dailyJoins = 2)
	{
		return "DailyDungeonInfo:{\"MaxJoinCount\":5,\"JoinCount\":" + dailyJoins + ",\"VideoCount\":1},HeroPiece:[{\"MobIndex\":5,\"Count\":7}],"
			+ "PieceDungeonInfo:[{\"DungeonIndex\":1,\"MaxJoinCount\":3,\"JoinCount\":1,\"IsEasyClear\":1,\"IsNormalClear\":0,\"IsHardClear\":0},"
			+ "{\"DungeonIndex\":2,\"MaxJoinCount\":3,\"JoinCount\":3,\"IsEasyClear\":1,\"IsNormalClear\":1,\"IsHardClear\":0}],";
	}

	// A sticker of the item list.
	public static string Sticker(int serial, int index, int category, int rating, int equip, int a1, int a2, int p1)
	{
		return "{\"SerialNumber\":" + serial + ",\"ItemIndex\":" + index + ",\"Category\":" + category + ",\"Rating\":" + rating + ",\"Name\":\"Item_Name_" + index
			+ "\",\"IsEquip\":" + equip + ",\"StatAbilitySetIndex1\":" + a1 + ",\"StatAbilitySetIndex2\":" + a2 + ",\"PassiveAbilitySetIndex1\":" + p1
			+ ",\"PassiveAbilitySetIndex2\":-1,\"PassiveAbilitySetIndex3\":-1}";
	}

	// The rival Bob (level 16, score 1300, master 2) with one hero in each of its three teams, as asked for a duel of <type>.
	public static string RivalDeck(int type)
	{
		// Hero 901 + t is both the only hero and the leader of team t. The heroes belong to
		// account 22.
		return "{\"e\":0,\"type\":" + type + ",\"userinfo\":[{\"AccountID\":22,\"NickName\":\"Bob\",\"Nation\":1,\"DuelScore\":1300,\"Tier\":2,\"SelectMasterIndex\":2,"
			+ "\"UserLevel\":16,\"ReputationPoint\":30,\"LikeCount\":3}],\"guildinfo\":[{\"IsGuild\":0}],\"herolist\":[" + string.Join(",", Hero(901, 2, 3, 22), Hero(902, 3, 3, 22), Hero(903, 4, 3, 22))
			+ "],\"deckinfo\":[" + string.Join(",", Enumerable.Range(0, 3).Select(t => "{\"TeamIdx\":" + t + ",\"Slot0\":" + (901 + t) + ",\"Slot1\":-1,\"Slot2\":-1,\"Slot3\":-1,\"LeaderSlot\":" + (901 + t) + "}"))
			+ "],\"itemlist\":[]}";
	}

	// Piece dungeons 1..<count>, each of <cleared> entries of 3 and its easy level cleared so often.
	public static string Pieces(int count, int cleared = 0)
	{
		return "PieceDungeonInfo:[" + string.Join(",", Enumerable.Range(1, count).Select(i => "{\"DungeonIndex\":" + i + ",\"MaxJoinCount\":3,\"JoinCount\":" + cleared + ",\"IsEasyClear\":" + cleared
			+ ",\"IsNormalClear\":0,\"IsHardClear\":0}")) + "],";
	}

	// The Village's townstate: the boss found (-1 none) and its seconds left, nothing new.
	public static string TownState(int bossIndex = -1, int remainSec = 0)
	{
		// This returns a whole "server townstate" command, not just the JSON, so it goes straight
		// to Run.
		return "server townstate {\"e\":0,\"BossRaid\":{\"BossIndex\":" + bossIndex + ",\"RemainSec\":" + remainSec + ",\"IsFriendNew\":0},\"GameState\":{\"IsNewPost\":0,\"IsRequestFriend\":0,\"IsPvPCount\":0,\"IsFreeProduct\":0,\"IsEvent\":0}}";
	}

	// An object's members in order, a later one of the same key in the place of the first.
	static List<(string k, string v)> Members(string body)
	{
		List<(string k, string v)> m = new List<(string, string)>();
		int depth = 0, from = 0;
		bool quoted = false;
		for (int i = 0; i <= body.Length; i++)
		{
			// The end of the body counts as a comma, so the last member is kept even without a
			// trailing comma.
			char c = i < body.Length ? body[i] : ',';
			// A quote with a backslash before it doesn't toggle quoting, so a \" inside a string
			// value stays in that value.
			if (c == '"' && (i == 0 || body[i - 1] != '\\')) quoted = !quoted;
			else if (!quoted && (c == '[' || c == '{')) depth++;
			else if (!quoted && (c == ']' || c == '}')) depth--;
			else if (!quoted && depth == 0 && c == ',')
			{
				string p = body.Substring(from, i - from);
				from = i + 1;
				// Skips the empty piece left by a trailing comma, or by an empty <fields>.
				if (p.Trim() == "") continue;
				// For a quoted key the colon is found just after its closing quote; otherwise it
				// is the first colon. An unquoted key therefore can't hold a colon, though its
				// value can, as in a time like 12:00:00.
				int colon = p[0] == '"' ? p.IndexOf("\":") + 1 : p.IndexOf(':');
				string k = p.Substring(0, colon).Trim().Trim('"'), v = p.Substring(colon + 1).Trim();
				int at = m.FindIndex(x => x.k == k);
				// A repeated key keeps the first one's position and takes the later value.
				if (at < 0) m.Add((k, v)); else m[at] = (k, v);
			}
		}
		return m;
	}

	// A hero of the herolist, and a team of deck 0 (its slots after the first empty).
	public static string Hero(int id, int index, int level, int account = 77, int maxLevel = 30, int exp = 0, int item = -1)
	{
		return "{\"MobAccountID\":" + id + ",\"AccountID\":" + account + ",\"MobLevel\":" + level + ",\"MaxLevel\":" + maxLevel + ",\"MobExp\":" + exp + ",\"MobIndex\":" + index
			+ ",\"IsLock\":0,\"EquipItem0\":" + item + ",\"EquipItem1\":-1,\"EquipItem2\":-1,\"PassiveSkillA\":-1,\"PassiveSkillB\":-1,\"PassiveSkillC\":-1,\"PassiveSkillD\":-1}";
	}

	public static string Team(int team, int leader, params int[] slots)
	{
		// Slots past those given are -1, and only the first four are used. The leader is a hero
		// id, not a slot number.
		return "{\"DeckIdx\":0,\"TeamIdx\":" + team + string.Concat(Enumerable.Range(0, 4).Select(i => ",\"Slot" + i + "\":" + (i < slots.Length ? slots[i] : -1))) + ",\"LeaderSlot\":" + leader + "}";
	}

	public static string HeroList(IEnumerable<string> heroes, params string[] teams) { return "{\"e\":0,\"d\":[" + string.Join(",", heroes) + "],\"dd\":[" + string.Join(",", teams) + "]}"; }

	// Heroes 1000.. (mobs 1.., levels 5.. unless one level for all) of the account, all in team 0 of deck 0.
	public static string Heroes(int account = 77, int count = 4, int level = 0)
	{
		// For example, count 4 gives heroes 1000..1003 with mobs 1..4 at levels 5..8, led by 1000.
		return HeroList(Enumerable.Range(0, count).Select(k => Hero(1000 + k, k + 1, level > 0 ? level : 5 + k, account)), Team(0, 1000, Enumerable.Range(1000, count).ToArray()));
	}
}
