using System.Collections.Generic;

/// <summary>
/// The game's texts, read from the plain table Resources/texts.txt ("key=text" lines); a key with no
/// text is shown as it is.
/// </summary>
public static class UTextManager
{
	private static Dictionary<string, string> s_texts;

	public static string GetText(string a_key)
	{
		if (s_texts == null)
			s_texts = Utils.ReadTable("texts");
		string text;
		return s_texts.TryGetValue(a_key, out text) ? text : a_key;
	}
}
