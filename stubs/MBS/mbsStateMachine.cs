// Stand-in for the MBS state machines: states keyed by a value, each with an optional handler that
// PerformAction runs for the current state; a leech keeps its own handlers for its host's states.
using System;
using System.Collections.Generic;

namespace MBS
{
	public class mbsStateMachine<T>
	{
		Dictionary<T, Action> handlers = new Dictionary<T, Action>();

		public T CurrentState { get; private set; }

		public void AddState(T state, Action handler = null) { handlers[state] = handler; }
		public void SetState(T state) { CurrentState = state; }
		public bool CompareState(T state) { return EqualityComparer<T>.Default.Equals(CurrentState, state); }

		public void PerformAction()
		{
			Action a;
			if (handlers.TryGetValue(CurrentState, out a) && a != null) a();
		}
	}

	public class mbsStateMachineLeech<T>
	{
		mbsStateMachine<T> host;
		Dictionary<T, Action> handlers = new Dictionary<T, Action>();

		public mbsStateMachineLeech(mbsStateMachine<T> host) { this.host = host; }

		public void AddState(T state, Action handler = null) { handlers[state] = handler; }

		public void PerformAction()
		{
			Action a;
			if (handlers.TryGetValue(host.CurrentState, out a) && a != null) a();
		}
	}
}
