/*
 * Subtracts operand B from operand A through a compiled subtraction expression.
 */
using System.Linq.Expressions;

namespace Fenratro.Flow
{
	[GenericTypeConstraint(TypeConstraint.AllPrimitive)]
	[Description("數學運算/減法")]
	public class SubtractNode<T> : OperatorNode<T>
	{
		public SubtractNode() : base(Expression.Subtract) { }
	}
}
