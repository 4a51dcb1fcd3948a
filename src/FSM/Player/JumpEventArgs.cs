/*
 * Event args carrying a forward rate that defaults to zero.
 */
using System;
// 用來傳遞開始跳躍與其他相關設定
namespace Fenratro.FSM.Player
{
    public class JumpEventArgs : EventArgs
    {
        public float forwardRate = 0;
    }
}
