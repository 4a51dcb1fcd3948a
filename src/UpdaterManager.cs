/*
 * Runs registered frame and physics-step callbacks, keeps a scaled game clock and fires due
 * Timer.TimeTable tasks from one component. Delay hands actions to a coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Fenratro.Utility;
using UnityEngine;


using ICoroutineRunner = Fenratro.ICoroutineRunner;

namespace Fenratro
{
    public class UpdaterManager : MonoBehaviour, IUpdate, IFrameUpdate, IFixedUpdate, ILateUpdate, ICoroutineRunner
    {
        Updater fixedUpdater = new Updater();
        Updater frameUpdater = new Updater();
        public Updater Fixed => fixedUpdater;
        public Updater Frame => frameUpdater;
        /// <summary>
        /// 时间缩放值
        /// </summary>
        public float TimeScale = 1f;
        /// <summary>
        /// 当前运行的时间
        /// </summary>
        public float CurrentTime { get; private set; }
        public void Update()
        {
            frameUpdater.Update();
            // With TimeScale 0.5 and a 0.02 s frame, CurrentTime grows by 0.01; the frame
            // callbacks above still saw the old value.
            var delta = Time.deltaTime * TimeScale;
            CurrentTime += delta;
            var tasks = Timer.TimeTable;
            if (tasks.Count > 0)
            {
                // Keeps invoking the first entry while its trigger time is before CurrentTime. It
                // moves on only if Invoke changes what sits at index 0, and it stops when the list
                // empties.
                for (var task = tasks[0]; task.TriggedTime < CurrentTime; task = tasks[0])
                {
                    task.Invoke();
                    if (tasks.Count <= 0)
                        break;
                }
            }
        }
        public void FixedUpdate()
        {
            fixedUpdater.Update();
        }
        public void LateUpdate()
        {

        }
        public void Delay(Action action, float delayTime = .0f)
        {
            StartCoroutine(_Delay(action, delayTime));
        }
        IEnumerator _Delay(Action action, float delayTime)
        {
            // WaitForSeconds follows Unity's Time.timeScale, not the TimeScale field.
            yield return new WaitForSeconds(delayTime);
            action();
        }
        public class Updater
        {
            List<Action> updater = new List<Action>();
            List<Action> prepareToAdd = new List<Action>();
            List<Action> prepareToRemove = new List<Action>();
            List<Action> once = new List<Action>();
            public void Add(Action action)
            {
                prepareToAdd.Add(action);
            }
            public void Remove(Action action)
            {
                prepareToRemove.Add(action);
            }
            public void RunOnce(Action action)
            {
                once.Add(action);
            }
            /// <summary>
            /// Additions join only at the start of the next pass. Removals apply after the run, so
            /// a callback removed mid-pass still runs this time. Each Remove drops one matching
            /// entry.
            /// </summary>
            public void Update()
            {
                for (int i = 0; i < prepareToAdd.Count; i++)
                {
                    updater.Add(prepareToAdd[i]);
                }
                prepareToAdd.Clear();
                for (int i = 0; i < updater.Count; i++)
                {
                    updater[i]();
                }
                for (int i = 0; i < prepareToRemove.Count; i++)
                {
                    updater.Remove(prepareToRemove[i]);
                }
                prepareToRemove.Clear();
                // Count is reread each step, so a RunOnce call made here runs in this same pass.
                for (int i = 0; i < once.Count; i++)
                {
                    once[i]?.Invoke();
                }
                once.Clear();
            }
        }
        Coroutine ICoroutineRunner.StartCoroutine(IEnumerator enumerator) => StartCoroutine(enumerator);
    }
}
