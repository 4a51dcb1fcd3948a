using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.UI
{
    public class UIBlackScreen : UIForm
    {
        [SerializeField] private Image blackScreen;

        public void Block(bool isBlock)
        {
            if (isBlock)
            {
                this.blackScreen.color = new Color(0, 0, 0, 0);
                Show();
            }
            else
            {
                Hide();
            }
        }

        /// <summary>
        /// Fades the black screen in (to black) or out (to clear, then hidden), then calls onComplete.
        /// </summary>
        public void DoFade(bool isFadeIn, float duration = .3f, System.Action onComplete = null)
        {
            Show();
            this.blackScreen.DOKill();
            this.blackScreen.color = new Color(0, 0, 0, isFadeIn ? 0f : 1f);
            this.blackScreen.DOFade(isFadeIn ? 1f : 0f, duration).OnComplete(() =>
            {
                if (!isFadeIn)
                    Hide();
                onComplete?.Invoke();
            });
        }

        public void Stop()
        {
            this.blackScreen.DOKill(true);
        }

        public void Pause()
        {
            this.blackScreen.DOPause();
        }

        public void Resume()
        {
            this.blackScreen.DOPlay();
        }
    }
}
