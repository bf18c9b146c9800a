/*
 * Runs the language selection screen while preloading the next scene in the background. Start
 * registers for the back event and starts an async load of level_to_load with activation held
 * back; ReturnToMainMenu, reached through the back button, saves the inventory, fades out, logs
 * the chosen language and after one second waits for the preload before letting the scene
 * activate. UpdateLanguage refreshes the title's font, material and text from DTranslation.
 */
using System.Collections;
using GAF;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TELROZOLanguageScreen : MonoBehaviour, IBackButton
{
	public TextMeshProUGUI title;

	public static TELROZOLanguageScreen instance;

	private bool levelLoaded = false;
	private AsyncOperation async;

	public eTELROZOLevelNames level_to_load = eTELROZOLevelNames._1_WorldMap;
	public mbsScreenFader fader;

	public eBackButtonFocus Focus;

	void Start ()
	{
		TELROZOLevel.load_main_menu = true;
		TELROZOLevel.auto_open_options = false;

		if (instance == null) instance = this;

		RegisterBackButton();

		StartCoroutine("load");
		TELROZOGoogleAnalithics.LogScreen("Language Page");
	}

	IEnumerator load() {
		Debug.LogWarning ("ASYNC LOAD STARTED - DO NOT EXIT PLAY MODE UNTIL SCENE LOADS... UNITY WILL CRASH");
		async = SceneManager.LoadSceneAsync(level_to_load.ToString());	
		async.allowSceneActivation = false;
		// With activation held back, Unity stops progress at 0.9 and isDone stays false, so 0.9
		// marks the scene as ready.
		while (!async.isDone && async.progress < 0.9f) {
			Debug.Log (async.progress);
			yield return null;
		}
		levelLoaded = true;
		Debug.LogWarning ("LEVEL LOADED ");
		yield break;
	}

	public void ReturnToMainMenu() 
	{
		UnregisterBackButton();
		Inventory.SaveInventory ();
		fader.FadeOut ();

		// Invoked by name, so renaming ShowLevel breaks this call without a compile error.
		Invoke ("ShowLevel", 1);

		TELROZOGoogleAnalithics.CreateSettingsEvent (eGALabels.LanguageID, Inventory.Language, DTranslation.LanguageName ((DTranslation.eLanguage)Inventory.Language).ToString ());
	}

	public void ShowLevel() 
	{
		Debug.Log ("Show Level Called " + Time.realtimeSinceStartup);
		StartCoroutine ("ShowLevelCoroutine");
	}

	public void UpdateLanguage() 
	{
		Debug.Log ("Updating Langiage to " + DTranslation.language);
		title.font = DTranslation.normalFont;
		title.fontMaterial = DTranslation.getStyle(DTranslation.language, DTranslation.TextStyle.TextGoldHeader);
		title.text = DB.COPY.options_button_language.copy;
	}

	private IEnumerator ShowLevelCoroutine() 
	{
		while(!levelLoaded) {
			yield return null;
		}
		Debug.Log ("Show Level " + Time.realtimeSinceStartup);
		async.allowSceneActivation = true;
	}

	public void RegisterBackButton()
	{
		BackButtonScanner.current_focus = Focus;
		TELROZOEvents.Instance.onBackEvent += BackButtonResponse;
	}

	public void UnregisterBackButton()
	{
		if (null != TELROZOEvents.Instance) TELROZOEvents.Instance.onBackEvent -= BackButtonResponse;
	}

	public void BackButtonResponse()
	{
		// Responds only while this screen's Focus holds the back button focus, so a popup that
		// takes focus blocks it.
		if (BackButtonScanner.current_focus == Focus) ReturnToMainMenu();
	}

}
