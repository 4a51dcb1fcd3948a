/*
 * Plays an ordered list of animation clips, as a runnable flow action, on actors found by
 * comma-separated ids. Start calls GetValue, which turns each id into an entity and its
 * ActorController, resets index and calls PlayCustom. Each clip's end callback calls PlayCustom
 * again until the last clip, whose callback is OnComplete. Subclasses supply the ids through
 * GetId. OnComplete stops the custom animation unless the last clip was left looping, then fires
 * onCompleted.
 */
using Fenratro.Actor;
using UnityEngine;
using System;
using System.Collections.Generic;
using static Fenratro.Utility.Extensions;
using Fenratro.Utility;
using Newtonsoft.Json;

namespace Fenratro.Flow
{
    public abstract class PlayAnimationAction : RunnableAction
    {
        [InputField("動作列表")]
        public List<AnimationCilpInfo> animationClipInfos = new List<AnimationCilpInfo>();

        /// <summary>
        /// Holds the controller found for the most recent id; Stop, Pause and Resume act on it.
        /// </summary>
        [JsonIgnore]
        private ActorController actorController;

        /// <summary>
        /// Set only when the final clip is a Loop, so OnComplete leaves that loop playing.
        /// </summary>
        [JsonIgnore]
        private bool isLoop;

		/// <summary>
		/// Position in animationClipInfos; set to -1 before the first call because PlayCustom
		/// increments before reading.
		/// </summary>
		[JsonIgnore]
		protected int index;

        protected abstract string GetId();

        public override bool GetValue()
        {
            // Outside play mode this returns false, so Start completes at once.
            if (!Application.isPlaying)
            {
                return false;
            }
            // A value such as "a,b" gives two ids, and the sequence is started for each in turn.
            string[] ids = GetId().Split(',');
            for (int i = 0; i < ids.Length; i++)
            {
                Artemis.Entity entity = GetEntity(ids[i].Trim());
                // A missing entity or controller returns false, and Start then calls OnComplete.
                if (entity == null)
                {
                    return false;
                }
                actorController = entity?.GetBaseComponent<ActorController>();
                if (actorController == null)
                {
                    return false;
                }
                index = -1;
                PlayCustom();
            }
            return true;
        }

        private void PlayCustom()
        {
            index++;
            if (index < animationClipInfos.Count)
            {
                AnimationCilpInfo animationClipInfo = animationClipInfos[index];
                string animName = animationClipInfo.ClipName;
                AnimationClip clip = actorController.GetAnimationClip(animName);
                // A clip the controller can't find ends the whole sequence, not just this step.
                if (clip == null)
                {
                    OnComplete();
                    return;
                }
                AnimationPlayType playType = animationClipInfo.PlayType;
                float value = animationClipInfo.Value;
                Action action = null;
                // Only the last clip hands control back through OnComplete; earlier clips chain to
                // the next PlayCustom.
                if (index == animationClipInfos.Count - 1)
                {
                    action = OnComplete;
                }
                else
                {
                    action = PlayCustom;
                    actorController.StopCustom();
                    // A Loop in the middle would never reach its callback, so it is played once
                    // instead.
                    if (playType == AnimationPlayType.Loop)
                    {
                        playType = AnimationPlayType.Times;
                        value = 1;
                    }
                }
                isLoop = false;
                switch (playType)
                {
                    case AnimationPlayType.Times:
                        // For Times the value is a repeat count: a 2 s clip with value 3 plays for
                        // 6 s.
                        actorController.PlayCustom(clip, clip.length * value, action);
                        break;
                    case AnimationPlayType.Duration:
                        actorController.PlayCustom(clip, value, action);
                        break;
                    case AnimationPlayType.Loop:
                        // Duration 0 with no callback loops; OnComplete is invoked at once so the
                        // flow continues while the clip keeps playing.
                        actorController.PlayCustom(clip, 0f, null);
                        isLoop = true;
                        action?.Invoke();
                        break;
                }
                return;
            }
            // Reached when index is past the end, including when the list is empty.
            OnComplete();
        }

        public override void Start()
        {
            if (!GetValue())
            {
                OnComplete();
            }
        }

        public override void Stop()
        {
            actorController.StopCustom();
		}

        public override void Resume()
        {
            if (actorController == null)
            {
                OnComplete();
                return;
            }
            index = -1;
            PlayCustom();
        }

        public override void Pause()
        {
            actorController.StopCustom();
        }

        public override void OnComplete()
        {
            if (!isLoop)
            {
                actorController?.StopCustom();
            }
            onCompleted?.Invoke();
        }

        public override string ToString()
        {
            return $"Id : {GetId()} " + "播放動畫";
        }
    }
}
