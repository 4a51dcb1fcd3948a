/*
 * Carries a battle move: the mover, the move time, a target position, and the move and facing
 * modes. The handler forwards the whole argument object unchanged to BattleMovePostProcess
 * subscribers.
 */
using Fenratro.Animation;
using System;
using UnityEngine;

namespace Fenratro.Events
{
	public class BattlMoveEventArgs : System.EventArgs
	{
		public UnityEngine.GameObject Mover;
		
		public float MoveTime;

		public Vector3 Position = Vector3.zero;

		public BattleMoveEventNode.MoveTo Move;

		public BattleMoveEventNode.FaceTo Face;
	}

	public class BattleMoveEventHander : GlobalEventHandler<BattlMoveEventArgs>
	{
		public BattleMoveEventHander(EventRouter router) : base(router)
		{
		}

		public event Action<BattlMoveEventArgs> BattleMovePostProcess;
		public override void OnEvent(BattlMoveEventArgs e)
		{
			BattleMovePostProcess?.Invoke(e);
		}
	}
}
