/*
 * Holds up to four member ids in order and ignores duplicates; ClearParty removes everyone except
 * the member at index 0.
 */
using System;

namespace Fenratro.Data
{
    using Fenratro.Utility;

    [Serializable]
    public class Party : EventBasedList<string>
    {
        private const int MaxCount = 4;
        public Party() : base()
        { }

        /// <summary>
        /// 加入隊伍
        /// </summary>
        /// <param name="id"></param>
        public void AddParty(string id,bool isNeed)
        {
            if (Contains(id)) return;

            if (Count >= MaxCount) return;
            if (isNeed)
            {
                // A needed member goes to slot 1 and the old slot 1 moves to the end, so [A,B,C]
                // plus D gives [A,D,C,B]; with one member, appending already lands at slot 1.
                if (Count > 1)
                {
                    var displaced = this[1];
                    this[1] = id;
                    Add(displaced);
                }
                else
                    Add(id);
            }
            else
            {
                Add(id);
            }

        }
        public void RemoveParty(string id)
        { Remove(id); }

        public void ClearParty()
        {

            // Walking backwards keeps the remaining indices valid as members are removed; index 0
            // is skipped, so it stays.
            for (int i = Count - 1; i >= 0; i--)
            {
                if (i == 0)
                { }
                else if(this[i] != null)
                RemoveParty(this[i]);
            }
        }

        /// <summary>
        /// 檢查隊伍中是否有此人
        /// </summary>
        public bool CheckParty(string id)
        {
            var whether = false;
            for (int i = 0; i < Count; i++)
            {
                if (id.Equals(this[i]))
                {
                    whether = true;
                    break;
                }
            }

            return whether;
        }

        public string GetPartyByIndex(int index)
        {
            // Out-of-range indexes give string.Empty instead of throwing.
            if (index < 0 || index >= Count)
            { return string.Empty; }
            return this[index];
        }

    }
}
