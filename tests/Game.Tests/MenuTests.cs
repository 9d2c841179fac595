/*
 * Exercises the navigation between movie-clip screens and MEMenu pages. It covers delays and
 * fades, blocked transitions, input cooldowns, the back history and popups of every type. Frame
 * counts are asserted exactly, so the tests pin down how many frames each transition takes. Pages
 * are created directly under MEMenu and found by name when GotoMenu receives that name, whether as
 * a menu type or as a string.
 */
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	[Fact]
	public void ScreensAndPagesOpenDelayAndGoBack()
	{
		Start();
		MEPage main = MEPage.Create(MEMenu.Instance.transform, "Main");
		MEPage evolution = MEPage.Create(MEMenu.Instance.transform, "Evolution");

		// Going to Main activates the page at once and clears the current screen. The menu reports
		// ready only after the settle frames.
		GUIManager.GotoMenu(GUIConstants.MenuType.Main);
		Assert.Same(main, MEMenu.pageActive);
		Assert.Null(Screen());
		Assert.False(MEMenu.IsReady);
		Engine.Frames(Host.SETTLE_FRAMES);
		Assert.True(MEMenu.IsReady);

		// A delay of 1 keeps Main active after 20 frames and switches to Evolution by frame 35.
		MEMenu.GotoPageMorphee(evolution, 1f);
		Engine.Frames(20);
		Assert.Same(main, MEMenu.pageActive);
		Engine.Frames(15);
		Assert.Same(evolution, MEMenu.pageActive);

		// Back returns first to Main and then to the title screen, leaving no page active.
		GUIManager.GoBackMenu();
		Assert.Same(main, MEMenu.pageActive);
		GUIManager.GoBackMenu();
		Assert.IsType<MenuTitle>(Screen());
		Assert.Null(MEMenu.pageActive);

		// a tap during the input cooldown after a change is ignored; back then reopens the screen
		// left for the same one
		GUIManager.GotoMenu(GUIConstants.MenuType.Bonus);
		Engine.Frames(Host.SETTLE_FRAMES);
		// Re-entering the same screen starts the input cooldown again, so a tap one frame later
		// must leave the screen unchanged.
		GUIManager.GotoMenu(GUIConstants.MenuType.Bonus);
		MenuBase bonus = Screen();
		bonus.GetComponentInChildren<GUIButton>().gameObject.SendMessage("OnMouseUpAsButton");
		Engine.Frame();
		Assert.Same(bonus, Screen());
		Engine.Frames(Host.SETTLE_FRAMES);
		Tap("btn_back");
		Assert.NotSame(bonus, Screen());
		Assert.IsType<MenuFreeMoney>(Screen());
		// The history now holds only Title.
		Assert.Equal(new[] { GUIConstants.MenuType.Title }, GUIManager.Instance.m_previousMenus);
	}

	[Fact]
	public void PageChangesWaitForTheFadeAndTheBlockedFrame()
	{
		Start();
		MEPage main = MEPage.Create(MEMenu.Instance.transform, "Main");
		MEPage evolution = MEPage.Create(MEMenu.Instance.transform, "Evolution");

		// While transitions are blocked, a page change is ignored for that frame; the same request
		// succeeds one frame later.
		MEMenu.BlockPageTransitions();
		GUIManager.GotoMenu("Main");
		Assert.Null(MEMenu.pageActive);
		Assert.IsType<MenuTitle>(Screen());
		Engine.Frame();
		GUIManager.GotoMenu("Main");
		Assert.Same(main, MEMenu.pageActive);

		// With fading on, the change goes from FADEOUT to FADEIN after 20 frames and to ACTIVE
		// after 40.
		main.m_fade = true;
		GUIManager.GotoMenu(evolution);
		Assert.Equal(MENU_STATUS_t.FADEOUT, MEMenu.Status);
		Engine.Frames(20);
		Assert.Equal(MENU_STATUS_t.FADEIN, MEMenu.Status);
		Engine.Frames(20);
		Assert.Equal(MENU_STATUS_t.ACTIVE, MEMenu.Status);
		Assert.Same(evolution, MEMenu.pageActive);

		// a transition popup goes to its page when answered; a second one replaces the first
		MEMenu.Instance.ShowPopupTransition(main, "_Info_labo");
		// The second transition popup replaces the first, so only one is queued.
		MEMenu.Instance.ShowPopupTransition(main, "_Info_labo");
		Assert.Single(MEMenu.m_popupList);
		Engine.Frame();
		Assert.Contains(GUIRecord.Last, i => i.Text == UTextManager.GetText("txt__Info_labo"));
		GUIRecord.Tap("OK");
		Engine.Frames(3);
		// Answering OK goes to the popup's page within three frames.
		Assert.Same(main, MEMenu.pageActive);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void APageButtonDoesNothingWhileAPopupIsUp()
	{
		Start();
		MEPage main = MEPage.Create(MEMenu.Instance.transform, "Main");
		// The page's Back button calls GUIManager.GoBackMenu.
		main.m_elementsList.Add(new MEGUIElement { m_text = "Back", m_button = MEAction.Bind(GUIManager.Instance, "GoBackMenu") });
		GUIManager.GotoMenu("Main");
		GUIManager.GotoMenu(GUIConstants.MenuType.Bonus);
		// Main, then Bonus, then Main again, so going back must land on the Bonus screen.
		GUIManager.GotoMenu("Main");
		GUIRecord.Tap("Back");
		Engine.Frame();
		Assert.IsType<MenuFreeMoney>(Screen());

		GUIManager.GotoMenu("Main");
		// While a transition popup is up, tapping Back leaves Main active.
		MEMenu.AddPopup("Wait", "Loading", MEPopupType.Transition);
		GUIRecord.Tap("Back");
		Engine.Frame();
		Assert.Same(main, MEMenu.pageActive);
	}

	[Fact]
	public void PopupsShowAnswerAndClose()
	{
		Start();
		bool? answer = null;
		// A Confirm popup is shown as a movie-clip popup and returns null; the callback receives
		// the answer.
		Assert.Null(MEMenu.AddPopup("Sure?", "Buy it?", MEPopupType.Confirm, (bool a) => answer = a));
		PopupBase popup = GUIManager.Instance.m_popups[0];
		Assert.Equal("Buy it?", Clip("mc_txt_message", popup).Text);
		Assert.True(Clip("btn_valid", popup).Visible);
		// The back button answers false and closes the popup.
		Tap("btn_back", popup);
		Assert.Equal(false, answer);
		Assert.Empty(GUIManager.Instance.m_popups);

		// a loading popup is PopupManager's, closed by its id or its title
		Assert.Null(MEMenu.AddPopup("Loading", "Please wait", MEPopupType.Load));
		Assert.Equal("Please wait", Clip("mc_txt_message", GUIManager.Instance.m_popups[0]).Text);
		// A loading popup closes either through PopupManager's LOADING id or by its title.
		PopupManager.instance.CloseInterface(PopupManager.LOADING);
		Assert.Empty(GUIManager.Instance.m_popups);
		MEMenu.AddPopup("Loading", "Please wait", MEPopupType.Load);
		MEMenu.RemovePopup("Loading");
		Assert.False(PopupManager.instance.IsOpen(PopupManager.LOADING));

		// Notifications show one at a time: the first stays visible while the second waits.
		// Removing the waiting one by title leaves the first, and ClosePopup empties the list.
		MEPopup first = MEMenu.AddPopup("First", "Hello", MEPopupType.Notif, null, null, null, 5f);
		MEPopup notif = MEMenu.AddPopup("News", "Hello", MEPopupType.Notif, null, null, null, 1f);
		Engine.Frame();
		Assert.Contains(GUIRecord.Last, i => i.Text == "First");
		MEMenu.RemovePopup("News");
		Assert.Equal(new[] { first }, MEMenu.m_popupList);
		MEMenu.ClosePopup();
		Assert.Empty(MEMenu.m_popupList);

		// A one-second notification shows within 10 frames and is gone after 40.
		notif = MEMenu.AddPopup("News", "Hello", MEPopupType.Notif, null, null, null, 1f);
		Engine.Frames(10);
		Assert.Contains(GUIRecord.Last, i => i.Text == "Hello");
		Engine.Frames(30);
		Assert.Empty(MEMenu.m_popupList);

		// an Ask popup waits until its type is allowed, then hands back the typed text
		MEPopup ask = null;
		string typed = null;
		// The callback reads the typed text from ask.m_field, so ask is declared before the call
		// that assigns it.
		ask = MEMenu.AddPopup("Invite", "Nickname:", MEPopupType.Ask, (bool ok) => typed = ok ? ask.m_field : "cancelled");
		// An Ask popup is not drawn until its type is allowed.
		Engine.Frames(3);
		Assert.DoesNotContain(GUIRecord.Last, i => i.Text == "Nickname:");
		MEMenu.AllowPopUpType(MEPopupType.Ask);
		Engine.Frame();
		GUIRecord.Type("Roxy");
		Engine.Frame();
		GUIRecord.Tap("OK");
		Engine.Frames(2);
		Assert.Equal("Roxy", typed);
		Assert.Empty(MEMenu.m_popupList);

		MEMenu.AllowPopUpType(MEPopupType.Tuto);
		// A tutorial popup on slide 2 matches that slide for any tutorial type but not slide 3.
		MEMenu.AddPopup("Tuto", "Tap the chicken", MEPopupType.Tuto, null, null, null, null, 0, TutoType.NONE, 2);
		Assert.True(MEMenu.isTutoActive());
		Assert.True(MEMenu.isThisTutoSlide(TutoType.ALL, 2));
		Assert.False(MEMenu.isThisTutoSlide(TutoType.ALL, 3));
		// While the tutorial popup is up, StatusClickable(true) is true and StatusClickable(false)
		// is false.
		Assert.True(MEMenu.StatusClickable(true));
		Assert.False(MEMenu.StatusClickable(false));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void ChangeMainFontLoadsTheLanguageFontIntoTheSkin()
	{
		Start();
		// The Japanese font loads over frames, so the test waits up to 100 frames for the skin's
		// font.
		MEMenu.ChangeMainFont(LANGUAGES.JAP.ToString());
		Assert.True(Engine.FramesUntil(() => MEMenu.GUISkin.font != null, 100));
		Assert.Equal("epgyosho_jap_Medium", MEMenu.GUISkin.font.name);
		Assert.Equal("epgyosho_jap_Medium", MEMenu.TryMobileFont(null, MEFontStyle.Bold_Medium).name);

		MEMenu.ChangeMainFont(LANGUAGES.FR.ToString());
		// Switching back to French loads its own font into the skin.
		Assert.True(Engine.FramesUntil(() => MEMenu.GUISkin.font.name == "BradBunR_Medium", 100));
	}
}
