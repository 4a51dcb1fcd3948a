/*
 * Tells the elective data in Game.GameData to run its cinematic; it returns true only in play
 * mode, and outside it nothing runs.
 */
using Fenratro.Manager;
using Fenratro.Utility;
using UnityEngine;

namespace Fenratro.Flow
{
    [Description("動作/選課/選修課演出"), MenuOrder(2021)]
    public class ElectiveCinematicAction : GameAction
    {
        public override bool GetValue()
        {
            if(!Application.isPlaying)
            {
                return false;
            }
            Game.GameData.Elective.ExecuteCinematic();
            return true;
        }

        public override string ToString()
        {
            return "選修課演出";
        }
    }
}
