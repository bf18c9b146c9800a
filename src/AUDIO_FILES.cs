// Audio sources of TELROZOAudioLoader kept for particular sounds.
public static class AUDIO_FILES
{
	public const int STING = 3;
}
