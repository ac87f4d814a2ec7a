/*
 * Keeps one persistent sound player that spawns a GameObject with an AudioSource for each clip it
 * plays, using either clips preloaded from Audio/Preload or clips loaded by path. One of those
 * sources is held as the music source, which the music calls stop, fade and re-volume. Volumes are
 * stored squared in PlayerPrefs and read back as square roots, so callers work on a linear scale
 * while playback uses the square. On/off flags are stored as 0/1 ints.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioListener))]
public class SoundManager : MonoBehaviour
{
	private static SoundManager instance;
	private Dictionary< string, AudioClip > preloadedClips;
	
	private Transform cachedTransform;
	private Transform cachedCameraTransform;

	private AudioSource musicAudioSource;
	private string currentMusicPath;

	private bool musicOn = false;
	private bool sfxOn = false;
	private float musicVolume;
	private float sfxVolume;

	public static SoundManager GetInstance ()
	{
		// Unity's overloaded bool test also treats a destroyed instance as missing.
		if (instance)
			return instance;

		// Prefers a component already in the scene before creating one along with the
		// AudioListener it requires.
		instance = FindObjectOfType(typeof(SoundManager)) as SoundManager;

		if (!instance)
		{
			GameObject container = new GameObject("SoundManager");
			container.AddComponent(typeof(AudioListener));
			instance = container.AddComponent(typeof(SoundManager)) as SoundManager;
		}

		return instance;
	}

	private void Awake ()
	{
		// A second copy, such as one placed in a later scene, destroys itself so that the first
		// stays the single instance.
		if (instance == null)
		{
			instance = this;
			cachedTransform = transform;
			DontDestroyOnLoad(gameObject);
			PreloadSounds();

            sfxOn = PlayerPrefs.GetInt("sfx", 1) != 0;
            // Passing the stored value back through the setter squares the square root again; the
            // default of 0.75 reads as 0.866 and plays at 0.75.
            SetMusicVolume(GetMusicVolume());
            SetSFXVolume(GetSFXVolume());
		}
		else
		{
			Destroy(gameObject);
		}
	}

	private void PreloadSounds ()
	{
		preloadedClips = new Dictionary< string, AudioClip>();

		UnityEngine.Object[] clips = Resources.LoadAll("Audio/Preload", typeof (AudioClip));
		foreach (AudioClip clip in clips)
		{
			// Dictionary.Add throws if two preloaded clips share a name.
			preloadedClips.Add(clip.name, clip);
		}
	}

	public AudioSource PlayPreloadedAudio (string audioName, bool autoDestroy, float volume)
	{
		AudioClip audioClip;
		if (preloadedClips.TryGetValue(audioName, out audioClip))
		{
			AudioSource audioSource = SetupAudioSource(audioClip, autoDestroy);
			// The caller's level is scaled by the squared SFX setting; for example, 0.8 × 0.75 =
			// 0.6.
			audioSource.volume = volume * sfxVolume;
			return audioSource;
		}
		else
		{
			Debug.LogWarning("SoundController: " + audioName + " was not found.");
			return null;
		}
	}

    public AudioSource PlayPreloadedMusic(string audioName, bool autoDestroy, float volume)
    {
		// The clip it starts becomes the music source, so the music calls stop or fade it.
		StopMusic();
		
        AudioClip audioClip;
        if (preloadedClips.TryGetValue(audioName, out audioClip))
        {
            AudioSource audioSource = SetupAudioSource(audioClip, autoDestroy);
            musicAudioSource = audioSource;
            audioSource.volume = volume * musicVolume;
            return audioSource;
        }
        else
        {
            Debug.LogWarning("SoundController: " + audioName + " was not found.");
            return null;
        }
    }

    private AudioSource SetupAudioSource(AudioClip audioClip, bool autoDestroy)
    {
        // The object sits at the manager's position, and linear rolloff applies distance falloff
        // from there.
        GameObject container = new GameObject("~" + audioClip.name);
        container.transform.position = cachedTransform.position;

        AudioSource audioSource = container.AddComponent(typeof (AudioSource)) as AudioSource;
        audioSource.clip = audioClip;
        audioSource.rolloffMode = AudioRolloffMode.Linear;
        audioSource.Play();

        if (autoDestroy)
        {
            Destroy(container, audioClip.length + 0.1f);
        }

        return audioSource;
    }

    public AudioSource PlayAudioAtPath(string audioPath, bool autoDestroy)
    {
        // Loads on every call with no cache, and the volume is left at the AudioSource default.
        AudioClip audioClip = (AudioClip)Resources.Load(audioPath, typeof(AudioClip));
        if (audioClip != null)
        {
            return SetupAudioSource(audioClip, autoDestroy);
        }
        else
        {
            Debug.LogError("SoundController: " + audioPath + " was not found.");
            return null;
        }
    }



    public void FadeOutMusic()
    {
        // Tweens from musicVolume to 0 over 0.5 s in unscaled time, feeding each value to
        // iTweenFloatUpdate; musicVolume itself is unchanged, so FadeInMusic returns to it.
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", musicVolume,
            "to", 0,
            "time", 0.5f,
            "onupdate", "iTweenFloatUpdate",
            "ignoretimescale", true,
            "easetype", "easeincubic"));
    }

    public void FadeInMusic()
    {
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 0,
            "to", musicVolume,
            "time", 0.5f,
            "onupdate", "iTweenFloatUpdate",
            "ignoretimescale", true,
            "easetype", "easeincubic"));
    }

    void iTweenFloatUpdate (float volume) 
    {
        if (musicAudioSource)
            musicAudioSource.volume = volume;
    }



	public void PlayMusicAtPath (string path)
	{
		// Requesting the track that is already playing leaves it running instead of restarting it.
		if (path.Equals(currentMusicPath))
		{
			Debug.Log("Skipping playing music: " + path);
			return;
		}

		Debug.Log("playing music. current path: " + currentMusicPath + ", new path: " + path);

		StopMusic();
		// The path is recorded before loading, so after a failed load the next request for the
		// same path is skipped.
		currentMusicPath = path;
		
		AudioClip audioClip = (AudioClip)Resources.Load(path, typeof(AudioClip));
		if (audioClip != null)
		{
			musicAudioSource = SetupAudioSource(audioClip, false);
		}
		else
		{
			musicAudioSource = null;
		}

		if (musicAudioSource != null)
		{
			musicAudioSource.volume = musicVolume;
			musicAudioSource.loop = true;
			musicAudioSource.transform.position = transform.position;
			// Parenting the source to the persistent manager keeps looped music across scene
			// loads, because DontDestroyOnLoad objects keep their children.
			musicAudioSource.transform.parent = transform;
		}
		else
		{
			Debug.LogWarning("Failed to play audio at path: " + path);
		}
	}

	public void StopMusic ()
	{
		if (musicAudioSource != null)
		{
			musicAudioSource.Stop();
			// Removes the AudioSource's whole GameObject, so no empty object is left behind.
			Destroy(musicAudioSource.gameObject);
			musicAudioSource = null;
			currentMusicPath = null;
		}
	}


    public bool IsMusicOn()
    {
        // GetInt defaults to 0 here, so music counts as off until SetMusic(true) stores 1, unlike
        // sfx, which defaults to on.
        if (PlayerPrefs.GetInt("music") == 0)
        {
            musicOn = false;
        }
        else
        {
            musicOn = true;
        }
        return musicOn;
    }
    
    public void SetMusic(bool on)
    {
        musicOn = on;
        PlayerPrefs.SetInt("music", !musicOn ? 0 : 1);
    }

    public bool AreSFXOn()
    {
        return sfxOn;
    }

    public void SetSFX(bool on)
    {
        sfxOn = on;
        PlayerPrefs.SetInt("sfx", !sfxOn ? 0 : 1);
    }

    public void SetMusicVolume(float v)
    {
        // Squares the linear value, so 0.5 becomes 0.25, stores it and applies it at once to the
        // music that is playing.
        musicVolume = v*v;
        PlayerPrefs.SetFloat("MusicVolume", musicVolume);

        if(musicAudioSource)
            musicAudioSource.volume = musicVolume;
    }

    public float GetMusicVolume()
    {
        return Mathf.Sqrt(PlayerPrefs.GetFloat("MusicVolume", 0.75f));
    }

    public void SetSFXVolume(float v)
    {
        sfxVolume = v*v;
        // This affects only later PlayPreloadedAudio calls; sources already playing keep their
        // volume.
        PlayerPrefs.SetFloat("SFXVolume", sfxVolume);
    }

    public float GetSFXVolume()
    {
        return Mathf.Sqrt(PlayerPrefs.GetFloat("SFXVolume", 0.75f));
    }

    void OnApplicationPause(bool pause)
    {
        Debug.Log("PAUSE: " + pause);
    }
    
    void OnApplicationFocus(bool focus)
    {
        Debug.Log("FOCUS: " + focus);
    }
}
