/*
 * Item effect that changes HP on stored character data or on a unit in battle. Execute turns Value
 * and Method into a signed amount, based on max HP when IsMax is set and on current HP otherwise,
 * and each AttachPropsEffect overload then assigns or adds that amount in its own way.
 */
using System;
using Fenratro.Battle;
using Fenratro.Flow;

namespace Fenratro.Data
{
    [Fenratro.Flow.Description("回復氣血")]
    public class PropsHp : PropsEffect
    {
        [DisplayName("增加數值")]
        public float Value;
        /// <summary>
        /// 作用方式
        /// </summary>
        [DisplayName("作用方式")]
        public Method Method = Method.Add;
        /// <summary>
        /// 是否最大值
        /// </summary>
        [DisplayName("是否最大值")]
        public bool IsMax = false;

        /// <summary>
        /// Returns Value for Assign and Add, -Value for Sub, 0 for Clear, and Value percent of
        /// _base for Multiply; other methods return _current, which every caller passes as 0.
        /// Example: Multiply with Value 25 and a max HP of 200 gives 50.
        /// </summary>
        private float Execute(float _base, float _current)
        {
            switch (Method)
            {
                case Method.Assign:
                    return Value;
                case Method.Add:
                    return Value;
                case Method.Sub:
                    return -Value;
                case Method.Clear:
                    return 0f;
                case Method.Multiply:
                    _base = _base * (Value / 100f);
                    return _base;
                default:
                    return _current;
            }
        }

        public PropsHp()
        {
            Type = PropsEffectType.Hp;
        }

        public PropsHp(string value, string method, string ismax)
        {
            Type = PropsEffectType.Hp;
            Value = float.Parse(value);
            Method = (Method)Enum.Parse(typeof(Method), method);
            IsMax = bool.Parse(ismax);
        }

        public override bool AttachPropsEffect(CharacterInfoData user)
        {
            int val = 0;
            if (IsMax)
            {
                // The int cast truncates toward zero, so 25 percent of a max HP of 150 gives 37,
                // not 37.5.
                val = (int)Execute(user.Property[CharacterProperty.Max_HP].Value, 0);
            }
            else
            {
                val = (int)Execute(user.HP, 0);
            }
            // Assign replaces HP; every other method adds the amount, so Sub with Value 30 lowers
            // HP by 30.
            if (Method == Method.Assign)
            {
                user.HP = val;
            }
            else
            {
                user.HP += val;
            }
            return true;
        }

        public override bool AttachPropsEffect(WuxiaUnit user)
        {
            int val = 0;
            if (IsMax)
            {
                val = (int)Execute(user.GetBaseProperty(BattleProperty.Max_HP), 0);
            }
            else
            {
                val = (int)Execute(user.HP, 0);
            }
            if (Method == Method.Assign)
            {
                // On this path HP changes go through Damage, so Assign becomes a difference:
                // assigning 100 to a unit at 80 HP gives 20.
                val -= user.HP;
            }
            // Positive amounts are tagged as healing and zero or negative ones as normal, and the
            // signed amount is passed to Damage.
            Battle.MessageType msgtype = val > 0 ? Battle.MessageType.Heal : Battle.MessageType.Normal;
            user.Damage(val, msgtype);
            return true;
        }

        public override string ToText()
        {
            return string.Format("({0}, {1}, {2}, {3})", Type.ToString(), Value, Method, IsMax);
        }
    }
}
