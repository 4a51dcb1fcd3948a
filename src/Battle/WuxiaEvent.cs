/*
 * Static battle state shared across code: a billboard time constant and the current Damage and
 * DamageInfo, both null until assigned, plus a position, number and message type for a billboard.
 */
using Fenratro.Data;
using MoonSharp.Interpreter;
using UnityEngine;

namespace Fenratro.Battle
{
    public static class BattleGlobalVariable
    {
        public const float BillBoardTime = 0.8f;

        public static Damage CurrentDamage { get; set; } = null;

        public static DamageInfo CurrentDamageInfo { get; set; } = null;
    }

    public class BillborardArg
    {
        public Vector3 Pos { get; set; }
        public int Numb { get; set; }
        public MessageType MessageType { get; set; }
    }
}
