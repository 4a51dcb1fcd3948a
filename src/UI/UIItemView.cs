/*
 * Widget that displays one item of type T; the Item setter calls OnItemLayout before storing, so
 * an override there still sees the previous Item.
 */
using UnityEngine;

namespace Fenratro.UI
{
    public class UIItemView<T> : UIWidget
    {
        private T item;

        public virtual T Item
        {
            get
            {
                return this.item;
            }
            set
            {
                this.OnItemLayout(value);
                this.item = value;
            }
        }

        protected virtual void OnItemLayout(T item) { }
    }
}
