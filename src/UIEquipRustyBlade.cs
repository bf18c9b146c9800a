using UnityEngine;
using UnityEngine.EventSystems;

// Tutorial card over Shamus in the armoury: tapping it equips the rusty sword and lets Shamus go on.
public class UIEquipRustyBlade : MonoBehaviour, IPointerClickHandler
{
	static UIEquipRustyBlade _instance;

	public static UIEquipRustyBlade Instance
	{
		get
		{
			if (null == _instance)
			{
				_instance = Instantiate(Resources.Load<UIEquipRustyBlade>("Prefabs/EquipRustyBlade"));
			}
			return _instance;
		}
	}

	public void OnPointerClick(PointerEventData data)
	{
		HEquipment.equipped_weapon = DB.WEAPONS.RUSTYSWORD;
		HEquipment.Instance.BroadcastMessage("__equipPowerup", HEquipment.equipped_weapon);
		HEquipment.Instance.ShowUpdatedStats();
		TELROZOAudioLoader.Instance.Play("EQUIP");
		transform.parent.GetComponent<TELROZOShamusDialogue>().Speak(-3);
		Destroy(gameObject);
	}
}
