using System;

/// <summary>
/// The game's screens, popups and HUDs. A menu type names a SWF screen or an MEPage of the same name.
/// </summary>
public static class GUIConstants
{
	public enum MenuType
	{
		Title,
		Main,
		Bonus,
		Training,
		SeedsWindow,
		PillsWindow,
		FighterSelection,
		WeaponSelection,
		Evolution,
		FightingPage,
		Tournament,
		FriendsPage,
		GiftPage,
		MiniGame_1,
		MiniGame_2,
		AppStore,
		// the IMGUI pages
		BTSelection,
		ChickenBTChallenge,
		FriendsList,
		GiftList
	}

	public enum PopupType
	{
		Generic
	}

	public enum HudType
	{
		Fight
	}

	/// <summary>
	/// The fight backgrounds, one picked at random for each fight.
	/// </summary>
	public static string[] ASSET_DECOR_TAB = { "chicken_decor/CLIP_mc_decor_ferme_prefab", "chicken_decor/CLIP_mc_decor_grange_prefab" };

	public static MenuType GetMenuType(MEPage a_page)
	{
		MenuType type;
		if (Enum.TryParse(a_page.name, out type))
		{
			return type;
		}
		BEDebug.LogWarning("[GUIConstants] page " + a_page.name + " is no menu type");
		return MenuType.Main;
	}
}
