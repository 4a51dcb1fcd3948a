/*
 * Sort mode that selects the maximum (0) or the minimum (1).
 */
namespace Fenratro.Flow
{
    public enum SortMode
    {
        Max = 0,
        Min = 1
    }
}
