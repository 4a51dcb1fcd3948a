/*
 * Opens the elective screen and keeps the flow waiting until that screen reports back. OnComplete
 * is handed to the screen as its callback, so the signal to finish comes from the UI rather than
 * from this action.
 */
using Fenratro.Data;
using Newtonsoft.Json;

namespace Fenratro.Flow
{
    [Description("動作/介面/開啟選課介面(直接接選課對話)")]
    public class OpenUIElectiveAction : RunnableAction
    {
        public override bool GetValue()
        {
            if (!UnityEngine.Application.isPlaying)
                return false;

            Game.GameData.Elective.OpenUIElective(OnComplete);

            return true;
        }

        public override void Start()
        {
            if (!GetValue())
                OnComplete();
        }

        public override void Stop()
        {
            // Stopping hides the screen; onCompleted is not invoked here.
            Game.UI.Hide<Fenratro.UI.UIElective>();
        }

        /// <summary>
        /// Pause and Resume do nothing and leave the screen as it is.
        /// </summary>
        public override void Pause()
        {
        }

        public override void Resume()
        {
        }

        public override string ToString()
        {
            return "開啟選課介面";
        }
    }
}
