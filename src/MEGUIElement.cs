using UnityEngine;

/// <summary>
/// One element of an MEPage: a rect and what it does, through methods bound on the page's
/// components: m_draw (Rect M(Rect)), m_image (Texture2D M(), drawn in the rect), m_button
/// (void M()) and m_visible (bool M()).
/// </summary>
public class MEGUIElement
{
	public string name = "";
	public Rect rect;
	public string m_text = "";
	public MEAction m_draw;
	public MEAction m_image;
	public MEAction m_button;
	public MEAction m_visible;

	public void OnGUI()
	{
		if (m_visible != null && false.Equals(m_visible.ExecuteMethod()))
		{
			return;
		}
		if (m_draw != null)
		{
			object drawn = m_draw.ExecuteMethod(rect);
			if (drawn is Rect)
			{
				rect = (Rect)drawn;
			}
		}
		else if (m_image != null)
		{
			GUI.DrawTexture(rect, (Texture)m_image.ExecuteMethod());
		}
		else if (m_button != null)
		{
			if (GUI.Button(rect, m_text) && MEMenu.StatusClickable(false))
			{
				m_button.ExecuteMethod();
			}
		}
		else if (!string.IsNullOrEmpty(m_text))
		{
			GUI.Label(rect, m_text);
		}
	}
}
