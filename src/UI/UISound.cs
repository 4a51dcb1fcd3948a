/*
 * Plays UI sound effects on highlight and press. Each handler returns without sound when its file
 * name is empty. Otherwise it sends a 2D SoundEventArgs at full volume and no delay, parented to
 * the UI canvas, with the path built from GameConfig.UISoundFolder plus the file name.
 */
using Fenratro.Events;
using Fenratro.Utility;
using UnityEngine.EventSystems;

namespace Fenratro.UI
{
    public class UISound : UIBehaviour
    {
        /// <summary>
        /// Public, so each instance can set a different file or an empty one to stay silent.
        /// </summary>
        public string Highlighted = "UISE_Slide01.wav";
        public string Pressed = "UISE_Select01.wav";

        public void OnHighlighted()
        {
            if (Highlighted.IsNullOrEmpty())
                return;

            var sound = new SoundEventArgs
            {
                Parent = Game.UI.Canvas.gameObject,
                SoundPath = GameConfig.UISoundFolder + Highlighted,
                Delay = 0f,
                Is3D = false,
                SoundVolume = 1f,
            };
            Game.Event.Send(sound);
        }

        public void OnPressed()
        {
            if (Pressed.IsNullOrEmpty())
                return;

            var sound = new SoundEventArgs
            {
                Parent = Game.UI.Canvas.gameObject,
                SoundPath = GameConfig.UISoundFolder + Pressed,
                Delay = 0f,
                Is3D = false,
                SoundVolume = 1f,
            };
            Game.Event.Send(sound);
        }
    }
}
