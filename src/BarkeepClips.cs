/*
 * Start finds each of the barkeep's part clips by name through TELROZOCharacterBase.BodyPart and
 * then dresses him at random. GenerateRandomBarkeep sends every part clip to a random frame, and
 * the clips of a pair get the same frame. doSpeak moves the moustache clip up and down while he
 * speaks, then puts it back. GenerateRandomBarkeep and doSpeak both use the clip fields, so Start
 * must fill them first.
 */
using System.Collections;
using UnityEngine;
using GAF.Core;

// The other half of Barkeep: finds the clips of the barkeep's art by name, dresses him in random parts and
// moves his moustache while he speaks.
public partial class Barkeep
{
	void Start()
	{
		dude_clip = TELROZOCharacterBase.BodyPart(this, barkeep_clip_name);
		body_clip = TELROZOCharacterBase.BodyPart(this, "body_clip");
		shoulder0_clip = TELROZOCharacterBase.BodyPart(this, "shoulder0_clip");
		shoulder1_clip = TELROZOCharacterBase.BodyPart(this, "shoulder1_clip");
		forearm0_clip = TELROZOCharacterBase.BodyPart(this, "forearm0_clip");
		forearm1_clip = TELROZOCharacterBase.BodyPart(this, "forearm1_clip");
		head_clip = TELROZOCharacterBase.BodyPart(this, "head_clip");
		nose_clip = TELROZOCharacterBase.BodyPart(this, "nose_clip");
		stache_clip = TELROZOCharacterBase.BodyPart(this, "stache_clip");
		hair_clip = TELROZOCharacterBase.BodyPart(this, "hair_clip");
		brow0_clip = TELROZOCharacterBase.BodyPart(this, "brow0_clip");
		brow1_clip = TELROZOCharacterBase.BodyPart(this, "brow1_clip");
		tat_clip = TELROZOCharacterBase.BodyPart(this, "tat_clip");
		GenerateRandomBarkeep();
	}

	// Pairs (shoulders, forearms, brows) wear the same frame; frames start at 1.
	public void GenerateRandomBarkeep()
	{
		Pick(body_clip);
		Pick(shoulder0_clip, shoulder1_clip);
		Pick(forearm0_clip, forearm1_clip);
		Pick(head_clip);
		Pick(nose_clip);
		Pick(stache_clip);
		Pick(hair_clip);
		Pick(brow0_clip, brow1_clip);
		Pick(tat_clip);
	}

	void Pick(params GAFMovieClip[] clips)
	{
		// Random.Range with int arguments leaves out its upper bound, so the frame runs from 1 to
		// the first clip's frame count. For example, 5 frames gives 1 to 5. The second clip of a
		// pair gets the same frame whatever its own count is.
		uint frame = (uint)Random.Range(1, (int)clips[0].getFramesCount() + 1);
		foreach (GAFMovieClip clip in clips)
		{
			clip.gotoAndStop(frame);
		}
	}

	IEnumerator doSpeak(float duration)
	{
		Transform stache = stache_clip.transform;
		// The resting position is saved so it can be put back at the end. Until then the moustache
		// jumps to a new offset of up to 4 units above or below it every 0.1 seconds.
		Vector3 rest = stache.localPosition;
		float end = Time.time + duration;
		while (Time.time < end)
		{
			stache.localPosition = rest + new Vector3(0f, Random.Range(-4f, 4f), 0f);
			yield return new WaitForSeconds(0.1f);
		}
		stache.localPosition = rest;
	}
}
