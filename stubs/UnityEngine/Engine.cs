// Stand-in for the Unity engine (UnityEngine): the host's hook. Engine.Step() runs one frame, Engine.Reset() ends everything,
// Engine.Roots() lists the scene's root objects, Engine.LoadLevel/SceneObject build a scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public const float FrameTime = 1f / 30f;
		public static readonly List<Exception> Exceptions = new List<Exception>();
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<Timer> invokes = new List<Timer>();
		internal static readonly List<(Object obj, float time)> destroyQueue = new List<(Object, float)>();
		internal static AsyncOperation pendingLevel;
		internal class Timer { public MonoBehaviour owner; public string method; public float due, rate; }
		const BindingFlags All = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		public static GameObject[] Roots() { return objects.Where(g => !g.destroyed && g.transform.parent == null).ToArray(); }

		public static void Step()
		{
			Time.Advance();
			behaviours.RemoveAll(b => b.destroyed);
			objects.RemoveAll(g => g.destroyed);
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.started && mb.awoken && mb.isActiveAndEnabled && !mb.destroyed)
				{
					mb.started = true;
					if (Call(mb, "Start") is IEnumerator e) mb.StartCoroutine(e);
				}
			Each("FixedUpdate");
			Each("Update");
			foreach (Coroutine c in routines.ToArray())
			{
				if (!c.done && (!c.owner || !c.owner.go.activeInHierarchy)) c.done = true;
				if (!c.done && Ready(c)) Advance(c);
			}
			routines.RemoveAll(c => c.done);
			foreach (Timer t in invokes.ToArray())
				if (t.due <= Time.time && invokes.Contains(t))
				{
					if (!t.owner) invokes.Remove(t);
					else t.due += Math.Max(t.rate, FrameTime);
					if (t.owner) Call(t.owner, t.method);
				}
			Each("LateUpdate");
			foreach (var d in destroyQueue.ToArray())
				if (d.time <= Time.time) { destroyQueue.Remove(d); DestroyNow(d.obj); }
			if (pendingLevel != null) { AsyncOperation op = pendingLevel; pendingLevel = null; LoadLevel(op.level); op.done = true; }
		}
		static void Each(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) Call(mb, message);
		}

		// For a test that starts the game anew in the same process (the prefs file is read again, the prefabs made again).
		public static void Reset()
		{
			foreach (GameObject g in Roots()) DestroyNow(g);
			objects.Clear(); behaviours.Clear(); routines.Clear(); invokes.Clear(); destroyQueue.Clear(); Exceptions.Clear();
			pendingLevel = null;
			Application.loadedLevelName = "";
			Resources.loaded.Clear();
			PlayerPrefs.values = null;
			Time.Reset();
			Random.rng = new System.Random(0);
		}

		// Ends the scene: destroys the roots that are not DontDestroyOnLoad and creates the stand-in content of the new one.
		public static void LoadLevel(string name)
		{
			foreach (GameObject g in Roots()) if (!g.keep) DestroyNow(g);
			Application.loadedLevelName = name;
			SceneObject("Main Camera", typeof(Camera)).tag = "MainCamera";
			if (SceneRoots.TryGetValue(name, out string roots)) foreach (string r in roots.Split(' ')) { string[] p = r.Split('/', 2); GameObject g = GameObject.Find("/" + p[0]) ?? SceneObject(p[0]); if (p.Length > 1) Find(g.transform, p[1], true); }
		}

		// The placed roots of a scene that the game's code finds by name (GameObject.Find), as the scene holds them.
		static readonly Dictionary<string, string> SceneRoots = new Dictionary<string, string> { { "Village", "Village3D Npcs InfoValue/Stats 3DUI/player_info/play_info2" },
			// a battle map: the ZoneSetting drum that turns the map, its ground pieces _00.._03 (a/b: a placed child)
			{ "BattleZone_01", "ZoneSetting/BattleZone_01/BattleZone_01_00 ZoneSetting/BattleZone_01/BattleZone_01_01 ZoneSetting/BattleZone_01/BattleZone_01_02 ZoneSetting/BattleZone_01/BattleZone_01_03" },
			{ "ground_boss", "ground_boss_Character_point" },
			// the PvP maps pvp_00..pvp_05: the ZoneSetting and their one ground
			{ "pvp_00", "ZoneSetting/pvp_00/pvp_00_00" }, { "pvp_01", "ZoneSetting/pvp_01/pvp_01_00" }, { "pvp_02", "ZoneSetting/pvp_02/pvp_02_00" },
			{ "pvp_03", "ZoneSetting/pvp_03/pvp_03_00" }, { "pvp_04", "ZoneSetting/pvp_04/pvp_04_00" }, { "pvp_05", "ZoneSetting/pvp_05/pvp_05_00" },
			// the guild battle lobby: the HNode that holds the players' points Point0..Point29
			{ "LobbyGuildBattle", "HNode" },
			// my info's lobby: the point that holds the master and the teams' heroes
			{ "LobbyMain", "lobby_main_character_point" } };

		// A scene's object: a placeholder root holding the given components, as if placed in the scene (all are there before the first Awake).
		public static GameObject SceneObject(string name, params Type[] components)
		{
			GameObject g = new GameObject(name) { placeholder = true, self = false };
			foreach (Type t in components) g.AddComponent(t);
			g.SetActive(true);
			return g;
		}

		internal static string Path(Transform t) { return t.p == null ? t.name : Path(t.p) + "/" + t.name; }

		internal static Transform Find(Transform t, string path, bool create)
		{
			foreach (string part in path.Split('/'))
			{
				Transform n = t.children.Find(c => c.name == part && !c.destroyed);
				if (n == null)
				{
					if (!create) return null;
					n = new GameObject(part, t.go.asset) { placeholder = true, layer = t.go.layer }.transform;
					n.p = t;
					t.children.Add(n);
				}
				t = n;
			}
			return t;
		}

		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		internal static object Call(MonoBehaviour mb, string name, params object[] args)
		{
			Type type = mb.GetType();
			if (!methods.TryGetValue((type, name, args.Length), out MethodInfo m))
			{
				for (Type k = type; k != null && m == null; k = k.BaseType)
				{
					MethodInfo[] ms = k.GetMethods(All).Where(x => x.Name == name && x.GetParameters().Length <= 1).ToArray();
					m = ms.FirstOrDefault(x => x.GetParameters().Length == args.Length) ?? ms.FirstOrDefault();
				}
				methods[(type, name, args.Length)] = m;
			}
			if (m == null) return null;
			try { return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { args.Length > 0 ? args[0] : null }); }
			catch (TargetInvocationException e) { Report(e.InnerException); return null; }
		}
		static void Report(Exception e)
		{
			Exceptions.Add(e);
			Debug.Write(e.ToString(), LogType.Exception);
		}

		internal static void Wake(MonoBehaviour mb)
		{
			mb.awoken = true;
			Call(mb, "Awake");
			if (mb.isActiveAndEnabled && !mb.destroyed) Call(mb, "OnEnable");
		}

		// Runs Awake/OnEnable or OnDisable down the tree of an object whose activeInHierarchy changed; a deactivated behaviour's coroutines end.
		internal static void Activate(GameObject g, bool on)
		{
			if (g.activeInHierarchy != on || g.destroyed) return;
			foreach (Component c in g.comps.ToArray())
				if (c is MonoBehaviour mb && !mb.destroyed)
				{
					if (on && !mb.awoken) Wake(mb);
					else if (mb.awoken && mb.enabled) Call(mb, on ? "OnEnable" : "OnDisable");
					if (!on) routines.ForEach(r => { if (r.owner == mb) r.done = true; });
				}
			foreach (Transform t in g.transform.children.ToArray()) if (t.go.self) Activate(t.go, on);
		}

		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject g)
			{
				if (g.activeInHierarchy) { g.self = false; Activate(g, false); }
				Kill(g);
				g.transform.p?.children.Remove(g.transform);
			}
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb && mb.awoken) { if (mb.isActiveAndEnabled) Call(mb, "OnDisable"); Kill(mb); }
				c.go.comps.Remove(c);
				c.destroyed = true;
			}
			else obj.destroyed = true;
		}
		static void Kill(GameObject g)
		{
			foreach (Transform t in g.transform.children.ToArray()) Kill(t.go);
			foreach (Component c in g.comps.ToArray())
			{
				if (c is MonoBehaviour mb && mb.awoken) Kill(mb);
				c.destroyed = true;
			}
			g.destroyed = true;
		}
		static void Kill(MonoBehaviour mb)
		{
			Call(mb, "OnDestroy");
			mb.destroyed = true;
			routines.ForEach(r => { if (r.owner == mb) r.done = true; });
			invokes.RemoveAll(i => i.owner == mb);
		}

		internal static Coroutine Run(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, done = routine == null };
			if (c.done) return c;
			if (!owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				c.done = true;
				return c;
			}
			c.stack.Add(routine);
			routines.Add(c);
			Advance(c);
			return c;
		}
		static bool Ready(Coroutine c)
		{
			switch (c.wait)
			{
				case WaitForSeconds _: return Time.time >= c.until;
				case Coroutine k: return k.done;
				case AsyncOperation a: return a.isDone;
				case WWW w: return w.isDone;
				default: return Time.frameCount > c.frame;
			}
		}
		static void Advance(Coroutine c)
		{
			while (!c.done)
			{
				IEnumerator top = c.stack[c.stack.Count - 1];
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Report(e); c.done = true; return; }
				if (!more)
				{
					c.stack.RemoveAt(c.stack.Count - 1);
					c.done = c.stack.Count == 0;
					continue;
				}
				if (top.Current is IEnumerator nested) { c.stack.Add(nested); continue; }
				c.wait = top.Current;
				c.frame = Time.frameCount;
				if (c.wait is WaitForSeconds w) c.until = Time.time + w.seconds;
				return;
			}
		}

		// Instantiate: a deep copy of the tree; components re-created with their serialized fields copied and references into the tree remapped.
		internal static Object Clone(Object o)
		{
			GameObject src = o as GameObject ?? (o as Component)?.go;
			if (src == null)
			{
				Object copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);
				copy.destroyed = false;
				copy.name = o.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = Copy(src, null, map);
			root.name = src.name + "(Clone)";
			root.transform.localPosition = src.transform.position;
			root.transform.localRotation = src.transform.rotation;
			foreach (KeyValuePair<Object, Object> e in map.ToArray())
				if (e.Key is Component c && !(c is Transform)) CopyFields(c, e.Value, map, 0);
			Activate(root, true);
			return map[o];
		}
		static GameObject Copy(GameObject s, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject d = new GameObject(s.name, false) { tag = s.tag, layer = s.layer, self = s.self, placeholder = s.placeholder };
			map[s] = d;
			map[s.transform] = d.transform;
			d.transform.localPosition = s.transform.localPosition;
			d.transform.localRotation = s.transform.localRotation;
			d.transform.localScale = s.transform.localScale;
			if (parent != null) { d.transform.p = parent; parent.children.Add(d.transform); }
			foreach (Component c in s.comps)
				if (!(c is Transform))
				{
					Component n = (Component)Activator.CreateInstance(c.GetType(), true);
					n.go = d;
					d.comps.Add(n);
					map[c] = n;
					if (n is Behaviour b) b.enabled = ((Behaviour)c).enabled;
					if (n is MonoBehaviour mb) behaviours.Add(mb);
				}
			foreach (Transform t in s.transform.children) Copy(t.go, d.transform, map);
			return d;
		}
		// As Unity serializes: plain values, engine objects (remapped into the copy), arrays and lists of these, [Serializable] classes (copied).
		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			for (Type k = src.GetType(); k != typeof(MonoBehaviour) && k != typeof(Behaviour) && k != typeof(Component) && k != typeof(object); k = k.BaseType)
				foreach (FieldInfo f in k.GetFields(All))
					if (Serialized(f, k) && Serializable(f.FieldType)) f.SetValue(dst, Remap(f.GetValue(src), map, depth));
		}
		// As Unity's serializer leaves them on a new component of the game: no null string, array, list or [Serializable] object.
		internal static void Init(object o, int depth)
		{
			for (Type k = o.GetType(); k.Assembly != typeof(Engine).Assembly && k != typeof(object); k = k.BaseType)
				foreach (FieldInfo f in k.GetFields(All))
				{
					Type t = f.FieldType;
					if (!Serialized(f, k) || !Serializable(t) || f.GetValue(o) != null || typeof(Object).IsAssignableFrom(t) || t.IsValueType || depth >= 7) continue;
					object v = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : New(t);
					f.SetValue(o, v);
					if (!(v is string || v is IList)) Init(v, depth + 1);
				}
		}
		static object New(Type t)
		{
			return t.GetConstructor(All & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
		}
		static bool Serializable(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || !t.IsAbstract && !t.IsInterface
				&& !typeof(Delegate).IsAssignableFrom(t) && (t.Assembly == typeof(Engine).Assembly || t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly);
		}
		static object Remap(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v is Object o) return map.TryGetValue(o, out Object n) ? n : o;
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Array a)
			{
				Array b = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < b.Length; i++) b.SetValue(Remap(a.GetValue(i), map, depth), i);
				return b;
			}
			if (v is IList l)
			{
				IList m = (IList)Activator.CreateInstance(v.GetType());
				foreach (object x in l) m.Add(Remap(x, map, depth));
				return m;
			}
			if (depth >= 7) return null;
			object c = New(v.GetType());
			CopyFields(v, c, map, depth + 1);
			return c;
		}

		// Null serialized fields of a GameObject or Component type, on a placeholder, get a child named after the field;
		// a field of the type of a component being filled above gets that component (a prefab's back-reference).
		static readonly List<Component> filling = new List<Component>();
		// Prefabs whose script has another name than the prefab: prefab -> the script's class.
		internal static readonly Dictionary<string, string> PrefabScripts = new Dictionary<string, string> { { "UIQustionPopup", "UIQuestionPopup" } };
		// The array fields whose parts the game's code reads by name or position, as their prefabs hold them: "Class.field" -> the child paths.
		static readonly Dictionary<string, string> PrefabArrays = new Dictionary<string, string>
		{
			{ "UIItem3.ChildTrans", "0 1 2" }, { "UIDungeonBattleReady.BuffItems", "tMid/item0 tMid/item1" },
			{ "UIItemList.items", "Top/Equip0 Top/Equip1 Top/Equip2" },
			{ "UIMailNoticePopup.items", "items/0 items/1 items/2 items/3 items/4" }, { "UIMailBox.Btns", "Top/0 Top/1 Top/2 Top/3" },
			{ "UIHeroBookInfo.activeSkills", "skill0 skill1" },
			{ "UITeamSetting.teamButtons", "0TopL 1TopL 2TopL" },
			{ "UIUserInfo.HeroBtn", "Center/Btn0 Center/Btn1 Center/Btn2 Center/Btn3" }, { "UIUserInfo.Btns", "Bottom/OneBtn Bottom/TwoBtn Bottom/ThreeBtn" },
			{ "UIDeckSetting.DeckBtns", "Deck1Btn Deck2Btn Deck3Btn" }, { "UIDeckSetting.TeamBtns", "Team1 Team2 Team3" },
			{ "UICardInfos.items", "Top/Items/Equip0 Top/Items/Equip1 Top/Items/Equip2" }, { "UICardInfos.activeSkills", "Top/Skills/skill0 Top/Skills/skill1" },
			{ "UIPopupInfo.items", "Items/Equip0 Items/Equip1 Items/Equip2" }, { "UIPopupInfo.activeSkills", "Skills/skill0 Skills/skill1" },
			{ "UIDailyDungeonBattleReady.Days", "Days/1 Days/2 Days/3 Days/4 Days/5 Days/6 Days/7" }, { "UIPieceDungeon.Points", "Points/0 Points/1" },
			{ "UIPieceDungeonBattleReady.activeSkills", "tTop/Skills/skill0 tTop/Skills/skill1" },
			{ "UICardLevelup.CardlevelupBtns", "DetailTop/Cards/0 DetailTop/Cards/1 DetailTop/Cards/2 DetailTop/Cards/3 DetailTop/Cards/4 DetailTop/Cards/5" },
			{ "UIManufactureList.activeSkills", "tInfo/Skills/skill0 tInfo/Skills/skill1" }, { "UITimeBonus.progressbars", "Bonus/Bar0 Bonus/Bar1 Bonus/Bar2 Bonus/Bar3" },
			{ "UIBossRaidInfo.Team", "Team0 Team1 Team2" },
		};
		// The prefab's event wiring that the code never sets: "Class" -> "path>Method" for the end of a tween (stopped until the code
		// starts it) or, "path>UIToggle>Method", for a toggle's change.
		static readonly Dictionary<string, string> PrefabEvents = new Dictionary<string, string>
		{
			{ "UICardLevelup", "DetailTop/Cards/0>SetAniFinish DetailTop/Cards/1>SetAniFinish DetailTop/Cards/2>SetAniFinish DetailTop/Cards/3>SetAniFinish DetailTop/Cards/4>SetAniFinish DetailTop/Cards/5>SetAniFinish LevelupEffect>LevelupEffectEnd" },
			{ "UICardTranscendence", "DetailTop/point>SetAniFinish" }, { "UIResultPiece", "Ani>AniFinish" },
			{ "UISellPopup", "t0/Toggle>UIToggle>Notify1 t1/Toggle>UIToggle>Notify2 t2/Toggle>UIToggle>Notify3 t3/Toggle>UIToggle>Notify4 checklevel>UIToggle>NotifyLevel" },
			{ "UIItemEffect", "Ani>EndAni" },
		};
		// The prefabs whose animation plays by itself as they come (Play Automatically): their end event above comes at its end.
		static readonly HashSet<string> PrefabAutoPlay = new HashSet<string> { "UIItemEffect" };
		// The game's parts that a prefab places on its children: "Class" -> "path>Part.field>box" (the part's GameObject field holds the child box).
		static readonly Dictionary<string, string> PrefabParts = new Dictionary<string, string>
		{
			{ "UI", "Village/top/Month>UIMonthListener.infobox>MonthData Village/top/TimeEvent>UITimeEventListener.infobox>TimeEventData" },
		};
		// Plain values that a prefab sets and the game's code divides, counts or waits by: "Class.field" -> the value
		// (a mob's clips: one hit event each, half a second long, so that the hit comes before the clip's end).
		static readonly Dictionary<string, object> PrefabValues = new Dictionary<string, object>
		{
			{ "Anim.AttackEventCnt", 1 }, { "Anim.Skill0EventCnt", 1 }, { "Anim.Skill1EventCnt", 1 }, { "Anim.ActionTime", 0.5f }, { "Anim.AttackTime", 0.5f },
			{ "Anim.DefenceTime", 0.5f }, { "Anim.HitTime", 0.5f }, { "Anim.HitDownTime", 0.5f }, { "Anim.Skill00Time", 0.5f }, { "Anim.Skill01Time", 0.5f }, { "Anim.WinTime", 0.5f },
		};
		internal static void Fill(Component c)
		{
			if (c.GetType().Assembly == typeof(Engine).Assembly) return;
			filling.Add(c);
			for (Type k = c.GetType(); k.Assembly != typeof(Engine).Assembly; k = k.BaseType)
				foreach (FieldInfo f in k.GetFields(All))
					if (PrefabValues.TryGetValue(k.Name + "." + f.Name, out object value)) f.SetValue(c, value);
					else if (Serialized(f, k) && (f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType)) && f.GetValue(c) == null)
					{
						f.SetValue(c, filling.LastOrDefault(f.FieldType.IsInstanceOfType) ?? Part(c.transform, f.Name, f.FieldType));
					}
					else if (f.FieldType.IsArray && f.GetValue(c) is Array && ((Array)f.GetValue(c)).Length == 0 && PrefabArrays.TryGetValue(k.Name + "." + f.Name, out string paths))
					{
						string[] ps = paths.Split(' ');
						Array b = Array.CreateInstance(f.FieldType.GetElementType(), ps.Length);
						for (int i = 0; i < ps.Length; i++) b.SetValue(Part(c.transform, ps[i], f.FieldType.GetElementType()), i);
						f.SetValue(c, b);
					}
			if (PrefabEvents.TryGetValue(c.GetType().Name, out string events))
				foreach (string e in events.Split(' '))
				{
					string[] pm = e.Split('>');
					GameObject g = Find(c.transform, pm[0], true).go;
					EventDelegate d = new EventDelegate((MonoBehaviour)c, pm[pm.Length - 1]);
					if (pm.Length > 2) g.GetComponent<UIToggle>().onChange.Add(d);
					else { UITweener t = g.GetComponents<UITweener>().FirstOrDefault() ?? g.AddComponent<TweenPosition>(); t.enabled = PrefabAutoPlay.Contains(c.GetType().Name); t.onFinished.Add(d); }
				}
			if (PrefabParts.TryGetValue(c.GetType().Name, out string parts))
				foreach (string e in parts.Split(' '))
				{
					string[] pm = e.Split('>'), tf = pm[1].Split('.');
					GameObject g = Find(c.transform, pm[0], true).go;
					Component part = g.AddComponent(c.GetType().Assembly.GetType(tf[0]));
					part.GetType().GetField(tf[1]).SetValue(part, Part(g.transform, pm[2], typeof(GameObject)));
				}
			filling.Remove(c);
		}
		// The placeholder's part at a path: its GameObject, or its component of that type.
		static object Part(Transform root, string path, Type type)
		{
			GameObject g = Find(root, path, true).go;
			return type == typeof(GameObject) ? g : (object)g.GetComponent(type);
		}
		static bool Serialized(FieldInfo f, Type k)
		{
			return !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || k.Assembly == typeof(Engine).Assembly || f.IsDefined(typeof(SerializeField), true));
		}
	}
}
