/*
 * Routes play, stop and volume calls to the TELROZOAudio components on the manager's own
 * GameObject, choosing them by their channel value. Instance only looks for a manager already in
 * the scene and never creates one; it destroys duplicates and runs InitAudio. Start makes the same
 * duplicate check, keeps the survivor across scene loads and moves it to the main camera's
 * position. InitAudio caches the components once and calls Init on each, and every static method
 * then acts on each cached component whose channel matches.
 */
using UnityEngine;

// ----------------------------------------- //
//  AUDIO Manager
// "Singleton"
// ----------------------------------------- //
public class TELROZOAudioManager : MonoBehaviour 
{
	static TELROZOAudioManager _instance;
	/// <summary>
	/// Null until InitAudio runs; filled once from this GameObject's components.
	/// </summary>
	TELROZOAudio[] audios;

	public static TELROZOAudioManager Instance
	{
		get 
		{
			if (null == _instance) 
			{
				TELROZOAudioManager[] objects = GameObject.FindObjectsOfType<TELROZOAudioManager>();
				
				if(objects != null && objects.Length > 0)
				{	
					_instance = objects[0];
					foreach(TELROZOAudioManager obj in objects)
					{
						if(obj != _instance) Destroy(obj.gameObject);
					}
					_instance.InitAudio();
				}
				else
				{
					// In that case the getter returns null; SetVolume, PlayAudio and StopAudio
					// then return early.
					Debug.Log("TELROZOAudiomanager not found");
				}
			}
		
			return _instance;
		}
	}

	// ----------------------------------------- //
	// ii.1 - Start
	// ----------------------------------------- //
	
	void Start()
	{
		// If an audioManager already exists then destroy it
		if(null != _instance && _instance != this) 
		{	
			// A later duplicate removes itself and moves the surviving manager to this scene's
			// main camera.
			Destroy(gameObject);
			_instance.transform.position = Camera.main.transform.position;	
		}
		else
		{
			// Keep the audio manager when a new scene loads. 
			DontDestroyOnLoad(Instance.gameObject);
			transform.position = Camera.main.transform.position;
			
			// May already have run through the Instance getter; the null check in InitAudio makes
			// this second call do nothing.
			InitAudio();
		}
	}

	// ----------------------------------------- //
	//
	// ----------------------------------------- //
	
	void InitAudio()
	{
		if(null != audios) return;
		audios = GetComponents<TELROZOAudio>();
		foreach(TELROZOAudio ga in audios) 
		{	
			ga.Init();
		}
	}

	// ----------------------------------------- //
	//
	// ----------------------------------------- //
	
	public static void SetVolume(eTELROZOAudioChannels source, float volume)
	{
		if(null == Instance) return;
		foreach (TELROZOAudio ga in Instance.audios) 
		{	
			if(ga.channel == source)
			{
				ga.source.volume = volume;
			}
		}
	}

	// ----------------------------------------- //
	//
	// ----------------------------------------- //
	
	public static float GetVolume(eTELROZOAudioChannels source)
	{
		// Returns the volume of the first component on the channel, or 0 when no component
		// matches.
		foreach (TELROZOAudio ga in Instance.audios) 
		{	
			if(ga.channel == source)
			{
				return ga.source.volume;
			}
		}
		return 0;
	}

	// ----------------------------------------- //
	//
	// ----------------------------------------- //
	
	public static void PlayAudio(eTELROZOAudioChannels source, AudioClip clip, float volume = -1, float speed = -1, bool repeat_performance = true)
	{
		if(null == Instance) return;
		foreach (TELROZOAudio ga in Instance.audios) 
		{	
			if(ga.channel == source)
			{
				// With the default volume of -1 the existing channel volumes are left as they are;
				// with a value of 0 or more, SetVolume applies it to every component on that
				// channel.
				ga.PlayClipImmediately(clip, volume, repeat_performance);
                if(volume >= 0) SetVolume(source, volume);
			}
		}
	}

	// ----------------------------------------- //
	//
	// ----------------------------------------- //
	
	public static void StopAudio(eTELROZOAudioChannels source)
	{
		if(null == Instance) return;
		foreach (TELROZOAudio ga in Instance.audios) 
		{	
			if(ga.channel == source)
			{
				// Only sources that are currently playing receive Stop.
				if(ga.source.isPlaying)
				{
					ga.source.Stop();
				}
			}
		}
	}
}
