/*
 * Holds the KeyCodes bound to one logical key, plus runtime press state and hold time that JSON
 * skips.
 */
namespace Fenratro.Controller {
    using Newtonsoft.Json;
    using UnityEngine;

    public class InputEvent {
        [JsonConverter(typeof(KeyCodeArrayJsonConverter))]
        public KeyCode[] KeyCode { get; set; }
        bool isKeyDown = false;
        [JsonIgnore]
        public bool IsKeyDown {
            get {
                return isKeyDown;
            }
            set {
                // Only a real change of state resets HeldTime.
                if (isKeyDown == value)
                    return;
                isKeyDown = value;
                HeldTime = 0;
            }
        }
        [JsonIgnore]
        public float HeldTime { get; set; } = 0;
    }
}
