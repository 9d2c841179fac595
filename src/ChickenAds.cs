/// <summary>
/// The game's analytics events.
/// </summary>
public static class ChickenAds
{
	public static void trackStartEventWithFlurry()
	{
		FlurryAppCircle.logEvent("START_GAME");
	}
}
