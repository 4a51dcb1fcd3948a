/*
 * Input sockets that accept a value, either as an untyped object or as a typed T.
 */
namespace Fenratro.Flow
{
    public interface IInput
    {
        void SetValue(object obj);
    }

    public interface IInput<T>
    {
        void SetValue(T obj);
    }
}
