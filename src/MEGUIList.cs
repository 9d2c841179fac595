using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A list of tappable items drawn in a scroll view inside an area.
/// </summary>
public static class MEGUIList
{
	/// <summary>
	/// Called with the index of each item tapped in a list with pictures (the friends list).
	/// </summary>
	public static Action<int> m_onSelectionList;

	/// <summary>
	/// Draws the items; returns the tapped item's index, else a_selected.
	/// </summary>
	public static int GUIList(string[] a_items, int a_selected, Vector2 a_scroll, Rect a_area)
	{
		int tapped = Draw(a_items, a_scroll, a_area);
		return tapped >= 0 ? tapped : a_selected;
	}

	public static int GUIList(Dictionary<string, Texture2D> a_items, int a_selected, Vector2 a_scroll, Rect a_area)
	{
		int tapped = Draw(a_items == null ? null : new List<string>(a_items.Keys).ToArray(), a_scroll, a_area);
		if (tapped >= 0 && m_onSelectionList != null)
		{
			m_onSelectionList(tapped);
		}
		return tapped >= 0 ? tapped : a_selected;
	}

	public static int GUIList(GUIContent[] a_items, int a_selected, Vector2 a_scroll, Rect a_area)
	{
		return GUIList(a_items == null ? null : Array.ConvertAll(a_items, (GUIContent c) => c == null ? "" : c.text), a_selected, a_scroll, a_area);
	}

	// draws the items as buttons in a scroll view inside the area; the tapped one's index, or -1
	private static int Draw(string[] a_items, Vector2 a_scroll, Rect a_area)
	{
		int tapped = -1;
		GUILayout.BeginArea(a_area);
		GUILayout.BeginScrollView(a_scroll);
		for (int i = 0; a_items != null && i < a_items.Length; i++)
		{
			if (GUILayout.Button(a_items[i]))
			{
				tapped = i;
			}
		}
		GUILayout.EndScrollView();
		GUILayout.EndArea();
		return tapped;
	}
}
