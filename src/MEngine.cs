using System.Collections.Generic;

/// <summary>
/// The engine's settings, read from the plain file Resources/settings.txt ("key=value" lines), then
/// from the file of a "-settings <path>" argument: the server environment, the game server's address
/// on this machine, the device type and its ads.
/// </summary>
public class MEngine
{
	public enum ServerEnv
	{
		DEV,
		PP,
		PROD
	}

	private static MEngine m_instance;

	/// <summary>
	/// The device this build runs on (setting "device_type"): it picks MEAds' ad profile.
	/// </summary>
	public static MEDeviceType DeviceType = (MEDeviceType)System.Enum.Parse(typeof(MEDeviceType), Instance.GetSetting("device_type", "Android"));

	public ServerEnv m_ServerEnv;
	public string m_serverUrl;
	private Dictionary<string, string> m_settings;

	public static MEngine Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = new MEngine();
			}
			return m_instance;
		}
	}

	private MEngine()
	{
		m_settings = Utils.ReadTable("settings");
		// "-settings <path>" on the command line: that file's "key=value" lines override these (a
		// player started with its own settings, e.g. two phones on one machine)
		string[] args = System.Environment.GetCommandLineArgs();
		int at = System.Array.IndexOf(args, "-settings");
		if (at >= 0 && at + 1 < args.Length)
		{
			Utils.AddToTable(m_settings, System.IO.File.ReadAllText(args[at + 1]));
		}
		m_ServerEnv = (ServerEnv)System.Enum.Parse(typeof(ServerEnv), GetSetting("server_env", "DEV"));
		m_serverUrl = GetSetting("server_url", "http://127.0.0.1:8080/");
	}

	public string GetSetting(string a_key, string a_default)
	{
		string value;
		return m_settings.TryGetValue(a_key, out value) ? value : a_default;
	}

	/// <summary>
	/// The ad profile of a device type, as MEAds' inspector would set it: each "ads.<device>.<MEAdsConfig
	/// field>" setting sets that field; null when the settings give that device type none.
	/// </summary>
	public MEAdsConfig GetAdsProfile(MEDeviceType a_device)
	{
		MEAdsConfig profile = null;
		foreach (System.Reflection.FieldInfo field in typeof(MEAdsConfig).GetFields())
		{
			string value;
			if (m_settings.TryGetValue("ads." + a_device + "." + field.Name, out value))
			{
				profile = profile ?? new MEAdsConfig();
				field.SetValue(profile, System.Convert.ChangeType(value, field.FieldType));
			}
		}
		return profile;
	}
}
