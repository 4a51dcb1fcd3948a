// Stand-in for Unity's Animator, its state/clip info and StateMachineBehaviour (Unity engine): parameters are kept; the controller's states (from `states`) are entered by Play, triggers, bools and integers, timed by the frames, and fire their animation events; nothing is animated.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		// Runtime state: a clone starts without it (as in Unity, parameters are not copied).
		[System.NonSerialized] readonly Dictionary<int, float> floats = new Dictionary<int, float>();
		[System.NonSerialized] readonly Dictionary<int, int> ints = new Dictionary<int, int>();
		[System.NonSerialized] readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
		[System.NonSerialized] readonly Dictionary<int, int> playing = new Dictionary<int, int>();
		[System.NonSerialized] RuntimeAnimatorController madeController;
		[System.NonSerialized] AnimatorStateData current;
		[System.NonSerialized] float time;
		[System.NonSerialized] int nextEvent;
		[System.NonSerialized] bool started;
		internal static readonly List<Animator> live = new List<Animator>();

		// The controller's states (layer 0); the first is the default state, entered when the Animator wakes.
		public List<AnimatorStateData> states = new List<AnimatorStateData>();
		RuntimeAnimatorController controller;

		// The controller's StateMachineBehaviours, by full type name.
		public List<string> behaviours = new List<string>();

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get => controller ?? ((states != null && states.Count > 0) || (behaviours != null && behaviours.Count > 0) ? madeController ??= new RuntimeAnimatorController { name = name } : null);
			set => controller = value;
		}

		// Made from `behaviours` once: controllers here are blank placeholder assets, so the behaviours
		// the data gives stay with the Animator whichever controller it is given.
		List<StateMachineBehaviour> MadeBehaviours()
		{
			if (madeBehaviours != null) return madeBehaviours;
			madeBehaviours = new List<StateMachineBehaviour>();
			foreach (string typeName in behaviours ?? new List<string>())
				foreach (var assembly in System.AppDomain.CurrentDomain.GetAssemblies())
					if (assembly.GetType(typeName) is System.Type type)
					{
						madeBehaviours.Add((StateMachineBehaviour)ScriptableObject.CreateInstance(type));
						break;
					}
			return madeBehaviours;
		}
		[System.NonSerialized] List<StateMachineBehaviour> madeBehaviours;

		public bool applyRootMotion { get; set; }
		public float speed { get; set; } = 1f;

		// FNV-1a over the name's characters: the same name always gives the same id.
		public static int StringToHash(string name)
		{
			unchecked
			{
				uint h = 2166136261;
				foreach (char c in name ?? string.Empty) { h ^= c; h *= 16777619; }
				return (int)h;
			}
		}

		public float GetFloat(string name) => GetFloat(StringToHash(name));
		public float GetFloat(int id) => floats.TryGetValue(id, out float v) ? v : 0f;
		public void SetFloat(string name, float value) => SetFloat(StringToHash(name), value);
		public void SetFloat(int id, float value) => floats[id] = value;
		public int GetInteger(string name) => GetInteger(StringToHash(name));
		public int GetInteger(int id) => ints.TryGetValue(id, out int v) ? v : 0;
		public void SetInteger(string name, int value) => SetInteger(StringToHash(name), value);
		public void SetInteger(int id, int value) => ints[id] = value;
		public bool GetBool(string name) => GetBool(StringToHash(name));
		public bool GetBool(int id) => bools.TryGetValue(id, out bool v) && v;
		public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
		public void SetBool(int id, bool value) => bools[id] = value;
		public void SetTrigger(string name) => SetBool(name, true);
		public void SetTrigger(int id) => SetBool(id, true);
		public void ResetTrigger(string name) => SetBool(name, false);
		public void ResetTrigger(int id) => SetBool(id, false);

		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			playing[layer < 0 ? 0 : layer] = StringToHash(stateName);
			var state = layer > 0 ? null : states?.Find(s => s.name == stateName);
			if (state != null) Enter(state, float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime * state.length);
		}

		public void Rebind()
		{
			floats.Clear(); ints.Clear(); bools.Clear(); playing.Clear();
			current = null; started = false;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			if (layerIndex == 0 && Wake() && current != null)
				return new AnimatorStateInfo(StringToHash(current.name), current.length > 0f ? time / current.length : 1f, current.length);
			return new AnimatorStateInfo(playing.TryGetValue(layerIndex, out int h) ? h : 0, 0f, 0f);
		}

		// Enters the default state on waking; a disabled Animator forgets its state and parameters (as with keepAnimatorStateOnDisable off).
		bool Wake()
		{
			if (states == null || states.Count == 0) return false;
			if (!isActiveAndEnabled)
			{
				if (started) Rebind();
				return false;
			}
			if (!started)
			{
				started = true;
				Enter(states[0], 0f);
			}
			return true;
		}

		void Enter(AnimatorStateData state, float at)
		{
			current = state;
			time = at;
			nextEvent = 0;
			while (nextEvent < state.events.Count && state.events[nextEvent].time < at) nextEvent++;
			playing[0] = StringToHash(state.name);
			foreach (var a in state.active)
				if ((a.path.Length == 0 ? transform : transform.Find(a.path)) is Transform t) t.gameObject.SetActive(a.active);
		}

		bool Holds(string condition)
		{
			if (string.IsNullOrEmpty(condition)) return false;
			int eq = condition.IndexOf('=');
			if (eq >= 0) return int.TryParse(condition.Substring(eq + 1), out int v) && GetInteger(condition.Substring(0, eq)) == v;
			return GetBool(condition);
		}

		// One animator step of the frame (after the scripts' Update): transitions by parameters, time, animation events, then the next state.
		internal void Step(float deltaTime)
		{
			if (!Wake()) return;
			bool Leaves(AnimatorStateData s) => s.from.Count == 0 || s.from.Contains(current.name);
			var enter = states.Find(s => s != current && Leaves(s) && Holds(s.condition)) ?? states.Find(s => Holds(s.condition) && s.trigger && Leaves(s));
			if (enter != null)
			{
				if (enter.trigger) ResetTrigger(enter.condition);
				Enter(enter, 0f);
			}
			var state = current;
			time += deltaTime * speed;
			while (current == state && nextEvent < state.events.Count && state.events[nextEvent].time <= time)
				state.events[nextEvent++].Send(gameObject);
			if (current == state && !string.IsNullOrEmpty(state.next) && time >= state.length && states.Find(s => s.name == state.next) is AnimatorStateData next)
				Enter(next, 0f);
		}

		internal static void UpdateAll()
		{
			live.RemoveAll(a => a.destroyed);
			foreach (var a in live.ToArray())
				if (!a.destroyed) a.Step(Time.deltaTime);
		}

		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) => new AnimatorClipInfo[0];

		public T GetBehaviour<T>() where T : StateMachineBehaviour
		{
			foreach (var b in MadeBehaviours())
				if (b is T t) return t;
			if (runtimeAnimatorController == null) return null;
			foreach (var b in runtimeAnimatorController.behaviours)
				if (b is T t) return t;
			return null;
		}
	}

	// One state of the controller: entered from any state when its condition holds (a trigger or bool parameter's name, or "Param=3"
	// for an integer; `trigger` consumes it and may re-enter the state), lasting `length` seconds, then going on to `next` if set.
	// `from` names the states whose transitions lead to it: when given, only those leave for it (else Any State does).
	// `active` are its clip's curves on m_IsActive: objects (by path from the Animator's, "" = its own) switched on or off as it is entered.
	[System.Serializable]
	public class AnimatorStateData
	{
		public string name;
		public string condition;
		public bool trigger = true;
		public float length;
		public string next;
		public List<string> from = new List<string>();
		public List<AnimationEventData> events = new List<AnimationEventData>();
		public List<AnimatorActiveData> active = new List<AnimatorActiveData>();
	}

	[System.Serializable]
	public class AnimatorActiveData
	{
		public string path = "";
		public bool active;
	}

	// An animation event of a state's clip: at `time` seconds it calls functionName on the Animator's GameObject (as SendMessage does).
	[System.Serializable]
	public class AnimationEventData
	{
		public float time;
		public string functionName;
		public string stringParameter;
		public int intParameter;
		public float floatParameter;

		internal void Send(GameObject target)
		{
			bool received = false;
			foreach (var c in target.GetComponents<MonoBehaviour>())
			{
				if (c.destroyed) continue;
				var m = EngineLoop.FindMethod(c.GetType(), functionName, 1);
				object arg = null;
				if (m != null)
				{
					var t = m.GetParameters()[0].ParameterType;
					arg = t == typeof(string) ? stringParameter : t == typeof(int) ? intParameter : t == typeof(float) ? floatParameter : (object)null;
					if (arg == null) m = null;
				}
				m ??= EngineLoop.FindMethod(c.GetType(), functionName, 0);
				if (m == null) continue;
				received = true;
				m.Invoke(c, System.Reflection.BindingFlags.DoNotWrapExceptions, null, arg == null || m.GetParameters().Length == 0 ? null : new[] { arg }, null);
			}
			if (!received) Debug.LogError($"'{target.name}' AnimationEvent '{functionName}' has no receiver!");
		}
	}

	public struct AnimatorStateInfo
	{
		readonly int nameHash;
		internal AnimatorStateInfo(int nameHash, float normalizedTime, float length) { this.nameHash = nameHash; this.normalizedTime = normalizedTime; this.length = length; }
		public float normalizedTime { get; }
		public float length { get; }
		public bool IsName(string name) => nameHash != 0 && Animator.StringToHash(name) == nameHash;
	}

	public struct AnimatorClipInfo
	{
		public AnimationClip clip { get; internal set; }
	}

	public abstract class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}
}
