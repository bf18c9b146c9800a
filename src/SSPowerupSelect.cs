using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;

// A power-up card of the magic shop; a tap buys one into the loadout (HPowerup.Equip).
public class SSPowerupSelect : MonoBehaviour, IPointerClickHandler
{
	[System.NonSerialized]
	public HPowerup element_group;
	public Image icon;
	public TextMeshProUGUI title;
	public TextMeshProUGUI cost;
	DBTypes.POWERUPS powerup;

	public void ShowPowerupInfo(DBTypes.POWERUPS p)
	{
		powerup = p;
		icon.sprite = element_group.powerup_icons.FetchSprite(p);
		title.text = p.Name;
		cost.text = string.Format("{0:N0}", p.Cost());
	}

	public void Equip()
	{
		element_group.Equip(powerup, icon.sprite);
	}

	public void OnPointerClick(PointerEventData data)
	{
		Equip();
	}
}
