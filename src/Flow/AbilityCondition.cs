/*
 * Condition nodes that compare a skill or mantra level against a fixed Level using the chosen
 * operator. GetValue takes the level from the graph variable SkillLevel or MantraLevel. CheckValue
 * takes the level as an argument, so a caller that already has it can test it without setting a
 * graph variable. Both return false outside play mode and for any operator the switch does not
 * handle.
 */
using Artemis;
using Fenratro.Data;
using Fenratro.Manager;
using UnityEngine;

namespace Fenratro.Flow

{
    /// <summary>
    /// Empty base that groups the ability conditions under one type.
    /// </summary>
    public abstract class AbilityCondition : ConditionNode
    {
    }



    [Description("技能條件/招式等級")]
    public class SkillLevel : AbilityCondition
    {
        [InputField("比較方式", false)]
        public Operator op;

        [InputField("等級", false)]
        public int Level;

        /// <summary>
        /// The graph variable is read and cast to int on every call, so whatever set SkillLevel
        /// last decides the result.
        /// </summary>
        public override bool GetValue()
        {
            if (!Application.isPlaying)
                return false;

            int level = (int)Graph?.GetVariable("SkillLevel");
            // Worked case: op GreaterThen, Level 3 and a graph level of 5 gives 5 > 3, which is
            // true. Equal with the same numbers gives false.
            switch (op)
            {
                case Operator.GreaterThen:
                    return level > Level;
                case Operator.Equal:
                    return level == Level;
                case Operator.LessThen:
                    return level < Level;
                case Operator.NotEqual:
                    return level != Level;
                default:
                    return false;
            }

        }

        /// <summary>
        /// Repeats GetValue's comparison on the passed level. Change the two switches together so
        /// both entry points keep agreeing.
        /// </summary>
        public bool CheckValue(int level)
        {
            if (!Application.isPlaying)
                return false;

            int attribute = level;
            switch (op)
            {
                case Operator.GreaterThen:
                    return attribute > Level;
                case Operator.Equal:
                    return attribute == Level;
                case Operator.LessThen:
                    return attribute < Level;
                case Operator.NotEqual:
                    return attribute != Level;
                default:
                    return false;
            }


        }

        /// <summary>
        /// Editor label for the condition. An unhandled operator gives an empty string, matching
        /// the false result.
        /// </summary>
        public override string ToString()
        {
            switch (op)
            {
                case Operator.GreaterThen:
                    return "技能超過第 " + Level + " 級";
                case Operator.Equal:
                    return "技能等於第 " + Level + " 級";
                case Operator.LessThen:
                    return "技能小於第 " + Level + " 級";
                case Operator.NotEqual:
                    return "技能不等於第 " + Level + " 級";
                default:
                    return "";
            }
        }
    }

    [Description("技能條件/心法等級")]
    public class MantraLevel : AbilityCondition
    {
        [InputField("比較方式", false)]
        public Operator op;

        [InputField("等級", false)]
        public int Level;

        /// <summary>
        /// Same rules as SkillLevel.GetValue, but reading MantraLevel instead.
        /// </summary>
        public override bool GetValue()
        {
            if (!Application.isPlaying)
                return false;

            int level = (int)Graph?.GetVariable("MantraLevel");
            switch (op)
            {
                case Operator.GreaterThen:
                    return level > Level;
                case Operator.Equal:
                    return level == Level;
                case Operator.LessThen:
                    return level < Level;
                case Operator.NotEqual:
                    return level != Level;                
                default:
                    return false;
            }

        }

        /// <summary>
        /// Mirrors SkillLevel.CheckValue for mantra levels; keep it in step with GetValue above.
        /// </summary>
        public bool CheckValue(int level)
        {
            if (!Application.isPlaying)
                return false;

            int attribute = level;
            switch (op)
            {
                case Operator.GreaterThen:
                    return attribute > Level;
                case Operator.Equal:
                    return attribute == Level;
                case Operator.LessThen:
                    return attribute < Level;
                case Operator.NotEqual:
                    return attribute != Level;
                default:
                    return false;
            }


        }

        /// <summary>
        /// Label text differs from SkillLevel only in naming the mantra.
        /// </summary>
        public override string ToString()
        {
            switch (op)
            {
                case Operator.GreaterThen:
                    return "心法超過第 " + Level + " 級";
                case Operator.Equal:
                    return "心法等於第 " + Level + " 級";
                case Operator.LessThen:
                    return "心法小於第 " + Level + " 級";
                case Operator.NotEqual:
                    return "心法不等於第 " + Level + " 級";
                default:
                    return "";
            }
        }
    }
}
