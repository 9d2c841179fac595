using System.Collections;
using BulkyPix.Unity;
using UnityEngine;

/// <summary>
/// The loading screen shown over the game while something loads.
/// </summary>
public class LoadingManager : MonoBehaviour
{
	private const string ASSET = "chicken_interface/CLIP_mc_ecran_chargement_prefab";
	private const float FADE_TIME = 0.5f;

	public static LoadingManager instance;

	private UMovieClip m_screen;

	void Awake()
	{
		instance = this;
	}

	public void OpenLoadingScreen()
	{
		if (m_screen != null)
		{
			return;
		}
		m_screen = UMovieClip.Load(ASSET);
		m_screen.transform.parent = transform;
		Utils.SetClipText(m_screen, "mc_txt_chargement", UTextManager.GetText("txt__Loading"));
	}

	/// <summary>
	/// Closes the loading screen, at once or after a fade.
	/// </summary>
	public void CloseLoadingScreen(bool a_fade)
	{
		if (m_screen == null)
		{
			return;
		}
		UMovieClip screen = m_screen;
		m_screen = null;
		if (a_fade)
		{
			StartCoroutine(DestroyAfterFade(screen));
		}
		else
		{
			Destroy(screen.gameObject);
		}
	}

	private IEnumerator DestroyAfterFade(UMovieClip a_screen)
	{
		yield return new WaitForSeconds(FADE_TIME);
		Destroy(a_screen.gameObject);
	}
}
