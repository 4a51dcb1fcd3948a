/*
 * Reads a gamepad's sticks and D-pad through named Input Manager axes, with subclasses supplying
 * the names through six virtual properties. For each stick, AxisMoveVector checks the raw axes
 * against Sensitivity, ramps the stored vector with AxisValue and picks the dominant direction.
 * ProcessAxis then presses that direction's key and releases the other three, so at most one
 * direction per stick is down at a time.
 */
namespace Fenratro.Controller {
    using UnityEngine;
    using Fenratro.Data;

    public abstract class JoystickInputControl : InputControl {
        public JoystickInputControl() {
            inputType = InputType.Joystick;
        }

        protected virtual string leftHorizontal {
            get {
                return string.Empty;
            }
        }

        protected virtual string leftVertical {
            get {
                return string.Empty;
            }
        }

        protected virtual string rightHorizontal {
            get {
                return string.Empty;
            }
        }

        protected virtual string rightVertical {
            get {
                return string.Empty;
            }
        }

        protected virtual string dPadHorizontal {
            get {
                return string.Empty;
            }
        }

        protected virtual string dPadVertical {
            get {
                return string.Empty;
            }
        }

        /// <summary>
        /// A raw reading must exceed this magnitude before it counts as pushed.
        /// </summary>
        public float Sensitivity = 0.5f;

        /// <summary>
        /// Scratch flags, overwritten by each AxisMoveX and AxisMoveY call.
        /// </summary>
        bool right = false;
        bool left = false;
        bool up = false;
        bool down = false;
        
        /// <summary>
        /// Reused buffer, refilled before each ProcessAxis call.
        /// </summary>
        Key[] direction = new Key[4];

        protected override void LeftAxisMoveVetor() {
            AxisMoveVector(Key.LeftAxisUp, Key.LeftAxisDown, Key.LeftAxisRight, Key.LeftAxisLeft, leftVertical, leftHorizontal, ref LeftAxis);            
        }

        protected override void RightAxisMoveVetor() {
            AxisMoveVector(Key.RightAxisUp, Key.RightAxisDown, Key.RightAxisRight, Key.RightAxisLeft, rightVertical, rightHorizontal, ref RightAxis);
        }

        protected override void DPadAxisMoveVetor() {
            AxisMoveVector(Key.DPadUp, Key.DPadDown, Key.DPadRight, Key.DPadLeft, dPadVertical, dPadHorizontal, ref DPadAxis);
        }

        private void AxisMoveVector(Key up, Key down, Key right, Key left, string vertical, string horizontal, ref Vector2 axis) {
            AxisMoveVector(horizontal, vertical, ref axis);
            Key key = Key.None;

            // A direction is chosen only when the ramped vector's length is at least 0.1, and ties
            // go to the vertical keys. For (0.16, -0.32), |y| is larger and negative, so the down
            // key is chosen. Because the vector decays gradually, that key stays down briefly
            // after the stick returns to center.
            if (axis.sqrMagnitude >= 0.01f) {
                if (Mathf.Abs(axis.x) > Mathf.Abs(axis.y)) {
                    //左右為主方向
                    if (axis.x > 0)
                        key = right;
                    else
                        key = left;
                } else {
                    //上下為主方向
                    if (axis.y > 0)
                        key = up;
                    else
                        key = down;
                }
            }

            direction[0] = up;
            direction[1] = down;
            direction[2] = left;
            direction[3] = right;
            ProcessAxis(direction, key);
        }

        protected void AxisMoveVector(string axisX, string axisY, ref Vector2 axis) {
            AxisMoveX(axisX, ref axis.x);
            AxisMoveY(axisY, ref axis.y);
        }

        protected void AxisMoveX(string axisX, ref float x) {
            right = false;
            left = false;
            float valueX = Input.GetAxis(axisX);
            if (valueX > Sensitivity)
                right = true;
            else if (valueX < -Sensitivity)
                left = true;
            
            AxisValue(right, left, ref x);
        }

        protected void AxisMoveY(string axisY, ref float y) {
            up = false;
            down = false;
            float valueY = Input.GetAxis(axisY);
            if (valueY > Sensitivity)
                up = true;
            else if (valueY < -Sensitivity)
                down = true;
            
            AxisValue(up, down, ref y);
        }
        
        /// <summary>
        /// Every listed key gets an event on each call: the chosen one is pressed or held, and the
        /// rest are released.
        /// </summary>
        protected void ProcessAxis(Key[] direction, Key key) {
            for (int i = 0; i < direction.Length; i++) {
                Key k = direction[i];
                if (key == k)
                    ProcessKeyEvent(k, true);
                else
                    ProcessKeyEvent(k, false);
            }
        }

        /// <summary>
        /// Works like the base ProcessKeyEvent but takes a Key. mapping must hold a non-null
        /// InputEvent for every key passed in.
        /// </summary>
        protected void ProcessKeyEvent(Key key, bool isDown) {
            if (isDown) {
                if (!mapping[key].IsKeyDown) {
                    mapping[key].IsKeyDown = true;
                    KeyDown?.Invoke(key, inputType);
                } else {
                    mapping[key].HeldTime += Time.fixedDeltaTime;
                    if (mapping[key].HeldTime > duration) {
                        KeyHeld?.Invoke(key, inputType);
                    }
                }
            } else {
                if (mapping[key].IsKeyDown) {
                    mapping[key].IsKeyDown = false;
                    KeyUp?.Invoke(key, inputType);
                }
            }
        }
    }
}
