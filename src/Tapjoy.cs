#if BE_DEBUG
#define BE_DEBUG_INFO
#endif
using System.Collections;
using UnityEngine;

public class Tapjoy : MonoBehaviour {

	public static AndroidJavaObject tapjoyConnectInstance;
	public static AndroidJavaObject currentActivity;
	public static AndroidJavaObject tapjoyBanner;

#region SpendPoints Part

	public static AndroidJavaClass tapjoyConnect = null;
	
	private static int m_tappoints = 0;

	public enum TAPJOY_TYPES_t
	{
		TAPJOY_BANNER = 0,
		TAPJOY_VIRTUALGOODS,
		TAPJOY_FEATURED_APPS,
		TAPJOY_OFFERS,
		TAPJOY_DAILY_REWARD,
	};

	private static TAPJOY_TYPES_t m_tapjoy_type;

	private static bool initTapJoy = false;
#endregion

	public static void Init(string appId, string secret_key, GameObject a_prefabTapjoyManager)
	{
		m_tappoints = 0;		
		a_prefabTapjoyManager.SetActive(true);
		if (!initTapJoy)
		{
			TapjoyAndroidManager.tappointsEarnedEvent += TJtappointsEarnedEvent;
			TapjoyAndroidManager.getTappointsEvent += TJTapPointsReceived;
			TapjoyAndroidManager.getTappointsFailedEvent += TJReceiveTapPointsFailed;
			TapjoyAndroidManager.spendtapPointsEvent += TJTapPointsSpent;
			TapjoyAndroidManager.spendtapPointsFailedEvent += TJspendTapPointsFailed;
		}
		using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		tapjoyConnect = new AndroidJavaClass("com.tapjoy.TapjoyConnect");
		tapjoyConnect.CallStatic("requestTapjoyConnect", currentActivity, appId, secret_key);
		initTapJoy = true;
	}

	public static void CreateBanner()
	{
		if (!initTapJoy)
		{
			return;
		}
		tapjoyBanner = new AndroidJavaObject("com.tapjoy.TapjoyDisplayAd", currentActivity);
		tapjoyBanner.Call("getDisplayAd");
	}

	public static void DeleteBanner()
	{
		if (tapjoyBanner == null)
		{
			return;
		}
		tapjoyBanner.Call("removeDisplayAd");
		tapjoyBanner.Dispose();
		tapjoyBanner = null;
	}
	
	public static void ShowOffers()
	{
		if (!initTapJoy)
		{
			return;
		}
		tapjoyConnect.CallStatic("showOffers", currentActivity);
	}
	
	public static void ShowFullScreenAd(string a_currency)
	{
	}
	
	public static void showFeaturedApp()
	{
	}
	
	public static void showDailyReward()
	{
	}
	
	public static void showDailyReward(string a_currency)
	{
	}

	public static void TJdailyRewardAdLoadedEvent(bool a_ok)
	{
	}
	
	////////////////// Achat d'argent virtuel ///////////////////		
	public static void  spendTapPoints(int a_points)
	{
		if (initTapJoy)
		{
			tapjoyConnect.CallStatic("spendTapPoints", a_points);
		}
	}
	
	
	////////////////// Retrouver sa cagnotte ///////////////////	
	public static void getTapPoints()
    {
		if (initTapJoy)
		{
			tapjoyConnect.CallStatic("getTapPoints");
		}
	}

	public static bool isFullscreenAdReady()
	{
		return false;
	}

#region Android events
	public static void TJfullscreenAdDidLoadEvent()
	{	
		BEDebug.Log("[TapJoy] event fullscreenAdDidLoadEvent", true);
	}

	public static void TJVirtualGoodsPurchased()
	{
		BEDebug.Log("[TapJoy] event VirtualGoodsPurchased", true);
	}

	public static void TJTapPointsReceived(int a_points)
	{
		BEDebug.Log("[TapJoy] event TapPointsReceived", true);
		BEDebug.Log("Eggs : " + m_tappoints, false);
		m_tappoints = a_points;
		BEDebug.Log("Eggs : " + m_tappoints, false);
	}

	public static void TJReceiveTapPointsFailed(string error = "")
	{
		BEDebug.Log("[TapJoy] event ReceiveTapPointsFailed " + error, true);
	}

	public static void TJFeaturedAppDidLoadEvent(Hashtable a_table)
    {
        BEDebug.Log("[TapJoy] event FeaturedAppDidLoadEvent " + a_table.ToString(), true);
    }
	
	public static void TJTapPointsSpent(int a_points)
	{
		m_tappoints -= a_points;		
		if (m_tappoints < 0) m_tappoints = 0;

		ChickenManager.AddLowMoney(a_points, true);
		
		BEDebug.Log("[TapJoy] event TapPointsSpent " + a_points, true);
	}
	
	public static void TJspendTapPointsFailed(string error = "")
	{
		BEDebug.Log("[TapJoy] event spendTapPointsFailed " + error, true);
	}

	public static void TJavailableItemsReceived(int a_items)
    {
		BEDebug.Log("[TapJoy] event availableItemsReceived " + a_items, true);
	}
	
	public static void TJgetAvailableItemsFailed()
    {
		BEDebug.Log("[TapJoy] event getAvailableItemsFailed", true);
	}
	
	public static void TJvirtualGoodDownloaded()
    {
		BEDebug.Log("[TapJoy] event virtualGoodDownloaded", true);
	}
	
	public static void TJvideoAdBegan()
    {
		BEDebug.Log("[TapJoy] event videoAdBegan", true);
	}
	
	public static void TJvideoAdClosedEvent()
    {
		
		BEDebug.Log("[TapJoy] event videoAdClosedEvent", true);
	}

	public static void TJviewClosedEvent()
    {
		
		BEDebug.Log("[TapJoy] event viewClosedEvent", true);
	}
	
	public static void TJtappointsEarnedEvent(int a_points)
    {
		BEDebug.Log("[TapJoy] event tappointsEarnedEvent " + a_points, true);
		BEDebug.Log("Eggs : " + m_tappoints, false);
		m_tappoints += a_points;
		BEDebug.Log("Eggs : " + m_tappoints, false);
	}

	public static void TJdidReceivedAdEvent()
    {
		BEDebug.Log("[TapJoy] event didReceivedAdEvent", true);
	}

	public static void TJdidFailToReceiveAdEvent(string a_error)
    {
		BEDebug.Log("[TapJoy] event didFailToReceiveAdEvent " + a_error, true);
	}
#endregion
}
///////////////////////////////////////////////////////////////////////////////////////////////
