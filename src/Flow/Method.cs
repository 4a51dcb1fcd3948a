/*
 * Value update operations with display labels: assign, add, subtract, clear to zero, and multiply.
 */
using System.ComponentModel;

namespace Fenratro.Flow
{
    public enum Method
    {
        [DisplayName("等於")] Assign,

        [DisplayName("增加")] Add,

        [DisplayName("減少")] Sub,
        
        [DisplayName("等於0")] Clear,
        
        [DisplayName("相乘")] Multiply
    }
}
