/*
 * A Unity component holding an inspector-assigned prefab and an arrow object, and exposing Show,
 * Hide and SetPosition calls, the last taking a world point.
 */
using Fenratro.Hexagon;
using UnityEngine;

namespace Fenratro.Battle
{
    public class WuxiaBattleCursor : MonoBehaviour
    {
        [SerializeField]
        private GameObject prefab;
        private GameObject Arrow;
        // Start is called before the first frame update
        public void Start()
        {

        }

        public void Show()
        {

        }

        public void Hide()
        {

        }

        public void SetPosition(Vector3 point)
        {
           
        }

    }
}
