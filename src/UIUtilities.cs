using UnityEngine;

// Small UI helpers.
public static class UIUtilities
{
	// "RRGGBB" to an opaque colour.
	public static Color HexToColor(string hex)
	{
		int rgb = System.Convert.ToInt32(hex, 16);
		return new Color((rgb >> 16 & 255) / 255f, (rgb >> 8 & 255) / 255f, (rgb & 255) / 255f);
	}
}
