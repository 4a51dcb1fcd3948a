/*
 * Opens the forge screen through the forge data when in play mode; outside play mode it returns
 * false and does nothing.
 */
using Fenratro.Data;
using Fenratro.Flow;

namespace Fenratro.Flow
{
    [Description("動作/介面/開啟鍛造介面")]
    public class OpenUIForgeAction : GameAction
    {
        public override bool GetValue()
        {
            if (!UnityEngine.Application.isPlaying)
                return false;

            Game.GameData.Forge.OpenUIForge();

            return true;
        }
    }
}
