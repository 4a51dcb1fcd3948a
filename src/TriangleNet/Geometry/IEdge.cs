namespace TriangleNet.Geometry
{
    public interface IEdge
    {
        int P0 { get; }

        int P1 { get; }

        /// <summary>
        ///     The segment label.
        /// </summary>
        int Label { get; }
    }
}
