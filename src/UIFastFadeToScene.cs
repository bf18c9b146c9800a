using UnityEngine;
using UnityEngine.SceneManagement;

// The world map's quick fade out of a store (magic shop, armoury): hides the store, then goes on to the
// loading scene when a level was chosen, else fades back in (reopening the level start if asked).
public class UIFastFadeToScene : MonoBehaviour
{
	public static UIFastFadeToScene Instance;
	public mbsScreenFader fader;

	void Awake()
	{
		Instance = this;
	}

	public void LeaveStore(bool reopen_level_start)
	{
		fader.onFadedOut = () => StoreLeft(reopen_level_start);
		fader.FadeOut();
	}

	void StoreLeft(bool reopen_level_start)
	{
		fader.onFadedOut = null;
		if (HPowerup._instance && HPowerup._instance.gameObject.activeSelf)
		{
			HPowerup._instance.gameObject.SetActive(false);
		}
		else if (HEquipment.Instance.gameObject.activeSelf)
		{
			HEquipment.Instance.HideHero();
			HEquipment.Instance.gameObject.SetActive(false);
		}

		if (TELROZOLevelLoader.level_to_load != eTELROZOLevelNames._1_WorldMap)
		{
			SceneManager.LoadScene(eTELROZOLevelNames._2_LoadScene.ToString());
			return;
		}
		if (reopen_level_start && WMap.auto_open_map >= 0 && !GKSSLevelStart.IsOpen)
		{
			TELROZOEvents.OnSelectScene(eTELROZOLevelNames._4_LevelStart);
		}
		fader.FadeIn();
	}
}
