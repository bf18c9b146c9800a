using UnityEngine;

// The power-up icons, each sprite named after its POWERUPS ID.
public class UIPowerupIcons : MonoBehaviour
{
	public Sprite[] icons;

	public Sprite FetchSprite(DBTypes.POWERUPS powerup)
	{
		if (null != powerup)
		{
			foreach (Sprite icon in icons)
			{
				if (icon.name == powerup.ID)
				{
					return icon;
				}
			}
		}
		return null;
	}
}
