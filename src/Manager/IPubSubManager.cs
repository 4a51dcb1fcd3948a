/*
 * Publish and subscribe by generic type T. One overload set delivers to ISubscriber, and the other
 * also keys delivery by an eSubject and delivers to ISubjectSubscriber.
 */
namespace Fenratro.Manager
{
    public interface IPubSubManager
    {
        void Subscribe<T>(ISubscriber subscriber);
        void Unsubscribe<T>(ISubscriber subscriber);
        void Publish<T>(T e);

        void Subscribe<T>(eSubject subject, ISubjectSubscriber subscriber);
        void Unsubscribe<T>(eSubject subject, ISubjectSubscriber subscriber);
        void Publish<T>(eSubject subject, T e);
    }
}
