/*
 * A graph action that either stops the music or switches to another track through
 * Game.MusicPlayer, depending on IsStop.
 */
using System.ComponentModel;

namespace Fenratro.Flow
{
    [Description("動作/播放or停止音樂"), MenuOrder(0x87B)]
    public class MusicAction : GameAction
    {
        [InputField("音樂名(需加副檔名)")]
        public string MusicName;
        [InputField("轉換時間")]
        public float FadeTime;
        [InputField("是否連續")]
        public bool Continuous;
        [InputField("音量大小(0-1)")]
        public float Volume;
        /// <summary>
        /// IsStop defaults to true, so a new node stops the music until it is unchecked. While it
        /// is set, MusicName, FadeTime, Volume and Continuous are ignored and only FadeOutTime is
        /// used.
        /// </summary>
        [InputField("是否停止(打勾 = 停止， 不打勾 = 不鳥)")]
        public bool IsStop = true;
        [InputField("停止淡出時間")]
        public float FadeOutTime = 0;

        public override bool GetValue()
        {
            if (IsStop)
                Game.MusicPlayer.StopByAction(FadeOutTime);
            else
            {
                Game.MusicPlayer.ChangeMusic(MusicName, FadeTime, Volume, Continuous);
            }
            return true;
        }

        public override string ToString()
        {
            // The label leaves out IsStop and FadeOutTime.
            return $"切換音樂 : {MusicName} 淡出時間 : {FadeTime} 音量大小 : {Volume} 是否連續 : {Continuous}";
        }
    }
}
