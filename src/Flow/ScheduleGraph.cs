/*
 * A flow graph built from a list of Instructions, each holding an action node, a Next index and a
 * Prallel index. Init collects the nodes and calls OnAfterDeserialize on each, then turns the
 * BranchAction true and false indices into node references, and finally sets Output to the entry
 * node. ScheduleEnumerator walks the list by index. It starts at the entry and follows Next, or a
 * branch's chosen index, passing any Prallel index to a callback. It stops on an out-of-range
 * index or after its iteration cap.
 */
using Fenratro.Data;
using Fenratro.Data.Converter;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Fenratro.Flow
{
    public class ScheduleGraph : BaseFlowGraph
    {
        /// <summary>
        /// The serialized form of a schedule: a name, its instructions, and which of them to start
        /// at.
        /// </summary>
        public class Bundle
        {
            public int EntryIndex = 0;
            public List<Instruction> Nodes;
            public string Name { get; set; }
            [Newtonsoft.Json.JsonIgnore]
            public OutputNode EntryNode
            {
                get
                {
                    // An out-of-range EntryIndex falls back to the first node; e.g. an EntryIndex
                    // of 5 with 3 nodes returns Nodes[0].
                    return EntryIndex < 0 || Nodes.Count <= EntryIndex ?
                    Nodes[0].Node :
                    Nodes[EntryIndex].Node;
                }
            }
        }

        /// <summary>
        /// Next is the index of the instruction that follows. A Prallel other than -1 is passed to
        /// the enumerator's Prallel callback when this instruction is reached.
        /// </summary>
        public class Instruction
        {
            public ActionNode Node;
            public int Next;
            public int Prallel;
        }

        public string Name { get; private set; }
        public List<Instruction> List { get; private set; }

        public ScheduleGraph(string jsonString)
        {
            var bundle = Newtonsoft.Json.JsonConvert.DeserializeObject<Bundle>(jsonString,
                            new OutputNodeJsonConverter());
            this.Name = bundle.Name;
            // The `as` cast gives a null entry when the entry node is not an ActionNode.
            Init(bundle.Nodes, bundle.EntryNode as ActionNode);
        }

        public ScheduleGraph(Bundle bundle)
        {
            this.Name = bundle.Name;
            Init(bundle.Nodes, bundle.EntryNode as ActionNode);
        }

        /// <summary>
        /// Uses the first instruction's node as the entry, so the list needs at least one item.
        /// </summary>
        public ScheduleGraph(List<Instruction> list)
            : this(list, list[0].Node)
        {   }

        public ScheduleGraph(List<Instruction> list, ActionNode entryNode)
        {
            Init(list, entryNode);
        }

        /// <summary>
        /// All nodes are set up before any branch is wired. The nodes list keeps the same order as
        /// the instruction list, which is what lets branch indices resolve into it.
        /// </summary>
        void Init(List<Instruction> list, ActionNode entryNode)
        {
            nodes = new List<OutputNode>();
            foreach (var item in list)
            {
                nodes.Add(item.Node);
                item.Node.OnAfterDeserialize(this);
            }
            foreach (var item in nodes)
            {
                if (!(item is BranchAction))
                {
                    continue;
                }
                var branch = item as BranchAction;
                // The condition is not an entry of the list, so it gets its OnAfterDeserialize
                // call here.
                branch.conditionNode.OnAfterDeserialize(this);

                branch.trueNode = BranchNode(branch.trueNodeIndex);
                branch.falseNode = BranchNode(branch.falseNodeIndex);
            }
            this.Output = entryNode;
            this.List = list;
        }

        public override IEnumerator<OutputNode> GetEnumerator()
        {
            return new ScheduleEnumerator(this);
        }
        
        ActionNode BranchNode(int index)
        {
            // Only -1 means "no branch"; other indices go straight to the list indexer.
            if (index == -1) return null;

            return nodes[index] as ActionNode;
        }
    }

    public class ScheduleEnumerator : IEnumerator<OutputNode>
    {
        /// <summary>
        /// Iteration cap for MoveNext; with count starting at 0, at most 9001 calls can return true
        /// before it trips.
        /// </summary>
        private const int MaxIterationCount = 9000;
        public OutputNode Current { get; private set; }

        object IEnumerator.Current => Current;

        List<ScheduleGraph.Instruction> list;

        /// <summary>
        /// Kept so that Reset can return to the start.
        /// </summary>
        int startIndex = -1;
        int nextIndex = -1;
        public Action<int> Prallel { get; set; }

        private int count = 0;

        public ScheduleEnumerator(ScheduleGraph graph, int assignIndex = -1)
        {
            list = graph.List;
            if (assignIndex == -1)
            {
                // The start is found by matching the graph's Output node by reference. If nothing
                // matches, both indices stay -1 and the first MoveNext returns false.
                int index = list.FindIndex(item => item.Node == graph.Output);
                if (index > -1)
                {
                    startIndex = nextIndex = index;
                }
            }
            else
            {
                startIndex = nextIndex = assignIndex;
            }
        }

        public void Dispose()
        {
            this.list = null;
            this.Current = null;
        }

        /// <summary>
        /// A step is refused once the cap is passed, and ended when the next index is outside the
        /// list. Example: an instruction with Next 2 is returned, and the following call returns
        /// list[2].
        /// </summary>
        public bool MoveNext()
        {
            //很大機率是有迴圈
            // After 9000 points in time
            // I guess that this is a loop
            // that never gets broken.
            // So, I let that the loop be broken.
            if (count++ > MaxIterationCount)
            {
                Debug.LogWarning($"It's over {MaxIterationCount} point !!");
                return false;
            }
            else if (nextIndex < 0 || nextIndex >= list.Count)
            {
                Current = null;
                return false;
            }

            Current = list[nextIndex].Node;
            var prallel = list[nextIndex].Prallel;
            // The parallel index is reported as soon as its instruction is reached, before the
            // instruction is returned.
            if (prallel != -1)
            {
                Prallel?.Invoke(list[nextIndex].Prallel);
            }
            // A branch is returned as Current itself, and its condition is evaluated now to choose
            // which index comes next.
            if (Current is BranchAction)
            {
                var current = Current as BranchAction;
                // A branch without a condition ends the walk, with Current set to null.
                if (current.conditionNode == null)
                {
                    Current = null;
                    return false;
                }
                if (current.conditionNode.GetValue())
                {
                    if (current.trueNodeIndex < 0 ||
                        current.trueNodeIndex >= list.Count)
                    {
                        Current = null;
                        return false;
                    }
                    nextIndex = current.trueNodeIndex;
                }
                else
                {
                    if (current.falseNodeIndex < 0 ||
                        current.falseNodeIndex >= list.Count)
                    {
                        Current = null;
                        return false;
                    }
                    nextIndex = current.falseNodeIndex;
                }
            }
            else
            {
                // A Next of -1 ends the walk on the following call.
                nextIndex = list[nextIndex].Next;
            }
            return true;
        }

        public void Reset()
        {
            // Restores the start and the iteration count; Current keeps its last value until
            // MoveNext runs.
            nextIndex = startIndex;
            count = 0;
        }

        /// <summary>
        /// Gives the first index whose node is Current by reference, or -1 when none is.
        /// </summary>
        public int GetCurrentIndex() => list.FindIndex(item => item.Node == Current);
    }
}
