/*
 * Runs a schedule graph (Config/Schedule or Config/Cinematic) over the frames of an updater. Each
 * frame every running branch walks on through its instructions: a plain action is evaluated and
 * the walk goes on; a runnable action is started and its branch waits until it completes. A
 * parallel link starts another branch at the linked instruction. When every branch has ended the
 * scheduler is complete and calls the completion callback given with the graph. Pause and Resume
 * hold and continue the running actions; Stop drops the run so that Resume starts it again; End
 * drops it for good. On an entity, the entity is the graph's variable "Entity".
 */
using System;
using System.Collections.Generic;
using Artemis;
using Fenratro.Flow;
using Fenratro.Utility;

namespace Fenratro.Features
{
    public abstract class SchedulerComponent : IGameComponent
    {
        private enum RunState { Idle, Running, Paused, Complete }

        private class Branch
        {
            public ScheduleEnumerator enumerator;
            public IRunnable waitingFor;
        }

        public ScheduleGraph graph;

        private readonly UpdaterManager.Updater updater;
        private readonly List<Branch> branches = new List<Branch>();
        private readonly List<Branch> newBranches = new List<Branch>();
        private RunState state = RunState.Idle;
        private Action onComplete;
        private Entity owner;

        protected SchedulerComponent(UpdaterManager.Updater updater)
        {
            this.updater = updater;
        }

        public virtual void OnEnabled(Entity e)
        {
            owner = e;
            graph?.SetVariable(nameof(Entity), e);
        }

        public virtual void OnDisabled(Entity e)
        {
            Stop();
            owner = null;
        }

        public void SetScheduler(string path, Action onComplete = null)
        {
            Stop();
            this.onComplete = onComplete;
            graph = null;
            string json = Game.Resource.LoadString(path);
            if (json.IsNullOrEmpty())
            {
                Logger.Log($"找不到排程: {path}", Logger.LogLevel.ERROR);
                return;
            }
            graph = new ScheduleGraph(json);
            if (owner != null) graph.SetVariable(nameof(Entity), owner);
        }

        public bool IsComplete() => state == RunState.Complete;

        public void Execute()
        {
            Stop();
            if (graph == null || graph.List == null || graph.List.Count == 0)
            {
                Finish();
                return;
            }
            branches.Add(NewBranch(new ScheduleEnumerator(graph)));
            state = RunState.Running;
            updater.Add(Tick);
        }

        public void Pause()
        {
            if (state != RunState.Running) return;
            state = RunState.Paused;
            updater.Remove(Tick);
            foreach (Branch branch in branches) branch.waitingFor?.Pause();
        }

        public void Resume()
        {
            if (state == RunState.Idle)
            {
                Execute();
                return;
            }
            if (state != RunState.Paused) return;
            state = RunState.Running;
            foreach (Branch branch in branches) branch.waitingFor?.Resume();
            updater.Add(Tick);
        }

        public void Stop()
        {
            Drop();
            state = RunState.Idle;
        }

        public void End()
        {
            Drop();
            state = RunState.Complete;
        }

        private void Drop()
        {
            if (state == RunState.Running) updater.Remove(Tick);
            foreach (Branch branch in branches)
            {
                IRunnable runnable = branch.waitingFor;
                branch.waitingFor = null;
                runnable?.Stop();
            }
            branches.Clear();
            newBranches.Clear();
        }

        private Branch NewBranch(ScheduleEnumerator enumerator)
        {
            var branch = new Branch { enumerator = enumerator };
            enumerator.Prallel = index => newBranches.Add(NewBranch(new ScheduleEnumerator(graph, index)));
            return branch;
        }

        private void Tick()
        {
            if (state != RunState.Running) return;
            for (int i = 0; i < branches.Count && state == RunState.Running; i++)
            {
                Branch branch = branches[i];
                while (branch.waitingFor == null && state == RunState.Running)
                {
                    if (!branch.enumerator.MoveNext() || branch.enumerator.Current == null)
                    {
                        branches.RemoveAt(i--);
                        break;
                    }
                    if (branch.enumerator.Current is IRunnable runnable)
                    {
                        branch.waitingFor = runnable;
                        runnable.onCompleted = () =>
                        {
                            if (branch.waitingFor == runnable) branch.waitingFor = null;
                        };
                        runnable.Start();
                    }
                    else
                    {
                        (branch.enumerator.Current as IOutput)?.GetValue();
                    }
                }
            }
            if (state != RunState.Running) return;
            branches.AddRange(newBranches);
            newBranches.Clear();
            if (branches.Count == 0)
            {
                updater.Remove(Tick);
                Finish();
            }
        }

        private void Finish()
        {
            state = RunState.Complete;
            onComplete?.Invoke();
        }
    }
}
