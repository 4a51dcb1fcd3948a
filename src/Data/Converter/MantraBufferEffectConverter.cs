/*
 * FileHelpers converters for MantraBufferEffect and lists of it. A single item is
 * "level,bufferId", with both parts trimmed. The list converter expects parenthesised items such
 * as "(1,b1)(2,b2)". It strips the outer pair, replaces each ")(" with '*', splits on '*', and
 * hands each piece to one shared single-item converter, dropping pieces that fail. Writing
 * concatenates each item's ToText output with no separator.
 */
using FileHelpers;
using System;
using System.Collections.Generic;

namespace Fenratro.Data.Converter
{
    /// <summary>
    /// MantraBufferEffect(1):1
    /// </summary>
    public class MantraBufferEffectConverter : ConverterBase
    {
        /// <summary>
        /// 資料行解析函數
        /// </summary>
        /// <param name="from"></param>
        /// <returns>返回 MantraBufferEffect</returns>
        public override object StringToField(string from)
        {
            // Blank text or a lone "0" means no effect and returns null.
            if (string.IsNullOrEmpty(from) || from.Trim() == "0") return null;

            string[] values = from.Split(',');
            return CreateMantraBufferEffect(values);
        }

        public override string FieldToString(object from)
        {
            //直接操作 MantraBufferEffect
            MantraBufferEffect value = (MantraBufferEffect)from;
            if (value != null) return value.ToText();
            return "";
        }

        public object CreateMantraBufferEffect(string[] from)
        {
            try
            {
                MantraBufferEffect MantraBuffer = new MantraBufferEffect();
                // The level comes first and must be an integer. A bad level or a missing buffer id
                // throws, and the catch returns null.
                MantraBuffer.MartraLevel = int.Parse(from[0].Trim());
                MantraBuffer.BufferId = from[1].Trim();
                return MantraBuffer;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }


    // -----------------------------------------
    // MantraBufferEffect(N):N
    // -----------------------------------------
    public class MantraBufferEffectListConverter : ConverterBase
    {
        private static MantraBufferEffectConverter converter = new MantraBufferEffectConverter();

        public override object StringToField(string from)
        {
            List<MantraBufferEffect> list = new List<MantraBufferEffect>();
            // Text shorter than two characters yields an empty list, not null.
            if (string.IsNullOrEmpty(from) || from.Length < 2) return list;
            // Example: "(1,b1)(3,b7)" becomes "1,b1*3,b7" and splits into "1,b1" and "3,b7".
            string tempString = from.Substring(1, from.Length - 2).Replace(")(", "*");
            string[] tempStrings = tempString.Split('*');
            foreach (string item in tempStrings)
            {
                MantraBufferEffect MantraBuffer = converter.StringToField(item) as MantraBufferEffect;
                if (MantraBuffer != null) list.Add(MantraBuffer);
            }
            return list;
        }

        public override string FieldToString(object from)
        {
            //直接操作 List<MantraBufferEffect>
            List<MantraBufferEffect> list = from as List<MantraBufferEffect>;
            string returnStr = string.Empty;
            if (list == null) return returnStr;
            if (list.Count == 0) return returnStr;
            foreach (MantraBufferEffect item in list)
            {
                // The result is only as parseable as the format that MantraBufferEffect.ToText
                // produces.
                returnStr += converter.FieldToString(item);
            }
            return returnStr;
        }
    }
}
