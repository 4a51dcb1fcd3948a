/*
 * Lists, per terrain texture layer in layer order, the GroundType that Footsteps plays.
 */
using System.Collections.Generic;
using UnityEngine;
using Fenratro.Utility;

namespace Fenratro.Utility
{
    public class TerrainSound : MonoBehaviour
    {
        public List<Footsteps.GroundType> map = new List<Footsteps.GroundType>();
    }
}
