/*
 * A UnitState subtype that is built through the base constructor alone.
 */
using DG.Tweening;
using Fenratro.Hexagon;
using Fenratro.Utility;
using UnityEngine;

namespace Fenratro.Battle
{
    public class UnitMoving : UnitState
    {

        public UnitMoving() : base()
        {


        }
    }
}
