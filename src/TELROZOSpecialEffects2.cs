using UnityEngine;
using GAF.Core;
using GAF.Objects;

// The other half of TELROZOSpecialEffects: the effect clips of its art, and ending an effect.
public partial class TELROZOSpecialEffects
{
	// One child per effect (a GAFObject holding its "<name>_clip"); when the art has none, blank ones are added for
	// the nuke and every power-up's effect names.
	void Awake()
	{
		if (GetComponentsInChildren<GAFObject>(true).Length > 0)
		{
			return;
		}
		AddEffect("fx_nuke");
		foreach (DBTypes.POWERUPS p in DB.POWERUPS)
		{
			foreach (string effect_name in p.EffectName)
			{
				AddEffect(effect_name);
			}
		}
	}

	void AddEffect(string effect_name)
	{
		GAFObject effect = new GameObject(effect_name).AddComponent<GAFObject>();
		effect.transform.SetParent(transform, false);
		new GameObject(effect_name + "_clip").AddComponent<GAFMovieClip>().transform.SetParent(effect.transform, false);
	}

	// Stops the clip's triggers, lets the turn go on and removes the effect (OnDestroy restores the tint and drops the
	// counter). A multiply power-up takes its glow off the tiles.
	public void DisableEffect()
	{
		if (null != active_clip)
		{
			active_clip.removeAllTriggers();
		}
		if (null != powerup && powerup.ID.EndsWith("MULTIPLY"))
		{
			TELROZOEvents.OnMultiplyPowerupDisabled(powerup.Element);
		}
		powerup_in_play = false;
		Destroy(gameObject);
	}
}
