using System.Collections.Generic;

/// <summary>
/// The game's texts, read from the plain table Resources/texts.txt ("key=text" lines); a key with no
/// text is shown as it is.
/// </summary>
public static class UTextManager
{
	private static Dictionary<string, string> m_texts;

	public static string GetText(string a_key)
	{
		if (m_texts == null)
		{
			m_texts = Utils.ReadTable("texts");
		}
		string text;
		return m_texts.TryGetValue(a_key, out text) ? text : a_key;
	}
}
