/*
 * Relays each battle animation attack event to BattleHitPostProcess subscribers, passing only
 * whether the hit is the last one.
 */
using Fenratro.FSM.Battle;
using System;
using UnityEngine;

namespace Fenratro.Events
{
	public class BattleHitEventHander : GlobalEventHandler<BattleStateMachine.AnimationAttackEventArgs>
	{
		public BattleHitEventHander(EventRouter router) : base(router)
		{
		}

		public event Action<bool> BattleHitPostProcess;
		public override void OnEvent(BattleStateMachine.AnimationAttackEventArgs e)
		{
			BattleHitPostProcess?.Invoke(e.IsLast);
		}
	}
}
