// Stand-in for BehaviourMachine: a state machine whose states are the other state components on its GameObject.
using System.Collections.Generic;
using UnityEngine;

namespace BehaviourMachine
{
	public abstract class StateMachine : InternalStateBehaviour
	{
		/// <summary>The state enabled when the machine is enabled; the first state component when null.</summary>
		public InternalStateBehaviour startState;

		public InternalStateBehaviour enabledState { get; private set; }

		public InternalStateBehaviour lastEnabledState { get; private set; }

		/// <summary>The state components on this GameObject other than the machine.</summary>
		public List<InternalStateBehaviour> states
		{
			get
			{
				var list = new List<InternalStateBehaviour>();
				foreach (InternalStateBehaviour state in GetComponents<InternalStateBehaviour>())
				{
					if (state != this) list.Add(state);
				}
				return list;
			}
		}

		protected virtual void OnEnable()
		{
			List<InternalStateBehaviour> all = states;
			InternalStateBehaviour start = startState != null ? startState : (all.Count > 0 ? all[0] : null);
			foreach (InternalStateBehaviour state in all)
			{
				if (state != start && state.enabled) state.enabled = false;
			}
			if (start != null) ChangeState(start);
		}

		protected virtual void OnDisable()
		{
			InternalStateBehaviour current = enabledState;
			if (current == null) return;
			enabledState = null;
			lastEnabledState = current;
			current.enabled = false;
			OnDisableState(current);
		}

		/// <summary>Takes the enabled state's transition for the event; false when it has none.</summary>
		public override bool SendEvent(string eventName)
		{
			string destination = enabledState?.DestinationOf(eventName);
			if (destination == null) return false;
			foreach (InternalStateBehaviour state in states)
			{
				if (state.stateName == destination)
				{
					ChangeState(state);
					return true;
				}
			}
			Debug.LogWarning($"{name}: no state named '{destination}' for event '{eventName}'.");
			return false;
		}

		private void ChangeState(InternalStateBehaviour next)
		{
			InternalStateBehaviour current = enabledState;
			if (current != null)
			{
				enabledState = null;
				current.enabled = false;
				OnDisableState(current);
				lastEnabledState = current;
			}
			enabledState = next;
			OnEnableState(next);
			if (!next.enabled) next.enabled = true;
		}

		protected virtual void OnEnableState(InternalStateBehaviour childState)
		{
		}

		protected virtual void OnDisableState(InternalStateBehaviour childState)
		{
		}
	}
}
