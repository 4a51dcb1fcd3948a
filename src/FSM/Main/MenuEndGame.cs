/*
 * Ends the game from the menu at once: on entry it hides all UI, reboots, sets the map to Main and
 * sends FINISHED with IsReturnMain set, as EndGame does when there is no cinematic.
 */
using BehaviourMachine;
using UnityEngine;

namespace Fenratro.FSM.Main
{
    public class MenuEndGame : MainState
    {
        protected override void OnEnable()
        {
            UI.HideAll();
            OnFinish();
        }

        private void OnFinish()
        {
            LoadingEventArgs loadingEventArgs = new LoadingEventArgs
            {
                IsReturnMain = true
            };
            Game.ReBoot();
            GameData.SetMap("Main");
            SendEvent("FINISHED", loadingEventArgs);
        }
    }
}
