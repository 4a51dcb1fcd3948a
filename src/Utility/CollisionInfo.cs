/*
 * Event arguments carrying the RaycastHit of a collision.
 */
using System;
using UnityEngine;

namespace Fenratro.Utility
{
	/// <summary>
	/// 碰撞訊息
	/// </summary>
	public class CollisionInfo : EventArgs
	{
		
		public RaycastHit Hit;
	}

}
