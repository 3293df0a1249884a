// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, kept in a file under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		internal static Dictionary<string, string> values;
		static string file { get { return System.IO.Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, string>();
					if (File.Exists(file))
						foreach (string line in File.ReadAllLines(file))
						{
							int i = line.IndexOf('\t');
							if (i > 0) values[line.Substring(0, i)] = System.Text.RegularExpressions.Regex.Replace(line.Substring(i + 1), @"\\[n\\]", m => m.Value == "\\n" ? "\n" : "\\");
						}
				}
				return values;
			}
		}
		/// <summary>
		/// Each Set writes the whole file at once in this stub, whereas Unity keeps changes in
		/// memory until Save or application quit.
		/// </summary>
		static void Set(string key, string value) { Values[key] = value; Save(); }
		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Set(key, value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int r) ? r : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out string v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out float r) ? r : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out string v) ? v : defaultValue; }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void Save() { File.WriteAllLines(file, Values.Select(e => e.Key + "\t" + e.Value.Replace("\\", "\\\\").Replace("\n", "\\n"))); }
	}
}
