/*
 * Argument types for battle events, each carrying the acting unit, the target cell, the defending
 * units and the skill in use. The subclasses are marked for MoonSharp, so script code can read and
 * set their members once the types are registered. CounterEventArgs adds a counter kind and a
 * dodge rate, and ChangeElementEventArgs carries an element number instead of targets.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MoonSharp.Interpreter;
using Fenratro.Data;

namespace Fenratro.Battle
{
    public abstract class BattleEventArgs : EventArgs
    {
        public WuxiaUnit Attacker { get; set; }
        public WuxiaCell Point { get; set; }
        /// <summary>
        /// Starts as an empty list, but the four-argument constructor replaces it with whatever is
        /// passed, including null.
        /// </summary>
        public List<WuxiaUnit> Defender { get; set; } = new List<WuxiaUnit>();
        public SkillData Skill { get; set; }

        /// <summary>
        /// 傳入進行判定的各項資訊
        /// </summary>
        /// <param name="attacker">主動方</param>
        /// <param name="point">主動方攻擊點座標</param>
        /// <param name="defender">被動方</param>
        /// <param name="skill">Skill</param>
        public BattleEventArgs(WuxiaUnit attacker, WuxiaCell point, List<WuxiaUnit> defender, SkillData skill)
        {
            Attacker = attacker;
            Point = point;
            Defender = defender;
            Skill = skill;
        }

        /// <summary>
        /// Keeps the empty Defender list and leaves Attacker, Point and Skill null for subclasses
        /// to fill.
        /// </summary>
        public BattleEventArgs()
        {
        }
    }

    [MoonSharpUserData]
    public class AttackEventArgs : BattleEventArgs
    {
        public AttackEventArgs(WuxiaUnit attacker, WuxiaCell point, List<WuxiaUnit> defender, SkillData skill) : base(attacker, point, defender, skill)
        {

        }
    }

    [MoonSharpUserData]
    public class CounterEventArgs : BattleEventArgs
    {
        public enum CounterType { Counter, Pursuit, Support };

        public float Rate_Of_Counter_For_Dodge = 1.0f;
        public CounterType Type = CounterType.Counter;

        public CounterEventArgs(WuxiaUnit attacker, WuxiaCell point, List<WuxiaUnit> defender, SkillData skill, float rate_of_counter_for_dodge, CounterType type) : base(attacker, point, defender, skill)
        {
            Rate_Of_Counter_For_Dodge = rate_of_counter_for_dodge;
            Type = type;
        }
    }

    [MoonSharpUserData]
    public class ChangeElementEventArgs : BattleEventArgs
    {
        public int Element;

        /// <summary>
        /// Goes through the empty base constructor, so Point stays null and Defender stays an empty
        /// list.
        /// </summary>
        public ChangeElementEventArgs(WuxiaUnit _attacker, int _element, SkillData _skill)
        {
            Attacker = _attacker;
            Element = _element;
            Skill = _skill;
        }
    }

    [MoonSharpUserData]
    public class HealEventArgs : BattleEventArgs
    {
        public HealEventArgs(WuxiaUnit attacker, WuxiaCell point, List<WuxiaUnit> defender, SkillData skill) : base(attacker, point, defender, skill)
        {

        }
    }

    [MoonSharpUserData]
    public class BuffEventArgs : BattleEventArgs
    {
        public BuffEventArgs(WuxiaUnit attacker, WuxiaCell point, List<WuxiaUnit> defender, SkillData skill) : base(attacker, point, defender, skill)
        {

        }
    }
}
