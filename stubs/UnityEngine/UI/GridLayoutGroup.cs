// Stand-in for Unity's GridLayoutGroup (Unity UI): cell size and constraint of a grid; children are not moved.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GridLayoutGroup : UIBehaviour
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }

        public Vector2 m_CellSize = new Vector2(100f, 100f);
        public Constraint m_Constraint = Constraint.Flexible;

        public Vector2 cellSize { get => m_CellSize; set => m_CellSize = value; }
        public Constraint constraint { get => m_Constraint; set => m_Constraint = value; }
    }
}
