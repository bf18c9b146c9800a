/*
 * Only while playing, records the world position of every HEquipmentItem under this object,
 * including inactive ones, as one instance node each in a CML document. The document is saved to
 * Assets/Resources/node_positions.txt. Outside play mode Awake writes nothing.
 */
using UnityEngine;

public class MapNodeUpdater : MonoBehaviour {

	public HEquipmentItem new_prefab;

	private HEquipmentItem[] existing;
	
	void Awake () {
		Debug.Log ("Fiding duplicates");
		SaveNodePositions();
	}
	
	private void SaveNodePositions() {
        if (Application.isPlaying)
        {
			MBS.CML document = new MBS.CML(string.Empty);
			document.ImbedCMLData();	
			
			existing = GetComponentsInChildren<HEquipmentItem> (true);
			
			for (int i=0; i<existing.Length; i++) {
				// The position is stored as the text that Vector3.ToString produces.
				document.AddNode("instance", string.Format("position={0}", existing[i].transform.position.ToString()));
			}
			document.SaveFile("Assets/Resources/node_positions.txt", true);
        }
	}
}
