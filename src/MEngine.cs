using System.Collections.Generic;

/// <summary>
/// The engine's settings, read from the plain file Resources/settings.txt ("key=value" lines):
/// the server environment and the game server's address, on this machine.
/// </summary>
public class MEngine
{
	public enum ServerEnv
	{
		DEV,
		PP,
		PROD
	}

	private static MEngine s_instance;

	public ServerEnv m_ServerEnv;
	public string m_serverUrl;
	private Dictionary<string, string> m_settings;

	public static MEngine Instance
	{
		get
		{
			if (s_instance == null)
				s_instance = new MEngine();
			return s_instance;
		}
	}

	private MEngine()
	{
		m_settings = Utils.ReadTable("settings");
		m_ServerEnv = (ServerEnv)System.Enum.Parse(typeof(ServerEnv), GetSetting("server_env", "DEV"));
		m_serverUrl = GetSetting("server_url", "http://127.0.0.1:8080/");
	}

	public string GetSetting(string a_key, string a_default)
	{
		string value;
		return m_settings.TryGetValue(a_key, out value) ? value : a_default;
	}
}
