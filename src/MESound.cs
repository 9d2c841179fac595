using UnityEngine;

/// <summary>
/// The framework's sound player: one-shot sounds on its own AudioSource.
/// </summary>
public class MESound : MonoBehaviour
{
	private static MESound m_instance;

	public AudioClip m_popUpSound;
	private AudioSource m_source;

	public static MESound Instance
	{
		get
		{
			if (m_instance == null)
			{
				new GameObject("MESound").AddComponent<MESound>();
			}
			return m_instance;
		}
	}

	void Awake()
	{
		m_instance = this;
		m_source = gameObject.AddComponent<AudioSource>();
	}

	public static void PlayOneShot(AudioClip a_clip, float a_volume)
	{
		Instance.m_source.PlayOneShot(a_clip, a_volume);
	}
}
