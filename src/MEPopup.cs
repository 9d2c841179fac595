using System;
using UnityEngine;

/// <summary>
/// An entry of MEMenu's popup queue; MEMenu draws the head of the queue in a window whose
/// contents are MyOnGUI. A popup closes through MEMenu.ClosePopupSafe (at the end of the frame,
/// once the window is drawn), which runs its action.
/// </summary>
public class MEPopup
{
	public MEPopupType type;
	public GUIContent title;
	public string m_message;
	public MEAction action;
	public TutoType m_tutoType;
	public int m_tutoSlideID;
	public Rect rect;
	public MEPopupState state = MEPopupState.Opening;
	public GUISkin skin;
	public string m_field = "";
	public Texture m_image;
	public float m_displayTime;

	private readonly Action<Rect> m_drawGUI;
	private readonly GUILayoutOption[] m_layoutOptions;
	private Action<bool> m_onAnswer;
	private float m_shownAt = -1f;

	public bool ready { get; set; }

	/// <summary>
	/// The window id, which MEMenu uses as the queue index: only the head (0) is drawn.
	/// </summary>
	public int id { get { return 0; } }

	public MEPopup(MEPopupType a_type, string a_title, string a_message, MEAction a_action, Texture a_image, GUISkin a_skin, float a_displayTime, TutoType a_tutoType, int a_tutoSlideID, params GUILayoutOption[] a_layoutOptions)
	{
		type = a_type;
		title = new GUIContent(a_title ?? "");
		m_message = a_message ?? "";
		action = a_action;
		m_image = a_image;
		skin = a_skin;
		m_displayTime = a_displayTime;
		m_tutoType = a_tutoType;
		m_tutoSlideID = a_tutoSlideID;
		m_layoutOptions = a_layoutOptions ?? new GUILayoutOption[0];
		Vector2 center = MEUtilities.GetScreenCenter();
		rect = new Rect(center.x - Screen.width / 4f, center.y - Screen.height / 4f, Screen.width / 2f, Screen.height / 2f);
	}

	public MEPopup(MEPopupType a_type, string a_title, string a_message, MEAction a_action, Texture a_image, GUISkin a_skin, float a_displayTime, params GUILayoutOption[] a_layoutOptions)
		: this(a_type, a_title, a_message, a_action, a_image, a_skin, a_displayTime, TutoType.NONE, -1, a_layoutOptions)
	{
	}

	public MEPopup(Rect a_rect, MEPopupType a_type, string a_title, string a_message, MEAction a_action, Texture a_image, GUISkin a_skin, float a_displayTime, params GUILayoutOption[] a_layoutOptions)
		: this(a_type, a_title, a_message, a_action, a_image, a_skin, a_displayTime, TutoType.NONE, -1, a_layoutOptions)
	{
		rect = a_rect;
	}

	/// <summary>
	/// A popup whose body is drawn by a_drawGUI (given the popup's rect) instead of a message.
	/// </summary>
	public MEPopup(MEPopupType a_type, string a_title, Action<Rect> a_drawGUI, MEAction a_action, Texture a_image, GUISkin a_skin, float a_displayTime, params GUILayoutOption[] a_layoutOptions)
		: this(a_type, a_title, "", a_action, a_image, a_skin, a_displayTime, TutoType.NONE, -1, a_layoutOptions)
	{
		m_drawGUI = a_drawGUI;
	}

	/// <summary>
	/// Keeps the callback that gets the user's answer (Confirm, Ask); null for none.
	/// </summary>
	public void addACallBackOnClosePopup(Action<bool> a_onAnswer)
	{
		m_onAnswer = a_onAnswer;
	}

	public void onAnswerAction(bool a_answer)
	{
		if (m_onAnswer != null)
		{
			m_onAnswer(a_answer);
		}
	}

	public void MyOnGUI()
	{
		if (m_shownAt < 0)
		{
			m_shownAt = Time.time;
			state = MEPopupState.Open;
		}
		GUILayout.BeginVertical(m_layoutOptions);
		if (!string.IsNullOrEmpty(title.text))
		{
			GUILayout.Label(title.text);
		}
		if (m_drawGUI != null)
		{
			m_drawGUI(rect);
		}
		else if (!string.IsNullOrEmpty(m_message))
		{
			GUILayout.Label(m_message);
		}
		if (m_image != null)
		{
			GUILayout.Label(m_image);
		}
		switch (type)
		{
			case MEPopupType.Alert:
			case MEPopupType.Transition:
			case MEPopupType.Tuto:
				if (GUILayout.Button("OK"))
				{
					Close();
				}
				break;
			case MEPopupType.Confirm:
				DrawAnswers("Yes", "No");
				break;
			case MEPopupType.Ask:
				m_field = GUILayout.TextField(m_field);
				DrawAnswers("OK", "Cancel");
				break;
		}
		GUILayout.EndVertical();
		float displayTime = m_displayTime > 0 ? m_displayTime : (type == MEPopupType.Notif ? 2f : 0f);
		if (state != MEPopupState.Closing && displayTime > 0 && Time.time - m_shownAt >= displayTime)
		{
			Close();
		}
	}

	private void DrawAnswers(string a_yes, string a_no)
	{
		bool yes = GUILayout.Button(a_yes);
		if (GUILayout.Button(a_no) || yes)
		{
			onAnswerAction(yes);
			Close();
		}
	}

	/// <summary>
	/// Closing is done at the end of the frame: MEMenu writes the drawn popup back to the head of
	/// its queue once the window is drawn, so it must still be there.
	/// </summary>
	private void Close()
	{
		state = MEPopupState.Closing;
		MEMenu.Instance.StartCoroutine(MEMenu.Instance.ClosePopupSafe(this, true));
	}
}
