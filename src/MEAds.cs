/*
 * Chooses an ad configuration by device type and routes ad requests to the matching network
 * wrapper. Awake reads Profile, which picks the MEAdsConfig for the current MEngine.DeviceType,
 * then calls Init on FlurryAppCircle, Tapjoy and MEMoPub for each network whose flag is set;
 * AdWhirl is only logged. The static Display, Delete and Show methods forward to those wrappers,
 * and the Tapjoy and MoPub wrappers return without effect until their Init has run. DisplayBanner
 * stores the network in m_lastBannerRegie so that DeleteBanner later removes the banner from that
 * same network.
 */
using UnityEngine;

/// <summary>
/// Per-platform settings: one enable flag per network plus the ids handed to that network's Init,
/// all off or empty by default.
/// </summary>
[System.Serializable]
public class MEAdsConfig
{
    // AdWhirl
 
    public bool m_enableAdWhirl = false;
    public bool m_enableAdWhirlJumpTap = false;/*
        !!!!! DO NOT ENABLE JUMP-TAP, THIS ACTIVATION IS USELESS !!!!!
        !!!!! TO ACTIVATE SIMPLY COTE JUMP-TAP PLUGIN WITHIN THE PROJECT !!!!!*/
        public string m_adwhirlPublisherId = string.Empty;
        public string m_adwhirlJumptapPublisherId = string.Empty;
        public string m_adwhirlJumptapSiteId = string.Empty;
        public string m_adwhirlJumptapSpotId = string.Empty;
 
    // Flurry
 
    public bool m_enableFlurry = false;
        /// <summary>
        /// Handed to FlurryAppCircle.Init as the session key.
        /// </summary>
        public string m_flurryAppId = string.Empty;
 
    // Tapjoy
 
    public bool m_enableTapjoy = false;
        /// <summary>
        /// This id and the secret key below go to Tapjoy.Init, which passes them to
        /// requestTapjoyConnect.
        /// </summary>
        public string m_tapjoyAppId = string.Empty;
        public string m_tapjoySecretKey = string.Empty;
 
    // Playhaven
 
    public bool m_enablePlayHaven = false;

    // MoP    

    public bool m_enableMoPub = false;
        /// <summary>
        /// Stored by MEMoPub.Init and sent with each MoPub banner and interstitial call.
        /// </summary>
        public string m_moPubAppId = string.Empty;
}
 
///////////////////////////////////////////////////////////////////////////////////////////////

public class MEAds : MonoBehaviour 
{ 

    /// <summary>
    /// NONE marks that no banner network is recorded; PLAYHAVEN has no case in any switch here, so
    /// requests with it do nothing.
    /// </summary>
    public enum ADS_REGIE_t
    {
        ADWHIRL = 0,
        TAPJOY,
        FLURRY,
        PLAYHAVEN,
        MOPUB,
        NONE,
    };

    // we can display :
    // - Intersticial slides (splash/bail screens)
    // - banners (cruising ads)

    public MEAdsConfig m_iOsProfile;
    public MEAdsConfig m_androidProfile;
    /// <summary>
    /// Also returned for WebBrowser devices.
    /// </summary>
    public MEAdsConfig m_pcProfile;

    public GameObject m_prefabFlurryManager;
    public GameObject m_prefabTapjoyManager;
    /// <summary>
    /// Activated by Tapjoy.Init; Awake passes this prefab on every platform.
    /// </summary>
    public GameObject m_prefabAndroidTapjoyManager;
    public GameObject m_prefabMoPubIOSManager;
    public GameObject m_prefabMoPubAndroidManager;

    protected static MEAds m_instance;

    /// <summary>
    /// Evaluated on each read; any device type other than the four listed yields null, and Awake
    /// then initializes nothing.
    /// </summary>
    public MEAdsConfig Profile
    {
        get
        {
            switch (MEngine.DeviceType)
            {
                case MEDeviceType.Android: return m_androidProfile;
                case MEDeviceType.iOs: return m_iOsProfile;
                case MEDeviceType.PC: return m_pcProfile;
                case MEDeviceType.WebBrowser: return m_pcProfile;
            }
            return null;
        }
    }

    void Awake()
    {
        // Set before the null check, so the latest awakened MEAds is kept even when no profile
        // applies.
        m_instance = this;
        BEDebug.Log("[MEAds] Initialization", true);
        //----------------------------------------------------------------------------------------
        if (Profile == null)
            return;
        //----------------------------------------------------------------------------------------
        if ((Profile != null) && Profile.m_enableAdWhirl) 
        {
            if (Profile.m_enableAdWhirlJumpTap)
            {
                BEDebug.Log("[MEAds] Init AdWhirl with JumpTap", true);
            }
            else
            {
                BEDebug.Log("[MEAds] Init AdWhirl without JumpTap", true);
            }
        }
        //----------------------------------------------------------------------------------------
        if ((Profile != null) && Profile.m_enableFlurry) 
        {
            BEDebug.Log("[MEAds] Init Flurry", true);
            FlurryAppCircle.Init(Profile.m_flurryAppId,m_prefabFlurryManager);
        }
        //----------------------------------------------------------------------------------------
        if (Profile.m_enableTapjoy)
        {   
            BEDebug.Log("[MEAds] Init TapJoy", true);
            // Tapjoy.Init subscribes its event handlers only once, but reconnects on every call.
            Tapjoy.Init(Profile.m_tapjoyAppId, Profile.m_tapjoySecretKey,m_prefabAndroidTapjoyManager);
        }
        //----------------------------------------------------------------------------------------
        if (Profile.m_enableMoPub)
        {   
            BEDebug.Log("[MEAds] Init MoPub", true);
            MEMoPub.Init(Profile.m_moPubAppId,                
                m_prefabMoPubAndroidManager
                );
        }
        //----------------------------------------------------------------------------------------
    }
    
    //----------------------------------------------------------------------------------------

    public static void DisplayMorApps(ADS_REGIE_t a_regie)
    {
        BEDebug.Log("[MEAds] DisplayMorApps " + a_regie, true);
    }

    public static void DisplayIntersticial(ADS_REGIE_t a_regie)
    {
        // Flurry receives this empty string as its ad space name.
        DisplayIntersticial(a_regie, string.Empty);
    }

    public static void DisplayIntersticial(ADS_REGIE_t a_regie, string a_location_name)
    {
        BEDebug.Log("[MEAds] DisplayIntersticial " + a_regie, true);
        // ADWHIRL and TAPJOY do nothing here; MoPub ignores the location name and uses its stored
        // id.
        switch (a_regie)
        {
            case ADS_REGIE_t.ADWHIRL:
                break;
            case ADS_REGIE_t.TAPJOY:
                break;
            case ADS_REGIE_t.MOPUB:
                MEMoPub.showInterstitial();
                break;
            case ADS_REGIE_t.FLURRY:
                FlurryAppCircle.showFullScreenAd(a_location_name);
                break;
        }
    }

    /// <summary>
    /// Network of the last DisplayBanner, read by DeleteBanner to pick the matching removal call.
    /// </summary>
    protected static ADS_REGIE_t m_lastBannerRegie =  ADS_REGIE_t.NONE;
    public static void DisplayBanner(ADS_REGIE_t a_regie)
    {
        BEDebug.Log("[MEAds] DisplayBanner " + a_regie, true);
        switch (a_regie)
        {
            case ADS_REGIE_t.ADWHIRL:
                break;
            case ADS_REGIE_t.FLURRY: FlurryAppCircle.showAd(string.Empty); break;
            case ADS_REGIE_t.TAPJOY: Tapjoy.CreateBanner(); break;
            case ADS_REGIE_t.MOPUB:
                MEMoPub.CreateBanner();
                break;
        }
        // Recorded even for networks that showed nothing, and an earlier banner is not removed:
        // DisplayBanner(TAPJOY) then DisplayBanner(MOPUB) leaves DeleteBanner removing only the
        // MoPub banner.
        m_lastBannerRegie = a_regie;
    }

    public static void DeleteBanner()
    {
        switch (m_lastBannerRegie)
        {
            case ADS_REGIE_t.ADWHIRL:
                break;
            // A null ad space becomes an empty string inside removeAd.
            case ADS_REGIE_t.FLURRY: FlurryAppCircle.removeAd(); break;
            case ADS_REGIE_t.TAPJOY: Tapjoy.DeleteBanner(); break;
            case ADS_REGIE_t.MOPUB:
                MEMoPub.DeleteBanner();
                break;
        }
        // Reset so a repeated DeleteBanner makes no removal call.
        m_lastBannerRegie = ADS_REGIE_t.NONE;
    }

    public static void ShowForWinMoney(ADS_REGIE_t a_regie)
    {
        BEDebug.Log("[MEAds] ShowForWinMoney " + a_regie, true);
        // Only Flurry and Tapjoy react; the Tapjoy offer wall returns early if Tapjoy.Init has not
        // run.
        switch (a_regie)
        {
            case ADS_REGIE_t.FLURRY: FlurryAppCircle.showFullScreenAd(string.Empty); break;
            case ADS_REGIE_t.TAPJOY: Tapjoy.ShowOffers(); break;
        }
    }
}
///////////////////////////////////////////////////////////////////////////////////////////////
