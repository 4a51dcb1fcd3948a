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
