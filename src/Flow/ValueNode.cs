/*
 * Holds an editor-set value of type T and returns it as output. Both IInput setters overwrite it;
 * the untyped one does so by casting.
 */
namespace Fenratro.Flow
{
    [Description("資料輸出")]
	[GenericTypeConstraint(TypeConstraint.All)]
	public class ValueNode<T> : OutputNode<T>, IInput<T>, IInput
	{
		[InputField("資料值", false)]
		public T value;

		public override T GetValue() {
			return value;
		}

        void IInput.SetValue(object obj) {
        	value = (T)obj;
        }

        void IInput<T>.SetValue(T obj) {
			value = obj;
		}
	}
}
