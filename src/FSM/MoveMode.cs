/*
 * Movement target kind: follow a path or go to a position.
 */
using System.ComponentModel;

namespace Fenratro.FSM
{
    public enum MoveMode
    {
        [DisplayName("路徑")] Path,

        [DisplayName("位置")] Position
    }
}
