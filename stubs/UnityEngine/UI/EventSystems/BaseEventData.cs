// Stand-in for Unity's BaseEventData (Unity UI): the event data handed to handlers, with its event system.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) => this.eventSystem = eventSystem;

        public EventSystem eventSystem { get; }
        public bool used { get; private set; }

        public virtual void Reset() => used = false;
        public virtual void Use() => used = true;
    }
}
