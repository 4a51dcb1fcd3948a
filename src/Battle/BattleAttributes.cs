/*
 * Holds a unit's attributes in six groups, each an array indexed by one enum. Every write through
 * an indexer raises that group's event with the key and the new value. The arrays are created
 * lazily on the first read or write through an indexer, and HasData tells which groups exist so
 * far.
 */
using UnityEngine;
using Fenratro.Resource;
using Fenratro.Utility;

namespace Fenratro.Battle
{
    public class BattleAttributes
    {
        /// <summary>
        /// Raised after the value is stored, on every write through the indexer, even when the
        /// value has not changed. Writes made straight into the array properties raise nothing.
        /// </summary>
        public event System.Action<NurturanceProperty, int> NurturancePropertyValueChanged;
        public event System.Action<BattleProperty, int> BattlePropertyValueChanged;
        public event System.Action<BattlePositiveState, byte> BattlePositiveStateValueChanged;
        public event System.Action<BattleNegativeState, byte> BattleNegativeStateValueChanged;
        public event System.Action<BattleLiberatedState, byte> BattleLiberatedStateValueChanged;
        public event System.Action<BattleRestrictedState, byte> BattleRestrictedStateValueChanged;

        /// <summary>
        /// Null until this group's indexer is first used. Code outside the class can write into the
        /// array through this property, which skips the change event.
        /// </summary>
        public EnumArray<NurturanceProperty, int> NurturanceProperty { get; private set; }
        public EnumArray<BattleProperty, int> BattleProperty { get; private set; }
        public EnumArray<BattlePositiveState, byte> PositiveState { get; private set; }
        public EnumArray<BattleNegativeState, byte> NegativeState { get; private set; }
        public EnumArray<BattleLiberatedState, byte> LiberatedState { get; private set; }
        public EnumArray<BattleRestrictedState, byte> RestrictedState { get; private set; }

        public int this[NurturanceProperty prop]
        {
            get
            {
                // A read also creates the array, so after reading any key HasData reports true for
                // this group.
                if (NurturanceProperty == null)
                    NurturanceProperty = new EnumArray<NurturanceProperty, int>();
                return NurturanceProperty[prop];
            }
            set
            {
                if (NurturanceProperty == null)
                    NurturanceProperty = new EnumArray<NurturanceProperty, int>();
                NurturanceProperty[prop] = value;
                NurturancePropertyValueChanged?.Invoke(prop, value);
            }
        }

        public int this[BattleProperty prop]
        {
            get
            {
                if (BattleProperty == null)
                    BattleProperty = new EnumArray<BattleProperty, int>();
                return BattleProperty[prop];
            }
            set
            {
                if (BattleProperty == null)
                    BattleProperty = new EnumArray<BattleProperty, int>();
                BattleProperty[prop] = value;
                BattlePropertyValueChanged?.Invoke(prop, value);
            }
        }

        public byte this[BattlePositiveState prop]
        {
            get
            {
                if (PositiveState == null)
                    PositiveState = new EnumArray<BattlePositiveState, byte>();
                return PositiveState[prop];
            }
            set
            {
                if (PositiveState == null)
                    PositiveState = new EnumArray<BattlePositiveState, byte>();
                PositiveState[prop] = value;
                BattlePositiveStateValueChanged?.Invoke(prop, value);
            }
        }

        public byte this[BattleNegativeState prop]
        {
            get
            {
                if (NegativeState == null)
                    NegativeState = new EnumArray<BattleNegativeState, byte>();
                return NegativeState[prop];
            }
            set
            {
                if (NegativeState == null)
                    NegativeState = new EnumArray<BattleNegativeState, byte>();
                NegativeState[prop] = value;
                BattleNegativeStateValueChanged?.Invoke(prop, value);
            }
        }

        public byte this[BattleLiberatedState prop]
        {
            get
            {
                if (LiberatedState == null)
                    LiberatedState = new EnumArray<BattleLiberatedState, byte>();
                return LiberatedState[prop];
            }
            set
            {
                if (LiberatedState == null)
                    LiberatedState = new EnumArray<BattleLiberatedState, byte>();
                LiberatedState[prop] = value;
                BattleLiberatedStateValueChanged?.Invoke(prop, value);
            }
        }

        public byte this[BattleRestrictedState prop]
        {
            get
            {
                if (RestrictedState == null)
                    RestrictedState = new EnumArray<BattleRestrictedState, byte>();
                return RestrictedState[prop];
            }
            set
            {
                if (RestrictedState == null)
                    RestrictedState = new EnumArray<BattleRestrictedState, byte>();
                RestrictedState[prop] = value;
                BattleRestrictedStateValueChanged?.Invoke(prop, value);
            }
        }

        /// <summary>
        /// Reports whether a group's array exists. That is true after any indexer use, read or
        /// write, and not only after values were assigned. An unknown type gives false.
        /// </summary>
        public bool HasData(BattleAttributesType type)
        {
            switch (type)
            {
                case BattleAttributesType.NurturanceProperty:
                    return NurturanceProperty != null;
                case BattleAttributesType.BattleProperty:
                    return BattleProperty != null;
                case BattleAttributesType.PositiveState:
                    return PositiveState != null;
                case BattleAttributesType.NegativeState:
                    return NegativeState != null;
                case BattleAttributesType.LiberatedState:
                    return LiberatedState != null;
                case BattleAttributesType.RestrictedState:
                    return RestrictedState != null;
                default:
                    return false;
            }
        }
    }
}
