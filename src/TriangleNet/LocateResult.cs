namespace TriangleNet
{
    public enum LocateResult
    {
        /// <summary>
        /// The point lies within the triangle.
        /// </summary>
        InTriangle,

        /// <summary>
        /// The point lies on an edge.
        /// </summary>
        OnEdge,

        /// <summary>
        /// The point lies on an exisiting vertex.
        /// </summary>
        OnVertex,

        /// <summary>
        /// The point lies outside the mesh.
        /// </summary>
        Outside
    }
}
