using UnityEngine;

// A level's background. While the wave walks in the battle sets amount_moved, the distance the world moves this
// frame; the layers (children, the front ones faster) scroll by it and it goes back to 0 for the next frame.
public class TELROZOParalaxController : MonoBehaviour
{
	public static float amount_moved;

	void LateUpdate()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).Translate(-amount_moved * (i + 1) / transform.childCount, 0f, 0f);
		}
		amount_moved = 0;
	}
}
