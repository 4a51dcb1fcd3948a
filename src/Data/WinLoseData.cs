/*
 * Holds one win or lose condition: an id, an option type, and two values, each of which may be
 * given as an int or a string through ComplexValue.
 */
using Fenratro.Utility;
using System.ComponentModel;

namespace Fenratro.Data
{
    public class WinLoseData
    {
        [DisplayName("編號")]
        public string ID;

        [DisplayName("類型")]
        public WinLoseOption Type;

        [DisplayName("判斷數值1")]
        public ComplexValue Value1;

        [DisplayName("判斷數值2")]
        public ComplexValue Value2;

        public WinLoseData()
        {
        }

        public WinLoseData(string id, WinLoseOption type, ComplexValue value1, ComplexValue value2)
        {
            ID = id;
            Type = type;
            Value1 = value1;
            Value2 = value2;
        }
    }
}
