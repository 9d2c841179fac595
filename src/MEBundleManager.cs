using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// Loads asset bundles by name. A bundle is Resources/bundles/&lt;name&gt;.xml listing its fonts,
/// &lt;bundle&gt;&lt;font name="BradBunR_Medium"/&gt;&lt;/bundle&gt;; it is ready one frame after it is first asked
/// for, and a missing one is never ready.
/// </summary>
public class MEBundleManager
{
	private class Entry { public AssetBundle bundle; public int requestFrame; }

	private static MEBundleManager m_instance;
	private readonly Dictionary<string, Entry> m_bundles = new Dictionary<string, Entry>();

	public static MEBundleManager Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = new MEBundleManager();
			}
			return m_instance;
		}
	}

	/// <summary>
	/// Null until the bundle is loaded: the first call starts the load, a call in a later frame
	/// gets the bundle.
	/// </summary>
	public AssetBundle GetAssetBundle(string a_name)
	{
		Entry entry;
		if (!m_bundles.TryGetValue(a_name, out entry))
		{
			entry = new Entry();
			entry.bundle = Load(a_name);
			entry.requestFrame = Time.frameCount;
			m_bundles[a_name] = entry;
			return null;
		}
		return Time.frameCount != entry.requestFrame ? entry.bundle : null;
	}

	public static void UnloadBundle(string a_name, bool a_unloadAll)
	{
		Entry entry;
		if (a_name == null || !Instance.m_bundles.TryGetValue(a_name, out entry))
		{
			return;
		}
		if (entry.bundle != null)
		{
			entry.bundle.Unload(a_unloadAll);
		}
		Instance.m_bundles.Remove(a_name);
	}

	private static AssetBundle Load(string a_name)
	{
		TextAsset data = Resources.Load("bundles/" + a_name) as TextAsset;
		if (data == null)
		{
			BEDebug.LogWarning("[MEBundleManager] No bundle " + a_name);
			return null;
		}
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(data.text);
		AssetBundle bundle = new AssetBundle();
		bundle.name = a_name;
		foreach (XmlElement font in doc.DocumentElement.SelectNodes("font"))
		{
			bundle.Add(font.GetAttribute("name"), new Font(font.GetAttribute("name")));
		}
		return bundle;
	}
}
