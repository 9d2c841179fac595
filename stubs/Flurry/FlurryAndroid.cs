// Stand-in for the Flurry analytics SDK for Android, which does not run here: it records the
// sessions, events and ad requests the game sends.
using System;
using System.Collections.Generic;

public static class FlurryAndroid
{
	public static readonly List<string> Sessions = new List<string>();
	public static readonly List<string> Events = new List<string>();
	// The ad requests, "displayAd(space, size)" and "removeAdFromSpace(space)", in order.
	public static readonly List<string> Ads = new List<string>();

	public static void onStartSession(string a_key, bool a_testLocation, bool a_testAds)
	{
		Sessions.Add(a_key);
	}

	public static void setUserID(string a_userId)
	{
	}

	public static void logEvent(string a_event)
	{
		Events.Add(a_event);
	}

	public static void logEvent(string a_event, bool a_timed)
	{
		Events.Add(a_event + (a_timed ? " (timed)" : ""));
	}

	public static void logEvent(string a_event, Dictionary<string, string> a_parameters)
	{
		logEvent(a_event, a_parameters, false);
	}

	public static void logEvent(string a_event, Dictionary<string, string> a_parameters, bool a_timed)
	{
		List<string> parameters = new List<string>();
		foreach (KeyValuePair<string, string> p in a_parameters)
			parameters.Add(p.Key + "=" + p.Value);
		Events.Add(a_event + " {" + string.Join(", ", parameters) + "}" + (a_timed ? " (timed)" : ""));
	}

	public static void endTimedEvent(string a_event)
	{
		Events.Add(a_event + " (end)");
	}

	public static void displayAd(string a_adSpace, FlurryAdSize a_size, long a_timeout)
	{
		Ads.Add("displayAd(" + a_adSpace + ", " + a_size + ")");
	}

	public static void removeAdFromSpace(string a_adSpace)
	{
		Ads.Add("removeAdFromSpace(" + a_adSpace + ")");
	}
}

public enum FlurryAdSize
{
	Bottom = 2,
	FullScreen = 3
}

// The ad callbacks the Flurry SDK raises; this stand-in shows no ads and raises none.
public static class FlurryAndroidManager
{
	public static event Action<string> onAdClosedEvent;
	public static event Action<string> onApplicationExitEvent;
	public static event Action<string> onRenderFailedEvent;
	public static event Action<string> spaceDidFailToReceiveAdEvent;
	public static event Action<string> spaceDidReceiveAdEvent;
}
