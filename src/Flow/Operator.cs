/*
 * Comparison choices with display labels, numbered 0 to 3: greater, equal, less, and not equal.
 */
using System.ComponentModel;

namespace Fenratro.Flow
{
    public enum Operator
    {
        [DisplayName("大於")] GreaterThen,

        [DisplayName("等於")] Equal,

        [DisplayName("小於")] LessThen,

        [DisplayName("不等於")] NotEqual
    }
}
