/*
 * Carries character stats to WGCharacterProperty. The HP and MP values feed fill bars as current
 * and maximum pairs, while the combat stats arrive as display strings.
 */
using Fenratro.Data;

namespace Fenratro.UI
{
    public class PropertyInfo
    {
        public float Hp;
        public float MaxHp;
        public float Mp;
        public float MaxMp;
        public float Exp;
        public string Attack;
        public string Defense;
        public string Hit;
        public string Dodge;
        public string Parry;
        public string Critical;
        public string CounterAttack;
        public string Move;
    }
}
