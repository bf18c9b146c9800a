using System.Collections;
using UnityEngine;

// The missile of a time bomb: one that reached the bottom row flies at the enemies, one whose countdown ran out
// flies at the hero. On arrival it sets off the nuke effect (which deals CalculateNukeDamage) and tells the battle.
public class NukeBehavior : MonoBehaviour
{
	public bool target_hero;
	public float speed = 900f;

	public static int CalculateNukeDamage(bool against_hero)
	{
		return against_hero ? TELROZOCharacterHero.TotalHealth / 4 : TELROZOCharacterHero.AttackStrength * 5;
	}

	IEnumerator Start()
	{
		Vector3 target = TELROZOCharacterHero.Instance.transform.position;
		if (!target_hero)
		{
			foreach (TELROZOCharacterEnemy enemy in TELROZOLevel.currentWaveEnemies)
			{
				if (null != enemy && !enemy.isDead)
				{
					target = enemy.transform.position;
					break;
				}
			}
		}
		while (Vector3.Distance(transform.position, target) > speed * Time.deltaTime)
		{
			transform.position += (target - transform.position).normalized * speed * Time.deltaTime;
			yield return null;
		}
		TELROZOSpecialEffects nuke = Instantiate(Resources.Load<TELROZOSpecialEffects>("Effects/Effects"));
		nuke.PositionNukeEffect(target_hero, !target_hero);
		TELROZOEvents.OnNukeExploded();
		Destroy(gameObject);
	}
}
