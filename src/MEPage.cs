using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using UnityEngine;

/// <summary>
/// An IMGUI page of MEMenu: a child of the MEMenu object, named after the page. Its view,
/// Resources/pages/&lt;name&gt;.xml, gives its title, fade, input lock, the popup types it allows,
/// entry method and elements;
/// methods are bound to components on the page's own GameObject, else on the menu's (a controller
/// shared by several pages); an element's "arg" is passed to its button and visibility methods.
/// </summary>
public class MEPage : MonoBehaviour
{
	private enum Fade { None, In, Out }

	public List<MEGUIElement> m_elementsList = new List<MEGUIElement>();
	public bool m_lockInput;
	public bool m_fade;
	public string m_title = "";
	public float m_fadeDuration = 0.5f;

	private MEAction m_enter;
	// the popup types the page's buttons need, allowed while it is shown
	private MEPopupType[] m_allowedPopups = new MEPopupType[0];
	private bool m_shown;
	private Fade m_fading = Fade.None;
	private bool m_notifyFadeOut;
	private float m_fadeStart;

	public bool HasFade { get { return m_fade; } }

	/// <summary>
	/// A page named a_name under the menu.
	/// </summary>
	public static MEPage Create(Transform a_menu, string a_name)
	{
		GameObject obj = new GameObject(a_name);
		obj.transform.parent = a_menu;
		MEPage page = obj.AddComponent<MEPage>();
		if (a_menu != null && a_menu.GetComponent<MEMenu>() != null)
		{
			MEMenu.RegisterPage(page);
		}
		return page;
	}

	private void Awake()
	{
		TextAsset view = Resources.Load("pages/" + name) as TextAsset;
		if (view == null)
		{
			return;
		}
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(view.text);
		XmlElement root = doc.DocumentElement;
		m_title = root.GetAttribute("title");
		m_fade = root.GetAttribute("fade") == "1";
		m_lockInput = root.GetAttribute("lockInput") == "1";
		if (root.HasAttribute("allow"))
		{
			m_allowedPopups = Array.ConvertAll(root.GetAttribute("allow").Split(','), (string t) => (MEPopupType)Enum.Parse(typeof(MEPopupType), t));
		}
		Component pageComponent = FindComponent(root.GetAttribute("component"));
		m_enter = MEAction.Bind(pageComponent, root.GetAttribute("enter"));
		foreach (XmlElement node in root.SelectNodes("element"))
		{
			Component component = node.HasAttribute("component") ? FindComponent(node.GetAttribute("component")) : pageComponent;
			MEGUIElement element = new MEGUIElement();
			element.name = node.GetAttribute("name");
			element.m_text = node.GetAttribute("text");
			if (node.HasAttribute("rect"))
			{
				float[] r = Array.ConvertAll(node.GetAttribute("rect").Split(','), (string v) => float.Parse(v, CultureInfo.InvariantCulture));
				element.rect = new Rect(r[0], r[1], r[2], r[3]);
			}
			string arg = node.HasAttribute("arg") ? node.GetAttribute("arg") : null;
			element.m_draw = MEAction.Bind(component, node.GetAttribute("draw"));
			element.m_image = MEAction.Bind(component, node.GetAttribute("image"));
			element.m_button = MEAction.Bind(component, node.GetAttribute("button"), arg);
			element.m_visible = MEAction.Bind(component, node.GetAttribute("visible"), arg);
			m_elementsList.Add(element);
		}
	}

	private Component FindComponent(string a_typeName)
	{
		if (string.IsNullOrEmpty(a_typeName))
		{
			return null;
		}
		MonoBehaviour found = Array.Find(GetComponents<MonoBehaviour>(), (MonoBehaviour b) => b.GetType().Name == a_typeName);
		if (found == null && transform.parent != null)
		{
			found = Array.Find(transform.parent.GetComponents<MonoBehaviour>(), (MonoBehaviour b) => b.GetType().Name == a_typeName);
		}
		if (found == null)
		{
			BEDebug.LogWarning("[MEPage] " + name + ": no component " + a_typeName);
		}
		return found;
	}

	/// <summary>
	/// Shows the page (fading in when the menu is fading in) and runs its entry method.
	/// </summary>
	public void Active()
	{
		m_shown = true;
		m_fading = MEMenu.Status == MENU_STATUS_t.FADEIN ? Fade.In : Fade.None;
		m_fadeStart = Time.time;
		foreach (MEPopupType type in m_allowedPopups)
		{
			MEMenu.AllowPopUpType(type);
		}
		if (m_enter != null)
		{
			m_enter.ExecuteMethod();
		}
	}

	public void Desactive(bool a_fade)
	{
		if (a_fade && m_shown)
		{
			StartFade(false);
			return;
		}
		m_shown = false;
		m_fading = Fade.None;
	}

	/// <summary>
	/// Keeps drawing for m_fadeDuration, then hides the page and tells MEMenu.
	/// </summary>
	public void StartFadeOut()
	{
		StartFade(true);
	}

	private void StartFade(bool a_notify)
	{
		m_fading = Fade.Out;
		m_notifyFadeOut = a_notify;
		m_fadeStart = Time.time;
	}

	public string GetPageTitle()
	{
		return string.IsNullOrEmpty(m_title) ? "" : UTextManager.GetText(m_title);
	}

	private void Update()
	{
		if (m_fading == Fade.None || Time.time - m_fadeStart < m_fadeDuration)
		{
			return;
		}
		Fade done = m_fading;
		m_fading = Fade.None;
		if (done == Fade.In)
		{
			MEMenu.Instance.FadeInCompleted();
			return;
		}
		m_shown = false;
		if (m_notifyFadeOut)
		{
			MEMenu.Instance.FadeOutCompleted();
		}
	}

	private void OnGUI()
	{
		if (!m_shown || MEMenu.Status == MENU_STATUS_t.DISABLED)
		{
			return;
		}
		Color color = GUI.color;
		if (m_fading != Fade.None)
		{
			float progress = m_fadeDuration > 0 ? Mathf.Clamp((Time.time - m_fadeStart) / m_fadeDuration, 0f, 1f) : 1f;
			GUI.color = new Color(color.r, color.g, color.b, m_fading == Fade.In ? progress : 1f - progress);
		}
		foreach (MEGUIElement element in m_elementsList.ToArray())
		{
			element.OnGUI();
		}
		GUI.color = color;
	}
}
