/*
 * Adds no members, so it behaves exactly like its base node.
 */
namespace Fenratro.Animation
{
    public class FloorEffectEventNode : AnimatorEventNode
    {
    }
}
