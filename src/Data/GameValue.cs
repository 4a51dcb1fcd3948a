/*
 * Observable integer stats. GameValue splits a stat into a saved Base and an unserialized Extra,
 * and reports Value as their sum. ScopeValue holds a min and a max. PropertyValue adds a
 * four-attribute bonus and an unserialized equipment bonus. Every setter raises PropertyChanged
 * only on a real change, and also raises it for each computed property that depends on the changed
 * field.
 */
using Fenratro.Data.Converter;
using Fenratro.Manager;
using MessagePack;
using MoonSharp.Interpreter;
using System;
using System.ComponentModel;
using Ninject;
using UnityEngine;
using Newtonsoft.Json;

namespace Fenratro.Data
{
    [Serializable]
    public class GameValue : IValue, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private int _base;

        [DisplayName("目前值")]
        public int Base
        {
            get { return _base; }
            set
            {
                if (_base != value)
                {
                    _base = value;
                    // Value depends on Base, so listeners bound to Value are notified as well.
                    OnPropertyChanged(nameof(Value));
                    OnPropertyChanged(nameof(Base));
                }
            }
        }

        private int _extra;

        /// <summary>
        /// Extra is excluded from JSON and MessagePack, so a loaded value starts with Extra at 0.
        /// </summary>
        [JsonIgnore]
        [IgnoreMember]
        [Flow.Filter]
        public int Extra
        {
            get { return _extra; }
            set
            {
                if (_extra != value)
                {
                    _extra = value;
                    OnPropertyChanged(nameof(Value));
                    OnPropertyChanged(nameof(Extra));
                }
            }
        }

        [Flow.Filter]
        [JsonIgnore]
        public int Value => Base + Extra;

        /// <summary>
        /// The parameterless constructor goes through the Base setter, but no handler can be
        /// attached yet, so no event fires.
        /// </summary>
        public GameValue() { Base = 0; _extra = 0; }
        public GameValue(int value) { Base = value; _extra = 0; }

        /// <summary>
        /// Writes the backing field directly, so no PropertyChanged is raised for Base or Value.
        /// </summary>
        public void Add(int val)
        {
            _base += val;
        }

        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class ScopeValue : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private int _min;

        [DisplayName("最小值")]
        public int Min
        {
            get { return _min; }
            set
            {
                if (_min != value)
                {
                    _min = value;
                    OnPropertyChanged(nameof(Min));
                }
            }
        }

        private int _max;

        [DisplayName("最大值")]
        public int Max
        {
            get { return _max; }
            set
            {
                if (_max != value)
                {
                    _max = value;
                    OnPropertyChanged(nameof(Max));
                }
            }
        }

        public ScopeValue()
        {
            _min = 0;
            _max = 0;
        }

        public ScopeValue(int min, int max)
        {
            _min = min;
            _max = max;
        }

        /// <summary>
        /// Copies only the bounds; event subscribers are not carried over to the copy.
        /// </summary>
        public ScopeValue Clone()
        {
            return new ScopeValue(this.Min, this.Max);
        }

        public virtual void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class PropertyValue : GameValue
    {
        private int _four_attribute_attach;

        private int _equip_attach;

        /// <summary>
        /// Unlike Equip_Attach, this bonus has no ignore attributes. It feeds both Value and
        /// BaseValue, so its setter notifies both.
        /// </summary>
        public int Four_Attribute_Attach
        {
            get { return _four_attribute_attach; }
            set
            {
                if (_four_attribute_attach != value)
                {
                    _four_attribute_attach = value;
                    OnPropertyChanged(nameof(Value));
                    OnPropertyChanged(nameof(BaseValue));
                    OnPropertyChanged(nameof(Four_Attribute_Attach));
                }
            }
        }

        [JsonIgnore]
        [IgnoreMember]
        [Flow.Filter]
        public int Equip_Attach
        {
            get { return _equip_attach; }
            set
            {
                if (_equip_attach != value)
                {
                    _equip_attach = value;
                    OnPropertyChanged(nameof(Value));
                    OnPropertyChanged(nameof(Equip_Attach));
                }
            }
        }

        /// <summary>
        /// This Value hides GameValue.Value rather than overriding it. Through a PropertyValue
        /// reference it is Base + Equip_Attach + Four_Attribute_Attach; through a GameValue
        /// reference it stays Base + Extra. For example, Base 10, equipment 3 and attribute 2 give
        /// 15.
        /// </summary>
        [JsonIgnore]
        [IgnoreMember]
        [Flow.Filter]
        public int Value => Base + Equip_Attach + Four_Attribute_Attach;

        /// <summary>
        /// Value without the equipment bonus: 10 + 2 = 12 for the numbers above.
        /// </summary>
        [JsonIgnore]
        [IgnoreMember]
        [Flow.Filter]
        public int BaseValue => Base + Four_Attribute_Attach;

        public override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            if (propertyName == nameof(Base))
                base.OnPropertyChanged(nameof(BaseValue));
        }

        public PropertyValue() { Base = 0; Equip_Attach = 0; }
        /// <summary>
        /// base(value) already sets Base, so the second assignment changes nothing. Both
        /// attachments start at 0.
        /// </summary>
        public PropertyValue(int value) : base(value) { Base = value; _equip_attach = 0; _four_attribute_attach = 0; }

        /// <summary>
        /// The copy's Base is the source's full Value, so the bonuses are folded in. Base 10,
        /// equipment 3 and attribute 2 give a clone with Base 15 and both attachments at 0.
        /// </summary>
        public PropertyValue Clone()
        {
            return new PropertyValue(this.Value);
        }
    }
}
