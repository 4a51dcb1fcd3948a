/*
 * Describes a non-player character row read from tab-separated data: its display name, a remark,
 * the ids of its character info and exterior, whether it can be passed through, its behaviour ids
 * and the height of its interaction prompt. Each property raises a change notification only when
 * the new value differs. Clone gives the copy its own behaviour list.
 */
using System;
using System.Collections.Generic;
using FileHelpers;
using Fenratro.Data.Converter;

namespace Fenratro.Data
{
    [Serializable]
    [DelimitedRecord("\t")]
    public class Npc : Item
    {
        [FieldOrder(10)]
        private string name = string.Empty;

        [FieldOrder(10)]
        [DisplayName("名稱")]
        public string Name
        {
            get => name;
            set
            {
                if (!string.Equals(name, value))
                {
                    name = value;
                    OnPropertyChanged(nameof(Name));
                }
            }
        }

        [FieldOrder(15)]
        private string remark = string.Empty;

        [DisplayName("備註")]
        [FieldOrder(15)]
        public string Remark
        {
            get => remark;
            set
            {
                if (!string.Equals(remark, value))
                {
                    remark = value;
                    OnPropertyChanged(nameof(Remark));
                }
            }
        }

        [FieldOrder(20)]
        private string characterInfoId = string.Empty;

        [FieldOrder(20)]
        [DisplayName("角色資訊編號")]
        public string CharacterInfoId
        {
            get => characterInfoId;
            set
            {
                if (!string.Equals(characterInfoId, value))
                {
                    characterInfoId = value;
                    OnPropertyChanged(nameof(CharacterInfoId));
                }
            }
        }

        [FieldOrder(30)]
        private string exteriorId = string.Empty;

        [FieldOrder(30)]
        [DisplayName("角色外觀編號")]
        public string ExteriorId
        {
            get => exteriorId;
            set
            {
                if (!string.Equals(exteriorId, value))
                {
                    exteriorId = value;
                    OnPropertyChanged(nameof(ExteriorId));
                }
            }
        }

        [FieldOrder(40)]
        private bool isTrigger = false;

        [FieldOrder(40)]
        [DisplayName("是否可以被穿越")]
        public bool IsTrigger
        {
            get => isTrigger;
            set
            {
                if (isTrigger != value)
                {
                    isTrigger = value;
                    OnPropertyChanged(nameof(IsTrigger));
                }
            }
        }

        /// <summary>
        /// Parsed from a single column through StringListConverter, and starts as an empty list
        /// rather than null.
        /// </summary>
        [FieldOrder(500), FieldConverter(typeof(StringListConverter))]
        private List<string> behaviourId = new List<string>();

        [FieldOrder(500)]
        [Flow.Filter]
        [FieldConverter(typeof(StringListConverter))]
        [DisplayName("行為編號")]
        public List<string> BehaviourId
        {
            get => behaviourId;
            set
            {
                // Compared by reference, so adding to the current list raises no notification.
                if (behaviourId != value)
                {
                    behaviourId = value;
                    OnPropertyChanged(nameof(BehaviourId));
                }
            }
        }

        /// <summary>
        /// Initial value 0.5, kept when nothing else is assigned.
        /// </summary>
        [FieldOrder(1200)]
        private float interactiveHeight = 0.5f;

        [DisplayName("互動介面出現高度")]
        [FieldOrder(1200)]
        public float InteractiveHeight
        {
            get => interactiveHeight;
            set
            {
                if (interactiveHeight != value)
                {
                    interactiveHeight = value;
                    OnPropertyChanged(nameof(InteractiveHeight));
                }
            }
        }

        /// <summary>
        /// Returns default(T) when the base clone is not an Npc. The copy gets a new BehaviourId
        /// list, so editing one object's behaviours does not affect the other; a null list becomes
        /// an empty one.
        /// </summary>
        public override T Clone<T>()
        {
            Npc npc = base.Clone<T>() as Npc;
            if (npc == null) return default(T);

            npc.BehaviourId = BehaviourId != null
                ? new List<string>(BehaviourId)
                : new List<string>();

            return npc as T;
        }
    }
}
