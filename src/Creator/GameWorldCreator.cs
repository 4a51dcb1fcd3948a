/*
 * Runs queued creation jobs one at a time. AddCreater enqueues a job, and each Update either
 * starts the next job when idle or drops the current one once its isDone flag is set. IsFinished
 * becomes true on an Update that finds nothing running and nothing queued.
 */
using System.Collections.Generic;
using static Fenratro.Logger;

namespace Fenratro.Creator
{
    public class GameWorldCreator
    {



        private Queue<CreateInfo> preLoadQueue = new Queue<CreateInfo>();

        private CreateInfo current = null;

        public bool IsFinished = false;

        private float start = 0f;
        private float end = 0f;

        public void AddCreater(CreateInfo info)
        {
            preLoadQueue.Enqueue(info);
        }

        public void Update()
        {
            if (current == null)
            {
                if (preLoadQueue.Count > 0)
                {
                    IsFinished = false;
                    current = preLoadQueue.Dequeue();
                    // Only one job runs at a time, so the next dequeue waits until this job
                    // reports isDone on a later Update.
                    current.StartCreate();

                }
                else
                {
                    if (!IsFinished)
                        IsFinished = true;
                }
            }
            else
            {
                if (current.isDone)
                {
                    current = null;
                }
            }
        }
    }
}
