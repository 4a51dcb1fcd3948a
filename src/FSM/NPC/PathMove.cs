/*
 * NPC state that delegates movement to a CharacterPathMove. The helper is built in Initialization
 * from the machine's model and controller. It is then run on enable with the machine's pending
 * payload and stepped on every physics update.
 */
using Fenratro.Actor;
using Fenratro.Data;
using Fenratro.Data.Converter;
using Fenratro.Utility;
using Newtonsoft.Json;
using UnityEngine;

namespace Fenratro.FSM.NPC
{
    public class PathMove : NPCState
    {
        private CharacterPathMove characterPathMove;

        public override void Initialization()
        {
            characterPathMove = new CharacterPathMove();
            characterPathMove.Initialization(fsm, fsm.ObjectComponent.Model, fsm.ActorController);
        }

        protected override void OnEnable()
        {
            if (characterPathMove == null)
            {
                Debug.Log("characterPathMove == null");
                return;
            }

            // A payload that is not MoveEventArgs arrives as null, for example the turn arguments
            // left by TURN. Execute treats null as re-entry.
            characterPathMove.Execute(fsm.eventArgs as MoveEventArgs);
        }

        /// <summary>
        /// Logs and returns if Initialization has not run.
        /// </summary>
        void FixedUpdate()
        {
            if (characterPathMove == null)
            {
                Debug.Log("characterPathMove == null");
                return;
            }

            characterPathMove.FixedUpdate();
        }
    }
}
