/*
 * Wraps a Unity Animator in entity components that swap clips through an
 * AnimatorOverrideController and expose animator parameters as properties. The base constructor
 * builds a new controller from the animator's existing override controller, applies
 * caller-supplied (state name, clip) pairs through the virtual Override, then assigns the new
 * controller back to the animator. OverrideOrignalAnimationComponent first re-applies overrides
 * already present on the old controller. NPC, battle and player subclasses add hashed parameter
 * ids and property wrappers; for trigger properties the assigned value is ignored and any
 * assignment fires the trigger.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Artemis;
using Fenratro.Utility;
using UnityEngine;

namespace Fenratro.Features
{
    /// <summary>
    /// Owns the Animator and a per-instance override controller that the string indexer reads and
    /// writes by original clip name.
    /// </summary>
    public abstract class AnimationComponent : IGameComponent
    {
        public Animator Animator { get; private set; }

        /// <summary>
        /// 動畫設置
        /// </summary>
        /// <param name="index">動畫狀態名稱</param>
        /// <returns>動畫剪輯</returns>
        public AnimationClip this[string index]
        {
            get => controller[index];
            set => controller[index] = value;
        }

        /// <summary>
        /// Filled in the constructor with the old controller's (original clip, override clip) pairs
        /// before Override runs; a null Value means that clip had no override there.
        /// </summary>
        protected List<KeyValuePair<AnimationClip, AnimationClip>> originalClips = new List<KeyValuePair<AnimationClip, AnimationClip>>();


        protected AnimatorOverrideController controller;
        public AnimationComponent(Animator animator, params (string, AnimationClip)[] overrideClips)
        {
            Animator = animator;
            // Precondition: the animator's runtime controller must be an
            // AnimatorOverrideController, since the cast result is used without a null check.
            AnimatorOverrideController oldController = animator.runtimeAnimatorController as AnimatorOverrideController;
            oldController.GetOverrides(originalClips);

            // A separate controller object is built so clip changes made through this component do
            // not alter the old controller object.
            controller = new AnimatorOverrideController(oldController);

            // Override is virtual and runs from the base constructor, so a derived override
            // executes before the derived constructor body.
            Override(overrideClips);

            // Assigned only after every override is set, so the animator first sees the finished
            // clip set.
            animator.runtimeAnimatorController = controller;
        }

        protected virtual void Override(params (string, AnimationClip)[] overrideClips)
        {
            // Null or empty input does nothing; otherwise each pair replaces the clip whose
            // original name matches Item1, e.g. ("Custom", clip) swaps the clip named Custom.
            if (overrideClips == null || overrideClips.Length == 0) return;
            for (int i = 0; i < overrideClips.Length; i++)
            {
                controller[overrideClips[i].Item1] = overrideClips[i].Item2;
            }
        }

        public virtual void OnEnabled(Entity e) { }

        public virtual void OnDisabled(Entity e) { }
    }

    /// <summary>
    /// Base for the NPC, battle and player components; its constructor rebinds the animator once
    /// the base has installed the new controller.
    /// </summary>
    public abstract class OverrideOrignalAnimationComponent : AnimationComponent
    {
        public OverrideOrignalAnimationComponent(Animator animator, params (string, AnimationClip)[] overrideClips)
            : base(animator, overrideClips)
        {
            // Rebind runs after the base constructor has already assigned the new controller to
            // the animator.
            animator.Rebind();
        }

        protected override void Override(params (string, AnimationClip)[] overrideClips)
        {
            for (int i = 0; i < originalClips.Count; i++)
            {
                // Pairs with a null Value had no override on the old controller and are skipped,
                // leaving the original clip in place.
                if (originalClips[i].Value == null) continue;
                controller[originalClips[i].Key] = originalClips[i].Value;
            }

            // Applied last, so a caller pair naming the same clip replaces a restored one.
            base.Override(overrideClips);
        }
    }

    public class NpcAnimationComponent : OverrideOrignalAnimationComponent
    {
        public enum State
        {
            Idle,
            Walk,
            Custom,
            CustomSecond,
            BeginWalk,
            EndWalk,
            TurnRight,
            TurnLeft
        }

        public static class Params
        {
            /// <summary>
            /// Parameter names are hashed once with Animator.StringToHash so each call passes an
            /// int id instead of a string.
            /// </summary>
            public static readonly int Speed = Animator.StringToHash("Speed");
            public static readonly int CustomTrigger = Animator.StringToHash("CustomTrigger");

            [Obsolete("目前 Animator 中此參數是無用的")]
            public static readonly int CustomState = Animator.StringToHash("CustomState");

            public static readonly int LeaveCustom = Animator.StringToHash("LeaveCustom");
            public static readonly int UseAdvanceWalk = Animator.StringToHash("UseAdvanceWalk");
            public static readonly int Weapon = Animator.StringToHash("Weapon");

            public static readonly int TurnLeft = Animator.StringToHash("TurnLeft");
            public static readonly int LeaveTurn = Animator.StringToHash("LeaveTurn");
        }

        /// <summary>
        /// 轉頭動畫
        /// </summary>
        public bool LeaveTrun
        {
            // Any assignment fires LeaveTurn and resets the TurnLeft float to 0; the assigned bool
            // is ignored and there is no getter.
            set
            {
                Animator.SetTrigger(Params.LeaveTurn);
                TurnLeft = 0f;
            }
        }

        public float TurnLeft
        {
            get
            {
                return Animator.GetFloat(Params.TurnLeft);
            }

            set
            {
                Animator.SetFloat(Params.TurnLeft, value);
            }
        }

        public NpcAnimationComponent(Animator animator, params (string, AnimationClip)[] overrideClips)
            : base(animator, overrideClips) { }

        /// <summary>
        /// Entry for later clip swaps; it skips empty input, then goes through the same Override,
        /// so the old controller's overrides are re-applied before the new pairs.
        /// </summary>
        public void OverrideAnimaiton(params (string, AnimationClip)[] overrideClips)
        {
            if (overrideClips == null || overrideClips.Length == 0) return;
            Override(overrideClips);
        }

        bool secondCustom = false;

        /// <summary>
        /// Timer for a pending StopCustom; it is stopped whenever a new custom clip starts or the
        /// component stops.
        /// </summary>
        Timer timer;

        /// <summary>
        /// Callback from the latest PlayCustom call, run by StopCustom.
        /// </summary>
        Action callback;

        public void PlayCustom(AnimationClip clip, float time = 0f, Action callback = null)
        {
            // Both triggers are cleared first so a leftover LeaveCustom or CustomTrigger from an
            // earlier call cannot act on the new clip.
            Animator.ResetTrigger(Params.LeaveCustom);
            Animator.ResetTrigger(Params.CustomTrigger);
            // Replaces the clip named after State.Custom, then CustomTrigger moves the animator
            // into it.
            controller[State.Custom.ToString()] = clip;
            Animator.SetTrigger(Params.CustomTrigger);
            this.callback = callback;
            // Any earlier timer is stopped so its StopCustom cannot end the new clip early or run
            // the new callback.
            if (timer != null)
            {
                timer.Stop();
            }
            
            // A timer is made only when both a positive time and a callback are given; e.g.
            // PlayCustom(clip, 2f, done) hands 2 and StopCustom to a new Timer, while
            // PlayCustom(clip) leaves the clip playing until StopCustom or a LeaveCustom trigger.
            if (time > 0 && callback != null)
            {
                timer = new Timer(time, StopCustom);
                timer.Start();
            }
        }

        /// <summary>
        /// Disabling leaves the custom state and stops the timer but does not run the stored
        /// callback.
        /// </summary>
        public override void OnDisabled(Entity e)
        {
            Stop();
        }

        /// <summary>
        /// Ends the custom clip, then runs the callback stored by PlayCustom, if any.
        /// </summary>
        public void StopCustom()
        {
            Stop();
            callback?.Invoke();
        }

        private void Stop()
        {
            if (timer != null) timer.Stop();
            // The Animator check uses UnityEngine.Object's bool conversion, so a destroyed
            // animator is skipped.
            if (Animator) Animator.SetTrigger(Params.LeaveCustom);
        }
    }

    public class BattleAnimationComponent : OverrideOrignalAnimationComponent
    {
        public enum State
        {
            BattleIdle, Walk, Hurt, Dodge, Die, Skill, SkillContinue, SkillFinal, BeginCast, Cast, EndCast
        }

        public static class Params
        {
            public static readonly int Hurt = Animator.StringToHash("Hurt");
            public static readonly int Die = Animator.StringToHash("Die");
            public static readonly int Skill = Animator.StringToHash("Skill");
            public static readonly int Cast = Animator.StringToHash("Cast");
            public static readonly int Walk = Animator.StringToHash("Walk");
            public static readonly int Dodge = Animator.StringToHash("Dodge");
            public static readonly int Reset = Animator.StringToHash("Reset");
        }

        /// <summary>
        /// Trigger properties: any assigned value, true or false, fires the trigger.
        /// </summary>
        public bool Hurt { set => Animator.SetTrigger(Params.Hurt); }
        public bool Skill { set => Animator.SetTrigger(Params.Skill); }
        public bool Dodge { set => Animator.SetTrigger(Params.Dodge); }
        public bool Die { set => Animator.SetTrigger(Params.Die); }
        public bool Cast
        {
            get => Animator.GetBool(Params.Cast);
            set => Animator.SetBool(Params.Cast, value);
        }

        public bool Walk
        {
            get => Animator.GetBool(Params.Walk);
            set => Animator.SetBool(Params.Walk, value);
        }

        /// <summary>
        /// Maps each State to its name, e.g. State.Hurt reads or writes the clip named "Hurt".
        /// </summary>
        public AnimationClip this[State index]
        {
            get => this[index.ToString()];
            set => this[index.ToString()] = value;
        }

        public BattleAnimationComponent(Animator animator, params (string, AnimationClip)[] overrideClips)
            : base(animator, overrideClips) { }



    }

    public class PlayerAnimationComponent : NpcAnimationComponent
    {
        public enum State
        {
            Ground, Steal, RunStop, JumpStop, AirLoop, Jump2Up, Jump1Up, Custom, CustomSecond, RandomIdle, Swim
        }

        /// <summary>
        /// Hides the inherited NpcAnimationComponent.Params; LeaveCustom hashes the same name, so
        /// both refer to one animator parameter.
        /// </summary>
        public static class Params
        {
            public static readonly int Forward = Animator.StringToHash("Forward");
            public static readonly int Turn = Animator.StringToHash("Turn");

            public static readonly int StartJump = Animator.StringToHash("StartJump");
            public static readonly int AirHeight = Animator.StringToHash("AirHeight");
            public static readonly int AirSpeed = Animator.StringToHash("AirSpeed");

            public static readonly int RunStop = Animator.StringToHash("RunStop");
            public static readonly int Jump = Animator.StringToHash("Jump");
            public static readonly int JumpStop = Animator.StringToHash("JumpStop");

            public static readonly int Steal = Animator.StringToHash("Steal");
            public static readonly int LeaveCustom = Animator.StringToHash("LeaveCustom");

            public static readonly int Fall = Animator.StringToHash("Fall");
            public static readonly int Grounded = Animator.StringToHash("Grounded");
            public static readonly int Upside = Animator.StringToHash("Upside");

            public static readonly int RandomIdle = Animator.StringToHash("RandomIdle");

            public static readonly int Swim = Animator.StringToHash("Swim");
        }

        public float Forward
        {
            get => Animator.GetFloat(Params.Forward);
            set => Animator.SetFloat(Params.Forward, value);
        }

        public float Turn
        {
            get => Animator.GetFloat(Params.Turn);
            set => Animator.SetFloat(Params.Turn, value);
        }

        public bool StartJump
        {
            get => Animator.GetBool(Params.StartJump);
            set => Animator.SetBool(Params.StartJump, value);
        }

        public float AirHeight
        {
            get => Animator.GetFloat(Params.AirHeight);
            set => Animator.SetFloat(Params.AirHeight, value);
        }

        public float AirSpeed
        {
            get => Animator.GetFloat(Params.AirSpeed);
            set => Animator.SetFloat(Params.AirSpeed, value);
        }

        public bool RunStop { set => Animator.SetTrigger(Params.RunStop); }
        public bool Jump { set => Animator.SetTrigger(Params.Jump); }
        public bool JumpStop { set => Animator.SetTrigger(Params.JumpStop); }
        public bool Steal
        {
            get => Animator.GetBool(Params.Steal);
            set => Animator.SetBool(Params.Steal, value);
        }
        /// <summary>
        /// 強制離開 Custom 狀態
        /// </summary>
        public bool LeaveCustom { set => Animator.SetTrigger(Params.LeaveCustom); }
        public bool Fall { set => Animator.SetTrigger(Params.Fall); }
        public bool Grounded
        {
            get => Animator.GetBool(Params.Grounded);
            set => Animator.SetBool(Params.Grounded, value);
        }


        public float Upside
        {
            get => Animator.GetFloat(Params.Upside);
            set => Animator.SetFloat(Params.Upside, value);
        }

        /// <summary>
        /// 隨機閒置動畫
        /// </summary>
        public bool RandomIdle { set => Animator.SetTrigger(Params.RandomIdle); }

        /// <summary>
        /// 游泳狀態
        /// </summary>
        public bool Swim
        {
            get => Animator.GetBool(Params.Swim);
            set => Animator.SetBool(Params.Swim, value);
        }

        /// <summary>
        /// Takes no extra clips; the null array makes the base Override return early after the old
        /// controller's overrides are restored.
        /// </summary>
        public PlayerAnimationComponent(Animator animator)
            : base(animator, null) { }
    }
}
