// Stand-in for DOTween (DG.Tweening): tweens, tweeners and sequences, moved over the frames by DOTween's driver.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum LoopType
	{
		Restart,
		Yoyo,
	}

	public enum PathType
	{
		CatmullRom,
	}

	public enum PathMode
	{
		Full3D,
	}

	public abstract class Tween
	{
		internal object target;
		internal float duration;
		internal int loops = 1;
		internal LoopType loopType;
		internal bool autoKill = true;
		internal bool isPlaying = true;
		internal bool isActive = true;
		internal bool isComplete;
		internal float elapsed;
		internal TweenCallback onComplete;
		internal Sequence owner;
		private bool started;

		/// <summary>Length of all loops; infinite for loops = -1.</summary>
		internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

		/// <summary>Reads the start values; run when the tween first plays.</summary>
		protected abstract void Startup();

		/// <summary>Sets the target for a position within one loop (0 to duration).</summary>
		protected abstract void Apply(float position);

		/// <summary>Moves to the given time since start and completes the tween on reaching its end.</summary>
		internal void Goto(float time)
		{
			if (!started)
			{
				started = true;
				Startup();
			}
			elapsed = Math.Min(time, FullDuration);
			bool end = elapsed >= FullDuration;
			float position;
			if (duration <= 0f)
			{
				position = 0f;
			}
			else if (end)
			{
				position = loopType == LoopType.Yoyo && loops % 2 == 0 ? 0f : duration;
			}
			else
			{
				int loop = (int)(elapsed / duration);
				position = elapsed - loop * duration;
				if (loopType == LoopType.Yoyo && loop % 2 == 1) position = duration - position;
			}
			Apply(position);
			if (end && !isComplete)
			{
				isComplete = true;
				onComplete?.Invoke();
			}
		}

		internal void Restart()
		{
			started = false;
			isComplete = false;
			Goto(0f);
			isPlaying = true;
		}
	}

	public class Tweener : Tween
	{
		private readonly Action startup;
		private readonly Action<float> update;
		internal bool ease = true;

		internal Tweener(object target, float duration, Action startup, Action<float> update)
		{
			this.target = target;
			this.duration = duration;
			this.startup = startup;
			this.update = update;
			DOTween.Add(this);
		}

		protected override void Startup() => startup();

		// Eased with DOTween's default OutQuad.
		protected override void Apply(float position)
		{
			float t = duration <= 0f ? 1f : position / duration;
			update(ease ? t * (2f - t) : t);
		}
	}

	public sealed class Sequence : Tween
	{
		private readonly List<(float start, Tween tween)> children = new List<(float, Tween)>();

		internal Sequence()
		{
			DOTween.Add(this);
		}

		/// <summary>Adds the tween to the end of the sequence; the sequence now plays it.</summary>
		public Sequence Append(Tween t)
		{
			DOTween.Remove(t);
			t.owner = this;
			children.Add((duration, t));
			duration += t.FullDuration;
			return this;
		}

		/// <summary>Adds the tween to play from the given time of the sequence, alongside the others.</summary>
		public Sequence Insert(float atPosition, Tween t)
		{
			DOTween.Remove(t);
			t.owner = this;
			children.Add((atPosition, t));
			duration = Math.Max(duration, atPosition + t.FullDuration);
			return this;
		}

		protected override void Startup()
		{
		}

		protected override void Apply(float position)
		{
			foreach (var (start, tween) in children)
			{
				if (position >= start && tween.isActive) tween.Goto(position - start);
			}
		}
	}

	/// <summary>Keeps the playing tweens and moves them each frame from a hidden MonoBehaviour.</summary>
	public static class DOTween
	{
		private static readonly List<Tween> tweens = new List<Tween>();
		private static DOTweenComponent driver;

		public static Sequence Sequence() => new Sequence();

		internal static void Add(Tween t)
		{
			tweens.Add(t);
			DOTweenComponent.Ensure(ref driver);
		}

		internal static void Remove(Tween t) => tweens.Remove(t);

		internal static IEnumerable<Tween> WithTarget(object target)
		{
			foreach (Tween t in tweens.ToArray())
			{
				if (t.isActive && Equals(t.target, target)) yield return t;
			}
		}

		internal static void Update(float deltaTime)
		{
			foreach (Tween t in tweens.ToArray())
			{
				if (!t.isActive || !t.isPlaying || t.isComplete) continue;
				t.Goto(t.elapsed + deltaTime);
				if (t.isComplete && t.autoKill) t.Kill();
			}
		}

		internal static void Kill(Tween t)
		{
			t.isActive = false;
			Remove(t);
		}
	}
}
