/*
 * Numbers every WMapArea under this object, including inactive ones, as levels 0, 1, 2 and on in
 * hierarchy order, only when Awake runs in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MapNodeNumber : MonoBehaviour {

	private WMapArea[] existing;


	
	void Awake () {
		NumberMapAreas();
	}
	
	private void NumberMapAreas() {
        // Returns during play, so the levels set while editing are left unchanged.
        if (Application.isPlaying)
        {
			return;
        }
			
		existing = GetComponentsInChildren<WMapArea>(true);
			
		for (int i=0; i<existing.Length; i++) {
			existing [i].level = i;
		}
	}
}
