/*
 * Adds a timed ghost-trail afterimage to every renderer under the parent object. Each trail gets a
 * material loaded from the effect folder plus the interval, life and fade settings, and is removed
 * after the node's duration.
 */
using Fenratro.Flow;
using Fenratro.Utility;
using Newtonsoft.Json;
using System;
using UnityEngine;

namespace Fenratro.Animation
{
    [EventNode("播放殘影")]
    public class GhostTrailEventNode : AnimatorEventNode
    {
        [InputField("持續時間")]
        public float duration = 1f;
        [InputField("間隔時間")]
        public float intervalTime;
        [InputField("生存時間")]
        public float lifeTime;
        [InputField("漸變時間")]
        public float fadeTime;

        public string materialPath = string.Empty;

        [JsonIgnore]
        public Material material;

        public override void Execute(GameObject parent)
        {
            // A null parent does nothing, and then the base execute is skipped as well.
            if (parent == null)
                return;

            base.Execute(parent);

            // Both skinned and static meshes receive a trail.
            var skinmeshs = parent.GetComponentsInChildren<SkinnedMeshRenderer>();
            for (int i = 0; i < skinmeshs.Length; i++)
            {
                SetGhostTrail(skinmeshs[i].gameObject);
            }

            var meshRenderers = parent.GetComponentsInChildren<MeshRenderer>();
            for (int i = 0; i < meshRenderers.Length; i++)
            {
                SetGhostTrail(meshRenderers[i].gameObject);
            }
        }

        void SetGhostTrail(GameObject go)
        {
            // Reuses a GhostTrail already on the object instead of adding a second one.
            var ghostTrail = go.AddComponentIfNotExist<GhostTrail>();
            // The path is built as EffectPrefabPath + "/" + materialPath + ".mat"; for example,
            // materialPath "fx/ghost" loads "<EffectPrefabPath>/fx/ghost.mat".
            var mat = Game.Resource.Load<Material>(GameConfig.EffectPrefabPath + "/" + materialPath + ".mat");
            ghostTrail.Material = mat.Instantiate();
            ghostTrail.IntervalTime = intervalTime;
            ghostTrail.LifeTime = lifeTime;
            ghostTrail.FadeTime = fadeTime;
            ghostTrail.ShowGhostTrail = true;
            // Removes the component after duration seconds, which ends the trail.
            UnityEngine.Object.Destroy(ghostTrail, duration);
        }
    }
}
