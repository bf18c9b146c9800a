using System.Collections;
using UnityEngine;

// Coins flying one after the other from a place (spread by randomize) to a target; each landing and the end are reported.
public class UICoinShower : MonoBehaviour
{
	public float flight_time = 0.3f;

	public static void SpawnInstance(Vector3 from, Vector3 target, Vector3 randomize, System.Action onCoin, System.Action onDone, int count)
	{
		UICoinShower shower = Instantiate(Resources.Load<UICoinShower>("Prefabs/CoinShower"));
		shower.StartCoroutine(shower.Shower(from, target, randomize, onCoin, onDone, count));
	}

	IEnumerator Shower(Vector3 from, Vector3 target, Vector3 randomize, System.Action onCoin, System.Action onDone, int count)
	{
		for (int i = 0; i < count; i++)
		{
			RiseToTarget coin = Instantiate(Resources.Load<RiseToTarget>("Prefabs/Coin"));
			coin.transform.SetParent(transform, false);
			coin.transform.position = from + new Vector3(Random.Range(-randomize.x, randomize.x), Random.Range(-randomize.y, randomize.y));
			coin.target_pos = target;
			coin.time_to_target = flight_time;
			yield return new WaitForSeconds(flight_time);
			onCoin();
		}
		TELROZOAudioLoader.Instance.Play("POSTCOINSHOWER");
		onDone();
		Destroy(gameObject);
	}
}
