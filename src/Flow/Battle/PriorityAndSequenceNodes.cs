/*
 * Composite flow nodes that run their children in order but stop on different results.
 * PriorityNode stops at the first child that does not fail, and SequenceNode at the first that
 * does not succeed. StepByStepNode waits on a Running child through its onFinish callback, then
 * resumes with the children after it, bracketing the wait with the manager's StartEvent and
 * EndEvent.
 */
using System;

namespace Fenratro.Flow.Battle
{
    [Description("流程控制/PriorityNode")]
    public class PriorityNode : CompositeNode
    {
        /// <summary>
        /// Selector只要有一個Task成功就會回傳 Succes狀態，每回合會重新檢查
        /// </summary>
        public override Status GetValue()
        {
            // No children counts as Success and null children are skipped. Example: Failure,
            // Running, Success returns Running from the second child, and the third never runs.
            if (child == null || child.Count == 0) return Status.Success;
            
            for (int i = 0; i < child.Count; i++)
            {
                BattleNode node = child[i];
                if (node == null) continue;
                Status status = node.GetValue();
                if (status != Status.Failure)
                    return status;
            }
            return Status.Failure;
        }
    }

 
    [Description("流程控制/SequenceNode")]
    public class SequenceNode : CompositeNode
    {
        /// <summary>
        /// Sequence 內所有節點執行完 且 回傳 success 才會返回 true，只要有一個節點回傳 failure 就返回 false
        /// </summary>
        public override Status GetValue()
        {
            // Running is also returned as it is, and each call starts again from the first child,
            // so earlier children run again.
            if (child == null || child.Count == 0) return Status.Success; 
            
            for (int i = 0; i < child.Count; i++)
            {
                BattleNode node = child[i];
                if (node == null) continue;
                Status status = node.GetValue();
                if (status != Status.Success)
                {                    
                     return status;
                }
            }
            return Status.Success;
        }

        protected virtual void OnFaliure(int idx)
        {
        }
    }

    [Description("流程控制/StepByStepNode")]
    public class StepByStepNode : CompositeNode
    {
        /// <summary>
        /// Index of the child currently being run; kept out of serialized data.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        private int step = 0;
        public override Status GetValue()
        {
            if (child == null || child.Count == 0) return Status.Success;

            step = 0;
            for (int i = 0; i < child.Count; i++)
            {
                BattleNode node = child[i];
                if (node == null) continue;
                step = i;
                Status status = node.GetValue();
                if (status == Status.Success)
                {                    
                    continue;
                }
                else if (status == Status.Running)
                {
                    // The first Running child opens an event on the manager and gets OnNodeFinish
                    // as its callback; this call then returns Success while the rest wait.
                    // Example: A Success, B Running, C Success runs A and B now, and C when B
                    // finishes.
                    WuxiaBattleManager.StartEvent();
                    node.onFinish = OnNodeFinish;
                    break;
                }                
                else
                {
                    return status;
                }
                
            }
            return Status.Success;
        }

        protected virtual void OnFaliure(int idx)
        {
        }

        /// <summary>
        /// Resumes after the waiting child: step moves past it and later children run until another
        /// returns Running, which re-hooks this method without a second StartEvent. The event ends
        /// when the children run out or one returns Failure or Error, and step returns to 0.
        /// </summary>
        public void OnNodeFinish()
        {
            step++;
            if(step >= child.Count)
            {
                step = 0;
                WuxiaBattleManager.EndEvent();
            }
            else
            {
                for (int i = step; i < child.Count; i++)
                {
                    BattleNode node = child[i];
                    if (node == null) continue;
                    step = i;
                    Status status = node.GetValue();
                    if (status == Status.Success)
                    {
                        continue;
                    }
                    else if (status == Status.Running)
                    {                        
                        node.onFinish = OnNodeFinish;
                        return;
                    }

                    else
                    {                        
                        step = 0;
                        WuxiaBattleManager.EndEvent();
                        return;
                    }

                }

                step = 0;
                WuxiaBattleManager.EndEvent();                              
            }            
        }
    }
}
