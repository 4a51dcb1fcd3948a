/*
 * Pairs a tab button with the panel it belongs to. Both are set in the Unity inspector and exposed
 * read-only.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.UI
{
    [System.Serializable]
    public class TabControlEntry
    {
        [SerializeField]
        private GameObject panel = null;
        public GameObject Panel
        {
            get
            {
                return panel;
            }
        }
        [SerializeField]
        private Button tab = null;
        public Button Tab
        {
            get
            {
                return tab;
            }
        }
    }
}
