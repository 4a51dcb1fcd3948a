/*
 * Receiver of typed events that come with the eSubject they were published under.
 */
namespace Fenratro.Manager
{
    public interface ISubjectSubscriber
    {
        void ReceiveEvent<T>(eSubject subject, T eventData);
    }
}
