/*
 * Rolls and combines the combat numbers for one attacker/defender exchange on a hex grid. The
 * single shared BattleComputer keeps two tables. One holds named GameFormula objects, loaded once
 * from game data. The other holds per-exchange values, keyed "attacker_…" and "defender_…", which
 * those formulas are evaluated against. AttachBattleComputerProperty(attacker, defender) sets the
 * pair fields and refills the value table, and every rate, coefficient and roll method then reads
 * that pair. Calculate_Final_Damage multiplies coefficients stored on a Damage object, so work for
 * two exchanges must not interleave on this shared state.
 */
using Fenratro.Data;
using Fenratro.Hexagon;
using Fenratro.Utility;
using System;
using UnityEngine;

namespace Fenratro.Battle
{
    public class BattleComputer
    {
        /// <summary>
        /// Created once at type initialization. Every caller of Instantiate gets this same object,
        /// so the attacker/defender pair and both tables are shared by all callers.
        /// </summary>
        static readonly BattleComputer singleton = new BattleComputer();

        /// <summary>
        /// Stays null until AttachBattleComputerProperty(WuxiaUnit, WuxiaUnit) runs. Orientation,
        /// element, rate and damage methods all index these fields, so that call must come first.
        /// </summary>
        protected WuxiaUnit attacker;
        protected WuxiaUnit defender;

        /// <summary>
        /// Rates are percentages on a 0–100 scale. max_rate is also the divisor in
        /// ChangeValueToCoefficient, which turns a stat of 25 into 0.25.
        /// </summary>
        const float min_rate = 0;
        const float max_rate = 100;
        /// <summary>
        /// Base hex ranges that the unit's Pursuit_Range or Counter_Range is added to; for example,
        /// a Counter_Range of 1 gives a counter reach of 3.
        /// </summary>
        const int BasePursuitRange = 1;
        const int BaseCounterRange = 2;


        /// <summary>
        /// Despite the name, this creates nothing; it returns the shared instance.
        /// </summary>
        public static BattleComputer Instantiate
        {
            get
            {
                return singleton;
            }
        }

        /// <summary>
        /// Each of these getters evaluates its formula with no property dictionary, again on every
        /// access. The key must already have been registered by Initialize.
        /// </summary>
        float damage_coefficient_of_backstab
        {
            get
            {
                return BattleComputerFormula["damage_coefficient_of_backstab"].Evaluate();
            }
        }

        float damage_coefficient_of_side_attack
        {
            get
            {
                return BattleComputerFormula["damage_coefficient_of_side_attack"].Evaluate();
            }
        }

        /// <summary>
        /// Multiplies the already-clamped dodge percentage for back hits; the side variant below
        /// does the same for side hits.
        /// </summary>
        float rate_of_dodge_for_backstab
        {
            get
            {
                return BattleComputerFormula["rate_of_dodge_for_backstab"].Evaluate();
            }
        }

        float rate_of_dodge_for_side_attack
        {
            get
            {
                return BattleComputerFormula["rate_of_dodge_for_side_attack"].Evaluate();
            }
        }

        /// <summary>
        /// Multiplier applied to the parry percentage for back hits; the side variant covers side
        /// hits.
        /// </summary>
        float rate_of_parry_for_backstab
        {
            get
            {
                return BattleComputerFormula["rate_of_parry_for_backstab"].Evaluate();
            }
        }

        float rate_of_parry_for_side_attack
        {
            get
            {
                return BattleComputerFormula["rate_of_parry_for_side_attack"].Evaluate();
            }
        }

        /// <summary>
        /// Read as a fraction and scaled by max_rate before being added to the counter percentage;
        /// the parry variant is used the same way.
        /// </summary>
        float rate_of_counter_for_dodge
        {
            get
            {
                return BattleComputerFormula["rate_of_counter_for_dodge"].Evaluate();
            }
        }

        float rate_of_counter_for_parry
        {
            get
            {
                return BattleComputerFormula["rate_of_counter_for_parry"].Evaluate();
            }
        }

        /// <summary>
        /// 腳本預設設定檔案參數
        /// 有公式註冊再啟用
        /// </summary>
        public void Initialize()
        {
            // The formula table is filled only on the first call. Later calls skip straight to
            // clearing the value table.
            if (!isFormulaInitialize)
            {
                // Clearing first means that a retry after a failed load starts from an empty
                // table.
                BattleComputerFormula.Clear();
                //基礎傷害
                GameFormula formula = Game.Data.Get<GameFormula>("basic_damage");
                // Every key read elsewhere, by a getter or by a BattleComputerFormula[...] lookup,
                // must be registered in this block under the same string.
                BattleComputerFormula.Add("basic_damage", formula);
                
                //隨機值傷害
                formula = Game.Data.Get<GameFormula>("random_damage_coefficient");
                BattleComputerFormula.Add("random_damage_coefficient", formula);
                
                //守方MP補正
                formula = Game.Data.Get<GameFormula>("mp_buff_for_defense");
                BattleComputerFormula.Add("mp_buff_for_defense", formula);
                
                //攻方MP補正
                formula = Game.Data.Get<GameFormula>("mp_buff_for_attack");
                BattleComputerFormula.Add("mp_buff_for_attack", formula);

                //背面攻擊系數
                formula = Game.Data.Get<GameFormula>("damage_coefficient_of_backstab");
                BattleComputerFormula.Add("damage_coefficient_of_backstab", formula);

                //側面攻擊系數
                formula = Game.Data.Get<GameFormula>("damage_coefficient_of_side_attack");
                BattleComputerFormula.Add("damage_coefficient_of_side_attack", formula);

                //爆擊發生機率
                formula = Game.Data.Get<GameFormula>("critical_rate");
                BattleComputerFormula.Add("critical_rate", formula);

                //爆擊倍率
                formula = Game.Data.Get<GameFormula>("damage_coefficient_of_critical");
                BattleComputerFormula.Add("damage_coefficient_of_critical", formula);

                //閃避發生機率
                formula = Game.Data.Get<GameFormula>("dodge_rate");
                BattleComputerFormula.Add("dodge_rate", formula);

                //被背面攻擊時閃避發生機率
                formula = Game.Data.Get<GameFormula>("rate_of_dodge_for_backstab");
                BattleComputerFormula.Add("rate_of_dodge_for_backstab", formula);

                //被側面攻擊時閃避發生機率
                formula = Game.Data.Get<GameFormula>("rate_of_dodge_for_side_attack");
                BattleComputerFormula.Add("rate_of_dodge_for_side_attack", formula);

                //格檔發生機率
                formula = Game.Data.Get<GameFormula>("parry_rate");
                BattleComputerFormula.Add("parry_rate", formula);

                //被背面攻擊時格檔發生機率
                formula = Game.Data.Get<GameFormula>("rate_of_parry_for_backstab");
                BattleComputerFormula.Add("rate_of_parry_for_backstab", formula);
                
                //被側面攻擊時格檔發生機率
                formula = Game.Data.Get<GameFormula>("rate_of_parry_for_side_attack");
                BattleComputerFormula.Add("rate_of_parry_for_side_attack", formula);

                //反擊發生機率
                formula = Game.Data.Get<GameFormula>("counter_rate");
                BattleComputerFormula.Add("counter_rate", formula);

                //閃避時反擊發生機率提升
                formula = Game.Data.Get<GameFormula>("rate_of_counter_for_dodge");
                BattleComputerFormula.Add("rate_of_counter_for_dodge", formula);

                //格檔時反擊發生機率提升
                formula = Game.Data.Get<GameFormula>("rate_of_counter_for_parry");
                BattleComputerFormula.Add("rate_of_counter_for_parry", formula);

                //克制(五行)係數
                formula = Game.Data.Get<GameFormula>("damage_coefficient_of_wuxing");
                BattleComputerFormula.Add("damage_coefficient_of_wuxing", formula);

                //反擊係數
                formula = Game.Data.Get<GameFormula>("damage_coefficient_of_counter");
                BattleComputerFormula.Add("damage_coefficient_of_counter", formula);

                // Base formulas for healing and for darts; basic_dart_damage is read by
                // Calculate_Basic_Dart_Damage.
                formula = Game.Data.Get<GameFormula>("basic_heal");
                BattleComputerFormula.Add("basic_heal", formula);

                formula = Game.Data.Get<GameFormula>("basic_dart_damage");
                BattleComputerFormula.Add("basic_dart_damage", formula);

                // Set only after every Get and Add has run. If one of them throws, the flag stays
                // false and the next call reloads from scratch.
                isFormulaInitialize = true;
            }
            // Runs on every call, so values left from a previous exchange never reach the next
            // one.
            BattleComputerProperty.Clear();
        }

        /// <summary>
        /// 傷害運算輔助 , 註冊技能係數使用
        /// </summary>
        /// <param name="_key"></param>
        /// <param name="_value"></param>
        public void AttachBattleComputerProperty(string _key,int _value)
        {
            // Adds or overwrites one key, such as a skill coefficient input. Because the pair
            // overload clears the table, keys added here must come after that call.
            BattleComputerProperty[_key] = _value;
        }

        /// <summary>
        /// 傷害運算輔助 
        /// </summary>
        /// <param name="_attacker"></param>
        /// <param name="_defender"></param>
        public void AttachBattleComputerProperty(WuxiaUnit _attacker,WuxiaUnit _defender)
        {
            // Drops every key of the previous pair, including single keys added through the string
            // overload.
            BattleComputerProperty.Clear();
            attacker = _attacker;
            defender = _defender;
            //累加武功屬性
            foreach (NurturanceProperty property in Enum.GetValues(typeof(NurturanceProperty)))
            {
                // For an enum member Foo, this writes "attacker_foo" and "defender_foo" from each
                // unit's indexer.
                string _keyAttacker = string.Format("attacker_{0}", property.ToString().ToLower());
                int _valueAttacker = _attacker[property];
                string _keyDefender = string.Format("defender_{0}", property.ToString().ToLower());
                int _valueDefender = _defender[property];
                BattleComputerProperty[_keyAttacker] = _valueAttacker;
                BattleComputerProperty[_keyDefender] = _valueDefender;
                // Also stores the attacker's value under the bare lowercase name, so formulas can
                // refer to it without a prefix.
                BattleComputerProperty[property.ToString().ToLower()] = _valueAttacker;
            }
            //戰鬥屬性
            foreach (BattleProperty property in Enum.GetValues(typeof(BattleProperty)))
            {
                // Same attacker_/defender_ naming for battle stats, read through the
                // BattleProperty indexer.
                string _keyAttacker = string.Format("attacker_{0}", property.ToString().ToLower());
                int _valueAttacker = _attacker[property];
                string _keyDefender = string.Format("defender_{0}", property.ToString().ToLower());
                int _valueDefender = _defender[property];
                BattleComputerProperty[_keyAttacker] = _valueAttacker;
                BattleComputerProperty[_keyDefender] = _valueDefender;
                //留的連結旗標
                if(property == BattleProperty.Element)
                {
                    // Stops after Element's entry is written. Only members that come up to and
                    // including Element, in the order Enum.GetValues returns, reach the table; a
                    // formula naming a later member finds no key here.
                    break;
                }
            }
            // Written last, so it replaces any earlier key of the same name.
            BattleComputerProperty["defender_max_hp"] = defender.MaxHP;
        }

        /// <summary>
        /// 攻防面向運算
        /// </summary>
        /// <param name="damage"></param>
        /// <param name="attackerForward">攻擊方面向</param>
        /// <param name="defenderForward">防守方面向</param>
        public DamageDirection ProcessTargetOrientation(Damage damage, Vector3 attackerForward, Vector3 defenderForward)
        {
            // Vector3.Angle is unsigned, 0–180. A small angle means both units face the same way,
            // so the attacker stands behind the defender.
            float dirAngle = Vector3.Angle(defenderForward, attackerForward);
            if (dirAngle <= 45f)
            {
                //背面角度
                float add = ChangeValueToCoefficient(attacker[BattleProperty.Back_Attack_Damage_Add]);
                // Example: a backstab formula of 1.5, an attacker Back_Attack_Damage_Add of 20 and
                // a defender Back_Defend_Damage_Sub of 10 give 1.5 + 0.2 − 0.1 = 1.6.
                float sub = ChangeValueToCoefficient(defender[BattleProperty.Back_Defend_Damage_Sub]);
                damage.dir_coefficient = damage_coefficient_of_backstab + add - sub;
                Logger.Log(string.Format("面向 : Back 角度 : {0}", dirAngle), Logger.LogLevel.MESSAGE, Color.red);
                // The coefficient is written into damage and the direction is returned separately.
                // Calculate_Dodge_Rate and Calculate_Parry_Rate read the direction from
                // info.direction.
                return DamageDirection.Back;
            }
            else if (dirAngle > 45f && dirAngle < 135f)
            {
                //side角度
                float add = ChangeValueToCoefficient(attacker[BattleProperty.Side_Attack_Damage_Add]);
                // Side band is strictly between 45 and 135 degrees; the formula works as for the
                // back case, but with the side stats.
                float sub = ChangeValueToCoefficient(defender[BattleProperty.Side_Defend_Damage_Sub]);
                damage.dir_coefficient = damage_coefficient_of_side_attack + add - sub;
                Logger.Log(string.Format("面向 : Side 角度 : {0}", dirAngle), Logger.LogLevel.MESSAGE, Color.red);
                return DamageDirection.Side;
            }
            else
            {
                //front角度
                damage.dir_coefficient = 1;
                Logger.Log(string.Format("面向 : Front 角度 : {0}", dirAngle), Logger.LogLevel.MESSAGE, Color.red);
                return DamageDirection.Front;
            }
        }

        /// <summary>
        /// 五行相生判定
        /// </summary>
        /// <param name="ElementTable"></param>
        public float ProcessElementTable(EnumArray<Element, (Element, Element)> ElementTable)
        {
            float element_coef = 1;
            // A match needs the attacker to have an element, and the table row for the attacker's
            // element must have the defender's element as Item1.
            bool isElement = attacker.Element != (int)Element.None && (int)ElementTable[attacker.Element].Item1 == defender.Element;

            // The level comes from the player's exterior, not from the attacker or defender. The
            // portrait id must contain '_' followed by a number; "x_3" gives a level of 2. It is
            // parsed even when no match follows.
            float level = Convert.ToSingle(Game.GameData.Exterior[GameConfig.Player].Protrait.Split('_')[1]) - 1;
            //相生克
            if (isElement)
            {
                // The wuxing formula is evaluated against the current value table, so the pair
                // must already be attached.
                element_coef = BattleComputerFormula["damage_coefficient_of_wuxing"].Evaluate(BattleComputerProperty.GetDictionary());
                // Example with level 2, Attack_Weak_Add 10 and Defend_Weak_Sub 20: add = 1 + 0.1 +
                // 4/100 = 1.14 and sub = 1 − 0.2 − 4/200 = 0.78.
                float add = 1 + ChangeValueToCoefficient(attacker[BattleProperty.Attack_Weak_Add]) + level * level / max_rate;
                float sub = 1 - ChangeValueToCoefficient(defender[BattleProperty.Defend_Weak_Sub]) - level * level / 200;
                return element_coef * add * sub;
            }
            else
            //無
            {
                // With no match, the coefficient stays 1.
                return element_coef;
            }
        }

        /// <summary>
        /// 基礎傷害運算
        /// </summary>
        public float Calculate_Basic_Damage(bool _is_random = true)
        {
            float damage = 1;
            float mp_of_attacker = 1;
            float mp_of_defender = 1;
            float random_damage = 1;

            // All three formulas read the current value table. The result is the product of base
            // damage, the two MP factors and the random factor.
            damage = BattleComputerFormula["basic_damage"].Evaluate(BattleComputerProperty.GetDictionary());
            mp_of_attacker = BattleComputerFormula["mp_buff_for_attack"].Evaluate(BattleComputerProperty.GetDictionary());
            mp_of_defender = BattleComputerFormula["mp_buff_for_defense"].Evaluate(BattleComputerProperty.GetDictionary());

            if (_is_random)
                random_damage = UnityEngine.Random.Range(0.95f, 1.05f);
            else
                random_damage = 1;

            // The int cast truncates toward zero, so a whole number is returned as a float; 100 ×
            // 1.1 × 0.9 × 1.02 = 100.98 becomes 100.
            return (int)(damage * mp_of_attacker * mp_of_defender * random_damage);
        }

        /// <summary>
        /// 基礎暗器傷害運算
        /// </summary>
        public float Calculate_Basic_Dart_Damage(bool _is_random = true)
        {
            float damage = 1;
            float mp_of_attacker = 1;
            float mp_of_defender = 1;
            float random_damage = 1;

            // Same as Calculate_Basic_Damage, but the base comes from basic_dart_damage; the MP
            // factors and the random swing are identical.
            damage = BattleComputerFormula["basic_dart_damage"].Evaluate(BattleComputerProperty.GetDictionary());
            mp_of_attacker = BattleComputerFormula["mp_buff_for_attack"].Evaluate(BattleComputerProperty.GetDictionary());
            mp_of_defender = BattleComputerFormula["mp_buff_for_defense"].Evaluate(BattleComputerProperty.GetDictionary());

            if (_is_random)
                random_damage = UnityEngine.Random.Range(0.95f, 1.05f);
            else
                random_damage = 1;

            return (int)(damage * mp_of_attacker * mp_of_defender * random_damage);
        }
        /// <summary>
        /// 攻防增減益算法
        /// </summary>
        protected float Calculate_Add_And_Sub()
        {
            // Each stat is a percentage. Example: Attack_Damage_Add 20, Attack_Damage_Sub 0,
            // Defend_Damage_Add 0 and Defend_Damage_Sub 30 give 1.2 × 1 × 1 × 0.7 = 0.84. A Sub
            // stat of 100 makes the product 0, and one above 100 makes it negative.
            float attacker_AddPercent = 1 + ChangeValueToCoefficient(attacker[BattleProperty.Attack_Damage_Add]);
            float attacker_SubPercent = 1 - ChangeValueToCoefficient(attacker[BattleProperty.Attack_Damage_Sub]);
            float defender_AddPercent = 1 + ChangeValueToCoefficient(defender[BattleProperty.Defend_Damage_Add]);
            float defender_SubPercent = 1 - ChangeValueToCoefficient(defender[BattleProperty.Defend_Damage_Sub]);
            return attacker_AddPercent * defender_AddPercent * attacker_SubPercent * defender_SubPercent;
        }

        /// <summary>
        /// 爆擊率誕生檢查
        /// </summary>
        public bool IsCritical()
        {
            // The rate is a 0–100 percentage; ProbabilityRandom turns it into a single roll.
            float result = Calculate_Critical_Rate();

            int probability = 0;
            bool isWork = ProbabilityRandom(result, ref probability);
            LogProbabilityRandom("爆擊", result, probability, isWork);
            return isWork;
        }

        /// <summary>
        /// 爆擊率算法
        /// </summary>
        public float Calculate_Critical_Rate()
        {
            float result = 0;
            result = BattleComputerFormula["critical_rate"].Evaluate(BattleComputerProperty.GetDictionary());
            result += attacker[BattleProperty.Critical_Rate];
            // Clamped before the state overrides. No_Critical forces 0, but Force_Critical is
            // checked after it, so it wins when both are set.
            result = Mathf.Clamp(result, min_rate, max_rate);
            //一定沒擊中
            if (attacker[BattleRestrictedState.No_Critical] >= 1) result = 0;
            //一定擊中
            if (attacker[BattleLiberatedState.Force_Critical] >= 1) result = max_rate;
            return result;
        }

        /// <summary>
        /// 爆擊係數
        /// </summary>
        public float Coefficient_Of_Critical()
        {
            float coefficient = 1;
            float damage_add = ChangeValueToCoefficient(attacker[BattleProperty.Critical_Damage_Add]);
            // Critical_Damage_Add is added, not multiplied: a formula of 1.5 plus a stat of 30
            // gives 1.8.
            coefficient = BattleComputerFormula["damage_coefficient_of_critical"].Evaluate(BattleComputerProperty.GetDictionary());
            LogCoefficient("爆擊增傷", coefficient + damage_add);
            return coefficient + damage_add;
        }

        /// <summary>
        /// 閃避率誕生檢查
        /// </summary>
        public bool IsDodge(Damage info)
        {
            float result = Calculate_Dodge_Rate(info);
            int probability = 0;
            bool isWork = ProbabilityRandom(result, ref probability);

            LogProbabilityRandom("閃避率 : ", result, probability, isWork);
            return isWork;
        }

        /// <summary>
        /// 閃避率算法
        /// </summary>
        protected float Calculate_Dodge_Rate(Damage info)
        {
            float result = 0;
            //一定擊中
            if (attacker[BattleLiberatedState.Force_Hit] >= 1 || defender[BattleRestrictedState.No_Dodge] >= 1)
            {
                result = 0;
                return result;
            }
            result = BattleComputerFormula["dodge_rate"].Evaluate(BattleComputerProperty.GetDictionary());
            result += defender[BattleProperty.Dodge_Rate];
            result = Mathf.Clamp(result, min_rate, max_rate);

            // Back and Side scale the clamped rate; Front leaves it unchanged. Example: 40 × 1.5 =
            // 60.
            switch (info.direction)
            {
                case DamageDirection.Back:
                    result *= rate_of_dodge_for_backstab;
                    break;
                case DamageDirection.Side:
                    result *= rate_of_dodge_for_side_attack;
                    break;
            }

            //一定閃避
            if (defender[BattleLiberatedState.Force_Dodge] >= 1)
            {
                result = max_rate;
                return result;
            }

            // Re-clamped because the direction multiplier can push the rate outside 0–100.
            result = Mathf.Clamp(result, min_rate, max_rate);
            return result;
        }

        /// <summary>
        /// 命中率誕生檢查
        /// </summary>
        public bool IsHit(Damage info)
        {
            float result = Calculate_Hit_Rate(info);
            int probability = 0;
            bool isWork = ProbabilityRandom(result, ref probability);

            LogProbabilityRandom("命中", result, probability, isWork);
            return isWork;
        }

        /// <summary>
        /// 命中率算法
        /// </summary>
        public float Calculate_Hit_Rate(Damage info)
        {
            // Uses no formula and no direction: the rate is just Hit plus Hit_Rate, clamped to
            // 0–100.
            int hit = attacker[BattleProperty.Hit];
            hit += attacker[BattleProperty.Hit_Rate];
            float result = hit;
            result = Mathf.Clamp(result, min_rate, max_rate);
            return result;
        }

        /// <summary>
        /// 格檔率誕生檢查
        /// </summary>
        public bool IsParry(Damage info)
        {
            float result = Calculate_Parry_Rate(info);
            int probability = 0;
            bool isWork = ProbabilityRandom(result, ref probability);

            LogProbabilityRandom("招架", result, probability, isWork);

            return isWork;
        }

        /// <summary>
        /// 格檔率算法
        /// </summary>
        protected float Calculate_Parry_Rate(Damage info)
        {
            float result = 0;
            result = BattleComputerFormula["parry_rate"].Evaluate(BattleComputerProperty.GetDictionary());
            // The base stat is read from info.Defender, while the state overrides below read the
            // defender field.
            result += info.Defender[BattleProperty.Parry_Rate];
            result = Mathf.Clamp(result, min_rate, max_rate);
            // Unlike dodge, nothing clamps after this multiplier, so the rate can exceed 100.
            // ProbabilityRandom treats that as a sure success.
            switch (info.direction)
            {
                case DamageDirection.Back:
                    result *= rate_of_parry_for_backstab;
                    break;
                case DamageDirection.Side:
                    result *= rate_of_parry_for_side_attack;
                    break;
            }
            // Force_Parry is checked after No_Parry, so it wins when both are set.
            if (defender[BattleRestrictedState.No_Parry] >= 1) result = min_rate;
            if (defender[BattleLiberatedState.Force_Parry] >= 1) result = max_rate;

            return result;
        }

        /// <summary>
        /// 支援追擊誕生檢查
        /// </summary>
        public bool IsPursuitAttack(int rate, WuxiaUnit initiator, WuxiaUnit target)
        {
            // Example: a Pursuit_Range of 2 gives a reach of 3. At a hex distance of 4 the method
            // returns false without rolling, so no random number is drawn.
            int _range = BasePursuitRange + initiator[BattleProperty.Pursuit_Range];
            if (HexCoord.Distance(initiator.Coord, target.Coord) > _range)
                return false;

            int probability = 0;
            bool isWork = ProbabilityRandom(rate, ref probability);
            LogProbabilityRandom("支援追擊", rate, probability, isWork);
            return isWork;
        }

        /// <summary>
        /// 援護反擊誕生檢查
        /// </summary>
        public bool IsSupportCounter(int rate, WuxiaUnit initiator, WuxiaUnit target)
        {
            // Same gate as pursuit, but the base reach is BaseCounterRange and the initiator's
            // Counter_Range is added; the rate is passed in, not computed.
            int _range = BaseCounterRange + initiator[BattleProperty.Counter_Range];
            if (HexCoord.Distance(initiator.Coord, target.Coord) > _range)
                return false;

            int probability = 0;
            bool isWork = ProbabilityRandom(rate, ref probability);
            LogProbabilityRandom("援護反擊", rate, probability, isWork);
            return isWork;
        }

        /// <summary>
        /// 反擊率誕生檢查
        /// </summary>
        public bool IsCounterAttack(Damage info)
        {
            // Distance is measured from the defender to the attacker against the defender's
            // counter reach. Out of range, it returns false before any rate is computed or rolled.
            int _range = BaseCounterRange + info.Defender[BattleProperty.Counter_Range];
            if (HexCoord.Distance(info.Defender.Coord, info.Attacker.Coord) > _range)
                return false;

            float result = Calculate_Counter_Rate(info);
            int probability = 0;
            bool isWork = ProbabilityRandom(result, ref probability);

            LogProbabilityRandom("反擊", result, probability, isWork);

            if (isWork)
            {
                // Stored only on success; a Defend_Counter_Add of 25 gives 1.25. It is read from
                // the defender field, not from info.Defender.
                info.damage_add_of_counter = 1 + ChangeValueToCoefficient(defender[BattleProperty.Defend_Counter_Add]);
            }
            return isWork;
        }

        /// <summary>
        /// 反擊率算法
        /// </summary>
        protected float Calculate_Counter_Rate(Damage info)
        {
            float result = 0;
            result = BattleComputerFormula["counter_rate"].Evaluate(BattleComputerProperty.GetDictionary());
            result += info.Defender[BattleProperty.Counter_Rate];
            result = Mathf.Clamp(result, min_rate, max_rate);
            // Added after the clamp. A formula value of 0.2 adds 20 points, and dodge takes
            // precedence over parry. With no re-clamp, the total can pass 100.
            if (info.IsDodge) result += rate_of_counter_for_dodge * max_rate;
            else if (info.IsParry) result += rate_of_counter_for_parry * max_rate;


            // Force_Counter is checked last, so it overrides No_Counter.
            if (info.Defender[BattleRestrictedState.No_Counter] >= 1) result = min_rate;
            if (info.Defender[BattleLiberatedState.Force_Counter] >= 1) result = max_rate;
            return result;
        }
        /// <summary>
        /// 計算技能係數
        /// </summary>
        /// <param name="skill"></param>
        public float Calculate_Skill_Coefficient(SkillData skill)
        {
            // The skill evaluates its coefficient against the current value table, including keys
            // added through AttachBattleComputerProperty(string, int).
            return skill.GetCoefficient(BattleComputerProperty.GetDictionary());
        }

        /// <summary>
        /// 計算治療
        /// </summary>
        public void Calculate_Heal_Point(Damage info, SkillData skill)
        {
            // Non-damage skills can never be dodged, parried or countered. Buffs also cannot crit,
            // and heals and MP recovery are marked as heals.
            if (skill.Item.DamageType == DamageType.Buff || skill.Item.DamageType == DamageType.Heal || skill.Item.DamageType == DamageType.MpRecover)
            {
                info.IsDodge = info.IsParry = info.IsCounterAttack = false;
                if (skill.Item.DamageType == DamageType.Buff) info.IsCritical = false;
                if (skill.Item.DamageType == DamageType.Heal || skill.Item.DamageType == DamageType.MpRecover) info.IsHeal = true;
            }
            // Only the Addition algorithm writes final_damage, as the truncated skill coefficient.
            // Other algorithms leave whatever final_damage already held.
            if (skill.Item.Algorithm == Algorithm.Addition)
            {

                info.final_damage = (int)info.skill_coefficient;
                Logger.Log($"final_damage : {info.final_damage} = skill_coefficient({info.skill_coefficient})", Logger.LogLevel.MESSAGE, "white");
            }
            //如果為負值,則定為補1點
            if (info.final_damage < 0) info.final_damage = 1;
        }

        /// <summary>
        /// 計算傷害
        /// </summary>
        public void Calculate_Final_Damage(Damage info, SkillData skill)
        {
            //如果為非傷害性質的技能 , 下列動作強制遵從否
            if (skill.Item.DamageType == DamageType.Buff || skill.Item.DamageType == DamageType.Heal || skill.Item.DamageType == DamageType.MpRecover)
            {
                // Same normalization as Calculate_Heal_Point, done first so that a flag set
                // earlier on info cannot zero out a heal through the dodge branch.
                info.IsDodge = info.IsParry = info.IsCounterAttack = false;
                if (skill.Item.DamageType == DamageType.Buff) info.IsCritical = false;
                if (skill.Item.DamageType == DamageType.Heal || skill.Item.DamageType == DamageType.MpRecover) info.IsHeal = true;
            }
            // A dodge ends the calculation at 0, before any of the later adjustments or the
            // negative check.
            if (info.IsDodge)
            {
                info.final_damage = 0;
                Logger.Log($"IsDodge : {info.IsDodge} final_damage : {info.final_damage}", Logger.LogLevel.MESSAGE,"white");
                return;
            }
            //基礎傷害
            float damage = info.basic_damage;

            //格檔額外算法
            if (info.IsParry)
            {
                // A parry takes a third, then applies Parry_Damage_Sub. Example: 90 → 30, and a
                // Sub of 20 leaves 24.
                damage = damage / 3f;
                float sub = 1 - ChangeValueToCoefficient(defender[BattleProperty.Parry_Damage_Sub]);
                damage *= sub;
                //damage得在計算後來扣除爆擊的倍率 + 格檔的傷害扣減
                info.coefficient_of_critical = 1;
            }

            //攻加，攻減，守加，守減率數學迴圈
            float damage_math_result = Calculate_Add_And_Sub();

            //最終damage數值運算
            //傷害處理算法公式 :	基礎傷害	*	攻擊方向係數	*	爆擊係數	*克制係數(五行，場景)*	攻加守加守減攻減
            float result = damage * info.dir_coefficient * info.coefficient_of_critical * info.element_coefficient * damage_math_result;
            // The product multiplies base damage by the direction, critical, element and add/sub
            // factors. Every coefficient except the add/sub one must already be stored on info.
            Logger.Log($"damage : {result} = basic_damage({damage}) *  " +
                $"dir_coefficient({info.dir_coefficient}) * " +
                $"coefficient_of_critical({info.coefficient_of_critical}) * " +
                $"element_coefficient({info.element_coefficient}) * " +
                $"增商減商係數({damage_math_result}) * ", Logger.LogLevel.MESSAGE, "white");
            //計算技能係數 , 係數若為加成 , 則為算數相加 , 若為乘 , 則最終傷害 * 係數
            if (skill.Item.Algorithm == Algorithm.Addition)
            {
                // Addition adds the skill coefficient before truncating; 36.8 + 20 gives 56. The
                // multiplicative branch gives 36.8 × 1.5 = 55.2, which becomes 55.
                info.final_damage = (int)(result + info.skill_coefficient);
                Logger.Log($"final_damage : {info.final_damage} = damage({result}) + skill_coefficient({info.skill_coefficient})", Logger.LogLevel.MESSAGE, "white");
            }
            else
            {
                info.final_damage = (int)(result * info.skill_coefficient);
                Logger.Log($"final_damage : {info.final_damage} = damage({result}) * skill_coefficient({info.skill_coefficient})", Logger.LogLevel.MESSAGE, "white");
            }

            //消耗額外HP/MP增加傷害
            if (info.Attacker[BattleProperty.Skill_HP_Expend] > 0 || info.Attacker[BattleProperty.Skill_MP_Expend] > 0)
            {
                // The HP cost is ceil(MaxHP × Skill_HP_Expend / 100). The MP cost is RequestAP
                // plus ceil(RequestAP × Skill_MP_Expend / 100).
                int hp_expend = Mathf.CeilToInt(info.Attacker.MaxHP * ChangeValueToCoefficient(info.Attacker[BattleProperty.Skill_HP_Expend]));
                int mp_expend = skill.Item.RequestAP + Mathf.CeilToInt(skill.Item.RequestAP * ChangeValueToCoefficient(info.Attacker[BattleProperty.Skill_MP_Expend]));
                // The bonus needs the attacker to hold strictly more HP and MP than these costs.
                // This method only checks them; it subtracts nothing from the attacker.
                if (info.Attacker.HP > hp_expend && info.Attacker.MP > mp_expend)
                {
                    float hpmp_add = ChangeValueToCoefficient(info.Attacker[BattleProperty.HPMP_Damage_Add]);
                    // The bonus is rounded up: 55 damage with an HPMP_Damage_Add of 10 adds
                    // ceil(5.5) = 6, giving 61.
                    int hpmp_damage = Mathf.CeilToInt(info.final_damage * hpmp_add);
                    info.final_damage += hpmp_damage;
                    Logger.Log($"final_damage : {info.final_damage} = damage({info.final_damage}) + hpmp_damage_add({hpmp_damage})", Logger.LogLevel.MESSAGE, "white");
                }
            }

            //守方以MP抵扣部分傷害
            if (info.Defender[BattleProperty.HP_Change_MP_OF_HP_Ratio] > 0)
            {
                // Example: 61 damage with an HP ratio of 30 removes 18, leaving 43. With Max_MP
                // 200 and an MP ratio of 10, the cost is 20 MP, and it is applied only if the
                // defender's MP is at least 20.
                float hp_ratio = ChangeValueToCoefficient(info.Defender[BattleProperty.HP_Change_MP_OF_HP_Ratio]);
                int hp_change = (int)(info.final_damage * hp_ratio);
                float mp_ratio = ChangeValueToCoefficient(info.Defender[BattleProperty.HP_Change_MP_OF_MP_Ratio]);
                int mp_change = (int)(info.Defender[BattleProperty.Max_MP] * mp_ratio);
                if (info.Defender[BattleProperty.MP] >= mp_change)
                {
                    info.final_damage -= hp_change;
                    info.mp_damage = mp_change;
                }
            }

            //一定錯失 , 抓傷 , 沒對方
            if (info.IsHit == false)
            {
                // A miss still deals 70%, truncated: 43 becomes 30. This step comes after every
                // other adjustment.
                info.final_damage = (int)(info.final_damage * 0.7f);
            }

            //如果為負值,則定為補1點
            if (info.final_damage < 0) info.final_damage = 1;
        }

        /// <summary>
        /// 反擊傷害數值(技能部分不算進去)
        /// </summary>
        public float Calculate_Counter_Damage()
        {
            float result = 0;
            // Returns only the counter coefficient from the current value table; the caller
            // applies it.
            result = BattleComputerFormula["damage_coefficient_of_counter"].Evaluate(BattleComputerProperty.GetDictionary());
            return result;
        }

        /// <summary>
        /// 特殊數值轉換為比例
        /// </summary>
        public float ChangeValueToCoefficient(int _value)
        {
            float result = 0;
            // Divides by 100 with no clamp: 35 becomes 0.35, and negative or over-100 values pass
            // through unchanged.
            result = _value / max_rate;
            return result;
        }

        /// <summary>
        /// 機率運算
        /// </summary>
        protected bool ProbabilityRandom(float value, ref int probability)
        {
            // The integer Range excludes its upper bound, so the draw is 1–100. A value of 30
            // succeeds on 30 of 100 draws, 0 never succeeds and 100 or more always does. The draw
            // is returned for logging.
            probability = UnityEngine.Random.Range(1, 101);
            if (probability <= value)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes a named coefficient to the log at message level.
        /// </summary>
        protected void LogCoefficient(string name, float value)
        {
            Logger.Log(string.Format("{0} 係數 : {1}", name, value), Logger.LogLevel.MESSAGE, Color.red);
        }

        /// <summary>
        /// Logs the rate, the drawn number and the outcome of one roll.
        /// </summary>
        protected void LogProbabilityRandom(string name, float value, int probability, bool iswork)
        {
            Logger.Log(string.Format("{0} 機率 : {1} 運算值 : {2} 是否觸發: {3}", name, value, probability, iswork), Logger.LogLevel.MESSAGE, Color.red);
        }
        /// <summary>
        /// Filled once by Initialize and kept across exchanges.
        /// </summary>
        protected BattleComputerFormula BattleComputerFormula = new BattleComputerFormula();
        /// <summary>
        /// Per-exchange values that the formulas evaluate against; cleared by Initialize and by
        /// each pair attach.
        /// </summary>
        protected BattleFormulaProperty BattleComputerProperty = new BattleFormulaProperty();

        /// <summary>
        /// Guards the one-time formula load in Initialize.
        /// </summary>
        private bool isFormulaInitialize = false;
    }

    /// <summary>
    /// Holds a target cell, an end cell and a move time for a skill's movement.
    /// </summary>
    public class SkillMovementData
    {
        public WuxiaCell targetCell;
        public WuxiaCell endCell;
        /// <summary>
        /// The only constructor overwrites this 0.1 initializer with its argument.
        /// </summary>
        public float moveTime = 0.1f;

        public SkillMovementData(WuxiaCell targetCell, WuxiaCell endCell, float moveTime)
        {
            this.targetCell = targetCell;
            this.endCell = endCell;
            this.moveTime = moveTime;
        }
    }
}
