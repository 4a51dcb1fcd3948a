/*
 * Number kinds passed to billboard creation: hit, heal, crits, poison, block and parry.
 */
namespace Fenratro.UI
{
    public enum NumberType
    {
        Hit,
        Heal,
        Crits,
        Poison,
        Block,
        Parry
    }
}
