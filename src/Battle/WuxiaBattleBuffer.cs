/*
 * Keeps every status effect applied in a battle as a list of BufferInfo entries and drives their
 * scripted effects through a table of delegates keyed by timing. Initialized must run first,
 * because it creates one slot in BufferEvents for each BufferTiming. AddBuffer creates or
 * refreshes an entry, fires its BufferAdd nodes at once and hooks every other node onto its
 * timing; OnBufferEvent later calls all the hooks for that timing. RemoveBuffer and RemoveAll
 * unhook the nodes again, and the indexers add up one stat over every entry.
 */
using FileHelpers;
using Fenratro.Data;
using Fenratro.Flow.Battle;
using Fenratro.Resource;
using Fenratro.Utility;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Buffer = Fenratro.Data.Buffer;

namespace Fenratro.Battle
{
    public class WuxiaBattleBuffer
    {
        private IResourceProvider res;
        private WuxiaBattleManager manager;
        public void Initialized(IResourceProvider _res, WuxiaBattleManager _manager)
        {
            res = _res;
            manager = _manager;
            // A null slot for each timing lets BufferEvents[timing] += handler work later without
            // a missing-key error. Keys already present are skipped, so a second call keeps the
            // handlers already hooked.
            foreach (BufferTiming b in Enum.GetValues(typeof(BufferTiming)))
            {
                if (BufferEvents.ContainsKey(b)) continue;
                BufferEvents.Add(b, null);
            }
        }

        /// <summary>
        /// Buffer事件觸發
        /// </summary>
        /// <param name="timing"></param>
        public void OnBufferEvent(BufferTiming timing)
        {
            // Runs the hooked nodes of every buffer on this timing, whichever unit carries it; a
            // timing with no handlers holds null and nothing runs.
            if (!BufferEvents.ContainsKey(timing))
            {
                return;
            }
            BufferEvents[timing]?.Invoke();
        }

        /// <summary>
        /// 附加Buffer
        /// </summary>
        /// <param name="unit">要附加Buffer的對象</param>
        /// <param name="bufferId">要附加Buffer的ID</param>
        public void AddBuffer(WuxiaUnit unit, string bufferId, bool _is_born)
        {
            if (bufferId.IsNullOrEmpty())
            {
                Logger.LogError("要附加的BufferId是空值");
                return;
            }
            // Loads the definition text by id, parses it with FileHelpers and uses only the first
            // record. Any exception in this block is caught and logged, so the caller never sees
            // it. That covers loading, parsing, an empty result, and errors from the overload
            // below and the node events it fires.
            try
            {
                string strBuffer = res.LoadString(GameConfig.ButtleBufferPath + bufferId + ".json");
                var converter = new FileHelperEngine<Buffer>(Encoding.UTF8);
                Buffer buffer = converter.ReadString(strBuffer)[0];
                AddBuffer(unit, buffer, _is_born);
            }
            catch
            {
                Logger.LogError(string.Format("附加Buffer : {0} 失敗", bufferId));
                return;
            }
        }

        /// <summary>
        /// 附加Buffer
        /// </summary>
        /// <param name="unit">附加Buffer對象</param>
        /// <param name="buffer">Buffer</param>
        /// <param name="is_born">是否在生成角色時就被附加的BUFF</param>
        public void AddBuffer(WuxiaUnit unit, Buffer buffer, bool is_born)
        {
            if (unit == null)
            {
                Logger.LogError("要附加Buffer的對象是空的");
                return;
            }
            if (buffer == null)
            {
                Logger.LogError("要附加的Buffer是空的");
                return;
            }

            //是否已經存在
            if (IsExist(unit.UnitID, buffer.Id))
            {
                // A unit keeps at most one entry per buffer id, so adding the same id again
                // refreshes that entry. Times is reset to the new value, and Overlay grows only
                // when the new Overlay is at least 1: an entry at 2 re-added with 1 becomes 3, and
                // re-added with 0 stays 2.
                var info = BufferList.Find(i => i.UnitId == unit.UnitID && i.BufferId == buffer.Id);
                info.Times = buffer.Times; //刷新回合數

                //重複BUFF記數處理
                if (buffer.Overlay >= 1) { info.Overlay += buffer.Overlay; }

                //重複BUFF通知
                if (info.Table.BufferEffect.Output is BufferRootNode nodes)
                {
                    // Only BufferAdd nodes run again. The other nodes were hooked on the first add
                    // and are not hooked twice, so each still fires once per event.
                    for (int i = 0; i < nodes.child.Count; i++)
                    {
                        var node = nodes.child[i];
                        //check buffer attach timing, if match => event trigger
                        if (node.eventType == BufferTiming.BufferAdd)
                        {
                            node.OnEvent();
                        }
                    }
                }
            }
            else
            {
                //需要初始化
                BufferInfo info = new BufferInfo(unit, buffer, manager);
                info.Times = buffer.Times;

                //紀錄該Buffer是否在生成角色時就被附加
                info.IsBorn = is_born;

                //登記被移除的更新
                info.OnBufferRemoved = RemoveBuffer;

                //重複BUFF記數處理
                info.Overlay += buffer.Overlay;

                // Here Overlay is added without the >= 1 check used on refresh, so a 0 or negative
                // value also counts. The entry is listed before any node runs, so BufferAdd nodes
                // can already find it through IsExist, GetBuffer and the indexers.
                BufferList.Add(info);

                if (info.Table.BufferEffect.Output is BufferRootNode nodes)
                {
                    // The variables are cleared and then set to this manager and this BufferInfo
                    // before any node runs, so the nodes see this entry and no value set earlier.
                    info.Table.BufferEffect.Variables.Clear();
                    //prepare
                    info.Table.BufferEffect.SetVariable("WuxiaBattleManager", manager);
                    info.Table.BufferEffect.SetVariable("BufferInfo", info);

                    // Every node other than BufferAdd is added to the delegate for its timing.
                    // This relies on Initialized having created that key; otherwise the dictionary
                    // indexer throws.
                    for (int i = 0; i < nodes.child.Count; i++)
                    {
                        var node = nodes.child[i];
                        //check buffer attach timing, if match => event trigger
                        if (node.eventType == BufferTiming.BufferAdd)
                        {
                            // BufferAdd nodes fire once, right here, and are never put into
                            // BufferEvents, so raising BufferAdd through OnBufferEvent does not
                            // reach them.
                            node.OnEvent();
                            continue;
                        }

                        //註冊對應事件 呼叫到OnEvent
                        BufferEvents[node.eventType] += node.OnEvent;
                    }
                }
            }
        }

        /// <summary>
        /// 移除Buffer
        /// </summary>
        /// <param name="_unit">要移除Buffer的對象</param>
        /// <param name="_bufferId">要移除Buffer的ID</param>
        public void RemoveBuffer(WuxiaUnit _unit, string _bufferId)
        {
            if (_bufferId.IsNullOrEmpty())
            {
                Logger.LogError("要附加的BufferId是空值");
                return;
            }
            if (_unit == null)
            {
                Logger.LogError("要移除Buffer的對象是空的");
                return;
            }
            if (!IsExist(_unit.UnitID, _bufferId))
            {
                Logger.LogError("該對象沒有此Buffer => unit = " + _unit.UnitID + "  /Buffer = " + _bufferId);
                return;
            }

            // BufferRemove handlers run before the entry leaves the list and before its nodes are
            // unhooked, so this buffer's own BufferRemove nodes still run and can still find it.
            // The call reaches every handler on that timing, including those of other buffers and
            // units.
            BufferInfo info = BufferList.Find(i => i.UnitId == _unit.UnitID && i.BufferId == _bufferId);

            //呼叫移除Buffer事件
            BufferEvents[BufferTiming.BufferRemove]?.Invoke();

            BufferList.Remove(info);

            //外掛事件註銷全都依照時機註銷
            UnRegistered(info);
        }

        /// <summary>
        /// Buffer是否存在
        /// </summary>
        /// <param name="unitId">單位id</param>
        /// <param name="bufferId">buffer id</param>
        /// <returns></returns>
        public bool IsExist(string unitId, string bufferId)
        {
            // Matches on the pair of unit id and buffer id, so the same buffer on two units counts
            // as two entries.
            return BufferList.Exists(info => info.UnitId == unitId && info.BufferId == bufferId);
        }

        /// <summary>
        /// 取得BUFF
        /// </summary>
        /// <param name="_bufferId"></param>
        /// <returns></returns>
        public BufferInfo GetBuffer(string _bufferId)
        {
            // Searches by buffer id alone and returns the first match in list order, whichever
            // unit carries it, or null when none matches.
            return BufferList.Find(info => info.BufferId == _bufferId);
        }

        /// <summary>
        /// 移除所有buff
        /// </summary>
        public void RemoveAll()
        {
            // Unhooks each entry's nodes before the list is cleared; unlike RemoveBuffer, no
            // BufferRemove handlers are called.
            for (int i = 0; i < BufferList.Count; i++)
            {
                UnRegistered(BufferList[i]);
            }
            BufferList.Clear();
        }

        private void UnRegistered(BufferInfo info)
        {
            //把BUFF移除，並註銷掛上的EVENT
            if (info.Table.BufferEffect.Output is BufferRootNode nodes)
            {
                // Subtracts each node's handler from its timing. BufferAdd nodes were never added,
                // and removing a delegate that is not in the chain leaves the chain unchanged.
                for (int i = 0; i < nodes.child.Count; i++)
                {
                    var node = nodes.child[i];
                    BufferEvents[node.eventType] -= node.OnEvent;
                }
            }
        }

        /// <summary>
        /// 取成員數值
        /// </summary>
        /// <param name="prop"></param>
        /// <returns></returns>
        public int this[NurturanceProperty prop]
        {
            get
            {
                // Sums the property over every entry in the list, not just one unit's; an empty
                // list gives 0.
                int val = 0;
                for (int i = 0; i < BufferList.Count; i++)
                {
                    val += BufferList[i].BufferAttributes[prop];
                }
                return val;
            }
        }

        /// <summary>
        /// 取戰鬥用數值
        /// </summary>
        /// <param name="prop"></param>
        /// <returns></returns>
        public int this[BattleProperty prop]
        {
            get
            {
                int val = 0;
                for (int i = 0; i < BufferList.Count; i++)
                {
                    val += BufferList[i].BufferAttributes[prop];
                }
                return val;
            }
        }

        /// <summary>
        /// 取正面小成
        /// </summary>
        /// <param name="prop"></param>
        /// <returns></returns>
        public byte this[BattlePositiveState prop]
        {
            get
            {
                // Byte sums wrap around in C#'s default unchecked context, so entries of 200 and
                // 100 add up to 44. The other state indexers below sum the same way.
                byte val = 0;
                for (int i = 0; i < BufferList.Count; i++)
                {
                    val += BufferList[i].BufferAttributes[prop];
                }
                return val;
            }
        }

        /// <summary>
        /// 取負面小成們
        /// </summary>
        /// <param name="prop"></param>
        /// <returns></returns>
        public byte this[BattleNegativeState prop]
        {
            get
            {
                byte val = 0;
                for (int i = 0; i < BufferList.Count; i++)
                {
                    val += BufferList[i].BufferAttributes[prop];
                }
                return val;
            }
        }

        /// <summary>
        /// 取解放大成
        /// </summary>
        /// <param name="prop"></param>
        /// <returns></returns>
        public byte this[BattleLiberatedState prop]
        {
            get
            {
                byte val = 0;
                for (int i = 0; i < BufferList.Count; i++)
                {
                    val += BufferList[i].BufferAttributes[prop];
                }
                return val;
            }
        }

        /// <summary>
        /// 取封印大成
        /// </summary>
        /// <param name="prop"></param>
        /// <returns></returns>
        public byte this[BattleRestrictedState prop]
        {
            get
            {
                byte val = 0;
                for (int i = 0; i < BufferList.Count; i++)
                {
                    val += BufferList[i].BufferAttributes[prop];
                }
                return val;
            }
        }

        /// <summary>
        /// 取目前的BUFF
        /// </summary>
        /// <returns></returns>
        public List<BufferInfo> GetBuffers()
        {
            // Returns the list itself, so changes made by the caller alter the entries tracked
            // here and the sums above.
            return BufferList;
        }

        /// <summary>
        /// Entries stay in the order they were first added; a refresh updates an entry in place and
        /// keeps its position.
        /// </summary>
        private List<BufferInfo> BufferList = new List<BufferInfo>();

        public Dictionary<BufferTiming, Action> BufferEvents = new Dictionary<BufferTiming, Action>();
    }
}
