/*
 * Tracks the game calendar as a round number plus a time of day within it. Year, month and round
 * of month are derived from the round, and the matching Round data entry supplies the weather.
 * SetRound is the path that StartNewGame and NextReoud both take. It sets round and time,
 * recomputes the calendar fields and TotalTime, then applies the weather. Each property setter
 * notifies only on an actual change; the calendar fields also raise "Item" because Item's id is
 * built from them.
 */
using Fenratro.Data;
using Fenratro.Resource;
using Fenratro.Utility;
using Newtonsoft.Json;

namespace Fenratro.Manager
{
    public class RoundManager : PropertyChangedHandler
    {
        private const int maxTotalRound = 180;
        /// <summary>
        /// With 60 rounds a year in months of 5 rounds, each year has months 1 to 12.
        /// </summary>
        private const int maxYearRound = 60;
        private const int maxMonthRound = 5;
        private const int startRound = 1;

        [MessagePack.IgnoreMember]
        [JsonIgnore]
        public IDataProvider Data => Game.Data;

        public int CurrentYear
        {
            get { return currentYear; }
            set
            {
                if (currentYear == value)
                    return;
                currentYear = value;
                NotifyPropertyChanged("Item");
                NotifyPropertyChanged("CurrentYear");
            }
        }

        private int currentYear;

        public int CurrentMonth
        {
            get { return currentMonth; }
            set
            {
                if (currentMonth == value)
                    return;
                currentMonth = value;
                NotifyPropertyChanged("Item");
                NotifyPropertyChanged("CurrentMonth");
            }
        }

        private int currentMonth;

        public int CurrentRoundOfMonth
        {
            get { return currentRoundOfMonth; }
            set
            {
                if (currentRoundOfMonth == value)
                    return;
                currentRoundOfMonth = value;
                NotifyPropertyChanged("Item");
                NotifyPropertyChanged("CurrentRoundOfMonth");
            }
        }

        private int currentRoundOfMonth;

        public int CurrentTime
        {
            get { return currentTime; }
            set
            {
                if (currentTime == value)
                    return;
                currentTime = value;
                NotifyPropertyChanged("CurrentTime");
            }
        }

        private int currentTime;

        public int CurrentWeather
        {
            get { return currentWeather; }
            set
            {
                if (currentWeather == value)
                    return;
                currentWeather = value;
                NotifyPropertyChanged("CurrentWeather");
            }
        }

        /// <summary>
        /// Weather starts at 1 until SetRound applies a value from round data.
        /// </summary>
        private int currentWeather = 1;

        public int CurrentRound
        {
            get { return currentRound; }
            set
            {
                if (currentRound == value)
                    return;
                currentRound = value;
                NotifyPropertyChanged("CurrentRound");
            }
        }

        private int currentRound;

        public int TotalTime
        {
            get { return totalTime; }
            set
            {
                if (totalTime == value)
                    return;
                totalTime = value;
                NotifyPropertyChanged("TotalTime");
            }
        }

        private int totalTime;

        public TimeStage CurrentStage
        {
            get { return currentStage; }
            set
            {
                if (currentStage == value)
                    return;
                currentStage = value;
                NotifyPropertyChanged("CurrentStage");
            }
        }

        private TimeStage currentStage = TimeStage.Begin;

        [MessagePack.IgnoreMember]
        [JsonIgnore]
        public Round Item
        {
            get
            {
                // Example: year 1, month 3, round 2 gives id "r1032". The cached entry is reused
                // while the id is unchanged, and it stays stale if Data is null.
                string id = string.Format("r{0}{1:00}{2}", CurrentYear, CurrentMonth, CurrentRoundOfMonth);
                if (item == null || item.Id != id)
                {
                    if (Data != null)
                    {
                        item = Data.Get<Round>(id);
                    }
                }
                return item;
            }
        }

        private Round item;

        public void StartNewGame()
        {
            SetRound(startRound, TimeType.Day);
        }

        public void NextReoud(TimeType timeType = TimeType.Day)
        {
            SetRound(CurrentRound + 1, timeType);
        }

        public void SetRound(int round, TimeType timeType = TimeType.Day)
        {
            CurrentRound = round;
            CurrentTime = (int)timeType;
            // The calendar fields must be recomputed before Item is read, because Item's id comes
            // from them. Sunny is used when no Round entry exists.
            OnRoundChanged();
            WeatherType weatherType = Item != null ? (WeatherType)Item.WeatherType : WeatherType.Sunny;
            SetWeather(weatherType);
        }

        void OnRoundChanged()
        {
            // Example: round 67 gives tempRound 66, year 66 / 60 + 1 = 2, yearInRound 6, month 6 /
            // 5 + 1 = 2 and round of month 66 % 5 + 1 = 2. Since 60 is a multiple of 5, tempRound
            // % 5 equals yearInRound % 5.
            int tempRound = CurrentRound - 1;
            CurrentYear = ((tempRound) / maxYearRound) + 1;
            int yearInRound = ((tempRound) % maxYearRound);
            CurrentMonth = (yearInRound / maxMonthRound) + 1;
            CurrentRoundOfMonth = ((tempRound % maxMonthRound) + 1);

            //每個round有兩個時間段
            TotalTime = (CurrentRound - 1) * 2 + CurrentTime;
        }

        public void SetStage(TimeStage stage)
        {
            CurrentStage = stage;

            // Reaching the End stage forces Night; TotalTime is not recomputed here.
            if (stage == TimeStage.End)
                CurrentTime = (int)TimeType.Night;
        }

        public void NextTime()
        {
            int time = CurrentTime + 1;
            // Time cannot advance past Night within a round; moving on requires a round or stage
            // change.
            if (time > (int)(TimeType.Night))
            {
                Logger.LogError("晚上不能在進入下一個時間段, 請改用 [動作/切換場景、階段、日夜], 使用切階段");
                return;
            }

            if (time == CurrentTime)
                return;

            CurrentTime = time;
        }

        void SetWeather(WeatherType weatherType)
        {
            CurrentWeather = (int)weatherType;
        }
    }
}
