// Stand-in for Unity's BaseMeshEffect (Unity UI): a component that modifies the mesh of the Graphic beside it.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class BaseMeshEffect : UIBehaviour
    {
        public abstract void ModifyMesh(VertexHelper vh);
    }
}
