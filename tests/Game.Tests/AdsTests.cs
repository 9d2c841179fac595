/*
 * Starts the game with a chosen device type and checks which ad networks it sets up and how ad
 * requests reach them. Java bridge calls are read from `AndroidJavaObject.Calls` and Flurry
 * sessions and ads from `FlurryAndroid`'s lists, so the expected strings are exact call records.
 * The Flurry lists are emptied before each `Start` so earlier tests' entries cannot leak in. The
 * last test sends Tapjoy callback messages to the manager object and reads both the console log
 * and the feather balance.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class AdsTests : ServerTest
{
	/// <summary>
	/// The device type must be set before `Start`, since the test expects the chosen profile to
	/// decide which networks are set up.
	/// </summary>
	private static void StartOn(MEDeviceType a_device)
	{
		MEngine.DeviceType = a_device;
		FlurryAndroid.Sessions.Clear();
		FlurryAndroid.Ads.Clear();
		Start();
	}

	[Theory]
	[InlineData(MEDeviceType.Android, "FLURRY-ANDROID-KEY", true)]
	[InlineData(MEDeviceType.PC, "FLURRY-PC-KEY", false)]
	[InlineData(MEDeviceType.iOs, null, false)]
	public void TheDevicesProfileSetsUpTheNetworksItEnables(MEDeviceType a_device, string a_flurryKey, bool a_tapjoy)
	{
		StartOn(a_device);
		MEngine.DeviceType = MEDeviceType.Android;
		Assert.Equal(a_flurryKey == null ? new string[0] : new[] { a_flurryKey }, FlurryAndroid.Sessions);
		// The Tapjoy connection is expected among the Java calls with the app id and secret key,
		// only on the Android profile.
		Assert.Equal(a_tapjoy, AndroidJavaObject.Calls.Contains("com.tapjoy.TapjoyConnect.requestTapjoyConnect(, TAPJOY-APP-ID, TAPJOY-SECRET-KEY)"));
		Assert.Equal(a_tapjoy, GameObject.Find("TapjoyAndroidManager").activeInHierarchy);
		if (!a_tapjoy)
			Assert.Empty(AndroidJavaObject.Calls);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void BannersInterstitialsAndOffersReachTheNetworksNamed()
	{
		StartOn(MEDeviceType.Android);
		MEAds.DisplayBanner(MEAds.ADS_REGIE_t.TAPJOY);
		MEAds.DeleteBanner();
		MEAds.DisplayBanner(MEAds.ADS_REGIE_t.MOPUB);
		// offers on another network leave the banner to its own
		MEAds.ShowForWinMoney(MEAds.ADS_REGIE_t.TAPJOY);
		MEAds.DeleteBanner();
		MEAds.DeleteBanner();
		MEAds.DisplayIntersticial(MEAds.ADS_REGIE_t.MOPUB);
		// Calls are compared only from just after the Tapjoy connection, so set-up calls made at
		// start are left out.
		int start = AndroidJavaObject.Calls.IndexOf("com.tapjoy.TapjoyConnect.requestTapjoyConnect(, TAPJOY-APP-ID, TAPJOY-SECRET-KEY)") + 1;
		// Each MoPub call is expected to construct a new plugin object first. The Tapjoy offers
		// call comes between creating and destroying the MoPub banner, and the second
		// `DeleteBanner` adds nothing.
		Assert.Equal(new[] {
			"new com.tapjoy.TapjoyDisplayAd()", "com.tapjoy.TapjoyDisplayAd.getDisplayAd()", "com.tapjoy.TapjoyDisplayAd.removeDisplayAd()",
			"new com.prime31.MoPubPlugin()", "com.prime31.MoPubPlugin.createBanner(MOPUB-AD-UNIT-ID)",
			"com.tapjoy.TapjoyConnect.showOffers()",
			"new com.prime31.MoPubPlugin()", "com.prime31.MoPubPlugin.destroyBanner()",
			"new com.prime31.MoPubPlugin()", "com.prime31.MoPubPlugin.showInterstitialAd(MOPUB-AD-UNIT-ID)" }, AndroidJavaObject.Calls.GetRange(start, AndroidJavaObject.Calls.Count - start));

		MEAds.DisplayBanner(MEAds.ADS_REGIE_t.FLURRY);
		MEAds.DeleteBanner();
		MEAds.DisplayIntersticial(MEAds.ADS_REGIE_t.FLURRY, "splash");
		MEAds.ShowForWinMoney(MEAds.ADS_REGIE_t.FLURRY);
		// Flurry calls are recorded only in `FlurryAndroid.Ads`; an interstitial with space
		// "splash" and an offer with no space both become full-screen ads.
		Assert.Equal(new[] { "displayAd(, Bottom)", "removeAdFromSpace()", "displayAd(splash, FullScreen)", "displayAd(, FullScreen)" }, FlurryAndroid.Ads);
		// Ten calls since the Tapjoy connection, the same ten listed above, show the Flurry calls
		// added no Java calls.
		Assert.Equal(start + 10, AndroidJavaObject.Calls.Count);
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void TapjoyMessagesReachItsHandlersAndSpentPointsBecomeFeathers()
	{
		MEngine.DeviceType = MEDeviceType.Android;
		SignIn();
		int feathers = ChickenManager.Instance.m_feathers;
		GameObject manager = GameObject.Find("TapjoyAndroidManager");
		StringWriter log = new StringWriter();
		TextWriter console = Console.Error;
		// Console error output is captured because the Tapjoy handlers report events there; it is
		// restored in `finally` so other tests keep the real stream.
		Console.SetError(log);
		try
		{
			manager.SendMessage("getTapPoints", "30");
			manager.SendMessage("earnedTapPoints", "12");
			manager.SendMessage("getTapPointsFailed", "timeout");
			manager.SendMessage("spendTapPoints", "7");
			manager.SendMessage("spendTapPointsFailed", "too few");
		}
		finally
		{
			Console.SetError(console);
		}
		// 30 points received plus 12 earned are logged as 42.
		Assert.Contains("Eggs : 42", log.ToString());
		Assert.Contains("[TapJoy] event ReceiveTapPointsFailed timeout", log.ToString());
		Assert.Contains("[TapJoy] event TapPointsSpent 7", log.ToString());
		Assert.Contains("[TapJoy] event spendTapPointsFailed too few", log.ToString());
		// Only the 7 spent points turn into feathers; received and earned points do not change the
		// balance.
		Assert.Equal(feathers + 7, ChickenManager.Instance.m_feathers);
		Assert.Empty(Engine.Errors);
	}
}
