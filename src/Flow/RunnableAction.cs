/*
 * Base for actions that run over time. Start, Stop, Pause and Resume drive the action, and
 * subclasses signal the end by calling OnComplete, which invokes onCompleted.
 */
using Fenratro.Data;
using Fenratro.Utility;
using Newtonsoft.Json;
using System;
using UnityEngine;

namespace Fenratro.Flow
{
    public abstract class RunnableAction : GameAction, IRunnable
    {
        public abstract void Start();

        public abstract void Stop();

        public abstract void Pause();

        public abstract void Resume();

        /// <summary>
        /// Set from outside at run time and not serialized. While it is null, completion notifies
        /// no one.
        /// </summary>
        [JsonIgnore]
        public Action onCompleted { get; set; }

        /// <summary>
        /// Virtual so subclasses can add work around the notification, as long as they call the
        /// base.
        /// </summary>
        public virtual void OnComplete()
        {
            onCompleted?.Invoke();
        }
    }
}
