// Stand-in for Unity's Graphic (Unity UI): colour and raycast target of a UI element; its mesh goes to the mesh effects, not to a screen.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color m_Color = Color.white;
        public bool m_RaycastTarget = true;

        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public RectTransform rectTransform => transform as RectTransform;

        // Rebuilds the mesh now: the mesh effects on this object modify it in turn.
        public virtual void SetVerticesDirty()
        {
            var vh = new VertexHelper();
            foreach (var effect in GetComponents<BaseMeshEffect>())
                effect.ModifyMesh(vh);
        }
    }
}
