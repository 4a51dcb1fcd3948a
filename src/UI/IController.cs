/*
 * Controller that holds a settable reference to an IView.
 */
namespace Fenratro.UI
{
    public interface IController
    {
        IView View { get; set; }
    }
}
