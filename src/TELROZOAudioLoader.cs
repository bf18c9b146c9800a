/*
 * Keeps a single persistent object that loads the clips listed in DB.AUDIO from Resources and
 * plays them, by setting ID, on a small pool of AudioSources. The Instance getter finds or creates
 * that object, destroys extra copies and calls Init, which adds the sources if none are assigned
 * and builds the ID-to-clip index. Play reads each clip's DB settings, clamps and scales its
 * volume, then plays it once, loops it or starts a PlayAgain coroutine. It stores that coroutine
 * per source so StopPlaying can cancel it. FadeAudio moves AudioListener.volume between zero and
 * the volume recorded in Start, then raises a TELROZOEvents fade event.
 */
using System.Collections.Generic;
using UnityEngine;

// ----------------------------------------- //
//  Loads AUDIO from Resources
// ----------------------------------------- //
[RequireComponent(typeof(AudioSource))]
public class TELROZOAudioLoader : MonoBehaviour
{
	/// <summary>
	/// Cached by the Instance getter; Start compares against it to decide whether this copy
	/// survives.
	/// </summary>
	static TELROZOAudioLoader _instance;								// Singleton reference
	/// <summary>
	/// Recorded in Start; DoAudioFade uses it both as the fade-in target and as the upper clamp.
	/// </summary>
	static float original_volume;
	/// <summary>
	/// Once set, Instance returns null instead of creating a new object during shutdown.
	/// </summary>
	static bool appclosing = false;
	/// <summary>
	/// Number of AudioSources Init adds when none are assigned.
	/// </summary>
	static int audio_sources = 4;

	/// <summary>
	/// Play and StopPlaying index this directly, so an audio_source argument must be below
	/// audio.Length.
	/// </summary>
	public AudioSource[] audio;
	/// <summary>
	/// Positions here are the values stored in audio_clip_index.
	/// </summary>
	public AudioClip[] clips;										// Array of music clips
	/// <summary>
	/// Maps a DB.AUDIO setting ID to its position in clips; replaced wholesale by Init or
	/// BuildAudioClipIndex.
	/// </summary>
	Dictionary <string, int> audio_clip_index;
	/// <summary>
	/// Holds the PlayAgain coroutine started for each source index so StopPlaying can stop it.
	/// </summary>
	Dictionary <int, Coroutine> repeating = new Dictionary<int, Coroutine>();	// The repeat of each audio source

	// ----------------------------------------- //
	//
	// ----------------------------------------- //
	
	public static TELROZOAudioLoader Instance
	{
		get 
		{
			if(appclosing) return null;
			
			// Only the first access, or the first after the cached object is destroyed, does the
			// search and the Init.
			if (_instance == null) 
			{
				// The first loader found is kept and every other one has its GameObject destroyed.
				TELROZOAudioLoader[] objects = GameObject.FindObjectsOfType<TELROZOAudioLoader>();
				
				if(objects != null && objects.Length > 0)
				{
					_instance = objects[0];
					
					for(int n=1; n<objects.Length; n++)
					{
						Destroy(objects[n].gameObject);
					}
				}
				
				if(_instance == null)
				{
					GameObject g = new GameObject("TELROZOAudioLoader");
					// With no loader in the scene, one is created on a new GameObject.
					_instance = g.AddComponent<TELROZOAudioLoader>();
				}
				
				// Init runs for a found scene object as well as a newly created one.
				_instance.Init();
			}
			
			return _instance;
		}
	}

	// ----------------------------------------- //
	//
	// ----------------------------------------- //
	
	void OnApplicationQuit()
	{
		appclosing = true;
	}
	
	// ----------------------------------------- //
	//
	// ----------------------------------------- //
	
	void Start()
	{
		// Reading Instance here may itself pick this or another loader; any copy that is not the
		// singleton removes its own GameObject.
		if(Instance != this) 
		{
			Destroy(gameObject);
			return;
		}
		
		// fail safe for instnace where static TELROZOAudio ins't being called first.
		if(audio_clip_index == null) 
		{
			// Matches clips already assigned to the array by name, without loading anything.
			BuildAudioClipIndex();
		}

		// Taken after the singleton check, so only the surviving loader records it.
		original_volume = AudioListener.volume;
	}

	// ----------------------------------------- //
	//
	// ----------------------------------------- //
	
	void BuildAudioClipIndex()
	{
		// The file name is the part of the path after the last '/'; with no '/', LastIndexOf gives
		// -1 and the whole path is used. If two clips share a name, the later index wins.
		audio_clip_index = new Dictionary<string, int>();
		
		foreach(DBTypes.AUDIO setting in DB.AUDIO)
		{
			string fileName = setting.path.Substring(setting.path.LastIndexOf("/")+1);
			for(int n=0; n<clips.Length; n++)
			{
				if(fileName == clips[n].name)
				{
					audio_clip_index[setting.ID] = n;
				}
			}
		}
	}

	// ----------------------------------------- //
	//
	// ----------------------------------------- //
	
	void Init()
	{
		// GetComponents collects every AudioSource on the object, including any already present,
		// so the array can be longer than audio_sources.
		if(audio == null || audio.Length == 0)
		{
			// create the audio sources
			for(int n=0; n<audio_sources; n++)
			{
				gameObject.AddComponent<AudioSource>();
			}
			
			audio = GetComponents<AudioSource>();
		}
		
		List<AudioClip> clips_list = new List<AudioClip>();
		// Load all the music files
		audio_clip_index = new Dictionary<string, int>();
		foreach(DBTypes.AUDIO setting in DB.AUDIO)
		{
			// A clip that fails to load is skipped and gets no index entry, so GetSelectedTrack
			// later warns and returns null for that ID.
			AudioClip item = Resources.Load<AudioClip>("Audio/" + setting.path);
			if(item == null) 
			{
				continue;
			}
			
			// The index is taken before Add, so it equals the clip's position in the list.
			audio_clip_index[setting.ID] = clips_list.Count;
			clips_list.Add(item);
		}
		
		// When nothing loads, clips keeps its previous contents.
		if(clips_list.Count > 0)
		{
			clips = new AudioClip[clips_list.Count];
			clips_list.CopyTo(clips);
		}
		
		// Make this object presist throughout the game. 
		DontDestroyOnLoad(gameObject);
	}

	// ----------------------------------------- //
	//
	// ----------------------------------------- //
	
	public AudioClip GetSelectedTrack(string name)
	{
		// An unknown ID only logs a warning and leaves a null clip for the caller.
		if(!audio_clip_index.ContainsKey(name))
		{
			Debug.LogWarning("Audio clip was not found in the project:" + name);
			return null;
		}
		
		return clips[audio_clip_index[name]];
	}
	
	// ----------------------------------------- //
	//
	// ----------------------------------------- //
	
	DBTypes.AUDIO GetSettings(string name)
	{
		// Linear scan that returns the first setting with a matching ID.
		foreach(DBTypes.AUDIO item in DB.AUDIO)
		{
			if(item.ID == name)
			{
				return item;
			}
		}
		
		Debug.LogWarning("Invalid audio clip key selected:" + name);
		return null;
	}
	
	// ----------------------------------------- //
	//
	// ----------------------------------------- //
	
	public void Play(string name, int audio_source = 0)
	{
		// Stop the track whenever we pick a new one
		StopPlaying(audio_source);
		// StopPlaying has just cleared the source, so the new clip, possibly null, starts from a
		// clean state.
		audio[audio_source].clip = GetSelectedTrack(name);
		
		// Check if we have any tracks
		if(clips == null) return;

		DBTypes.AUDIO settings = GetSettings(name);
		if(settings == null) return;
		
		audio[audio_source].loop = settings.loop;
		
		// The clamp writes back into the shared DB setting, so later plays see the clamped value.
		if(settings.volume < 0) settings.volume = 0;
		if(settings.volume > 1) settings.volume = 1;
		
		// For example, SFXVolume 0.8 times a setting volume of 0.5 gives 0.4.
		audio[audio_source].volume = Inventory.SFXVolume * settings.volume;
		
		// Play the track
		if(settings.loop)
		{
			// repeat at a fixed rate
			if(settings.RepeatRate > 0.0f)
			{
				// A looping setting with a RepeatRate re-triggers the clip every RepeatRate
				// seconds instead of using the source's own loop.
				repeating[audio_source] = StartCoroutine(PlayAgain(settings.RepeatRate, audio_source));
			}
			// play once and loop
			else
			{
				audio[audio_source].loop = true;
				audio[audio_source].Play();
			}
		}
		else
		{
			// just one shot
			audio[audio_source].loop = false;
			// PlayOneShot plays the clip without relying on the source's loop flag.
			audio[audio_source].PlayOneShot(audio[audio_source].clip);
		}
	}

	// ----------------------------------------- //
	//
	// ----------------------------------------- //
	
	System.Collections.IEnumerator PlayAgain(float delay, int audio_source = 0)
	{
		// Plays immediately, then every delay seconds; the loop ends once StopPlaying sets the
		// source's clip to null.
		while(null != audio[audio_source].clip)
		{
			audio[audio_source].PlayOneShot(audio[audio_source].clip);
			yield return new WaitForSeconds(delay);
		}
	}
	
	// ----------------------------------------- //
	//
	// ----------------------------------------- //
	
	public void StopPlaying(int audio_source = 0)
	{
		// Stop the current track
		if(repeating.ContainsKey(audio_source))
		{
			// The dictionary entry is kept, so the handle stays stored after stopping.
			StopCoroutine(repeating[audio_source]);
		}
		
		if(audio[audio_source].isPlaying)
		{
			// CancelInvoke cancels every pending Invoke on this component, not only those tied to
			// this source.
			if(IsInvoking())
			{
				CancelInvoke();
			}
			
			audio[audio_source].Stop();
		}

		audio[audio_source].loop = false;
		// Clearing the clip also ends any PlayAgain loop at its next check.
		audio[audio_source].clip = null;
	}
	
	// ----------------------------------------- //
	//
	// ----------------------------------------- //
	
	public static void FadeAudio(float fade_speed = 3, bool fade_out = true)
	{
		// Going through Instance may create the loader if none exists yet.
		Instance.StartCoroutine(Instance.DoAudioFade(fade_speed, fade_out));
	}
	
	// ----------------------------------------- //
	//
	// ----------------------------------------- //

	public System.Collections.IEnumerator DoAudioFade(float fade_speed = 3, bool fade_out = true)
	{
		float target_volume = fade_out ? 0 : original_volume;
        float direction = (fade_out) ? -1 : 1;
		// The exact comparison can end because the clamps below set the volume to exactly 0 or
		// original_volume. At fade_speed 3 and 60 fps each step is about 0.05, so a fade from 1 to
		// 0 takes roughly 20 frames.
		while(AudioListener.volume != target_volume)
		{
			AudioListener.volume += Time.deltaTime * fade_speed * direction;
			if(AudioListener.volume < 0)
			{
				AudioListener.volume = 0;
			}
			
			if(AudioListener.volume > original_volume)
			{
				AudioListener.volume = original_volume;
			}
			
			// Waits until a later frame before taking the next step.
			yield return new WaitForSeconds(0);
		}
		
		// The event fires only after the target volume is reached.
		if(fade_out)
		{
			TELROZOEvents.OnAudioFadedOut();
		}
		else
		{
			TELROZOEvents.OnAudioFadedIn();
		}
	}
}
