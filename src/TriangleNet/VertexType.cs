/*
 * Vertex classes numbered 0 to 4: input, segment, free, dead and undead.
 */
namespace TriangleNet
{
    public enum VertexType
    {
        InputVertex,
        SegmentVertex,
        FreeVertex,
        DeadVertex,
        UndeadVertex
    }
}
