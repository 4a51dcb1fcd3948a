/*
 * An abstract base controller that keeps the view it was constructed with.
 */
using Artemis;

namespace Fenratro.UI {

    public abstract class UIController : IController {

        public virtual IView View {
            get; set;
        }

        public UIController(IView view) {
            View = view;
        }
    }
}
