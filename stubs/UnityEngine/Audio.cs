// Stand-in for the Unity engine (UnityEngine), which does not run here: AudioClip, AudioSource (no
// sound; plays are logged in AudioSource.Played), AudioListener and Camera.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public static AudioClip Create(string name) => new AudioClip { name = name };
    }

    public class AudioSource : Behaviour
    {
        // Stand-in only: names of the clips played with Play or PlayOneShot, in order.
        public static readonly List<string> Played = new List<string>();

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float panLevel { get; set; } = 1;
        public float volume { get; set; } = 1;
        public bool isPlaying { get; private set; }

        public void Stop() => isPlaying = false;
        public void Pause() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1);

        public void Play()
        {
            if (clip != null)
            {
                Played.Add(clip.name);
                isPlaying = true;
            }
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null)
                Played.Add(clip.name);
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
    }

    public class Camera : Behaviour
    {
        private static Camera s_main;

        // Created on first use (again after Engine.Reset), with an AudioListener beside it.
        public static Camera main
        {
            get
            {
                if (s_main == null)
                {
                    GameObject go = new GameObject("Main Camera", typeof(Camera), typeof(AudioListener)) { tag = "MainCamera" };
                    s_main = go.GetComponent<Camera>();
                }
                return s_main;
            }
        }
    }
}
