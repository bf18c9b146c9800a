using UnityEngine;

// One channel of TELROZOAudioManager: its own audio source on the manager's object.
public class TELROZOAudio : MonoBehaviour
{
	public eTELROZOAudioChannels channel;
	public AudioClip clip;
	[System.NonSerialized]
	public AudioSource source;

	public void Init()
	{
		source = gameObject.AddComponent<AudioSource>();
	}

	public void PlayClipImmediately(AudioClip new_clip, float volume, bool repeat)
	{
		clip = new_clip;
		source.Stop();
		source.clip = new_clip;
		source.loop = repeat;
		if (volume >= 0f)
		{
			source.volume = volume;
		}
		source.Play();
	}
}
