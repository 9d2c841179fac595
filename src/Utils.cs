using System.Collections.Generic;
using BulkyPix.Unity;
using UnityEngine;

public static class Utils
{
	public static void SetClipText(UMovieClipBase a_clip, string a_text)
	{
		if (a_clip != null)
		{
			a_clip.Text = a_text;
		}
	}

	/// <summary>
	/// Sets the text of the clip tagged a_tag under a_root; nothing happens without root or tag.
	/// </summary>
	public static void SetClipText(UMovieClip a_root, string a_tag, string a_text)
	{
		if (a_root != null && a_tag != null)
		{
			SetClipText(a_root.FindByTag(a_tag), a_text);
		}
	}

	/// <summary>
	/// A plain table of "key=value" lines read from a Resources text file; "#" starts a comment line.
	/// </summary>
	public static Dictionary<string, string> ReadTable(string a_resource)
	{
		Dictionary<string, string> table = new Dictionary<string, string>();
		AddToTable(table, (Resources.Load(a_resource) as TextAsset).text);
		return table;
	}

	/// <summary>
	/// The items of a comma-separated list, the empty ones left out.
	/// </summary>
	public static List<string> ReadList(string a_text)
	{
		return new List<string>(a_text.Split(',')).FindAll(i => i != string.Empty);
	}

	/// <summary>
	/// Adds (or overrides) the "key=value" lines of a_text in a_table.
	/// </summary>
	public static void AddToTable(Dictionary<string, string> a_table, string a_text)
	{
		foreach (string line in a_text.Split('\n'))
		{
			int separator = line.IndexOf('=');
			if (separator > 0 && !line.StartsWith("#"))
			{
				a_table[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim().Replace("\\n", "\n");
			}
		}
	}

	/// <summary>
	/// The longest animation among the clips of that object, in seconds.
	/// </summary>
	public static float GetUpperAnimationTime(GameObject a_object)
	{
		float longest = 0;
		foreach (UMovieClip clip in a_object.GetComponentsInChildren<UMovieClip>(true))
		{
			longest = Mathf.Max(longest, clip.Length);
		}
		return longest;
	}

	public static void EnableAnimationRecursively(GameObject a_object, bool a_enable)
	{
		foreach (UMovieClip clip in a_object.GetComponentsInChildren<UMovieClip>(true))
		{
			clip.enabled = a_enable;
		}
	}
}
