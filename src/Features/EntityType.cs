/*
 * Entity group kinds: NONE = 0, then the player, NPC and event cube groups.
 */
namespace Fenratro.Features
{
    public enum EntityType
    {
        NONE = 0,
        PLAYER = 1,
        NPC = 2,
        EVENTCUBE = 3
    }
}
