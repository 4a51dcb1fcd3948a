/*
 * Starts a cinematic by sending a CINEMATIC event that carries cinematicId to the game's state
 * machine.
 */
using Newtonsoft.Json;
using Fenratro.Utility;
using Artemis;
using Fenratro.FSM.Main;

namespace Fenratro.Flow
{
	[Description("動作/執行演出"), MenuOrder(2020)]
	public class RunCinematicAction : GameAction
	{
		[InputField("演出編號", true)]
		public string cinematicId;

		public override bool GetValue()
		{
			// Outside play mode or with an empty id it returns false and sends nothing.
			if (!UnityEngine.Application.isPlaying || cinematicId.IsNullOrEmpty())
			{
				return false;
			}
            CinematicEventArgs e = new CinematicEventArgs();
            e.CinematicId = cinematicId;
            Game.FSM.SendEvent("CINEMATIC", e);
            return true;
		}

        public override string ToString()
        {
            return string.Format("執行演出: {0}", cinematicId);
        }
    }
}
