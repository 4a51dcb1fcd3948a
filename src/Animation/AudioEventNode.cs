/*
 * Event node that asks the sound system to play a clip on the given object. Execution only builds
 * a SoundEventArgs with the clip path, the delay and full volume, then sends it through
 * Game.Event.
 */
using Fenratro.Events;
using Fenratro.Flow;
using Newtonsoft.Json;
using UnityEngine;

namespace Fenratro.Animation
{
    [EventNode("播放音效")]
    public class AudioEventNode : AnimatorEventNode
    {
        public string clipPath = string.Empty;

        [InputField("延遲")]
        public float delay = 0;

        [JsonIgnore]
        public AudioClip clip;

        public override void Execute()
        {
            // Without a parent this only runs the base behaviour and sends no sound event.
            base.Execute();
        }

        public override void Execute(GameObject parent)
        {
            // Unity's bool conversion treats a destroyed object as false, as well as null.
            if (!parent)
                return;

            base.Execute(parent);
            var e = new SoundEventArgs()
            {
                Parent = parent,
                SoundPath = clipPath,
                Delay = delay,
                SoundVolume = 1
            };

            Game.Event.Send(e);
        }
    }
}
