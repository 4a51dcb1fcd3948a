/*
 * Condition nodes that compare GameData.Round against a configured value: round number, weather,
 * time of day or stage. Weather and time compare the stored int with the enum cast to int, while
 * stage compares enum values directly. Each returns false outside play mode.
 */
using UnityEngine;
using System;
using Newtonsoft.Json;
using Fenratro.Data;
using Fenratro.Manager;

using sysRandom = System.Random;
using UnityEngine.Events;
using Fenratro.Flow;
using Fenratro.Utility;
using Fenratro.FSM.Main;
using Fenratro.UI;

namespace Fenratro.Flow
{
    /// <summary>
    /// 檢查回合
    /// </summary>
    [DescriptionAttribute("條件/檢查當前回合")]
    [MenuOrderAttribute(1060)]
    public class CheckCurrentRound : ConditionNode
    {
        [InputField("回合(不使用倍數回合填-1)", true)]
        public int round = 5;
        [InputField("倍數", true)]
        public int multiple = 5;
        [InputField("最大回合", true)]
        public int max = Int32.MaxValue;
        [InputField("其餘回合")]
        public string other;
        
        /// <summary>
        /// A round passes when it lies within [round, max] and either (round - base) is a multiple
        /// of multiple or it appears in the comma list in other. Example with round 5 and multiple
        /// 5: round 5 gives 0 % 5 = 0 and passes; round 12 gives 7 % 5 = 2 and falls through to the
        /// list.
        /// </summary>
        public override bool GetValue()
        {
            if (!Application.isPlaying)
                return false;
            if(round > max)
            {
                
                Logger.Log("當作條件的基本回合比最大回合還大???????", Logger.LogLevel.ERROR);
                
                return false;
            }
            // With no base round and no list the condition passes unconditionally after logging.
            if(round <= 0 && string.IsNullOrEmpty(other))
            {
                
                Logger.Log("回合是沒設, 其餘回合又是沒填, 就不用這個條件了吧!!", Logger.LogLevel.ERROR);
                
                return true;
            }
            int curRound = Game.GameData.Round.CurrentRound;
            // This bound is checked before the list, so entries in other below round or above max
            // never match. With round 5, an entry of "3" fails at round 3.
            if(curRound > max || curRound < round)
                return false;
            
            if(round != -1)
            {
                var roundDown = curRound - round;
                // multiple must not be zero, or the remainder throws.
                var multi = roundDown % multiple;
                if(multi == 0)
                {
                    return true;
                }
            }
            if(!string.IsNullOrEmpty(other))
            {
                string[] rounds = other.Split(',');
                for(int i=0;i<rounds.Length;i++)
                {
                    // int.Parse allows surrounding spaces, so "3, 8" works, but any non-integer
                    // entry throws here.
                    int otherRound = int.Parse(rounds[i]);
                    if(curRound == otherRound)
                        return true;
                }
            }

            return false;
        }

        public override string ToString()
        {
            string str = "檢查當前回合符合 : ";
            bool roundConstraint = false;
            // When round equals max, the text shows that single round. Otherwise it describes a
            // range with a multiple.
            str += (round == max) ? round.ToString() : "大於 " + round + " 和小於 " + max +
             " 的" + multiple + " 倍數回合";
            if(!string.IsNullOrEmpty(other))
            {
                str += "或是 ";
                string[] rounds = other.Split(',');
                for(int i=0;i<rounds.Length;i++)
                {
                    int cRound = -1;
                    try
                    {
                        cRound = int.Parse(rounds[i]);
                        string sub = (i == rounds.Length-1) ? string.Empty : ",";
                        str += sub+cRound;
                    }
                    catch { 
                        // Any non-integer entry replaces the whole description with a warning and
                        // stops the loop.
                        cRound = -1; 
                        str = "不要填不是整數的東西可以嗎?"; 
                        break;
                    }
                }
                
            }
            else
            {
                if(!roundConstraint)
                    return str;
                else
                {
                    str += "(不設定任何回合就刪掉)";
                }
            }

            return str;
        }
    }
    
    /// <summary>
    /// 檢查天氣
    /// </summary>
    [DescriptionAttribute("條件/檢查當前天氣")]
    [MenuOrderAttribute(1061)]
    public class CheckCurrentWeather : ConditionNode
    {
        [InputField("天氣", true)]
        public Fenratro.Data.WeatherType weather;
        public override bool GetValue()
        {
            if (!Application.isPlaying)
                return false;
            // The weather is stored as an int, so it is compared with the enum's underlying value.
            int currentWeather = Game.GameData.Round.CurrentWeather;
            if (currentWeather == (int)weather)
            {
                return true;
            }

            return false;
        }
        public override string ToString()
        {
            return "檢查當前天氣符合 : " + EnumDisplayName.GetEnumDisplayName(typeof(WeatherType), weather.ToString());
        }
    }

    /// <summary>
    /// 檢查時間
    /// </summary>
    [DescriptionAttribute("條件/檢查當前時間")]
    [MenuOrderAttribute(1062)]
    public class CheckCurrentTime : ConditionNode
    {
        [InputField("時間", true)]
        public Fenratro.Data.TimeType time;
        public override bool GetValue()
        {
            if (!Application.isPlaying)
                return false;
            int currentTime = Game.GameData.Round.CurrentTime;
            if (currentTime == (int)time)
            {
                return true;
            }

            return false;
        }

        public override string ToString()
        {
            return "檢查當前時間符合 : " + EnumDisplayName.GetEnumDisplayName(typeof(TimeType), time.ToString());
        }
    }
    
    [DescriptionAttribute("條件/檢查當前階段")]
    [MenuOrderAttribute(1063)]
    public class CheckCurrentStage : ConditionNode
    {
        [InputField("時間", true)]
        public Manager.TimeStage stage;
        public override bool GetValue()
        {
            if (!Application.isPlaying)
                return false;
            TimeStage currentStage = Game.GameData.Round.CurrentStage;
            if (currentStage == stage)
            {
                return true;
            }

            return false;
        }

        public override string ToString()
        {
            return "檢查當前階段符合 : " + EnumDisplayName.GetEnumDisplayName(typeof(TimeStage), stage.ToString());
        }
    }
}
