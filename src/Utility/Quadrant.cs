/*
 * Four quadrants, One through Four, with implicit values 0 to 3.
 */
namespace Fenratro.Utility
{
    public enum Quadrant
    {
        One,
        Two,
        Three,
        Four
    }
}
