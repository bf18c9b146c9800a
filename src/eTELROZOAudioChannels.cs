// The channels of TELROZOAudioManager; each TELROZOAudio plays one of them.
public enum eTELROZOAudioChannels
{
	Ambient,
	PlayerVoice,
	EnemyVoice,
	Hits,
	Explosions,
	LouderExplosions,
	GeneralEffects,
	SecondaryEffects,
	LoopingFX,
	PowerupSounds
}
