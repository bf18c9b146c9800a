using System.Collections;
using UnityEngine;

// The victory banner of a won battle; after show_for seconds it leads on to the results (TELROZOLevelVictory).
public class VictoryScreen : MonoBehaviour
{
	public float show_for = 2.5f;

	IEnumerator Start()
	{
		TELROZOAudioLoader.Instance.Play("VICTORY");
		yield return new WaitForSeconds(show_for);
		TELROZOEvents.OnShowResults();
		Destroy(gameObject);
	}
}
