/*
 * Renderer slots for head, body and hair, with explicit values that are not contiguous.
 */
namespace Fenratro.Features.Wearing
{
    public enum RendererType
    {
        head = 102,
        body = 112,
        hair = 120
    }
}
