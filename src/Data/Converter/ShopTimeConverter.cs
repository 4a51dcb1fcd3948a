/*
 * FileHelpers converters for shop opening periods. One turns "open,close" text into a ShopPeriod
 * and back. The other handles a run of parenthesised periods such as "(1, 2)(3, 4)" by splitting
 * it and passing each part to a shared ShopPeriodConverter.
 */
using System.Collections.Generic;
using FileHelpers;
namespace Fenratro.Data.Converter
{
    public class ShopPeriodConverter : ConverterBase
    {
        public override object StringToField(string from)
        {
            ShopPeriod period = new ShopPeriod();

            // Empty text or "0" gives a default period.
            if (string.IsNullOrEmpty(from) || from.Trim() == "0")
            {
                return period;
            }

            string[] times = from.Split(',');
            // A part that is not an integer leaves its round at 0.
            int.TryParse(times[0], out period.OpenRound);
            int.TryParse(times[1], out period.CloseRound);

            return period;
        }

        public override string FieldToString(object from)
        {
            ShopPeriod period = (ShopPeriod)from;

            return string.Format("({0}, {1})", period.OpenRound, period.CloseRound);
        }
    }

    public class ShopPeriodListConverter : ConverterBase
    {
        static ShopPeriodConverter converter = new ShopPeriodConverter();

        public override object StringToField(string from)
        {
            List<ShopPeriod> result = new List<ShopPeriod>();
            if (string.IsNullOrEmpty(from) || from.Length < 2) return result;

            // Strips the first and last characters and turns each )( boundary into a separator, so
            // "(1, 2)(3, 4)" becomes "1, 2*3, 4". Integer parsing accepts the leading space in "
            // 2".
            string t = from.Substring(1, from.Length - 2).Replace(")(", "*");
            string[] ss = t.Split('*');

            for (int i = 0; i < ss.Length; i++)
            {
                ShopPeriod period = converter.StringToField(ss[i]) as ShopPeriod;
                if (period != null) result.Add(period);
            }

            return result;
        }

        public override string FieldToString(object from)
        {
            List<ShopPeriod> periods = from as List<ShopPeriod>;
            string value = string.Empty;

            if (periods == null) return value;
            if (periods.Count == 0) return value;

            foreach (var p in periods)
            {
                // Periods are joined with no separator, which yields the )( boundaries the reader
                // splits on.
                value += converter.FieldToString(p);
            }

            return value;
        }
    }
}
