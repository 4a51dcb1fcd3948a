/*
 * Shows play, pause and loop buttons with a time readout for an animation-effect editor model.
 * Awake routes each button click to the PlayBarClick callback, passing that button's GameObject so
 * one handler can tell the buttons apart. UpdatePlayBar copies the model's time and flags into the
 * widgets and greys out each button whose flag is set.
 */
using System;
using Fenratro.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.UI
{
    public class WGPlayerBar : UIWidget
    {
        public Button BtnPlay;
        public Button BtnPause;
        public Button BtnLoop;

        public Text Frame;

        public Action<GameObject> PlayBarClick;

        protected override void Awake()
        {
            BtnPlay.onClick.AddListener(() =>
            {
                    PlayBarClick?.Invoke(BtnPlay.gameObject);
            });
            BtnPause.onClick.AddListener(() =>
            {
                    PlayBarClick?.Invoke(BtnPause.gameObject);
            });
            BtnLoop.onClick.AddListener(() =>
            {
                    PlayBarClick?.Invoke(BtnLoop.gameObject); 
            });
        }

        /// <summary>
        /// Prints nowTime to one decimal against maxTime, so 3.27 of 10 shows "3.3/10"; a set flag
        /// greys its button and a clear flag turns it back to white.
        /// </summary>
        public void UpdatePlayBar(ModelAnimEffectEditor model)
        {
            Frame.text = $"{model.nowTime:0.0}/{model.maxTime}";

            if (model.isPlay)
            {
                BtnPlay.image.color = Color.gray;
            }
            else
            {
                BtnPlay.image.color = Color.white;
            }
            if (model.isPause)
            {
                BtnPause.image.color = Color.gray;
            }
            else
            {
                BtnPause.image.color = Color.white;
            }
            if (model.isLoop)
            {
                BtnLoop.image.color = Color.gray;
            }
            else
            {
                BtnLoop.image.color = Color.white;
            }
        }

        void Update()
        {
        }
    }
}
