#if BE_DEBUG
#define BE_DEBUG_INFO
#endif
using UnityEngine;

public class MEMoPub : MonoBehaviour
{
	private static bool m_init = false;
	public static void Init(string Id, GameObject a_prefabMoPubManager)
	{
		m_id = Id;
		m_init = true;
	}
	
	private static string m_id = string.Empty;
	public static void showInterstitial()
	{
		if (!m_init)
			return;
		using (AndroidJavaClass moPub = new AndroidJavaClass("com.prime31.MoPubPlugin"))
			moPub.CallStatic("showInterstitialAd", m_id);
	}

	public static void CreateBanner()
	{
		if (!m_init)
			return;
		using (AndroidJavaClass moPub = new AndroidJavaClass("com.prime31.MoPubPlugin"))
			moPub.CallStatic("createBanner", m_id);
	}

	public static void DeleteBanner()
	{                           
		if (!m_init)
		{
			return;
		}
		using (AndroidJavaClass moPub = new AndroidJavaClass("com.prime31.MoPubPlugin"))
			moPub.CallStatic("destroyBanner");
	}

    public static void MOPUBonAdLoadedEvent()
    {
		#region Debug
		BEDebug.Log("[MOPub] Android MOPUBonAdLoadedEvent", true);
		#endregion
    }

    public static void MOPUBonAdFailedEvent()
    {
		#region Debug
		BEDebug.Log("[MOPub] Android MOPUBonAdFailedEvent", true);
		#endregion
    }

    public static void MOPUBonInterstitialLoadedEvent()
    {
		#region Debug
		BEDebug.Log("[MOPub] Android MOPUBonInterstitialLoadedEvent", true);
		#endregion
    }

    public static void MOPUBonInterstitialFailedEvent()
    {
		#region Debug
		BEDebug.Log("[MOPub] Android MOPUBonInterstitialFailedEvent", true);
		#endregion
    }

    public static void MOPUBonInterstitialDidExpireEvent()
    {
        DeleteBanner();
		#region Debug
		BEDebug.Log("[MOPub] Android MOPUBonInterstitialDidExpireEvent", true);
		#endregion
    }
}
///////////////////////////////////////////////////////////////////////////////////////////////
