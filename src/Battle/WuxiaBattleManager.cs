/*
 * Runs one hex-grid battle. InitBattle loads the battle area and its map, initializes the grid,
 * unit, player, schedule and win/lose components, subscribes handlers to the state machine's
 * BattleEvent and to four global post-process events, and creates one strategy per kind of action.
 * The Create*Event methods turn chosen skills into event args and queue them. Process then drains
 * that queue in order, awaiting the matching strategy and recording it in currentProcess so that
 * post-process callbacks raised meanwhile are sent to it. The rest are grid queries, a path
 * search, unit lookups, event and exit cell bookkeeping and presentation helpers, and all of them
 * rely on the state InitBattle sets.
 */
using Fenratro.Data;
using Fenratro.Events;
using Fenratro.FSM.Battle;
using Fenratro.Hexagon;
using Fenratro.Resource;
using Fenratro.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Fenratro.Battle
{
    
    public class WuxiaBattleManager : MonoBehaviour
    {
        /// <summary>
        /// Set to true by InitBattle; nothing in this class sets it back to false.
        /// </summary>
        public bool InBattle = false;
        public string BattleID;
        public BattleStateMachine BattleFSM;

        public WuxiaBattleGrid GridGenerator;
        public WuxiaBattleUnit UnitGenerator;
        public WuxiaBattlePlayer PlayerGenerator;

        public WuxiaBattleSchedule BattleSchedule;

        public WuxiaBattleWinLose BattleWinLose;

        public WuxiaBattleCursor BattleCursor;

        /// <summary>
        /// First-in, first-out list of pending actions, filled by the Create*Event methods and
        /// emptied by Process. Because Process checks Count again after each await, events queued
        /// while one is running are handled in the same call.
        /// </summary>
        private Queue<BattleEventArgs> battleEventQueue = new Queue<BattleEventArgs>();

        /// <summary>
        /// InitBattle replaces this list. AddExitCell and RemoveExitCell keep it in step with each
        /// cell's IsExit flag.
        /// </summary>
        public List<int> ExitCells { get; private set; } = new List<int>();

        /// <summary>
        /// Kept in step with each cell's IsEvent flag by AddEventCell and RemoveEventCell. Unlike
        /// ExitCells, InitBattle does not reset it.
        /// </summary>
        public List<int> EventCells { get; private set; } = new List<int>();

        /// <summary>
        /// One entry for each of the five elements, each mapping to a (weekness, strength) pair
        /// that is read as stored. For example, Metal maps to (Wood, Fire).
        /// </summary>
        public EnumArray<Element, (Element weekness, Element strength)> ElementTable = new EnumArray<Element, (Element weekness, Element strength)>
        {
            { Element.Metal,    (Element.Wood,  Element.Fire) },
            { Element.Wood,     (Element.Earth, Element.Metal) },
            { Element.Earth,    (Element.Water, Element.Wood) },
            { Element.Water,    (Element.Fire,  Element.Earth) },
            { Element.Fire,     (Element.Metal, Element.Water) }
        };

        public bool IsShowSkill = true;
        public bool IsShowSpecial = true;
        public bool IsShowItem = true;

        public IResourceProvider Resource
        {
            get;
            private set;
        }

        public BattleArea BattleArea
        {
            get;
            private set;
        }

        /// <summary>
        /// One strategy per kind of action. InitBattle builds each of them with this manager, the
        /// data provider and the resource provider.
        /// </summary>
        private IBattleProcessStrategy attackProcess;
        private IBattleProcessStrategy counterProcess;
        private IBattleProcessStrategy healProcess;
        private IBattleProcessStrategy buffProcess;
        private IBattleProcessStrategy summonProcess;
        private IBattleProcessStrategy changeElementProcess;

        /// <summary>
        /// The strategy Process most recently picked. It stays null until Process handles its first
        /// matching event, so the four forwarding handlers below expect post-process events to
        /// arrive only while or after an action is processed.
        /// </summary>
        private IBattleProcessStrategy currentProcess;

        public int ExtraExp
        {
            get; set;
        }

        private Data.IDataProvider data;

        public bool isShowZoc = false;
        //===資料回傳
        private Action<BillborardArg> billborard;

        /// <summary>
        /// Passes the argument to the callback given to InitBattle. It does nothing if InitBattle
        /// has not run or was given null.
        /// </summary>
        public void SendBillborard(BillborardArg arg)
        {
            billborard?.Invoke(arg);
        }

        private string wintip;
        private string losetip;
        //======初始化========
        public void InitBattle(BattleStateMachine bsm, string battleID, Data.IDataProvider data, Resource.IResourceProvider resource, Action<BillborardArg> billborardAction)
        {
            // The order of these steps matters. BattleFSM must be assigned before SetWinTip and
            // SetLoseTip, which read BattleFSM.UI. BattleSchedule must be initialized before its
            // WinTip and LoseTip are read.
            this.billborard = billborardAction;

            this.data = data;

            Resource = resource;

            InBattle = true;

            // Only the exit cells are cleared for the new battle. EventCells keeps whatever it
            // held.
            ExitCells = new List<int>();

            BattleFSM = bsm;

            // The battle area found by battleID names the map, and that map's BattleGrid is what
            // the grid is built from.
            BattleArea = data.Get<BattleArea>(battleID);
            string mapID = BattleArea.BattleMap;
            //------地圖生成------
            BattleGrid battleGrid = data.Get<BattleGrid>(mapID);
            GridGenerator.Initialized(this);
            //建立地圖
            GridGenerator.GenerateGrid(battleGrid);

            //-----單位生成-----
            UnitGenerator.Initialized(this);
            // Once this is set up, every unit the UnitGenerator creates triggers a refresh of the
            // player's deployed party list through OnRefreshPlayer.
            PlayerGenerator.Initialized(this);
            //每次生成單位後更新出場隊員清單
            UnitGenerator.OnRefreshPlayer += PlayerGenerator.RefreshPlayer;

            //------ 時間軸------ 
            BattleSchedule.Initialized(this);
            // Multicast delegates run in the order they were added. Each BattleEvent therefore
            // runs the schedule's actions first, then the win/lose check, then each unit's
            // OnBattleEvent.
            bsm.BattleEvent += BattleSchedule.DoAction;

            // SetWinTip runs first and pushes both tips, so at that moment the lose tip is still
            // whatever losetip held before. SetLoseTip then pushes the complete pair.
            SetWinTip(BattleSchedule.BattleSchedule.WinTip);
            SetLoseTip(BattleSchedule.BattleSchedule.LoseTip);

            BattleWinLose.Initialized(this);
            bsm.BattleEvent += BattleWinLose.CheckWinLose;
            bsm.BattleEvent += OnUnitsBattleEvent;

            //------ 战斗效果 ------
            Game.Event.EffectHandler.EffectPostProcess += OnEffectPostProcess;
            // These global subscriptions are removed only in OnDestroy, so each call to InitBattle
            // adds another copy of each handler.
            Game.Event.BattleHitEventHander.BattleHitPostProcess += HitTarget;
            Game.Event.BattleMoveEventHander.BattleMovePostProcess += SkillMove;
            Game.Event.BattleCatahEventHander.BattleCatahPostProcess += PushOrChatah;

            // If the area names no music, a default battle track is used. The second argument
            // passed to ChangeMusic is 2f.
            string musicName = (BattleArea.MusicName).IsNullOrEmpty() ? "In_battle_01.wav" : BattleArea.MusicName;
            Game.MusicPlayer.ChangeMusic(musicName, 2f);

            //------ 战斗流程处理 ------
            attackProcess = new AttackProcessStrategy(this, data, resource);
            // Strategies are rebuilt on every InitBattle, so they always hold the current data and
            // resource providers.
            counterProcess = new CounterProcessStrategy(this, data, resource);
            healProcess = new HealProcessStrategy(this, data, resource);
            buffProcess = new BuffProcessStrategy(this, data, resource);
            summonProcess = new SummonProcessStrategy(this, data, resource);
            changeElementProcess = new ChangeElementProcessStrategy(this, data, resource);
        }

        /// <summary>
        /// The grid's cells, keyed by the string that HexCoord.GetKey produces.
        /// </summary>
        public Dictionary<string, WuxiaCell> HexInfoList => GridGenerator.HexInfoList;

        /// <summary>
        /// Checks the six hex directions, 0 to 5, and skips any coordinate with no cell. An edge or
        /// corner cell therefore returns fewer than six neighbours. The list follows direction
        /// order and includes cells that cannot be walked on.
        /// </summary>
        public List<WuxiaCell> GetNeighbor(WuxiaCell cell_)
        {
            List<WuxiaCell> output = new List<WuxiaCell>();
            for (int i = 0; i <= 5; i++)
            {
                HexCoord coord = cell_.Coord.NeighborCoord((HexDirtion)i);
                string tileKey = coord.GetKey();

                if (!HexInfoList.ContainsKey(tileKey)) continue;

                WuxiaCell cell = HexInfoList[tileKey];

                output.Add(cell);
            }
            return output;
        }
        /// <summary>
        /// 技能攻擊可以攻擊到對方
        /// </summary>
        /// <param name="skill"></param>
        /// <param name="attacker"></param>
        /// <param name="defender"></param>
        /// <returns></returns>
        public bool IsUnitAttackable(SkillData skill, WuxiaCell attacker, WuxiaCell defender)
        {
            // A skill with no Item can never hit. Line, LineGroup and LineCharge all use the same
            // line check with MinRange and MaxRange, and LineCharge differs only by passing false
            // as the last argument. Fan uses only MaxRange. Any TargetArea not listed returns
            // false.
            if (skill.Item == null) return false;

            switch (skill.Item.TargetArea)
            {
                case TargetArea.Line:
                case TargetArea.LineGroup:
                    return GridGenerator.CheckInLineRange(attacker, defender, skill.Item.MinRange, skill.Item.MaxRange, true);
                case TargetArea.LineCharge:
                    return GridGenerator.CheckInLineRange(attacker, defender, skill.Item.MinRange, skill.Item.MaxRange, false);
                case TargetArea.Fan:
                    return GridGenerator.CheckInCone60Range(attacker, defender, skill.Item.MaxRange);
                case TargetArea.Ring:
                case TargetArea.RingGroup:
                    return GridGenerator.CheckInRingRange(attacker, defender, skill.Item.MinRange, skill.Item.MaxRange);
            }

            return false;
        }
        /// <summary>
        /// 抓地圖上所有格子
        /// </summary>
        /// <returns></returns>
        public List<WuxiaCell> GetAllCell() => GridGenerator.GetAllCell();
        /// <summary>
        /// 技能攻擊範圍
        /// </summary>
        /// <param name="start"></param>
        /// <param name="faction"></param>
        /// <param name="range"></param>
        /// <param name="ingoreZoc"></param>
        /// <returns></returns>
        public List<WuxiaCell> GetCellRange(HexCoord start, Faction faction, int range, bool ingoreZoc = false) => GridGenerator.GetCellRange(start, faction, range, ingoreZoc);

        public List<WuxiaCell> GetAllCellList() => GridGenerator.GetAllCellList();


        /// <summary>
        /// 取得驚點途徑的所有點
        /// </summary>
        /// <param name="start_"></param>
        /// <param name="end_"></param>
        /// <param name="range_"></param>
        /// <returns></returns>
        public List<WuxiaCell> GetWalkPath(WuxiaCell start_, WuxiaCell end_, List<WuxiaCell> range_, Faction faction = Faction.None)
        {
            // A best-first search. Each cell is given a priority equal to its hex distance to end_
            // plus its own move cost, with no cost added up along the path. For example, a
            // neighbour 3 cells from the goal with a move cost of 1 is enqueued with 4. A cell is
            // enqueued only when first found, and that first find fixes its predecessor.
            PriorityQueue<WuxiaCell> frontier = new PriorityQueue<WuxiaCell>();
            frontier.Enqueue(start_, 0);
            Dictionary<string, WuxiaCell> predecessors = new Dictionary<string, WuxiaCell>();
            predecessors.Add(start_.Key, null);

            // Holds only the start entry and is never read in this method.
            Dictionary<string, int> costSoFar = new Dictionary<string, int>();
            costSoFar.Add(start_.Key, 0);

            while (frontier.Count != 0)
            {
                var current = frontier.Dequeue();

                // The search stops once end_ is dequeued. Cells still in the frontier are left
                // unexplored.
                if (end_.Key == current.Key)
                {
                    break;
                }

                for (int i = 0; i < 6; i++)
                {
                    string neighbor = current.Coord.NeighborKey((HexDirtion)i);

                    if (!HexInfoList.ContainsKey(neighbor)) continue;

                    if (predecessors.ContainsKey(neighbor)) continue;

                    WuxiaCell walkCell = HexInfoList[neighbor];

                    int dist = HexCoord.Distance(end_.Coord, walkCell.Coord);

                    // A neighbour is skipped if it cannot be walked on, is the start cell, cannot
                    // be crossed by the given faction, or lies outside range_. All four checks
                    // must pass before it is enqueued.
                    if (!walkCell.Walkable) continue;
                    if (start_ == walkCell) continue;
                    if (!walkCell.CanCross(faction)) continue;
                    if (!range_.Contains(walkCell)) continue;

                    if (!predecessors.ContainsKey(walkCell.Key))
                    {
                        frontier.Enqueue(walkCell, dist + walkCell.GetMoveCost(faction));
                        predecessors.Add(walkCell.Key, current);
                    }
                }
            }

            // The path is rebuilt by following predecessors backward from end_, so the list runs
            // from end_ to start_ and contains both. If end_ was never reached it has no
            // predecessor, and the result is just [end_]. If end_ is start_, the result is
            // [start_].
            WuxiaCell cell = end_;
            List<WuxiaCell> path = new List<WuxiaCell>();
            path.Add(cell);

            while (cell != start_)
            {
                if (!predecessors.ContainsKey(cell.Key))
                {
                    break;
                }

                cell = predecessors[cell.Key];
                path.Add(cell);
            }

            return path;
        }

        /// <summary>
        /// Counts units still on the field, since dead units are kept separately in DeadUnits.
        /// </summary>
        public int GetUnitCount(Faction faction) => UnitGenerator.WuxiaUnits.FindAll(u => u.faction == faction).Count;

        public List<WuxiaUnit> GetUnitsById(string id) => UnitGenerator.WuxiaUnits.FindAll(u => u.UnitID == id);


        public int Turn => BattleFSM.Turn;

        /// <summary>
        /// An id containing "party" is read as a party index. For example, "party2" becomes "2",
        /// then index 2, then the unit ID from GetPartyByIndex(2). The prefix is removed by length,
        /// not by position, so "xparty1" becomes "y1" and fails to parse. An index at or beyond
        /// party.Count, or text that is not a number, is logged and reported as not dead.
        /// </summary>
        public bool CheckDead(string id)
        {
            if (id.Contains("party"))
            {
                string partynumber = id.Substring("party".Length, id.Length - "party".Length);
                int number = -1;
                Party party = Game.GameData.Party;
                if (int.TryParse(partynumber, out number))
                {
                    if (number < party.Count)
                    {
                        id = party.GetPartyByIndex(number);
                    }
                    else
                    {
                        // 戰鬥時也許會缺少玩家角色
                        Logger.LogError($"沒有{number}號 隊友");
                        return false;
                    }
                }
                else
                {
                    Logger.LogError($"調整隊友戰鬥人員血量失敗 {id}");
                    return false;
                }

            }
            // True only if a unit with this ID is in the dead list. A unit that is not in the
            // battle at all also returns false.
            return UnitGenerator.DeadUnits.Exists(u => u.UnitID == id);
        }
        /// <summary>
        /// Returns the cell number of the first living unit with this ID, or -1 if there is none.
        /// </summary>
        public int GetUnitAtTile(string id)
        {
            WuxiaUnit source = UnitGenerator.WuxiaUnits.Find(u => u.UnitID == id);
            if (source != null) return source.Cell.CellNumber;
            else return -1;
        }

        internal bool CheckSkillUnit(WuxiaCell cell, SkillData skill, WuxiaUnit attacker)
        {
            // AllUnits matches any cell, even an empty one. Friendly needs a unit that is not an
            // enemy of the attacker, and that includes the attacker itself. Hostile needs an enemy
            // unit. Tile matches only when an enemy is on the cell. Any other type returns false.
            // Unlike IsUnitAttackable, this method does not check whether skill.Item is null.
            if (skill.Item.TargetType == TargetType.AllUnits) return true;
            else if (skill.Item.TargetType == TargetType.Friendly)
            {
                if (cell.Unit == null) return false;
                else if (attacker.IsEnemy(cell.Unit.faction)) return false;
                else return true;
            }
            else if (skill.Item.TargetType == TargetType.Hostile)
            {
                if (cell.Unit == null) return false;
                else if (!attacker.IsEnemy(cell.Unit.faction)) return false;
                else return true;
            }
            else if (skill.Item.TargetType == TargetType.Tile)
            {
                if (cell.Unit != null && attacker.IsEnemy(cell.Unit.faction)) return true;
            }
            return false;
        }

        /// <summary>
        /// 某一格是否有單位
        /// </summary>
        /// <param name="number"></param>
        /// <returns></returns>
        public WuxiaUnit GetTileHasUnit(int number)
        {
            // Scans every cell for the given number. It returns null both when no cell has that
            // number and when the cell is empty.
            foreach (KeyValuePair<string, WuxiaCell> kvp in GridGenerator.HexInfoList)
            {
                if (kvp.Value.CellNumber == number) return kvp.Value.Unit;
            }
            return null;
        }
        /// <summary>
        /// 召喚單位進場
        /// </summary>
        /// <param name="unitid">單位庫存編號</param> 
        /// <param name="faction">陣營</param>
        /// <param name="tileNumber">格子編號</param>
        /// <param name="isParty">是否是出場隊伍</param>
        public WuxiaUnit AddUnit(string unitid, Faction faction, int tileNumber, bool isParty)
        {
            // The new unit's UnitDestroyed event is wired to the state machine so the FSM hears
            // about its removal.
            WuxiaUnit summon = UnitGenerator.CreateUnit(unitid, faction, tileNumber, isParty);

            summon.UnitDestroyed += BattleFSM.OnUnitDestroyed;

            return summon;
        }

        /// <summary>
        /// 單位死亡
        /// </summary>
        /// <param name="tile"></param>
        public void RemoveUnit(int tile, bool isDead)
        {
            // Needs a unit on that cell, because it reads cell.Unit.UnitID directly.
            WuxiaCell cell = GridGenerator[tile];
            RemoveUnit(cell.Unit.UnitID, isDead);
        }
        public void RemoveUnit(string unitid, bool isDead)
        {
            UnitGenerator.RemoveUnit(unitid, isDead);
        }

        /// <summary>
        /// 進入事件FSM動作
        /// </summary>
        public void StartEvent()
        {
            // The OnEvent flag is set before the "ONEVENT" transition is sent, so the state
            // entered already sees the flag.
            BattleFSM.OnEvent = true;
            BattleFSM.SendEvent("ONEVENT");
        }

        public void EndEvent()
        {
            // Expects the OnEvent state component to sit on the same GameObject as BattleFSM. It
            // hands control back through OnEventFinish.
            BattleFSM.GetComponent<Fenratro.FSM.Battle.OnEvent>().OnEventFinish();
        }

        public void OpenTalk(string talkId, Action OnFinish)
        {
            // OnFinish is run when the talk view hides, not when this method returns.
            TalkEventArgs talk = new TalkEventArgs() { TalkId = talkId, };
            talk.OnViewHide = OnFinish;
            Game.Event.Send(talk);
        }

        public void UnitChnageFaction( string unitId, Faction faction)
        {
            UnitGenerator.UnitChnageFaction(unitId, faction);
        }

        /// <summary>
        /// The four handlers below pass global post-process events to whichever strategy Process
        /// set last.
        /// </summary>
        private void OnEffectPostProcess(EffectEventArgs e)
        {
            currentProcess.OnEffectPostProcess(e);
        }

        private void HitTarget(bool isLastNode)
        {
            currentProcess.HitTarget(isLastNode);
        }

        private void PushOrChatah(BattleCatchEventArgs e)
        {
            currentProcess.PushOrChatch(e);
        }

        private void SkillMove(BattlMoveEventArgs e)
        {
            currentProcess.SkillMove(e);
        }

        private void OnUnitsBattleEvent(BattleEventToggleTime time)
        {
            // Walks the live list by index, reading Count on each pass.
            for (int i = 0; i < UnitGenerator.WuxiaUnits.Count; i++)
                UnitGenerator.WuxiaUnits[i].OnBattleEvent(time);
        }

        public void OnBufferEvent(BufferTiming time)
        {
            for (int i = 0; i < UnitGenerator.WuxiaUnits.Count; i++)
            {
                var unit = UnitGenerator.WuxiaUnits[i];
                unit.OnBufferEvent(time);
            }
        }

        public void OnBattleEvent(BattleEventToggleTime time, params object[] args)
        {
            // The extra args are ignored. Only the timing is passed on, and only if BattleFSM is
            // set.
            BattleFSM?.OnBattleEvent(time);
        }
        
        public void CreateAttackEvent(WuxiaUnit attacker, WuxiaCell point, List<WuxiaUnit> defender, SkillData skill)
        {
            // A null skill is dropped without notice and nothing is queued. The same rule holds
            // for the heal, buff and counter versions below.
            if (skill == null) return;

            AttackEventArgs attackEvent = new AttackEventArgs(attacker, point, defender, skill);
            battleEventQueue.Enqueue(attackEvent);
        }

        public void CreateHealEvent(WuxiaUnit attacker, WuxiaCell point, List<WuxiaUnit> defender, SkillData skill)
        {
            if (skill == null) return;

            HealEventArgs healEvent = new HealEventArgs(attacker, point, defender, skill);
            battleEventQueue.Enqueue(healEvent);
        }

        public void CreateBuffEvent(WuxiaUnit attacker, WuxiaCell point, List<WuxiaUnit> defender, SkillData skill)
        {
            if (skill == null) return;

            BuffEventArgs buffEvent = new BuffEventArgs(attacker, point, defender, skill);
            battleEventQueue.Enqueue(buffEvent);
        }

        public void CreateCounterAttackEvent(WuxiaUnit attacker,WuxiaCell point,List<WuxiaUnit> defender,SkillData skill,float rate_of_counter_for_dodge,CounterEventArgs.CounterType type)
        {
            if (skill == null) return;

            CounterEventArgs counter = new CounterEventArgs(attacker,point, defender,skill,rate_of_counter_for_dodge,type);
            battleEventQueue.Enqueue(counter);
        }

        public void CretaeChangeElementEvent(WuxiaUnit attacker, int _element, SkillData _skill)
        {
            // Unlike the other Create methods, this one queues the event without checking whether
            // the skill is null.
            ChangeElementEventArgs changeElement = new ChangeElementEventArgs(attacker, _element, _skill);
            battleEventQueue.Enqueue(changeElement);
        }

        public WuxiaCell GetCellNearestCamera()
        {
            // Distance is measured in the x–z plane, so height is ignored. Ties keep the cell
            // found first, and an empty grid returns null.
            float mindistance = float.MaxValue;
            WuxiaCell ret = null;
            foreach (KeyValuePair<string, WuxiaCell> u in GridGenerator.HexInfoList)
            {
                Vector2 CameraTransform = new Vector2(Game.MainCamera.transform.position.x, Game.MainCamera.transform.position.z);
                float dis = Vector2.Distance(new Vector2(u.Value.transform.position.x, u.Value.transform.position.z), CameraTransform);
                if (dis < mindistance)
                {
                    mindistance = dis;
                    ret = u.Value;
                }
            }
            return ret;
        }

        public void FacedToNearestEnemy(WuxiaUnit wuxiaUnit)
        {
            List<WuxiaUnit> Units = UnitGenerator.WuxiaUnits;
            // Candidates are enemies of the unit, with the unit itself excluded, sorted by full 3D
            // distance.
            var sortedUnits = Units.Where(item => wuxiaUnit.IsEnemy(item.faction) && item != wuxiaUnit)
                                   .OrderBy(item => Vector3.Distance(item.transform.position, wuxiaUnit.transform.position));
            if (sortedUnits.Count() > 0)
            {
                WuxiaUnit Enemy = sortedUnits.First();
                Vector3 targetPosition = Enemy.transform.position - wuxiaUnit.transform.position;
                // Zeroing y keeps the facing horizontal, so the unit turns without tilting.
                targetPosition.y = 0;
                wuxiaUnit.transform.forward = targetPosition;
                Logger.Log(wuxiaUnit.UnitID + " faced to " + Enemy.UnitID);
            }
            else
            {
                Logger.Log(wuxiaUnit.UnitID + "看不到敵人所以不轉向");
            }
        }

        public async Task Process()
        {
            // Events are handled one at a time, and each strategy is awaited before the next is
            // dequeued. currentProcess is switched before each await so that callbacks raised
            // during that strategy go to it.
            while (battleEventQueue.Count > 0)
            {
                BattleEventArgs eventArgs = battleEventQueue.Dequeue();

                switch (eventArgs)
                {
                    case AttackEventArgs attackEvent:
                        // Only Damage, Throwing and Summon are sent to a strategy. An attack with
                        // any other DamageType runs nothing, and currentProcess keeps its earlier
                        // value.
                        switch (attackEvent.Skill.Item.DamageType)
                        {
                            case DamageType.Damage:
                            case DamageType.Throwing:   // 投技轉變為一般技能
                                currentProcess = attackProcess;
                                await attackProcess.Process(attackEvent);
                                break;

                            case DamageType.Summon:
                                currentProcess = summonProcess;
                                await summonProcess.Process(attackEvent);
                                break;
                        }
                        break;

                    case HealEventArgs healEvent:
                        currentProcess = healProcess;
                        await healProcess.Process(healEvent);
                        break;

                    case BuffEventArgs buffEvent:
                        currentProcess = buffProcess;
                        await buffProcess.Process(buffEvent);
                        break;

                    case CounterEventArgs counterE:
                        currentProcess = counterProcess;
                        await counterProcess.Process(counterE);
                        break;

                    case ChangeElementEventArgs changeElement:
                        currentProcess = changeElementProcess;
                        await changeElementProcess.Process(changeElement);
                        break;

                    default:
                        UnityEngine.Debug.LogError("未處理的戰鬥事件 " + eventArgs.GetType().Name + " !!");
                        break;
                }

                //清除戰鬥傷害事件
                BattleGlobalVariable.CurrentDamage = null;
                BattleGlobalVariable.CurrentDamageInfo = null;
            }
        }

        private void OnDestroy()
        {
            // Removes the handlers InitBattle added to the global events.
            Game.Event.EffectHandler.EffectPostProcess -= OnEffectPostProcess;
            Game.Event.BattleHitEventHander.BattleHitPostProcess -= HitTarget;
            Game.Event.BattleMoveEventHander.BattleMovePostProcess -= SkillMove;
            Game.Event.BattleCatahEventHander.BattleCatahPostProcess -= PushOrChatah;
        }

        public void CameraMove(Transform target, float x, float distance, Action OnFinish)
        {
            Game.MainCamera.Target = target;
            Game.MainCamera.x = x;
            Game.MainCamera.distance = distance;
            // The camera fields are only assigned here, and OnFinish runs at once rather than
            // after any camera movement.
            OnFinish?.Invoke();
        }

        public void SetWinTip(string tip)
        {
            wintip = tip;
            // Both tips are sent every time, so whichever setter ran last decides what
            // UpdateCondition shows.
            BattleFSM.UI.battle_round.UpdateCondition(wintip, losetip);
        }
        public void SetLoseTip(string tip)
        {
            losetip = tip;
            BattleFSM.UI.battle_round.UpdateCondition(wintip, losetip);
        }

        public void AddEventCell(int number)
        {
            // Duplicates are ignored. The number is still recorded even if no cell matches it, in
            // which case no flag is set. The three methods below follow the same pattern.
            if (!EventCells.Contains(number))
            {
                EventCells.Add(number);
                var cell = GridGenerator.GetWuxiaCellByNumber(number);
                if (cell != null)
                {
                    cell.IsEvent = true;
                }
            }
        }
        public void RemoveEventCell(int number)
        {
            if (EventCells.Contains(number))
            {
                EventCells.Remove(number);
                var cell = GridGenerator.GetWuxiaCellByNumber(number);
                if (cell != null)
                {
                    cell.IsEvent = false;
                }
            }
        }
        public void AddExitCell(int number)
        {
            if (!ExitCells.Contains(number))
            {
                ExitCells.Add(number);
                var cell = GridGenerator.GetWuxiaCellByNumber(number);
                if (cell != null)
                {
                    cell.IsExit = true;
                }
            }
        }
        public void RemoveExitCell(int number)
        {
            if (ExitCells.Contains(number))
            {
                ExitCells.Remove(number);
                var cell = GridGenerator.GetWuxiaCellByNumber(number);
                if (cell != null)
                {
                    cell.IsExit = false;
                }
            }
        }

        public void BuffEffect(WuxiaUnit unit, bool isBuffer = true)
        {
            string soundPath = "BTSE_Positive.wav";
            string prefab = "battle_buff";
            // Passing false switches both the sound and the prefab to the negative versions.
            if (!isBuffer)
            {
                soundPath = "BTSE_Negative.wav";
                prefab = "battle_debuff";
            }

            SoundEventArgs sound = new SoundEventArgs()
            {
                Parent = unit.gameObject,
                SoundPath = "Audio/Sound/Battle/" + soundPath,
                Delay = 0,
                SoundVolume = 1
            };

            Game.Event.Send(sound);

            string effectPath =
                string.Format(GameConfig.EffectPrefabPathFormat, "Effect_Prefab/0_atk_effect_cn/" + prefab);
            var effectPrefab = Game.Resource.Load<GameObject>(effectPath);

            // The position is set on the loaded prefab before it is instantiated, and the new copy
            // starts at the unit's position. The copy is destroyed two seconds later.
            effectPrefab.transform.position = unit.transform.position;
            var effect = effectPrefab.Instantiate();
            Destroy(effect, 2f);
        }
    }



}
