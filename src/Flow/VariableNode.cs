/*
 * Output node that returns a stored value of type T and lets it be replaced through
 * IInput.SetValue.
 */
using Newtonsoft.Json;

namespace Fenratro.Flow
{
    [Description("變數輸出")]
    public class VariableNode<T> : OutputNode<T>, IInput
    {
        [InputField]
        [JsonIgnore]
        public T value;

        public VariableNode() { }

        public VariableNode(T value)
        {
            this.value = value;
        }

        public override T GetValue()
        {
            return value;
        }

        /// <summary>
        /// A plain cast, so an object of another type throws.
        /// </summary>
        public void SetValue(object obj)
        {
            value = (T)obj;
        }
    }
}
