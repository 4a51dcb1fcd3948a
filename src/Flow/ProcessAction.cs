/*
 * Action that starts an ending by sending an ENDGAME event to the main state machine with ending
 * ids, optional music ids and a follow-up cinematic id.
 */
using System;
using Fenratro.FSM.Main;
using Fenratro.Utility;
using UnityEngine;
using Fenratro.Flow;

namespace Fenratro.Flow
{
    [Serializable]
    [Description("動作/進入結局")]
    [MenuOrder(2020)]
    public class ProcessAction : GameAction
    {
        [InputField("結局編號 (逗號分開)", true)]
        public string endgameid;

        [InputField("結局音樂 (逗號分開)", true)]
        public string music;

        [InputField("接續的MOVIE編號(沒有編號會返回開頭)", true)]
        public string cinematicId;

        public override bool GetValue()
        {
            // Ending ids are required; without them, or outside play mode, nothing is sent and the
            // result is false.
            if (!UnityEngine.Application.isPlaying || endgameid.IsNullOrEmpty())
            {
                return false;
            }

            // Ids are split on commas only, so "a,b" adds a and b; music is split the same way but
            // skipped when null, and cinematicId is passed on as is.
            string[] endgameIds = endgameid.Split(',');
            EndGameEventArgs endGameEventArgs = new EndGameEventArgs();
            endGameEventArgs.Endings.AddRange(endgameIds);
            if (music != null)
            {
                string[] musics = music.Split(',');
                endGameEventArgs.Musics.AddRange(musics);
            }
            endGameEventArgs.CinematicId = cinematicId;
            Game.FSM.SendEvent("ENDGAME", endGameEventArgs);
            return true;
        }

        public override string ToString()
        {
            return $"結局編號 : {endgameid} , 演出編號 : {cinematicId}";
        }
    }
}
