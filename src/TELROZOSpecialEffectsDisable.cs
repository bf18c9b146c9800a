using UnityEngine;

// The other half of TELROZOSpecialEffects: ending an effect.
public partial class TELROZOSpecialEffects
{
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
