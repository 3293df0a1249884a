// Stand-in for the Unity engine (UnityEngine): Application; scene loads end the frame (Engine.Step), the data path is a folder of this machine.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Japanese = 22, Korean = 23, Unknown = 42 }

	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		internal static LogCallback logCallback;
		public static string loadedLevelName { get; internal set; } = "";
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.Korean; } }
		// A folder of this machine; the host (a test) may point it elsewhere for a new device.
		static string dataPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) is string d && d != "" ? d : System.IO.Path.GetTempPath(), "Assembly-CSharp");
		public static string persistentDataPath
		{
			get { Directory.CreateDirectory(dataPath); return dataPath; }
			set { dataPath = value; }
		}
		public static void RegisterLogCallback(LogCallback handler) { logCallback = handler; }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.pendingLevel = new AsyncOperation { level = name }; }
		public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }
		public static void Quit() { Debug.Log("Quit"); }
	}
}
