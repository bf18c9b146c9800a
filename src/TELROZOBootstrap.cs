/*
 * Runs the startup sequence: it initializes purchases, language and achievements, and fades the
 * three logos in together. On the first launch it also fades them out, clears and saves the
 * first-intro flag, shows the loading text and darkens the panel. It then loads the world map
 * scene asynchronously.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class TELROZOBootstrap : MonoBehaviour
{
	public GameObject loadingText;
	public Image panel;
	public Image company_logo;
	public Image gaf_logo;
	public Image pesto_logo;

	AsyncOperation async;

	void Start()
	{
		GKSIAPAndroid.init();
		DTranslation.SetLanguage(false, DTranslation.eLanguage.en);
		StartCoroutine(ShowLogo());
		AchievementManager.Initialize();
	}

	IEnumerator ShowLogo()
	{
		Color c = company_logo.color;
		// The loop checks the logo alpha, and c.a is clamped at 1, so the fade-in ends after about
		// one second.
		while(company_logo.color.a < 1)
		{
			c.a += Time.deltaTime;
			if(c.a > 1)
				c.a = 1;
			company_logo.color = c;
			gaf_logo.color = c;
			pesto_logo.color = c;
			yield return new WaitForEndOfFrame();
		}
		if(Inventory.FirstIntroMessage)
		{
			yield return new WaitForSeconds(2.0f);
			while(company_logo.color.a > 0)
			{
				// Fading out at half speed takes about two seconds from full opacity.
				c.a -= Time.deltaTime * 0.5f;
				if(c.a < 0)
					c.a = 0;
				company_logo.color = c;
				gaf_logo.color = c;
				pesto_logo.color = c;
				yield return new WaitForEndOfFrame();
			}
			// Saving the cleared flag makes later launches go straight from the fade-in to the
			// scene load.
			Inventory.FirstIntroMessage = false;
			Inventory.SaveInventory();
			yield return new WaitForSeconds(0.5f);
			
			loadingText.SetActive(true);
			
			float progress = 0f;
			// progress rises by 0.5 per second, so the panel reaches black after about two
			// seconds. Color.Lerp clamps progress at 1, which yields exactly black and ends the
			// loop.
			while(panel.color != Color.black)
			{
				panel.color = Color.Lerp(Color.white, Color.black, progress);
				progress += Time.deltaTime * 0.5f;
				yield return new WaitForEndOfFrame();
			}
			yield return new WaitForSeconds(2.0f);
		}

		async = SceneManager.LoadSceneAsync(eTELROZOLevelNames._1_WorldMap.ToString());
		yield return async;
	}
}
