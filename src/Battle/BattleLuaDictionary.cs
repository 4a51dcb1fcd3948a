/*
 * Keeps battle Lua scripts by ID and mirrors each script's handlers into a shared table, grouped
 * first by the script's Order and then by handler key. Add hooks the non-null handlers, Remove
 * unhooks them and disposes the script (a script whose count runs out removes itself), and
 * GetBattleProperty sums one stat over the valid scripts.
 */
using System.Collections.Generic;
using FileHelpers;
using UnityEngine;
using Fenratro.Data;
using Fenratro.Resource;
using Fenratro.Utility;
using MoonSharp.Interpreter.Interop.RegistrationPolicies;

namespace Fenratro.Battle
{
    public class BattleLuaDictionary : EventBasedDictionary<string, BattleLua>
    {
        private EnumArray<BufferOrder, LuaBattleEvent> eventDic;

        public BattleLuaDictionary(EnumArray<BufferOrder, LuaBattleEvent> battleEvent) => eventDic = battleEvent;

        public void Add(ILuaScript table)
        {
            var lua = new BattleLua(table);
            Add(table.Id, lua);
        }

        public void Add(BattleLua buff) => Add(buff.Id, buff);

        public override void Add(string key, BattleLua value)
        {
            if (key.IsNullOrEmpty())
                return;

            // Empty IDs are skipped, and a repeated ID is only logged, so the first script with
            // that ID stays and nothing of the second is hooked.
            if (ContainsKey(key))
            {
                Debug.Log("有一樣ID的Lua了  : " + key);
                return;
            }

            foreach (var handler in value)
            {
                if (value[handler.Key] == null)
                    continue;
                // The group for an Order is created when its first non-null handler arrives.
                if (eventDic[value.Order] == null)
                {
                    eventDic[value.Order] = new LuaBattleEvent();
                }
                eventDic[value.Order][handler.Key].Add(value[handler.Key]);
            }

            value.Finished += OnRemove;
            base.Add(key, value);
        }

        private void OnRemove(string id) => Remove(id);

        public bool Remove(BattleLua buff) => Remove(buff.Id);

        public override bool Remove(string key)
        {
            if (!ContainsKey(key))
                return false;
            var value = this[key];
            // Takes out the same handlers that Add put in, then disposes the script before
            // dropping it from the dictionary.
            foreach (var handler in this[key])
            {
                if (value[handler.Key] == null)
                    continue;
                eventDic[value.Order][handler.Key].Remove(value[handler.Key]);
            }
            this[key].Dispose();
            return base.Remove(key);
        }

        public int GetBattleProperty(BattleProperty prop)
        {
            int value = 0;
            foreach (var item in this)
            {
                // Invalid scripts add nothing; with no valid scripts the sum is 0.
                if (!item.Value.IsValid)
                    continue;
                value += item.Value[prop];
            }
            return value;
        }
    }
}
