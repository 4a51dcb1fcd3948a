/*
 * Node contract with paired Register and Unregister calls.
 */
namespace Fenratro.Flow
{
    public interface IEventNode
    {
        void Register();
        void Unregister();
    }
}
