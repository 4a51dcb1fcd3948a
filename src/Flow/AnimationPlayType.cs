/*
 * How an animation plays: a number of times, for a duration, or in a loop.
 */
using System.ComponentModel;
namespace Fenratro.Flow
{
    public enum AnimationPlayType
    {
        [DisplayName("次數")]Times,

        [DisplayName("時間")]Duration,
        
        [DisplayName("循環")]Loop
    }
}
