using System.Linq;
using BulkyPix.Unity;
using UnityEngine;

/// <summary>
/// Tests that run the program as the host starts it: one GameObject with CFMain, then frames.
/// </summary>
public abstract class GameTest : EngineTest
{
	protected GameTest()
	{
		MEMenu.m_popupList.Clear();
		MEMenu.m_delayedPage.Clear();
		MEInput.GUIUnlockInputs();
	}

	protected static void Start()
	{
		new GameObject("CFMain").AddComponent<CFMain>();
		Engine.Frames(Host.SETTLE_FRAMES);
	}

	protected static MenuBase Screen()
	{
		return GUIManager.Instance.m_currentMenu;
	}

	protected static UMovieClip Clip(string a_tag, Component a_under = null)
	{
		foreach (UMovieClip clip in (a_under ?? (Component)Screen()).GetComponentsInChildren<UMovieClip>(true))
		{
			if (clip.name == a_tag)
				return clip;
		}
		return null;
	}

	/// <summary>
	/// Taps a visible button as the host does, then lets the frames run.
	/// </summary>
	protected static void Tap(string a_name, Component a_under = null)
	{
		GUIButton button = (a_under ?? (Component)Screen()).GetComponentsInChildren<GUIButton>().First(b => (b.buttonName ?? b.name) == a_name);
		button.gameObject.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
		Engine.Frames(Host.SETTLE_FRAMES);
	}
}
