// Stand-in for the BulkyPix SWF movie-clip renderer, which does not run here: a clip is a
// GameObject built from a view, Resources/<asset path>.xml, a tree of
// <clip name="" states="a,b" state="" text="" length="" visible="0">, <layer name=""> and
// <element name="">. Nothing is drawn; the clips keep their visibility, state (a named state, or a
// frame number for a clip that names none), text and animation length in seconds.
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

namespace BulkyPix.Unity
{
	public class UMovieClipBase : MonoBehaviour
	{
		public string Text { get; set; }

		public bool Visible
		{
			get { return gameObject.activeSelf; }
			set { gameObject.SetActive(value); }
		}
	}

	public class UMovieClip : UMovieClipBase
	{
		public string[] States = new string[0];
		public float Length;
		public int CurrentState { get; private set; }
		public bool IsPlaying { get; private set; }

		public int NbStates
		{
			get { return States.Length; }
		}

		public string CurrentStateName
		{
			get { return CurrentState < States.Length ? States[CurrentState] : null; }
		}

		// The view at Resources/<a_assetPath>.xml as a new clip tree, or null when there is none.
		public static UMovieClip Load(string a_assetPath)
		{
			TextAsset view = Resources.Load(a_assetPath) as TextAsset;
			if (view == null)
			{
				Debug.LogWarning("No view " + a_assetPath);
				return null;
			}
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(view.text);
			return (UMovieClip)Build(doc.DocumentElement, null);
		}

		private static Component Build(XmlElement a_node, Transform a_parent)
		{
			GameObject go = new GameObject(a_node.GetAttribute("name"));
			go.transform.parent = a_parent;
			Component built;
			if (a_node.Name == "layer")
				built = go.AddComponent<UMovieClipLayer>();
			else if (a_node.Name == "element")
				built = go.AddComponent<UMovieClipElement>();
			else
			{
				UMovieClip clip = go.AddComponent<UMovieClip>();
				if (a_node.HasAttribute("states"))
					clip.States = a_node.GetAttribute("states").Split(',');
				if (a_node.HasAttribute("text"))
					clip.Text = a_node.GetAttribute("text");
				if (a_node.HasAttribute("length"))
					clip.Length = float.Parse(a_node.GetAttribute("length"), System.Globalization.CultureInfo.InvariantCulture);
				if (a_node.HasAttribute("state"))
					clip.SetState(a_node.GetAttribute("state"));
				built = clip;
			}
			foreach (XmlNode child in a_node.ChildNodes)
			{
				if (child is XmlElement)
					Build((XmlElement)child, go.transform);
			}
			if (a_node.GetAttribute("visible") == "0")
				go.SetActive(false);
			return built;
		}

		// The first clip below this one (depth first, hidden ones included) named a_tag.
		public UMovieClipBase FindByTag(string a_tag)
		{
			foreach (UMovieClipBase clip in GetComponentsInChildren<UMovieClipBase>(true))
			{
				if (clip != this && clip.name == a_tag)
					return clip;
			}
			return null;
		}

		public UMovieClipLayer GetLayer(string a_name)
		{
			foreach (UMovieClipLayer layer in GetComponentsInChildren<UMovieClipLayer>(true))
			{
				if (layer.name == a_name)
					return layer;
			}
			return null;
		}

		public void SetState(int a_state)
		{
			if (a_state >= 0 && (States.Length == 0 || a_state < States.Length))
				CurrentState = a_state;
			else
				Debug.LogWarning(name + " has no state " + a_state);
		}

		public void SetState(string a_stateName)
		{
			int state = Array.IndexOf(States, a_stateName);
			if (state >= 0)
				CurrentState = state;
			else
				Debug.LogWarning(name + " has no state " + a_stateName);
		}

		public void Rewind()
		{
			IsPlaying = false;
		}

		public void Play()
		{
			IsPlaying = true;
		}
	}

	public class UMovieClipLayer : MonoBehaviour
	{
		public bool Visible
		{
			get { return gameObject.activeSelf; }
			set { gameObject.SetActive(value); }
		}
	}

	public class UMovieClipElement : MonoBehaviour
	{
		public Color Color = Color.white;
	}
}
