/*
 * Drives path walking through one CharacterPathMove. Each entry reuses or lazily creates it, binds
 * it to the machine, the model and the actor controller, and starts it with the event arguments
 * read as MoveEventArgs.
 */
using UnityEngine;

namespace Fenratro.FSM.Player
{
    public class PathMove : PlayerState
    {
        CharacterPathMove characterPathMove;

        protected override void OnEnable()
        {
            if (characterPathMove == null)
            {
                characterPathMove = new CharacterPathMove();
            }

            // Initialization runs on every entry, so a kept instance still binds to the current
            // model and controller.
            characterPathMove.Initialization(fsm, fsm.ObjectComponent.Model, fsm.ActorController);
            characterPathMove.Execute(fsm.eventArgs as MoveEventArgs);
        }

        private void FixedUpdate()
        {
            // Every physics step is handed to the path mover.
            characterPathMove.FixedUpdate();
        }
    }
}
