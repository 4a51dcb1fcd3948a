/*
 * Full-screen black overlay. Block shows it fully transparent or hides it, DoFade tweens its alpha
 * with DOTween, and Stop, Pause and Resume act on whatever tweens are running on the image.
 */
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
                // Alpha 0 clears any color an earlier fade left, so the form is shown without
                // darkening the picture.
                this.blackScreen.color = new Color(0, 0, 0, 0);
                Show();
            }
            else
            {
                Hide();
            }
        }

        /// <summary>
        /// Fades the picture in (black to clear, then hidden) or out (clear to black), then calls onComplete.
        /// </summary>
        public void DoFade(bool isFadeIn, float duration = .3f, System.Action onComplete = null)
        {
            Show();
            // Killing running tweens first keeps an earlier fade from fighting this one; because
            // the kill does not complete them, their callbacks do not fire.
            this.blackScreen.DOKill();
            this.blackScreen.color = new Color(0, 0, 0, isFadeIn ? 1f : 0f);
            this.blackScreen.DOFade(isFadeIn ? 0f : 1f, duration).OnComplete(() =>
            {
                // Only a fade in ends hidden; after a fade out, the black image stays shown.
                if (isFadeIn)
                    Hide();
                onComplete?.Invoke();
            });
        }

        public void Stop()
        {
            // Passing true completes the tweens before killing them, so the image jumps to its end
            // alpha.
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
