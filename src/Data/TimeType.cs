/*
 * Day or night, numbered from 1, so 0 is not a named value.
 */
using System.ComponentModel;

namespace Fenratro.Data
{
    public enum TimeType
    {
        [DisplayName("日")] Day = 1,
        [DisplayName("夜")] Night = 2,
    }
}
