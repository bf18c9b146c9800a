// The prefab table's art: the clips of the characters, the barkeep and the effects, named as the game finds them.
using System.Collections.Generic;
using GAF.Core;
using GAF.Objects;
using UnityEngine;

public static partial class Scenes
{
	static readonly string[] body_parts = { "weapon_clip", "shield_clip", "helmet_clip", "body_clip", "shoulderL_clip", "shoulderR_clip", "mouth_clip", "head_clip", "effect_clip" };

	static partial void AddArt()
	{
		foreach (DBTypes.HEROES h in DB.HEROES) Character("Heroes/" + h.Prefab);
		foreach (DBTypes.ENEMIES e in DB.ENEMIES) Character("Enemies/" + e.Prefab);
		Character(DB.ACTORS.SHAMUS.avatar);
		prefabs["Barkeep/barkeep"] = c =>
		{
			if (!(c is Barkeep b)) return;
			Clips("Barkeep/barkeep", b.transform, b.barkeep_clip_name, "body_clip", "shoulder0_clip", "shoulder1_clip", "forearm0_clip", "forearm1_clip",
				"head_clip", "nose_clip", "stache_clip", "hair_clip", "brow0_clip", "brow1_clip", "tat_clip");
		};
	}

	// A character's clip with its body parts; the hero's art is under its char_base.
	static void Character(string path)
	{
		prefabs[path] = c =>
		{
			if (c is TELROZOCharacterHero hero) Clips(path + "/char_base", hero.char_base.transform, "character_clip", body_parts);
			else if (c is TELROZOCharacterBase) Clips(path, c.transform, "character_clip", body_parts);
		};
	}

	// One child per effect, a GAFObject holding its "<name>_clip": the nuke's and every power-up's.
	static void EffectClips(TELROZOSpecialEffects effects)
	{
		List<string> names = new List<string> { "fx_nuke" };
		foreach (DBTypes.POWERUPS p in DB.POWERUPS) names.AddRange(p.EffectName);
		foreach (string name in names) Clips("Effects/Effects", Part<GAFObject>("Effects/Effects/" + name, effects.transform).transform, name + "_clip");
	}

	// A clip of a prefab's art and the clips of its parts under it.
	static void Clips(string path, Transform parent, string clip_name, params string[] parts)
	{
		Transform clip = Part<GAFMovieClip>(path + "/" + clip_name, parent).transform;
		foreach (string part in parts) Part<GAFMovieClip>(path + "/" + clip_name + "/" + part, clip);
	}
}
