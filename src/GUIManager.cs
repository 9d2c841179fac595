using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens the game's screens (SWF screens and MEPages), keeps the back history, and opens the
/// popups and HUDs.
/// </summary>
public class GUIManager : MonoBehaviour
{
	public enum fightFlow
	{
		FightFlowAlone,
		FightFlowFriend
	}

	/// <summary>
	/// The class of each SWF screen of this program; other menu types are only recorded.
	/// </summary>
	private static Dictionary<GUIConstants.MenuType, Type> m_screens = new Dictionary<GUIConstants.MenuType, Type>
	{
		{ GUIConstants.MenuType.Title, typeof(MenuTitle) },
		{ GUIConstants.MenuType.Bonus, typeof(MenuFreeMoney) },
		{ GUIConstants.MenuType.Training, typeof(MenuTraining) },
		{ GUIConstants.MenuType.SeedsWindow, typeof(MenuSeedsPills) },
		{ GUIConstants.MenuType.PillsWindow, typeof(MenuSeedsPills) },
		{ GUIConstants.MenuType.FighterSelection, typeof(MenuFighterSelection) },
		{ GUIConstants.MenuType.Tournament, typeof(MenuTournament) },
		{ GUIConstants.MenuType.FightingPage, typeof(MenuFightingPage) },
		{ GUIConstants.MenuType.FriendsPage, typeof(MenuFriendsFacebook) },
		{ GUIConstants.MenuType.GiftPage, typeof(MenuFriendsFacebook) }
	};

	private static Dictionary<GUIConstants.HudType, Type> m_hudTypes = new Dictionary<GUIConstants.HudType, Type>
	{
		{ GUIConstants.HudType.Fight, typeof(HudFight) }
	};

	public static GUIManager Instance;

	public fightFlow m_fightingFlow;
	/// <summary>
	/// [0] the friend's uid, [1] his chicken's id in a friend fight.
	/// </summary>
	public int[] m_fightFlowData = new int[2];
	public List<GUIConstants.MenuType> m_previousMenus = new List<GUIConstants.MenuType>();
	/// <summary>
	/// The last menu asked for whose screen is not part of this program.
	/// </summary>
	public GUIConstants.MenuType? m_requestedMenu;
	public MenuBase m_currentMenu;
	public List<PopupBase> m_popups = new List<PopupBase>();
	// the SWF popups waiting for the shown one to close, one shown at a time
	private List<PopupBase.PopupConfig> m_waitingPopups = new List<PopupBase.PopupConfig>();
	private Dictionary<GUIConstants.HudType, InterfaceBase> m_huds = new Dictionary<GUIConstants.HudType, InterfaceBase>();

	void Awake()
	{
		Instance = this;
	}

	public static void GotoMenu(GUIConstants.MenuType a_type, bool a_addToHistory = true)
	{
		MEPage page = MEMenu.GetPage(a_type.ToString());
		if (page != null)
		{
			GotoMenu(page);
			return;
		}
		Type screen;
		if (!m_screens.TryGetValue(a_type, out screen))
		{
			Instance.m_requestedMenu = a_type;
			BEDebug.Log("[GUIManager] menu " + a_type + " is not part of this program", true);
			return;
		}
		Instance.LeaveCurrentMenu(a_addToHistory);
		MEMenu.CloseCurrentMenu();
		MenuBase menu = (MenuBase)new GameObject(a_type.ToString()).AddComponent(screen);
		Instance.m_currentMenu = menu;
		menu.SetParams();
		menu.Open(a_type);
		MEMenu.LockInputs();
	}

	public static void GotoMenu(MEPage a_page)
	{
		MEMenu.GotoMenuMorphee(a_page);
		if (MEMenu.pageActive == a_page)
		{
			Instance.LeaveCurrentMenu(true);
		}
	}

	/// <summary>
	/// An MEPage of that name, else the menu type of that name.
	/// </summary>
	public static void GotoMenu(string a_name)
	{
		MEPage page = MEMenu.GetPage(a_name);
		GUIConstants.MenuType type;
		if (page != null)
		{
			GotoMenu(page);
		}
		else if (Enum.TryParse(a_name, out type))
		{
			GotoMenu(type);
		}
		else
		{
			BEDebug.LogWarning("[GUIManager] no menu " + a_name);
		}
	}

	private void LeaveCurrentMenu(bool a_addToHistory)
	{
		if (m_currentMenu != null)
		{
			if (a_addToHistory)
			{
				MEMenu.AddPreviousPage(m_currentMenu.menuType);
			}
			m_currentMenu.Close();
		}
		m_currentMenu = null;
	}

	/// <summary>
	/// Back to the previous menu, or to the current screen's back menu when there is none.
	/// </summary>
	public static void GoBackMenu()
	{
		List<GUIConstants.MenuType> history = Instance.m_previousMenus;
		GUIConstants.MenuType target = Instance.m_currentMenu != null ? Instance.m_currentMenu.BackMenu : GUIConstants.MenuType.Main;
		if (history.Count > 0)
		{
			target = history[history.Count - 1];
			history.RemoveAt(history.Count - 1);
		}
		int count = history.Count;
		GotoMenu(target, false);
		Instance.StartCoroutine(Instance.DropHistoryFrom(count));
	}

	// drops what going back added to the history, once a page fading out has no more use of it
	// (MEMenu.FadeOutCompleted reads it)
	private IEnumerator DropHistoryFrom(int a_count)
	{
		while (MEMenu.Status == MENU_STATUS_t.FADEOUT)
		{
			yield return null;
		}
		m_previousMenus.RemoveRange(a_count, m_previousMenus.Count - a_count);
	}

	public static GUIConstants.MenuType GetPreviousMenu()
	{
		List<GUIConstants.MenuType> history = Instance.m_previousMenus;
		return history.Count > 0 ? history[history.Count - 1] : GUIConstants.MenuType.Main;
	}

	/// <summary>
	/// Opens a SWF popup with the PopupConfig given first, once no other is shown; a_closeOthers
	/// closes the open and waiting ones first.
	/// </summary>
	public static void OpenPopup(GUIConstants.PopupType a_type, bool a_closeOthers, params object[] a_params)
	{
		if (a_closeOthers)
		{
			Instance.m_waitingPopups.Clear();
			foreach (PopupBase popup in Instance.m_popups.ToArray())
			{
				ClosePopup(popup);
			}
		}
		if (Instance.m_popups.Count > 0)
		{
			Instance.m_waitingPopups.Add((PopupBase.PopupConfig)a_params[0]);
			return;
		}
		Instance.m_popups.Add(PopupBase.Create((PopupBase.PopupConfig)a_params[0], (int)a_type));
	}

	/// <summary>
	/// Alerts, confirmations and loadings (PopupManager's loading popup) of an allowed type get a
	/// SWF popup (true); the others are left to MEMenu's queue (false).
	/// </summary>
	public static bool OpenPopup(MEPopupType a_type, bool a_closeOthers, params object[] a_params)
	{
		if ((a_type != MEPopupType.Alert && a_type != MEPopupType.Confirm && a_type != MEPopupType.Load) || !MEMenu.IsAllowedPopUpType(a_type))
		{
			return false;
		}
		PopupBase.PopupConfig config = (PopupBase.PopupConfig)a_params[0];
		if (a_type == MEPopupType.Load)
		{
			PopupManager.instance.OpenInterface(PopupManager.LOADING, config);
			return true;
		}
		if (a_type == MEPopupType.Confirm && !config.m_visibleButtons.ContainsKey(PopupBase.BTN_BACK))
		{
			config.SetBtnVisible(PopupBase.BTN_BACK, true);
		}
		OpenPopup(GUIConstants.PopupType.Generic, a_closeOthers, config);
		return true;
	}

	/// <summary>
	/// Closes the SWF popups whose title contains a_title.
	/// </summary>
	public static void ClosePopup(string a_title)
	{
		foreach (PopupBase popup in Instance.m_popups.ToArray())
		{
			if (popup.m_config.GetText("Title").Contains(a_title))
			{
				ClosePopup(popup);
			}
		}
	}

	public static void ClosePopup(PopupBase a_popup)
	{
		Instance.m_popups.Remove(a_popup);
		if (a_popup != null)
		{
			a_popup.Close();
		}
		if (Instance.m_popups.Count == 0 && Instance.m_waitingPopups.Count > 0)
		{
			PopupBase.PopupConfig next = Instance.m_waitingPopups[0];
			Instance.m_waitingPopups.RemoveAt(0);
			OpenPopup(GUIConstants.PopupType.Generic, false, next);
		}
	}

	public static InterfaceBase OpenHud(GUIConstants.HudType a_type)
	{
		Type hud;
		if (!m_hudTypes.TryGetValue(a_type, out hud))
		{
			BEDebug.LogWarning("[GUIManager] no HUD " + a_type);
			return null;
		}
		CloseHud(a_type);
		InterfaceBase opened = (InterfaceBase)new GameObject("Hud" + a_type).AddComponent(hud);
		opened.Open();
		Instance.m_huds[a_type] = opened;
		return opened;
	}

	public static InterfaceBase GetHud(GUIConstants.HudType a_type)
	{
		InterfaceBase hud;
		return Instance.m_huds.TryGetValue(a_type, out hud) ? hud : null;
	}

	public static void CloseHud(GUIConstants.HudType a_type)
	{
		InterfaceBase hud;
		if (Instance.m_huds.TryGetValue(a_type, out hud) && hud != null)
		{
			hud.Close();
		}
		Instance.m_huds.Remove(a_type);
	}
}
