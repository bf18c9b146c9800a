/*
 * Start records the single instance and subscribes to the multiply power-up events; OnDestroy
 * unsubscribes only if the events object still exists. Enabling scans every non-null grid tile.
 * Disabling repools only the glows of that element, so glows of other elements stay. The static
 * methods need Start to have run, since they use _instance.
 */
using UnityEngine;

// Puts a glow (UITileSpecialEffect) on the tiles of an element while a multiply power-up of that element is on,
// and keeps the unused glows as its own inactive children.
public class UITileSpecialEffectManager : MonoBehaviour
{
	static UITileSpecialEffectManager _instance;

	void Start()
	{
		_instance = this;
		TELROZOEvents.Instance.onMultiplyPowerupEnabled += OnMultiplyPowerupEnabled;
		TELROZOEvents.Instance.onMultiplyPowerupDisabled += OnMultiplyPowerupDisabled;
	}

	void OnDestroy()
	{
		if (null == TELROZOEvents.Instance)
		{
			return;
		}
		TELROZOEvents.Instance.onMultiplyPowerupEnabled -= OnMultiplyPowerupEnabled;
		TELROZOEvents.Instance.onMultiplyPowerupDisabled -= OnMultiplyPowerupDisabled;
	}

	void OnMultiplyPowerupEnabled(DBTypes.POWERUPS.eElement element)
	{
		foreach (TELROZOTile tile in TELROZOJewelsPanel.grid)
		{
			if (null != tile)
			{
				OnMultiplyPowerupEnabledTest(tile, element);
			}
		}
	}

	void OnMultiplyPowerupDisabled(DBTypes.POWERUPS.eElement element)
	{
		foreach (TELROZOTile tile in TELROZOJewelsPanel.grid)
		{
			if (null != tile && null != tile.special_effect && tile.special_effect.element == element)
			{
				Repool(tile.special_effect);
			}
		}
	}

	public static void OnMultiplyPowerupEnabledTest(TELROZOTile tile, DBTypes.POWERUPS.eElement element)
	{
		// A tile that already glows, or whose type ID differs from the element's name, is skipped,
		// so no tile ever holds two glows.
		if (null != tile.special_effect || tile.tile_type.ID != element.ToString())
		{
			return;
		}
		// A pooled glow, the first child, is reused when any exists; otherwise a new one is loaded
		// from Resources.
		UITileSpecialEffect effect = (_instance.transform.childCount > 0)
			? _instance.transform.GetChild(0).GetComponent<UITileSpecialEffect>()
			: Instantiate(Resources.Load<UITileSpecialEffect>("Prefabs/TileSpecialEffect"));
		effect.tile = tile;
		effect.element = element;
		effect.transform.SetParent(tile.transform, false);
		effect.gameObject.SetActive(true);
		tile.special_effect = effect;
	}

	public static void Repool(UITileSpecialEffect effect)
	{
		// Clearing the tile's reference lets that tile receive a new glow later.
		effect.tile.special_effect = null;
		effect.tile = null;
		effect.gameObject.SetActive(false);
		effect.transform.SetParent(_instance.transform, false);
	}
}
