/*
 * Reference point choice: none, the player, or an event box.
 */
namespace Fenratro.Flow
{
    public enum ReferencePoint
    {
		None, Player, EventBox
    }
}
