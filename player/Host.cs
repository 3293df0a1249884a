// The host's part, as Unity plays it: loads the first scene, runs frames, takes typed commands and prints the screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Host
{
	public static TextWriter Out = Console.Out;

	// The first scene, LobbyLoading: the Managers object, the Main Camera and UITitleLoading.
	public static void Start()
	{
		Engine.Reset();
		SocketIO.SocketIOComponent.Emitted.Clear();
		SocketIO.SocketIOComponent.OnEmit = (ev, json) => Out.WriteLine("emit " + ev + " " + json);
		Engine.LoadLevel("LobbyLoading");
		Engine.SceneObject("Managers", typeof(Managers));
		Engine.SceneObject("UITitleLoading", typeof(UITitleLoading));
	}

	public static void Frames(int n)
	{
		for (int i = 0; i < n; i++) Engine.Step();
	}

	// One typed command; false on quit.
	public static bool Command(string line)
	{
		string[] a = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		if (a.Length == 0) return true;
		switch (a[0])
		{
			case "quit": return false;
			case "frames": Frames(a.Length > 1 ? int.Parse(a[1]) : 1); break;
			case "screen": Screen(); break;
			case "click": Click(Find(a[1]), a.Length > 2 ? a[2] : "OnBtnClick"); Frames(1); break;
			case "type": Enter(Find(a[1].Split('@')[0]), a.Length > 2 ? a[2] : "", a[1].Contains('@') ? a[1].Split('@')[1] : null); Frames(1); break;
			case "server": Managers.I.Socket.Receive(a[1], a.Length > 2 ? a[2] : null); Frames(1); break;
			default: Out.WriteLine("commands: frames N | click <name or path> [handler] | type <name or path> <text> | server <event> <json> | screen | quit"); break;
		}
		return true;
	}

	static IEnumerable<Transform> Active(Transform t)
	{
		if (!t.gameObject.activeSelf) yield break;
		yield return t;
		foreach (Transform c in t) foreach (Transform d in Active(c)) yield return d;
	}

	static IEnumerable<Transform> All() { return Engine.Roots().SelectMany(g => Active(g.transform)); }

	static string Path(Transform t) { return t.parent == null ? t.name : Path(t.parent) + "/" + t.name; }

	// The last active object whose path is the given one or ends with it (the newest screen stands last).
	public static GameObject Find(string name)
	{
		Func<string, StringComparison, Transform> match = (n, cmp) => All().LastOrDefault(x => { string p = Path(x); return string.Equals(p, n, cmp) || p.EndsWith("/" + n, cmp); });
		// A field's placeholder child is named after the field; its prefab named it as typed, in another case,
		// or without the field's g prefix (gYes: the prefab's "yes").
		string last = name.Substring(name.LastIndexOf('/') + 1);
		Transform t = match(name, StringComparison.Ordinal) ?? match(name, StringComparison.OrdinalIgnoreCase)
			?? match(name.Substring(0, name.Length - last.Length) + "g" + last, StringComparison.OrdinalIgnoreCase);
		// A prefab's button that the code never looks up (only its handler reads its name): the placeholder makes it under its parent.
		if (t == null && name.LastIndexOf('/') > 0) { GameObject p = Find(name.Substring(0, name.LastIndexOf('/'))); if (p != null) t = p.transform.Find(last); }
		if (t != null) { if (!Path(t).EndsWith(name)) t.name = last; }
		else Out.WriteLine("no active object " + name);
		return t ? t.gameObject : null;
	}

	// A button with no onClick of its own is wired as its prefab would be: to the handler of the nearest component above it.
	public static void Click(GameObject go, string handler = "OnBtnClick")
	{
		if (go == null) return;
		UIButton button = go.GetComponents<UIButton>().FirstOrDefault() ?? go.AddComponent<UIButton>();
		if (button.onClick.Count == 0)
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				MonoBehaviour target = t.GetComponents<MonoBehaviour>().FirstOrDefault(m => m.GetType().GetMethod(handler,
					System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null);
				if (target != null) { button.onClick.Add(new EventDelegate(target, handler)); break; }
				// or to a handler of the clicked object (NGUI's UIButtonMessage sends it the button's object).
				MonoBehaviour owner = t.GetComponents<MonoBehaviour>().FirstOrDefault(m => m.GetType().GetMethod(handler, new[] { typeof(GameObject) }) != null);
				if (owner != null) { button.onClick.Add(new EventDelegate(() => owner.GetType().GetMethod(handler, new[] { typeof(GameObject) }).Invoke(owner, new object[] { go }))); break; }
			}
		UICamera.Click(go);
	}

	// `type <name>@<handler> <text>`: an input with no onSubmit of its own is wired to handler, as its prefab would be (OnChange(string) too: NGUI passes null).
	public static void Enter(GameObject go, string text, string handler = null)
	{
		if (go == null) return;
		UIInput input = go.GetComponents<UIInput>().FirstOrDefault() ?? go.AddComponent<UIInput>();
		if (handler != null && input.onSubmit.Count == 0)
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				MonoBehaviour target = t.GetComponents<MonoBehaviour>().FirstOrDefault(m => m.GetType().GetMethods(
					System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic).Any(x => x.Name == handler));
				if (target != null) { input.onSubmit.Add(new EventDelegate(target, handler)); break; }
			}
		input.value = text;
		input.Submit();
	}

	// The active UI tree: each object that shows something, with its label text, sprite and button.
	public static void Screen()
	{
		foreach (Transform t in All())
		{
			string s = "";
			UILabel label = t.GetComponents<UILabel>().FirstOrDefault();
			UISprite sprite = t.GetComponents<UISprite>().FirstOrDefault();
			UIInput input = t.GetComponents<UIInput>().FirstOrDefault();
			if (label != null && !string.IsNullOrEmpty(label.text)) s += " \"" + label.text.Replace("\n", "\\n") + "\"";
			if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName)) s += " sprite=" + sprite.spriteName;
			if (input != null) s += " input=\"" + input.value + "\"";
			if (t.GetComponents<UIButton>().Length > 0) s += " [button]";
			if (s.Length > 0 || t.parent == null) Out.WriteLine(Path(t) + s);
		}
	}

	public static void Main()
	{
		Start();
		string line;
		while ((line = Console.ReadLine()) != null && Command(line)) { }
	}
}
