/*
 * A saveable file target with a path, a Save call, and loading from a stream.
 */
using System.IO;

namespace Fenratro.Events
{
    public interface IFileSaver
    {
        string Path { get; }
        void Save();

        void Load(Stream stream);
    }
}
