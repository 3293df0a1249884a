// Stand-in for the Unity engine (UnityEngine): Social (no platform signs in here) and Unity Ads (no ad is ever ready).
using System;

namespace UnityEngine.SocialPlatforms
{
	public interface IAchievement { }

	public interface ILocalUser
	{
		bool authenticated { get; }
		string id { get; }
		void Authenticate(Action<bool> callback);
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		sealed class NoUser : ILocalUser
		{
			public bool authenticated { get { return false; } }
			public string id { get { return ""; } }
			public void Authenticate(Action<bool> callback) { callback(false); }
		}
		public static ILocalUser localUser { get; } = new NoUser();
		public static void LoadAchievements(Action<IAchievement[]> callback) { callback(new IAchievement[0]); }
		public static void ShowAchievementsUI() { }
	}
}

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool isSupported { get { return true; } }
		public static bool isInitialized { get; private set; }
		public static void Initialize(string appId, bool testMode) { isInitialized = true; }
		/// <summary>
		/// IsReady always returns false here, unlike Unity Ads, where it becomes true once an ad
		/// has loaded; Show in this stub never plays an ad and only reports Failed.
		/// </summary>
		public static bool IsReady() { return false; }
		public static void Show(string zoneId, ShowOptions options) { options?.resultCallback?.Invoke(ShowResult.Failed); }
	}
}
