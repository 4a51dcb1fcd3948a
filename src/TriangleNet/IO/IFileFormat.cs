/*
 * File format probe: IsSupported reports whether a given file string is handled.
 */
namespace TriangleNet.IO
{
    public interface IFileFormat
    {
        bool IsSupported(string file);
    }
}
