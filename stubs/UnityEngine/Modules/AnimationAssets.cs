// Stand-in for Unity's animation assets and legacy Animation (Unity engine): controllers, override controllers, clips, legacy animation and animation events as blank placeholders that keep their names and overrides.
using System.Collections.Generic;

namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
		public virtual AnimationClip[] animationClips => new AnimationClip[0];
		internal virtual List<StateMachineBehaviour> behaviours { get; } = new List<StateMachineBehaviour>();
	}

	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();

		public AnimatorOverrideController() { }
		public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		public override AnimationClip[] animationClips
		{
			get
			{
				var clips = runtimeAnimatorController?.animationClips ?? new AnimationClip[0];
				var result = new AnimationClip[clips.Length];
				for (int i = 0; i < clips.Length; i++) result[i] = this[clips[i].name] ?? clips[i];
				return result;
			}
		}

		internal override List<StateMachineBehaviour> behaviours => runtimeAnimatorController?.behaviours ?? base.behaviours;

		// Keyed by the name of the clip of the base controller that is replaced.
		public AnimationClip this[string name]
		{
			get => name != null && overrides.TryGetValue(name, out var clip) ? clip : null;
			set { if (name != null) overrides[name] = value; }
		}

		public AnimationClip this[AnimationClip original]
		{
			get => this[original?.name];
			set => this[original?.name] = value;
		}

		public void GetOverrides(List<KeyValuePair<AnimationClip, AnimationClip>> overrides)
		{
			overrides.Clear();
			foreach (var clip in runtimeAnimatorController?.animationClips ?? new AnimationClip[0])
				overrides.Add(new KeyValuePair<AnimationClip, AnimationClip>(clip, this[clip.name]));
		}
	}

	public class AnimationClip : Object
	{
		public AnimationClip() { }
		public float length { get; set; }
	}

	public enum AnimationCullingType { AlwaysAnimate = 0, BasedOnRenderers = 1 }

	// The legacy Animation component: it holds no clips here, so it lists no states and plays nothing.
	public class Animation : Behaviour, System.Collections.IEnumerable
	{
		readonly List<AnimationState> states = new List<AnimationState>();
		public AnimationCullingType cullingType { get; set; }
		public AnimationState PlayQueued(string animation) => states.Find(s => s.name == animation);
		public System.Collections.IEnumerator GetEnumerator() => states.GetEnumerator();
	}

	public class AnimationState
	{
		public string name { get; set; }
	}

	public class AnimationEvent
	{
		public AnimatorClipInfo animatorClipInfo { get; internal set; }
	}
}
