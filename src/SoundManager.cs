/*
 * Plays music, sound effects and button sounds through three AudioSources on one GameObject, which
 * Instance creates on first use. Clips are cached by name in m_clipInMemory. Play calls use the
 * cache or else load synchronously from Resources under "Audio/", while PreloadSound starts
 * asynchronous ObjectLoader downloads whose callbacks fill the cache and count down _soundsToLoad
 * until PreloadOver is true. Music loops on its own source, effects play one-shot or loop on the
 * Sfx source, button sounds use a separate source, and muting goes through the global
 * AudioListener volume.
 */
#define BE_DEBUG
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour
{
    private const bool DEBUG_SOUND = false;
    private static SoundManager _soundMgr = null;
	
	
	/// <summary>
	/// Name of the last music requested through Resources; StopMusic cancels matching loaders only
	/// for this name.
	/// </summary>
	public string _nextMusic = string.Empty;
	public bool PreloadOver = true;

	private float _timeStartMusic = 0;
	private float _timeMusic = 0;	
	private AudioClip _nextMusicClip;

	/// <summary>
	/// Preload callbacks still outstanding; PreloadOver becomes true when it reaches zero.
	/// </summary>
	private int _soundsToLoad;
	
    private AudioListener m_audioListener;
    private AudioSource m_music = null;
    private AudioSource m_Sfx = null;
    private AudioSource m_Btn = null;

    /// <summary>
    /// Keyed by the requested name, and each cached clip is renamed to that key, so clip.name
    /// comparisons in OnClipMusic and StopMusic match the names callers pass.
    /// </summary>
    private Dictionary<string, AudioClip> m_clipInMemory = new Dictionary<string, AudioClip>();

    public static SoundManager Instance
    {
        get
        {
            // Awake runs during AddComponent, so the three sources exist before the getter
            // returns.
            if(_soundMgr == null)
            {
                GameObject go = new GameObject("SoundManager");
                _soundMgr = go.AddComponent<SoundManager>();                
            }

            return _soundMgr;
        }
    }
    
    void Awake()
    {
        m_music = this.gameObject.AddComponent<AudioSource>();
        m_Sfx = this.gameObject.AddComponent<AudioSource>();
        m_Btn = this.gameObject.AddComponent<AudioSource>();
		
		// panLevel 0 plays music and effects as 2D sound; the button source keeps its default.
		m_music.panLevel = 0;
		m_Sfx.panLevel = 0;
    }

	public void PreloadSound(List<string> toPreload)
	{
		// Counts only non-empty names because LoadSFX skips null or empty names and never calls
		// back for them; for example ["a", "", "b"] gives 2, and an empty list sets PreloadOver at
		// once.
		_soundsToLoad = toPreload.FindAll(a_name => a_name != null && a_name != string.Empty).Count;
		PreloadOver = (_soundsToLoad == 0);
		foreach(string name in toPreload)
		{
			LoadSFX(name, OnSoundLoaded, OnSoundLoadError);					
		}
	}


	public void OnSoundLoaded(ObjectLoader obj)
	{
		// Decrements even when the name is already cached or the asset is not an AudioClip, so
		// each finished loader counts once.
		_soundsToLoad--;

		if(!m_clipInMemory.ContainsKey(obj.nameToLoad))
		{
			AudioClip clip = obj.asset as AudioClip;
			if(clip != null)
			{
				clip.name = obj.nameToLoad;
				m_clipInMemory.Add(clip.name, clip);
			}
		}

		PreloadOver = (_soundsToLoad == 0);	
	}
	public void OnSoundLoadError(ObjectLoader obj)
	{
		BEDebug.Log(obj.error);
		BEDebug.LogError("Sound not preloaded : " + obj.nameToLoad);
		// Failures count down too, so PreloadOver still becomes true.
		_soundsToLoad--;
		PreloadOver = (_soundsToLoad == 0);	
	}

    public void PlayMusic(string name)
    {
        if (m_clipInMemory.ContainsKey(name))
        {
            OnClipMusic(m_clipInMemory[name]);
        }
        else
        {
		
		
			// A missing asset yields no clip and nothing is cached.
			Object asset = Resources.Load("Audio/"+name);
			AudioClip clip = GetClipInMemory(name, asset);		  
			_nextMusic = name;				
			OnClipMusic(clip);
        }
    }

	public void StopMusic(string name)
	{
        // Loaders are cancelled only when this name was the last music requested; playback then
        // stops only if the playing clip has this name.
        if (_nextMusic == name)
        {
            ObjectLoader[] loaderList = this.gameObject.GetComponents<ObjectLoader>();
            foreach (ObjectLoader loader in loaderList)
            {
                if (loader.nameToLoad == name)
                {
					loader.Stop();
                }
            }
        }
			
        if (m_music != null && m_music.clip != null && name == m_music.clip.name)
        {
			m_music.Stop();
			// Clearing the clip lets a later PlayMusic with the same name start again, since
			// OnClipMusic skips a clip whose name matches the current one.
			m_music.clip = null;
            _timeStartMusic = 0;
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    private void OnLoadingMusicComplete(ObjectLoader loader)
    {			
        AudioClip clip = GetClipInMemory(loader.nameToLoad, loader.asset);

		OnClipMusic(clip);
    }
    
    private void OnClipMusic(AudioClip clip)
    {
        if(m_music != null)
        {
            // Repeated requests for the clip already assigned leave it playing instead of
            // restarting it.
            if (m_music.clip == null || m_music.clip.name != clip.name)
            {
                m_music.clip = clip;
                m_music.loop = true;
                m_music.Play();
            }
        }
    }
	
	public void Pause(bool toPause)
	{
		// The button source is not paused; resuming calls Play on the music and Sfx sources.
		if(toPause)
		{
			m_Sfx.Pause();
			m_music.Pause();
		}
		else
		{			
			m_music.Play();
			m_Sfx.Play();
		}
	}
    
    public void PlayBtn(string name)
    {
        if (name != null && name != string.Empty)
        {
            if (m_clipInMemory.ContainsKey(name))
            {
                OnClipBtn(m_clipInMemory[name]);
            }
            else
            {
                Object asset = Resources.Load("Audio/"+name);
			    AudioClip clip = GetClipInMemory(name, asset);
			    
			    OnClipBtn(clip);
            }          
        }
    }

    // Play Another sound on Sfx. Btn will NOT be overwrite;
    public void PlaySFX(string name, bool loop = false)
    {
        // Looping replaces m_Sfx.clip and any effect looping on it; one-shot effects overlap and
        // are skipped while muted.
        if (name != null && name != string.Empty)
        {
            if (m_clipInMemory.ContainsKey(name))
            {
                if (loop)
                {
                    OnClipSfxLoop(m_clipInMemory[name]);
                }
                else
                {
                    OnClipSfx(m_clipInMemory[name]);
                }
            }
            else
            {
                Object asset = Resources.Load("Audio/"+name);
			    AudioClip clip = GetClipInMemory(name, asset);
			    
			    if (loop)
                {
                    OnClipSfxLoop(clip);
                }
                else
                {
                    OnClipSfx(clip);				
                }
            }
        }
    }

    public void LoadSFX(string name, CallBackLoad onFinishCallBack, CallBackLoad onErrorCallBack)
    {
        if (name != null && name != string.Empty)
        {
			// The sound is fetched through ObjectFactory from the "audio/web_960x640/sounds/"
			// folder; the ObjectLoader added here runs the request and hands itself to the
			// callbacks.
			WWW wwwObj = ObjectFactory.instance.GetSoundLoader("audio/web_960x640/sounds/", name);
			ObjectLoader loader = this.gameObject.AddComponent<ObjectLoader>();
            loader.SetParams(wwwObj, name, typeof(GameObject), onFinishCallBack, onErrorCallBack);            
        }
    }
    
    private void OnLoadingSFXLoopComplete(ObjectLoader loader)
    {
        AudioClip clip;
        if(!m_clipInMemory.ContainsKey(loader.nameToLoad))
		{
			clip = loader.asset as AudioClip;
			if(clip != null)
			{
				clip.name = loader.nameToLoad;
				m_clipInMemory.Add(clip.name, clip);
			}
		}
		else
		{
			clip = m_clipInMemory[loader.nameToLoad];
		}

        // Plays only if loading took less than 0.2 seconds since TimeStartLoading; a slower clip
        // is still cached but not played.
        if(Time.time - loader.TimeStartLoading < 0.2f)
        {
            OnClipSfxLoop(clip);
        }
        else
        {
            BEDebug.LogError("Sound " + loader.nameToLoad + " not loaded.");            
        }
    }

    private void OnClipSfxLoop(AudioClip clip)
    {
		// Gated on the component's audio property, which finds one of the AudioSources added in
		// Awake.
		if (this.audio != null)
		{		
		m_Sfx.clip = clip;
		m_Sfx.loop = true;
		m_Sfx.Play();
		}
    }
	
	private AudioClip GetClipInMemory(string name, Object asset)
	{
		// Returns the cached clip for name, otherwise casts asset and caches it under name; a null
		// or non-audio asset returns null and caches nothing.
		AudioClip clip = null;
	    if(!m_clipInMemory.ContainsKey(name))
		{
			clip = asset as AudioClip;
			if(clip != null)
			{
				clip.name = name;
				m_clipInMemory.Add(clip.name, clip);
			}
		}
		else
		{
			clip = m_clipInMemory[name];
		}
		return clip;
	}

    private void OnLoadingSFXComplete(ObjectLoader loader)
    {				
        AudioClip clip = GetClipInMemory(loader.nameToLoad, loader.asset);
        
	    if(!m_clipInMemory.ContainsKey(loader.nameToLoad))
		{
			clip = loader.asset as AudioClip;
			if(clip != null)
			{
				clip.name = loader.nameToLoad;
				m_clipInMemory.Add(clip.name, clip);
			}
		}
		else
		{
			clip = m_clipInMemory[loader.nameToLoad];
		}

        // Same 0.2 second rule as the looping path: a one-shot effect that loaded too slowly stays
        // cached but is only logged.
        if((Time.time - loader.TimeStartLoading) < 0.2f)
        {          
            OnClipSfx(clip);
        }
        else
        {
            BEDebug.Log("Sound " + loader.nameToLoad + " not loaded fast enough to be played.");
        }
    }    



    private void OnClipSfx(AudioClip clip)
    {
        if (!isMute)
        {
            m_Sfx.PlayOneShot(clip);
        }
    }

    public void StopSFX(string name)
    {
    }

    private void OnClipBtn(AudioClip clip)
    {
        if (m_Btn != null)
        {
            m_Btn.PlayOneShot(clip);
        }
    }

    #region MUTE
    public static void Mute(bool bMute)
    {
        // Muting zeroes the global listener volume, so isMute is true whenever the volume is 0,
        // whatever set it.
        AudioListener.volume = (bMute ? 0.0f : 1.0f);
    }

    public static bool isMute { get { return (AudioListener.volume == 0.0f); } }
    #endregion

    AudioListener Listener
    {
        get
        {
            // Finds the main camera's listener lazily and caches it; when there is no main camera
            // it returns null and tries again on the next read.
            if (m_audioListener == null && Camera.main != null)
            {
                m_audioListener = Camera.main.GetComponent<AudioListener>();
            }

            return m_audioListener;
        }
    }
}
