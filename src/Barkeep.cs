/*
 * Holds the barkeep's GAF movie clip references for its body parts and lets callers make it talk
 * for a set time by running the doSpeak coroutine. A TinyPNG component is required on the same
 * game object.
 */
using UnityEngine;
using GAF.Core;

[RequireComponent(typeof(TinyPNG))]
public partial class Barkeep : MonoBehaviour {
	
	public Transform name_background;
	/// <summary>
	/// Default clip name; a value set in the inspector replaces it.
	/// </summary>
	public string barkeep_clip_name = "44_244_clip";

	private GAFMovieClip dude_clip;
	private GAFMovieClip body_clip;
	private GAFMovieClip shoulder0_clip;
	private GAFMovieClip shoulder1_clip;
	private GAFMovieClip forearm0_clip;
	private GAFMovieClip forearm1_clip;
	private GAFMovieClip head_clip;
	private GAFMovieClip nose_clip;
	private GAFMovieClip stache_clip;
	private GAFMovieClip hair_clip;
	private GAFMovieClip brow0_clip;
	private GAFMovieClip brow1_clip;
	private GAFMovieClip tat_clip;
	private GAFMovieClip tavern_clip;

	/// makes the barkeep speak for the given duration
	public void MakeSpeak(float duration) {
		// The coroutine belongs to this component, so Unity stops it if the game object is
		// deactivated or destroyed.
		StartCoroutine (doSpeak(duration));
	}
}
