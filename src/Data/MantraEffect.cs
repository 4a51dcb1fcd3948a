/*
 * Defines the level-gated effects of an inner skill. Each record unlocks at MartraLevel: a text
 * description that is colored differently before and after unlocking, a stat effect scaled
 * linearly by level and combined by a Flow.Method, and a buff ID. Below the unlock level the stat
 * effect yields 0 and the buff yields null. Each record has a ToText that writes it back as a
 * tuple.
 */
using System;
using System.ComponentModel;

using FileHelpers;

using UnityEngine;

using Fenratro.Battle;

namespace Fenratro.Data
{
    /// <summary>
    /// 內功效果表現
    /// </summary>
    public class MantraEffectDescription
    {
        /// <summary>
        /// 解鎖的等級
        /// </summary>
        [DisplayName("內功需求等級")]
        public int MartraLevel;
        /// <summary>
        /// 效果描述
        /// </summary>
        [DisplayName("內功效果敘述")]
        public string EffectDescription;

        /// <summary>
        /// Splits the text at the full-width colon into a label and a body. Below the unlock level
        /// both parts are grey. Otherwise the label is gold and the body green. For example, "A：B"
        /// at level 2 with MartraLevel 5 renders fully grey.
        /// </summary>
        public string GetDescription(int _level)
        {
            // The text needs at least one full-width colon, or reading the second part throws.
            // Anything after a second colon is dropped.
            var split_str = EffectDescription.Split('：');
            if (_level < MartraLevel)
            {
                return $"<color=#8A8A8A>{split_str[0]}：\n{split_str[1]}</color>";
            }
            else
            {
                return $"<color=#F5CE78>{split_str[0]}：</color>\n<color=#00ff00>{split_str[1]}</color>";
            }
        }

        public string GetDescription()
        {
            return EffectDescription;
        }

        public string ToText()
        {
            return $"({MartraLevel}, {EffectDescription})";
        }
    }

    /// <summary>
    /// 內功數值類型的效果
    /// </summary>
    public class MantraPropertyEffect
    {
        /// <summary>
        /// 解鎖的等級
        /// </summary>
        [DisplayName("內功需求等級")]
        public int MartraLevel;
        /// <summary>
        /// 效果改變的屬性
        /// </summary>
        [DisplayName("內功效果屬性")]
        public BattleProperty Property;
        /// <summary>
        /// 削弱至提升數值的方式
        /// </summary>
        [DisplayName("提升的方式")]
        public Flow.Method Method;
        /// <summary>
        /// 修為最高提升值
        /// </summary>
        [DisplayName("等級最高提升值")]
        public int MaxValue;

        /// <summary>
        /// Scales MaxValue linearly by the fraction of the maximum level reached, then applies the
        /// method. For example, with MaxValue 100, level 5 and maximum 10, the scaled value is 50.
        /// Add returns 50, and Multiply with a current value of 200 returns 100. _max_level must be
        /// non-zero.
        /// </summary>
        public int GetValue(int _level, int _max_level, int _now_value)
        {
            if (_level < MartraLevel)
                return 0;
            float value = MaxValue * ((float)(_level) / _max_level);
            // execute already returns an int, so the fraction is truncated here before the final
            // cast.
            value = execute(value, _now_value);
            return (int)value;
        }

        private int execute(float _value, float _current)
        {
            switch (Method)
            {
                // Assign and Add both return the scaled value, Sub negates it, Clear returns 0,
                // and Multiply treats it as a percentage of the current value. Any other method
                // returns the current value unchanged.
                case Flow.Method.Assign:
                    return (int)_value;
                case Flow.Method.Add:
                    return (int)_value;
                case Flow.Method.Sub:
                    return (int)(-_value);
                case Flow.Method.Clear:
                    return 0;
                case Flow.Method.Multiply:
                    return (int)(_current * (_value / 100f));
                default:
                    return (int)_current;
            }
        }

        public string ToText()
        {
            return $"({MartraLevel}, {Property.ToString()}, {Method.ToString()}, {MaxValue})";
        }
    }

    /// <summary>
    /// 內功BUFFER類型的效果
    /// </summary>
    public class MantraBufferEffect
    {
        /// <summary>
        /// 解鎖的等級
        /// </summary>
        [DisplayName("內功需求等級")]
        public int MartraLevel;
        /// <summary>
        /// 獲得的BUFFER編號
        /// </summary>
        [DisplayName("buffer編號")]
        public string BufferId;

        /// <summary>
        /// Returns null until the skill reaches the unlock level, then the configured buff ID.
        /// </summary>
        public string GetBufferId(int _level)
        {
            if (_level < MartraLevel)
                return null;
            return BufferId;
        }

        public string ToText()
        {
            return $"({MartraLevel}, {BufferId})";
        }
    }
}
