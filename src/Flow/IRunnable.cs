/*
 * Runnable contract for start, pause, resume and stop, with an onCompleted callback and an
 * OnComplete method.
 */
using System;

namespace Fenratro.Flow
{
    public interface IRunnable
    {
        Action onCompleted { get; set; }

        void Pause();

        void Resume();

        void Start();

        void Stop();

        void OnComplete();
    }
}
