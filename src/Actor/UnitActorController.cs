/*
 * Drives a combat unit's Animator: Awake loads the unit controller, the bool properties set
 * Animator parameters through hashes cached in Params, and the State enum names each overridable
 * animation slot. The two OverrideDefault methods build clip file names from a sex or gender
 * letter, a weapon family code from GetWeaponCode and the lowercase state name. They load each
 * clip and hand the ones found to Override, so a state whose clip is missing keeps the
 * controller's own clip.
 */
using Fenratro.Data;

using Fenratro.Utility;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fenratro.Actor
{
    public class UnitActorController : ActorController
    {
        public static class Params
        {
            /// <summary>
            /// Hashes are computed once, so the setters avoid string lookups on every call.
            /// </summary>
            public static readonly int Move = Animator.StringToHash("Move");

            //受到一般攻擊
            public static readonly int Hurt = Animator.StringToHash("Hurt");

            //受到強力攻擊
            public static readonly int BigHurt = Animator.StringToHash("BigHurt");

            //暈眩狀態
            public static readonly int Daze = Animator.StringToHash("Daze");

            //招架
            public static readonly int Dodge = Animator.StringToHash("Dodge");

            public static readonly int Die = Animator.StringToHash("Die");

            //格擋
            public static readonly int Block = Animator.StringToHash("Block");

            //殘影
            public static readonly int Buffer = Animator.StringToHash("Buffer");
        }

        /// <summary>
        /// Each member's lowercase name is both the override key and the state part of the clip
        /// file name, so renaming a member changes which clip is loaded.
        /// </summary>
        public enum State
        {
            Idle,
            Move,
            Hurt,
            BigHurt,
            Daze,
            Dodge,
            Die,
            Block,
            Buffer
        }

        protected override void Awake()
        {
            Animator.applyRootMotion = false;
            Animator.runtimeAnimatorController = Game.Resource.Load<RuntimeAnimatorController>("Characters/Animator/Unit.controller");
            // Rebind after swapping the controller so the Animator rebuilds its bindings for the
            // new one.
            animator.Rebind();
            base.Awake();
        }

        public bool Move
        {
            get => Animator.GetBool(Params.Move);
            set => Animator.SetBool(Params.Move, value);
        }

        public bool Hurt
        {
            // Trigger setters ignore the assigned value, so assigning false still fires the
            // trigger.
            set => Animator.SetTrigger(Params.Hurt);
        }

        public bool BigHurt
        {
            set => Animator.SetTrigger(Params.BigHurt);
        }

        public bool Block
        {
            set => Animator.SetTrigger(Params.Block);
        }

        public bool Daze
        {
            get => Animator.GetBool(Params.Daze);
            set => Animator.SetBool(Params.Daze, value);
        }

        public bool Dodge
        {
            set => Animator.SetTrigger(Params.Dodge);
        }

        public bool Die
        {
            get => Animator.GetBool(Params.Die);
            set => Animator.SetBool(Params.Die, value);
        }

        public bool Buffer
        {
            set => Animator.SetTrigger(Params.Buffer);
        }

        public AnimationClip this[State index]
        {
            // Turns the enum into its lowercase name, e.g. State.BigHurt to "bighurt", and uses
            // the string-keyed indexer.
            get => this[index.ToString().ToLower()];
            set => this[index.ToString().ToLower()] = value;
        }

        /// <summary>
        /// 覆寫 IDLE, MOVE, DAZE 等事件
        /// 由 CharacterCompnent 裡讀取人物資料 cloth eq face
        /// 找對於的人物動畫資料
        /// </summary>
        public void OverrideDefault(string sex, string weapon)
        {
            var w = GetWeaponCode(weapon);

            // With no sex given it falls back to the object name with the clone suffixes stripped,
            // e.g. "X(Clone)Defender" becomes "X".
            if (sex.IsNullOrEmpty())
            {
                sex = gameObject.name.Replace("(Clone)Attacker", "");
                sex = sex.Replace("(Clone)Defender", "");
            }
            foreach (State s in Enum.GetValues(typeof(State)))
            {
                var state = s.ToString().ToLower();
                //Attacker/Defender 動畫檔名規則 00
                var animName = string.Format("{0}_{1}_{2}00", sex, w, state);
                var ac = Game.Resource.Load<AnimationClip>(string.Format("Character/All_action/Animation/{0}.anim", animName));

                // Each found clip is overridden on its own, unlike the other overload, which
                // applies all its clips in one call.
                if (ac != null) Override((state, ac));
            }
        }

        /// <summary>
        /// Maps a weapon name to the family code used in clip names; unknown names, including null,
        /// fall through to "empty".
        /// </summary>
        private string GetWeaponCode(string eq)
        {
            switch (eq)
            {
                case "Fist":
                case "Leg":
                case "107":
                    //拳腳系
                    return "empty";

                case "Sword":
                case "Blade":
                case "Short":
                case "Special":
                    //單手系
                    return "single";

                case "Long":
                    //雙手系
                    return "both";

                case "DualWielding":
                    return "each";

                default:
                    return "empty";
            }
        }

        /// <summary>
        /// 覆寫 IDLE MOVE 事件
        /// 冥想狀態 m_empty_cast00
        /// </summary>
        public override void OverrideDefault(CharacterExteriorData exterior, string weapon = "101")
        {
            var animList = new List<ValueTuple<string, AnimationClip>>();

            // First letter of the gender's name, lowercased, e.g. "Male" gives "m".
            var gender = exterior.Gender.ToString().ToLower().Substring(0, 1);
            var face = exterior.Id;
            var w = GetWeaponCode(weapon);
            foreach (State s in Enum.GetValues(typeof(State)))
            {
                var state = s.ToString().ToLower();
                var index = 0;
                var animName = string.Empty;

                if (s == State.Idle)
                {
                    //隨機選角色IDLE
                    index = UnityEngine.Random.Range(0, 3);
                    // Random.Range with ints excludes the upper bound, so each call picks one of
                    // idle00, idle01 or idle02, e.g. "m_single_idle01".
                    animName = string.Format("{0}_{1}_{2}{3:00}", gender, w, state, index);
                }
                else if (s == State.Buffer)
                {
                    // Buffer always uses this fixed clip, whatever the gender or weapon.
                    animName = "m_empty_cast00";
                }
                else
                {
                    // Index stays 0 and {3:00} pads it, so Hurt with gender m and weapon "Sword"
                    // gives "m_single_hurt00".
                    animName = string.Format("{0}_{1}_{2}{3:00}", gender, w, state, index);
                }

                if (animName.IsNullOrEmpty())
                {
                    continue;
                }

                var ac = Game.Resource.Load<AnimationClip>(string.Format("Character/All_action/Animation/{0}.anim", animName));
                if (ac != null) animList.Add((state, ac));
            }

            //fetch special animation mapping
            if (!exterior.AnimMapId.IsNullOrEmpty())
            {
                // The list is passed to OverrideAnimation before Override runs, so any changes it
                // makes are applied too; an unknown id leaves the list untouched.
                var animMap = Game.Data.Get<AnimationMapping>(exterior.AnimMapId);

                if (animMap != null) OverrideAnimation(animMap, animList);
            }

            Override(animList.ToArray());
        }
    }
}
