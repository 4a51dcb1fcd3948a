/*
 * Title screen that mutes music and sound while three texts fade in, waits for any key, then fades
 * them out, restores the volumes and raises OnFinish. Islock keeps key presses from starting the
 * fade out until Dest's fade in has finished, and it stays set while the fade out runs.
 */
using UnityEngine.UI;
using DG.Tweening;

namespace Fenratro.UI
{
    public class UITitle : UIForm
    {
        public System.Action OnFinish;

        /// <summary>
        /// Both volumes are captured when the component is created, before Show zeroes them, and
        /// are written back in FadeOut's completion.
        /// </summary>
        private float musicVolume = Game.MusicPlayer.Current_Volume;

        private float soundVolume = GameConfig.SoundVolume;
        
        private bool Islock = true;

        public Text Dest;

        public Text Studio;

        public Text Tip;

        public override void Show()
        {
            base.Show();
            Game.Input.Push(this);

            Game.MusicPlayer.Current_Volume = 0;
            GameConfig.SoundVolume = 0;
            this.Islock = true;
            // Only Dest's tween unlocks input; Studio and Tip fade over the same one second in
            // parallel.
            Dest.DOFade(1, 1).OnComplete(delegate ()
            {
                this.Islock = false;
            });
            Studio.DOFade(1, 1);
            Tip.DOFade(1, 1);
        }

        public override void Hide()
        {
            base.Hide();
            Game.Input.Pop(this);
        }

        public void FadeOut()
        {
            this.Islock = true;

            Dest.DOFade(0, 1).OnComplete(delegate ()
            {
                this.Islock = false;

                Game.MusicPlayer.Current_Volume = this.musicVolume;
                GameConfig.SoundVolume = this.soundVolume;
                this.OnFinish?.Invoke();
            });
            Studio.DOFade(0, 1);
            Tip.DOFade(0, 1);
        }


        private void Update()
        {
            if (this.Islock)
            {
                return;
            }

            if (UnityEngine.Input.anyKeyDown)
            {
                this.FadeOut();
            }
        }
    }
}
