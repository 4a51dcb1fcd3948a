/*
 * Observable model that registers and unregisters views, handles property changes, and refreshes
 * by property name.
 */
using System.ComponentModel;

namespace Fenratro.UI
{
    public interface IModel : INotifyPropertyChanged
    {
        void RegisteredView(IView view);

        void UnRegisteredView(IView view);

        void ModelPropertyChanged(object sender, PropertyChangedEventArgs e);

        void Refresh(string name);
    }
}
