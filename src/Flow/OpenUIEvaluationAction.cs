/*
 * Opens the evaluation screen for the entered id, passing along an optional follow-up movie id.
 */
using Fenratro.Data;
using Fenratro.UI;
using Fenratro.Flow;
using Newtonsoft.Json;
using UnityEngine;

namespace Fenratro.Flow
{
    [Description("動作/評價/開啟評價介面")]
    public class OpenUIEvaluationAction : GameAction
    {
        [InputField("評價編號", false)]
        public string id;

        /// <summary>
        /// Defaults to an empty string rather than null when no movie is entered.
        /// </summary>
        [InputField("接續的MovieID", false)]
        public string movieid = string.Empty;

        public override bool GetValue()
        {
            if (!UnityEngine.Application.isPlaying)
                return false;

            Game.GameData.Evaluation.OpenUIEvaluation(id, movieid);
            return true;
        }
    }
}
