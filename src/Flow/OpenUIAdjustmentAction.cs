/*
 * Opens the adjustment screen and hands it the entered adjustment id.
 */
using Fenratro;
using Fenratro.Data;
using Fenratro.Flow;
using Fenratro.UI;

namespace Fenratro.Flow
{
    [Description("動作/介面/開啟整備介面")]
    public class OpenUIAdjustmentAction : GameAction
    {
        [InputField("整備編號", false)]
        public string AdjustmentId;

        public override bool GetValue()
        {
            if (!UnityEngine.Application.isPlaying)
                return false;

            var uiadjustment = Game.UI.Open<UIAdjustment>();

            // The id is passed after Show, to the same instance that Open returned.
            uiadjustment.Show();
            uiadjustment.SetAdjustment(AdjustmentId);

            return true;
        }
    }

}
