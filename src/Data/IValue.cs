/*
 * A settable integer base, plus an Add method that takes an integer.
 */
namespace Fenratro.Data
{
    public interface IValue
    {
        int Base { get; set; }

        void Add(int val); 
    }
}
