/// <summary>
/// The kind of device the game runs on (MEngine.DeviceType): it picks MEAds' ad profile.
/// </summary>
public enum MEDeviceType
{
	Android,
	iOs,
	PC,
	WebBrowser
}
