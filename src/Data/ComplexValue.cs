/*
 * Carries one value as both an int and a string, and converts implicitly to and from either, so
 * callers can pass whichever form they have.
 */
using System;

namespace Fenratro.Data
{
    public struct ComplexValue
    {
        public int iValue;
        public string sValue;

        public ComplexValue(int ival)
        {
            iValue = ival;
            sValue = iValue.ToString();
        }

        public ComplexValue(string sval)
        {
            // If the text is not a valid int, including null, iValue ends up 0 while sValue keeps
            // the text: "12" gives 12, "abc" gives 0.
            Int32.TryParse(sval, out iValue);
            sValue = sval;
        }

        public static implicit operator ComplexValue(int ival)
        {
            return new ComplexValue(ival);
        }

        public static implicit operator ComplexValue(string sval)
        {
            return new ComplexValue(sval);
        }

        public static implicit operator int(ComplexValue para)
        {
            return para.iValue;
        }

        public static implicit operator string(ComplexValue para)
        {
            return para.sValue;
        }
    }
}
