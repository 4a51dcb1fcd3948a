namespace TriangleNet.Geometry
{
    public interface ISegment : IEdge
    {
        /// <summary>
        ///     Get the list of endpoints.
        /// </summary>
        Vertex GetVertex(int index);

        /// <summary>
        ///     Get the neighboring triangle.
        /// </summary>
        ITriangle GetTriangle(int index);
    }
}
