/*
 * Plays a sound effect by sending a SoundEventArgs through Game.Event, with Game.FSM's gameObject
 * as the parent. The sound path is built from the SoundType subfolder and the file name.
 */
using Fenratro.Events;
using System.ComponentModel;
using UnityEngine;

namespace Fenratro.Flow
{
    [Description("動作/播放音效"), MenuOrder(0x87C)]
    public class SoundAction : GameAction
    {
        public enum SoundType
        {
            Battle,
            Environmental,
            Normal,
            UI
        }

        [InputField("音效類型")]
        public SoundType Type;
        [InputField("音效檔名(含副檔名)")]
        public string SoundName;
        [InputField("延遲")]
        public float Delay;
        [InputField("音量大小(0-1)")]
        public float Volume;

        /// <summary>
        /// Example: Type UI and SoundName "click.wav" give "Audio/Sound/UI/click.wav", since the
        /// enum's ToString yields its member name.
        /// </summary>
        private const string SoundFolder = "Audio/Sound/{0}/{1}";

        public override bool GetValue()
        {
            var parent = Game.FSM.gameObject;
            SoundEventArgs args = new SoundEventArgs()
            {
                Parent = parent,
                SoundPath = string.Format(SoundFolder, Type.ToString(), SoundName),
                Delay = Delay,
                SoundVolume = Volume,
            };
            // The action only sends the event and reports true; loading and playback are left to
            // whoever handles it.
            Game.Event.Send(args);
            return true;
        }

        public override string ToString()
        {
            // The label leaves out the sound type.
            return $"播放音效 : {SoundName} 延遲時間 : {Delay} 音量大小 : {Volume}";
        }
    }
}
