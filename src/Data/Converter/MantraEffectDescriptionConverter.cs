/*
 * FileHelpers converters that read MantraEffectDescription items, each pairing a level with a
 * description, singly or as a parenthesised list, and write them back via each item's ToText. A
 * single item is split on commas into an integer level and a trimmed description. The list
 * converter removes the outer brackets, turns each ")(" boundary into '*', splits there, and
 * parses every piece with a shared single-item converter, skipping those that come back null.
 */
using FileHelpers;
using System;
using System.Collections.Generic;

namespace Fenratro.Data.Converter
{
    /// <summary>
    /// MantraEffectDescription(1):1
    /// </summary>
    public class MantraEffectDescriptionConverter : ConverterBase
    {
        /// <summary>
        /// 資料行解析函數
        /// </summary>
        /// <param name="from"></param>
        /// <returns>返回 MantraEffectDescription</returns>
        public override object StringToField(string from)
        {
            // Blank text or a lone "0" is treated as no description and returns null.
            if (string.IsNullOrEmpty(from) || from.Trim() == "0") return null;

            string[] values = from.Split(',');
            return CreateMantraEffectDescription(values);
        }

        public override string FieldToString(object from)
        {
            //直接操作 MantraEffectDescription
            MantraEffectDescription value = (MantraEffectDescription)from;
            if (value != null) return value.ToText();
            return "";
        }

        public object CreateMantraEffectDescription(string[] from)
        {
            try
            {
                MantraEffectDescription mantraEffectDescription = new MantraEffectDescription();
                mantraEffectDescription.MartraLevel = int.Parse(from[0].Trim());
                // Only the second comma-separated part is used, so a description that itself
                // contains a comma is cut at that comma and the rest is dropped.
                mantraEffectDescription.EffectDescription = from[1].Trim();
                return mantraEffectDescription;
            }
            catch (Exception)
            {
                return null;
            }
            
        }
    }


    // -----------------------------------------
    // MantraEffectDescription(N):N
    // -----------------------------------------
    public class MantraEffectDescriptionListConverter : ConverterBase
    {
        private static MantraEffectDescriptionConverter converter = new MantraEffectDescriptionConverter();

        public override object StringToField(string from)
        {
            List<MantraEffectDescription> list = new List<MantraEffectDescription>();
            // Too short to hold a bracketed item, so the result is an empty list.
            if (string.IsNullOrEmpty(from) || from.Length < 2) return list;
            // A description containing ")(" or '*' would be split apart here as well.
            string tempString = from.Substring(1, from.Length - 2).Replace(")(", "*");
            string[] tempStrings = tempString.Split('*');
            foreach (string item in tempStrings)
            {
                MantraEffectDescription MantraEffectDescription = converter.StringToField(item) as MantraEffectDescription;
                if (MantraEffectDescription != null) list.Add(MantraEffectDescription);
            }
            return list;
        }

        public override string FieldToString(object from)
        {
            //直接操作 List<MantraEffectDescription>
            List<MantraEffectDescription> list = from as List<MantraEffectDescription>;
            string returnStr = string.Empty;
            if (list == null) return returnStr;
            if (list.Count == 0) return returnStr;
            foreach (MantraEffectDescription item in list)
            {
                // Items are joined with no separator. The list text therefore relies on ToText
                // adding its own parentheses.
                returnStr += converter.FieldToString(item);
            }
            return returnStr;
        }
    }
}
