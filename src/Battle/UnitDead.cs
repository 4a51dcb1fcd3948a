/*
 * A UnitState subtype that is built through the base constructor alone.
 */
using UnityEngine;
using DG.Tweening;
using Fenratro.Utility;

namespace Fenratro.Battle
{
    public class UnitDead : UnitState
    {

        public UnitDead() : base()
        {






        }

    }
}
