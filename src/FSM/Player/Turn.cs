/*
 * Turns the player through one CharacterTurn. On every entry it reuses or lazily creates it, binds
 * it to the machine, model and controller, then starts it with the event arguments read as
 * TrunEventArgs.
 */
using UnityEngine;
using Fenratro.Utility;

namespace Fenratro.FSM.Player
{
    public class Turn : PlayerState
    {
        CharacterTurn characterTurn;

        protected override void OnEnable()
        {
            if (characterTurn == null)
            {
                characterTurn = new CharacterTurn();
            }

            characterTurn.Initialization(fsm, fsm.ObjectComponent.Model, fsm.ActorController);
            characterTurn.Execute(fsm.eventArgs as TrunEventArgs);
        }
    }
}
