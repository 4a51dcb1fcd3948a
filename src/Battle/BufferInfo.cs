/*
 * Holds the state of one buffer on one unit: its table row and id, its stack count, its remaining
 * times and its attribute changes. It reports removal through a callback.
 */
using Fenratro.Data;
using System;
using UnityEngine;


namespace Fenratro.Battle
{
    public class BufferInfo
    {
        public WuxiaUnit Unit { get; set; }

        public string UnitId
        {
            get
            {
                return Unit.UnitID;
            }
        }

        public string BufferId { get; set; }

        public int Overlay
        {
            get
            {
                return overlay;
            }

            set
            {
                // Stacks are clamped to the range 0 to 10, so setting 12 stores 10 and setting -1
                // stores 0.
                overlay = Mathf.Clamp(value, 0, 10);
            }
        }

        int overlay = 0;

        public bool IsBorn { get; set; }

        public WuxiaBattleManager Manager { get; private set; }

        public Data.Buffer Table;

        public int Times
        {
            get
            {
                return _times;
            }

            set
            {
                // Any assignment of zero or less raises removal, for example a decrement from 1 to
                // 0. Removal only invokes OnBufferRemoved with the unit and id, so that handler is
                // what detaches the buffer.
                _times = value;
                if (_times <= 0)
                {
                    RemoveBuffer();
                }
            }
        }

        int _times = 1;





        public Action<WuxiaUnit, string> OnBufferRemoved;


        public BattleAttributes BufferAttributes = new BattleAttributes();

        public BufferInfo(WuxiaUnit _unit, Data.Buffer _table, WuxiaBattleManager _manager)
        {
            Unit = _unit;
            Table = _table;
            BufferId = _table.Id;
            Manager = _manager;
        }

        public void RemoveBuffer()
        {
            OnBufferRemoved?.Invoke(Unit, BufferId);
        }
    }
}
