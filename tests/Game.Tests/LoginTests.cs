/*
 * Covers the title screen's sign-in and the server-backed state. The tests check the loaded
 * chickens and feathers and the recovery when the server is down. They also check that money and
 * stats persist across sign-ins and that store packs are credited only on a paid answer. Each test
 * gets a fresh GameServer from ServerTest, and the tests depend on its starting account of two
 * chickens and 5000 feathers.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LoginTests : ServerTest
{
	[Fact]
	public void TitleLoadsTheLevelThenSignsInOnce()
	{
		Start();
		Assert.IsType<MenuTitle>(Screen());
		// Counts OnEnterApp calls to prove that sign-in completes only once.
		int entered = 0;
		CFMain.Instance.OnEnterApp += (bool a_connected, bool a_facebook, bool a_main) => entered++;

		// The first tap shows the loading text, and the second tap signs in.
		Tap("btn_start");
		Assert.NotNull(Clip("mc_txt_chargement", LoadingManager.instance));
		Tap("btn_start");
		Assert.True(Wait(() => CFMain.Instance.isAuthentified()));
		Engine.Frames(Host.SETTLE_FRAMES);

		Assert.Null(Clip("mc_txt_chargement", LoadingManager.instance));
		// Although start was tapped twice, entering the app happened exactly once.
		Assert.Equal(1, entered);
		Assert.Equal(new[] { "Roxy", "Pepite" }, ChickenManager.Instance.m_chickens.ConvertAll(c => c.m_name));
		Assert.Same(ChickenManager.Instance.m_chickens[0], ChickenManager.Instance.CurrentChicken);
		Assert.Equal(5000, ChickenManager.Instance.m_feathers);
		Assert.Equal(GUIConstants.MenuType.Main, GUIManager.Instance.m_requestedMenu);
		Assert.Contains("START_GAME", FlurryAndroid.Events);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void WithoutTheServerTheErrorPopupShowsThenTheTitleSignsInOnceItIsUp()
	{
		// The server is stopped before the game starts, so the first sign-in fails with the error
		// popup.
		m_server.Stop();
		Start();
		Tap("btn_start");
		Assert.True(Wait(() => PopupTitle() != null));
		Assert.Equal(UTextManager.GetText("txt__Error"), PopupTitle());
		Assert.False(CFMain.Instance.isAuthentified());
		Assert.IsType<MenuTitle>(Screen());

		// Port 0 picks a new free port, so the settings' address must be pointed at the new URL.
		m_server = GameServer.Start(0);
		MEngine.Instance.m_serverUrl = m_server.Url;
		Engine.Frames(Host.SETTLE_FRAMES);
		Tap("btn_start");
		Assert.True(Wait(() => CFMain.Instance.isAuthentified()));
	}

	[Fact]
	public void MoneyAndTheChickenAreSavedOnTheServer()
	{
		SignIn();
		ChickenManager.Instance.CurrentChicken.m_stats[ChickenStat.strength] += 5;
		int strength = ChickenManager.Instance.CurrentChicken.m_stats[ChickenStat.strength];
		// 5000 feathers minus 300 gives 4700, and the strength change is checked after signing in
		// again.
		ChickenManager.AddLowMoney(-300);
		Assert.Equal(4700, ChickenManager.Instance.m_feathers);

		SignInAgain();
		Assert.Equal(4700, ChickenManager.Instance.m_feathers);
		Assert.Equal(strength, ChickenManager.Instance.CurrentChicken.m_stats[ChickenStat.strength]);
	}

	[Fact]
	public void PacksAreRegisteredAndOnlyAPaidAnswerCreditsThem()
	{
		Start();
		InAppProductData anyPack = new InAppProductData { m_id = CHICKEN_PRODUCT_ID.EGG_10 };
		// Before sign-in, any purchase is cancelled with a message that the player must be
		// connected.
		ChickenPayment.Instance.buyItem(anyPack);
		Assert.Equal(UTextManager.GetText("txt__PaymentCancel"), PopupTitle());
		Assert.Equal(UTextManager.GetText("txt__PaymentMustBeConnect"), GUIManager.Instance.m_popups[0].m_config.GetText("Message"));
		GUIManager.ClosePopup(GUIManager.Instance.m_popups[0]);

		Tap("btn_start");
		// Signing in registers ten Android product ids.
		Assert.True(Wait(() => MEInAppPurchase.Instance.m_androidIds.Count == 10));
		Dictionary<string, InAppProductData> products = MEInAppPurchase.Instance.m_androidProducts;
		InAppProductData xp = products[ChickenPayment.GetAndroidProductIdFromChickenProduct(CHICKEN_PRODUCT_ID.XP_FACTOR)];
		// The XP factor pack costs 0 feathers, 50 eggs and 0.99 in money.
		Assert.Equal(new[] { 0, 50 }, new[] { xp.m_featherPrice, xp.m_eggPrice });
		Assert.Equal("0.99", xp.m_moneyPrice);

		InAppProductData feathers = products[ChickenPayment.GetAndroidProductIdFromChickenProduct(CHICKEN_PRODUCT_ID.FEATHER_2000)];
		// Without a paid answer from billing, the purchase is cancelled and the feathers stay at
		// 5000.
		ChickenPayment.Instance.buyItem(feathers);
		Assert.Equal(UTextManager.GetText("txt__PaymentCancel"), PopupTitle());
		Assert.Equal(5000, ChickenManager.Instance.m_feathers);
		GUIManager.ClosePopup(GUIManager.Instance.m_popups[0]);

		AndroidBilling.PayNextPurchase();
		ChickenPayment.Instance.buyItem(feathers);
		Assert.Equal(UTextManager.GetText("txt__Congratulation"), PopupTitle());
		// After PayNextPurchase, the 2000-feather pack is credited: 5000 + 2000 = 7000.
		Assert.Equal(7000, ChickenManager.Instance.m_feathers);
	}
}
