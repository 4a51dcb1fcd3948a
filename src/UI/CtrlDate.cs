/*
 * Copies the round manager's calendar state into a date view. RegisteredView subscribes to
 * GameData.Round.PropertyChanged and then replays the four watched property names, so the view is
 * filled at once rather than waiting for the next change. Round_PropertyChanged turns each
 * property into a string-table lookup or an enum pair and passes it to the matching view setter.
 * RegisteredView and UnRegisteredView must be called in pairs, or the handler stays attached or
 * runs twice per change.
 */
using System.ComponentModel;

using Fenratro.Manager;

namespace Fenratro.UI
{
    public class CtrlDate : CtrlFrom
    {
        #region 繼承

        /// <summary>
        /// The 00 format pads to at least two digits: month 3 gives "Number_03" and year 12 gives
        /// "Number_12".
        /// </summary>
        private const string number = "Number_{0:00}";
        /// <summary>
        /// The round number is appended without padding, so round 2 gives "RoundOfTime_2".
        /// </summary>
        private const string roundOfTime = "RoundOfTime_";
        private UIDate view;

        public CtrlDate(UIDate view) => this.view = view;

        public void RegisteredView()
        {
            GameData.Round.PropertyChanged += Round_PropertyChanged;
            // PropertyChanged only fires on later changes, so each watched name is pushed through
            // the handler once to set the current values.
            Round_PropertyChanged(GameData.Round, new PropertyChangedEventArgs("CurrentYear"));
            Round_PropertyChanged(GameData.Round, new PropertyChangedEventArgs("CurrentMonth"));
            Round_PropertyChanged(GameData.Round, new PropertyChangedEventArgs("CurrentRoundOfMonth"));
            Round_PropertyChanged(GameData.Round, new PropertyChangedEventArgs("CurrentTime"));
        }

        public void UnRegisteredView() => GameData.Round.PropertyChanged -= Round_PropertyChanged;

        #endregion

        /// <summary>
        /// 當人物介面開啟時進行，監聽改變時間的值
        /// </summary>
        private void Round_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RoundManager roundManager = sender as RoundManager;
            // Nothing is updated until Data is set or when the sender is not a RoundManager.
            if (Data is null || roundManager is null) return;

            // 去檢查哪個值被改變了
            switch (e.PropertyName)
            {
                case "CurrentYear":  // 當年份改變時觸發
                    // If the lookup returns null, the ?. makes the view receive null text.
                    view.SetYear(Data.Get<Data.StringTable>(string.Format(number, roundManager.CurrentYear))?.Text);
                    break;
                case "CurrentMonth":  // 當月份改變時觸發
                    view.SetMonth(Data.Get<Data.StringTable>(string.Format(number, roundManager.CurrentMonth))?.Text);
                    break;
                case "CurrentRoundOfMonth":  // 當天數改變時觸發
                    view.SetRoundOfMonth(Data.Get<Data.StringTable>(roundOfTime + roundManager.CurrentRoundOfMonth)?.Text);
                    break;
                case "CurrentTime": // 當時間及天氣改變時被觸發
                    // The raw values are cast straight to the data enums, so their numbering must
                    // match the round manager's values.
                    view.SetTimeAndWeather((Data.WeatherType)roundManager.CurrentWeather, (Data.TimeType)roundManager.CurrentTime);
                    break;
            }
        }
    }
}
