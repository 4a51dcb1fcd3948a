/*
 * Scatters hidden spheres on a flat square around the origin and indexes them by position in a
 * QuadTree. Each frame it shows only those the tree returns for a sphere of radius walkerRange
 * around this object. The result set is shared by Update, the GUI buttons and the gizmos, so the
 * set filled by the Query button is replaced on the next Update.
 */
using Fenratro.Utility;
using System.Collections.Generic;
using UnityEngine;

public class OctTreeTest : MonoBehaviour
{
    public int count = 100;
    public float range = 20;
    public float sphereMaxSize = 5;
    public float sphereMinSize = 1;
    public float walkerRange = 5;
    public Bounds walkerBound;
    public Bounds queryBound;

    public HashSet<GameObject> result = new HashSet<GameObject>();
    private QuadTree<GameObject> tree;

    private void Awake()
    {
        // The tree box spans -range to range in x and z, 1 high at y 0, which matches where
        // spheres are placed; range 20 gives 40 by 1 by 40. The lambda supplies each item's
        // position.
        tree = new QuadTree<GameObject>(new Bounds(Vector3.zero, new Vector3(range * 2, 1, range * 2)), go => go.transform.position);
    }

    private void Start()
    {
        for (int i = 0; i < count; i++)
        {
            var position = new Vector3(Random.Range(-range, range), 0, Random.Range(-range, range));
            var s = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            s.transform.position = position;
            s.transform.localScale = Vector3.one * Random.Range(sphereMinSize, sphereMaxSize);
            s.name += " (" + i + ")";
            tree.Add(s);
            // Spheres start hidden, and only Update shows them. Their colliders are removed, so
            // they take no part in physics.
            s.SetActive(false);
            var collider = s.GetComponent<Collider>();
            if (collider)
            {
                Destroy(collider);
            }
        }
        walkerBound.center = new Vector3(transform.position.x, 0, transform.position.z);
        walkerBound.size = new Vector3(walkerRange, 1, walkerRange);
    }

    private void Update()
    {
        walkerBound.center = transform.position;
        // With walkerRange 5 this gives a 10 by 1 by 10 box, the full diameter of the query
        // sphere.
        walkerBound.size = new Vector3(walkerRange * 2, 1, walkerRange * 2);
        // Hide last frame's spheres before clearing, so spheres that have left the radius do not
        // stay visible.
        foreach (var item in result)
        {
            item.SetActive(false);
        }
        result.Clear();
        tree.Query(new BoundingSphere(transform.position, walkerRange), ref result);
        foreach (var item in result)
        {
            if (!item.activeSelf)
            {
                item.SetActive(true);
            }
        }
    }

    private void OnGUI()
    {
        if (GUILayout.Button("Add"))
        {
            var position = new Vector3(Random.Range(-range, range), 0, Random.Range(-range, range));
            var s = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            s.transform.position = position;
            s.transform.localScale = Vector3.one * Random.Range(sphereMinSize, sphereMaxSize);
            // Spheres added here stay active, keep their colliders and get no numbered name.
            tree.Add(s);
        }
        if (GUILayout.Button("Query"))
        {
            result.Clear();
            tree.Query(walkerBound, ref result);
        }
        if (GUILayout.Button("Remove"))
        {
        }
        if (GUILayout.Button("Enumerator"))
        {
            foreach (var item in tree)
            {
                Debug.Log(item.name);
            }
        }
        if (GUILayout.Button("Query Tree"))
        {
        }
    }

    public void OnDrawGizmos()
    {
        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(walkerBound.center, walkerRange);
        // Before Awake, for example in edit mode, the tree is null, so only the walker sphere is
        // drawn.
        if (tree == null) return;
        Gizmos.color = Color.white;
        tree.DrawDebug();
        Gizmos.color = Color.red;
        foreach (var item in result)
        {
            Gizmos.DrawWireSphere(item.transform.position, item.transform.lossyScale.x);
        }
    }
}
