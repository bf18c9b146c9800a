using UnityEngine;
using UnityEngine.EventSystems;

// Tutorial card over Shamus in the armoury: tapping it buys the rusty sword's next level and lets Shamus go on.
public class UIUpgradeRustyBlade : MonoBehaviour, IPointerClickHandler
{
	public static UIUpgradeRustyBlade SpawnInstance()
	{
		return Instantiate(Resources.Load<UIUpgradeRustyBlade>("Prefabs/UpgradeRustyBlade"));
	}

	public void OnPointerClick(PointerEventData data)
	{
		DBTypes.WEAPONS blade = DB.WEAPONS.RUSTYSWORD;
		if (Inventory.PayOrDoIAP(blade.upgradeCostAmount[blade.Level() - 1]))
		{
			blade.Upgrade();
			TELROZOAudioLoader.Instance.Play("UPGRADE");
			HEquipment.Instance.ShowUpdatedStats();
			HEquipment.Instance.SetMode(eEquipmentMode.Upgrade);
			Inventory.SaveInventory();
		}
		transform.parent.GetComponent<TELROZOShamusDialogue>().Speak(-3);
		Destroy(gameObject);
	}
}
