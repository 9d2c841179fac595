/*
 * Drives the chicken screens after signing in: training, seeds and pills, fighter selection and
 * the tournament. It taps named clips and reads their texts, states and visibility, while checking
 * feathers, stats and the menu requested. The starting balance of 5000 feathers makes each price a
 * plain subtraction. When there is too little money, the tests expect the charge skipped and the
 * "not enough money" popup shown.
 */
using System;
using System.Linq;
using BulkyPix.Unity;
using UnityEngine;
using Xunit;

public class ChickenScreensTests : ServerTest
{
	private static ChickenManager Manager
	{
		get { return ChickenManager.Instance; }
	}

	private static string[] Chickens(Component a_under)
	{
		// Inactive viewers are included, so empty tournament slots named "noChicken" are counted
		// too.
		return a_under.GetComponentsInChildren<ChickenViewer>(true).Select(v => v.name).ToArray();
	}

	[Fact]
	public void TrainingChargesItsOwnPriceOrOffersTheStore()
	{
		SignIn();
		GUIManager.GotoMenu(GUIConstants.MenuType.Training);
		Engine.Frames(Host.SETTLE_FRAMES);
		// The screen shows 450 in price clip 02 and 360 in clip 01; the taps below show that the
		// cerebral training costs 450 and the physical one 360.
		Assert.Equal("450", Clip("mc_txt_price_training02").Text);
		Assert.Equal("360", Clip("mc_txt_price_training01").Text);
		Assert.Equal("comp_apprentissage", Clip("mc_elements_comp01", Clip("btn_encart_training_cerebral")).CurrentStateName);
		Assert.Equal("comp_vie", Clip("mc_elements_comp04", Clip("btn_encart_training_physique")).CurrentStateName);
		Assert.False(Clip("mc_elements_comp03", Clip("btn_encart_training_cerebral")).Visible);

		Tap("btn_encart_training_cerebral");
		Assert.Equal(5000 - 450, Manager.m_feathers);
		Assert.Equal(GUIConstants.MenuType.MiniGame_2, GUIManager.Instance.m_requestedMenu);
		Tap("btn_encart_training_physique");
		Assert.Equal(5000 - 450 - 360, Manager.m_feathers);
		Assert.Equal(GUIConstants.MenuType.MiniGame_1, GUIManager.Instance.m_requestedMenu);

		// 400 is below the 450 price: nothing is charged and the popup's confirm button leads to
		// the store.
		Manager.m_feathers = 400;
		Tap("btn_encart_training_cerebral");
		Assert.Equal(400, Manager.m_feathers);
		Assert.Equal(UTextManager.GetText("txt__NotEnoughMoneyTitle"), PopupTitle());
		Tap("btn_valid", GUIManager.Instance.m_popups[0]);
		Assert.Equal(GUIConstants.MenuType.AppStore, GUIManager.Instance.m_requestedMenu);
	}

	[Fact]
	public void SeedsAndPillsShowStepBuyAndSave()
	{
		SignIn();
		Chicken roxy = Manager.CurrentChicken;
		GUIManager.GotoMenu(GUIConstants.MenuType.SeedsWindow);
		Engine.Frames(Host.SETTLE_FRAMES);
		Assert.Contains(Chicken.NewMenu.SEEDS, roxy.m_seenMenus);
		Assert.Equal(UTextManager.GetText("txt_seed_corn"), Clip("mc_txt_info_nourriture_chauffeuse").Text);
		Assert.Equal("100", Clip("mc_prix_plume").Text);
		Assert.False(Clip("mc_pilule").Visible);

		Tap("btn_fleche_blue02");
		Assert.Equal(UTextManager.GetText("txt_seed_wheat"), Clip("mc_txt_info_nourriture_chauffeuse").Text);
		Assert.Equal("frame2", Clip("mc_graines").CurrentStateName);
		int moral = roxy.m_stats[ChickenStat.moral];
		Tap("btn_achat");
		// The wheat seed costs 250 feathers and raises moral by 10, shown as the new value
		// followed by "(+10)".
		Assert.Equal(5000 - 250, Manager.m_feathers);
		Assert.Equal(moral + 10, roxy.m_stats[ChickenStat.moral]);
		Assert.Equal((moral + 10) + " (+10)", Clip("mc_txt_moral").Text);

		Tap("btn_fleche_blue02");
		Assert.True(Clip("mc_prix_oeuf").Visible);
		Assert.False(Clip("mc_prix_plume").Visible);
		// The next item is priced in eggs; with 2 eggs the purchase fails and moral stays
		// unchanged.
		Manager.m_eggs = 2;
		Tap("btn_achat");
		Assert.Equal(UTextManager.GetText("txt__NotEnoughMoneyTitle"), PopupTitle());
		Assert.Equal(moral + 10, roxy.m_stats[ChickenStat.moral]);

		GUIManager.GotoMenu(GUIConstants.MenuType.PillsWindow);
		Engine.Frames(Host.SETTLE_FRAMES);
		// Pills reuse the seeds screen, with the pill clip shown and the first pill selected.
		Assert.IsType<MenuSeedsPills>(Screen());
		Assert.True(Clip("mc_pilule").Visible);
		Assert.Equal(UTextManager.GetText("txt_pill_iron"), Clip("mc_txt_info_nourriture_chauffeuse").Text);
		Assert.Contains(Chicken.NewMenu.PILLS, roxy.m_seenMenus);
	}

	[Fact]
	public void FighterSelectionPicksRefreshesAndGoesToTheFight()
	{
		SignIn();
		GUIManager.GotoMenu(GUIConstants.MenuType.FighterSelection);
		Engine.Frames(Host.SETTLE_FRAMES);
		Assert.Equal("Roxy", Clip("mc_txt_name_poulet").Text);
		Assert.Equal(Manager.Opponent.m_name, Clip("mc_txt_name_poulet02").Text);
		// The opponent's full-body viewer is mirrored with an x scale of -1; head-only viewers are
		// skipped.
		Assert.Equal(-1f, Screen().GetComponentsInChildren<ChickenViewer>().First(v => v.name == Manager.Opponent.m_name && !v.IsHeadOnly).GetMovieClip().transform.localScale.x);
		Assert.Equal(3, SelectOpponent.Instance.m_chickenBots.Count);

		Chicken second = SelectOpponent.Instance.m_chickenBots[1];
		Tap("btn_opposants02");
		Assert.Same(second, Manager.Opponent);
		Assert.Equal(Chicken.GetLevelTxt(second), Clip("mc_txt_level02").Text);

		Tap("btn_refresh");
		Assert.DoesNotContain(second, SelectOpponent.Instance.m_chickenBots);
		Assert.Equal(SelectOpponent.Instance.m_chickenBots[0].m_name, Clip("mc_txt_name_poulet04", Clip("btn_opposants01")).Text);
		// In a friends' death fight refresh is hidden; the frame lets the screen update.
		SelectOpponent.Instance.m_currentFightType = FightType.DEATH_FRIENDS;
		Engine.Frame();
		Assert.False(Clip("btn_refresh").Visible);

		Tap("btn_combat_go");
		Assert.Equal(GUIManager.fightFlow.FightFlowAlone, GUIManager.Instance.m_fightingFlow);
		Assert.Equal(GUIConstants.MenuType.WeaponSelection, GUIManager.Instance.m_requestedMenu);

		// a chick that reached the evolution level goes to the evolution screen instead
		Manager.m_ChickenPlayer = Manager.m_chickens[1];
		// Switching to chicken index 1 at the evolution level makes fighter selection request the
		// evolution menu.
		Manager.CurrentChicken.m_stats[ChickenStat.level] = Chicken.EVOLUTION_LEVEL;
		GUIManager.GotoMenu(GUIConstants.MenuType.FighterSelection);
		Assert.Equal(GUIConstants.MenuType.Evolution, GUIManager.Instance.m_requestedMenu);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TournamentShowsTheBracketAndQuits()
	{
		SignIn();
		// The tournament is loaded from the server after sign-in, so the test waits for it before
		// opening the screen.
		Assert.True(Wait(() => Manager.m_tournament != null));
		GUIManager.GotoMenu(GUIConstants.MenuType.Tournament);
		Engine.Frames(Host.SETTLE_FRAMES);
		MenuBase tournament = Screen();
		Assert.Equal(new[] { "Roxy", Manager.getTournamentChallenger(1, 1, false).m_name }, Chickens(Clip("btn_vs1")));
		Assert.Equal(2, Chickens(Clip("btn_demi_finale1")).Count(n => n != "noChicken"));
		// Before the final is reached, both final slots are empty.
		Assert.Equal(new[] { "noChicken", "noChicken" }, Chickens(Clip("btn_finale1")));
		Assert.Equal(UTextManager.GetText("txt__finale1_4"), Clip("btn_quart_finale3").Text);
		Assert.StartsWith("The Spring Cup", GUIManager.Instance.m_popups[0].m_config.GetText("Message"));
		Assert.True(Clip("btn_regarder_combat").GetComponent<GUIButton>().IsEnabled());

		GUIManager.GoBackMenu();
		// Going back empties every viewer and the tournament info but does not count the player as
		// out.
		Assert.All(Chickens(tournament), n => Assert.Equal("noChicken", n));
		Assert.Null(Manager.getTournamentInfos());
		Assert.False(Manager.IsPlayerOutOfTournament());

		GUIManager.GotoMenu(GUIConstants.MenuType.Tournament);
		Engine.Frames(Host.SETTLE_FRAMES);
		Tap("btn_quit");
		Assert.Null(Manager.m_tournament);
		Assert.False(Clip("btn_regarder_combat").GetComponent<GUIButton>().IsEnabled());
		// Quitting is sent to the server; after it is answered, loading again still finds no
		// tournament.
		Assert.True(RequestsAnswered());
		Manager.LoadTournament();
		Assert.True(RequestsAnswered());
		Assert.Null(Manager.m_tournament);
	}
}
