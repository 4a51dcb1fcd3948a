namespace TriangleNet
{
    enum InsertVertexResult
    {
        /// <summary>
        /// The vertex has been successfully inserted.
        /// </summary>
        Successful,

        /// <summary>
        /// The vertex insertion would encroach upon a constrained edge, and
        /// the CheckForEncroachingSegments option was chosen, so no action
        /// was taken.
        /// </summary>
        Encroaching,

        /// <summary>
        /// The vertex insertion (as a free vertex) would violate a constrained
        /// edge, and the cdt option was not chosen, so no action was taken.
        /// </summary>
        Violating,

        Duplicate
    }
}
