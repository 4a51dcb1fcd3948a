/*
 * The play settings of the animation effect editor: its toggles and slider set the editor model's
 * loop, pause and animation speed, starting from the model's values.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.UI
{
    public class WGUserSetPanel : UIWidget
    {
        [SerializeField] private Toggle loop;

        [SerializeField] private Toggle pause;

        [SerializeField] private Slider speed;

        public override void Init(UIController controller)
        {
            var model = (controller as CtrlAnimEffectEditor)?.Model;
            if (model == null) return;
            if (loop != null)
            {
                loop.SetIsOnWithoutNotify(model.isLoop);
                loop.onValueChanged.AddListener(isOn => model.isLoop = isOn);
            }
            if (pause != null)
            {
                pause.SetIsOnWithoutNotify(model.isPause);
                pause.onValueChanged.AddListener(isOn => model.isPause = isOn);
            }
            if (speed != null)
            {
                speed.SetValueWithoutNotify(model.animSpeed);
                speed.onValueChanged.AddListener(value => model.animSpeed = value);
            }
        }
    }
}
