/*
 * Sits on an entity's scene object and passes the player's entering and leaving its collider on
 * to the entity's InteractiveComponent.
 */
using UnityEngine;

namespace Fenratro.Features
{
    public class InteractiveTrigger : MonoBehaviour
    {
        private InteractiveComponent interactive;

        public void RegisteredEvent(InteractiveComponent interactive)
        {
            this.interactive = interactive;
        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.tag == "Player")
                interactive?.OnTriggerEnter();
        }

        private void OnTriggerExit(Collider other)
        {
            if (other.gameObject.tag == "Player")
                interactive?.OnTriggerExit();
        }
    }
}
