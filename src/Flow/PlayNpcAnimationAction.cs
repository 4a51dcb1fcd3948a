/*
 * Plays the inherited animation sequence on NPCs named in npcId, several separated by commas.
 */
using Newtonsoft.Json;
using Fenratro.Utility;

namespace Fenratro.Flow
{
    [Description("動作/播放 NPC 動畫"), MenuOrder(2150)]
    public class PlayNpcAnimationAction : PlayAnimationAction
    {
        [InputField("NPC 編號", true)]
        public string npcId;

        protected override string GetId() => npcId;

    }
}
