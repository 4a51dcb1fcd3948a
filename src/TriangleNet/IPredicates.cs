using TriangleNet.Geometry;

namespace TriangleNet
{
    /// <summary>
    /// Geometric predicates interface.
    /// </summary>
    public interface IPredicates
    {
        /// <summary>
        /// Check triangle orientation.
        /// </summary>
        double CounterClockwise(Point a, Point b, Point c);

        /// <summary>
        /// Check if a triangle contains a vertex inside it's circumcenter.
        /// </summary>
        double InCircle(Point a, Point b, Point c, Point p);

        /// <summary>
        /// Find the circumcenter of a triangle.
        /// </summary>
        Point FindCircumcenter(Point org, Point dest, Point apex, ref double xi, ref double eta);

        /// <summary>
        /// Find the circumcenter of a triangle.
        /// </summary>
        Point FindCircumcenter(Point org, Point dest, Point apex, ref double xi, ref double eta, double offconstant);
    }
}
