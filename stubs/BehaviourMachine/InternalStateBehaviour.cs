// Stand-in for BehaviourMachine: the base of states and state machines, with its event transitions.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BehaviourMachine
{
	/// <summary>On event eventName, the machine switches to the state named destination.</summary>
	[Serializable]
	public class Transition
	{
		public string eventName;
		public string destination;

		public Transition()
		{
		}

		public Transition(string eventName, string destination)
		{
			this.eventName = eventName;
			this.destination = destination;
		}
	}

	public abstract class InternalStateBehaviour : MonoBehaviour
	{
		/// <summary>The name transitions use to reach this state; the class name unless set.</summary>
		public string stateName;

		/// <summary>The events this state answers while enabled and the states they lead to.</summary>
		public List<Transition> transitions = new List<Transition>();

		protected InternalStateBehaviour()
		{
			stateName = GetType().Name;
		}

		/// <summary>The state machine on this GameObject that holds this state (null for the machine itself).</summary>
		public StateMachine fsm
		{
			get
			{
				foreach (StateMachine machine in GetComponents<StateMachine>())
				{
					if (machine != this) return machine;
				}
				return null;
			}
		}

		public Blackboard blackboard => GetComponent<Blackboard>();

		/// <summary>Sends the event to the machine: the enabled state's transition for it, if any, is taken.</summary>
		public virtual bool SendEvent(string eventName) => fsm != null && fsm.SendEvent(eventName);

		/// <summary>Sends the event whose id the blackboard publishes as a static int field named after the event.</summary>
		public bool SendEvent(int eventId)
		{
			Blackboard board = blackboard;
			if (board == null) return false;
			foreach (var field in board.GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.FlattenHierarchy))
			{
				if (field.FieldType == typeof(int) && (int)field.GetValue(null) == eventId)
					return SendEvent(field.Name);
			}
			return false;
		}

		public virtual void OnDestroy()
		{
		}

		internal string DestinationOf(string eventName)
		{
			foreach (Transition transition in transitions)
			{
				if (transition.eventName == eventName) return transition.destination;
			}
			return null;
		}
	}

	/// <summary>A leaf state: enabled by its machine while it is the current state.</summary>
	public abstract class StateBehaviour : InternalStateBehaviour
	{
	}
}
