/*
 * Keeps its GameObject alive across scene loads.
 */
using UnityEngine;

namespace Fenratro.Components
{
    public class DontDestroyOnLoad : MonoBehaviour
    {
        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }
    }
}
