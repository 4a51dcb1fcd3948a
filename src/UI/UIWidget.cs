/*
 * Base class for UI widgets. It gives shortcuts to the Game's resource, UI, event and data
 * services, which are re-read on each access. Show and Hide toggle the GameObject's active state,
 * and Init is an empty hook that subclasses can override.
 */
using Fenratro.Data;
using Fenratro.Events;
using Fenratro.Resource;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Fenratro.UI
{
    public abstract class UIWidget : UIBehaviour
    {

        internal IResourceProvider Resource => Game.Resource;

        internal UIManager UI => Game.UI;

        internal EventRouter EventRouter => Game.Event;

        internal IDataProvider Data => Game.Data;

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);
        }

        public virtual void Init(UIController controller)
        {

        }
    }
}
