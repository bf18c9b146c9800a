// Stand-in for the GAF animation plug-in: wrap modes, clip base classes, sequence data, the animation asset,
// clip settings, frame triggers and the layout of sequences a clip's asset lacks (all art is blank here).
using System;
using System.Collections.Generic;
using GAFInternal.Data;
using UnityEngine;

namespace GAFInternal.Core
{
	public enum GAFWrapMode { Once, Loop }

	public abstract class GAFBaseClip : MonoBehaviour
	{
		public uint currentFrameNumber { get; protected set; }
	}
}

namespace GAF.Objects
{
	// the clip base as the game names it unqualified beside GAF.Objects; frame triggers receive it
	public abstract class GAFBaseClip : GAFInternal.Core.GAFBaseClip { }

	public class GAFObject : MonoBehaviour { }
}

namespace GAFInternal.Data
{
	public class GAFSequenceData
	{
		public string name;
		public uint startFrame, endFrame;
	}
}

namespace GAF.Assets
{
	public class GAFAnimationAsset : ScriptableObject
	{
		public List<GAFSequenceData> sequences = new List<GAFSequenceData>();

		public List<GAFSequenceData> getSequences(int timeline_id) { return sequences; }
	}
}

namespace GAF.MovieClips
{
	[Serializable]
	public class GAFClipSettings
	{
		public uint targetFPS = 30;
		public float zLayerScale = 1f;
	}
}

namespace GAF.Extensions
{
	internal class GAFFrameTrigger
	{
		public Action<GAF.Objects.GAFBaseClip> callback;
		public uint frame;
	}
}

namespace GAF
{
	// Frames count on one timeline. A sequence the clip's asset lacks is laid out with the game's sequence names
	// in this order and length, chosen so that the frames the game's hero data triggers on (429-1102) fall in the
	// attack that uses them; any other name follows the last laid-out sequence with 30 frames.
	internal static class GAFBlank
	{
		const string Layout = "Default:60 Idle:30 Walk:30 RunOn:30 RunOut:30 Hit:30 Shield:30 Summon:30 Die:30 DieAlt:30 " +
			"Attack:30 AttackAlt:30 Beam:110 Hammerfist:140 Strike:60 Overhead:150 ThreeStrike:100 Underhand:70 " +
			"JumpStrike:60 Punch:30 Special:30 SpecialAlt:30";

		internal static GAFSequenceData Sequence(string name, List<GAFSequenceData> laid_out)
		{
			uint start = 1;
			foreach (string entry in Layout.Split(' '))
			{
				string[] p = entry.Split(':');
				uint length = uint.Parse(p[1]);
				if (p[0] == name) return new GAFSequenceData { name = name, startFrame = start, endFrame = start + length - 1 };
				start += length;
			}
			foreach (GAFSequenceData s in laid_out) start = Math.Max(start, s.endFrame + 1);
			return new GAFSequenceData { name = name, startFrame = start, endFrame = start + 29 };
		}
	}
}
