/*
 * Pauses play when the app goes to the background or OnPause is called, unless the game is over,
 * already paused or the mystery gift popup has focus; Update disables the button once the game is
 * over.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseButton : MonoBehaviour
{
	public static PauseButton Instance;
	public Button button;
	public eBackButtonFocus Focus;

	public static bool force_visible = false;

	void OnApplicationPause(bool pause)
	{
		if (pause) OnPause();
	}

	public void OnPause()
	{
		if (TELROZOLevel.isGameOver || TELROZOLevel.isPaused || BackButtonScanner.current_focus == eBackButtonFocus.MysteryGiftPopup) return;

		TELROZOLevel.isPaused = true;

		TELROZOPauseWindow.SpawnInstance (false);

		TELROZOAudioLoader.Instance.Play("PAUSE", 0);

		BOARD.GKSBOARDSTATE.Instance.HideClue ();
	}

	void Start()
	{
		Instance = this;
		force_visible = false;
	}

	void Update()
	{
		button.interactable = !TELROZOLevel.isGameOver;
	}
}
