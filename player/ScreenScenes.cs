// The prefabs of the battle's screens: victory results, dialogue bubble, game over, level-up, Shamus.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	static partial void AddScreens()
	{
		// The results' three stars, each with its sound, pointing back at the screen.
		prefabs["Screens/LevelVictory"] = c =>
		{
			if (!(c is TELROZOLevelVictory v)) return;
			v.continue_button.SetActive(false);
			v.rewards_banner_object.AddComponent<Animator>();
			v.coins_counter_id = "COIN";
			v.stars = new TELROZOStarAward[3];
			for (int i = 0; i < 3; i++)
			{
				TELROZOStarAward star = v.stars[i] = Resources.Load<TELROZOStarAward>("Screens/LevelVictory/Star" + i);
				star.transform.SetParent(v.transform, false);
				star.gameObject.AddComponent<AudioSource>();
				star.victory_screen = Use(star.victory_screen, v);
			}
		};
		// The answer buttons of a choice.
		prefabs["Prefabs/DialogueBubble"] = c =>
		{
			if (!(c is TELROZODialogueBubble b)) return;
			for (int i = 0; i < 3; i++)
			{
				TELROZODialogueButton answer = Resources.Load<TELROZODialogueButton>("Prefabs/DialogueBubble/Answer" + i);
				answer.transform.SetParent(b.transform, false);
				answer.index = i;
			}
		};
		// Shamus's arrow, which takes the alpha of what it points at.
		prefabs["Prefabs/ShamusGlobal"] = c => { if (c is TELROZOShamusDialogue s) s.arrow.gameObject.AddComponent<Image>(); };
	}
}
