/*
 * Dictionary of eleven string keys to flags, built with only the first key set true and the other
 * ten false.
 */
using Fenratro.Utility;

namespace Fenratro.Data
{
    public class Student : EventBasedDictionary<string, bool>
    {
        public Student()
        { 
            this.Add("in0101", true);
            this.Add("in0102", false);
            this.Add("in0103", false);
            this.Add("in0104", false);
            this.Add("in0105", false);
            this.Add("in0106", false);
            this.Add("in0107", false);
            this.Add("in0108", false);
            this.Add("in0109", false);
            this.Add("in0110", false);
            this.Add("in0111", false);
        }
    }
}
