/*
 * Wraps one MoonSharp Lua script that drives battle logic. Construction runs the code once, then
 * looks up global functions named after BattleEventToggleTime members and stores their call
 * delegates in funcTable, which the indexer and enumerator expose. The script's globals get a
 * metatable that sends reads and writes of "count" to a separate tracked table, and a numeric
 * write of 0 raises Finished with Id. The script fills the "property" table that the
 * BattleProperty indexer reads. SetBattleUnit and SetBattleManager add globals after construction
 * and do nothing when no script was created.
 */
using Fenratro.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using Fenratro.Utility;
using MoonSharp.Interpreter;
using UnityEngine;
using EnumsNET;

namespace Fenratro.Battle
{
    public class BattleLua : IEnumerable<KeyValuePair<BattleEventToggleTime, LuaBattleEventHandler>>, IDisposable
    {
        public event Action<string> Finished;

        public string Id { get; private set; }

        /// <summary>
        /// Global name that SetVariable and GetVariable keep out of the globals table and store in
        /// tracked instead.
        /// </summary>
        private const string trackedVariableName = "count";

        /// <summary>
        /// Shared pool of at most 768 retained scripts; its policy resets a returned script's
        /// globals.
        /// </summary>
        static readonly Microsoft.Extensions.ObjectPool.DefaultObjectPool<Script> pool = new Microsoft.Extensions.ObjectPool.DefaultObjectPool<Script>(new BattleLuaPoolPolicy(), 768);

        public bool IsValid { get; private set; }

        public BufferOrder Order { get; private set; }

        private Script script;

        private DynValue property;

        private Table tracked;

        /// <summary>
        /// Reads a number the script stored under this key in the "property" table and rounds it to
        /// the nearest int, e.g. 2.6 gives 3.
        /// </summary>
        public int this[BattleProperty index]
        {
            get { return Mathf.RoundToInt((float)property.Table.Get(index).Number); }
        }

        private readonly Dictionary<BattleEventToggleTime, LuaBattleEventHandler> funcTable = new Dictionary<BattleEventToggleTime, LuaBattleEventHandler>();

        /// <summary>
        /// Returns null when the script defined no function for this event time.
        /// </summary>
        public LuaBattleEventHandler this[BattleEventToggleTime index]
        {
            get { return funcTable.ContainsKey(index) ? funcTable[index] : null; }
        }

        public int Count
        {
            // The cast truncates, so a tracked count of 2.9 reads as 2.
            get { return (int)tracked.Get(trackedVariableName).Number; }
        }

        /// <summary>
        /// Runs once before any instance: registers the types Lua may use as userdata and installs
        /// global Vector3 conversions, so every script sees a Vector3 as a table with x, y and z.
        /// </summary>
        static BattleLua()
        {
            UserData.RegisterType<CharacterUpgradableProperty>();
            UserData.RegisterType<SkillData>();
            UserData.RegisterType<BattleProperty>();
            UserData.RegisterType<DamageDirection>();
            UserData.RegisterType<DamageInfo>();
            UserData.RegisterType<WuxiaUnit>();
            UserData.RegisterType<GameValue>();
            UserData.RegisterType<Mantra>();
            UserData.RegisterType<Damage>();

            Script.DefaultOptions.DebugPrint = Print;
            Script.GlobalOptions.CustomConverters.SetClrToScriptCustomConversion(
                delegate (Script script, Vector3 vector)
                {
                    return Vector3ToLuaTable(script, vector);
                });
            Script.GlobalOptions.CustomConverters.SetScriptToClrCustomConversion(DataType.Table, typeof(Vector3),
                delegate (DynValue value)
                {
                    return LuaTableToVector3(value);
                });
        }

        private static void Print(string s) => Debug.Log($"<color=blue>[Lua]</color> {s}");

        /// <summary>
        /// A non-table value logs an error and gives Vector3.zero; a missing or non-numeric
        /// component stays 0, so {x=1} becomes (1,0,0).
        /// </summary>
        private static object LuaTableToVector3(DynValue value)
        {
            Vector3 vector = Vector3.zero;
            if (value.Table == null)
            {
                Debug.LogError("DynValue is not a table !!");
            }
            else
            {
                var x = value.Table.Get("x").CastToNumber();
                var y = value.Table.Get("y").CastToNumber();
                var z = value.Table.Get("z").CastToNumber();
                if (x != null) vector.x = (float)x;
                if (y != null) vector.y = (float)y;
                if (z != null) vector.z = (float)z;
            }

            return vector;
        }

        private static DynValue Vector3ToLuaTable(Script script, Vector3 vector)
        {
            Table table = new Table(script);
            table.Set("x", DynValue.NewNumber(vector.x));
            table.Set("y", DynValue.NewNumber(vector.y));
            table.Set("z", DynValue.NewNumber(vector.z));

            return DynValue.NewTable(table);
        }

        /// <summary>
        /// Any exception from compiling or running the code is only logged, leaving the instance
        /// with IsValid false.
        /// </summary>
        public BattleLua(string id, string code, List<string> args = null)
        {
            Id = id;
            try
            {
                CreateScript(code, args);
            }
            catch (Exception e)
            {
                Debug.Log(e);
            }
        }

        /// <summary>
        /// Null or empty LuaCode logs an error and returns with no script, so IsValid stays false
        /// and the Set methods do nothing.
        /// </summary>
        public BattleLua(ILuaScript table)
        {
            Id = table.Id;
            Order = table.Order;
            if (table.LuaCode.IsNullOrEmpty())
            {
                Debug.LogError(table.Id + "Lua code null :" + table.LuaCode);
                return;
            }
            try
            {
                CreateScript(table.LuaCode, new List<string>());
                // "item" is assigned only after DoString has run, so the chunk's top-level code
                // cannot see it; only functions called later can.
                script.Globals["item"] = table;
            }
            catch (Exception e)
            {
                Debug.Log($"Lua {table.Id} {e}");
            }
        }

        /// <summary>
        /// Does nothing for empty code. The metatable and globals are installed before DoString so
        /// the chunk's own global assignments already go through SetVariable. Functions are
        /// collected only after the chunk has run, since that is when its global function
        /// definitions exist.
        /// </summary>
        private void CreateScript(string code, List<string> args = null)
        {
            if (!code.IsNullOrEmpty())
            {
                script = new Script();
                property = DynValue.NewTable(script);
                tracked = new Table(script);
                script.Options.DebugPrint = Print;
                script.Globals["property"] = property;
                // Exposes the BattleProperty members to Lua under the name Prop.
                script.Globals["Prop"] = UserData.CreateStatic<BattleProperty>();
                script.Globals.MetaTable = new Table(script);
                script.Globals.MetaTable["__index"] = new Func<Table, DynValue, DynValue>(GetVariable);
                script.Globals.MetaTable["__newindex"] = new Action<Table, DynValue, DynValue>(SetVariable);
                if (args.HasData())
                {
                    script.Globals["args"] = args;
                }
                script.DoString(code);

                // Two enum names that share one value and are both defined as functions make the
                // script invalid through this exception.
                foreach (var item in Enums.GetMembers<BattleEventToggleTime>())
                {
                    var func = script.Globals.Get(item.Name);
                    if (func == null || func.Function == null) continue;
                    if (funcTable.ContainsKey(item.Value))
                    {
                        throw new Exception("有重複的函式 " + item.Value);
                    }
                    funcTable.Add(item.Value, func.Function.Call);
                }
                IsValid = true;
            }
        }

        public void SetBattleUnit(WuxiaUnit unit)
        {
            if (script == null) return;
            script.Globals["unit"] = unit;
        }

        public void SetBattleManager(WuxiaBattleManager manager)
        {
            if (script == null) return;
            script.Globals["manager"] = manager;
        }

        /// <summary>
        /// Lua calls __newindex only for keys missing from the raw globals. Because "count" is
        /// never stored raw, every numeric write to it lands here and goes to tracked. Finished
        /// fires on every write of 0, e.g. count = count - 1 from 1. A non-numeric value for count
        /// is stored raw in globals, and after that neither metamethod sees count again.
        /// </summary>
        private void SetVariable(Table table, DynValue index, DynValue value)
        {
            if (index.Type == DataType.String && value.Type == DataType.Number && index.String == trackedVariableName)
            {
                tracked.Set(index, value);
                if (value.Number == 0d)
                {
                    Finished?.Invoke(Id);
                }
            }
            else
            {
                table.Set(index, value);
            }
        }

        /// <summary>
        /// Called only for keys absent from the raw globals; reads of "count" come from tracked,
        /// and other keys fall back to a raw lookup that finds nothing.
        /// </summary>
        private DynValue GetVariable(Table table, DynValue index)
        {
            if (index.Type == DataType.String && index.String == trackedVariableName)
            {
                return tracked.Get(index);
            }
            else
            {
                return table.Get(index);
            }
        }

        public IEnumerator<KeyValuePair<BattleEventToggleTime, LuaBattleEventHandler>> GetEnumerator() => (IEnumerator<KeyValuePair<BattleEventToggleTime, LuaBattleEventHandler>>)funcTable.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => (IEnumerator)funcTable.GetEnumerator();

        /// <summary>
        /// Hands the script to the shared pool, whose policy strips it back to its default globals.
        /// </summary>
        public void Dispose()
        {
            if (script != null)
            {
                pool.Return(script);
            }
        }
    }


    /// <summary>
    /// Marked as MoonSharp userdata so Lua handlers can read and change it. It collects the results
    /// of one attack, heal or buff action by Attacker with Skill.
    /// </summary>
    [MoonSharpUserData]
    public class DamageInfo
    {
        public EventBasedEnumArray<CharacterProperty, int> property = new EventBasedEnumArray<CharacterProperty, int>();

        public WuxiaUnit Attacker { get; private set; }

        public SkillData Skill { get; private set; }

        public int Cost;

        public bool isCounterAttack;

        public int pushingDistance;

        public float manaFactor;

        public GameObject FloorEffect;

        public int DamageHPRecover;

        public int DamageMPRecover;

        public int DamageToAttacker;

        /// <summary>
        /// Reads and writes go straight through to the property array.
        /// </summary>
        public int this[CharacterProperty prop]
        {
            get { return property[prop]; }
            set { this.property[prop] = value; }
        }

        public List<Damage> damages = new List<Damage>();
        

        public DamageInfo(WuxiaUnit source, SkillData skill)
        {
            Attacker = source;
            Skill = skill;
        }

        public DamageInfo(AttackEventArgs e)
        {
            Attacker = e.Attacker;
            Skill = e.Skill;
        }

        public DamageInfo(HealEventArgs e)
        {
            Attacker = e.Attacker;
            Skill = e.Skill;
        }

        public DamageInfo(BuffEventArgs e)
        {
            Attacker = e.Attacker;
            Skill = e.Skill;
        }
    }


    /// <summary>
    /// Lua-visible record of one hit from Attacker on Defender. The multiplier fields start at 1.0
    /// and IsHit starts true, so a hit that nothing changes keeps its basic values.
    /// </summary>
    [MoonSharpUserData]
    public class Damage
    {
        public WuxiaUnit Attacker { get; private set; }
        public WuxiaUnit Defender { get; private set; }

        public float basic_damage;
        //基礎傷害

        public DamageDirection direction;
        //角度

        public float dir_coefficient = 1.0f;
        //角度修正

        public float Critical_Rate;
        //爆擊機率
        public float coefficient_of_critical = 1.0f;
        //爆擊修正

        public bool IsCritical;
        //是否爆擊

        public bool IsDodge;
        //是否閃避
       
        public bool IsHit = true;
        //是否命中

        public float Hit_Rate;
        //命中機率

        public bool IsParry;
        //是否格檔

        public bool IsCounterAttack;
        //是否反擊

        public float damage_add_of_counter = 1.0f;
        //反擊修正

        public bool IsInvincibility;
        //無敵判定

        public float element_coefficient = 1.0f;
        // 五行相剋修正

        public float skill_coefficient = 1.0f;
        //技能傷害修正

        public int final_damage;
        //最終傷害

        public bool IsHeal = false;

        public int mp_damage;

        public bool guarded = false;

        public WuxiaUnit GuardedUnit;


        public Damage(WuxiaUnit attacker, WuxiaUnit defender)
        {
            Attacker = attacker;
            Defender = defender;
        }


    }
}
