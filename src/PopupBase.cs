using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A SWF popup: title and message texts, a valid button (answer true), a back button (answer
/// false) and a share button, shown as its PopupConfig says; it closes on an answer or after its
/// display time.
/// </summary>
public class PopupBase : InterfaceBase
{
	public const string BTN_VALID = "btn_valid";
	public const string BTN_BACK = "btn_back";
	public const string BTN_SHARE = "btn_share";
	public const string ASSET_GENERIC = "chicken_interface/CLIP_mc_popup_prefab";

	public class PopupConfig
	{
		public Dictionary<string, string> m_texts = new Dictionary<string, string>();
		public Dictionary<string, bool> m_visibleButtons = new Dictionary<string, bool>();
		public System.Action<bool> OnAnswer;
		public MEAction OnClose;
		public float displayTime;

		public void SetText(string a_key, string a_text)
		{
			m_texts[a_key] = a_text;
		}

		public string GetText(string a_key)
		{
			string text;
			return m_texts.TryGetValue(a_key, out text) ? text : string.Empty;
		}

		public void SetBtnVisible(string a_buttonName, bool a_visible)
		{
			m_visibleButtons[a_buttonName] = a_visible;
		}

		/// <summary>
		/// Shows the share button; a_action and a_object say what it shares, e.g. ("join", "tournament").
		/// </summary>
		public void SetShare(string a_action, string a_object)
		{
			SetBtnVisible(BTN_SHARE, true);
		}
	}

	public PopupConfig m_config;
	private float m_closeTime = -1f;

	public static PopupBase Create(PopupConfig a_config, int a_id)
	{
		PopupBase popup = new GameObject("Popup_" + a_id).AddComponent<PopupBase>();
		popup.m_interfaceID = a_id;
		popup.m_assetName = ASSET_GENERIC;
		popup.m_config = a_config;
		popup.Open();
		return popup;
	}

	protected override void InitInterface()
	{
		Utils.SetClipText(guiMovieClip, "mc_txt_title", m_config.GetText("Title"));
		Utils.SetClipText(guiMovieClip, "mc_txt_message", m_config.GetText("Message"));
		if (m_config.displayTime > 0)
		{
			m_closeTime = Time.time + m_config.displayTime;
		}
	}

	protected override void InitButton(GUIButton _button)
	{
		bool visible;
		if (!m_config.m_visibleButtons.TryGetValue(_button.buttonName, out visible))
		{
			visible = _button.buttonName == BTN_VALID;
		}
		_button.Visible = visible;
		if (_button.buttonName == BTN_VALID)
		{
			_button.SetCallBack((GUIButton b) => Answer(true));
		}
		else if (_button.buttonName == BTN_BACK)
		{
			_button.SetCallBack((GUIButton b) => Answer(false));
		}
		else if (_button.buttonName == BTN_SHARE)
		{
			_button.SetCallBack(OnShare);
		}
	}

	private bool OnShare(GUIButton _button)
	{
		BEDebug.Log("[PopupBase] share");
		return true;
	}

	public bool Answer(bool a_answer)
	{
		Dismiss(a_answer);
		return true;
	}

	void Update()
	{
		if (m_closeTime >= 0 && Time.time >= m_closeTime)
		{
			m_closeTime = -1f;
			Dismiss(null);
		}
	}

	// closes the popup, then hands on the answer (none when it timed out) and runs the close action
	private void Dismiss(bool? a_answer)
	{
		GUIManager.ClosePopup(this);
		if (a_answer.HasValue && m_config.OnAnswer != null)
		{
			m_config.OnAnswer(a_answer.Value);
		}
		if (m_config.OnClose != null)
		{
			m_config.OnClose.ExecuteMethod();
		}
	}
}
