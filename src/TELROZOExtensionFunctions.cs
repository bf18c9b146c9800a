/*
 * Static extension helpers shared across the game: setters for world and anchored positions,
 * sorting-layer assignment, removal of mesh objects, number and time formatting, string checks,
 * and mappings between tiles, indices and elements. Each method works only on its arguments and
 * keeps no state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using GAF;
using GAF.Extensions;
using GAF.MovieClips;

// ----------------------------------------------------- //
//  Misc
// ----------------------------------------------------- //

public static class TELROZOExtensionFunctions
{
 	/*
    - Extenion functions cant be virtual >?!.. 
    */

	public static void Annihilate(this GameObject source)
	{	
		// Inactive children are included. Each filter's mesh and the GameObject holding it are
		// destroyed.
		MeshFilter[] meshFilters = source.GetComponentsInChildren<MeshFilter>(true);
		for (int z = 0; z < meshFilters.Length; z++) 
		{
			Mesh m = meshFilters [z].mesh;        
			UnityEngine.Object.Destroy (m);
			UnityEngine.Object.Destroy (meshFilters [z].gameObject);
		}
	}

	// ----------------------------------------- //
	//	Position of a n ui element.. via anchoring
	// ----------------------------------------- //
	
	public static void SetAnchoredX(this RectTransform source, float x)
	{
		// anchoredPosition is a struct, so it is copied, changed and assigned back.
		Vector2 newAnchor = source.anchoredPosition;
		newAnchor.x = x;
		source.anchoredPosition = newAnchor;
	}
	
	// ----------------------------------------- //
	//  Sets the X value on a gameobject.. accepts floats for the decimals not currently supported on easeX
	// ----------------------------------------- //
	
	public static void SetX(this Transform source, float x)
	{
		// Works on the world position; the other axes are kept.
		Vector3 newPos = source.position;	
		newPos.x = x;
		source.position = newPos;
	}
	
	// ----------------------------------------- //
	//  
	// ----------------------------------------- //
	
	public static void SetY(this Transform source, float y)
	{
		Vector3 newPos = source.position;	
		newPos.y = y;
		source.position = newPos;
	}
	
	// ----------------------------------------- //
	//  Sets the sorting layer on a gameobject (from unity version 4.3)
	// ----------------------------------------- //
	
	public static void SetSortingLayer(this GameObject source, string layer_name, bool print_layer = false)
	{
		// Inactive children are included, so hidden renderers get the layer too.
		Renderer[] renderers = source.GetComponentsInChildren<Renderer>(true);
		if(renderers == null) return;
		for (int z = 0; z < renderers.Length; z++) 
		{
			renderers[z].sortingLayerName = layer_name;
            if (print_layer)
            {
                Debug.Log(renderers[z].name + ": " + renderers[z].sortingLayerName);
            }
		}
	}
		
	// ----------------------------------------- //
	// Sets the X and Y values on a gameobject
	// ----------------------------------------- //
	
	public static void SetAnchoredLocation(this Transform source, float x, float y)
	{
		// Sets world-space x and y and keeps z.
		Vector3 newPos = source.position;
		newPos.x = x;
		newPos.y = y;
		source.position = newPos;
	}
	
	// ----------------------------------------- //
	// convert whole seconds to a time string hh:mm:ss 
	// ----------------------------------------- //
	
	public static string ConvertToTimer(this int amount)
	{
		// For example, 3725 gives 1 hour, 62 % 60 = 2 minutes and 5 seconds, so "01:02:05". Hours
		// are not wrapped, so 100000 gives "27:46:40".
		return (String.Format ("{0:00}:{1:00}:{2:00}", (amount / 3600), (amount / 60) % 60, amount%60));
	}
	
	// ----------------------------------------- //
	//   Returns true if string is empty or 'NONE'
	// ----------------------------------------- //
	
	public static bool EmptyOrNone(this string source)
	{
		// The "NONE" check is an exact, case-sensitive match.
		return String.IsNullOrEmpty(source) || source == "NONE";
	}
	
	// ----------------------------------------- //
	//   Adds the 'K' to the end of a number (i.e. 1000 to 1K)
	// ----------------------------------------- //
	
	public static string FormattedCurrency(this int val, bool cutoff = false)
	{
		// With cutoff, values over 9999 lose their last three digits, so 12345 becomes "12K"
		// without rounding. Otherwise a comma is inserted every three digits from the right: for
		// 1234567, n=4 gives "1234,567" and n=1 gives "1,234,567".
		string result = val.ToString();
		if (cutoff && val > 9999) 
		{
			result = result.Remove (result.Length - 3);
			return result + "K";
		}
		for (int n = result.Length - 3; n > 0; n -= 3) 
		{
			result = result.Insert (n, ",");
		}
		return result;
	}

	// ----------------------------------------- //
	//
	// ----------------------------------------- //
	
	public static int TileIndex(this DBTypes.TILES tile)
	{
		// FIRE through NUKE map to 0–7; a null tile or an unknown ID gives -1.
		if (tile != null)
		{
			switch (tile.ID)
			{
				case "FIRE":
					return 0;
				case "ICE":
					return 1;
				case "LIGHTNING":
					return 2;
				case "POISON":
					return 3;
				case "HEALTH":
					return 4;
				case "SHIELD":
					return 5;
				case "GEM":
					return 6;
				case "NUKE":
					return 7;
			}
		}
		return -1;
	}


    // ----------------------------------------- //
    // int to element
    // ----------------------------------------- //

    public static DBTypes.ENEMIES.eElement TileEnum(this int source)
    {
        // 0–3 follow the same order as the first four TileIndex values; any other number gives
        // NONE.
        switch (source)
        {
            case 0:
                return DBTypes.ENEMIES.eElement.FIRE;
            case 1:
                return DBTypes.ENEMIES.eElement.ICE;
            case 2:
                return DBTypes.ENEMIES.eElement.LIGHTNING;
            case 3:
                return DBTypes.ENEMIES.eElement.POISON;
        }
        return DBTypes.ENEMIES.eElement.NONE;
    }
	
	// ----------------------------------------- //
	//  Returns the color with an altered alpha value
	// ----------------------------------------- //
	
	public static Color UpdatedAlpha(this Color source, float amt)
	{
		// Color is a struct, so the caller's value is unchanged. Alpha is clamped to 0–1.
		Color updated = source;
		if (amt > 1.0f)
			amt = 1.0f;
		if(amt < 0)
			amt = 0;
		
		updated.a = amt;
		
		return updated;
	}
	
	// ----------------------------------------- //
	// removes empty and none strings, excluding the entire list if its empty... 
	// ----------------------------------------- //
	
	public static string[] RemoveEmptyStrings(this string[] source)
	{
		// Only null and empty strings are dropped. An empty input array is returned as the same
		// instance, and a non-empty one yields a new array.
		if(source.Length > 0)
		{
			List<string> results = new List<string>();
			
			foreach(string s in source)
			{
				if(!string.IsNullOrEmpty(s))
				{
					results.Add(s);
				}
			}
			
			string[] t = new string[results.Count];
			results.CopyTo(t);
			
			return t;
		}
		
		return source;
	}
}
