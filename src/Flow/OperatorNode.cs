/*
 * Base for binary arithmetic nodes. The constructor compiles a lambda of (left, right) from the
 * given expression factory, and GetValue applies it to both operand nodes' values.
 */
using System;
using System.Linq.Expressions;
using Newtonsoft.Json;

namespace Fenratro.Flow
{
	public abstract class OperatorNode<T> : OutputNode<T>
	{
		[Argument("運算元 A")]
		public OutputNode<T> leftNode;

		[Argument("運算元 B")]
		public OutputNode<T> rightNode;

		[JsonIgnore]
		private Func<T, T, T> func;

		public OperatorNode(Func<Expression, Expression, Expression> expr)
		{
			var parameterExpressionA = Expression.Parameter(typeof(T), "left");
			var parameterExpressionB = Expression.Parameter(typeof(T), "right");
			func = Expression.Lambda(expr(parameterExpressionA, parameterExpressionB),
						parameterExpressionA, parameterExpressionB).Compile() as Func<T, T, T>;
		}

		public override T GetValue()
		{
			if (func != null)
			{
				try
				{
					return func(leftNode.GetValue(), rightNode.GetValue());
				}
				catch (Exception)
				{
					// A null operand, or an exception such as integer division by zero, yields
					// default(T).
					return default(T);
				}
			}
			else
				return default(T);
		}
	}
}
