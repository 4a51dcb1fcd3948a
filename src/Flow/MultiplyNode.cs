/*
 * Multiplies its two operands through a compiled multiplication expression.
 */
using System.Linq.Expressions;

namespace Fenratro.Flow
{
	[GenericTypeConstraint(TypeConstraint.AllPrimitive)]
	[Description("數學運算/乘法")]
	public class MultiplyNode<T> : OperatorNode<T>
	{
		public MultiplyNode() : base(Expression.Multiply) { }
	}
}
