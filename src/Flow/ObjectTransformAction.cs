/*
 * Base for actions that tween a GameObject's local position and rotation over time, with
 * subclasses supplying the object. GetValue builds a DOTween sequence whose completion fires
 * OnComplete, and Start runs it. Stop, Pause and Resume work on that same sequence, so Start must
 * have built it first.
 */
using DG.Tweening;

using Fenratro.Data;
using Fenratro.Features;
using Fenratro.UI;
using Fenratro.Utility;

using Newtonsoft.Json;

using UnityEngine;


namespace Fenratro.Flow
{
    public abstract class ObjectTransformAction : RunnableAction
    {
        [InputField( "位置", false )]
        public Vector3 position;

        [InputField( "是否移動" )]
        public bool isMove = true;

        [InputField( "移動持續時間" )]
        public float moveDuration;

        [InputField( "旋轉", false )]
        public Vector3 rotation;

        [InputField( "是否旋轉" )]
        public bool isRotate = false;

        [InputField( "旋轉持續時間" )]
        public float rotateDuration;

        /// <summary>
        /// Rebuilt on each GetValue; not serialized.
        /// </summary>
        [JsonIgnore]
        protected Sequence sequence;


        protected abstract GameObject GetObject();

        public override bool GetValue()
        {
            GameObject obj = GetObject();
            if (obj == null)
                return false;

            sequence = DOTween.Sequence();
            // SetAutoKill(true) makes DOTween kill the sequence once it finishes.
            sequence.SetAutoKill(true).OnComplete(OnComplete);
            // Both tweens are inserted at time 0, so they run together. With moveDuration 2 and
            // rotateDuration 1, the sequence, and so OnComplete, ends after 2 seconds.
            if (isMove)
                sequence.Insert(0, obj.transform.DOLocalMove(position, moveDuration));
            if (isRotate)
                sequence.Insert(0, obj.transform.DOLocalRotate(rotation, rotateDuration));
            return true;
        }


        public override void Start()
        {
            // No object means no sequence, so the action completes at once to keep the flow
            // moving.
            if (!GetValue())
                OnComplete();
        }

        public override void Stop()
        {
            // Kill(true) moves the sequence to its end before killing it, so the object snaps to
            // its target.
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
            // Only enabled parts appear in the label, each on its own line.
            string moveStr = isMove ? $"\n{moveDuration}秒移動到{position}" : string.Empty;
            string rotateStr = isRotate ? $"\n{rotateDuration}秒旋轉到{rotation}" : string.Empty;
            return moveStr + rotateStr;
        }
    }
}
