/*
 * Passes at random with a chance given as a percentage.
 */
using Fenratro.Utility;
using System;
using UnityEngine;

namespace Fenratro.Flow
{
    [Description("條件/機率"), MenuOrder(1000)]
    public class Probability : ConditionNode
    {
        [InputField("值(百分比)")]
        public float value;

        public override bool GetValue()
        {
            if (!Application.isPlaying)
            {
                return false;
            }
            // Reseeds Unity's generator from a new Guid on every call, so rolls don't follow a
            // fixed seed.
            UnityEngine.Random.InitState(System.Guid.NewGuid().GetHashCode());
            // With value 25 it passes when the roll from 0 to 100 is below 25; value 0 never
            // passes.
            return (UnityEngine.Random.value * 100) < value;
        }

		public override string ToString()
		{
			return string.Format("機率 : {0}", value);
		}
    }
}
