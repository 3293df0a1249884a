// Stand-in for the AdColony ad service: no video is ever available, so none is shown.
using System;

public static class AdColony
{
	/// <summary>
	/// Never raised in this stub; AdColony calls it when a video ad ends.
	/// </summary>
	public static Action<bool> OnVideoFinished;

	public static void Configure(string version, string appId, params string[] zoneIds) { }
	public static bool IsVideoAvailable(string zoneId) { return false; }
	public static void ShowVideoAd(string zoneId) { }
}
