/*
 * NPC state that delegates to a CharacterTurn created in Initialization. On enable it runs with
 * the machine's pending payload, and any payload that is not a TrunEventArgs becomes null, which
 * resumes or finishes a turn already started.
 */
using Fenratro.Actor;
using UnityEngine;

namespace Fenratro.FSM.NPC
{
    public class Turn : NPCState
    {
        private CharacterTurn characterTurn;

        public override void Initialization()
        {
            characterTurn = new CharacterTurn();
            characterTurn.Initialization(fsm, fsm.ObjectComponent.Model, fsm.ActorController);
        }

        protected override void OnEnable()
        {
            if (characterTurn == null)
            {
                Debug.Log("characterTurn == null");
                return;
            }

            characterTurn.Execute(fsm.eventArgs as TrunEventArgs);
        }
    }
}
