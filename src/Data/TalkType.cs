/*
 * Separates a plain message talk entry (0) from an option entry (1).
 */
using System.ComponentModel;

namespace Fenratro.Data
{
    public enum TalkType
    {
        [DisplayName("訊息")] Message = 0,
        [DisplayName("選項")] Option = 1,
    }
}
