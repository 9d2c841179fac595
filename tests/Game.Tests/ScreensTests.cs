/*
 * Opens the free-money screen and checks its welcome text and the egg reward each offer button
 * shows, including one button that has no reward clip.
 */
using Xunit;

public class ScreensTests : GameTest
{
	[Fact]
	public void FreeMoneyScreenShowsTheWelcomeAndEachOffersReward()
	{
		Start();
		GUIManager.GotoMenu(GUIConstants.MenuType.Bonus);
		Assert.IsType<MenuFreeMoney>(Screen());
		// The welcome text must be the localized string, not the key itself.
		Assert.Equal(UTextManager.GetText("txt__Info_labo"), Clip("mc_txt_bienvenue").Text);
		Assert.NotEqual("txt__Info_labo", Clip("mc_txt_bienvenue").Text);
		Assert.Equal("X1", Clip("mc_gain_oeuf_offert", Clip("btn_lier")).Text);
		Assert.Equal("X2", Clip("mc_gain_oeuf_offert", Clip("btn_aimer")).Text);
		Assert.Equal("X3", Clip("mc_gain_oeuf_offert", Clip("btn_suivre")).Text);
		Assert.Equal("X4", Clip("mc_gain_oeuf_offert", Clip("btn_daily_connexion")).Text);
		// The btn_gratos button has no reward clip at all.
		Assert.Null(Clip("mc_gain_oeuf_offert", Clip("btn_gratos")));
	}
}
