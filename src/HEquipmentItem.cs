/*
 * Turns taps on one armoury card into actions, and item must be set before ShowItemInfo stores the
 * page mode and fills the labels. A tap on a weapon not owned charges its cost. On the upgrade
 * page a tap charges the next level's cost; otherwise it equips the weapon. A failed charge
 * returns with nothing changed, and each completed tap or sale ends in Refresh, which redraws the
 * cards, stats and page, then saves the inventory.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

// A weapon card of the armoury. A tap buys the weapon (not owned), equips it (equip page) or upgrades
// it (upgrade page); the sell button sells it back.
public class HEquipmentItem : MonoBehaviour, IPointerClickHandler
{
	[System.NonSerialized]
	public DBTypes.WEAPONS item;
	public GameObject buy_obj;
	public GameObject sell_obj;
	public GameObject equipped_obj;
	public Image icon;
	public TextMeshProUGUI name_text;
	public TextMeshProUGUI level_text;
	public TextMeshProUGUI price_text;
	public string buy_sound = "BUY";
	public string sell_sound = "SELL";
	public string upgrade_sound = "UPGRADE";
	public string equip_sound = "EQUIP";

	eEquipmentMode mode;

	public bool HasWeapon
	{
		get { return Inventory.Weapons.Int(item.ID) > 0; }
	}

	bool CanUpgrade
	{
		get { return HasWeapon && item.Level() < item.MaxLevel; }
	}

	public void ShowSellButton(bool show)
	{
		sell_obj.SetActive(show);
	}

	public void ShowItemInfo(eEquipmentMode mode)
	{
		this.mode = mode;
		name_text.text = item.Name;
		level_text.text = item.Level().ToString();
		icon.sprite = null;
		foreach (Sprite s in HEquipment.Instance.weapon_icons)
		{
			if (s.name == item.ID) icon.sprite = s;
		}
		if (mode == eEquipmentMode.Upgrade)
		{
			// Index Level()-1 is the cost of the next level. For example, Rusty Sword at level 2
			// shows 1000 with the culture's group separator; at MaxLevel the price is blank.
			price_text.text = CanUpgrade ? string.Format("{0:N0}", item.upgradeCostAmount[item.Level() - 1]) : string.Empty;
		}
		else
		{
			price_text.text = HasWeapon ? string.Empty : string.Format("{0:N0}", item.cost);
		}
	}

	public void __equipPowerup(DBTypes.WEAPONS equipped)
	{
		equipped_obj.SetActive(item == equipped);
	}

	public void OnPointerClick(PointerEventData data)
	{
		if (!HasWeapon)
		{
			if (!Inventory.PayOrDoIAP(item.cost))
			{
				return;
			}
			item.Unlock();
			TELROZOAudioLoader.Instance.Play(buy_sound);
		}
		else if (mode == eEquipmentMode.Upgrade)
		{
			if (!CanUpgrade || !Inventory.PayOrDoIAP(item.upgradeCostAmount[item.Level() - 1]))
			{
				return;
			}
			item.Upgrade();
			TELROZOAudioLoader.Instance.Play(upgrade_sound);
		}
		else
		{
			HEquipment.equipped_weapon = item;
			TELROZOAudioLoader.Instance.Play(equip_sound);
		}
		Refresh();
	}

	public void Sell()
	{
		item.Sell();
		TELROZOAudioLoader.Instance.Play(sell_sound);
		Refresh();
	}

	void Refresh()
	{
		HEquipment equipment = HEquipment.Instance;
		// BroadcastMessage calls __equipPowerup on every component below HEquipment that has it,
		// so each card compares itself with the equipped weapon.
		equipment.BroadcastMessage("__equipPowerup", HEquipment.equipped_weapon);
		equipment.ShowUpdatedStats();
		equipment.SetMode(equipment.state);
		Inventory.SaveInventory();
	}
}
