using BulkyPix.Unity;
using UnityEngine;

/// <summary>
/// A SWF interface (screen, popup or HUD): its view is read from m_assetName, then InitInterface,
/// InitButtons (InitButton for each "btn_" clip), EndInitInterface and Show run; closing runs Hide,
/// PrepareCloseInterface and CloseInterface.
/// </summary>
public class InterfaceBase : MonoBehaviour
{
	protected int m_interfaceID;
	protected string m_assetName;
	protected UMovieClip m_movieClip;

	public int interfaceID
	{
		get { return m_interfaceID; }
	}

	protected UMovieClip guiMovieClip
	{
		get { return m_movieClip; }
	}

	protected void Awake()
	{
	}

	/// <summary>
	/// Builds the view under this object and runs the opening steps.
	/// </summary>
	public void Open()
	{
		if (!string.IsNullOrEmpty(m_assetName))
		{
			m_movieClip = UMovieClip.Load(m_assetName);
			if (m_movieClip != null)
			{
				m_movieClip.transform.parent = transform;
			}
		}
		InitInterface();
		InitButtons();
		EndInitInterface();
		Show();
	}

	/// <summary>
	/// Leaves the interface: Hide, PrepareCloseInterface, CloseInterface.
	/// </summary>
	public void Close()
	{
		Hide();
		PrepareCloseInterface();
		CloseInterface();
	}

	protected virtual void InitInterface()
	{
	}

	protected virtual void InitButtons()
	{
		if (m_movieClip == null)
		{
			return;
		}
		foreach (UMovieClip clip in m_movieClip.GetComponentsInChildren<UMovieClip>(true))
		{
			if (clip.name.StartsWith("btn_"))
			{
				GUIButton button = clip.GetComponent<GUIButton>();
				if (button == null)
				{
					button = clip.gameObject.AddComponent<GUIButton>();
					button.buttonName = clip.name;
				}
				InitButton(button);
			}
		}
	}

	protected virtual void InitButton(GUIButton _button)
	{
	}

	protected virtual void EndInitInterface()
	{
	}

	public virtual void Show()
	{
		if (m_movieClip != null)
		{
			m_movieClip.Visible = true;
		}
	}

	public virtual void Hide()
	{
		if (m_movieClip != null)
		{
			m_movieClip.Visible = false;
		}
	}

	public virtual void PrepareCloseInterface()
	{
	}

	public virtual void CloseInterface()
	{
		Destroy(gameObject);
	}
}
