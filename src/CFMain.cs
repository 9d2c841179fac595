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
		MEMenu menu = MEMenu.Check();
		menu.m_startPage = m_startMenu.ToString();
		// while an IMGUI popup is up, the SWF screen behind it takes no tap
		menu.OnPopupActive = MEInput.GUILockInputs;
		menu.OnPopupUnActive = MEInput.GUIUnlockInputs;
		// the friends pages share FriendsManager, on the menu; Facebook knows this device's user
		menu.gameObject.AddComponent<FriendsManager>();
		MEPage.Create(menu.transform, GUIConstants.MenuType.FriendsList.ToString());
		MEPage.Create(menu.transform, GUIConstants.MenuType.GiftList.ToString());
		BulkyFacebook.Instance.Configure(FacebookUser(MEngine.Instance.GetSetting("fb_user", string.Empty)), Utils.ReadList(MEngine.Instance.GetSetting("fb_friends", string.Empty)).ConvertAll(FacebookUser));
		// the Bluetooth pages share BluetoothFight, on the menu; the radio knows this phone's name and
		// port and the phones it finds ("name@127.0.0.1:port" list)
		BluetoothFight bluetooth = menu.gameObject.AddComponent<BluetoothFight>();
		bluetooth.m_selection = MEPage.Create(menu.transform, GUIConstants.MenuType.BTSelection.ToString());
		bluetooth.m_challenge = MEPage.Create(menu.transform, GUIConstants.MenuType.ChickenBTChallenge.ToString());
		BluetoothAndroid.Instance.Configure(MEngine.Instance.GetSetting("bt_name", "Phone"), int.Parse(MEngine.Instance.GetSetting("bt_port", "0")), Utils.ReadList(MEngine.Instance.GetSetting("bt_peers", string.Empty)).FindAll(p => p.Contains("@")).ConvertAll(p => new BTAndroidDevice { m_name = p.Split('@')[0].Trim(), m_address = p.Split('@')[1].Trim() }));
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

	// a Facebook user written "id:name" in the settings
	private static MEFacebookFriend FacebookUser(string a_setting)
	{
		string[] fields = a_setting.Split(':');
		return a_setting == string.Empty ? null : new MEFacebookFriend { id = fields[0], name = fields[fields.Length - 1] };
	}

	/// <summary>
	/// Links the signed-in account to the Facebook user (a_relink: even when already linked).
	/// </summary>
	public void BulkyAssociateCurrentAccount(bool a_relink)
	{
		string fid = BulkyFacebook.Instance.myUser.id;
		if (MEProfile.FacebookID != "-1" && !a_relink)
		{
			return;
		}
		HttpRequests.AssociateAuthFB(fid, (string a_reply) => MEProfile.FacebookID = fid, (string a_error) => MEMenu.AddPopup(UTextManager.GetText("txt__Error"), a_error, MEPopupType.Alert));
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
			MEProfile.FacebookID = fields[4];
			ChickenManager.Instance.m_feathers = int.Parse(fields[2]);
			ChickenManager.Instance.m_eggs = int.Parse(fields[3]);
			HttpRequests.getChickens((string a_chickens) =>
			{
				ChickenManager.Instance.SetChickens(a_chickens);
				ChickenManager.Instance.LoadTournament();
				ChickenManager.Instance.LoadInventory();
				SelectOpponent.Instance.ResetOpponents(GUIConstants.MenuType.Main);
				m_authentified = true;
				FlurryAppCircle.setUserId(MEProfile.UserID);
				if (OnEnterApp != null)
				{
					OnEnterApp(true, MEProfile.FacebookID != "-1", a_gotoMainMenu);
				}
				if (a_gotoMainMenu)
				{
					GUIManager.GotoMenu(GUIConstants.MenuType.Main);
				}
			}, OnLoginError);
		}, OnLoginError);
	}

	private void OnLoginError(string a_error)
	{
		m_authentified = false;
		// from the title, the title opens again and takes a new start
		if (GUIManager.Instance.m_currentMenu is MenuTitle)
		{
			GUIManager.GotoMenu(GUIConstants.MenuType.Title, false);
		}
		MEMenu.AddPopup(UTextManager.GetText("txt__Error"), a_error, MEPopupType.Alert);
	}
}
