/*
 * Shows one favorability reward entry. An empty content string, the default, shows the lock
 * object, and any other text is shown without it. LevelColor reads the level image's color.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.UI
{
    public class WGFavorabilityReward : UIWidget
    {
        [SerializeField]
        private Image level;
        [SerializeField]
        private WGText content;
        [SerializeField]
        private GameObject isLock;

        public Color LevelColor { get => level.color; }

        public void SetFavorability(string content = "")
        {
            isLock.SetActive(content == string.Empty);
            this.content.Text = content;
        }
    }
}
