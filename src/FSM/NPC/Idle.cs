/*
 * Idle state that, on entry, stops custom actor motion and zeroes speed and turn. It does nothing
 * when no controller is attached.
 */
using Fenratro.Actor;
using UnityEngine;

namespace Fenratro.FSM.NPC
{
    public class Idle : NPCState
    {
        protected override void OnEnable()
        {
            if (fsm.ActorController == null)
                return;

            fsm.ActorController.StopCustom();
            fsm.ActorController.Speed = 0;
            fsm.ActorController.Turn = 0;
        }
    }
}
