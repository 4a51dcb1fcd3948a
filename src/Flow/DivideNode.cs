/*
 * Divides operand A by operand B; integer division by zero returns default.
 */
using System.Linq.Expressions;

namespace Fenratro.Flow
{
	[GenericTypeConstraint(TypeConstraint.AllPrimitive)]
	[Description("數學運算/除法")]
	public class DivideNode<T> : OperatorNode<T>
	{
		public DivideNode() : base(Expression.Divide) { }
	}
}
