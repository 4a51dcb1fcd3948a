/*
 * Plays the inherited animation sequence on the player, using the id held in GameConfig.Player.
 */
using Newtonsoft.Json;
using Fenratro.Utility;
using Artemis;
using Fenratro.Actor;

namespace Fenratro.Flow
{
    [Description("動作/播放 Player 動畫"), MenuOrder(2151)]
    public class PlayPlayerAnimationAction : PlayAnimationAction
    {
        protected override string GetId()
        {
            return GameConfig.Player;
        }
    }
}
