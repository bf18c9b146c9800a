// Stand-in for Unity's coroutines: Coroutine and its runner, the yield instructions and AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public void Reset() { }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal string method;
		internal bool done;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object wait;
		int frame;
		float until;
		bool inEnd;

		internal static Coroutine Start(MonoBehaviour mb, IEnumerator e, string method)
		{
			if (e == null) return null;
			if (!mb.gameObject.Live)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = mb, root = e, method = method };
			c.stack.Push(e);
			UnityHost.coroutines.Add(c);
			c.Step();
			return c;
		}

		internal static void Stop(MonoBehaviour mb, Func<Coroutine, bool> which)
		{
			if ((object)mb == null) return;
			foreach (Coroutine c in UnityHost.coroutines.Where(c => c.owner == (object)mb && which(c)).ToList()) c.Finish();
		}

		void Finish()
		{
			done = true;
			UnityHost.coroutines.Remove(this);
		}

		void Step()
		{
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e);
					Finish();
					return;
				}
				if (done) return;
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0) Finish();
					continue;
				}
				wait = top.Current;
				if (wait is IEnumerator n)
				{
					stack.Push(n);
					continue;
				}
				frame = Time.frameCount;
				inEnd = UnityHost.inEndOfFrame;
				if (wait is WaitForSeconds w) until = Time.time + w.seconds;
				return;
			}
		}

		bool Ready(bool endPhase)
		{
			if (wait is WaitForEndOfFrame) return endPhase && (frame < Time.frameCount || !inEnd);
			if (endPhase) return false;
			if (wait is Coroutine c) return c.done;
			if (wait is AsyncOperation a) return a.isDone;
			// Anything else, WaitForFixedUpdate included, resumes on a later frame like null,
			// while Unity resumes WaitForFixedUpdate after the physics step.
			return frame < Time.frameCount && (!(wait is WaitForSeconds) || Time.time + 1e-4f >= until);
		}

		internal static void Resume(bool endPhase)
		{
			foreach (Coroutine c in UnityHost.coroutines.ToArray())
				if (!c.done && c.Ready(endPhase)) c.Step();
		}
	}
}
