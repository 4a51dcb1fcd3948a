/*
 * Small types shared across the game, grouped by namespace: update and coroutine interfaces, log
 * format strings, animation hooks, battle enums and interfaces, input keys and data enums. Many
 * enums fix explicit numbers and carry DisplayName texts. Enums that share a number space give
 * equal values to equal names, such as BattleProperty and CharacterProperty for 4010 to 4110, and
 * Battle.NurturanceProperty and CharacterUpgradableProperty for 1010 to 3040. No type here holds
 * state or runs logic beyond its declaration.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GPUInstancer
{
    /// <summary>
    /// Per-prefab variation data. The calls take a count to size storage, a prefab instance, a
    /// range defined by two start indices and a count, and a MaterialPropertyBlock to write into.
    /// </summary>
    public interface IPrefabVariationData
    {
        void InitializeBufferAndArray(int count, bool setDefaults = true);
        void SetInstanceData(GPUInstancerPrefab prefabInstance);
        /// <summary>
        /// The managed and compute-buffer start indices are separate parameters, so the two sides
        /// of a range need not begin at the same offset.
        /// </summary>
        void SetBufferData(int managedBufferStartIndex, int computeBufferStartIndex, int count);
        void SetVariation(MaterialPropertyBlock mpb);
        GPUInstancerPrefabPrototype GetPrototype();
        void ReleaseBuffer();
    }

    /// <summary>
    /// None is 0, so an unset PrefabInstancingState reads as None rather than Disabled.
    /// </summary>
    public enum PrefabInstancingState
    {
        None,
        Disabled,
        Instanced
    }
}

namespace Fenratro
{
    /// <summary>
    /// Error texts for string.Format. ERROR_LOG_NOITEMNAME has two placeholders, {0} and {1}, so it
    /// needs two arguments. The other two texts have no placeholders.
    /// </summary>
    public static class GameErrorLog
    {
        public const string ERROR_LOG_NOITEMNAME = "找不到相對應的物品名，請檢查滑鼠物件 : {0} 的名稱 : {1} 是否正確。";
        public const string ERROR_LOG_NULLPREFAB = "沒有讀取到prefab，請檢查路徑或檔名是否正確";
        public const string ERROR_LOG_NONPCITEM = "找不到npc資料";
    }

    /// <summary>
    /// Every GameLog text has the two placeholders {0} and {1}, so each needs two format arguments,
    /// for example string.Format(GameLog.CREATE_MODEL, a, b).
    /// </summary>
    public static class GameLog
    {
        public const string CREATE_MODEL = "{0} : {1} 進入顯示範圍，建立模型!!!";
        public const string NO_VISIBLE = "{0} : {1} 未達成顯示條件!!!";
        public const string SHOW_BILLBOARD = "{0} : {1} 顯示名牌!!!";
        public const string HIDE_MODEL = "{0} : {1} 關閉模型顯示!!!";
        public const string HIDE_BILLBOARD = "{0} : {1} 關閉名牌!!!";
        public const string DELETE_MODEL = "{0} : {1} 刪除模型!!!";
    }

    /// <summary>
    /// GameLauncher binds UpdaterManager to this interface, so code that only starts coroutines can
    /// depend on it instead of the whole manager. The signature matches
    /// MonoBehaviour.StartCoroutine.
    /// </summary>
    public interface ICoroutineRunner
    {
        Coroutine StartCoroutine(System.Collections.IEnumerator enumerator);
    }

    /// <summary>
    /// FixedUpdate, Update and LateUpdate each sit in their own single-method interface, so a type
    /// can take on just the loops it needs.
    /// </summary>
    public interface IFixedUpdate
    {
        void FixedUpdate();
    }

    public interface IFrameUpdate
    {
        void Update();
    }

    /// <summary>
    /// IUpdate has no members; it only marks a type.
    /// </summary>
    public interface IUpdate
    {
    }

    public interface ILateUpdate
    {
        void LateUpdate();
    }

    /// <summary>
    /// Normal is 0 and therefore the default value of Mode.
    /// </summary>
    public enum Mode
    {
        Normal,
        Editor
    }
}

namespace Fenratro.Animation
{
    /// <summary>
    /// None is 0, so an attach point that was never set reads as None.
    /// </summary>
    public enum AnimalAttachPoint
    {
        None,
        Head,
        Body,
        Foot,
        Top
    }

    /// <summary>
    /// Time can be read and set, and Update receives the target object and a time on each call
    /// rather than storing them.
    /// </summary>
    public interface IAnimatorEventTrack
    {
        float Time { get; set; }
        void Update(GameObject go, float time);
    }

    /// <summary>
    /// Execute comes in two forms: with no argument, or with a parent GameObject. The generic
    /// IExecutable&lt;T&gt; below takes a parent of any type.
    /// </summary>
    public interface IExecutable
    {
        void Execute();
        void Execute(GameObject parent);
    }

    public interface IExecutable<T>
    {
        void Execute(T parent);
    }
}

namespace Fenratro.Battle
{
    /// <summary>
    /// Attribute categories. The four state categories match the four state enums below, whose
    /// values start at 100001 (positive), 200001 (negative), 300001 (liberated) and 400001
    /// (restricted).
    /// </summary>
    public enum BattleAttributesType
    {
        [DisplayName("養成屬性")]
        NurturanceProperty,
        [DisplayName("戰鬥屬性")]
        BattleProperty,
        [DisplayName("正面狀態")]
        PositiveState,
        [DisplayName("負面狀態")]
        NegativeState,
        [DisplayName("解放狀態")]
        LiberatedState,
        [DisplayName("限制狀態")]
        RestrictedState
    }

    /// <summary>
    /// A battle event handler receives the single WuxiaUnit the event concerns.
    /// </summary>
    public delegate void BattleEventHandler(WuxiaUnit unit);

    /// <summary>
    /// Liberated states run from 300001 to 300011 in steps of one. The state enums' ranges don't
    /// overlap, so a raw number names one enum only; for example, 300004 can only be
    /// Force_Critical.
    /// </summary>
    public enum BattleLiberatedState
    {
        [DisplayName("必定命中")]
        Force_Hit = 300001,
        [DisplayName("必定反擊")]
        Force_Counter = 300002,
        [DisplayName("必定閃避")]
        Force_Dodge = 300003,
        [DisplayName("必定爆擊")]
        Force_Critical = 300004,
        [DisplayName("必定招架")]
        Force_Parry = 300005,
        [DisplayName("一擊必殺")]
        One_Shot = 300006,
        [DisplayName("霸體")]
        Invincibility = 300007,
        [DisplayName("真氣無限")]
        No_Consumption = 300008,
        [DisplayName("無限行動")]
        InfiniteAction = 300009,
        [DisplayName("再次移動")]
        MoveAgain = 300010,
        [DisplayName("無冷卻時間")]
        No_CoolDown = 300011
    }

    /// <summary>
    /// Negative states fill 200001 to 200014, one number each, with no gaps.
    /// </summary>
    public enum BattleNegativeState
    {
        [DisplayName("外傷")]
        Injury = 200001,
        [DisplayName("流血")]
        Bleeding = 200002,
        [DisplayName("內傷")]
        Internal_Injury = 200003,
        [DisplayName("散功")]
        Enervation = 200004,
        [DisplayName("錯骨")]
        Dislocation = 200005,
        [DisplayName("破甲")]
        Vulnerability = 200006,
        [DisplayName("灼傷")]
        Burn = 200007,
        [DisplayName("寒傷")]
        Frostbite = 200008,
        [DisplayName("中毒")]
        Poison = 200009,
        [DisplayName("迷茫")]
        Confusion = 200010,
        [DisplayName("震懾")]
        Shock = 200011,
        [DisplayName("脫力")]
        Exhaustion = 200012,
        [DisplayName("縛身")]
        Bind = 200013,
        [DisplayName("目眩")]
        Dazzle = 200014
    }

    /// <summary>
    /// Positive states fill 100001 to 100020 without gaps. Parry here is the state 100017, which is
    /// distinct from BattleProperty.Parry, the stat at 4080.
    /// </summary>
    public enum BattlePositiveState
    {
        [DisplayName("聚氣")]
        Regeneration = 100001,
        [DisplayName("凝神")]
        Rejuvenation = 100002,
        [DisplayName("歸元")]
        Invigoration = 100003,
        [DisplayName("化氣")]
        Vitalization = 100004,
        [DisplayName("小周天流轉")]
        Microcosmic_Orbit = 100005,
        [DisplayName("大周天流轉")]
        Macrocosmic_Orbit = 100006,
        [DisplayName("驅除")]
        Repel = 100007,
        [DisplayName("強攻")]
        Onslaught = 100008,
        [DisplayName("堅守")]
        Guard = 100009,
        [DisplayName("識破")]
        Perception = 100010,
        [DisplayName("專注")]
        Concentration = 100011,
        [DisplayName("卸勁")]
        Blockade = 100012,
        [DisplayName("迅捷")]
        Evasion = 100013,
        [DisplayName("飛步")]
        Light_Step = 100014,
        [DisplayName("洞察")]
        Insight = 100015,
        [DisplayName("集中")]
        Focus = 100016,
        [DisplayName("格擋")]
        Parry = 100017,
        [DisplayName("敏捷")]
        Agility = 100018,
        [DisplayName("隼目")]
        Eagle_Vision = 100019,
        [DisplayName("精準")]
        Accuracy = 100020
    }

    /// <summary>
    /// Values fall into blocks by thousands: 4xxx base stats, 5001 element, 6xxx rates, 7xxx
    /// attacker damage, 8xxx defender damage and 9xxx special effects. The text before '/' in each
    /// DisplayName is shared by its block. Hit, at 4065, sits between Defense and Dodge, off the
    /// step of 10.
    /// </summary>
    public enum BattleProperty
    {
        [DisplayName("基礎戰鬥屬性/氣血目前值")]
        HP = 4010,
        [DisplayName("基礎戰鬥屬性/氣血最大值")]
        Max_HP = 4020,
        [DisplayName("基礎戰鬥屬性/內力目前值")]
        MP = 4030,
        [DisplayName("基礎戰鬥屬性/內力最大值")]
        Max_MP = 4040,
        [DisplayName("基礎戰鬥屬性/攻擊力")]
        Attack = 4050,
        [DisplayName("基礎戰鬥屬性/防禦力")]
        Defense = 4060,
        [DisplayName("基礎戰鬥屬性/命中值")]
        Hit = 4065,
        [DisplayName("基礎戰鬥屬性/閃避值")]
        Dodge = 4070,
        [DisplayName("基礎戰鬥屬性/招架值")]
        Parry = 4080,
        [DisplayName("基礎戰鬥屬性/暴擊值")]
        Critical = 4090,
        [DisplayName("基礎戰鬥屬性/反擊值")]
        Counter = 4100,
        [DisplayName("基礎戰鬥屬性/移動數")]
        Move = 4110,
        [DisplayName("基礎戰鬥屬性/功體")]
        Element = 5001,
        [DisplayName("機率/命中率")]
        Hit_Rate = 6001,
        [DisplayName("機率/閃避率")]
        Dodge_Rate = 6002,
        [DisplayName("機率/招架率")]
        Parry_Rate = 6003,
        [DisplayName("機率/暴擊率")]
        Critical_Rate = 6004,
        [DisplayName("機率/反擊率")]
        Counter_Rate = 6005,
        [DisplayName("增傷/攻擊者暴擊增傷")]
        Critical_Damage_Add = 7001,
        [DisplayName("增傷/攻擊者背襲增傷")]
        Back_Attack_Damage_Add = 7002,
        [DisplayName("增傷/攻擊者側襲增傷")]
        Side_Attack_Damage_Add = 7003,
        [DisplayName("增傷/攻擊者傷害增傷")]
        Attack_Damage_Add = 7004,
        [DisplayName("增傷/攻擊者傷害減傷")]
        Attack_Damage_Sub = 7005,
        [DisplayName("增傷/攻擊者相剋增傷")]
        Attack_Weak_Add = 7006,
        [DisplayName("減傷/防禦者招架減傷")]
        Parry_Damage_Sub = 8001,
        [DisplayName("減傷/防禦者背襲減傷")]
        Back_Defend_Damage_Sub = 8002,
        [DisplayName("減傷/防禦者側襲減傷")]
        Side_Defend_Damage_Sub = 8003,
        [DisplayName("減傷/防禦者傷害增傷")]
        Defend_Damage_Add = 8004,
        [DisplayName("減傷/防禦者傷害減傷")]
        Defend_Damage_Sub = 8005,
        [DisplayName("減傷/防禦者相剋減傷")]
        Defend_Weak_Sub = 8006,
        [DisplayName("減傷/防禦者反擊增傷")]
        Defend_Counter_Add = 8007,
        [DisplayName("特殊效果/反傷")]
        DamageBack = 9001,
        [DisplayName("特殊效果/使用技能時MP額外消耗")]
        Skill_MP_Expend = 9002,
        [DisplayName("特殊效果/使用技能時HP額外消耗")]
        Skill_HP_Expend = 9003,
        [DisplayName("特殊效果/HP或MP消耗額外的增傷")]
        HPMP_Damage_Add = 9004,
        [DisplayName("特殊效果/HP傷害轉MP的HP減傷比")]
        HP_Change_MP_OF_HP_Ratio = 9005,
        [DisplayName("特殊效果/HP傷害轉MP的MP消耗比")]
        HP_Change_MP_OF_MP_Ratio = 9006,
        [DisplayName("特殊效果/吸血")]
        Damage_HP_Recover = 9007,
        [DisplayName("特殊效果/吸魔")]
        Damage_MP_Recover = 9008,
        [DisplayName("特殊效果/反擊距離")]
        Counter_Range = 9009,
        [DisplayName("特殊效果/援護反擊")]
        Support_Counter = 9010,
        [DisplayName("特殊效果/追擊距離")]
        Pursuit_Range = 9011,
        [DisplayName("特殊效果/追擊攻擊")]
        Pursuit_Attack = 9012
    }

    /// <summary>
    /// Restricted states fill 400001 to 400010 without gaps.
    /// </summary>
    public enum BattleRestrictedState
    {
        [DisplayName("無法反擊")]
        No_Counter = 400001,
        [DisplayName("無法閃避")]
        No_Dodge = 400002,
        [DisplayName("無法爆擊")]
        No_Critical = 400003,
        [DisplayName("無法招架")]
        No_Parry = 400004,
        [DisplayName("斷筋")]
        Crippled = 400005,
        [DisplayName("暈眩")]
        Daze = 400006,
        [DisplayName("封技")]
        Seal = 400007,
        [DisplayName("氣滯")]
        Dyspnea = 400008,
        [DisplayName("恐懼")]
        Fear = 400009,
        [DisplayName("定身")]
        Immobility = 400010
    }

    /// <summary>
    /// Normal is 0, so a cell with no mark set reads as Normal.
    /// </summary>
    public enum CellMarkType
    {
        Normal,
        UnWalkable,
        PutUnit,
        WalkRange,
        WalkPath,
        Highlighted,
        AbilityRange,
        AbilityTarget
    }

    /// <summary>
    /// The values are Front 0, Side 1 and Back 2. Side and Back share their wording with the side
    /// and back damage properties 7002/7003 and 8002/8003.
    /// </summary>
    public enum DamageDirection
    {
        Front,
        Side,
        Back
    }

    /// <summary>
    /// With no access modifier, IBattleAI is internal to its assembly. Current holds a unit, and
    /// Evaluate takes a list of cells and returns an AICheckInfo from the battle state machine's
    /// namespace.
    /// </summary>
    interface IBattleAI
    {
        WuxiaUnit Current { set; get; }

        Fenratro.FSM.Battle.AICheckInfo Evaluate(System.Collections.Generic.List<WuxiaCell> moveInRange);

        /// <summary>
        /// GetUseCondition receives a unit together with a list of enemy units and answers with a
        /// bool.
        /// </summary>
        bool GetUseCondition(WuxiaUnit unit, List<WuxiaUnit> enemyList);
    }

    /// <summary>
    /// Process is the only member that returns a Task and can be awaited; the other four calls are
    /// synchronous.
    /// </summary>
    public interface IBattleProcessStrategy
    {
        System.Threading.Tasks.Task Process(BattleEventArgs e);

        void OnEffectPostProcess(Fenratro.Events.EffectEventArgs e);

        void HitTarget(bool isLastNode);

        void SkillMove(Fenratro.Events.BattlMoveEventArgs e);

        void PushOrChatch(Fenratro.Events.BattleCatchEventArgs e);
    }

    /// <summary>
    /// A unit state has three calls, OnEnable, OnDisable and Update, all without arguments.
    /// </summary>
    public interface IUnitState
    {
        void OnEnable();

        void OnDisable();

        void Update();
    }

    /// <summary>
    /// This interface is internal. GenerateGrid comes in two overloads: one with no input, and one
    /// that takes a BattleGrid.
    /// </summary>
    interface IWuxiaBattleGrid
    {
        void GenerateGrid();

        void GenerateGrid(Fenratro.Data.BattleGrid map);
    }

    /// <summary>
    /// Takes any number of arguments through params object[] and returns a MoonSharp DynValue,
    /// MoonSharp's type for a Lua value.
    /// </summary>
    public delegate MoonSharp.Interpreter.DynValue LuaBattleEventHandler(params object[] args);

    /// <summary>
    /// Each constant's value is the same text as its own name, so nameof(MessageId.X) and
    /// MessageId.X are equal strings.
    /// </summary>
    public static class MessageId
    {
        public const string Poisoned = "Poisoned";
        public const string Sealed = "Sealed";
        public const string APRecovery = "APRecovery";
        public const string Wounded = "Wounded";
        public const string AP = "AP";
        public const string MsgBeginBattle = "MsgBeginBattle";
        public const string MsgEndBattle = "MsgEndBattle";
        public const string MsgBeginTurn = "MsgBeginTurn";
        public const string MsgEndTurn = "MsgEndTurn";
        public const string MsgBeginUnit = "MsgBeginUnit";
        public const string MsgEndUnit = "MsgEndUnit";
        public const string MsgCounterAttackNotFound = "MsgCounterAttackNotFound";
        public const string MsgCounterAttack = "MsgCounterAttack";
        public const string MsgPleaseSelectAvaliableTarget = "MsgPleaseSelectAvaliableTarget";
        public const string MsgUnavaliableBlinkPosition = "MsgUnavaliableBlinkPosition";
        public const string MsgTargetTooFar = "MsgTargetTooFar";
        public const string MsgUseSkill = "MsgUseSkill";
        public const string MsgUnitDead = "MsgUnitDead";
        public const string MsgReduceDueTo = "MsgReduceDueTo";
        public const string MsgAddDueTo = "MsgAddDueTo";
        public const string MsgAddProp = "MsgAddProp";
        public const string MsgReduceHPDueToInjured = "MsgReduceHPDueToInjured";
        public const string MsgUnitDeadDueToInjured = "MsgUnitDeadDueToInjured";
        public const string MsgReduceHPDueToWounded = "MsgReduceHPDueToWounded";
        public const string MsgUnitDeadDueToWounded = "MsgUnitDeadDueToWounded";
        public const string MsgRaiseComboAttack = "MsgRaiseComboAttack";
        public const string MsgUnitDodge = "MsgUnitDodge";
        public const string MsgResetRelease = "MsgResetRelease";
        public const string MsgReceiveDamage = "MsgReceiveDamage";
        public const string MsgReceiveCriticalDamage = "MsgReceiveCriticalDamage";
        public const string MsgReceiveHeal = "MsgReceiveHeal";
        public const string MsgResetCounterAttack = "MsgResetCounterAttack";
        public const string MsgGainDebuffDueToTrick = "MsgGainDebuffDueToTrick";
        public const string MsgGainProperty = "MsgGainProperty";
        public const string MsgAPNotEnough = "MsgAPNotEnough";
        public const string MsgMPNotEnough = "MsgMPNotEnough";
        public const string MsgCurrentProperty = "MsgCurrentProperty";
        public const string MsgLaunch = "MsgLaunch";
        public const string MsgHaveNot = "MsgHaveNot";
        public const string MsgCounterAttackFail = "MsgCounterAttackFail";
    }

    /// <summary>
    /// Normal is 0, the value a message type has when none is set.
    /// </summary>
    public enum MessageType
    {
        Normal,
        Heal,
        Poison,
        Therapy,
        CritNumber,
        Crit,
        CounterAttack,
        Parry,
        Dodge,
        Dizzi,
        Weak,
        Pursuit,
        Support,
        Invincibility,
        Restrict,
        Miss,
        MPUp,
        MPDown
    }

    /// <summary>
    /// Twelve properties in three blocks of four: 10xx, 20xx and 30xx, each stepping by 10. The
    /// values equal CharacterUpgradableProperty's member for member, so a number converts between
    /// the two enums unchanged.
    /// </summary>
    public enum NurturanceProperty
    {
        [DisplayName("四維/力量等級")]
        Str = 1010,
        [DisplayName("四維/體質等級")]
        Vit = 1020,
        [DisplayName("四維/靈巧等級")]
        Dex = 1030,
        [DisplayName("四維/精神等級")]
        Spi = 1040,
        [DisplayName("四軸/爽朗等級")]
        Vibrant = 2010,
        [DisplayName("四軸/修養等級")]
        Cultivated = 2020,
        [DisplayName("四軸/堅毅等級")]
        Resolute = 2030,
        [DisplayName("四軸/膽識等級")]
        Brave = 2040,
        [DisplayName("四藝/琴藝等級")]
        Zither = 3010,
        [DisplayName("四藝/棋藝等級")]
        Chess = 3020,
        [DisplayName("四藝/書藝等級")]
        Calligraphy = 3030,
        [DisplayName("四藝/畫藝等級")]
        Painting = 3040
    }
}

namespace Fenratro.Controller
{
    /// <summary>
    /// Up is 0, so default(Direction) is Up rather than a neutral value.
    /// </summary>
    public enum Direction
    {
        Up,
        Down,
        Left,
        Right
    }

    /// <summary>
    /// A Key arrives as down, up or held. The two sticks and the D-pad report a Vector2, and the
    /// third axis reports a single float.
    /// </summary>
    public interface IControllable
    {
        void OnKeyDown(Key key);
        void OnKeyUp(Key key);
        void OnKeyHeld(Key key);
        void OnRightAxisMove(Vector2 axis);
        void OnLeftAxisMove(Vector2 axis);
        void OnDPadAxisMove(Vector2 axis);
        void OnThirdAxisMove(float axis);
    }

    /// <summary>
    /// Keyboard is 0 and therefore the default.
    /// </summary>
    public enum InputType
    {
        Keyboard,
        Joystick,
    }

    /// <summary>
    /// None is 0. Each stick has a whole-axis key followed by its four directions, so a stick's
    /// direction keys sit at its axis value plus 1 to 4; for example, RightAxis is 6 and
    /// RightAxisLeft is 9.
    /// </summary>
    public enum Key
    {
        None,
        LeftAxis,
        LeftAxisUp,
        LeftAxisDown,
        LeftAxisLeft,
        LeftAxisRight,
        RightAxis,
        RightAxisUp,
        RightAxisDown,
        RightAxisLeft,
        RightAxisRight,
        DPadUp,
        DPadDown,
        DPadLeft,
        DPadRight,
        X,
        Y,
        Submit,
        Cancel,
        LB,
        RB,
        LT,
        RT,
        Menu,
        Home,
    }
}

namespace Fenratro.Creator
{
    /// <summary>
    /// INCREMENT is 0 and DOUBLE is 1.
    /// </summary>
    public enum PoolInflationType
    {
        INCREMENT,
        DOUBLE
    }
}

namespace Fenratro.Data
{
    /// <summary>
    /// Addition is 0, so default(Algorithm) is Addition. The members follow the order + - * /.
    /// </summary>
    public enum Algorithm
    {
        [DisplayName("加")]
        Addition,
        [DisplayName("減")]
        Subtraction,
        [DisplayName("乘")]
        Multiplication,
        [DisplayName("除")]
        Division
    }

    /// <summary>
    /// Values step by 100 through a battle. The AI turn events take 210 and 510, just after the
    /// turn events 200 and 500, and the two lua entries sit apart at 3000 and 3001.
    /// </summary>
    public enum BattleEventToggleTime
    {
        [DisplayName("戰鬥開始")]
        BeginBattle = 100,
        [DisplayName("回合開始")]
        BeginTurn = 200,
        [DisplayName("AI回合開始")]
        BeginAITurn = 210,
        [DisplayName("部隊開始")]
        BeginUnit = 300,
        [DisplayName("部隊結束")]
        EndUnit = 400,
        [DisplayName("回合結束")]
        EndTurn = 500,
        [DisplayName("AI回合結束")]
        EndAITurn = 510,
        [DisplayName("戰鬥結束")]
        EndBattle = 600,
        [DisplayName("部隊攻擊前")]
        BeforeAttack = 700,
        [DisplayName("部隊攻擊後")]
        AfterAttack = 800,
        [DisplayName("部隊閃避後")]
        UnitDoge = 900,
        [DisplayName("部隊爆擊後")]
        UnitCrit = 1000,
        [DisplayName("部隊死亡前")]
        BeforeDead = 1100,
        [DisplayName("部隊死亡後")]
        AfterDead = 1200,
        [DisplayName("結束移動")]
        EndMove = 1300,
        [DisplayName("加入buffer時")]
        BufferAdd = 1400,
        [DisplayName("移除buffer時")]
        BufferRemove = 1500,
        [DisplayName("主角切換功體")]
        PlayerChangeElement = 1600,
        [DisplayName("lua/1")]
        BeforeDamage = 3000,
        [DisplayName("lua/2")]
        AfterDamage = 3001,
    }

    public enum BookTab
    {
        [DisplayName("武學")]
        MartialArtsBook,
        [DisplayName("心法")]
        MantraBook,
        [DisplayName("雜學")]
        MixedStudy
    }

    /// <summary>
    /// The Other_ members Catch, Knockback and Charge come after the three property and aura
    /// effects, at 3 to 5.
    /// </summary>
    public enum BufferEffectType
    {
        [DisplayName("(效果)戰鬥屬性提升")]
        BattleProperty,
        [DisplayName("(效果)累進自身戰鬥屬性")]
        ProgressiveBattleProperty,
        [DisplayName("(效果)光環類型")]
        BafferAuraEffect,
        [DisplayName("(效果)擒拿")]
        Other_Catch,
        [DisplayName("(效果)擊退")]
        Other_Knockback,
        [DisplayName("(效果)衝鋒")]
        Other_Charge
    }

    /// <summary>
    /// Zero to Four have the values 0 to 4, so the int of each member is the number in its name.
    /// </summary>
    public enum BufferOrder
    {
        Zero,
        One,
        Two,
        Three,
        Four
    }

    /// <summary>
    /// None, at 0, is the unclassified default.
    /// </summary>
    public enum BufferOriented
    {
        [DisplayName("未分類")]
        None,
        [DisplayName("正面 (增益)")]
        Positive,
        [DisplayName("負面 (減益)")]
        Negative
    }

    /// <summary>
    /// SelfAndParty, at 2, is a member of its own, not a combination of Self and Party; the enum is
    /// not a flags type.
    /// </summary>
    public enum BufferTargetType
    {
        [DisplayName("自身")]
        Self,
        [DisplayName("隊友")]
        Party,
        [DisplayName("自身跟隊友")]
        SelfAndParty,
        [DisplayName("敵人")]
        Enemy
    }

    /// <summary>
    /// This is a separate number space from BattleEventToggleTime: BeginTurn is 30 here and 200
    /// there, so equal names do not have equal values. Most steps are 10, with 221 and 222 after
    /// DuringCounter and 245 before AfterMove.
    /// </summary>
    public enum BufferTiming
    {
        [DisplayName("回合開始")]
        BeginTurn = 30,
        [DisplayName("回合結束")]
        EndTurn = 40,
        [DisplayName("部隊開始")]
        BeginUnit = 110,
        [DisplayName("部隊結束")]
        EndUnit = 120,
        [DisplayName("部隊死亡前")]
        BeforeDead = 130,
        [DisplayName("部隊死亡後")]
        AfterDead = 140,
        [DisplayName("部隊攻擊前")]
        BeforeAttack = 150,
        [DisplayName("部隊攻擊後")]
        AfterAttack = 160,
        [DisplayName("部隊受擊前")]
        BeforeDefend = 170,
        [DisplayName("部隊受擊後")]
        AfterDefend = 180,
        [DisplayName("部隊爆擊時")]
        DuringCritical = 190,
        [DisplayName("部隊閃避時")]
        DuringDodge = 200,
        [DisplayName("部隊招架時")]
        DuringParry = 210,
        [DisplayName("部隊反擊時")]
        DuringCounter = 220,
        [DisplayName("部隊側襲時")]
        DuringSideAttack = 221,
        [DisplayName("部隊背襲時")]
        DuringBackAttack = 222,
        [DisplayName("加入buffer時")]
        BufferAdd = 230,
        [DisplayName("移除buffer時")]
        BufferRemove = 240,
        [DisplayName("部隊移動前")]
        BeforeMove = 245,
        [DisplayName("部隊移動後")]
        AfterMove = 250,
        [DisplayName("主角切換功體")]
        PlayerChangeElement = 1001
    }

    /// <summary>
    /// Same numbers as BattleProperty's base block from 4010 to 4110, plus Affiliation at 4120 and
    /// Contribution at 4130, which BattleProperty lacks.
    /// </summary>
    public enum CharacterProperty
    {
        [DisplayName("氣血目前值")]
        HP = 4010,
        [DisplayName("氣血最大值")]
        Max_HP = 4020,
        [DisplayName("內力目前值")]
        MP = 4030,
        [DisplayName("內力最大值")]
        Max_MP = 4040,
        [DisplayName("攻擊力")]
        Attack = 4050,
        [DisplayName("防禦力")]
        Defense = 4060,
        [DisplayName("命中值")]
        Hit = 4065,
        [DisplayName("閃避值")]
        Dodge = 4070,
        [DisplayName("招架值")]
        Parry = 4080,
        [DisplayName("暴擊值")]
        Critical = 4090,
        [DisplayName("反擊值")]
        Counter = 4100,
        [DisplayName("移動數")]
        Move = 4110,
        [DisplayName("陣營傾向")]
        Affiliation = 4120,
        [DisplayName("對俠隱閣貢獻度")]
        Contribution = 4130
    }

    /// <summary>
    /// Same values as Battle.NurturanceProperty, twelve members in steps of 10 within each block.
    /// </summary>
    public enum CharacterUpgradableProperty
    {
        [DisplayName("力量等級")]
        Str = 1010,
        [DisplayName("體質等級")]
        Vit = 1020,
        [DisplayName("靈巧等級")]
        Dex = 1030,
        [DisplayName("精神等級")]
        Spi = 1040,
        [DisplayName("爽朗")]
        Vibrant = 2010,
        [DisplayName("修養")]
        Cultivated = 2020,
        [DisplayName("堅毅")]
        Resolute = 2030,
        [DisplayName("膽識")]
        Brave = 2040,
        [DisplayName("琴")]
        Zither = 3010,
        [DisplayName("棋")]
        Chess = 3020,
        [DisplayName("書")]
        Calligraphy = 3030,
        [DisplayName("畫")]
        Painting = 3040
    }

    /// <summary>
    /// Keeps the four 10xx entries and adds Sum at 1050, continuing the step of 10 after Spi at
    /// 1040.
    /// </summary>
    public enum CharacterUpgradablePropertyTable
    {
        [DisplayName("力量等級")]
        Str = 1010,
        [DisplayName("體質等級")]
        Vit = 1020,
        [DisplayName("靈巧等級")]
        Dex = 1030,
        [DisplayName("精神等級")]
        Spi = 1040,
        [DisplayName("四維總和")]
        Sum = 1050
    }

    /// <summary>
    /// Explicit values 0 to 6, with None at 0 as the default.
    /// </summary>
    public enum ClickType
    {
        [DisplayName("無")]
        None = 0,
        [DisplayName("進入")]
        Enter = 1,
        [DisplayName("對話")]
        Talk = 2,
        [DisplayName("使用")]
        Use = 3,
        [DisplayName("查看")]
        Examine = 4,
        [DisplayName("修煉")]
        Practice = 5,
        [DisplayName("研讀")]
        Study = 6
    }

    /// <summary>
    /// Damage is 0, so a default DamageType is Damage.
    /// </summary>
    public enum DamageType
    {
        [DisplayName("傷害")]
        Damage,
        [DisplayName("治癒")]
        Heal,
        [DisplayName("招換")]
        Summon,
        [DisplayName("正面狀態")]
        Buff,
        [DisplayName("負面狀態")]
        Debuff,
        [DisplayName("暗器傷害")]
        Throwing,
        [DisplayName("轉換功體")]
        ChangeElement,
        [DisplayName("MP恢復")]
        MpRecover
    }

    /// <summary>
    /// None is 0, followed by the five elements at 1 to 5 in declaration order.
    /// </summary>
    public enum Element
    {
        [DisplayName("無")]
        None,
        [DisplayName("金")]
        Metal,
        [DisplayName("木")]
        Wood,
        [DisplayName("水")]
        Water,
        [DisplayName("火")]
        Fire,
        [DisplayName("土")]
        Earth
    }

    /// <summary>
    /// The first six emotions take 0 to 5 and the three big ones 101 to 103, so any value above 100
    /// belongs to the big set.
    /// </summary>
    public enum EmotionType
    {
        [DisplayName("一般")]
        General = 0,
        [DisplayName("喜悅")]
        Happy = 1,
        [DisplayName("不悅")]
        Unhappy = 2,
        [DisplayName("悲傷")]
        Sad = 3,
        [DisplayName("驚訝")]
        Surprised = 4,
        [DisplayName("害羞")]
        Shy = 5,
        [DisplayName("大喜")]
        OverjoyedBig = 101,
        [DisplayName("大驚")]
        ShockedBig = 102,
        [DisplayName("大怒")]
        MadBig = 103
    }

    /// <summary>
    /// The values start at 1, so default(EquipType), which is 0, matches no member.
    /// </summary>
    public enum EquipType
    {
        [DisplayName("裝備武器欄")]
        Weapon = 1,
        [DisplayName("裝備防具欄")]
        Cloth = 2,
        [DisplayName("裝備飾品欄")]
        Jewelry = 3
    }

    /// <summary>
    /// Declared Medium, Top, Special, with the values 0, 1, 2 in that order.
    /// </summary>
    public enum EvaluationLevel
    {
        [DisplayName("中")]
        Medium,
        [DisplayName("上")]
        Top,
        [DisplayName("特")]
        Special
    }

    public enum EvaluationPoint
    {
        [DisplayName("A")]
        A,
        [DisplayName("B")]
        B,
        [DisplayName("C")]
        C
    }

    /// <summary>
    /// None is 0, so a cube type that was never set reads as None.
    /// </summary>
    public enum EventCubeType
    {
        None,
        EventCube,
        MouseEventCube
    }

    public enum ExteriorColumn
    {
        SurName,
        Name,
        Nickname,
        FullShotProtrait,
        Description
    }

    /// <summary>
    /// None is -1 and Player is 0, so the four factions take 0 to 3 and Count equals 4, their
    /// number.
    /// </summary>
    public enum Faction
    {
        None = -1,
        [DisplayName("玩家陣營")]
        Player,
        [DisplayName("敵方AI陣營")]
        Enemy,
        [DisplayName("玩家AI陣營")]
        Teamofplayer,
        [DisplayName("中立AI陣營")]
        Single,
        Count,
    }

    /// <summary>
    /// Manual is 0, the default save type.
    /// </summary>
    public enum GameSaveType
    {
        Manual,
        Auto
    }

    /// <summary>
    /// All, at 4, is a member of its own after the four kinds.
    /// </summary>
    public enum Gender
    {
        [DisplayName("男性")]
        Male,
        [DisplayName("女性")]
        Female,
        [DisplayName("小孩")]
        Kind,
        [DisplayName("動物")]
        Animal,
        [DisplayName("全部")]
        All
    }

    public enum Grade
    {
        [DisplayName("基礎")]
        Basis,
        [DisplayName("進階")]
        Advanced
    }

    /// <summary>
    /// The resource provider and data provider arrive as parameters of the hook.
    /// </summary>
    public interface IAfterItemParse
    {
        void OnAfterItemParse(Fenratro.Resource.IResourceProvider res, IDataProvider data);
    }

    /// <summary>
    /// Id and CurrentReadTime are read-only here; only Item can be set through the interface.
    /// </summary>
    public interface IBook
    {
        Book Item { get; set; }

        string Id { get; }

        int CurrentReadTime { get; }
    }
}
