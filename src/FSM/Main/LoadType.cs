/*
 * Scene load placement modes: the default position and facing, custom, or keep the scene, position
 * and facing unchanged.
 */
using System.ComponentModel;

namespace Fenratro.FSM.Main
{
    public enum LoadType
    {
        [DisplayName("預設位置.面向")] Default,

        [DisplayName("自訂")] Custom,

        [DisplayName("不變換場景.位置.面向")] UnChange
    }
}
