/*
 * Opens the alchemy screen through the alchemy data; returns false outside play mode.
 */
using Fenratro.Data;
using Fenratro.Flow;

namespace Fenratro.Flow
{
    [Description("動作/介面/開啟煉藥介面")]
    public class OpenUIRefiningAction : GameAction
    {
        public override bool GetValue()
        {
            if (!UnityEngine.Application.isPlaying)
                return false;

            Game.GameData.Alchemy.OpenUIAlchemy();
            return true;
        }
    }
}
