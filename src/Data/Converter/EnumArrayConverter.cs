/*
 * Converts table text of "(key,value)" pairs into an EnumArray keyed by TEnum, and writes it back
 * in the same shape. Subclasses choose the value type, how to parse and append a value, which
 * values count as absent, and which bracket characters wrap each pair. Reading scans for bracket,
 * comma, bracket triples, parses the key through EnumsNET and the value through ParseValue.
 * Writing walks the cached enum members in order and emits each member's integer value as the key.
 */
using FileHelpers;
using System;
using System.Text;
using Fenratro.Utility;
using UnityEngine;

namespace Fenratro.Data.Converter
{
    /// <summary>
    /// EnumArray(N):N
    /// </summary>
    public class EnumArrayConverter<TEnum, TValue> : ConverterBase where TEnum : struct, IConvertible, IComparable, IFormattable
    {
        /// <summary>
        /// Static fields in a generic class exist once per closed type, so every converter of the
        /// same TEnum/TValue pair shares this builder. FieldToString clears it on entry and returns
        /// its contents.
        /// </summary>
        protected static StringBuilder sb = new StringBuilder();

        /// <summary>
        /// Subclasses whose values are themselves parenthesised switch the outer pair to '[' and
        /// ']', so an inner ')' is not taken as the pair's end.
        /// </summary>
        virtual protected char leftBracket => '(';
        virtual protected char comma => ',';
        virtual protected char rightBracket => ')';

        override public object StringToField(string from)
        {
            if (string.IsNullOrEmpty(from))
                return null;

            int minValue = EnumCacheFor<TEnum>.MinValue;

            EnumArray<TEnum, TValue> returnValue = new EnumArray<TEnum, TValue>();

            // Each pass jumps i to the pair's closing bracket, and the loop increment then moves
            // past it. Example: "(1,5)(2,7)" gives brackets at 0, 2 and 4, yielding key "1" and
            // value "5". The next search starts at 5 and gives 5, 7 and 9, yielding "2" and "7".
            for (int i = 0; i < from.Length; i++)
            {
                int leftIndex = from.IndexOf(leftBracket, i);
                if (leftIndex == -1)
                    continue;

                i = leftIndex;
                int commaIndex = from.IndexOf(comma, leftIndex);
                // An opening bracket with no later comma, or a comma with no later closing
                // bracket, ends parsing, and the pairs read so far are kept.
                if (commaIndex == -1)
                    break;

                i = commaIndex;
                // The closing bracket is searched from the comma, so a value such as "(3,10,40)"
                // inside "[1,(3,10,40)]" stays whole: the first ']' after the comma is the last
                // character.
                int rightIndex = from.IndexOf(rightBracket, i);
                if (rightIndex == -1)
                    break;

                i = rightIndex;

                string keyString = from.Substring(leftIndex + 1, commaIndex - leftIndex - 1);
                string valueString = from.Substring(commaIndex + 1, rightIndex - commaIndex - 1);

                // Key and value are parsed outside the try block, so only the store into the array
                // is guarded.
                object key = ParseKey(keyString);
                TValue value = ParseValue(valueString);
                try
                {
                    // If storing the pair throws, both the raw and parsed key and value are
                    // logged, the pair is skipped, and scanning continues.
                    returnValue[(TEnum)key] = value;
                }
                catch (Exception e)
                {
                    Debug.Log("解析錯誤 keyString : " + keyString + " key :" + key + " valueString : " + valueString + " value : " + value);
                    Debug.Log(e.Message);
                }

            }

            return returnValue;
        }

        override public string FieldToString(object from)
        {
            // A null field is written as an empty EnumArray, whose entries then pass through
            // IsNull like any other.
            EnumArray<TEnum, TValue> fromEA = from == null ? new EnumArray<TEnum, TValue>() : from as EnumArray<TEnum, TValue>;


            sb.Clear();
            var members = EnumCacheFor<TEnum>.Members;
            for (int i = 0; i < members.Count; i++)
            {
                // Entries are read by member position i. Values that IsNull reports as absent are
                // left out of the text entirely.
                if (IsNull(fromEA[i]))
                    continue;
                sb.Append(leftBracket);
                int intValue = EnumsNET.NonGeneric.NonGenericEnums.ToInt32(typeof(TEnum), members[i].value);
                sb.Append(intValue);
                sb.Append(comma);
                AppendValue(fromEA[i]);
                sb.Append(rightBracket);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Empty key text gives a boxed int 0. Text that EnumsNET cannot parse gives
        /// default(TEnum).
        /// </summary>
        private object ParseKey(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return 0;
            }
            else
            {
                object result;
                bool canParse = EnumsNET.NonGeneric.NonGenericEnums.TryParse(typeof(TEnum), str, out result);
                if (canParse)
                {
                    return EnumsNET.NonGeneric.NonGenericEnums.ToObject(typeof(TEnum), result);
                }

                return default(TEnum);
            }
        }

        /// <summary>
        /// The base reads every value as default(TValue). Each subclass overrides this to parse its
        /// own type.
        /// </summary>
        virtual protected TValue ParseValue(string str)
        {
            return default(TValue);
        }
        virtual protected void AppendValue(TValue value) => sb.Append(value);
        /// <summary>
        /// By default nothing counts as absent, so every enum member is written.
        /// </summary>
        virtual protected bool IsNull(TValue value) => false;
    }

    public class EnumStringArrayConverter<TEnum> : EnumArrayConverter<TEnum, string> where TEnum : struct, IConvertible, IComparable, IFormattable
    {
        protected override string ParseValue(string str)
        {
            return str;
        }
        /// <summary>
        /// Null or empty strings are omitted when writing.
        /// </summary>
        protected override bool IsNull(string value)
        {
            return value.IsNullOrEmpty();
        }
    }
    public class EnumIntArrayConverter<TEnum> : EnumArrayConverter<TEnum, int> where TEnum : struct, IConvertible, IComparable, IFormattable
    {
        protected override int ParseValue(string str)
        {
            // Empty or non-numeric value text becomes 0.
            if (string.IsNullOrEmpty(str))
            {
                return 0;
            }
            else
            {
                int result;
                if (int.TryParse(str, out result))
                {
                    return result;
                }
                else
                    return 0;
            }
        }

        /// <summary>
        /// Zero is treated as absent, so members holding 0 are not written. Reading them back
        /// leaves the default.
        /// </summary>
        protected override bool IsNull(int value)
        {
            return value == 0;
        }
    }

    /// <summary>
    /// IsNull is not overridden here, so every member is written, zeros included.
    /// </summary>
    public class EnumFloatArrayConverter<TEnum> : EnumArrayConverter<TEnum, float> where TEnum : struct, IConvertible, IComparable, IFormattable
    {
        protected override float ParseValue(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return 0;
            }
            else
            {
                float result;
                if (float.TryParse(str, out result))
                {
                    return result;
                }
                else
                    return 0;
            }
        }
    }

    public class EnumUpgradeableArrayConverter<TEnum> : EnumArrayConverter<TEnum, Upgradeable> where TEnum : struct, IConvertible, IComparable, IFormattable
    {
        override protected char leftBracket => '[';
        override protected char rightBracket => ']';

        protected override Upgradeable ParseValue(string str)
        {
            Upgradeable upgradeable = new Upgradeable();
            if (string.IsNullOrEmpty(str))
                return upgradeable;
            // The first and last characters are dropped as the value's own parentheses. The
            // remainder must hold three comma-separated parts.
            string tempStr = str.Substring(1, str.Length - 2);
            var strs = tempStr.Split(',');
            int result;
            // Parts are ordered level, max level, exp. For example, "(2,10,35)" gives Level 2,
            // MaxLevel 10 and Exp 35. AppendValue writes the same order back.
            upgradeable.MaxLevel = int.TryParse(strs[1], out result)? result : 0;
            upgradeable.Level = int.TryParse(strs[0], out result) ? result : 0;
            upgradeable.Exp = int.TryParse(strs[2], out result) ? result : 0;
            return upgradeable;
        }
        protected override bool IsNull(Upgradeable value)
        {
            return value == null;
        }

        protected override void AppendValue(Upgradeable value)
        {
            // Output per pair looks like "[key,(level,max,exp)]": the outer square brackets come
            // from the base class.
            sb.Append('(');
            sb.Append(value.Level);
            sb.Append(',');
            sb.Append(value.MaxLevel);
            sb.Append(',');
            sb.Append(value.Exp);
            sb.Append(')');
        }
    }

    public class EnumScopeValueArrayConverter<TEnum> : EnumArrayConverter<TEnum, ScopeValue> where TEnum : struct, IConvertible, IComparable, IFormattable
    {
        override protected char leftBracket => '[';
        override protected char rightBracket => ']';

        protected override ScopeValue ParseValue(string str)
        {
            ScopeValue scopeValue = new ScopeValue();
            if (string.IsNullOrEmpty(str))
                return scopeValue;
            // "(5,12)" becomes Min 5 and Max 12. A part that is not numeric becomes 0.
            string tempStr = str.Substring(1, str.Length - 2);
            var strs = tempStr.Split(',');
            int result;
            scopeValue.Min = int.TryParse(strs[0], out result) ? result : 0;
            scopeValue.Max = int.TryParse(strs[1], out result) ? result : 0;
            return scopeValue;
        }

        protected override bool IsNull(ScopeValue value)
        {
            return value == null;
        }

        protected override void AppendValue(ScopeValue value)
        {
            sb.Append('(');
            sb.Append(value.Min);
            sb.Append(',');
            sb.Append(value.Max);
            sb.Append(')');
        }
    }

    public class EnumEvaluationPointArrayConverter<TEnum> : EnumArrayConverter<TEnum, EvaluationPointInfo> where TEnum : struct, IConvertible, IComparable, IFormattable
    {
        override protected char leftBracket => '[';
        override protected char rightBracket => ']';

        protected override EvaluationPointInfo ParseValue(string str)
        {
            EvaluationPointInfo eval = new EvaluationPointInfo();
            if (string.IsNullOrEmpty(str))
                return eval;
            // The description is the text before the first comma and is kept untrimmed. A
            // description containing a comma is cut there, and its tail is read as the value.
            string tempStr = str.Substring(1, str.Length - 2);
            var strs = tempStr.Split(',');

            eval.Description = strs[0];

            int result;
            eval.Value = int.TryParse(strs[1], out result) ? result : 0;

            return eval;
        }

        protected override bool IsNull(EvaluationPointInfo value)
        {
            return value == null;
        }

        protected override void AppendValue(EvaluationPointInfo value)
        {
            sb.Append('(');
            sb.Append(value.Description);
            sb.Append(',');
            sb.Append(value.Value);
            sb.Append(')');
        }
    }

    public class EnumEvaluationRewardArrayConverter<TEnum> : EnumArrayConverter<TEnum, EvaluationReward> where TEnum : struct, IConvertible, IComparable, IFormattable
    {
        override protected char leftBracket => '[';
        override protected char rightBracket => ']';

        protected override EvaluationReward ParseValue(string str)
        {
            EvaluationReward evalR = new EvaluationReward();
            if (string.IsNullOrEmpty(str))
                return evalR;
            // "(id,count)": the id is kept as raw text and the count falls back to 0 when it is
            // not numeric.
            string tempStr = str.Substring(1, str.Length - 2);
            var strs = tempStr.Split(',');

            evalR.Id = strs[0];

            int result;
            evalR.Count = int.TryParse(strs[1], out result) ? result : 0;

            return evalR;
        }

        protected override bool IsNull(EvaluationReward value)
        {
            return value == null;
        }

        protected override void AppendValue(EvaluationReward value)
        {
            sb.Append('(');
            sb.Append(value.Id);
            sb.Append(',');
            sb.Append(value.Count);
            sb.Append(')');
        }
    }
}
