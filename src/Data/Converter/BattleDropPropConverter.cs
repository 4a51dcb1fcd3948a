/*
 * FileHelpers field converters that turn table text into BattleDropProp items and lists of them. A
 * single item is "Id,Amount", split on commas. The list form wraps each item in parentheses, as in
 * "(a,1)(b,2)". The list converter strips the outer pair, swaps each ")(" boundary for '*', splits
 * on '*', and passes every piece to one shared single-item converter. Writing concatenates each
 * item's ToText output.
 */
using FileHelpers;
using System;
using System.Collections.Generic;

namespace Fenratro.Data.Converter
{
    /// <summary>
    /// BattleDropProp(1):1
    /// </summary>
    public class BattleDropPropConverter : ConverterBase
    {
        /// <summary>
        /// 資料行解析函數
        /// </summary>
        /// <param name="from"></param>
        /// <returns>返回 BattleDropProp</returns>
        public override object StringToField(string from)
        {
            // Blank text or a lone "0" means no drop and gives null, which the list converter then
            // skips.
            if (string.IsNullOrEmpty(from) || from.Trim() == "0") return null;

            string[] values = from.Split(',');
            return CreateBattleDropProp(values);
        }

        public override string FieldToString(object from)
        {
            //直接操作 BattleDropProp
            BattleDropProp value = (BattleDropProp)from;
            if (value != null) return value.ToText();
            return "";
        }

        public object CreateBattleDropProp(string[] from)
        {
            try
            {
                BattleDropProp battleDropProp = new BattleDropProp();
                battleDropProp.Id = from[0].Trim();
                // A missing second field or non-numeric amount throws. The catch below turns that
                // into null, so a bad entry is silently dropped rather than failing the row.
                battleDropProp.Amount = int.Parse(from[1].Trim());
                return battleDropProp;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }


    // -----------------------------------------
    // BattleDropProp(N):N
    // -----------------------------------------
    public class BattleDropPropListConverter : ConverterBase
    {
        private static BattleDropPropConverter converter = new BattleDropPropConverter();

        public override object StringToField(string from)
        {
            List<BattleDropProp> list = new List<BattleDropProp>();
            // An empty or one-character field yields an empty list, never null.
            if (string.IsNullOrEmpty(from) || from.Length < 2) return list;
            // Example: "(gem,5)(coin,20)" becomes "gem,5)(coin,20", then "gem,5*coin,20", then
            // splits into "gem,5" and "coin,20".
            string tempString = from.Substring(1, from.Length - 2).Replace(")(", "*");
            string[] tempStrings = tempString.Split('*');
            foreach (string item in tempStrings)
            {
                BattleDropProp battleDropProp = converter.StringToField(item) as BattleDropProp;
                if (battleDropProp != null) list.Add(battleDropProp);
            }
            return list;
        }

        public override string FieldToString(object from)
        {
            //直接操作 List<BattleDropProp>
            List<BattleDropProp> list = from as List<BattleDropProp>;
            string returnStr = string.Empty;
            if (list == null) return returnStr;
            if (list.Count == 0) return returnStr;
            foreach (BattleDropProp item in list)
            {
                // Items are concatenated with no separator, so the result depends entirely on the
                // format that BattleDropProp.ToText emits.
                returnStr += converter.FieldToString(item);
            }
            return returnStr;
        }
    }
}
