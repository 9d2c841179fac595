using UnityEngine;

/// <summary>
/// Makes the loaders of the game's downloaded assets; sounds come from the settings' sounds
/// address (a local folder or this machine).
/// </summary>
public class ObjectFactory
{
	public static ObjectFactory instance = new ObjectFactory();

	public WWW GetSoundLoader(string a_folder, string a_name)
	{
		string root = MEngine.Instance.GetSetting("sounds_url", "file://" + Application.streamingAssetsPath + "/");
		return new WWW(root + a_folder + a_name + ".wav");
	}
}
