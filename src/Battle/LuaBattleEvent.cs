/*
 * Holds Lua battle handlers grouped by event time. Callers add handlers to the list the indexer
 * creates on first access. OnEvent calls each handler for one event time in list order with the
 * same arguments.
 */
using Fenratro.Data;
using Fenratro.Utility;
using MoonSharp.Interpreter;
using System.Collections.Generic;
using UnityEngine;

namespace Fenratro.Battle
{
    public class LuaBattleEvent
    {
        private EnumArray<BattleEventToggleTime, List<LuaBattleEventHandler>> eventTable = new EnumArray<BattleEventToggleTime, List<LuaBattleEventHandler>>();

        public List<LuaBattleEventHandler> this[BattleEventToggleTime index]
        {
            get
            {
                if (eventTable[index] == null)
                {
                    eventTable[index] = new List<LuaBattleEventHandler>();
                }
                return eventTable[index];
            }
        }

        /// <summary>
        /// A ScriptRuntimeException is logged with its message and Lua call stack, and the loop
        /// goes on to the next handler. Other exceptions are not caught. The loop reads Count on
        /// each pass, so handlers added during dispatch also run.
        /// </summary>
        public void OnEvent(BattleEventToggleTime eventType, params object[] args)
        {
            if (eventTable[eventType] == null) return;

            for (int i = 0; i < eventTable[eventType].Count; i++)
            {
                try
                {
                    eventTable[eventType][i].Invoke(args);
                }
                catch (ScriptRuntimeException e)
                {
                    string stackString = string.Empty;
                    for (int j = 0; j < e.CallStack.Count; j++)
                    {
                        stackString += e.CallStack[j] + "\r\n";
                    }
                    Logger.Log(e.DecoratedMessage);
                    Logger.Log(stackString);
                }
            }
        }
    }
}
