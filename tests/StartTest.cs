using Xunit;

public class StartTest
{
	// The title loading reads every table and text, then the login screen opens with its texts from the language data.
	[Fact]
	public void TitleLoadingReachesTheLoginScreen()
	{
		Game.Start();
		Assert.True(Managers.I.ReadData.LoadedStep1);
		Assert.True(UITitleLogin.GetActive());
		Assert.Equal(LangData.Get("Text_1158"), Game.Label("UITitleLogin/StartBtn/Label"));
		Assert.False(string.IsNullOrEmpty(LangData.Get("Text_1158")));
		Assert.Empty(UnityEngine.Engine.Exceptions);
	}
}
