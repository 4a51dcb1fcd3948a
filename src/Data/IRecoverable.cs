/*
 * Lets a type restore its state from an IItem-constrained record through Revert.
 */
namespace Fenratro.Data
{
    public interface IRecoverable<T> where T : IItem
    {
        void Revert(T data);
    }
}
