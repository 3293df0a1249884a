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
	public static StringWriter Start(int frames = 600)
	{
		StringWriter output = new StringWriter();
		Host.Out = output;
		// The game before ends (its screens close with the state they knew), then
		// a new process for the game: its static state as at load (taken before the first game ran), and a new device.
		Engine.Reset();
		Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "game-test-" + System.Guid.NewGuid().ToString("N"));
		if (initial == null)
			initial = typeof(Managers).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters)
				.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
				.Where(f => !f.IsLiteral && !f.IsInitOnly).Select(f => (f, Copy(f.GetValue(null)))).ToList();
		foreach ((FieldInfo f, object v) in initial) f.SetValue(null, Copy(v));
		Host.Start();
		Host.Frames(frames);
		return output;
	}

	static List<(FieldInfo, object)> initial;

	// A collection anew with the same items; other values as they are.
	static object Copy(object v)
	{
		if (v is IEnumerable items && !(v is string) && !v.GetType().IsArray && v.GetType().GetConstructor(System.Type.EmptyTypes) != null)
		{
			object c = System.Activator.CreateInstance(v.GetType());
			if (c is IDictionary d) foreach (DictionaryEntry e in (IDictionary)v) d.Add(e.Key, e.Value);
			else if (c is IList l) foreach (object x in items) l.Add(x);
			return c;
		}
		return v is System.Array a ? a.Clone() : v;
	}

	public static void Run(params string[] commands)
	{
		foreach (string c in commands) Host.Command(c);
	}

	public static string Label(string path) { return Host.Find(path).GetComponent<UILabel>().text; }

	public static string LastEmit() { return SocketIO.SocketIOComponent.Emitted.Last().data.ToString(); }
}
