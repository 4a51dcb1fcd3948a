/*
 * Opens the commission screen through the commission data in play mode and reports success.
 */
namespace Fenratro.Flow
{
    [Description("動作/介面/開啟傳書介面")]
    public class OpenUICommissionAction : GameAction
    {
        public override bool GetValue()
        {
            if (!UnityEngine.Application.isPlaying)
                return false;

            Game.GameData.Commission.OpenUICommission();

            return true;
        }
    }
}
