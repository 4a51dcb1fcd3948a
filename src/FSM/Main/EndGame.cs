/*
 * Runs the ending sequence: on entry it hides all UI, opens the ending screen, queues each ending
 * with its music, and starts playback. When the screen calls back, the state either returns to the
 * main menu flow or hands off to a cinematic. The cinematic id is copied from the event args on
 * entry and is read again only in the finish callback.
 */
using BehaviourMachine;
using Fenratro.Features;
using Fenratro.Flow;
using Fenratro.Manager;
using Fenratro.UI;
using System.Collections.Generic;
using UnityEngine;
using static Fenratro.Features.IEntityManager;

namespace Fenratro.FSM.Main
{
    public class EndGameEventArgs : System.EventArgs
    {
        public List<string> Endings { get; set; } = new List<string>();
        public List<string> Musics { get; set; } = new List<string>();
        public string CinematicId = string.Empty;
    }

    public class EndGame : MainState
    {
        private UIEnding ui_ending = null;
        private string cinematicId = string.Empty;

        protected override void OnEnable()
        {
            UI.HideAll();
            ui_ending = UI.Open<UIEnding>();
            if (ui_ending == null) return;
            EndGameEventArgs args = fsm.eventArgs as EndGameEventArgs;
            cinematicId = args.CinematicId;
            // Endings and Musics are paired by index, so Musics needs at least as many entries as
            // Endings.
            for (int i = 0; i < args.Endings.Count; i++)
            {
                ui_ending.AddEnding(args.Endings[i], args.Musics[i]);
            }
            ui_ending.Finish = OnFinish;
            ui_ending.NextEnding();
        }

        protected override void OnDisable()
        {
            if (ui_ending == null) return;
            ui_ending.Close();
            Game.MusicPlayer.Stop();
        }
        private void OnFinish()
        {
            // An empty cinematic id reboots the game, sets the map to Main and sends FINISHED with
            // IsReturnMain set, which makes Loading queue a random menu backdrop scene.
            if (cinematicId.IsNullOrEmpty())
            {
                LoadingEventArgs loadingEventArgs = new LoadingEventArgs
                {
                    IsReturnMain = true
                };

                Game.ReBoot();
                GameData.SetMap("Main");
                SendEvent("FINISHED", loadingEventArgs);                
            }
            else
            {
                CinematicEventArgs cinematicEventArgs = new CinematicEventArgs()
                {
                    CinematicId = cinematicId
                };
                SendEvent("CINEMATIC", cinematicEventArgs);
            }
        }
    }
}
