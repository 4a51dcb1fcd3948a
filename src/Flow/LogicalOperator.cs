/*
 * Logical combiner choice: And (0) or Or (1).
 */
namespace Fenratro.Flow
{
	public enum LogicalOperator
	{
		And, Or
	}
}
