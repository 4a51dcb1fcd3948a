/*
 * Trait effect kinds with implicit values 0 to 7 in declaration order, so reordering the members
 * changes their numbers.
 */
namespace Fenratro.Data
{
    public enum TraitEffectType
    {
        PropertyMaxLevel,
        UpgradableProperty,
        SkillQuicken,
        MantraQuicken,
        WorkMoney,
        StoreDiscount,
        SelfBuffer,
        BaseProperty
    }
}
