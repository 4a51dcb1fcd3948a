/*
 * Three float fields edited as one Vector3. A change in any field emits a vector built from all
 * three current values.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.UI {
    public class WGVector3Field : UIWidget {
        public Action<Vector3> OnValueChanged;

        public Text Title;
        public WGFloatInputField InputX;
        public WGFloatInputField InputY;
        public WGFloatInputField InputZ;

        public float X => InputX.Value;
        public float Y => InputY.Value;
        public float Z => InputZ.Value;

        protected override void Awake() {
            // All three fields share one handler, so editing any one of them sends the full
            // vector.
            InputX.OnValueChanged += onValueChanged;
            InputY.OnValueChanged += onValueChanged;
            InputZ.OnValueChanged += onValueChanged;
        }

        private void onValueChanged(string text) {
            OnValueChanged?.Invoke(new Vector3(X, Y, Z));
        }

        public void SetValue(Vector3 pos) {
            // SetText updates both the text and Value of each field.
            InputX.SetText(pos.x.ToString());
            InputY.SetText(pos.y.ToString());
            InputZ.SetText(pos.z.ToString());
        }

        public void SetTitle(string text) {
            Title.text = text;
        }
    }
}
