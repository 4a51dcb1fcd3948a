/*
 * Gives every player state a virtual no-op for each input kind. The machine can then forward any
 * input to the active state, and a state overrides only the inputs it reacts to.
 */
using UnityEngine;
using Fenratro.UI;
using Fenratro.Controller;

namespace Fenratro.FSM.Player
{
    public abstract class PlayerState : GameState<PlayerStateMachine>
    {
        /// <summary>
        /// Exposes the game UI manager to states that open screens.
        /// </summary>
        internal UIManager UI => Game.UI;

        internal virtual void OnKeyDown(Key key)
        {
        }

        internal virtual void OnKeyHeld(Key key)
        {
        }

        internal virtual void OnKeyUp(Key key)
        {

        }

        internal virtual void OnRightAxisMove(Vector2 axis)
        {

        }

        internal virtual void OnLeftAxisMove(Vector2 axis)
        {

        }

        internal virtual void OnDPadAxisMove(Vector2 axis)
        {

        }

        internal virtual void OnThirdAxisMove(float axis)
        {

        }
    }
}
