/*
 * Controller for a UIProtrait view; View returns null if the base view is another type.
 */
using Fenratro.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.UI
{
    public class CtrlProtrait : UIController
    {
        public new UIProtrait View { get { return base.View as UIProtrait; } set => base.View = value; }

        public CtrlProtrait(IView view) : base(view) { }
    }
}
