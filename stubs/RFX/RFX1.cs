// Stand-in for the RFX1 effect scripts: the motion that reports collisions and the shield trigger RFX1_ShieldInteraction uses (no physics runs, so no collision is reported).
using System;
using UnityEngine;

public class RFX1_TransformMotion : MonoBehaviour
{
	public class RFX1_CollisionInfo : EventArgs
	{
		public RaycastHit Hit;
	}

	public event EventHandler<RFX1_CollisionInfo> CollisionEnter;
}

public class RFX1_ShieldCollisionTrigger : MonoBehaviour
{
	public void OnCollision(RaycastHit hit, GameObject sender)
	{
	}
}
