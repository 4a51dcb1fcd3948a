/*
 * PS4 pad bindings: the Input Manager axis names for both sticks and the D-pad, plus a trigger
 * axis built from the trigger keys.
 */
namespace Fenratro.Controller {
    using UnityEngine;


    public class PS4InputControl : JoystickInputControl {
        protected override string leftHorizontal {
            get {
                return "PS4 Left Horizontal";
            }
        }

        protected override string leftVertical {
            get {
                return "PS4 Left Vertical";
            }
        }

        protected override string rightHorizontal {
            get {
                return "PS4 Right Horizontal";
            }
        }

        protected override string rightVertical {
            get {
                return "PS4 Right Vertical";
            }
        }

        protected override string dPadHorizontal {
            get {
                return "PS4 DPad Horizontal";
            }
        }

        protected override string dPadVertical {
            get {
                return "PS4 DPad Vertical";
            }
        }

        /// <summary>
        /// Ramps ThirdAxis toward 1 while RT is down and toward -1 while LT is down. RT wins when
        /// both are held, because it is checked first.
        /// </summary>
        protected override void ThirdAxisMoveVetor() {
            AxisValue(mapping[Key.RT].IsKeyDown, mapping[Key.LT].IsKeyDown, ref ThirdAxis);
        }
    }
}
