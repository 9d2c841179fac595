#if BE_DEBUG
#define BE_DEBUG_INFO
#endif
using System.Collections.Generic;
using UnityEngine;
#if UNITY_ANDROID

public  class FlurryAppCircle : MonoBehaviour {

   public static void Init( string key, GameObject a_prefabFlurryManager )
   {
		bool testLocation = false;
		bool testAds = true;
#region Debug	
	BEDebug.Log("[FlurryAppCircle] Android init with key "+key, true);
#endregion Debug
	FlurryAndroid.onStartSession(key, testLocation, testAds);
	
	FlurryAndroidManager.onAdClosedEvent += spaceDidDismissEvent;
	FlurryAndroidManager.onApplicationExitEvent += spaceWillLeaveApplicationEvent;
	FlurryAndroidManager.onRenderFailedEvent += spaceDidFailToRenderEvent;
	FlurryAndroidManager.spaceDidFailToReceiveAdEvent += spaceDidFailToReceiveAdEvent;
	FlurryAndroidManager.spaceDidReceiveAdEvent += spaceDidReceiveAdEvent;
   }
   
   public static void showAd( string a_adspace )
   {	
#region Debug	
	BEDebug.Log("[FlurryAppCircle] Android showAd "+a_adspace, true);
#endregion Debug
	FlurryAndroid.displayAd(a_adspace, FlurryAdSize.Bottom, 0);
   }
   
   public static void setUserId ( string a_uid )
   {
#region Debug	
	BEDebug.Log("[FlurryAppCircle] Android setUserId "+a_uid, true);
#endregion Debug
	   FlurryAndroid.setUserID( a_uid );
   }
   
   public static void showFullScreenAd(string a_adspace )
   {
#region Debug	
	BEDebug.Log("[FlurryAppCircle] Android showFullScreenAd "+a_adspace, true);
#endregion Debug
	FlurryAndroid.displayAd(a_adspace, FlurryAdSize.FullScreen, 0);
   }
   
   public static void removeAd ( string a_adspace = null )
   { 
#region Debug	
	BEDebug.Log("[FlurryAppCircle] Android removeAd "+a_adspace, true);
#endregion Debug
	FlurryAndroid.removeAdFromSpace(a_adspace ?? string.Empty);
   }

   public static void logEvent(string a_event)
   {
#region Debug	
	BEDebug.Log("[FlurryAppCircle] Android logEvent "+a_event, true);
#endregion Debug
		FlurryAndroid.logEvent(a_event);
   }
   
   public static void logEvent(string a_event, bool a_isTimed)
   {
#region Debug	
	BEDebug.Log("[FlurryAppCircle] Android logEvent "+a_event, true);
#endregion Debug

#region Debug	
	BEDebug.Log("[FlurryAppCircle] Android logEvent "+a_event, true);
#endregion Debug
		FlurryAndroid.logEvent(a_event, a_isTimed);
   }
   
   public static void logEvent(string a_event, Dictionary<string, string> a_parameters)
   {
#region Debug	
	BEDebug.Log("[FlurryAppCircle] Android logEvent "+a_event, true);
#endregion Debug


		FlurryAndroid.logEvent(a_event, a_parameters);
   }
   
   public static void logEvent(string a_event, Dictionary<string, string> a_parameters, bool a_isTimed)
   {
#region Debug	
	BEDebug.Log("[FlurryAppCircle] Android logEvent "+a_event, true);
#endregion Debug

		FlurryAndroid.logEvent(a_event, a_parameters, a_isTimed);
   }
   
   public static void endTimedEvent(string a_event, bool a_isTimed)
   {
#region Debug	
	BEDebug.Log("[FlurryAppCircle] Android endTimedEvent "+a_event, true);
#endregion Debug
		FlurryAndroid.endTimedEvent(a_event);
   }
#region Android events
	public static void spaceDidDismissEvent(string a_event)
	{
#region Debug	
	BEDebug.Log("[FlurryAppCircle] Android spaceDidDismissEvent "+a_event, true);
#endregion Debug
	}

	public static void spaceWillLeaveApplicationEvent(string a_event)
	{
#region Debug	
	BEDebug.Log("[FlurryAppCircle] Android spaceWillLeaveApplicationEvent "+a_event, true);
#endregion Debug
	}

	public static void spaceDidFailToRenderEvent(string a_event)
	{
#region Debug	
	BEDebug.Log("[FlurryAppCircle] Android spaceDidFailToRenderEvent "+a_event, true);
#endregion Debug
	}

	public static void spaceDidFailToReceiveAdEvent(string a_event)
	{
#region Debug	
	BEDebug.Log("[FlurryAppCircle] Android spaceDidFailToReceiveAdEvent "+a_event, true);
#endregion Debug
	}

	public static void spaceDidReceiveAdEvent(string a_event)
	{
#region Debug	
	BEDebug.Log("[FlurryAppCircle] Android spaceDidReceiveAdEvent "+a_event, true);
#endregion Debug
	}
#endregion
}
///////////////////////////////////////////////////////////////////////////////////////////////
#endif // UNITY_ANDROID
///////////////////////////////////////////////////////////////////////////////////////////////
