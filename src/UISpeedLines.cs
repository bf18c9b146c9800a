using UnityEngine;

// A hint arrow over one board cell, hidden until shown.
public class UISpeedLines : MonoBehaviour
{
	public static UISpeedLines SpawnInstance(Transform parent, int col, int row)
	{
		UISpeedLines lines = Instantiate(Resources.Load<UISpeedLines>("Prefabs/SpeedLines"));
		lines.transform.SetParent(parent, false);
		lines.transform.localPosition = TELROZOJewelsPanel.getPositionOfGridLocation(col, row);
		lines.gameObject.SetActive(false);
		return lines;
	}
}
