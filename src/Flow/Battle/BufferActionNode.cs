/*
 * Action nodes for buffer graphs: they change a unit's battle properties or state stacks, change a
 * buffer's overlay and times counters, or add and remove buffers. Most nodes read a BufferInfo
 * from the owning graph's variables and act on its Unit and BufferAttributes. The attacker and
 * defender nodes read the current damage record instead. The promote actions share one calculation
 * that scales a per-step amount by a count each subclass supplies, then clamps it.
 */
using System.Collections.Generic;
using UnityEngine;
using Fenratro.Data;
using Fenratro.Battle;
using Fenratro.Hexagon;

namespace Fenratro.Flow.Battle
{
    /// <summary>
    /// 除錯用，訊息
    /// </summary>
    [Description("除錯用/訊息")]
    public class DebugBufferAction : BufferActionNode
    {
        [InputField("除錯訊息")]
        public string message;

        public override Status GetValue()
        {
            Logger.Log($"DebugBattleAction : {message}");
            return Status.Success;
        }

        public override string ToString() => "印出 " + message;
    }

    /// <summary>
    /// 增益動作，賦予屬性值
    /// </summary>
    [Description("增益動作/賦予戰鬥屬性")]
    public class BufferPropertyAction : BufferActionNode
    {
        [InputField("作用屬性")]
        public BattleProperty Property;
        [InputField("作用方式")]
        public Method Method;
        [InputField("值")]
        public float Value;

        /// <summary>
        /// Returns a change amount, not a new value. Assign and Add return Value, Sub returns minus
        /// Value, Clear returns zero, and Multiply returns Value percent of the base (base 500 with
        /// Value 10 gives 50). Any other method returns the current value unchanged.
        /// </summary>
        protected float Execute(float _base, float _current)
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
                    return 0;
                case Method.Multiply:
                    return _base = _base * (Value / 100f);
                default:
                    break;
            }
            return _current;
        }

        /// <summary>
        /// Requires the graph to provide a BufferInfo whose Unit is set. HP and Max_HP amounts go
        /// to Damage, MP and Max_MP amounts are added to MP, and every other property has its
        /// buffer attribute overwritten.
        /// </summary>
        public override Status GetValue()
        {
            WuxiaBattleManager manager = Graph?.GetVariable<WuxiaBattleManager>(nameof(WuxiaBattleManager));
            BufferInfo info = Graph?.GetVariable<BufferInfo>(nameof(BufferInfo));            
            WuxiaUnit unit = info.Unit;
            Vector3 pos = unit.transform.position;
            var attributes = info.BufferAttributes;

            switch (Property)
            {
                case BattleProperty.HP:
                    int damage = (int)Execute(unit.GetBaseProperty(BattleProperty.HP), attributes[Property]);
                    // A positive amount is shown as normal damage; zero or a negative amount uses
                    // the heal message type. For example, Sub with Value 30 yields -30 and Heal.
                    unit.Damage(damage, damage > 0 ? Fenratro.Battle.MessageType.Normal : Fenratro.Battle.MessageType.Heal);
                    break;
                case BattleProperty.Max_HP:
                    int m_damage = (int)Execute(unit.GetBaseProperty(BattleProperty.Max_HP), attributes[Property]);
                    unit.Damage(m_damage, m_damage > 0 ? Fenratro.Battle.MessageType.Normal : Fenratro.Battle.MessageType.Heal);
                    break;
                case BattleProperty.MP:
                    int mp = (int)Execute(unit.GetBaseProperty(BattleProperty.MP), attributes[Property]);
                    unit.MP += mp;
                    break;
                case BattleProperty.Max_MP:
                    int m_mp = (int)Execute(unit.GetBaseProperty(BattleProperty.Max_MP), attributes[Property]);                    
                    unit.MP += m_mp;
                    break;
                default:
                    // Here the unit's current indexed property is the fallback for an unknown
                    // method, and the truncated result replaces the stored attribute rather than
                    // being added to it.
                    attributes[Property] = (int)Execute(unit.GetBaseProperty(Property), unit[Property]);                  
                    break;
            }
            return Status.Success;
        }
    }    

    /// <summary>
    /// 增益動作，賦予正面狀態
    /// </summary>
    [Description("增益動作/賦予正面狀態(疊加類型)")]
    public class BufferPositiveStateAction : BufferActionNode
    {
        [InputField("作用屬性")]
        public BattlePositiveState state;        

        public override Status GetValue()
        {
            BufferInfo info = Graph?.GetVariable<BufferInfo>(nameof(BufferInfo));
            var attributes = info.BufferAttributes;            
            // The stack count is the buffer's Overlay, narrowed to a byte, so it reflects whatever
            // Overlay holds at the moment this node runs.
            attributes[state] = (byte)info.Overlay;
            return Status.Success;
        }
    }

    /// <summary>
    /// 增益動作，施加負面狀態
    /// </summary>
    [Description("增益動作/賦予負面狀態(疊加類型)")]
    public class BufferNegativeStateAction : BufferActionNode
    {
        [InputField("作用屬性")]
        public BattleNegativeState state;

        public override Status GetValue()
        {
            BufferInfo info = Graph?.GetVariable<BufferInfo>(nameof(BufferInfo));
            var attributes = info.BufferAttributes;
            // Same rule as the positive-state action: the stored stack mirrors Overlay at
            // evaluation time.
            attributes[state] = (byte)info.Overlay;
            return Status.Success;
        }
    }

    /// <summary>
    /// 增益動作，賦予解放狀態
    /// </summary>
    [Description("增益動作/賦予解放狀態")]
    public class BufferLiberatedStateAction : BufferActionNode
    {
        [InputField("作用屬性")]
        public BattleLiberatedState Staus;
        [InputField("值")]
        public int Value = 1;

        public override Status GetValue()
        {
            BufferInfo info = Graph?.GetVariable<BufferInfo>(nameof(BufferInfo));
            var attributes = info.BufferAttributes;
            // Unlike the stacking states, the stored value comes from this node's own Value field,
            // which defaults to 1, not from Overlay.
            attributes[Staus] = (byte)Value;

            return Status.Success;
        }

    }

    /// <summary>
    /// 增益動作，賦予限制狀態
    /// </summary>
    [Description("增益動作/賦予限制狀態")]
    public class BufferRestrictedStateAction : BufferActionNode
    {
        [InputField("作用屬性")]
        public BattleRestrictedState State;
        [InputField("值")]
        public int Value = 1;

        public override Status GetValue()
        {
            WuxiaBattleManager manager = Graph?.GetVariable<WuxiaBattleManager>(nameof(WuxiaBattleManager));
            BufferInfo info = Graph?.GetVariable<BufferInfo>(nameof(BufferInfo));
            var attributes = info.BufferAttributes;
            // The state value is stored first in every case. The effects below fire only when
            // Value is at least 1, so a Value of 0 just stores zero.
            attributes[State] = (byte)Value;
            
            // Fear also removes the unit's mantra effect. Seal and Daze post a billboard at the
            // unit's position with number 0 and the Restrict or Dizzi message type, which needs
            // the manager variable on the graph.
            if(State == BattleRestrictedState.Fear && Value >= 1)
            {                
                info.Unit.DetachMantraEffect();
            }
            if (State == BattleRestrictedState.Seal && Value >= 1)
            {
                manager.SendBillborard(new BillborardArg() { Pos = info.Unit.transform.position, Numb = 0, MessageType = Fenratro.Battle.MessageType.Restrict });
            }
            if (State == BattleRestrictedState.Daze && Value >= 1)
            {
                manager.SendBillborard(new BillborardArg() { Pos = info.Unit.transform.position, Numb = 0, MessageType = Fenratro.Battle.MessageType.Dizzi });
            }
            return Status.Success;
        }

    }
    
    /// <summary>
    /// 增益動作，增益重數
    /// </summary>
    [Description("增益動作/增益重數")]
    public class BufferOverlayAction : BufferActionNode
    {
        [InputField("作用方式")]
        public Method Method;
        [InputField("值")]
        public int Value;

        /// <summary>
        /// Integer update of a counter. Assign sets it, Add and Sub adjust it, Clear zeroes it, and
        /// Multiply scales it by Value percent with truncating integer division (overlay 3 with
        /// Value 150 gives 450 / 100 = 4). No lower bound is applied, so Sub can produce a negative
        /// count.
        /// </summary>
        private int Execute(int _current)
        {
            switch (Method)
            {
                case Method.Assign:
                    return Value;
                case Method.Add:
                    return _current + Value;
                case Method.Sub:
                    return _current - Value;
                case Method.Clear:
                    return 0;
                case Method.Multiply:
                    return _current = _current * Value / 100;
                default:
                    break;
            }
            return _current;
        }

        public override Status GetValue()
        {
            WuxiaBattleManager manager = Graph?.GetVariable<WuxiaBattleManager>(nameof(WuxiaBattleManager));
            BufferInfo info = Graph?.GetVariable<BufferInfo>(nameof(BufferInfo));
            // Overwrites the shared BufferInfo's Overlay, which the stacking-state actions and the
            // overlay promote action read later.
            info.Overlay = Execute(info.Overlay);
            return Status.Success;
        }
    }

    /// <summary>
    /// 增益動作，增益次數
    /// </summary>
    [Description("增益動作/增益次數")]
    public class BufferTimesAction : BufferActionNode
    {
        [InputField("作用方式")]
        public Method Method;        
        [InputField("值")]
        public int Value;

        /// <summary>
        /// Same arithmetic as the overlay action's update, applied to the buffer's Times counter.
        /// </summary>
        private int Execute(int _current)
        {
            switch (Method)
            {
                case Method.Assign:
                    return Value;
                case Method.Add:
                    return _current + Value;
                case Method.Sub:
                    return _current - Value;
                case Method.Clear:
                    return 0;
                case Method.Multiply:
                    return _current = _current * Value / 100;
                default:
                    break;
            }
            return _current;
        }

        public override Status GetValue()
        {
            WuxiaBattleManager manager = Graph?.GetVariable<WuxiaBattleManager>(nameof(WuxiaBattleManager));
            BufferInfo info = Graph?.GetVariable<BufferInfo>(nameof(BufferInfo));
            info.Times = Execute(info.Times);

            return Status.Success;
        }
    }
    #region 屬性提升
    /// <summary>
    /// Base for actions whose effect grows with a count. GetTime supplies the count, and GetValue
    /// routes the scaled, clamped amount by property in the same way as the property action.
    /// </summary>
    public abstract class BufferPromoteAction : BufferActionNode
    {        
        [InputField("作用屬性")]
        public BattleProperty Property;
        [InputField("作用方式")]
        public Method Method;
        [InputField("提升值(每次)")]
        public float Value;
        [InputField("提升上限")]
        public float ValueLimit = 50;

        protected abstract int GetTime();

        /// <summary>
        /// Computes the per-step amount as the property action does, multiplies it by the count,
        /// and clamps the result to plus or minus ValueLimit. Example: Add with Value 5 and a count
        /// of 12 gives 60, clamped to 50. Multiply with Value 10 on base 200 gives 20 per step, so
        /// a count of 2 gives 40. With a positive limit, a count of 0 gives 0.
        /// </summary>
        private float Execute(float _base, float _current, int _time)
        {
            float ret = 0;
            switch (Method)
            {
                case Method.Assign:
                    ret = Value;
                    break;
                case Method.Add:
                    ret = Value;
                    break;
                case Method.Sub:
                    ret = -Value;
                    break;
                case Method.Clear:
                    ret = 0;
                    break;
                case Method.Multiply:
                    ret = _base * (Value / 100f);
                    break;
                default:
                    // For an unknown method, the passed current value is also multiplied by the
                    // count and clamped.
                    ret = _current;
                    break;
            }
            ret *= _time;
            ret = Mathf.Clamp(ret, -ValueLimit, ValueLimit);
            return ret;
        }

        public override Status GetValue()
        {

            WuxiaBattleManager manager = Graph?.GetVariable<WuxiaBattleManager>(nameof(WuxiaBattleManager));
            BufferInfo info = Graph?.GetVariable<BufferInfo>(nameof(BufferInfo));
            WuxiaUnit unit = info.Unit;
            Vector3 pos = unit.transform.position;
            var attributes = info.BufferAttributes;
            // The count is fetched once before routing, so whichever branch runs uses that same
            // value.
            int time = GetTime();
            switch (Property)
            {
                case BattleProperty.HP:
                    int damage = (int)Execute(unit.GetBaseProperty(BattleProperty.HP), attributes[Property], time);
                    unit.Damage(damage, damage > 0 ? Fenratro.Battle.MessageType.Normal : Fenratro.Battle.MessageType.Heal);
                    break;
                case BattleProperty.Max_HP:
                    int m_damage = (int)Execute(unit.GetBaseProperty(BattleProperty.Max_HP), attributes[Property], time);
                    unit.Damage(m_damage, m_damage > 0 ? Fenratro.Battle.MessageType.Normal : Fenratro.Battle.MessageType.Heal);
                    break;
                case BattleProperty.MP:
                    int mp = (int)Execute(unit.GetBaseProperty(BattleProperty.MP), attributes[Property], time);                    
                    unit.MP += mp;
                    break;
                case BattleProperty.Max_MP:
                    int m_mp = (int)Execute(unit.GetBaseProperty(BattleProperty.Max_MP), attributes[Property], time);                    
                    unit.MP += m_mp;                    
                    break;
                default:
                    // Other properties overwrite the buffer attribute with the clamped total,
                    // truncated to an integer (2.7 becomes 2).
                    attributes[Property] = (int)Execute(unit.GetBaseProperty(Property), unit[Property], time);
                    break;
            }            
            return Status.Success;
        }
    }
    [Description("增益動作/移動距離提升屬性")]
    public class BufferMovePromoteAction : BufferPromoteAction
    {
        /// <summary>
        /// Count is the unit's Moved_Number at the moment this node runs.
        /// </summary>
        protected override int GetTime()
        {
            BufferInfo info = Graph?.GetVariable<BufferInfo>(nameof(BufferInfo));
            return info.Unit.Moved_Number;
        }
    }

    [Description("增益動作/回合數提升屬性")]
    public class BufferTurnPromoteAction : BufferPromoteAction
    {
        /// <summary>
        /// Count is the battle manager's Turn, so the graph must provide the manager variable.
        /// </summary>
        protected override int GetTime()
        {
            WuxiaBattleManager manager = Graph?.GetVariable<WuxiaBattleManager>(nameof(WuxiaBattleManager));
            return manager.Turn;
        }
    }

    [Description("增益動作/部隊數提升屬性")]
    public class BufferUnitPromoteAction : BufferPromoteAction
    {
        [InputField("部隊陣營")]
        public UnitFaction UnitFaction = UnitFaction.All;
        [InputField("部隊性別")]
        public Gender Gender = Gender.All;
        [InputField("距離")]
        public int Distance = 100;

        /// <summary>
        /// Counts units from the generator's list that lie within Distance hex steps of the
        /// buffer's unit, then filters them by faction and gender. All, Ally and Enemy exclude the
        /// unit itself, while any other faction value keeps every unit in range, self included.
        /// Example: Distance 2, Ally and Gender All, with three allies and one enemy in range,
        /// gives 3.
        /// </summary>
        protected override int GetTime()
        {
            WuxiaBattleManager manager = Graph?.GetVariable<WuxiaBattleManager>(nameof(WuxiaBattleManager));            
            BufferInfo info = Graph?.GetVariable<BufferInfo>(nameof(BufferInfo));
            WuxiaUnit _unit = info.Unit;

            List<WuxiaUnit> units = manager.UnitGenerator.WuxiaUnits;
            // FindAll builds a new list, so this filtering leaves the generator's list untouched.
            units = units.FindAll(x => HexCoord.Distance(_unit.Coord, x.Coord) <= Distance);
            switch (UnitFaction)
            {                
                case UnitFaction.All:                    
                    units = units.FindAll(x => _unit != x);
                    break;
                case UnitFaction.Ally:
                    units = units.FindAll(x => !_unit.IsEnemy(x.faction) && _unit != x);
                    break;
                case UnitFaction.Enemy:
                    units = units.FindAll(x => _unit.IsEnemy(x.faction) && _unit != x);
                    break;                
                default:
                    break;
            }

            // Gender All adds no filter; any other value keeps only units with exactly that
            // gender.
            switch (Gender)
            {
                case Gender.All:
                    break;
                default:
                    units = units.FindAll(x => x.Gender == Gender);
                    break;
            }

            return units.Count;
        }
    }
    
    [Description("增益動作/攻擊數提升屬性")]
    public class BufferAttackTimePromoteAction : BufferPromoteAction
    {
        /// <summary>
        /// Count is the unit's AttackCount when this node runs.
        /// </summary>
        protected override int GetTime()
        {
            BufferInfo info = Graph?.GetVariable<BufferInfo>(nameof(BufferInfo));
            WuxiaUnit unit = info.Unit;
            return unit.AttackCount;
        }
    }    

    [Description("增益動作/防禦數提升屬性")]
    public class BufferDefendTimePromoteAction : BufferPromoteAction
    {
        /// <summary>
        /// Count is the unit's DefendCount when this node runs.
        /// </summary>
        protected override int GetTime()
        {
            BufferInfo info = Graph?.GetVariable<BufferInfo>(nameof(BufferInfo));
            WuxiaUnit unit = info.Unit;
            return unit.DefendCount;
        }
    }

    [Description("增益動作/Buffer重數提升屬性")]
    public class BufferOverlayPromoteAction : BufferPromoteAction
    {
        /// <summary>
        /// Count is the buffer's Overlay, so an overlay action evaluated earlier on the same
        /// BufferInfo changes the result.
        /// </summary>
        protected override int GetTime()
        {
            BufferInfo info = Graph?.GetVariable<BufferInfo>(nameof(BufferInfo));            
            return info.Overlay;
        }
    }

    [Description("增益動作/正面狀態重數提升屬性")]
    public class BufferPositiveStatePromoteAction : BufferPromoteAction
    {
        [InputField("部隊狀態")]
        public BattlePositiveState Staus;

        /// <summary>
        /// Count is the unit's current stack of the chosen positive state, read through the unit's
        /// indexer.
        /// </summary>
        protected override int GetTime()
        {
            BufferInfo info = Graph?.GetVariable<BufferInfo>(nameof(BufferInfo));
            WuxiaUnit unit = info.Unit;
            return unit[Staus];
        }
    }
    

    [Description("增益動作/負面狀態重數提升屬性")]
    public class BufferNegativeStatePromoteAction : BufferPromoteAction
    {
        [InputField("部隊狀態")]
        public BattleNegativeState Staus;

        /// <summary>
        /// Count is the unit's current stack of the chosen negative state, read through the unit's
        /// indexer.
        /// </summary>
        protected override int GetTime()
        {
            BufferInfo info = Graph?.GetVariable<BufferInfo>(nameof(BufferInfo));
            WuxiaUnit unit = info.Unit;
            return unit[Staus];
        }
    }    
    #endregion
    /// <summary>
    /// 增益動作，賦予自身Buff
    /// </summary>
    [Description("增益動作/賦予自身Buff")]
    public class AttacherAddBuffAction : BufferActionNode
    {
        [InputField("添加的Buff id")]
        public string BuffId = string.Empty;

        /// <summary>
        /// Adds the buffer with this id to the BufferInfo's own unit, not to a damage participant.
        /// </summary>
        public override Status GetValue()
        {
            BufferInfo info = Graph?.GetVariable<BufferInfo>(nameof(BufferInfo));
            WuxiaUnit unit = info.Unit;
            unit.AddBuffer(BuffId, false);
            return Status.Success;
        }
    }

    /// <summary>
    /// 增益動作，賦予攻擊者Buff
    /// </summary>
    [Description("增益動作/賦予攻擊者Buff")]
    public class AttackerAddBuffAction : BufferActionNode
    {
        [InputField("添加的Buff id")]
        public string BuffId = string.Empty;

        /// <summary>
        /// Needs a current damage record from BattleGlobalVariable. Without one, the node reports
        /// Failure and changes nothing; with one, the buffer goes to the attacker.
        /// </summary>
        public override Status GetValue()
        {            
            Damage damage = BattleGlobalVariable.CurrentDamage;
            if (damage == null) return Status.Failure;
            WuxiaUnit unit = damage.Attacker;
            unit.AddBuffer(BuffId, false);            
            return Status.Success;
        }
    }
    /// <summary>
    /// 增益動作，賦予防禦者Buff
    /// </summary>
    [Description("增益動作/賦予防禦者Buff")]
    public class DefenderAddBuffAction : BufferActionNode
    {
        [InputField("添加的Buff id")]
        public string BuffId = string.Empty;

        /// <summary>
        /// Same guard as the attacker variant, but the buffer goes to the defender.
        /// </summary>
        public override Status GetValue()
        {
            Damage damage = BattleGlobalVariable.CurrentDamage;
            if (damage == null) return Status.Failure;
            WuxiaUnit unit = damage.Defender;
            unit.AddBuffer(BuffId, false);
            return Status.Success;
        }
    }

    /// <summary>
    /// 增益動作，指定清除攻擊者Buff
    /// </summary>
    [Description("增益動作/指定清除攻擊者Buff")]
    public class AttackerClearBuffAction : BufferActionNode
    {
        [InputField("清除的Buff id")]
        public string BuffId = string.Empty;

        /// <summary>
        /// After the same current-damage check, removes the buffer with this id from the attacker.
        /// </summary>
        public override Status GetValue()
        {
            Damage damage = BattleGlobalVariable.CurrentDamage;
            if (damage == null) return Status.Failure;
            WuxiaUnit unit = damage.Attacker;
            unit.RemoveBuffer(BuffId);
            return Status.Success;
        }
    }
    /// <summary>
    /// 增益動作，隨機清除攻擊者Buff
    /// </summary>
    [Description("增益動作/隨機清除攻擊者Buff")]
    public class AttackerRandomClearBuffAction : BufferActionNode
    {
        [InputField("清除的Buff類型")]
        public BufferOriented Oriented;
        [InputField("清除的Buff數量")]
        public int Count;

        /// <summary>
        /// Passes the orientation and the count to the attacker's random removal; the unit decides
        /// which buffers go.
        /// </summary>
        public override Status GetValue()
        {
            Damage damage = BattleGlobalVariable.CurrentDamage;
            if (damage == null) return Status.Failure;
            WuxiaUnit unit = damage.Attacker;
            unit.RandomRemoveBuffer(Oriented, Count);
            return Status.Success;
        }
    }

    /// <summary>
    /// 增益動作，指定清除防禦者Buff
    /// </summary>
    [Description("增益動作/指定清除防禦者Buff")]
    public class DefenderClearBuffAction : BufferActionNode
    {
        [InputField("清除的Buff id")]
        public string BuffId = string.Empty;

        /// <summary>
        /// After the current-damage check, removes the buffer with this id from the defender.
        /// </summary>
        public override Status GetValue()
        {
            Damage damage = BattleGlobalVariable.CurrentDamage;
            if (damage == null) return Status.Failure;
            WuxiaUnit unit = damage.Defender;
            unit.RemoveBuffer(BuffId);
            return Status.Success;
        }
    }
    /// <summary>
    /// 增益動作，隨機清除防禦者Buff
    /// </summary>
    [Description("增益動作/隨機清除防禦者Buff")]
    public class DefenderRandomClearBuffAction : BufferActionNode
    {
        [InputField("清除的Buff類型")]
        public BufferOriented Oriented;
        [InputField("清除的Buff數量")]
        public int Count;

        /// <summary>
        /// After the current-damage check, passes the orientation and the count to the defender's
        /// random removal.
        /// </summary>
        public override Status GetValue()
        {
            Damage damage = BattleGlobalVariable.CurrentDamage;
            if (damage == null) return Status.Failure;
            WuxiaUnit unit = damage.Defender;
            unit.RandomRemoveBuffer(Oriented, Count);
            return Status.Success;
        }

    }

    /// <summary>
    /// 增益動作，指定清除自身Buff
    /// </summary>
    [Description("增益動作/指定清除自身Buff")]
    public class AttacherClearBuffAction : BufferActionNode
    {
        [InputField("清除的Buff id")]
        public string BuffId = string.Empty;

        /// <summary>
        /// Removes the buffer with this id from the BufferInfo's own unit; no damage record is
        /// involved.
        /// </summary>
        public override Status GetValue()
        {
            BufferInfo info = Graph?.GetVariable<BufferInfo>(nameof(BufferInfo));
            WuxiaUnit unit = info.Unit;
            unit.RemoveBuffer(BuffId);

            return Status.Success;
        }
    }

    /// <summary>
    /// 增益動作，隨機清除自身Buff
    /// </summary>
    [Description("增益動作/隨機清除自身Buff")]
    public class AttacherRandomClearBuffAction : BufferActionNode
    {
        [InputField("清除的Buff類型")]
        public BufferOriented Oriented;
        [InputField("清除的Buff數量")]
        public int Count;

        /// <summary>
        /// Random removal on the BufferInfo's own unit, using the configured orientation and count.
        /// </summary>
        public override Status GetValue()
        {
            BufferInfo info = Graph?.GetVariable<BufferInfo>(nameof(BufferInfo));
            WuxiaUnit unit = info.Unit;
            unit.RandomRemoveBuffer(Oriented, Count);

            return Status.Success;
        }
    }

}
