/*
 * Spawn placement, either Static (0) or OnDirection (1).
 */
namespace MagicalFX
{
    public enum SpawnMode
    {
        Static,

        OnDirection
    }
}
