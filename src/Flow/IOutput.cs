/*
 * Output sockets. The typed one is covariant, so an IOutput<string> also serves as an
 * IOutput<object>.
 */
namespace Fenratro.Flow
{
    public interface IOutput
    {
        object GetValue();
    }

    public interface IOutput<out T>
    {
        T GetValue();
    }
}
