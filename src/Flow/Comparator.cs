/*
 * Base for conditions that compare an int read by the subclass against the configured value with
 * the chosen operator.
 */
using Fenratro.Utility;

namespace Fenratro.Flow
{
    public abstract class Comparator : ConditionNode
    {
        [InputField("值", true)]
        public int value = 1;

        [InputField("比較方式", true)]
        public Operator op;

		public bool Execute(int current)
        {
            switch(op)
			{
				case Operator.GreaterThen:
					// With current 3 and value 1, GreaterThen passes and Equal fails.
					return current > value;
				case Operator.Equal:
					return current == value;
				case Operator.LessThen:
					return current < value;
				case Operator.NotEqual:
					return current != value;
			}
			// An operator outside the four handled returns false.
			return false;
        }

		public override string ToString()
		{
			var op = EnumDisplayName.GetEnumDisplayName(typeof(Operator), this.op.ToString("g"));
			return string.Format("{0} {1}", op, value);
		}
    }
}
