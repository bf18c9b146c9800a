using UnityEngine;

[ExecuteInEditMode]
public class MatchLevelNames : MonoBehaviour
{
	public WMapArea map_area;

	// Use this for initialization
	void Start () {
		base.name = "Level_" + map_area.level;
	}
}
