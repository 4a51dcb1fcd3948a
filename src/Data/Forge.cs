/*
 * Describes one forging entry as a tab-delimited FileHelpers record. It holds a remark, the
 * equipment it produces by props id, the level it needs, the round it opens in, and two flags.
 * Fields are read in FieldOrder sequence. Each public property wraps a private field whose setter
 * skips equal values and otherwise stores the value and raises OnPropertyChanged with its own
 * name.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;

namespace Fenratro.Data
{
    [FileHelpers.DelimitedRecord("\t")]
    public class Forge : Item
    {
        /// <summary>
        /// The remark starts as an empty string rather than null, so an untouched record compares
        /// equal to an empty remark.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FileHelpers.FieldOrder(15)]
        string _Remark = string.Empty;


        [FileHelpers.FieldOrder(15)]
        [DisplayName("備註")]
        public string Remark
        {
            get => _Remark;
            set
            {
                if (String.Equals(_Remark, value, StringComparison.Ordinal)) return;
                _Remark = value;
                OnPropertyChanged("Remark");
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FileHelpers.FieldOrder(20)]
        string _PropsId;

        [FileHelpers.FieldOrder(20)]
        [DisplayName("鍛造裝備編號 (Props編號)")]
        public string PropsId
        {
            get => _PropsId;
            set
            {
                // Ordinal comparison makes ids that differ only in letter case distinct values.
                if (String.Equals(_PropsId, value, StringComparison.Ordinal)) return;
                _PropsId = value;
                OnPropertyChanged("PropsId");
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FileHelpers.FieldOrder(30)]
        int _Level;

        [FileHelpers.FieldOrder(30)]
        [DisplayName("鍛造需求等級")]
        public int Level
        {
            get => _Level;
            set
            {
                // Integer and flag setters compare with ==, so assigning the same number again
                // during loading raises no notification.
                if (_Level == value) return;

                _Level = value;
                OnPropertyChanged("Level");
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FileHelpers.FieldOrder(50)]
        private int _OpenRound;

        [FileHelpers.FieldOrder(50)]
        [DisplayName("開啟回合")]
        public int OpenRound
        {
            get => _OpenRound;
            set
            {

                if (_OpenRound == value) return;

                _OpenRound = value;
                OnPropertyChanged("OpenRound");
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FileHelpers.FieldOrder(100)]
        bool _IsSpecial;

        [FileHelpers.FieldOrder(100)]
        [DisplayName("是否為特殊裝備")]
        public bool IsSpecial
        {
            get => _IsSpecial;
            set
            {

                // A bool setter notifies only on an actual flip, so setting the flag to its
                // current value is silent.
                if (_IsSpecial == value) return;

                _IsSpecial = value;
                OnPropertyChanged("IsSpecial");
            }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [FileHelpers.FieldOrder(110)]
        bool _IsRestrictionCount;

        [FileHelpers.FieldOrder(110)]
        [DisplayName("是否限制數量")]
        public bool IsRestrictionCount
        {
            get => _IsRestrictionCount;
            set
            {

                if (_IsRestrictionCount == value) return;

                _IsRestrictionCount = value;
                OnPropertyChanged("IsRestrictionCount");
            }
        }
    }
}
