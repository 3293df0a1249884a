// Stand-in for Google Play Games for Unity (GooglePlayGames.PlayGamesPlatform, BasicApi.PlayGamesClientConfiguration): a sign-in service that is never reached; Social's stand-in answers not authenticated.
namespace GooglePlayGames
{
	public class PlayGamesPlatform
	{
		public static bool DebugLogEnabled;

		public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration) { }
		/// <summary>
		/// Social.Active is left unchanged here; the plugin's Activate sets it to
		/// PlayGamesPlatform.
		/// </summary>
		public static void Activate() { }
	}
}

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public class Builder
		{
			public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
		}
	}
}
