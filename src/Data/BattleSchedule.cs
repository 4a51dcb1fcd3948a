/*
 * Holds one battle schedule record as an Item: a name, a behaviour graph, a remark, and win and
 * lose texts. Each public property wraps a private backing field that carries the same FileHelpers
 * FieldOrder. The graph is read and written through BattleBehaviourConverter. Every setter returns
 * early when the new value equals the stored one; otherwise it stores the value and raises
 * OnPropertyChanged with the property name, so listeners hear only real changes.
 */
using Fenratro.Data.Converter;
using Fenratro.Flow.Battle;
using System;
using System.ComponentModel;
using System.Diagnostics;

namespace Fenratro.Data
{
    [Serializable]
    public class BattleSchedule: Item
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FileHelpers.FieldOrder(5)]
        string _Name;

        [FileHelpers.FieldOrder(5)]
        [DisplayName("排程名稱")]
        public string Name
        {
            get => _Name;
            set
            {
                // Ordinal comparison treats null and empty as different, so changing null to an
                // empty string still raises a change notification.
                if (string.Equals(_Name, value, StringComparison.Ordinal)) return;
                _Name = value;
                OnPropertyChanged("Name");
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FileHelpers.FieldOrder(50), FileHelpers.FieldConverter(typeof(BattleBehaviourConverter))]
        BattleBehaviourGraph battleSchedules;

        [FileHelpers.FieldOrder(50)]
        [FileHelpers.FieldConverter(typeof(BattleBehaviourConverter))]
        [DisplayName("戰鬥排程")]
        public BattleBehaviourGraph BattleSchedules
        {
            get => battleSchedules;
            set
            {
                // Assigning the graph already stored returns here without notifying; assigning
                // null clears it and notifies if a graph was set.
                if (battleSchedules ==  value) return;
                battleSchedules = value;
                OnPropertyChanged("BattleSchedules");
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FileHelpers.FieldOrder(60)]
        string _Remark;

        [FileHelpers.FieldOrder(60)]
        [DisplayName("排程備註")]
        public string Remark
        {
            get => _Remark;
            set
            {
                if (string.Equals(_Remark, value, StringComparison.Ordinal)) return;
                _Remark = value;
                OnPropertyChanged("Remark");
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FileHelpers.FieldOrder(80)]
        string _WinTip;

        [FileHelpers.FieldOrder(80)]
        [DisplayName("勝利描述")]
        public string WinTip
        {
            get => _WinTip;
            set
            {
                if (string.Equals(_WinTip, value, StringComparison.Ordinal)) return;
                _WinTip = value;
                OnPropertyChanged("WinTip");
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FileHelpers.FieldOrder(90)]
        string _LoseTip;

        [FileHelpers.FieldOrder(90)]
        [DisplayName("失敗描述")]
        public string LoseTip
        {
            get => _LoseTip;
            set
            {
                // The string passed to OnPropertyChanged must match the property name, because
                // that name is what listeners receive.
                if (string.Equals(_LoseTip, value, StringComparison.Ordinal)) return;
                _LoseTip = value;
                OnPropertyChanged("LoseTip");
            }
        }
    }
}
