/*
 * Ties the current wave's enemies to fixed HUD slots. LoadHealthBars fills shown by position from
 * TELROZOLevel.currentWaveEnemies and sets each slot's visibility, bar and counter. The other
 * methods look an enemy up in shown and touch only its slot, doing nothing for an enemy not
 * recorded there.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

// The enemies' HUD: for each enemy of the wave a health bar (Enemy1Bar, Enemy2Bar) with its moves-until-attack counter.
public class EnemyStatsView : MonoBehaviour
{
	public static EnemyStatsView Instance;

	public Slider[] health_bars = new Slider[2];
	public Text[] moves_texts = new Text[2];

	/// <summary>
	/// Holds null for an empty slot so that list positions stay equal to slot indexes.
	/// </summary>
	List<TELROZOCharacterEnemy> shown = new List<TELROZOCharacterEnemy>();

	void Awake()
	{
		Instance = this;
	}

	public void LoadHealthBars()
	{
		shown.Clear();
		for (int i = 0; i < health_bars.Length; i++)
		{
			TELROZOCharacterEnemy enemy = (i < TELROZOLevel.currentWaveEnemies.Count) ? TELROZOLevel.currentWaveEnemies[i] : null;
			shown.Add(enemy);
			// The loop runs to health_bars.Length, so moves_texts needs at least as many entries.
			health_bars[i].gameObject.SetActive(null != enemy && !enemy.isDead);
			if (null != enemy)
			{
				UpdateHealthBar(enemy);
				SetMoves(enemy, enemy.movesRemainingBeforeAttack);
			}
		}
	}

	public void ShowUI(TELROZOCharacterEnemy enemy)
	{
		int i = shown.IndexOf(enemy);
		if (i >= 0) health_bars[i].gameObject.SetActive(true);
	}

	public void HideUI(TELROZOCharacterEnemy enemy)
	{
		int i = shown.IndexOf(enemy);
		if (i >= 0) health_bars[i].gameObject.SetActive(false);
	}

	public void UpdateHealthBar(TELROZOCharacterEnemy enemy)
	{
		int i = shown.IndexOf(enemy);
		if (i < 0) return;
		health_bars[i].maxValue = enemy.Health;
		health_bars[i].value = enemy.currentHealth;
	}

	public void SetMoves(TELROZOCharacterEnemy enemy, int moves)
	{
		int i = shown.IndexOf(enemy);
		if (i >= 0) moves_texts[i].text = moves.ToString();
	}
}
