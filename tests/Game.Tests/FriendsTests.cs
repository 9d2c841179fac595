using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class FriendsTests : ServerTest
{
	// signs in, then links the account through the Facebook button and opens the friends screen
	private static void OpenFriends()
	{
		SignIn();
		GUIManager.GotoMenu(GUIConstants.MenuType.FriendsPage);
		Engine.Frames(Host.SETTLE_FRAMES);
		// Before the account is linked, the first friend row's button carries no parameter.
		Assert.Null(Clip("mc_ligne_facebook_defi_01").GetComponent<GUIButton>().GetParam());
		Tap("btn_amis_facebook");
		Tap("btn_valid", GUIManager.Instance.m_popups[0]);
		// ServerTest sets FacebookID to "-1". Linking succeeds when the server's id, "1001",
		// arrives.
		Assert.True(Wait(() => MEProfile.FacebookID == "1001"));
		GUIManager.GotoMenu(GUIConstants.MenuType.Bonus);
		// Leaving for the Bonus screen and returning rebuilds the friends page with the linked
		// friends.
		GUIManager.GotoMenu(GUIConstants.MenuType.FriendsPage);
		Assert.True(Wait(() => Clip("mc_ligne_facebook_defi_01").Visible));
		Engine.Frames(Host.SETTLE_FRAMES);
	}

	/// <summary>
	/// The row clip name is "0" followed by the number, so only rows 1 to 9 resolve.
	/// </summary>
	private static string Row(int a_row)
	{
		return Clip("mc_txt_defi_nom_joueur2", Clip("mc_ligne_facebook_defi_0" + a_row)).Text;
	}

	[Fact]
	public void FriendsScreenPagesSelectsChallengesAndInvites()
	{
		OpenFriends();
		// The first page shows four friends in rows 1 to 4.
		Assert.Equal(new[] { "Dmitri", "Emma", "Felix", "Gina" }, Enumerable.Range(1, 4).Select(Row));
		// The next arrow shifts the list by one, so Hugo lands in row 4 and the previous arrow
		// appears.
		Tap("btn_fleche_blue02");
		Assert.Equal("Hugo", Row(4));
		Assert.True(Clip("btn_fleche_blue01").Visible);
		Tap("btn_fleche_blue01");

		// with no friend chosen, the challenge button does nothing
		Tap("btn_affronter");
		Assert.Empty(BulkyFacebook.Instance.m_invitations);
		// Selecting row 1 shows that friend's chicken, Vodka, in both name fields.
		Tap("mc_ligne_facebook_defi_01");
		Assert.Equal("Vodka", Clip("mc_txt_name_poulet04").Text);
		Assert.Equal("Vodka", Clip("mc_txt_nom").Text);
		Tap("btn_affronter");
		// Challenging a friend stores the friend flow with data {4, 41}, makes chicken 41 the
		// opponent and requests weapon selection.
		Assert.Equal(GUIManager.fightFlow.FightFlowFriend, GUIManager.Instance.m_fightingFlow);
		Assert.Equal(new[] { 4, 41 }, GUIManager.Instance.m_fightFlowData);
		Assert.Equal(41, ChickenManager.Instance.Opponent.ID);
		Assert.Equal(GUIConstants.MenuType.WeaponSelection, GUIManager.Instance.m_requestedMenu);

		// in death fights, only chickens of level 15 and more are valid opponents
		SelectOpponent.Instance.m_currentFightType = FightType.DEATH_FRIENDS;
		// With the fight type set to DEATH_FRIENDS, selecting the same friend hides the opponent
		// button.
		Tap("mc_ligne_facebook_defi_01");
		Assert.False(Clip("btn_opposants01").Visible);

		Tap("mc_ligne_facebook_defi_02");
		// Challenging the friend in row 2 sends exactly one Facebook invitation.
		Tap("btn_affronter");
		Assert.Single(BulkyFacebook.Instance.m_invitations);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void GiftScreenSendsTheAccessoryOrKeepsItOnError()
	{
		OpenFriends();
		// Waits until the inventory holds its 3 accessories, then offers the first one as a gift.
		Assert.True(Wait(() => ChickenManager.Instance.m_inventory.Count == 3));
		ChickenAccessory gift = ChickenManager.Instance.m_inventory[0];
		FriendsManager.Instance.SetAccessoryGift(GUIConstants.MenuType.GiftPage, gift);
		Assert.True(Wait(() => Clip("mc_ligne_facebook_01").Visible));
		Assert.True(Clip("mc_weapons_apercu").Visible);
		// The gift preview shows the accessory's own frame.
		Assert.Equal(gift.m_frame, Clip("mc_weapons_apercu").CurrentState);

		Engine.Frames(Host.SETTLE_FRAMES);
		// Sending to row 2 brings up an "Erreur" popup, and the inventory still holds 3
		// accessories.
		Tap("mc_ligne_facebook_02");
		Assert.True(Wait(() => GUIManager.Instance.m_popups.Count > 0));
		Assert.Equal("Erreur", PopupTitle());
		Assert.Equal(3, ChickenManager.Instance.m_inventory.Count);
		GUIManager.ClosePopup(GUIManager.Instance.m_popups[0]);

		// Sending to row 1 succeeds: the accessory leaves the inventory and the friends page comes
		// back.
		Tap("mc_ligne_facebook_01");
		Assert.True(Wait(() => GUIManager.Instance.m_popups.Count > 0));
		Assert.Equal("Cadeau envoye", PopupTitle());
		Assert.DoesNotContain(gift, ChickenManager.Instance.m_inventory);
		Assert.Equal(GUIConstants.MenuType.FriendsPage, Screen().menuType);
	}

	[Fact]
	public void FriendsPageInvitesByNicknameAndPicksAFacebookFriend()
	{
		SignIn();
		// This friends page is named by a string and drawn through GUIRecord, so its items appear
		// after one frame.
		GUIManager.GotoMenu("FriendsList");
		Engine.Frame();
		Assert.Contains(GUIRecord.Last, i => i.Text == "Invite a friend");
		GUIRecord.Tap("Invite a friend");
		// Two frames pass before typing, so the nickname popup is shown and ready for input.
		Engine.Frames(2);
		GUIRecord.Type("Gaspard");
		Engine.Frame();
		GUIRecord.Tap("OK");
		// Waits for the confirmation text, which the server's reply triggers.
		Assert.True(Wait(() => GUIRecord.Last.Any(i => i.Text == "Invitation Sended")));

		// the Facebook tab's choice picks that friend's chickens
		GUIRecord.Tap("Facebook");
		Assert.True(Wait(() => GUIRecord.Last.Any(i => i.Text == "Dmitri")));
		GUIRecord.Tap("Dmitri");
		Assert.True(Wait(() => ChickenManager.Instance.Opponent.m_name == "Vodka"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void FriendlyFightAgainstAFriendsChickenPlaysAndIsSaved()
	{
		SignIn();
		ChickenManager manager = ChickenManager.Instance;
		int evaluation = manager.CurrentChicken.m_stats[ChickenStat.evaluation], feathers = manager.m_feathers;
		// Launches the same friend and chicken pair (4, 41) as the challenge flow, with an empty
		// list.
		FriendsManager.Instance.BulkyBattleLaunch(4, 41, new List<int>());
		Assert.True(Wait(() => Screen() is MenuFightingPage));
		Assert.Equal("Vodka", manager.Opponent.m_name);
		Assert.True(Engine.FramesUntil(() => !ChickenFight.Instance.m_playing, 3000));
		int[] won = { manager.m_feathers, manager.CurrentChicken.m_stats[ChickenStat.evaluation] };
		// Winning must raise both feathers and evaluation.
		Assert.True(won[0] > feathers && won[1] > evaluation);
		// SignInAgain zeroes the feathers and reloads from the server, so the equality proves that
		// both values were saved.
		SignInAgain();
		Assert.Equal(won, new[] { manager.m_feathers, manager.CurrentChicken.m_stats[ChickenStat.evaluation] });
		Assert.Empty(Engine.Errors);
	}
}
