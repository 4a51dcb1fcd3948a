/*
 * Keeps the player standing still. Entry halts the controller's custom motion and zeroes speed and
 * turn. Any nonzero left stick sends MOVE, and Submit, Home and Cancel run the nearest
 * interaction, open the home form and open the settings screen.
 */
using Fenratro.Controller;
using Fenratro.UI;
using Fenratro.Actor;

namespace Fenratro.FSM.Player
{
    public class Idle : PlayerState
    {
        protected override void OnEnable()
        {
            // Skipped until OnEnabled has cached the controller from the entity.
            if (fsm.ActorController == null) return;
            fsm.ActorController.StopCustom();
            fsm.ActorController.Speed = 0f;
            fsm.ActorController.Turn = 0f;
        }

        internal override void OnLeftAxisMove(UnityEngine.Vector2 axis)
        {
            // Any tilt leaves Idle, even one below Move's 0.1 release threshold, which sends
            // FINISHED straight back.
            if(axis != UnityEngine.Vector2.zero)
            {
                SendEvent(PlayerStateMachine.MOVE);
            }
            
        }

        internal override void OnKeyDown(Key key)
        {
            switch (key)
            { 
                case Key.Submit:
                    fsm.ExecuteInteractive();
                    break;
                case Key.Home:
                    var homeUI = UI.Open<UIHome>();
                    homeUI.OpenForm((int)FormType.Home);
                    break;
                case Key.Cancel:
                    var settingUI = Game.UI.Open<UISetting>();
                    break;
                default:
                    break;
            }
            
        }

    }
}
