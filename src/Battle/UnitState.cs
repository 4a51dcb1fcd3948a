/*
 * Abstract IUnitState base that gives every unit state shared enable, disable and per-frame update
 * hooks.
 */
using UnityEngine;

namespace Fenratro.Battle
{
    public abstract class UnitState : IUnitState
    {
        public void OnEnable()
        {
        }

        public void OnDisable()
        {

        }

        public void Update()
        {
        }
    }
}
