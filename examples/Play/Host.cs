// The start: the host's part that Unity plays on a phone. It creates the one GameObject with
// CFMain, runs frames and reads typed commands:
//   goto <menu type or page>, tap <button or IMGUI text>, type <text>, frames <n>, show, quit
using System;
using System.IO;
using System.Linq;
using BulkyPix.Unity;
using UnityEngine;

public static class Host
{
	// frames run after each command, enough for the input cooldown after a change
	public const int SETTLE_FRAMES = 10;
	// real time per frame, so that the server's replies arrive as they would on a phone
	public const int FRAME_MS = 10;

	public static void Main()
	{
		Run(Console.In, Console.Out);
	}

	public static void Run(TextReader a_input, TextWriter a_output)
	{
		new GameObject("CFMain").AddComponent<CFMain>();
		Frames(SETTLE_FRAMES);
		a_output.Write(Show());
		string line;
		while ((line = a_input.ReadLine()) != null)
		{
			string[] words = line.Trim().Split(new[] { ' ' }, 2);
			string arg = words.Length > 1 ? words[1] : string.Empty;
			try
			{
				switch (words[0])
				{
					case "goto":
						GUIManager.GotoMenu(arg);
						break;
					case "tap":
						Tap(arg);
						break;
					case "type":
						GUIRecord.Type(arg);
						break;
					case "frames":
						Frames(int.Parse(arg));
						continue;
					case "show":
						a_output.Write(Show());
						continue;
					case "quit":
						return;
					case "":
						continue;
					default:
						a_output.WriteLine("commands: goto <menu or page>, tap <button or text>, type <text>, frames <n>, show, quit");
						continue;
				}
			}
			catch (Exception e)
			{
				// as the engine does for a frame: the exception is printed and the next command read
				Console.Error.WriteLine("[Exception] in " + line + ": " + e);
			}
			Frames(SETTLE_FRAMES);
		}
	}

	private static void Frames(int a_count)
	{
		Engine.FramesUntil(() => false, a_count, FRAME_MS);
	}

	// A visible button of that name (the newest first, so a popup's before the screen's), else an
	// IMGUI button with that text.
	private static void Tap(string a_name)
	{
		foreach (GameObject root in Enumerable.Reverse(Engine.Roots()))
		{
			GUIButton button = root.GetComponentsInChildren<GUIButton>().FirstOrDefault(b => (b.buttonName ?? b.name) == a_name);
			if (button != null)
			{
				button.gameObject.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
				return;
			}
		}
		GUIRecord.Tap(a_name);
	}

	// The visible clips with their states and texts, then what the last IMGUI pass drew.
	public static string Show()
	{
		StringWriter text = new StringWriter();
		foreach (GameObject root in Engine.Roots())
		{
			if (root.GetComponentInChildren<UMovieClip>() == null)
				continue;
			text.WriteLine("== " + root.name);
			for (int i = 0; i < root.transform.childCount; i++)
				ShowClip(root.transform.GetChild(i), 1, text);
		}
		foreach (GUIRecord.Item item in GUIRecord.Last)
			text.WriteLine(item.Kind + ": " + item.Text);
		if (GUIManager.Instance != null && GUIManager.Instance.m_requestedMenu != null)
			text.WriteLine("(asked for " + GUIManager.Instance.m_requestedMenu + ", not part of this program)");
		return text.ToString();
	}

	private static void ShowClip(Transform a_clip, int a_depth, TextWriter a_text)
	{
		if (!a_clip.gameObject.activeSelf)
			return;
		UMovieClip model = a_clip.GetComponent<ChickenViewer>() != null ? a_clip.GetComponentInChildren<UMovieClip>() : null;
		if (a_clip.GetComponent<ChickenViewer>() != null)
		{
			a_text.WriteLine(new string(' ', 2 * a_depth) + "(chicken " + a_clip.name + (model != null ? " " + model.name + " [" + model.CurrentStateName + "]" : "") + ")");
			return;
		}
		UMovieClip clip = a_clip.GetComponent<UMovieClip>();
		GUIButton button = a_clip.GetComponent<GUIButton>();
		string line = new string(' ', 2 * a_depth) + a_clip.name;
		if (clip != null && clip.NbStates > 0)
			line += " [" + clip.CurrentStateName + "]";
		if (clip != null && !string.IsNullOrEmpty(clip.Text))
			line += " \"" + clip.Text + "\"";
		if (button != null && button.IsGrey)
			line += " (grey)";
		if (button != null && !button.IsEnabled())
			line += " (disabled)";
		a_text.WriteLine(line);
		for (int i = 0; i < a_clip.childCount; i++)
			ShowClip(a_clip.GetChild(i), a_depth + 1, a_text);
	}
}
