/*
 * Opens or folds weapons for a routed event. It takes the ActorController on the source object and
 * calls UnfoldingWeapons with the IsOpen flag on each of its weapon animation controllers. It does
 * nothing when that array is null.
 */
using Fenratro.Actor;
using Fenratro.Resource;
using System;
using UnityEngine;

namespace Fenratro.Events
{
	public class UnfoldingWeaponEventArgs : EventArgs
	{
		public GameObject Source { get; set; }

		public bool IsOpen { get; set; }
	}

	public class UnfoldingWeaponEventHandler : GlobalEventHandler<UnfoldingWeaponEventArgs>
	{
		private const float MaxDuration = 30f;

		private IResourceProvider resource;

		public event Action<EffectEventArgs> EffectPostProcess;
		public UnfoldingWeaponEventHandler(EventRouter router, IResourceProvider resource, ICoroutineRunner runner) : base(router)
		{
			this.resource = resource;
		}

		public override void OnEvent(UnfoldingWeaponEventArgs e)
		{
			var actorController = e.Source.GetComponent<ActorController>();
			var wac = actorController.WeaponAnimController;
			if(wac != null)
			{
				for (int i = 0; i < wac.Length; i++)
					wac[i].UnfoldingWeapons(e.IsOpen);
			}
		}
	}
}
