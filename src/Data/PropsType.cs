/*
 * Top-level item groups numbered 1 to 8, matching the hundreds digit of PropsCategory.
 */
namespace Fenratro.Data
{
    public enum PropsType
    {
        Weapon = 1,
        Armor = 2,
        Accessories = 3,
        Book = 4,
        Medicine = 5,
        Quest = 6,
        Present = 7,
        Formula = 8
    }
}
