/*
 * Loads the window from Resources under the overlay canvas. Either button clears
 * TELROZOLevel.isPaused and destroys the window; fleeing also ends any Shamus conversation before
 * raising the flee event.
 */
using UnityEngine;

// The pause screen of a battle: continue, or flee back to the map.
public class TELROZOPauseWindow : MonoBehaviour
{
	public GameObject flee_button;

	public static TELROZOPauseWindow SpawnInstance(bool hide_flee)
	{
		TELROZOPauseWindow window = Instantiate(Resources.Load<TELROZOPauseWindow>("Screens/PauseWindow"));
		window.transform.SetParent(GameObject.Find("OverlayCanvas").transform, false);
		window.flee_button.SetActive(!hide_flee);
		return window;
	}

	public void OnContinue()
	{
		TELROZOAudioLoader.Instance.Play("CONT");
		TELROZOLevel.isPaused = false;
		Destroy(gameObject);
	}

	public void OnFlee()
	{
		TELROZOAudioLoader.Instance.Play("QUITFROMPAUSE");
		TELROZOLevel.isPaused = false;
		// The conversation is ended only when one exists, and before the flee event fires.
		if (null != TELROZOShamusDialogue.Instance) TELROZOShamusDialogue.Instance.EndConversation();
		TELROZOEvents.OnFlee();
		Destroy(gameObject);
	}
}
