/*
 * Item effect that changes MP on stored character data or on a battle unit. Execute computes a
 * signed amount from Value and Method, and both AttachPropsEffect overloads then write MP
 * directly, assigning it for Assign and adding it otherwise.
 */
using System;
using Fenratro.Battle;
using Fenratro.Flow;

namespace Fenratro.Data
{
    [Fenratro.Flow.Description("回復內力")]
    public class PropsMp : PropsEffect
    {
        [DisplayName("增加數值")]
        public float Value;
        [DisplayName("作用方式")]
        public Method Method = Method.Add;
        [DisplayName("是否最大值")]
        public bool IsMax = false;

        /// <summary>
        /// Returns Value for Assign and Add, -Value for Sub, 0 for Clear, and Value percent of
        /// _base for Multiply; callers pass 0 as _current, which is returned for other methods.
        /// Example: Multiply with Value 10 and a max MP of 300 gives 30.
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

        public PropsMp()
        {
            Type = PropsEffectType.Mp;
        }

        public PropsMp(string value, string method, string ismax)
        {
            Type = PropsEffectType.Mp;
            Value = float.Parse(value);
            Method = (Method)Enum.Parse(typeof(Method), method);
            IsMax = bool.Parse(ismax);
        }

        public override bool AttachPropsEffect(CharacterInfoData user)
        {
            int val = 0;
            if (IsMax)
            {
                // The int cast drops any fraction, so 10 percent of 95 gives 9.
                val = (int)Execute(user.Property[CharacterProperty.Max_MP].Value, 0);
            }
            else
            {
                val = (int)Execute(user.MP, 0);
            }
            // Assign sets MP to the amount and the other methods add it; Sub with Value 20 takes
            // 20 off.
            if (Method == Method.Assign)
                user.MP = val;
            else
                user.MP += val;
            return true;
        }

        public override bool AttachPropsEffect(WuxiaUnit user)
        {
            int val = 0;
            if (IsMax)
            {
                val = (int)Execute(user.GetBaseProperty(BattleProperty.Max_MP), 0);
            }
            else
            {
                val = (int)Execute(user.MP, 0);
            }
            // Unlike the battle HP effect, MP is written on the unit directly, with no damage call
            // and no message type.
            if (Method == Method.Assign)
                user.MP = val;
            else
                user.MP += val;
            return true;
        }

        /// <summary>
        /// Lists type, value, method and IsMax, in that order, inside parentheses.
        /// </summary>
        public override string ToText()
        {
            return string.Format("({0}, {1}, {2}, {3})", Type.ToString(), Value, Method, IsMax);
        }
    }
}
