/*
 * Waiting in async methods on the game clock: the continuation runs in a later frame of the
 * Updater (Game.Updater.Delay), or after real time when no Updater runs. `await 0.5f` waits half
 * a second and `await 0` waits one frame.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Fenratro
{
    public static class AsyncTools
    {
        public static Task Delay(float seconds)
        {
            var source = new TaskCompletionSource<bool>();
            if (Game.Updater != null)
                Game.Updater.Delay(() => source.TrySetResult(true), seconds);
            else
                Task.Delay(TimeSpan.FromSeconds(Math.Max(seconds, 0.001f))).ContinueWith(_ => source.TrySetResult(true));
            return source.Task;
        }

        public static Task WaitForSeconds(float seconds) => Delay(seconds);

        public static Task Seconds(float seconds) => Delay(seconds);

        public static TaskAwaiter GetAwaiter(this float seconds) => Delay(seconds).GetAwaiter();

        public static TaskAwaiter GetAwaiter(this int seconds) => Delay(seconds).GetAwaiter();

        /// <summary>
        /// So that `await AsyncTools.GetAwaiter(1f)` works as well.
        /// </summary>
        public static TaskAwaiter GetAwaiter(this TaskAwaiter awaiter) => awaiter;
    }
}
