/*
 * Plays a full-screen video. It reuses or opens the theater UI, plays the movie named in
 * MovieEventArgs with a callback that sends FINISHED, switches to mood music and closes any title
 * UI passed in. Exiting only hides the theater.
 */
using Fenratro.Flow;
using Fenratro.UI;
using UnityEngine;

namespace Fenratro.FSM.Main
{
    public class Movie : MainState
    {
        UITheater movie;

        protected override void OnEnable()
        {
            MovieEventArgs args = fsm.eventArgs as MovieEventArgs;
            if (movie == null)
            {
                movie = UI.Open<UITheater>();
            }
            else
            {
                movie.Show();
            }
            movie.PlayVideo(args.MovieID, OnFinish);
            Game.MusicPlayer.ChangeMusic("In_mood_01.wav",0,1);
            if (args.UITitle != null)
                args.UITitle.Close();
        }

        protected override void OnDisable()
        {
            if (movie == null) return;
            movie.Hide();
        }

        private void OnFinish()
        {
            SendEvent("FINISHED");
        }
    }
}
