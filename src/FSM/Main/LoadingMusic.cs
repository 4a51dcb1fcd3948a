/*
 * Switches the audio snapshots for the map name and then the music track, always in that order. It
 * then waits one frame and reports finished.
 */
using System.Collections;

namespace Fenratro.FSM.Main
{
    internal class LoadingMusic : LoadingItem
    {
        private string music, mapname;

        public LoadingMusic(float weights, string music, string mapname) : base(weights)
        {
            this.music = music;
            this.mapname = mapname;
        }

        public override IEnumerator StartLoading()
        {
            Game.MusicPlayer.ChangeAudioSnapshots(mapname);
            Game.MusicPlayer.ChangeMusic(music);
            yield return null;
            OnLoadingFinish?.Invoke();
        }
    }
}
