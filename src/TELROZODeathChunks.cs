/*
 * Start builds one Image child per name, each with a random launch velocity. It then steps gravity
 * on all of them every frame for life seconds and destroys the whole object; an empty list just
 * waits out life.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

// Pieces of a killed enemy flying apart: one chunk per sprite the enemy names (DeathChunks/<name>), thrown up,
// falling, then gone.
public class TELROZODeathChunks : MonoBehaviour
{
	public string[] death_chunks_to_use;
	public float life = 1.5f;
	public float gravity = -900f;

	IEnumerator Start()
	{
		int count = death_chunks_to_use.Length;
		Transform[] chunks = new Transform[count];
		Vector3[] velocity = new Vector3[count];
		for (int i = 0; i < count; i++)
		{
			Image chunk = new GameObject(death_chunks_to_use[i]).AddComponent<Image>();
			chunk.sprite = Resources.Load<Sprite>("DeathChunks/" + death_chunks_to_use[i]);
			chunk.transform.SetParent(transform, false);
			chunks[i] = chunk.transform;
			// With gravity -900, a chunk launched upward at 600 peaks after about 0.67 s.
			velocity[i] = new Vector3(Random.Range(-300f, 300f), Random.Range(300f, 600f));
		}
		for (float t = 0; t < life; t += Time.deltaTime)
		{
			for (int i = 0; i < count; i++)
			{
				velocity[i].y += gravity * Time.deltaTime;
				chunks[i].localPosition += velocity[i] * Time.deltaTime;
			}
			yield return null;
		}
		Destroy(gameObject);
	}
}
