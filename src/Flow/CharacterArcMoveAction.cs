/*
 * Moves a character's model along a curve through a relay point to a destination over a set
 * duration, with subclasses supplying the entity id. GetValue builds a DOTween sequence whose
 * completion fires OnComplete. Stop, Pause and Resume act on that same sequence, so they rely on
 * Start having built it.
 */
using DG.Tweening;
using Fenratro.Data;
using Fenratro.Features;
using Fenratro.Flow;
using Fenratro.UI;
using Fenratro.Utility;
using Newtonsoft.Json;
using UnityEngine;

namespace Fenratro.Flow
{
    public abstract class CharacterArcMoveAction : RunnableAction
    {
        [InputField("目的地", false)]
        public Vector3 location;

        [InputField("中繼點", false)]
        public Vector3 relayPoint;

        [InputField("持續時間", false)]
        public float duration;

        [JsonIgnore]
        public GameObject locationObj;

        [JsonIgnore]
        public GameObject relayPointObj;

        /// <summary>
        /// Built anew on each GetValue; not serialized.
        /// </summary>
        [JsonIgnore]
        Sequence sequence;

        protected abstract string GetId();

        //設置立繪移動
        public override bool GetValue()
        {
            var ntt = GetEntity(GetId());
            if (ntt == null) return false;

            GameObject obj = ntt.GetBaseComponent<ObjectComponent>()?.Model;
            if (obj == null)
                return false;

            // The path begins at the model's current world position, so the curve starts where the
            // model stands. DOPath treats relayPoint and location as world positions.
            Vector3[] paths = { obj.transform.position, relayPoint, location };

            sequence = DOTween.Sequence();

            //將move加進sequence
            sequence.SetAutoKill(true)
                .OnComplete(OnComplete)
                .Append(obj.transform.DOPath(paths, duration, PathType.CatmullRom, PathMode.Full3D));

            return true;
        }

        public override void Start()
        {
            // If no model was found, the action completes at once so the flow is not left waiting.
            if (!GetValue())
                OnComplete();
        }

        public override void Stop()
        {
            // Kill(true) first moves the tween to its end, so a stopped model lands on the
            // destination.
            sequence.Kill(true);
        }

        public override void Pause()
        {
            sequence.Pause();
        }

        public override void Resume()
        {
            sequence.Play();
        }

        public override string ToString()
        {
            return $"編號: {GetId()}, 中繼點: {relayPoint}, 目的地: {location}";
        }
    }
}
