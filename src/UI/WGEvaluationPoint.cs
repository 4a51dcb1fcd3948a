/*
 * Evaluation line widget that sets a description text and a result sprite from caller values in
 * one call.
 */
using UnityEngine;

namespace Fenratro.UI
{
    public class WGEvaluationPoint : UIWidget
    {
        [SerializeField]
        private WGText description = null;

        [SerializeField]
        private WGImage result = null;

        public void UpdateWidget(string description, Sprite result)
        {
            this.description.Text = description;
            this.result.Sprite = result;
        }
    }
}
