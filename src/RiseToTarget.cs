using System.Collections;
using UnityEngine;

// Floating text or item: flies to target_pos (or rises when none is given) in time_to_target seconds,
// shrinking from starting_scale, then goes away.
public class RiseToTarget : MonoBehaviour
{
	public Vector2 target_pos;
	public float time_to_target = 1f;
	public float starting_scale = 1f;
	public float rise = 50f;

	IEnumerator Start()
	{
		Vector3 from = transform.position;
		Vector3 to = (Vector2.zero == target_pos) ? from + new Vector3(0, rise) : new Vector3(target_pos.x, target_pos.y, from.z);
		for (float t = 0; t < time_to_target; t += Time.deltaTime)
		{
			transform.position = Vector3.Lerp(from, to, t / time_to_target);
			transform.localScale = Vector3.one * Mathf.Lerp(starting_scale, 1f, t / time_to_target);
			yield return null;
		}
		Destroy(gameObject);
	}
}
