/*
 * Models the effects an item can apply to a character. PropsEffect is both the base class and a
 * factory: its two Create overloads map a PropsEffectType to a new subclass, either empty or
 * filled from split text cells, and return null for any other type. The Attach and Dettach
 * overloads for CharacterInfoData and WuxiaUnit return true and change nothing unless a subclass
 * overrides them. ToText renders an effect as a parenthesised tuple.
 */
using MessagePack;
using Fenratro.Flow;
using System;
using System.ComponentModel;
using Fenratro.Data.Converter;
using Fenratro.Battle;

namespace Fenratro.Data
{
    public class PropsEffect : ICustomEffect<PropsEffectType>
    {
        /// <summary>
        /// Each subclass sets Type in both of its constructors, so an instance reports its own kind
        /// whether built by Create or directly.
        /// </summary>
        public PropsEffectType Type;

        /// <summary>
        /// Returns a new default-constructed effect and reads none of this instance's fields, so
        /// any PropsEffect can act as the factory. Types not listed yield null, which callers must
        /// handle.
        /// </summary>
        public ICustomEffect<PropsEffectType> Create(PropsEffectType type)
        {
            switch (type)
            {
                case PropsEffectType.UpgradableProperty:
                    return new PropsUpgradableProperty();
                case PropsEffectType.BattleProperty:
                    return new PropsBattleProperty();
                case PropsEffectType.Favorable:
                    return new PropsFavorable();
                case PropsEffectType.Talent:
                    return new PropsTalent();
                case PropsEffectType.BattleBuffer:
                    return new PropsBuffer();
                case PropsEffectType.Hp:
                    return new PropsHp();
                case PropsEffectType.Mp:
                    return new PropsMp();
                case PropsEffectType.BattleClearBuffer:
                    return new PropsClearBuffer();
                default:
                    return null;
            }
        }

        /// <summary>
        /// from holds already split cells; index 0 is not read here. Every case reads from[1] and
        /// from[2], and BattleProperty, Hp and Mp also read from[3], so a shorter array throws
        /// IndexOutOfRangeException. For example, {"x", "Max_HP", " false ", "50"} for
        /// BattleProperty gives Property Max_HP, isForever false and Value 50.
        /// </summary>
        public ICustomEffect<PropsEffectType> Create(PropsEffectType type, string[] from)
        {
            switch (type)
            {
                case PropsEffectType.UpgradableProperty:
                    return new PropsUpgradableProperty(from[1].Trim(), from[2].Trim());
                case PropsEffectType.BattleProperty:
                    // Cells are passed in the order property, isForever, value, matching the
                    // PropsBattleProperty constructor's parameters rather than its field order.
                    return new PropsBattleProperty(from[1].Trim(), from[2].Trim(), from[3].Trim());
                case PropsEffectType.Favorable:
                    return new PropsFavorable(from[1].Trim(), from[2].Trim());
                case PropsEffectType.Talent:
                    return new PropsTalent(from[1].Trim(), from[2].Trim());
                case PropsEffectType.BattleBuffer:
                    return new PropsBuffer(from[1].Trim(), from[2].Trim());
                case PropsEffectType.Hp:
                    return new PropsHp(from[1].Trim(), from[2].Trim(), from[3].Trim());
                case PropsEffectType.Mp:
                    return new PropsMp(from[1].Trim(), from[2].Trim(), from[3].Trim());
                case PropsEffectType.BattleClearBuffer:
                    return new PropsClearBuffer(from[1].Trim(), from[2].Trim());
                default:
                    return null;
            }
        }

        /// <summary>
        /// The base returns true without touching the user. PropsTalent overrides none of these
        /// methods, and no subclass below overrides the WuxiaUnit overloads.
        /// </summary>
        public virtual bool AttachPropsEffect(CharacterInfoData user)
        {
            return true;
        }

        public virtual bool AttachPropsEffect(WuxiaUnit user)
        {
            return true;
        }

        public virtual bool DettachPropsEffect(CharacterInfoData user)
        {
            return true;
        }

        public virtual bool DettachPropsEffect(WuxiaUnit user)
        {
            return true;
        }

        public virtual string ToText()
        {
            return string.Empty;
        }
    }

    [Fenratro.Flow.Description("升級屬性")]
    public class PropsUpgradableProperty : PropsEffect
    {
        [DisplayName("更改屬性")] public CharacterUpgradableProperty Property;

        [DisplayName("更改數值")] public int Value;

        public PropsUpgradableProperty()
        {
            Type = PropsEffectType.UpgradableProperty;
        }

        public PropsUpgradableProperty(string property, string value)
        {
            Type = PropsEffectType.UpgradableProperty;
            // Enum.Parse throws ArgumentException for a name not in the enum, and int.Parse throws
            // FormatException for non-numeric text, so a bad cell aborts construction.
            Property = (CharacterUpgradableProperty)Enum.Parse(typeof(CharacterUpgradableProperty), property);
            Value = int.Parse(value);
        }

        public override bool AttachPropsEffect(CharacterInfoData user)
        {
            // Adds Value as upgrade experience through the user. DettachPropsEffect is not
            // overridden, so removing this effect changes nothing.
            user.AddUpgradeablePropertyExp(Property, Value);
            return true;
        }

        public override string ToText()
        {
            return $"({Type.ToString()}, {Property.ToString()}, {Value})";
        }
    }

    [Fenratro.Flow.Description("戰鬥屬性")]
    public class PropsBattleProperty : PropsEffect
    {

        [DisplayName("更改屬性")] public CharacterProperty Property;

        [DisplayName("更改數值")] public int Value;
        /// <summary>
        /// isForever chooses between a permanent change to Base and a removable change to
        /// Equip_Attach.
        /// </summary>
        [DisplayName("是否永久增加")] public bool isForever = false;

        public PropsBattleProperty()
        {
            Type = PropsEffectType.BattleProperty;
        }

        public PropsBattleProperty(string property, string isforver, string value)
        {
            Type = PropsEffectType.BattleProperty;
            Property = (CharacterProperty)Enum.Parse(typeof(CharacterProperty), property);
            Value = int.Parse(value);
            // bool.Parse accepts only true or false text, ignoring case, and throws
            // FormatException otherwise.
            isForever = bool.Parse(isforver);
        }

        public override bool AttachPropsEffect(CharacterInfoData user)
        {
            // Permanent branch: Base grows by Value, and Dettach later leaves it alone because it
            // acts only when isForever is false.
            if (isForever == true)
            {
                user.Property[Property].Base += this.Value;
            }
            else
            {
                //還要將當前數值增加
                switch (this.Property)
                {
                    // With Value 50 on Max_HP, HP.Base gains 50 here and Max_HP.Equip_Attach gains
                    // 50 below; any other property changes only its own Equip_Attach.
                    case CharacterProperty.Max_HP:
                        user.Property[CharacterProperty.HP].Base += this.Value;
                        
                        break;
                    case CharacterProperty.Max_MP:
                        user.Property[CharacterProperty.MP].Base += this.Value;

                        break;
                }
                user.Property[Property].Equip_Attach += this.Value;
            }
            return true;
        }

        public override bool DettachPropsEffect(CharacterInfoData user)
        {
            // Undoes the non-permanent branch in the same order as Attach: first HP or MP Base,
            // then Equip_Attach.
            if (isForever==false)
            {
                switch (this.Property)
                {
                    case CharacterProperty.Max_HP:
                        user.Property[CharacterProperty.HP].Base -= this.Value;

                        break;
                    case CharacterProperty.Max_MP:
                        user.Property[CharacterProperty.MP].Base -= this.Value;

                        break;
                }
                user.Property[Property].Equip_Attach -= this.Value;
                // Equip_Attach is floored at 0. With 30 attached and Value 50, the subtraction
                // gives -20 and it is set to 0, while the HP or MP Base change above is not
                // floored.
                if (user.Property[Property].Equip_Attach<0)
                {
                    user.Property[Property].Equip_Attach = 0;
                }
            }
            return true;
        }

        public override string ToText()
        {
            // The tuple lists Type, Property, isForever, Value, the same order in which Create
            // reads from[1] to from[3].
            return $"({Type.ToString()}, {Property.ToString()}, {isForever}, {Value})";
        }
    }

    [Fenratro.Flow.Description("好感提升(針對送禮)")]
    public class PropsFavorable : PropsEffect
    {
        [DisplayName("更改數值")] public int Value;
        [DisplayName("NPC編號")] public string Npcid = string.Empty;

        public PropsFavorable()
        {
            Type = PropsEffectType.Favorable;
        }

        public PropsFavorable(string npcid, string value)
        {
            Type = PropsEffectType.Favorable;
            Npcid = npcid;
            Value = int.Parse(value);
        }

        /// <summary>
        /// Applies only when user.Id equals Npcid under ordinal string comparison. Any other user
        /// gets no change, but the method still returns true.
        /// </summary>
        public override bool AttachPropsEffect(CharacterInfoData user)
        {
            if (user.Id == Npcid)
            {
                // Fills npcId, value and Method.Add on a SetFavorabilityEXP and calls GetValue,
                // discarding its result. The user object itself is not passed on.
                var setfavorabilityexp = new SetFavorabilityEXP();
                setfavorabilityexp.npcId = this.Npcid;
                setfavorabilityexp.value = this.Value;
                setfavorabilityexp.method = Method.Add;
                setfavorabilityexp.GetValue();
            }
            return true;
        }

        public override string ToText()
        {
            return $"({Type.ToString()}, {Npcid}, {Value})";
        }
    }

    /// <summary>
    /// Holds a skill id and a method code but overrides no Attach or Dettach method, so applying it
    /// through those calls returns true and changes nothing.
    /// </summary>
    [Fenratro.Flow.Description("技能增減")]
    public class PropsTalent : PropsEffect
    {
        [DisplayName("技能編號")] public string SkillId;
        /// <summary>
        /// The label names 1 and 2, but int.Parse accepts any integer and nothing here checks the
        /// range.
        /// </summary>
        [DisplayName("1.增加 2.減少")] public int Method;

        public PropsTalent()
        {
            Type = PropsEffectType.Talent;
        }

        public PropsTalent(string skillid, string method)
        {
            Type = PropsEffectType.Talent;
            SkillId = skillid;
            Method = int.Parse(method);
        }

        public override string ToText()
        {
            return $"({Type.ToString()}, {SkillId}, {Method})";
        }
    }
}
