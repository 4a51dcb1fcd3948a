/*
 * Leaves afterimages of its object while ShowGhostTrail is on: every IntervalTime a copy of the
 * object's renderer with the trail material is left at the object's pose, fades out over its last
 * FadeTime seconds and is destroyed after LifeTime.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Fenratro.Animation
{
    /// <summary>
    /// Update first ages each ghost: one past LifeTime is destroyed and dropped, and one within
    /// FadeTime of its end has its alpha set from the time left. It then spawns a new ghost once
    /// IntervalTime has built up, but only while ShowGhostTrail is on and Material is set. Each
    /// ghost owns its own copy of Material, so fading one leaves the others and the shared Material
    /// untouched. OnDestroy removes any ghosts still alive.
    /// </summary>
    public class GhostTrail : MonoBehaviour
    {
        private class Ghost
        {
            public GameObject go;
            public Material material;
            public float age;
        }

        public Material Material { get; set; }

        public float IntervalTime { get; set; }

        public float LifeTime { get; set; }

        public float FadeTime { get; set; }

        public bool ShowGhostTrail { get; set; }

        private readonly List<Ghost> ghosts = new List<Ghost>();
        private float sinceLast;

        private void Update()
        {
            float dt = Time.deltaTime;
            // Walks backwards so that RemoveAt(i) does not shift a ghost that has not been visited
            // yet.
            for (int i = ghosts.Count - 1; i >= 0; i--)
            {
                Ghost ghost = ghosts[i];
                ghost.age += dt;
                if (ghost.age >= LifeTime)
                {
                    Destroy(ghost.go);
                    ghosts.RemoveAt(i);
                }
                else if (FadeTime > 0 && LifeTime - ghost.age < FadeTime && ghost.material != null)
                {
                    Color c = ghost.material.color;
                    // Alpha falls linearly to zero over the last FadeTime seconds: with LifeTime
                    // 1, FadeTime 0.4 and age 0.8, alpha is (1 - 0.8) / 0.4 = 0.5.
                    c.a = (LifeTime - ghost.age) / FadeTime;
                    ghost.material.color = c;
                }
            }

            // Aging runs before this check, so ghosts left behind still fade and get destroyed
            // after the trail is switched off.
            if (!ShowGhostTrail || Material == null)
                return;
            sinceLast += dt;
            if (sinceLast < IntervalTime)
                return;
            // The count is reset rather than reduced by IntervalTime, so leftover time is dropped
            // and at most one ghost spawns per frame.
            sinceLast = 0;
            Spawn();
        }

        private void Spawn()
        {
            var go = new GameObject(name + "_Ghost");
            go.transform.position = transform.position;
            go.transform.rotation = transform.rotation;
            go.transform.localScale = transform.lossyScale;
            var material = Instantiate(Material);
            go.AddComponent<MeshRenderer>().material = material;
            ghosts.Add(new Ghost { go = go, material = material });
        }

        private void OnDestroy()
        {
            foreach (Ghost ghost in ghosts)
            {
                if (ghost.go != null) Destroy(ghost.go);
            }
            ghosts.Clear();
        }
    }
}
