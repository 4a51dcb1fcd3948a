/*
 * Waits a set number of seconds and then completes, using a Timer whose callback is OnComplete.
 */
using Fenratro.Utility;
using Newtonsoft.Json;

namespace Fenratro.Flow
{
    [MenuOrder(2001), Description("動作/等待 N 秒")]
    public class TimerAction : RunnableAction
    {
        [InputField("等待秒數")]
        public float delay;

        [JsonIgnore]
        Timer t;

        public override void Start()
        {
            // A fresh Timer is made on every Start, so a restart waits the full delay again. Stop,
            // Pause and Resume act on the latest Timer and need Start to have run.
            t = new Timer(delay, OnComplete);
            t.Start();
        }

        public override void Stop()
        {
            t.Stop();
        }

        public override void Resume()
        {
            t.Resume();
        }

        public override void Pause()
        {
            t.Pause();
        }

        /// <summary>
        /// Adds nothing beyond the base notification.
        /// </summary>
        public override void OnComplete()
        {
            base.OnComplete();
        }

        public override string ToString()
        {
            return $"等待{delay}秒";
        }
    }
}
