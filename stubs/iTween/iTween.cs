// Stand-in for iTween (Unity asset): the path helpers the game calls, on a Catmull-Rom curve through the points.
using UnityEngine;

public class iTween
{
	/// <summary>The length of the curve through the points, summed over short steps.</summary>
	public static float PathLength(Vector3[] path)
	{
		if (path == null || path.Length < 2) return 0f;
		const int steps = 20;
		int total = steps * (path.Length - 1);
		float length = 0f;
		Vector3 prev = PointOnPath(path, 0f);
		for (int i = 1; i <= total; i++)
		{
			Vector3 next = PointOnPath(path, (float)i / total);
			length += Vector3.Distance(prev, next);
			prev = next;
		}
		return length;
	}

	/// <summary>The point at percent (0..1) along the curve through the points, each segment taking an equal share.</summary>
	public static Vector3 PointOnPath(Vector3[] path, float percent)
	{
		if (path == null || path.Length == 0) return Vector3.zero;
		if (path.Length == 1) return path[0];
		int segments = path.Length - 1;
		float t = Mathf.Clamp01(percent) * segments;
		int i = Mathf.Min(Mathf.FloorToInt(t), segments - 1);
		float u = t - i;
		Vector3 p0 = path[Mathf.Max(i - 1, 0)], p1 = path[i], p2 = path[i + 1], p3 = path[Mathf.Min(i + 2, path.Length - 1)];
		return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * (u * u) + (3f * p1 - p0 - 3f * p2 + p3) * (u * u * u));
	}
}
