/*
 * Base for view models that both raise INotifyPropertyChanged events and push refreshes to
 * registered views. Each instance reacts to its own PropertyChanged through the overridable
 * ModelPropertyChanged, while Refresh passes a name to every registered IView.
 */
#region

using System;
using System.ComponentModel;

#endregion

namespace Fenratro.UI
{
    /// <summary>
    ///     UI數據模型v1
    /// </summary>
    public abstract class UIModel : IModel, INotifyPropertyChanged
    {
        protected event Action<object, string> UpdateView;

        public event PropertyChangedEventHandler PropertyChanged;

        public UIModel()
        {
            // Subclasses override ModelPropertyChanged to react to their own OnPropertyChanged
            // calls.
            PropertyChanged += ModelPropertyChanged;
        }

        public void RegisteredView(IView view)
        {
            // Registering the same view twice makes it receive each Refresh twice; each
            // UnRegisteredView call removes one registration.
            UpdateView += view.UpdateView;
        }

        public void UnRegisteredView(IView view)
        {
            UpdateView -= view.UpdateView;
        }

        public virtual void ModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        public virtual void Refresh(string name)
        {
            UpdateView?.Invoke(this, name);
        }

        public virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
