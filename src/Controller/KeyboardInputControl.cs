/*
 * Keyboard device that derives the left axis from the pressed state of the four left-axis keys.
 */
namespace Fenratro.Controller {
    using UnityEngine;

    public class KeyboardInputControl : InputControl {
        public KeyboardInputControl() {
            inputType = InputType.Keyboard;
        }
        
        Vector2 mouseAxis = Vector2.zero;

        bool right = false;
        bool left = false;
        bool up = false;
        bool down = false;
        
        protected override void LeftAxisMoveVetor() {
            // Relies on Process having updated IsKeyDown for these keys earlier in the same call.
            // When opposite keys are both held, right and up win.
            AxisValue(mapping[Key.LeftAxisRight].IsKeyDown, mapping[Key.LeftAxisLeft].IsKeyDown, ref LeftAxis.x);
            AxisValue(mapping[Key.LeftAxisUp].IsKeyDown, mapping[Key.LeftAxisDown].IsKeyDown, ref LeftAxis.y);
        }
    }
}
