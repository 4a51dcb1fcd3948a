/*
 * Spawns particle effects for routed EffectEventArgs. OnEvent loads the prefab by its formatted
 * path and notifies EffectPostProcess. It then creates one effect on the source, one per target,
 * or, for emitters, one per target that MoveTo slides between the source and target attach points.
 * CreateEffect places the clone and can parent it. It adds timers that stop emission and fade
 * lights 0.2 s before the end, and destroys the clone after the clamped duration.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Fenratro.Animation;
using Fenratro.Resource;
using Fenratro.Utility;
using UnityEngine;

namespace Fenratro.Events
{
	/// <summary>
	/// 特效事件處理
	/// </summary>
	public class EffectEventHandler : GlobalEventHandler<EffectEventArgs>
	{
		private const float MaxDuration = 30f;

		private IResourceProvider resource;

		public event System.Action<EffectEventArgs> EffectPostProcess;

		public EffectEventHandler(EventRouter router, IResourceProvider resource, ICoroutineRunner runner) : base(router)
		{
			this.resource = resource;
		}

		public override void OnEvent(EffectEventArgs e)
		{
			string path = string.Format(GameConfig.EffectPrefabPathFormat, e.PrefabPath);
			GameObject prefab = resource.Load<GameObject>(path);
			if (prefab == null)
			{
				Logger.Log(string.Format("[{0}] 找不到特效檔，路徑 = {1}", nameof(EffectEventHandler), e.PrefabPath), Logger.LogLevel.ERROR);
				return;
			}

			// before
			EffectPostProcess?.Invoke(e);
			if (e.IsOnTarget)
			{
				// A target-mode event with a null target list creates nothing.
				if (e.Target == null) return;

				for (int i = 0; i < e.Target.Count; i++)
				{
					if (e.IsEmitter)
					{
						// Emitted effects are never parented, so MoveTo alone drives their
						// position. Reverse emission swaps which end is the start.
						e.IgnoreParent = true;
						Transform _from = null, _to = null;
						if (e.IsEmitReverse)
						{
							_from = GetTransform(e.Target[i], e.AttachPointPath, e.TargetAttachPoint);
							_to = GetTransform(e.Source, e.ParentPath, e.ParentAttachPoint);
						}
						else
						{
							_from = GetTransform(e.Source, e.ParentPath, e.ParentAttachPoint);
							_to = GetTransform(e.Target[i], e.AttachPointPath, e.TargetAttachPoint);
						}

						var effect = CreateEffect(_from.gameObject, prefab, e);
						var moveCom = effect.AddComponent<MoveTo>();
						moveCom.from = _from;
						moveCom.to = _to;
						moveCom.duration = e.Duration;
						moveCom.isEmitForward = e.IsEmitForward;
					}
					else
					{
						CreateEffect(e.Target[i], prefab, e);
					}
				}
			}
			else
			{
				CreateEffect(e.Source, prefab, e);
			}
		}

		/// <summary>
		/// An AnimalEffectPoint anywhere under the object takes priority and resolves the attach
		/// point enum. Without one, the path is looked up under the root, and the root itself is
		/// used when that lookup finds nothing.
		/// </summary>
		private Transform GetTransform(GameObject go, string path, Animation.AnimalAttachPoint point)
		{
			Transform transform = null;
			AnimalEffectPoint attachPoint = go.GetComponentInChildren<AnimalEffectPoint>();

			transform = go.transform;
			if (attachPoint != null)
			{
				transform = attachPoint.GetAttachPointTransform(point);
			}
			else
			{				
				transform = transform.Find(path) ?? transform;
			}

			return transform;
		}

		private GameObject CreateEffect(GameObject parent, GameObject prefab, EffectEventArgs e)
		{
			// For example, a Duration of 45 clamps to 30: particles stop emitting at 29.8 s and
			// the object is destroyed at 30 s. Negative durations become 0.
			float duration = Mathf.Clamp(e.Duration, 0, MaxDuration);
			var attach = GetTransform(parent, e.ParentPath, e.ParentAttachPoint);
			var rotation = Quaternion.Euler(e.Rotation);
			// Values are written onto the prefab's transform before Instantiate so the clone
			// starts with them. The offset is rotated by the attach point and scaled by its x
			// scale only: an attach point at (1,0,0) with no rotation, localScale.x 2 and Position
			// (0,1,0) gives (1,2,0).
			prefab.transform.position = attach.position + attach.rotation * (e.Position * attach.localScale.x);
			prefab.transform.rotation = attach.rotation * rotation;
			prefab.transform.localScale = e.Scale;
			var go = prefab.Instantiate();

			if (!e.IgnoreParent)
			{
				go.transform.SetParent(attach);
				if (e.IgnoreParentRotation)
				{
					var ignoreParent = go.AddComponent<IgnoreParentRotation>();
					// The world rotation is captured once and reapplied every LateUpdate, so the
					// effect follows the parent's position but keeps this orientation.
					ignoreParent.rotation = attach.rotation * rotation;
				}
			}

			var particle = go.GetComponentInChildren<ParticleSystem>();
			var lit = go.GetComponentInChildren<Light>();
			if (particle)
			{
				var particleCom = particle.gameObject.AddComponent<CloseParticle>();
				particleCom.duration = duration - 0.2f;
				// Light fading is added only when a particle system is also present.
				if (lit) particle.gameObject.AddComponent<ClosePointLight>().duration = duration - 0.2f;
			}
			Object.Destroy(go, duration);
			return go;
		}

		public class IgnoreParentRotation : MonoBehaviour
		{
			public Quaternion rotation;
			void LateUpdate()
			{
				transform.rotation = rotation;
			}
		}
		
		public class MoveTo : MonoBehaviour
		{
			public Transform from;
			public Transform to;
			public bool isEmitForward;
			public float duration;
			private float time;
			public void Update()
			{
				// Progress is elapsed time over duration, and Vector3.Lerp clamps it. With
				// duration 2 and time 0.5 the effect sits a quarter of the way along; past the end
				// it stays on the target. Both ends are read each frame, so moving attach points
				// are tracked.
				float lerp = time / duration;
				if(isEmitForward)
				{
					transform.forward = (to.position - transform.position).normalized;
				}
				transform.position = Vector3.Lerp(from.position, to.position, lerp);
				time += Time.deltaTime;
				// Only this component is removed; the effect object itself is destroyed by
				// CreateEffect's timer.
				if(time > duration) Destroy(this);
			}
		}

		public class CloseParticle : MonoBehaviour
		{
			public float duration = 1;
			ParticleSystem[] particle;
			void Awake()
			{
				// With no particle systems found, the component disables and removes itself.
				particle = GetComponentsInChildren<ParticleSystem>();
				if (particle.Length == 0)
				{
					enabled = false;
					Object.Destroy(this);
				}
			}

			IEnumerator Start()
			{
				yield return new WaitForSeconds(duration);
				for (int i = 0; i < particle.Length; i++)
				{
					// StopEmitting lets live particles finish instead of clearing them.
					particle[i].Stop(true, ParticleSystemStopBehavior.StopEmitting);
				}
			}
		}

		public class ClosePointLight : MonoBehaviour
		{
			public float duration = 1;
			Light[] light;
			void Awake()
			{
				light = GetComponentsInChildren<Light>();
				if (light.Length == 0)
				{
					enabled = false;
					Object.Destroy(this);
				}
			}

			IEnumerator Start()
			{
				yield return new WaitForSeconds(duration);
				for (int i = 0; i < light.Length; i++)
				{
					// Each light fades to zero intensity over 0.2 s through DOTween.
					light[i].DOIntensity(0, 0.2f);
				}
			}
		}
	}
}
