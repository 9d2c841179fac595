using System.IO;
using UnityEngine;
using Xunit;

public class ScreensTests : GameTest
{
	[Fact]
	public void FreeMoneyScreenShowsTheWelcomeAndEachOffersReward()
	{
		Start();
		GUIManager.GotoMenu(GUIConstants.MenuType.Bonus);
		Assert.IsType<MenuFreeMoney>(Screen());
		Assert.Equal(UTextManager.GetText("txt__Info_labo"), Clip("mc_txt_bienvenue").Text);
		Assert.NotEqual("txt__Info_labo", Clip("mc_txt_bienvenue").Text);
		Assert.Equal("X1", Clip("mc_gain_oeuf_offert", Clip("btn_lier")).Text);
		Assert.Equal("X2", Clip("mc_gain_oeuf_offert", Clip("btn_aimer")).Text);
		Assert.Equal("X3", Clip("mc_gain_oeuf_offert", Clip("btn_suivre")).Text);
		Assert.Equal("X4", Clip("mc_gain_oeuf_offert", Clip("btn_daily_connexion")).Text);
		Assert.Null(Clip("mc_gain_oeuf_offert", Clip("btn_gratos")));
	}

	[Fact]
	public void TheStartShowsTheGameAndAButtonTapReachesItsCallback()
	{
		StringWriter output = new StringWriter();
		Host.Run(new StringReader("show\ntap btn_back\nshow\nquit\n"), output);
		string[] shown = output.ToString().Split("== ");
		Assert.Contains("mc_txt_bienvenue \"" + UTextManager.GetText("txt__Info_labo") + "\"", shown[1]);
		Assert.Contains("btn_daily_connexion", shown[2]);
		// the back button left the start screen for the main menu, which is not part of this program
		Assert.Equal(GUIConstants.MenuType.Main, GUIManager.Instance.m_requestedMenu);
		Assert.Contains("(asked for Main, not part of this program)", shown[shown.Length - 1]);
		Assert.Empty(Engine.Errors);
	}
}
