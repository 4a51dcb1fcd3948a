using System.Collections.Generic;

namespace TriangleNet.Geometry
{
    /// <summary>
    /// Provides read access to a polygon geometry.
    /// </summary>
    public interface IPolygon
    {
        /// <summary>
        /// Gets the list of points.
        /// </summary>
        List<Vertex> Points { get; }

        /// <summary>
        /// Gets the list of segments.
        /// </summary>
        List<ISegment> Segments { get; }

        /// <summary>
        /// Gets the list of holes.
        /// </summary>
        List<Point> Holes { get; }

        /// <summary>
        /// Gets the list of regional attributes.
        /// </summary>
        List<RegionPointer> Regions { get; }

        /// <summary>
        /// Gets or sets the flag, indicating if the points have markers.
        /// </summary>
        bool HasPointMarkers { get; set; }

        /// <summary>
        /// Gets or sets the flag, indicating if the segments have markers.
        /// </summary>
        bool HasSegmentMarkers { get; set; }

        /// <summary>
        /// Add a contour to the polygon.
        /// </summary>
        /// <param name="points">Sequence of contour points.</param>
        /// <param name="marker">Marker for all created segments.</param>
        /// <param name="hole">Indicating if the contour is a hole.</param>
        [System.Obsolete("Use polygon.Add(contour) method instead.")]
        void AddContour(IEnumerable<Vertex> points, int marker, bool hole, bool convex);

        /// <summary>
        /// Add a contour, that is a hole, to the polygon.
        /// </summary>
        /// <param name="points">Sequence of contour points.</param>
        /// <param name="marker">Marker for all created segments.</param>
        /// <param name="hole">Point that marks this contour to be a hole.</param>
        [System.Obsolete("Use polygon.Add(contour) method instead.")]
        void AddContour(IEnumerable<Vertex> points, int marker, Point hole);

        /// <summary>
        /// Computes the axis-aligned bounding box of the polygon.
        /// </summary>
        Rectangle Bounds();

        /// <summary>
        /// Add a vertex to the polygon.
        /// </summary>
        /// <param name="vertex">The vertex to add.</param>
        void Add(Vertex vertex);

        /// <summary>
        /// Add a segment to the polygon.
        /// </summary>
        /// <param name="segment">The segment to add.</param>
        void Add(ISegment segment, bool insert = false);

        /// <summary>
        /// Add a segment to the polygon.
        /// </summary>
        /// <param name="segment">The segment to add.</param>
        void Add(ISegment segment, int index);

        /// <summary>
        /// Add a contour to the polygon.
        /// </summary>
        /// <param name="contour">The contour to add.</param>
        /// <param name="hole">Indicating if the contour is a hole (default = false).</param>
        void Add(Contour contour, bool hole = false);

        /// <summary>
        /// Add a contour, that is a hole, to the polygon.
        /// </summary>
        /// <param name="contour">The contour to add.</param>
        /// <param name="hole">Point that marks this contour to be a hole.</param>
        void Add(Contour contour, Point hole);
    }
}
