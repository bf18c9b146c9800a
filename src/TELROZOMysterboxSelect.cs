using UnityEngine;
using UnityEngine.EventSystems;

// The mystery box on the world map: once its timer has run out a gift is owed, and a tap opens it
// (PopupMysteryGiftReceive) and starts the timer to the next one.
public class TELROZOMysterboxSelect : MonoBehaviour, IPointerClickHandler
{
	public static bool gift_owed;
	public int gift_interval = 14400;
	public string locked_sound = "MYSTERYLOCKED";

	void Update()
	{
		gift_owed = Inventory.MysteryTimer <= GKSNTP.Instance.CurrentTime;
	}

	public void OnPointerClick(PointerEventData data)
	{
		if (!gift_owed)
		{
			TELROZOAudioLoader.Instance.Play(locked_sound);
			return;
		}
		gift_owed = false;
		Inventory.MysteryTimer = GKSNTP.Instance.CurrentTime + gift_interval;
		PopupMysteryGiftReceive gift = PopupMysteryGiftReceive.SpawnInstance();
		gift.transform.SetParent(GameObject.Find("PreGamePopups").transform);
	}
}
