// Stand-in for DOTween (DG.Tweening): settings, control and the DO* shortcuts the game calls.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class TweenSettingsExtensions
	{
		public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
		{
			t.autoKill = autoKillOnCompletion;
			return t;
		}

		/// <summary>Number of loops (-1 for endless) and how each loop runs.</summary>
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			if (t.owner != null) return t;
			t.loops = loops == 0 ? 1 : loops;
			t.loopType = loopType;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}
	}

	public static class TweenExtensions
	{
		/// <summary>Stops the tween for good; with complete, it first jumps to its end and calls OnComplete.</summary>
		public static void Kill(this Tween t, bool complete = false)
		{
			if (!t.isActive) return;
			if (complete && !float.IsInfinity(t.FullDuration)) t.Goto(t.FullDuration);
			DOTween.Kill(t);
		}

		public static T Pause<T>(this T t) where T : Tween
		{
			t.isPlaying = false;
			return t;
		}

		public static T Play<T>(this T t) where T : Tween
		{
			t.isPlaying = true;
			return t;
		}
	}

	public static class ShortcutExtensions
	{
		public static int DOKill(this Component target, bool complete = false)
		{
			int count = 0;
			foreach (Tween t in DOTween.WithTarget(target))
			{
				t.Kill(complete);
				count++;
			}
			return count;
		}

		public static int DOPause(this Component target)
		{
			int count = 0;
			foreach (Tween t in DOTween.WithTarget(target))
			{
				t.Pause();
				count++;
			}
			return count;
		}

		public static int DOPlay(this Component target)
		{
			int count = 0;
			foreach (Tween t in DOTween.WithTarget(target))
			{
				t.Play();
				count++;
			}
			return count;
		}

		/// <summary>
		/// includeDelay is ignored here, since there are no delays. Each restart also reads the
		/// start values again from the target as it is now, whereas DOTween rewinds to the values
		/// it read when the tween first started.
		/// </summary>
		public static int DORestart(this Component target, bool includeDelay = true)
		{
			int count = 0;
			foreach (Tween t in DOTween.WithTarget(target))
			{
				t.Restart();
				count++;
			}
			return count;
		}

		public static Tweener DOFade(this Graphic target, float endValue, float duration)
		{
			float start = 0f;
			return new Tweener(target, duration, () => start = target.color.a, t =>
			{
				Color c = target.color;
				c.a = start + (endValue - start) * t;
				target.color = c;
			});
		}

		public static Tweener DOValue(this Slider target, float endValue, float duration, bool snapping = false)
		{
			float start = 0f;
			return new Tweener(target, duration, () => start = target.value, t =>
			{
				float v = start + (endValue - start) * t;
				target.value = snapping ? (float)Math.Round(v) : v;
			});
		}

		public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
		{
			Vector2 start = default(Vector2);
			return new Tweener(target, duration, () => start = target.sizeDelta,
				t => target.sizeDelta = start + (endValue - start) * t);
		}

		public static Tweener DOIntensity(this Light target, float endValue, float duration)
		{
			float start = 0f;
			return new Tweener(target, duration, () => start = target.intensity,
				t => target.intensity = start + (endValue - start) * t);
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			Vector3 start = default(Vector3);
			return new Tweener(target, duration, () => start = target.localPosition,
				t => target.localPosition = start + (endValue - start) * t);
		}

		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
		{
			Quaternion start = default(Quaternion);
			Quaternion end = Quaternion.Euler(endValue);
			return new Tweener(target, duration, () => start = target.localRotation,
				t => target.localRotation = Quaternion.Slerp(start, end, t));
		}

		/// <summary>Moves the position along a Catmull-Rom curve from where it is through the waypoints.</summary>
		public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode)
		{
			Vector3[] points = null;
			float[] lengths = null;
			float total = 0f;
			return new Tweener(target, duration, () =>
			{
				points = new Vector3[path.Length + 1];
				points[0] = target.position;
				Array.Copy(path, 0, points, 1, path.Length);
				lengths = new float[points.Length - 1];
				total = 0f;
				for (int i = 0; i < lengths.Length; i++)
				{
					lengths[i] = (points[i + 1] - points[i]).magnitude;
					total += lengths[i];
				}
			}, t =>
			{
				// Progress is shared out by the straight distances between waypoints, so speed
				// along the curve changes from segment to segment, whereas DOTween measures along
				// the curve itself and moves at an even speed.
				float distance = t * total;
				int i = 0;
				while (i < lengths.Length - 1 && distance > lengths[i])
				{
					distance -= lengths[i];
					i++;
				}
				float s = lengths.Length == 0 || lengths[i] <= 0f ? 1f : Math.Min(distance / lengths[i], 1f);
				Vector3 p0 = points[Math.Max(i - 1, 0)];
				Vector3 p1 = points[i];
				Vector3 p2 = points[Math.Min(i + 1, points.Length - 1)];
				Vector3 p3 = points[Math.Min(i + 2, points.Length - 1)];
				target.position = 0.5f * (2f * p1 + (p2 - p0) * s + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (s * s)
					+ (3f * p1 - p0 - 3f * p2 + p3) * (s * s * s));
			});
		}

		/// <summary>Shakes the local position vibrato times a second by up to strength, ending where it began.</summary>
		public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato,
			float randomness, bool snapping, bool fadeOut)
		{
			Vector3 start = default(Vector3);
			Vector3[] offsets = null;
			var tweener = new Tweener(target, duration, () =>
			{
				start = target.localPosition;
				// randomness is ignored: each offset points in a fully random direction, whereas
				// DOTween uses randomness to limit how far each shake's direction turns from the
				// one before.
				var random = new System.Random();
				int count = Math.Max(1, (int)(vibrato * duration));
				offsets = new Vector3[count + 2];
				for (int i = 1; i <= count; i++)
				{
					float scale = strength * (fadeOut ? 1f - (float)(i - 1) / count : 1f);
					var dir = new Vector3((float)random.NextDouble() * 2f - 1f, (float)random.NextDouble() * 2f - 1f,
						(float)random.NextDouble() * 2f - 1f);
					offsets[i] = dir.normalized * scale;
				}
			}, t =>
			{
				float k = t * (offsets.Length - 1);
				int i = Math.Min((int)k, offsets.Length - 2);
				Vector3 p = start + offsets[i] + (offsets[i + 1] - offsets[i]) * (k - i);
				if (snapping) p = new Vector3((float)Math.Round(p.x), (float)Math.Round(p.y), (float)Math.Round(p.z));
				target.localPosition = p;
			});
			tweener.ease = false;
			return tweener;
		}
	}
}
