// Stand-in for the GAF animation plug-in: a movie clip that plays named sequences of its timeline at
// settings.targetFPS, driven by its own Update; it wraps or stops at a sequence's end as its wrap mode says
// (raising on_stop_play each time a sequence reaches its end) and calls frame triggers as frames are shown.
using System;
using System.Collections.Generic;
using GAF.Assets;
using GAF.Extensions;
using GAF.MovieClips;
using GAFInternal.Core;
using GAFInternal.Data;
using UnityEngine;

namespace GAF.Core
{
	public interface IGAFMovieClip
	{
		uint getCurrentSequenceIndex();
		string sequenceIndexToName(uint index);
	}

	public class GAFMovieClip : GAF.Objects.GAFBaseClip, IGAFMovieClip
	{
		public GAFAnimationAsset asset;
		public GAFClipSettings settings = new GAFClipSettings();
		public event Action<IGAFMovieClip> on_stop_play;

		GAFWrapMode wrap = GAFWrapMode.Loop;
		GAFSequenceData sequence;
		bool playing, shown;
		float time;
		int version;
		List<GAFFrameTrigger> triggers = new List<GAFFrameTrigger>();

		/// <summary>
		/// A clip with no asset gets an empty one here, and a sequence name the asset lacks is laid
		/// out by GAFBlank and added to it, so any name plays in this stub; the real plug-in plays
		/// only the sequences its asset was exported with.
		/// </summary>
		GAFSequenceData Sequence(string name)
		{
			if (asset == null) asset = ScriptableObject.CreateInstance<GAFAnimationAsset>();
			List<GAFSequenceData> list = asset.getSequences(0);
			GAFSequenceData s = list.Find(x => x.name == name);
			if (s == null) list.Add(s = GAF.GAFBlank.Sequence(name, list));
			return s;
		}

		void Awake() { setSequence("Default", true); }

		public void setSequence(string name, bool play)
		{
			sequence = Sequence(name);
			currentFrameNumber = sequence.startFrame;
			time = 0f;
			shown = false;
			playing = play;
			version++;
		}

		public void setAnimationWrapMode(GAFWrapMode mode) { wrap = mode; }

		public void gotoAndStop(uint frame)
		{
			currentFrameNumber = frame;
			playing = false;
			version++;
		}

		public void stop() { playing = false; }

		public uint getFramesCount()
		{
			uint n = Sequence("Default").endFrame;
			foreach (GAFSequenceData s in asset.getSequences(0)) n = Math.Max(n, s.endFrame);
			return n;
		}

		public uint getCurrentSequenceIndex() { return (uint)asset.getSequences(0).IndexOf(Sequence(sequence.name)); }
		public string sequenceIndexToName(uint index) { return asset.getSequences(0)[(int)index].name; }

		public void addTrigger(Action<GAF.Objects.GAFBaseClip> callback, uint frame)
		{
			triggers.Add(new GAFFrameTrigger { callback = callback, frame = frame });
		}

		public void removeTrigger(Action<GAF.Objects.GAFBaseClip> callback, uint frame)
		{
			triggers.RemoveAll(t => t.frame == frame && t.callback == callback);
		}

		public void removeAllTriggers() { triggers.Clear(); }

		void Fire()
		{
			uint frame = currentFrameNumber;
			foreach (GAFFrameTrigger t in triggers.ToArray())
				if (t.frame == frame) t.callback(this);
		}

		void Update()
		{
			if (!playing) return;
			if (!shown)
			{
				shown = true;
				Fire();
				return;
			}
			time += Time.deltaTime;
			float step = 1f / settings.targetFPS;
			while (playing && time >= step)
			{
				time -= step;
				int v = version;
				if (currentFrameNumber < sequence.endFrame) currentFrameNumber++;
				else
				{
					if (wrap == GAFWrapMode.Once) playing = false;
					if (on_stop_play != null) on_stop_play(this);
					if (v != version || !playing) break;
					currentFrameNumber = sequence.startFrame;
				}
				Fire();
				if (v != version) break;
			}
		}
	}
}
