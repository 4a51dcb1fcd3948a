/*
 * Adds its two operands through a compiled addition expression.
 */
namespace Fenratro.Flow
{
	[GenericTypeConstraint(TypeConstraint.AllPrimitive)]
	[Description("數學運算/加法")]
	public class AddNode<T> : OperatorNode<T>
	{
		public AddNode() : base(System.Linq.Expressions.Expression.Add) { }
	}
}
