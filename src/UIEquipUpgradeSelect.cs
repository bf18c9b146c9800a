/*
 * Selecting a tab deselects the other through HEquipment's two button fields. The flags let
 * callers select a tab without switching page or without playing a sound.
 */
using UnityEngine;
using UnityEngine.EventSystems;

// One of the two tabs of the armoury (HEquipment.equip_button / upgrade_button); selecting one shows its page.
public class UIEquipUpgradeSelect : MonoBehaviour, IPointerClickHandler
{
	public GameObject selected_obj;
	public string select_sound = "GENERICSELECT";

	public void OnSelected(bool selected, bool show_page, bool play_sound)
	{
		selected_obj.SetActive(selected);
		if (!selected)
		{
			return;
		}
		HEquipment equipment = HEquipment.Instance;
		bool equip = this == equipment.equip_button;
		(equip ? equipment.upgrade_button : equipment.equip_button).OnSelected(false, false, false);
		if (show_page)
		{
			equipment.SetMode(equip ? eEquipmentMode.Equip : eEquipmentMode.Upgrade);
		}
		if (play_sound)
		{
			TELROZOAudioLoader.Instance.Play(select_sound);
		}
	}

	public void OnPointerClick(PointerEventData data)
	{
		OnSelected(true, true, true);
	}
}
