using System;
using UnityEngine;

/// <summary>
/// The game's entry: the object the host creates. Its Awake creates the scene's objects, and the
/// menu then opens the start screen.
/// </summary>
public class CFMain : MonoBehaviour
{
	public static CFMain Instance;

	public GUIConstants.MenuType m_startMenu = GUIConstants.MenuType.Title;

	/// <summary>
	/// Raised on sign-in: (signed in, linked to Facebook, going on to the main menu).
	/// </summary>
	public event Action<bool, bool, bool> OnEnterApp;

	private bool m_authentified;

	void Awake()
	{
		Instance = this;
		new GameObject("GUIManager").AddComponent<GUIManager>();
		new GameObject("PopupManager").AddComponent<PopupManager>();
		new GameObject("LoadingManager").AddComponent<LoadingManager>();
		new GameObject("ChickenManager").AddComponent<ChickenManager>();
		new GameObject("ChickenPayment").AddComponent<ChickenPayment>();
		new GameObject("MenuManager").AddComponent<MenuManager>();
		new GameObject("ChickenFight").AddComponent<ChickenFight>();
		MEMenu.Check().m_startPage = m_startMenu.ToString();
		// MEAds as its prefab: profiles and the Tapjoy manager prefab set before its Awake
		GameObject ads = new GameObject("MEAds");
		ads.SetActive(false);
		MEAds meAds = ads.AddComponent<MEAds>();
		meAds.m_androidProfile = MEngine.Instance.GetAdsProfile(MEDeviceType.Android);
		meAds.m_iOsProfile = MEngine.Instance.GetAdsProfile(MEDeviceType.iOs);
		meAds.m_pcProfile = MEngine.Instance.GetAdsProfile(MEDeviceType.PC);
		meAds.m_prefabAndroidTapjoyManager = new GameObject("TapjoyAndroidManager");
		meAds.m_prefabAndroidTapjoyManager.SetActive(false);
		meAds.m_prefabAndroidTapjoyManager.AddComponent<TapjoyAndroidManager>();
		ads.SetActive(true);
	}

	public bool isAuthentified()
	{
		return m_authentified;
	}

	/// <summary>
	/// Signs the device's player in and loads his profile and chickens, then enters the game
	/// (and its main menu when a_gotoMainMenu); a failure shows the error popup.
	/// </summary>
	public void autoLogin(bool a_gotoMainMenu = true)
	{
		HttpRequests.login(MEngine.Instance.GetSetting("device_id", string.Empty), (string a_profile) =>
		{
			string[] fields = a_profile.Split('\u0002');
			MEProfile.UserID = fields[0];
			MEProfile.Nickname = fields[1];
			MEProfile.FacebookID = fields[4];
			ChickenManager.Instance.m_feathers = int.Parse(fields[2]);
			ChickenManager.Instance.m_eggs = int.Parse(fields[3]);
			HttpRequests.getChickens((string a_chickens) =>
			{
				ChickenManager.Instance.SetChickens(a_chickens);
				ChickenManager.Instance.LoadTournament();
				SelectOpponent.Instance.ResetOpponents(GUIConstants.MenuType.Main);
				m_authentified = true;
				FlurryAppCircle.setUserId(MEProfile.UserID);
				if (OnEnterApp != null)
					OnEnterApp(true, MEProfile.FacebookID != "-1", a_gotoMainMenu);
				if (a_gotoMainMenu)
					GUIManager.GotoMenu(GUIConstants.MenuType.Main);
			}, OnLoginError);
		}, OnLoginError);
	}

	private void OnLoginError(string a_error)
	{
		m_authentified = false;
		MEMenu.AddPopup(UTextManager.GetText("txt__Error"), a_error, MEPopupType.Alert);
	}
}
