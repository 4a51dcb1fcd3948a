/*
 * Matches a DateTime against a pattern of minute, hour, day, month and year fields separated by
 * single spaces. The constructor splits the pattern and builds one CronExpression per field.
 * Validate checks each field against the matching part of the time, in that same order, and
 * returns false at the first mismatch, so "0 9 * * *" matches only 9:00 on any date.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Fenratro.Utility
{
    public class CronSyntex
    {
        CronExpression[] expression = new CronExpression[5];//(Minute Hour Day Month Year)

        public CronSyntex(string format)
        {
            string[] segment = format.Split(' ');

            for (int i = 0; i < segment.Length; i++)
            {
                expression[i] = new CronExpression(segment[i]);
            }
        }

        public bool Validate(DateTime time)
        {
            // The array order must match the field order in the pattern, because each index pairs
            // a value with its expression.
            int[] units = { time.Minute, time.Hour, time.Day, time.Month, time.Year };

            for (int i = 0; i < expression.Length; i++)
            {
                if (!expression[i].Validate(units[i]))
                {
                    return false;
                }
            }
            return true;
        }

    }

    /// <summary>
    /// Each field chooses its check once, by the first form it matches: "*", a comma list, a dash
    /// range, a leading slash step or a single number. Any other text passes every value.
    /// </summary>
    class CronExpression
    {
        Func<int, bool> validateMethod;
        List<int> arguments;

        public CronExpression(string s)
        {
            if (s == "*")
            {
                validateMethod = AlwaysPass;
            }
            else if (s.Contains(","))
            {
                arguments = s.Split(',').Select(item => int.Parse(item)).ToList();
                validateMethod = Equal;
            }
            else if (s.Contains("-"))
            {
                string[] range = s.Split('-');
                // For "9-17", Between accepts 9 through 17 inclusive.
                arguments = new List<int>() { int.Parse(range[0]), int.Parse(range[1]) };
                validateMethod = Between;
            }
            else if (s[0] == '/')
            {
                s = s.Remove(0, 1);
                arguments = new List<int>() { int.Parse(s) };
                validateMethod = Interval;
            }
            else
            {
                int n = 0;
                if (int.TryParse(s, out n))
                {
                    arguments = new List<int>();
                    arguments.Add(n);
                    validateMethod = At;
                }
                else
                {
                    validateMethod = AlwaysPass;
                }
            }
        }

        bool AlwaysPass(int value) => true;
        bool Between(int value) => arguments[0] <= value && value <= arguments[1];
        bool Equal(int value) => arguments.Any(x => x == value);
        /// <summary>
        /// "/15" on minutes passes 0, 15, 30 and 45, because only those leave a remainder of zero.
        /// </summary>
        bool Interval(int value) => value % arguments[0] == 0;
        bool At(int value) => value == arguments[0];

        public bool Validate(int value) => validateMethod.Invoke(value);
    }
}
