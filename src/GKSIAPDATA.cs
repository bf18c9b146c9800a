using UnityEngine;
using TMPro;

// The labels and buttons of one coin pack in the coin store.
[System.Serializable]
public class GKSIAPDATA
{
	public TextMeshProUGUI price;
	public TextMeshProUGUI price_locked;
	public TextMeshProUGUI label_text;
	public TextMeshProUGUI reward_text;
	public GameObject ribbon;
	public GameObject disabled_button;
}
