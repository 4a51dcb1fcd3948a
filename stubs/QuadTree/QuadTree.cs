// Stand-in for QuadTree<T>: a quadtree over the x/z plane that finds the items whose position lies in a box or sphere.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuadTree<T> : IEnumerable<T>
{
	private const int Capacity = 8;
	private const int MaxDepth = 8;

	private sealed class Node
	{
		public float minX, minZ, maxX, maxZ;
		public int depth;
		public List<(T item, Vector3 position)> items = new List<(T, Vector3)>();
		public Node[] children;
	}

	private readonly Func<T, Vector3> getPosition;
	private readonly Node root;
	private readonly List<(T item, Vector3 position)> outside = new List<(T, Vector3)>();

	public QuadTree(Bounds bounds, Func<T, Vector3> getPosition)
	{
		this.getPosition = getPosition;
		Vector3 min = bounds.min, max = bounds.max;
		root = new Node { minX = min.x, minZ = min.z, maxX = max.x, maxZ = max.z };
	}

	/// <summary>Adds the item at its current position.</summary>
	public void Add(T item)
	{
		Vector3 p = getPosition(item);
		if (p.x < root.minX || p.x > root.maxX || p.z < root.minZ || p.z > root.maxZ)
			outside.Add((item, p));
		else
			Insert(root, (item, p));
	}

	private static void Insert(Node node, (T item, Vector3 position) entry)
	{
		while (node.children != null) node = ChildFor(node, entry.position);
		node.items.Add(entry);
		if (node.items.Count <= Capacity || node.depth >= MaxDepth) return;
		float midX = (node.minX + node.maxX) / 2f, midZ = (node.minZ + node.maxZ) / 2f;
		node.children = new[]
		{
			new Node { minX = node.minX, minZ = node.minZ, maxX = midX, maxZ = midZ, depth = node.depth + 1 },
			new Node { minX = midX, minZ = node.minZ, maxX = node.maxX, maxZ = midZ, depth = node.depth + 1 },
			new Node { minX = node.minX, minZ = midZ, maxX = midX, maxZ = node.maxZ, depth = node.depth + 1 },
			new Node { minX = midX, minZ = midZ, maxX = node.maxX, maxZ = node.maxZ, depth = node.depth + 1 },
		};
		var items = node.items;
		node.items = new List<(T, Vector3)>();
		foreach (var e in items) Insert(node, e);
	}

	private static Node ChildFor(Node node, Vector3 p)
	{
		float midX = (node.minX + node.maxX) / 2f, midZ = (node.minZ + node.maxZ) / 2f;
		return node.children[(p.x < midX ? 0 : 1) + (p.z < midZ ? 0 : 2)];
	}

	/// <summary>Adds to result the items whose position lies inside the box.</summary>
	public void Query(Bounds bounds, ref HashSet<T> result)
	{
		Vector3 min = bounds.min, max = bounds.max;
		Query(root, outside, result,
			n => n.minX <= max.x && n.maxX >= min.x && n.minZ <= max.z && n.maxZ >= min.z,
			p => p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z);
	}

	/// <summary>Adds to result the items whose position lies inside the sphere.</summary>
	public void Query(BoundingSphere sphere, ref HashSet<T> result)
	{
		Vector3 c = sphere.position;
		float r = sphere.radius;
		Query(root, outside, result,
			n =>
			{
				float dx = c.x - Math.Max(n.minX, Math.Min(c.x, n.maxX));
				float dz = c.z - Math.Max(n.minZ, Math.Min(c.z, n.maxZ));
				return dx * dx + dz * dz <= r * r;
			},
			p => (p - c).sqrMagnitude <= r * r);
	}

	private static void Query(Node root, List<(T item, Vector3 position)> outside, HashSet<T> result,
		Func<Node, bool> overlaps, Func<Vector3, bool> contains)
	{
		foreach (var e in outside)
		{
			if (contains(e.position)) result.Add(e.item);
		}
		var stack = new Stack<Node>();
		stack.Push(root);
		while (stack.Count > 0)
		{
			Node node = stack.Pop();
			if (!overlaps(node)) continue;
			foreach (var e in node.items)
			{
				if (contains(e.position)) result.Add(e.item);
			}
			if (node.children != null)
			{
				foreach (Node child in node.children) stack.Push(child);
			}
		}
	}

	/// <summary>Gizmo drawing of the nodes; nothing is drawn here.</summary>
	public void DrawDebug()
	{
	}

	public IEnumerator<T> GetEnumerator()
	{
		foreach (var e in outside) yield return e.item;
		var stack = new Stack<Node>();
		stack.Push(root);
		while (stack.Count > 0)
		{
			Node node = stack.Pop();
			foreach (var e in node.items) yield return e.item;
			if (node.children != null)
			{
				foreach (Node child in node.children) stack.Push(child);
			}
		}
	}

	IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
