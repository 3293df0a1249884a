// Stand-in for the Unity engine (UnityEngine): Resources. A TextAsset is the file of that path under a Resources folder of src/;
// a prefab is a placeholder GameObject named after the path, carrying the game's MonoBehaviour of that name; other assets are blank.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static Dictionary<string, string> files;
		internal static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

		// Where the file is not there, the kind is told by the folder, as the game names them.
		public static Object Load(string path)
		{
			string top = path.Split('/')[0];
			return Load(path, File(path) != null ? typeof(TextAsset) : top == "Sound" ? typeof(AudioClip) : top == "Material" ? typeof(Material) : typeof(GameObject));
		}
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance == typeof(Texture) ? typeof(Texture2D) : systemTypeInstance;
			if (type == typeof(Object)) return Load(path);
			if (type == typeof(TextAsset))
			{
				string f = File(path);
				return f == null ? null : new TextAsset(System.IO.File.ReadAllBytes(f)) { name = System.IO.Path.GetFileName(path) };
			}
			bool prefab = type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
			if (!loaded.TryGetValue((path, prefab ? null : type), out Object o))
			{
				string name = path.Substring(path.LastIndexOf('/') + 1);
				if (prefab)
				{
					GameObject g = new GameObject(name, true) { placeholder = true };
					Type mb = Behaviour(name);
					if (mb != null) g.AddComponent(mb);
					o = g;
				}
				else
				{
					o = (Object)Activator.CreateInstance(type, true);
					o.name = name;
				}
				loaded[(path, prefab ? null : type)] = o;
			}
			return type == typeof(GameObject) || !prefab ? o : ((GameObject)o).GetComponent(type);
		}
		public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			IEnumerable<Object> all = Engine.objects.Concat(loaded.Values.OfType<GameObject>()).Where(g => !g.destroyed)
				.SelectMany(g => ((GameObject)g).GetComponentsInChildren<Component>(true).Cast<Object>().Prepend(g));
			Object[] found = all.Where(type.IsInstanceOfType).ToArray();
			Array a = Array.CreateInstance(type, found.Length);
			Array.Copy(found, a, found.Length);
			return (Object[])a;
		}
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { done = true }; }

		// The game's behaviours by class name, found once (the game's assembly first).
		static Dictionary<string, Type> scripts;
		static Type Behaviour(string name)
		{
			if (Engine.PrefabScripts.TryGetValue(name, out string script)) name = script;
			if (scripts == null)
			{
				scripts = new Dictionary<string, Type>();
				foreach (Type t in AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a.GetName().Name != "Assembly-CSharp").SelectMany(a => a.GetTypes()))
					if (t.Namespace == null && typeof(MonoBehaviour).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericType) scripts.TryAdd(t.Name, t);
			}
			return scripts.TryGetValue(name, out Type type) ? type : null;
		}

		// The game's folder: the one holding src/ and Assembly-CSharp.csproj, above the program or the current directory.
		// This file's own folder, where it was built: the checkout, wherever the build's output went.
		static string Here([System.Runtime.CompilerServices.CallerFilePath] string file = "") { return System.IO.Path.GetDirectoryName(file); }
		internal static string Root()
		{
			foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory(), Here() })
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
					if (Directory.Exists(System.IO.Path.Combine(d.FullName, "src")) && System.IO.File.Exists(System.IO.Path.Combine(d.FullName, "Assembly-CSharp.csproj"))) return d.FullName;
			return null;
		}
		static string File(string path)
		{
			if (files == null)
			{
				files = new Dictionary<string, string>();
				string root = Root();
				if (root != null)
					foreach (string f in Directory.EnumerateFiles(System.IO.Path.Combine(root, "src"), "*", SearchOption.AllDirectories))
					{
						string r = f.Replace('\\', '/');
						int i = r.IndexOf("/Resources/");
						if (i >= 0 && !r.EndsWith(".cs") && !r.EndsWith(".meta"))
						{
							string key = r.Substring(i + 11);
							files.TryAdd(System.IO.Path.ChangeExtension(key, null), f);
						}
					}
			}
			return files.TryGetValue(path, out string file) ? file : null;
		}
	}

	public class TextAsset : Object
	{
		public readonly byte[] bytes;
		public TextAsset(byte[] bytes) { this.bytes = bytes; }
		public string text { get { return new StreamReader(new MemoryStream(bytes), System.Text.Encoding.UTF8, true).ReadToEnd(); } }
	}
}
