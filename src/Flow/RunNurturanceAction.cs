/*
 * Sends a NURTURANCE event carrying cinematicId to the game's state machine, the same way
 * RunCinematicAction sends CINEMATIC.
 */
using Newtonsoft.Json;
using Fenratro.Utility;
using Artemis;
using Fenratro.FSM.Main;

namespace Fenratro.Flow
{
	[Description("動作/養成/養成演出"), MenuOrder(2022)]
    public class RunNurturanceAction : GameAction
	{
		[InputField("演出編號", true)]
		public string cinematicId;

		public override bool GetValue()
		{
			if (!UnityEngine.Application.isPlaying || cinematicId.IsNullOrEmpty())
			{
				return false;
			}
            CinematicEventArgs e = new CinematicEventArgs();
            e.CinematicId = cinematicId;
            // The empty-id check above means this event always carries an id.
            Game.FSM.SendEvent("NURTURANCE", e);
            return true;
		}

        public override string ToString()
        {
            return string.Format("執行演出: {0}", cinematicId);
        }
    }
}
