namespace TriangleNet
{
    enum FindDirectionResult
    {
        /// <summary>
        /// The point lies within the triangle. The search handle's left edge 
        /// now points at the triangle.
        /// </summary>
        Within,

        /// <summary>
        /// The point lies on a vertex of the triangle, which is now the 
        /// left-foot of the search handle.
        /// </summary>
        Leftcollinear,

        /// <summary>
        /// The point lies on a vertex of the triangle, which is now the 
        /// right-foot of the search handle
        /// </summary>
        Rightcollinear
    }
}
