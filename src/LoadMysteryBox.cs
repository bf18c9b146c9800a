/*
 * Each press of Space spawns a new mystery-gift popup as a child of this object, so repeated
 * presses stack several popups.
 */
using UnityEngine;

public class LoadMysteryBox : MonoBehaviour {

	void Update () {
		if (Input.GetKeyDown(KeyCode.Space)) {
			PopupMysteryGiftReceive popup = PopupMysteryGiftReceive.SpawnInstance();
			popup.transform.SetParent(transform);
		}
	}

}
