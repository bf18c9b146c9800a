/*
 * Drives one power-up's visual effect on a character: it activates a matching child GAF clip,
 * positions it and attaches frame triggers that deal damage, count loops or end the effect.
 * `PositionEffect` or `PositionNukeEffect` sets up the effect, and `DetermineActions` then hooks
 * triggers onto `active_clip` by power-up id. Damage goes through the game state's
 * `OnPowerupDamage`, and the effect ends once `active_for` or the loop count runs out.
 * `powerup_in_play` is shared statically across all effects.
 */
using UnityEngine;
using GAF.Objects;
using GAF.Core;
using System.Collections.Generic;
using GAME;


public partial class TELROZOSpecialEffects : MonoBehaviour
{
	/// <summary>
	/// Frame at which FREEZE deals its single hit.
	/// </summary>
	private const uint freeze_frame = 28u;
	public static bool powerup_in_play;

	public GAFObject[] effects;

	/// <summary>
	/// Integer value representing the timer for the display, return it to manage whether the effect should be removed from play.
	/// </summary>
	public int active_for;

	/// <summary>
	/// Loops of the clip completed so far. `UpdateTimer` ends the effect when this reaches
	/// `LoopBeforeDestroy`.
	/// </summary>
	public int looped;

	[System.NonSerialized]
	public int damage_to_deal;

	[System.NonSerialized]
	public TELROZOCharacterBase parent_character;

	[System.NonSerialized]
	public GAFMovieClip active_clip;

	[System.NonSerialized]
	public DBTypes.POWERUPS powerup;

	GKSGAMESTATE game;

	private List<AudioClip> audio_clip;


	private bool nuke;
	public bool IsNuke { get { return nuke; } }

	private bool target_hero;
	public bool TargetHero { get { return target_hero; } }

	public TELROZOPowerupView powerup_view;
	void UpdatePowerupView()
	{
		if (null != powerup_view)
		{
			powerup_view.SetCounterText(active_for);
		}
	}


	void Start()
	{
		game = GKSGAMESTATEBASE.Instance;

		SetupEffects();
		SetupRenderers();
		LoadAudioClips();

		Inventory.PowerupsUsed++;
	}


	/// <summary>
	/// Only clips that load are kept. `audio_clip` stays null when there is no power-up or no
	/// sounds, which makes `PlaySound` try again later.
	/// </summary>
	void LoadAudioClips()
	{
		if (null != powerup && powerup.EffectSound.Length > 0)
		{
			audio_clip = new List<AudioClip>();

			for (int i = 0; i < powerup.EffectSound.Length; ++i)
			{
				AudioClip clip = Resources.Load<AudioClip>(powerup.EffectSound[i]);
				if (null != clip)
				{
					audio_clip.Add(clip);
				}
			}
		}
	}

	public void PlaySound(int level)
	{
		if (null == audio_clip)
		{
			LoadAudioClips();
		}

		if (null == audio_clip || audio_clip.Count == 0)
		{
			return;
		}

		// Levels past the last clip reuse it. Example: 3 clips and level 5 play clip 2.
		if (level >= audio_clip.Count)
		{
			level = audio_clip.Count - 1;
		}

		// play from this level clip
		TELROZOAudioManager.PlayAudio(eTELROZOAudioChannels.PowerupSounds, audio_clip[level], Inventory.SFXVolume);
	}

	void DealDamage()
	{
		game.OnPowerupDamage(this);
	}


	Renderer[] renderers;
	void SetupRenderers()
	{
		if (null != renderers && renderers.Length > 0)
		{
			return;
		}
		renderers = GetComponentsInChildren<Renderer>(true);
	}

	/// <summary>
	/// Effects assigned in the inspector are kept. Otherwise one entry is built per child, and all
	/// children start inactive so that only the chosen one plays.
	/// </summary>
	void SetupEffects()
	{
		if (effects.Length > 0)
		{
			// assume that if some effects are populated they're all populated - simply a performance decision.
			return;
		}

		effects = new GAFObject[transform.childCount];
		for (int ii = 0; ii < transform.childCount; ++ii)
		{
			effects[ii] = transform.GetChild(ii).GetComponent<GAFObject>();
			// set the sub object inactive, ready to be called in a move.
			transform.GetChild(ii).gameObject.SetActive(false);
		}
	}

	public void EndEffectAtEndOfLoop()
	{
		looped = powerup.LoopBeforeDestroy;
	}

	/// <summary>
	/// Clamped at 0, so repeated calls after the end keep the counter at zero and call
	/// `DisableEffect` each time.
	/// </summary>
	public void DecrementActiveForTimer()
	{
		if ((--active_for) < 0)
		{
			active_for = 0;
		}

		UpdatePowerupView();

		//	this one we are handling here - effect ended before the UI was destroyed, not after the card
		//	was through flipping...
		if (active_for == 0)
		{
			DisableEffect();
		}
	}


	/// <summary>
	/// BERSERKER tints the hero, so that tint is restored here. The counter view is destroyed along
	/// with the effect.
	/// </summary>
	void OnDestroy()
	{
		if (powerup == DB.POWERUPS.BERSERKER)
		{
			TELROZOCharacterHero.Instance.char_base.RestoreTint(true);
		}

		if (null != powerup_view)
		{
			Destroy(powerup_view.gameObject);
		}
	}

	/// <summary>
	/// 
	/// Set damage values to exaggerate or adjust attack strength when the element
	/// is matched to the weakness of the mobile opponent
	/// </summary>
	private void AdjustDamageToDeal()
	{
		DBTypes.POWERUPS.eElement ele = powerup.Element;

		switch (ele)
		{
			case DBTypes.POWERUPS.eElement.FIRE:
				switch ((parent_character as TELROZOCharacterEnemy).enemyType.Element)
				{
					case DBTypes.ENEMIES.eElement.POISON:
						damage_to_deal *= 2;
						break;

					case DBTypes.ENEMIES.eElement.ICE:
						damage_to_deal = (int)(damage_to_deal * 1.0f);
						break;

				}
				break;
			case DBTypes.POWERUPS.eElement.ICE:
				switch ((parent_character as TELROZOCharacterEnemy).enemyType.Element)
				{
					case DBTypes.ENEMIES.eElement.FIRE:
						damage_to_deal *= 2;
						break;

					case DBTypes.ENEMIES.eElement.LIGHTNING:
						damage_to_deal = (int)(damage_to_deal * 1.0f);
						break;
				}
				break;
			case DBTypes.POWERUPS.eElement.LIGHTNING:
				switch ((parent_character as TELROZOCharacterEnemy).enemyType.Element)
				{
					case DBTypes.ENEMIES.eElement.ICE:
						damage_to_deal *= 2;
						break;

					case DBTypes.ENEMIES.eElement.POISON:
						damage_to_deal = (int)(damage_to_deal * 1.0f);
						break;
				}
				break;
			case DBTypes.POWERUPS.eElement.POISON:
				switch ((parent_character as TELROZOCharacterEnemy).enemyType.Element)
				{
					case DBTypes.ENEMIES.eElement.LIGHTNING:
						damage_to_deal *= 2;
						break;

					case DBTypes.ENEMIES.eElement.FIRE:
						damage_to_deal = (int)(damage_to_deal * 1.0f);
						break;

				}
				break;
		}
	}

	/// <summary>
	/// Spreads the power-up's total damage over every hit across all loops, rounded down, with a
	/// non-positive loop count treated as 1. Example: 120 damage, 3 frames and 4 loops give 10 per
	/// hit.
	/// </summary>
	private void CalculateDamage(int frames_length)
	{
		damage_to_deal = (int)(TELROZOExtentionPOWERUPS.DamageValue(powerup) / (frames_length * (powerup.LoopBeforeDestroy <= 0 ? 1 : powerup.LoopBeforeDestroy)));
	}

	public void PositionEffect(DBTypes.POWERUPS effect, TELROZOCharacterBase character)
	{
		if (effect == DB.POWERUPS.BERSERKER)
		{
			TELROZOAchievements.GoBezerk();
		}
		SetupEffects();
		powerup = effect;
		looped = 0;
		active_for = powerup.DurationAtLevel();
		parent_character = character;

		// Clamps the power-up level to the last effect name. Example: level 4 with 3 names uses
		// index 2.
		int lvl = TELROZOExtentionPOWERUPS.Level(powerup);
		if (lvl >= powerup.EffectName.Length)
		{
			lvl = powerup.EffectName.Length - 1;
		}

		int effect_index = -1;
		if (powerup.EffectName.Length > 0)
		{
			// Picks the last child whose name appears inside the chosen effect name.
			for (int i = 0; i < effects.Length; ++i)
			{
				if (powerup.EffectName[lvl].IndexOf(effects[i].name) >= 0)
				{
					effect_index = i;
				}
			}
		}
		if (effect_index >= 0)
		{
			effects[effect_index].gameObject.SetActive(true);
			active_clip = effects[effect_index].gameObject.GetComponentInChildren<GAFMovieClip>();

			// The freeze clip plays once and calls `MarkFrozenDone` at frame 26.
			if (active_clip.name == "fx_freeze_clip") // 20171128 was (CharacterName == "Freeze"), kept crashing ios (FIX AN1_ER027)
			{
				active_clip.setAnimationWrapMode(GAFInternal.Core.GAFWrapMode.Once);
				active_clip.setSequence("Default", true);
				active_clip.addTrigger(MarkFrozenDone, 26u);
			}
		}
		transform.position = character.transform.position + new Vector3(0, 0, TELROZOCharacterBase.z_effects);
		transform.SetParent(character.transform);

		UpdatePowerupView();
		// Runs last because it adds triggers to the `active_clip` chosen above.
		DetermineActions();
	}

	public void PositionNukeEffect(bool target_hero, bool over_enemies = true)
	{
		SetupEffects();
		nuke = true;
		this.target_hero = target_hero;
		int alive_enemies = 0;
		Vector3 position = TELROZOCharacterHero.Instance.transform.position;
		// The effect starts at the first living enemy, and each further living enemy moves x
		// halfway toward itself. Example: enemies at x 0, 4 and 8 end at x 5. Without
		// `over_enemies`, it stays at the hero's position and is parented to the hero.
		if (over_enemies)
		{
			foreach (TELROZOCharacterEnemy enemy in TELROZOLevel.currentWaveEnemies)
			{
				if (null != enemy && enemy.isDead == false)
				{
					++alive_enemies;
					if (alive_enemies == 1)
					{
						parent_character = enemy;
						position = enemy.transform.position;
						continue;
					}

					position.x = position.x + ((enemy.transform.position.x - position.x) / 2.0f);
				}
			}
		}
		else
		{
			transform.SetParent(TELROZOCharacterHero.Instance.transform);
		}

		position.z = TELROZOCharacterBase.z_attack_depth - 50;
		transform.position = position;

		for (int i = 0; i < effects.Length; ++i)
		{
			if (effects[i].name == "fx_nuke")
			{
				effects[i].gameObject.SetActive(true);
				active_clip = effects[i].gameObject.GetComponentInChildren<GAFMovieClip>();
				// Hits once at frame 10 and counts a loop on the clip's last frame.
				active_clip.addTrigger(doAutoDamage, 10);
				active_clip.addTrigger(UpdateTimer, active_clip.getFramesCount() - 1);
			}
		}
	}

	/// <summary>
	/// Falls back to a single frame when the power-up has no attack frames: frame 1 at the start,
	/// otherwise the clip's last frame.
	/// </summary>
	uint[] GetFrames(bool at_start = true)
	{
		uint[] frames = TELROZOExtentionPOWERUPS.AttackFramesIndex(powerup);
		if (null == frames)
		{
			frames = new uint[] { (uint)((at_start) ? 1 : active_clip.getFramesCount() - 1) }; // start at frame 1 of the effect
		}
		return frames;
	}

	/// <summary>
	/// Multiply power-ups only raise an event. Storms split their damage over the attack frames,
	/// HEALTHBOOST hits once at frame 10 and FREEZE hits once at `freeze_frame`. The timed cases
	/// also count loops on the last frame.
	/// </summary>
	private void DetermineActions()
	{
		uint[] frames = GetFrames(true);

		// do damages at the specified frames
		int f = 0;
		switch (powerup.ID)
		{
			case "POISONMULTIPLY":
			case "LIGHTDAMMULTIPLY":
			case "FIREDAMMULTIPLY":
			case "ICEDAMMULTIPLY":
				TELROZOEvents.OnMultiplyPowerupEnabled(powerup.Element);
				break;

			case "BLIZZARD":
			case "ACIDRAIN":
			case "FIREBALLSTORM":
			case "LIGHTSTORM":
				CalculateDamage(frames.Length);
				AdjustDamageToDeal();

				for (f = 0; f < frames.Length; ++f)
				{
					active_clip.addTrigger(doAutoDamage, frames[f]);
				}
				active_clip.addTrigger(UpdateTimer, active_clip.getFramesCount() - 1);
				break;

			case "HEALTHBOOST":
				CalculateDamage(1);
				active_clip.addTrigger(doAutoDamage, 10);
				active_clip.addTrigger(UpdateTimer, active_clip.getFramesCount() - 1);
				break;

			case "FREEZE":
				active_clip.addTrigger(doRunOnce, freeze_frame);
				break;
		}

		// then if there is a "tick-down" set that function up.
		if (powerup.LoopBeforeDestroy > 1)
		{
			powerup_in_play = true;
		}
	}

	/// <summary>
	/// Apply the freeze load
	/// </summary>
	/// <param name="clip"></param>
	void MarkFrozenDone(GAFBaseClip clip)
	{
		if (powerup.PauseIdle)
		{
			parent_character.transform.SendMessage("ChangeState", eAnimationState.Idle);
		}

		// Removes itself so the idle switch fires only once.
		active_clip.removeTrigger(MarkFrozenDone, 26u);
	}

	void UpdateTimer(GAFBaseClip clip)
	{
		// Example: with `LoopBeforeDestroy` 3, the third pass through the last frame ends the
		// effect. A null power-up ends it at once.
		if (null == powerup || (++looped) >= powerup.LoopBeforeDestroy)
		{
			DisableEffect();
		}
	}

	void doAutoDamage(GAFBaseClip clip)
	{
		DealDamage();
	}

	/// <summary>
	/// Deals one hit, then leaves only the end-of-clip loop counter as a trigger.
	/// </summary>
	void doSlowDamage(GAFBaseClip clip)
	{
		DealDamage();
		active_clip.removeAllTriggers();
		active_clip.addTrigger(UpdateTimer, active_clip.getFramesCount() - 1);
	}

	void doRunOnce(GAFBaseClip clip)
	{
		DealDamage();
		// Clearing every trigger after the hit means this effect never deals damage again.
		active_clip.removeAllTriggers();
	}

	void DestroyEffect(GAFBaseClip clip)
	{
		DisableEffect();
	}

	/// <summary>
	/// Drops all triggers and hands the turn to the hero attack state.
	/// </summary>
	void ClearForNextTurn(GAFBaseClip clip)
	{
		active_clip.removeAllTriggers();
		GKSGAMESTATEBASE.Instance.SetState(GameState.HERO_ATTACK);
	}
}
