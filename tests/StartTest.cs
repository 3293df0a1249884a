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
		// This keeps the equality above from passing when the label and the text are both empty.
		Assert.False(string.IsNullOrEmpty(LangData.Get("Text_1158")));
		Assert.Empty(UnityEngine.Engine.Exceptions);
	}

	// On a device whose language writes decimals with a comma (French), the tables' decimals still read as written and the title loading ends.
	[Fact]
	public void TablesReadTheirDecimalsOnACommaDevice()
	{
		// The culture is saved here so the finally block can put it back; without that, tests run
		// after this one in the same process would read numbers as French.
		System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("fr-FR");
		try
		{
			Game.Start();
			Assert.True(UITitleLogin.GetActive());
			// This size only comes out as 1.6 when the tables' decimals are read the same way
			// whatever the device's culture is.
			Assert.Equal(1.6f, MobData.I.GetMobInfo(6).Value.Size);
			Assert.Empty(UnityEngine.Engine.Exceptions);
		}
		finally
		{
			System.Globalization.CultureInfo.CurrentCulture = culture;
		}
	}
}
