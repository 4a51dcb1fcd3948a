/*
 * End-sequence widget that raises BlockClick with itself when it is clicked or when its movie
 * ends.
 */
using UnityEngine;
using UnityEngine.Video;
using Fenratro.UI.Component;

namespace Fenratro.UI
{
    public class WGEnding : UIWidget
    {
        public WGBtn Block;

        public System.Action<WGEnding> BlockClick;

        public void OnBlockClick()
        {
            BlockClick?.Invoke(this);
        }

        /// <summary>
        /// Movie end and click share one callback, so subscribers cannot tell them apart.
        /// </summary>
        public void OnMovieEnd()
        {
            BlockClick?.Invoke(this);
        }
    }
}
