/*
 * Polls the mapped keys and axes of one input device. It turns their state into KeyDown, KeyUp and
 * KeyHeld callbacks plus smoothed axis vectors. Process reads whether any KeyCode of each mapping
 * slot is held and passes that to ProcessKeyEvent, which keeps press and hold state on the slot's
 * InputEvent. It then calls four axis hooks that subclasses override, usually with AxisValue.
 * Timing adds Time.fixedDeltaTime per call, so durations match real time only when Process runs
 * once per fixed step.
 */
namespace Fenratro.Controller {

    using System;
    using UnityEngine;
    using Newtonsoft.Json;
    using Fenratro.Data.Converter;
    using Fenratro.Utility;

    public abstract class InputControl {
        /// <summary>
        /// 按鍵對應輸入值
        /// </summary>
        [JsonConverter(typeof(EnumArrayJsonConverter<Key, InputEvent>))]
        public EnumArray<Key, InputEvent> Mapping {
            get {
                return mapping;
            }
            // Replacing the table also replaces any press state held in it.
            set {
                mapping = value;
            }
        }
        [JsonIgnore]
        public Action<Key, InputType> KeyDown;
        [JsonIgnore]
        public Action<Key, InputType> KeyUp;
        [JsonIgnore]
        public Action<Key, InputType> KeyHeld;
        [JsonIgnore]
        public Vector2 RightAxis = Vector2.zero;
        [JsonIgnore]
        public Vector2 LeftAxis = Vector2.zero;
        [JsonIgnore]
        public Vector2 DPadAxis = Vector2.zero;
        [JsonIgnore]
        public float ThirdAxis = 0f;

        /// <summary>
        /// Seconds a key must stay held before KeyHeld starts firing.
        /// </summary>
        protected const float duration = 1f;

        protected InputType inputType;
        protected EnumArray<Key, InputEvent> mapping = new EnumArray<Key, InputEvent>();

        /// <summary>
        /// 處理輸入
        /// </summary>
        public void Process() {
            // The slot index is also the Key value reported to listeners, so slot i stands for
            // (Key)i.
            for (int i = 0; i < mapping.Count; i++) {
                if (mapping[i] == null)
                    continue;
                if (mapping[i].KeyCode == null)
                    continue;
                bool isDown = false;
                bool isExit = false;
                // A slot counts as pressed if any of its non-None KeyCodes is held. If every code
                // is None, isExit stays false and the slot gets no event, not even a release.
                for (int j = 0; j < mapping[i].KeyCode.Length; j++) {
                    if (mapping[i].KeyCode[j] == KeyCode.None) {
                        continue;
                    }
                    isExit = true;
                    isDown = Input.GetKey(mapping[i].KeyCode[j]);
                    
                    if (isDown) {
                        break;
                    }
                }
                if (isExit) {
                    ProcessKeyEvent(i, isDown);
                }
            }
            
            // Axis hooks run after the key loop, so they can read IsKeyDown values updated in this
            // same call.
            RightAxisMoveVetor();
            LeftAxisMoveVetor();
            DPadAxisMoveVetor();
            ThirdAxisMoveVetor();
        }

        private void ProcessKeyEvent(int key, bool isDown) {
            if (isDown) {
                if (!mapping[key].IsKeyDown) {
                    mapping[key].IsKeyDown = true;
                    KeyDown?.Invoke((Key)key, inputType);
                } else {
                    // KeyHeld fires on every call once the hold passes duration, not just once.
                    // With a 0.02 s fixed step that starts about fifty calls after KeyDown.
                    mapping[key].HeldTime += Time.fixedDeltaTime;
                    if (mapping[key].HeldTime > duration) {
                        KeyHeld?.Invoke((Key)key, inputType);
                    }
                }
            } else {
                if (mapping[key].IsKeyDown) {
                    mapping[key].IsKeyDown = false;
                    KeyUp?.Invoke((Key)key, inputType);
                }
            }
        }

        /// <summary>
        /// Ramps value toward 1 or -1 at 8 units per second, snapping to 0 first when it reverses.
        /// With neither flag set it eases back to 0 at the same rate. At a 0.02 s step each call
        /// moves 0.16, so 0 reaches 1 on the seventh call: 0.96, then 1.12 clamped to 1.
        /// </summary>
        protected void AxisValue(bool positive, bool negative, ref float value) {
            if (positive) {
                if (value < 0)
                    value = 0;
                value = value + 8f * Time.fixedDeltaTime;
                if (value > 1)
                    value = 1;
            } else if (negative) {
                if (value > 0)
                    value = 0;
                value = value - 8f * Time.fixedDeltaTime;
                if (value < -1)
                    value = -1;
            } else {
                if (value < 0) {
                    value = value + 8f * Time.fixedDeltaTime;
                    if (value > 0)
                        value = 0;
                } else if (value > 0) {
                    value = value - 8f * Time.fixedDeltaTime;
                    if (value < 0)
                        value = 0;
                }
            }
        }

        /// <summary>
        /// These defaults do nothing; device subclasses override the axes they support.
        /// </summary>
        protected virtual void RightAxisMoveVetor() { }
        protected virtual void LeftAxisMoveVetor() { }
        protected virtual void DPadAxisMoveVetor() { }
        protected virtual void ThirdAxisMoveVetor() { }
    }
}
