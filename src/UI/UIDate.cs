/*
 * Displays the in-game year, month, part of the month, and a time-and-weather icon. The controller
 * pushes the values through the setters while the form is shown. Show always unregisters before
 * registering again. Hide and OnDestroy unregister, so the controller listens only while the form
 * is visible.
 */
using Fenratro.Data;
using UnityEngine;

namespace Fenratro.UI
{
    /// <summary>
    /// 常駐的日期顯示: 年、月、旬與時辰天氣, 顯示時由 CtrlDate 監聽回合的改變.
    /// </summary>
    public class UIDate : UIForm
    {
        [SerializeField] private WGText year;
        [SerializeField] private WGText month;
        [SerializeField] private WGText roundOfMonth;
        [SerializeField] private WGImage timeAndWeather;

        /// <summary>
        /// 依 (時辰 - 1) * 2 + (天氣 - 1) 排列: 日晴, 日雨, 夜晴, 夜雨.
        /// </summary>
        [SerializeField] private Sprite[] timeAndWeatherSprites;

        /// <summary>
        /// Exists only after the first Show, which is why Hide and OnDestroy use a null check.
        /// </summary>
        private CtrlDate controller;

        public override void Show()
        {
            if (controller == null)
            {
                controller = new CtrlDate(this);
            }
            base.Show();
            // Unregistering first keeps a second Show without a Hide from registering the view
            // twice.
            controller.UnRegisteredView();
            controller.RegisteredView();
        }

        public override void Hide()
        {
            controller?.UnRegisteredView();
            base.Hide();
        }

        protected override void OnDestroy()
        {
            controller?.UnRegisteredView();
            base.OnDestroy();
        }

        public void SetYear(string text) => year.Text = text;

        public void SetMonth(string text) => month.Text = text;

        public void SetRoundOfMonth(string text) => roundOfMonth.Text = text;

        public void SetTimeAndWeather(WeatherType weather, TimeType time)
        {
            // Example: time 2 and weather 1 give (2-1)*2 + (1-1) = 2, the third sprite. Any index
            // outside the array leaves the icon as it was.
            int index = ((int)time - 1) * 2 + ((int)weather - 1);
            if (timeAndWeather != null && timeAndWeatherSprites != null && index >= 0 && index < timeAndWeatherSprites.Length)
                timeAndWeather.Sprite = timeAndWeatherSprites[index];
        }
    }
}
