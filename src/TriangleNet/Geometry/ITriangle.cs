namespace TriangleNet.Geometry
{
    /// <summary>
    /// Provides read access to a triangle.
    /// </summary>
    public interface ITriangle
    {
        /// <summary>
        /// Gets or sets the id of this triangle.
        /// </summary>
        int ID { get; set; }

        /// <summary>
        /// Gets or sets the area constaint.
        /// </summary>
        /// <remarks>
        /// This value can be overwritten by using the TriangleArea 
        /// property of the Mesh behavior object. TriangleArea is an
        /// array, where the first element is the maximum number of
        /// triangles to generate, and in here you can set the
        /// individual constraints.
        /// </remarks>
        double Area { get; set; }

        int Label { get; set; }
        /// <summary>
        /// Gets the specified triangle vertex.
        /// </summary>
        Vertex GetVertex(int index);

        /// <summary>
        /// Gets the ID of the specficied triangle vertex.
        /// </summary>
        int GetVertexID(int index);

        /// <summary>
        /// Gets the triangle that neighbors this one at the specified vertex.
        /// </summary>
        ITriangle GetNeighbor(int index);

        /// <summary>
        /// Gets the ID of the triangle that neighbors this one at the specified vertex.
        /// </summary>
        int GetNeighborID(int index);

        /// <summary>
        /// Gets one of the three edges of this triangle.
        /// </summary>
        ISegment GetSegment(int index);
    }
}
