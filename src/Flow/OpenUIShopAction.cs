/*
 * Opens the shop screen through the shop data; returns false outside play mode.
 */
using Fenratro.Data;
using Fenratro.Flow;

namespace Fenratro.Flow
{
    [Description("動作/介面/開啟商店介面")]
    public class OpenUIShopAction : GameAction
    {
        public override bool GetValue()
        {
            if (!UnityEngine.Application.isPlaying)
                return false;

            Game.GameData.Shop.OpenUIShop();
            return true;
        }
    }
}
