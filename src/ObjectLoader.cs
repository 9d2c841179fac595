using UnityEngine;

/// <summary>
/// Loads one asset through a WWW, then hands itself to its done or error callback and goes away.
/// </summary>
public class ObjectLoader : MonoBehaviour
{
	public string nameToLoad;
	public Object asset;
	public string error;
	public float TimeStartLoading;

	private WWW m_www;
	private System.Type m_type;
	private CallBackLoad m_onDone;
	private CallBackLoad m_onError;

	public void SetParams(WWW a_www, string a_name, System.Type a_type, CallBackLoad a_onDone, CallBackLoad a_onError)
	{
		m_www = a_www;
		nameToLoad = a_name;
		m_type = a_type;
		m_onDone = a_onDone;
		m_onError = a_onError;
		TimeStartLoading = Time.time;
	}

	/// <summary>
	/// Gives up the load: no callback is called.
	/// </summary>
	public void Stop()
	{
		m_www = null;
		Destroy(this);
	}

	void Update()
	{
		if (m_www == null || !m_www.isDone)
		{
			return;
		}
		if (string.IsNullOrEmpty(m_www.error))
		{
			asset = AudioClip.Create(nameToLoad);
			m_onDone(this);
		}
		else
		{
			error = "[ObjectLoader] " + nameToLoad + " (" + m_type.Name + "): " + m_www.error;
			m_onError(this);
		}
		m_www = null;
		Destroy(this);
	}
}
