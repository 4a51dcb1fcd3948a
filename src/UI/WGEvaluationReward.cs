/*
 * Reward entry widget whose single update call assigns an icon sprite and a content text together.
 */
using UnityEngine;

namespace Fenratro.UI
{
    public class WGEvaluationReward : UIWidget
    {
        [SerializeField]
        private WGImage icon = null;

        [SerializeField]
        private WGText content = null;

        public void UpdateWidget(Sprite icon, string content)
        {
            this.icon.Sprite = icon;
            this.content.Text = content;
        }
    }
}
