using BulkyPix.Unity;
using UnityEngine;

/// <summary>
/// A "btn_" clip of a view that answers taps (Unity's OnMouseUpAsButton on its object): the click
/// callback runs unless the button is hidden, input is locked or its check callback refuses.
/// </summary>
public class GUIButton : MonoBehaviour
{
	public delegate bool CallBack(GUIButton a_button);

	public string buttonName;

	private CallBack m_onClick;
	private CallBack m_isEnabled;
	private object m_param;
	private string m_lockState;
	private bool m_grey;

	public void SetCallBack(CallBack a_onClick, CallBack a_isEnabled = null, CallBack a_onPress = null, CallBack a_onRelease = null, CallBack a_onOver = null)
	{
		m_onClick = a_onClick;
		m_isEnabled = a_isEnabled;
	}

	public void SetParam(object a_param)
	{
		m_param = a_param;
	}

	public object GetParam()
	{
		return m_param;
	}

	public UMovieClip GetMovieClip()
	{
		return GetComponent<UMovieClip>();
	}

	public bool Visible
	{
		get { return gameObject.activeInHierarchy; }
		set { gameObject.SetActive(value); }
	}

	/// <summary>
	/// The state the clip shows while the button is locked, e.g. "on" for the selected one.
	/// </summary>
	public string LockState
	{
		get { return m_lockState; }
		set
		{
			m_lockState = value;
			GetMovieClip().SetState(value);
		}
	}

	public bool IsGrey
	{
		get { return m_grey; }
	}

	public void SetGrey(bool a_grey)
	{
		m_grey = a_grey;
	}

	public bool IsEnabled()
	{
		return Visible && (m_isEnabled == null || m_isEnabled(this));
	}

	// the check callback runs every frame, as it may change the button
	void Update()
	{
		if (m_isEnabled != null)
		{
			m_isEnabled(this);
		}
	}

	void OnMouseUpAsButton()
	{
		if (!IsEnabled() || !MEMenu.IsReady || MEInput.Locked)
		{
			return;
		}
		MEMenu.LockInputs();
		if (m_onClick != null)
		{
			m_onClick(this);
		}
	}
}
