/*
 * Four directions with implicit values, from Up = 0 to Right = 3.
 */
namespace Fenratro.Utility
{
    public enum Direction
    {
        Up,
        Down,
        Left,
        Right
    }
}
