using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens and closes the popups known by id; 5 is the loading popup.
/// </summary>
public class PopupManager : MonoBehaviour
{
	public const int LOADING = 5;

	public static PopupManager instance;

	private Dictionary<int, PopupBase> m_opened = new Dictionary<int, PopupBase>();

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Opens that popup (the loading one with its default texts unless a_config gives others); it
	/// joins GUIManager's open popups.
	/// </summary>
	public void OpenInterface(int a_id, PopupBase.PopupConfig a_config = null)
	{
		if (IsOpen(a_id))
		{
			return;
		}
		PopupBase.PopupConfig config = a_config ?? new PopupBase.PopupConfig();
		if (a_id == LOADING)
		{
			if (a_config == null)
			{
				config.SetText("Message", UTextManager.GetText("txt__Loading"));
			}
			config.SetBtnVisible(PopupBase.BTN_VALID, false);
		}
		m_opened[a_id] = PopupBase.Create(config, a_id);
		GUIManager.Instance.m_popups.Add(m_opened[a_id]);
	}

	public void CloseInterface(int a_id)
	{
		if (IsOpen(a_id))
		{
			GUIManager.ClosePopup(m_opened[a_id]);
		}
		m_opened.Remove(a_id);
	}

	public bool IsOpen(int a_id)
	{
		return m_opened.ContainsKey(a_id) && m_opened[a_id] != null;
	}
}
