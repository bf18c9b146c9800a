// How far the enemies stand from the hero.
public enum eEnemyDistance
{
	NEAR
}
