/*
 * Base for nodes that yield a bool; its text is the concrete type name.
 */
namespace Fenratro.Flow
{
    public abstract class ConditionNode : OutputNode<bool>
    {
		public override string ToString() => GetType().Name;
    }
}
