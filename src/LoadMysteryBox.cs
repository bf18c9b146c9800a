using UnityEngine;

public class LoadMysteryBox : MonoBehaviour {

	void Update () {
		if (Input.GetKeyDown(KeyCode.Space)) {
			PopupMysteryGiftReceive p = PopupMysteryGiftReceive.SpawnInstance();
			p.transform.SetParent(transform);
		}
	}

}
