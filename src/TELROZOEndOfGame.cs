/*
 * Shows the end-of-game screen: it records completion and sets the localized text. It then plays
 * the intro movie and fades the overlay out before offering a return to the main menu.
 */
using GAME;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TELROZOEndOfGame : MonoBehaviour
{
	public TextMeshProUGUI the_text;
	public Image the_overlay;
	public float fade_speed = 0.75f;
	bool fade_in;
	Color overlay_color;
	void Start()
	{
		TELROZOAchievements.CompleteTheGame();
		the_text.text = DB.COPY["end_of_game_screen"].copy;
		Handheld.PlayFullScreenMovie("Intro_Small.mp4", Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFit);
		overlay_color = the_overlay.color;
		fade_in = true;
		TELROZOGoogleAnalithics.LogScreen("Game Complete");
	}
	void Update()
	{
		if(fade_in)
		{
			// At the default speed of 0.75 per second, a fully opaque overlay clears in about 1.33
			// seconds. The overlay is then disabled and the fade stops.
			overlay_color.a -= Time.deltaTime * fade_speed;
			if(overlay_color.a < 0)
				overlay_color.a = 0;
			if(overlay_color.a == 0)
			{
				the_overlay.enabled = false;
				fade_in = false;
			}
			the_overlay.color = overlay_color;
		}
	}
	public void LoadMainMenu()
	{
		// The flag is set before the load scene opens so that it can route to the main menu.
		TELROZOLevel.load_main_menu = true;
		SceneManager.LoadScene(eTELROZOLevelNames._2_LoadScene.ToString());
	}
}
