using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Tests against the game's server stand-in, started in process on a free port: the settings'
/// server address is pointed at it, as a phone's build would be.
/// </summary>
public abstract class ServerTest : GameTest, IDisposable
{
	protected GameServer m_server = GameServer.Start(0);

	protected ServerTest()
	{
		MEngine.Instance.m_serverUrl = m_server.Url;
		MEProfile.UserID = null;
		MEProfile.FacebookID = "-1";
		// a new process: the title's delayed level is not loaded, the store knows no product, no opponent
		typeof(MenuTitle).GetField("bDelayedLevelDone_", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		typeof(MEInAppPurchase).GetField("m_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		typeof(SelectOpponent).GetField("m_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	public void Dispose()
	{
		m_server.Stop();
	}

	protected static bool Wait(Func<bool> a_condition)
	{
		return Engine.FramesUntil(a_condition, 600, 5);
	}

	/// <summary>
	/// The start, then btn_start on the title screen, until the player is signed in.
	/// </summary>
	protected static void SignIn()
	{
		Start();
		Tap("btn_start");
		if (!Wait(() => CFMain.Instance.isAuthentified()))
			throw new Exception("not signed in");
		Engine.Frames(Host.SETTLE_FRAMES);
	}

	/// <summary>
	/// Until every request sent has its reply (requests are CFMain's coroutines).
	/// </summary>
	protected static bool RequestsAnswered()
	{
		IList coroutines = (IList)typeof(Engine).GetField("coroutines", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		FieldInfo owner = typeof(Coroutine).GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance);
		return Wait(() => !coroutines.Cast<object>().Any(c => owner.GetValue(c) == CFMain.Instance));
	}

	/// <summary>
	/// Lets the saves land, then signs in again: what the player holds is what the server saved.
	/// </summary>
	protected static void SignInAgain()
	{
		Assert.True(RequestsAnswered());
		ChickenManager.Instance.m_feathers = 0;
		CFMain.Instance.autoLogin(false);
		Assert.True(Wait(() => ChickenManager.Instance.m_feathers != 0));
		Engine.Frames(20);
	}

	protected static string PopupTitle()
	{
		return GUIManager.Instance.m_popups.Count > 0 ? GUIManager.Instance.m_popups[GUIManager.Instance.m_popups.Count - 1].m_config.GetText("Title") : null;
	}
}
