/*
 * Sorts the culling components of the world into distance bands around the reference transform
 * (the player) with a CullingGroup: each component is a bounding sphere, LodDistance holds the
 * band limits (the CullingLevel distances), and a component is told when its band changes.
 * Removing a component moves the last sphere into its slot, so indices stay packed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fenratro.Features
{
    /// <summary>
    /// Passes its own CullingGroup the spheres array and the count of live spheres. Slots 0 to
    /// count-1 hold each registered component and its sphere at the same index.
    /// </summary>
    public class CullingManager : ICullingManager
    {
        /// <summary>
        /// The band index that group.GetDistance reports is a position in this array. A
        /// CullingLevel is mapped back to its band by an exact float match.
        /// </summary>
        public static readonly float[] LodDistance =
        {
            (float)CullingLevel.Near, (float)CullingLevel.Mid, (float)CullingLevel.Far,
            (float)CullingLevel.Visible, (float)CullingLevel.Other
        };

        private CullingGroup group = new CullingGroup();
        /// <summary>
        /// Both arrays start at 64 slots and double when full. After a resize the group must be
        /// handed the new spheres array, because it keeps the array it was given.
        /// </summary>
        private BoundingSphere[] spheres = new BoundingSphere[64];
        private CullingComponent[] components = new CullingComponent[64];
        private int count;
        private Transform referenceTransform;

        public CullingManager()
        {
            group.SetBoundingSpheres(spheres);
            group.SetBoundingSphereCount(0);
            group.SetBoundingDistances(LodDistance);
            group.onStateChanged = OnStateChanged;
            // Nothing is culled or reported until Enabled is set true.
            group.enabled = false;
        }

        public bool Enabled
        {
            get => group.enabled;
            set => group.enabled = value;
        }

        public Camera CullingCamera
        {
            get => group.targetCamera;
            set => group.targetCamera = value;
        }

        public Transform ReferenceTransform
        {
            get => referenceTransform;
            set
            {
                referenceTransform = value;
                // Distance bands are measured from this transform.
                group.SetDistanceReferencePoint(value);
            }
        }

        public void Add(CullingComponent comp, Vector3 pos)
        {
            // Adding a component that is already registered only moves its sphere.
            if (Contains(comp))
            {
                Update(comp, pos);
                return;
            }
            if (count == spheres.Length)
            {
                Array.Resize(ref spheres, count * 2);
                Array.Resize(ref components, count * 2);
                group.SetBoundingSpheres(spheres);
            }
            comp.Index = count;
            spheres[count] = new BoundingSphere(pos, comp.Radius);
            components[count] = comp;
            count++;
            group.SetBoundingSphereCount(count);
            // Disabling the component removes it from this manager. This replaces any OnDisable
            // callback the component already had.
            comp.OnDisable = () => Remove(comp);
        }

        public void Update(CullingComponent comp, Vector3 pos)
        {
            if (!Contains(comp)) return;
            // The radius is read from the component again, so a changed Radius takes effect on the
            // next Update.
            spheres[comp.Index] = new BoundingSphere(pos, comp.Radius);
        }

        public void Remove(CullingComponent comp)
        {
            if (!Contains(comp)) return;
            // Swap-remove: with count 5, removing index 1 moves slot 4 into slot 1 and gives that
            // component Index 1, leaving count 4. When the removed component is the last one, it
            // is just cleared.
            int last = count - 1;
            int i = comp.Index;
            spheres[i] = spheres[last];
            components[i] = components[last];
            components[i].Index = i;
            components[last] = null;
            count = last;
            group.SetBoundingSphereCount(count);
            comp.Index = -1;
        }

        public IEnumerable<CullingComponent> Query(CullingLevel cullingLevel)
        {
            // The query runs on first enumeration, and an array of count slots is large enough for
            // every match.
            int[] result = new int[count];
            int found = QueryIndices(cullingLevel, ref result);
            for (int i = 0; i < found; i++)
            {
                yield return components[result[i]];
            }
        }

        public int QueryIndices(CullingLevel cullingLevel, ref int[] result, int startIndex = 0)
        {
            // A level that is not in LodDistance returns 0 matches.
            int distanceIndex = Array.IndexOf(LodDistance, (float)cullingLevel);
            return distanceIndex < 0 ? 0 : QueryIndices(distanceIndex, ref result, startIndex);
        }

        /// <summary>
        /// The indices, from startIndex on, of the spheres now in the given distance band.
        /// </summary>
        public int QueryIndices(int distanceIndex, ref int[] result, int startIndex = 0)
        {
            int found = 0;
            for (int i = Math.Max(0, startIndex); i < count; i++)
            {
                if (group.GetDistance(i) != distanceIndex) continue;
                // Result is replaced by a larger array when it is null or full: it grows to at
                // least 4 slots, then doubles. The ref parameter hands the new array back to the
                // caller.
                if (result == null || found == result.Length)
                    Array.Resize(ref result, Math.Max(4, found * 2));
                result[found++] = i;
            }
            return found;
        }

        public void Draw()
        {
            for (int i = 0; i < count; i++)
            {
                Gizmos.color = components[i].CullingColor;
                Gizmos.DrawWireSphere(spheres[i].position, spheres[i].radius);
            }
        }

        /// <summary>
        /// Components keep their OnDisable callback. Since their Index is now -1, Contains fails
        /// and a later Remove does nothing.
        /// </summary>
        public void Dispose()
        {
            group.Dispose();
            for (int i = 0; i < count; i++)
            {
                components[i].Index = -1;
                components[i] = null;
            }
            count = 0;
        }

        /// <summary>
        /// Checking that the slot holds this very component rejects a stale Index that only happens
        /// to lie in range.
        /// </summary>
        private bool Contains(CullingComponent comp)
            => comp != null && comp.Index >= 0 && comp.Index < count && components[comp.Index] == comp;

        private void OnStateChanged(CullingGroupEvent e)
        {
            // Indices at or past count are ignored, since those slots no longer hold a live
            // component.
            if (e.index < count)
                components[e.index].OnCullingLevelChange(e);
        }
    }
}
