/*
 * Opens the pawnshop screen directly through the UI manager rather than through a game data
 * object, and only in play mode.
 */
using Fenratro.Data;
using Fenratro.Flow;
using Fenratro.UI;

namespace Fenratro.Flow
{
    [Description("動作/介面/開啟當鋪介面")]
    public class OpenUIPawnShopAction : GameAction
    {
        public override bool GetValue()
        {
            if (!UnityEngine.Application.isPlaying)
                return false;

            Game.UI.Open<UIPawnshop>();

            return true;
        }
    }
}
