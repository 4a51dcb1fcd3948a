/*
 * Exposes several named outputs, each fetched by a string through an indexer.
 */
namespace Fenratro.Flow
{
    public interface IMultiOutput
    {
        IOutput this[string name] { get; }
    }
}
