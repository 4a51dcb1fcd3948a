/*
 * View that is updated with a sender and a name.
 */
namespace Fenratro.UI
{
    public interface IView
    {
        void UpdateView(object sender, string name);
    }
}
