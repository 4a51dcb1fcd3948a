/*
 * Opens the reading screen through the book-reading manager in game data, and only in play mode.
 */
using Fenratro.Data;
using Fenratro.Flow;

namespace Fenratro.Flow
{
    [Description("動作/介面/開啟閱讀介面")]
    public class OpenUIReadingAction : GameAction
    {
        public override bool GetValue()
        {
            if (!UnityEngine.Application.isPlaying)
                return false;

            Game.GameData.ReadBookManager.OpenUIReading();
            return true;
        }
    }
}
