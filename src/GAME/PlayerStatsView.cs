/*
 * Shows the hero's health and remaining moves by reading TELROZOCharacterHero's static values;
 * callers reach it through Instance, which is set in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GAME
{
	// The hero's HUD: health bar and text, and the moves left (MovesShield).
	public class PlayerStatsView : MonoBehaviour
	{
		public static PlayerStatsView Instance;

		public Slider health_bar;
		public Text health_text;
		public Text moves_text;

		void Awake()
		{
			Instance = this;
		}

		public void updateHealthDisplay()
		{
			health_bar.maxValue = TELROZOCharacterHero.TotalHealth;
			health_bar.value = TELROZOCharacterHero.currentHeroHealth;
			health_text.text = TELROZOCharacterHero.currentHeroHealth + "/" + TELROZOCharacterHero.TotalHealth;
		}

		public void incrementHealth(float amount)
		{
			// The cast truncates toward zero, so 2.9 adds 2 and -2.9 subtracts 2.
			TELROZOCharacterHero.currentHeroHealth += (int)amount;
			updateHealthDisplay();
		}

		public void SetMoves(int moves)
		{
			moves_text.text = moves.ToString();
		}
	}
}
