/*
 * Xbox 360 pad bindings: Input Manager axis names for the sticks and D-pad, plus both triggers
 * read from one shared axis.
 */
using UnityEngine;

namespace Fenratro.Controller {
    public class Xbox360InputControl : JoystickInputControl {
        protected override string leftHorizontal {
            get {
                return "Xbox360 Left Horizontal";
            }
        }

        protected override string leftVertical {
            get {
                return "Xbox360 Left Vertical";
            }
        }

        protected override string rightHorizontal {
            get {
                return "Xbox360 Right Horizontal";
            }
        }

        protected override string rightVertical {
            get {
                return "Xbox360 Right Vertical";
            }
        }

        protected override string dPadHorizontal {
            get {
                return "Xbox360 DPad Horizontal";
            }
        }

        protected override string dPadVertical {
            get {
                return "Xbox360 DPad Vertical";
            }
        }

        /// <summary>
        /// Holds only the trigger keys, so each update presses at most one of them and releases the
        /// other.
        /// </summary>
        private Key[] direction = new Key[]{ 
            Key.LT,
            Key.RT
        };

        protected override void ThirdAxisMoveVetor() {
            // A raw reading above Sensitivity ramps ThirdAxis toward 1 and maps to RT; one below
            // -Sensitivity ramps it toward -1 and maps to LT. After release ThirdAxis decays at 8
            // per second, so the trigger key can stay down for up to 0.125 s.
            AxisMoveX("LT / RT", ref ThirdAxis);
            Key key = Key.None;
            if (ThirdAxis > 0)
                key = Key.RT;
            else if (ThirdAxis < 0)
                key = Key.LT;
            ProcessAxis(direction, key);
        }
    }
}
