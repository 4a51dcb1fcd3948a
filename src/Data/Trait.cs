/*
 * Defines a trait record and the effects it carries. Trait wraps its private fields in notifying
 * properties, with FieldOrder tying each field to its property. Its effect list is read through
 * CustomEffectListConverter, which is given TraitEffectType and TraitEffect. TraitEffect
 * implements ICustomEffect: Create(type, from) builds an effect from split text fields and fills
 * only the members that effect type uses, and ToText prints all four members back.
 */
using Fenratro.Data.Converter;
using FileHelpers;
using System.Collections.Generic;
using System.ComponentModel;
using UnityEngine;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace Fenratro.Data
{
    public class Trait : Item
    {
        [FieldOrder(10)]
        private string name;
        [FieldOrder(20)]
        private string description;
        /// <summary>
        /// Only remark, isInitial and point have starting values. The name, the description and the
        /// three lists stay null until set, so readers of CheckChainTraitList, AddChainTraitList or
        /// TraitEffects must expect null.
        /// </summary>
        [FieldOrder(30)]
        private string remark = string.Empty;
        [FieldOrder(40)]
        private bool isInitial = false;
        [FieldOrder(50)]
        private int point = 0;
        [FieldOrder(60), FieldConverter(typeof(StringListConverter))]
        private List<string> checkChainTrait;
        [FieldOrder(70), FieldConverter(typeof(StringListConverter))]
        private List<string> addChainTrait;
        [FieldOrder(80), FieldConverter(typeof(CustomEffectListConverter<TraitEffectType, TraitEffect>))]
        private List<TraitEffect> traitEffects;

        [FieldOrder(10)]
        [DisplayName("名稱")]
        public string Name
        {
            get { return name; }
            set
            {
                if (name == value)
                    return;

                name = value;

                OnPropertyChanged(nameof(Name));
            }
        }

        [FieldOrder(20)]
        [DisplayName("描述")]
        public string Description
        {
            get { return description; }
            set
            {
                if (description == value)
                    return;

                description = value;

                OnPropertyChanged(nameof(Description));
            }
        }

        [DisplayName("備註")]
        [FieldOrder(30)]
        public string Remark
        {
            get { return remark; }
            set
            {
                if (remark == value)
                    return;

                remark = value;

                OnPropertyChanged(nameof(Remark));
            }
        }

        [FieldOrder(40)]
        [DisplayName("是否為初始特質")]
        public bool IsInitial
        {
            get { return isInitial; }
            set
            {
                if (isInitial == value)
                    return;

                isInitial = value;

                OnPropertyChanged(nameof(IsInitial));
            }
        }

        [FieldOrder(50)]
        [DisplayName("點數消耗")]
        public int Point
        {
            get { return point; }
            set
            {
                if (point == value)
                    return;

                point = value;

                OnPropertyChanged(nameof(Point));
            }
        }

        /// <summary>
        /// As with the other list properties, the equality check compares references, so editing
        /// the current list in place raises no notification.
        /// </summary>
        [FieldOrder(60)]
        [FieldConverter(typeof(StringListConverter))]
        [DisplayName("特質連鎖條件")]
        public List<string> CheckChainTraitList
        {
            get { return checkChainTrait; }
            set
            {
                if (checkChainTrait == value)
                    return;

                checkChainTrait = value;

                OnPropertyChanged(nameof(CheckChainTraitList));
            }
        }

        [FieldOrder(70)]
        [FieldConverter(typeof(StringListConverter))]
        [DisplayName("特質連鎖添加")]
        public List<string> AddChainTraitList
        {
            get { return addChainTrait; }
            set
            {
                if (addChainTrait == value)
                    return;

                addChainTrait = value;

                OnPropertyChanged(nameof(AddChainTraitList));
            }
        }

        [FieldOrder(80)]
        [DisplayName("特質效果")]
        [FieldConverter(typeof(CustomEffectListConverter<TraitEffectType, TraitEffect>))]
        public List<TraitEffect> TraitEffects
        {
            get { return traitEffects; }
            set
            {
                if (traitEffects == value)
                    return;

                traitEffects = value;

                OnPropertyChanged(nameof(TraitEffects));
            }
        }
    }

    public class TraitEffect : ICustomEffect<TraitEffectType>
    {
        /// <summary>
        /// These are public fields rather than properties. Which of them hold meaning depends on
        /// Type, and the others keep their defaults.
        /// </summary>
        public TraitEffectType Type;
        public CharacterUpgradableProperty Property;
        public float Value;
        public string Id;

        public TraitEffect()
        {
        }

        public TraitEffect(TraitEffectType type)
        {
            Type = type;
        }

        public ICustomEffect<TraitEffectType> Create(TraitEffectType type)
        {
            return new TraitEffect(type);
        }

        /// <summary>
        /// Reads from[1] to from[3] by position and never reads from[0]. Each value is trimmed, and
        /// float.Parse uses the current culture's number format. Example: for BaseProperty, with
        /// from[1] holding a CharacterUpgradableProperty member name and from[2] holding " 0.25 ",
        /// Property becomes that member and Value becomes 0.25f. An unknown name makes Enum.Parse
        /// throw, and an array too short for the positions read throws IndexOutOfRangeException.
        /// </summary>
        public ICustomEffect<TraitEffectType> Create(TraitEffectType type, string[] from)
        {
            switch (type)
            {
                case TraitEffectType.PropertyMaxLevel:
                case TraitEffectType.UpgradableProperty:
                case TraitEffectType.BaseProperty:
                    var effect = new TraitEffect();
                    effect.Type = type;

                    effect.Property = (CharacterUpgradableProperty)System.Enum.Parse(typeof(CharacterUpgradableProperty), from[1].Trim());
                    effect.Value = float.Parse(from[2].Trim());

                    return effect;
                // SkillQuicken and SelfBuffer both read from[3], so their input needs at least
                // four entries. This holds for SelfBuffer too, even though it ignores from[1] and
                // from[2].
                case TraitEffectType.SkillQuicken:
                    return new TraitEffect() { Type = type, Value = float.Parse(from[2].Trim()), Id = from[3].Trim() };
                case TraitEffectType.MantraQuicken:
                case TraitEffectType.WorkMoney:
                case TraitEffectType.StoreDiscount:
                    return new TraitEffect() { Type = type, Value = float.Parse(from[2].Trim()) };
                case TraitEffectType.SelfBuffer:
                    return new TraitEffect() { Type = type, Id = from[3].Trim() };
                // Any other type yields null, the default for the interface return type.
                default:
                    return default;
            }
        }

        /// <summary>
        /// Members that a type never sets print their defaults. A WorkMoney effect with Value 5
        /// gives (WorkMoney, P, 5, ), where P is how CharacterUpgradableProperty formats zero and
        /// the null Id leaves the last slot empty.
        /// </summary>
        public virtual string ToText() => $"({Type.ToString()}, {Property}, {Value}, {Id})";
    }
}
