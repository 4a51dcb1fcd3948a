// Stand-in for Triangle.NET: the geometry types that the interfaces in src/TriangleNet name (no member of them is called).
namespace TriangleNet.Geometry
{
	public class Point
	{
	}

	public class Vertex : Point
	{
	}

	public class Contour
	{
	}

	public class Rectangle
	{
	}

	public class RegionPointer
	{
	}
}
