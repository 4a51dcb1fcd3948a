/*
 * Six hex directions numbered 0 to 5, plus all = -1 outside that range.
 */
namespace Fenratro.Hexagon
{
    public enum HexDirtion
    {
        all = -1,
        down = 0,
        down_right = 1,
        up_right = 2,
        up = 3,
        up_left = 4,
        down_left = 5
    }
}
