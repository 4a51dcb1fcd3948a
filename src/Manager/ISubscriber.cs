/*
 * Receiver of typed event data through a generic ReceiveEvent method.
 */
namespace Fenratro.Manager
{
    public interface ISubscriber
    {
        void ReceiveEvent<T>(T eventData);
    }
}
