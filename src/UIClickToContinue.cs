using System.Collections;
using UnityEngine;

// The "tap to continue" hint that dialogue lines show or hide at a place after a delay.
public class UIClickToContinue : MonoBehaviour
{
	static UIClickToContinue _instance;

	public GameObject label;

	public static UIClickToContinue SpawnInstance
	{
		get
		{
			if (null == _instance)
			{
				_instance = Instantiate(Resources.Load<UIClickToContinue>("Prefabs/ClickToContinue"));
			}
			return _instance;
		}
	}

	void Awake()
	{
		label.SetActive(false);
	}

	public void ShowText(Vector3 position, bool show, float delay)
	{
		StopAllCoroutines();
		StartCoroutine(_ShowText(position, show, delay));
	}

	IEnumerator _ShowText(Vector3 position, bool show, float delay)
	{
		yield return new WaitForSeconds(delay);
		label.transform.localPosition = position;
		label.SetActive(show);
	}
}
