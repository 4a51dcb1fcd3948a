/*
 * FileHelpers converters for MantraPropertyEffect entries of four comma-separated parts: level,
 * BattleProperty, Method and maximum value. Both enums go through Enum.Parse, which accepts a
 * member name or a numeric string and is case-sensitive. The list converter strips the outer
 * parentheses from "(...)(...)", splits at each ")(" boundary via a '*' placeholder, and parses
 * each piece with a shared single-item converter. Writing joins each item's ToText output.
 */
using FileHelpers;
using Fenratro.Battle;
using Fenratro.Flow;
using System.Collections.Generic;

namespace Fenratro.Data.Converter
{
    /// <summary>
    /// MantraPropertyEffect(N):N
    /// </summary>
    public class MantraPropertyEffectConverter : ConverterBase
    {
        /// <summary>
        /// 資料行解析函數
        /// </summary>
        /// <param name="from"></param>
        /// <returns>返回 MantraPropertyEffect</returns>
        public override object StringToField(string from)
        {
            // Blank text or a lone "0" means no effect and returns null.
            if (string.IsNullOrEmpty(from) || from.Trim() == "0") return null;

            string[] values = from.Split(',');
            return CreateMantraPropertyEffect(values);
        }

        public override string FieldToString(object from)
        {
            //直接操作 MantraPropertyEffect
            MantraPropertyEffect value = (MantraPropertyEffect)from;
            if (value != null) return value.ToText();
            return "";
        }

        public object CreateMantraPropertyEffect(string[] from)
        {
            try
            {
                MantraPropertyEffect mantraPropertyEffect = new MantraPropertyEffect();
                mantraPropertyEffect.MartraLevel = int.Parse(from[0].Trim());
                // Example: "2,Attack,Add,50" would give level 2, the Attack property, the Add
                // method and MaxValue 50, provided those names exist in the two enums.
                mantraPropertyEffect.Property = (BattleProperty)System.Enum.Parse(typeof(BattleProperty), from[1].Trim());
                mantraPropertyEffect.Method = (Method)System.Enum.Parse(typeof(Method), from[2].Trim());
                mantraPropertyEffect.MaxValue = int.Parse(from[3].Trim());
                return mantraPropertyEffect;
            }
            catch (System.Exception)
            {
                return null;
            }
        }
    }


    // -----------------------------------------
    // MantraPropertyEffect(N):N
    // -----------------------------------------
    public class MantraPropertyEffectListConverter : ConverterBase
    {
        private static MantraPropertyEffectConverter converter = new MantraPropertyEffectConverter();

        public override object StringToField(string from)
        {
            List<MantraPropertyEffect> list = new List<MantraPropertyEffect>();
            // Missing or one-character text gives an empty list rather than null.
            if (string.IsNullOrEmpty(from) || from.Length < 2) return list;
            string tempString = from.Substring(1, from.Length - 2).Replace(")(", "*");
            string[] tempStrings = tempString.Split('*');
            foreach (string item in tempStrings)
            {
                MantraPropertyEffect mantraPropertyEffect = converter.StringToField(item) as MantraPropertyEffect;
                // Entries that failed to parse are left out, so the list can be shorter than the
                // number of bracketed groups.
                if (mantraPropertyEffect != null) list.Add(mantraPropertyEffect);
            }
            return list;
        }

        public override string FieldToString(object from)
        {
            //直接操作 List<MantraPropertyEffect>
            List<MantraPropertyEffect> list = from as List<MantraPropertyEffect>;
            string returnStr = string.Empty;
            if (list == null) return returnStr;
            if (list.Count == 0) return returnStr;
            foreach (MantraPropertyEffect item in list)
            {
                // Concatenated without separators, so round-tripping depends on ToText wrapping
                // each item in parentheses.
                returnStr += converter.FieldToString(item);
            }
            return returnStr;
        }
    }
}
