// Stand-in for Unity's Animator, its state/clip info and StateMachineBehaviour (Unity engine): parameters are kept, states are named by Play; nothing is animated.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		// Runtime state: a clone starts without it (as in Unity, parameters are not copied).
		[System.NonSerialized] readonly Dictionary<int, float> floats = new Dictionary<int, float>();
		[System.NonSerialized] readonly Dictionary<int, int> ints = new Dictionary<int, int>();
		[System.NonSerialized] readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
		[System.NonSerialized] readonly Dictionary<int, int> states = new Dictionary<int, int>();

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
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
			=> states[layer < 0 ? 0 : layer] = StringToHash(stateName);

		public void Rebind()
		{
			floats.Clear(); ints.Clear(); bools.Clear(); states.Clear();
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
			=> new AnimatorStateInfo(states.TryGetValue(layerIndex, out int h) ? h : 0);

		public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex) => new AnimatorClipInfo[0];

		public T GetBehaviour<T>() where T : StateMachineBehaviour
		{
			if (runtimeAnimatorController == null) return null;
			foreach (var b in runtimeAnimatorController.behaviours)
				if (b is T t) return t;
			return null;
		}
	}

	public struct AnimatorStateInfo
	{
		readonly int nameHash;
		internal AnimatorStateInfo(int nameHash) { this.nameHash = nameHash; normalizedTime = 0f; }
		public float normalizedTime { get; }
		public int shortNameHash => nameHash;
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
