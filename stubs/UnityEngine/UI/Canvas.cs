// Stand-in for Unity's Canvas (Unity UI): marks the root of a UI tree; nothing is drawn.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        // The outermost Canvas above (or at) this one.
        public Canvas rootCanvas
        {
            get
            {
                var root = this;
                for (var t = transform.parent; t != null; t = t.parent)
                {
                    var c = t.GetComponent<Canvas>();
                    if (c != null) root = c;
                }
                return root;
            }
        }
    }
}
