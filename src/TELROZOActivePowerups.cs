/*
 * Keeps a grid of power-up icons beside a character. SetOffset names the owner and offset, and
 * LateUpdate places the grid there each frame after characters have moved. SpawnPowerupView adds
 * one icon per effect and links it back through effect.powerup_view.
 */
using UnityEngine;
using UnityEngine.UI;

// The column of active power-ups that follows a character: one TELROZOPowerupView per lasting effect.
[RequireComponent(typeof(GridLayoutGroup))]
public class TELROZOActivePowerups : MonoBehaviour
{
	public UIPowerupIcons icons;
	public float height = 220f;
	public float hero_side = -80f;

	TELROZOCharacterBase owner;
	Vector3 offset;

	public void SetOffset(TELROZOCharacterBase character, bool is_hero, float y_offset)
	{
		owner = character;
		// For example, a hero with y_offset 30 gets an offset of (-80, 250).
		offset = new Vector3(is_hero ? hero_side : 0f, height + y_offset);
	}

	void LateUpdate()
	{
		if (owner)
		{
			transform.position = owner.transform.position + offset;
		}
	}

	public void SpawnPowerupView(TELROZOSpecialEffects effect)
	{
		TELROZOPowerupView view = Instantiate(Resources.Load<TELROZOPowerupView>("Prefabs/PowerupView"));
		view.transform.SetParent(transform, false);
		view.icon.sprite = icons.FetchSprite(effect.powerup);
		view.SetCounterText(effect.active_for);
		effect.powerup_view = view;
	}
}
