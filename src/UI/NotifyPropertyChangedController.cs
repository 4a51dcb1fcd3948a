/*
 * Subscribes to the model's PropertyChanged event and forwards each changed property name, with
 * the sender, to the view.
 */
using System.ComponentModel;

namespace Fenratro.UI
{
    /// <summary>
    /// 監聽一個模型的屬性改變, 並把改變的屬性名轉給 View.
    /// </summary>
    public abstract class NotifyPropertyChangedController<T> : UIController where T : class, INotifyPropertyChanged
    {
        private T model;

        public T Model
        {
            get => model;
            set
            {
                // Returning early for the same model keeps the handler from being subscribed
                // twice.
                if (model == value) return;
                // Unsubscribing the old model first lets only the current model's changes reach
                // the view, and setting null detaches entirely.
                if (model != null) model.PropertyChanged -= Model_PropertyChanged;
                model = value;
                if (model != null) model.PropertyChanged += Model_PropertyChanged;
            }
        }

        protected NotifyPropertyChangedController(T model, IView view) : base(view)
        {
            Model = model;
        }

        protected virtual void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
            => View?.UpdateView(sender, e.PropertyName);
    }
}
