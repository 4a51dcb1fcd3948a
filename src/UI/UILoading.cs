/*
 * Loading screen form. Show fills the shared tip list once and marks input as loading. SetPlayType
 * shows a random tip and fires the animator trigger for the transition type. OnAnimFinish hides
 * the form and clears the loading flag. SetValue tweens the progress bar's width.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DG.Tweening;
using UnityEngine;

namespace Fenratro.UI
{
    public class UILoading : UIForm
    {
        public enum LoadingType
        {
            DayToNight,
            NightToDay,
            ChangeScene,
            Normal
        }
        public UIDynamic UIDynamic;

        /// <summary>
        /// Static, so all instances share it; it is filled by the first Show.
        /// </summary>
        [NonSerialized] public static List<string> tips = new List<string>();
        private bool isinit = false;

        private Tweener BarTween;

        public RectTransform LoadingBar;

        private const int BarX = 490;
        private const int BarY = 16;

        public WGText Tip;

        /// <summary>
        /// {0:00} pads to two digits: 1 gives LoadingInterface0101 and 12 gives
        /// LoadingInterface0112.
        /// </summary>
        private const string tipkey = "LoadingInterface01{0:00}";

        public override void Show()
        {
            base.Show();
            if (!isinit)
            {
                for (int i = 1; i <= 99; i++)
                {
                    var key = string.Format(tipkey, i);
                    var str = Game.Data.Get<Data.StringTable>(key);
                    if (str == null)
                    {
                        // The first missing key ends the scan, so tip keys must be numbered
                        // without gaps.
                        break;
                    }
                    tips.Add(str.Text);
                }
                isinit = true;
            }
            Game.Input.IsLoading = true;
        }

        public void OnAnimFinish()
        {
            Hide();
            Game.Input.IsLoading = false;
        }

        private async Task Process(LoadingType type)
        {
            // Waits on AsyncTools.GetAwaiter(0.3f) before setting the trigger.
            await AsyncTools.GetAwaiter(0.3f);
            switch (type)
            {
                case LoadingType.DayToNight:
                    UIDynamic.SetTrigger("DayToNight");
                    break;
                case LoadingType.NightToDay:
                    UIDynamic.SetTrigger("NightToDay");
                    break;
                case LoadingType.ChangeScene:
                    UIDynamic.SetTrigger("ChangeScene");
                    break;
                case LoadingType.Normal:
                    UIDynamic.SetTrigger("Finish");
                    break;
            }
        }

        public void SetPlayType(LoadingType type)
        {
            Tip.Text = RandomTip();
            // Not awaited; SetPlayType returns before the trigger is set.
            SetPlayTypeAsync(type);
        }

        public static string RandomTip()
        {
            // Range(int, int) excludes the upper bound, so id runs from 0 to Count - 1; Show must
            // have loaded the tips first.
            var id = UnityEngine.Random.Range(0, tips.Count);
            return tips[id];
        }

        public async void SetPlayTypeAsync(LoadingType type)
        {
            await Process(type);
        }

        public void ReSetValue()
        {
            LoadingBar.sizeDelta = new Vector2(0, BarY);
        }

        public void SetValue(float value, float max)
        {
            // Adds a 10-unit base to the fraction of BarX: value 0.5 of max 1 gives 10 + 245 =
            // 255.
            float x = 10 + (value / max) * BarX;
            
            // Values up to 1 tween over 0.5 s and larger ones over 3 s; the running tween is
            // killed first so two never drive the bar at once.
            if (value <= 1)
            {
                BarTween?.Kill();
                BarTween = LoadingBar.DOSizeDelta(new Vector2(x, BarY), 0.5f);
            }
            else
            {
                BarTween?.Kill();
                BarTween = LoadingBar.DOSizeDelta(new Vector2(x, BarY), 3f);
            }
        }

        [ContextMenu("setvaluetest")]
        public void setvaluetest()
        {
            SetValue(1, 1);
        }
    }
}
