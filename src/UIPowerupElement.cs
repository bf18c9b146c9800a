/*
 * SpawnInstance clones the owner's prefab and records the slot id and owner. SetSelected fills or
 * clears the slot, and selectable is set to the inverse, so only a filled slot acts on taps.
 * BuyOneItem raises the stock by one. A tap lowers the stock, calls Inventory.Pay with the negated
 * cost and, once the stock reaches zero, asks the owner to remove the slot by its id.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

// One of the four loadout slots of the magic shop: the power-up in it and its stock. A tap gives one
// back for its price; the last one empties the slot.
public class UIPowerupElement : MonoBehaviour, IPointerClickHandler
{
	[System.NonSerialized]
	public DBTypes.POWERUPS powerup;
	[System.NonSerialized]
	public bool selectable = true;
	public Image icon;
	public TextMeshProUGUI description;
	public TextMeshProUGUI counter;

	int id;
	HPowerup owner;

	public static UIPowerupElement SpawnInstance(int id, HPowerup owner, Transform parent)
	{
		UIPowerupElement element = Instantiate(owner.elements_prefab);
		element.id = id;
		element.owner = owner;
		element.transform.SetParent(parent, false);
		return element;
	}

	public void SetSelected(bool selected, Sprite sprite, DBTypes.POWERUPS p)
	{
		selectable = !selected;
		powerup = p;
		icon.sprite = sprite;
		description.text = selected ? p.Name : string.Empty;
		counter.text = selected ? Inventory.Stock.Int(p.ID).ToString() : "0";
	}

	public void BuyOneItem()
	{
		Inventory.Stock.Seti(powerup.ID, Inventory.Stock.Int(powerup.ID) + 1);
		counter.text = Inventory.Stock.Int(powerup.ID).ToString();
	}

	public void RefreshCoins()
	{
		TELROZOEvents.OnGoldUpdated(Inventory.Coins);
	}

	public void OnPointerClick(PointerEventData data)
	{
		if (selectable)
		{
			return;
		}
		// With a stock of 1, left becomes 0, so the else branch removes the slot instead of
		// showing a count of 0.
		int left = Inventory.Stock.Int(powerup.ID) - 1;
		Inventory.Pay(-powerup.Cost());
		Inventory.Stock.Seti(powerup.ID, left);
		TELROZOAudioLoader.Instance.Play(owner.unequip_sound);
		if (left > 0)
		{
			counter.text = left.ToString();
		}
		else
		{
			owner.RemoveItemFromTheTop(id);
		}
	}
}
