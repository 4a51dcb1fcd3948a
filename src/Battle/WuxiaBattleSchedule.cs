/*
 * Loads a battle's scripted event schedule and fires its events at set battle moments.
 * InitBattleScheduleData reads a JSON file chosen by schedule ID, gives the schedule graph the
 * battle manager as a variable, and fills one handler slot per BattleEventToggleTime from the root
 * node's children. DoAction then calls every handler in a slot. Initialized must run first so that
 * the manager and the event table are set.
 */
using FileHelpers;
using Fenratro.Data;
using Fenratro.Flow.Battle;
using Fenratro.Utility;
using System.Text;

namespace Fenratro.Battle
{
    public class WuxiaBattleSchedule : WuxiaBattleBase
    {
        public BattleSchedule BattleSchedule { get; private set; } = null;
        public delegate void BattleEventHandler();

        private EnumArray<BattleEventToggleTime, BattleEventHandler> eventTable = new EnumArray<BattleEventToggleTime, BattleEventHandler>();

        public override void Initialized(WuxiaBattleManager manager)
        {
            base.Initialized(manager);
            // The schedule ID comes from the manager's battle area, so the manager must already
            // have its area set when this is called.
            InitBattleScheduleData(manager.BattleArea.ScheduleID);
            
        }

        public void InitBattleScheduleData(string ScheduleID)
        {
            // An empty ID skips loading, and BattleSchedule keeps whatever value it already had.
            if (!ScheduleID.IsNullOrEmpty())
            {
                try
                {
                    var text = Game.Resource.LoadString(GameConfig.ButtleSchedulePath + ScheduleID + ".json");
                    FileHelperEngine<BattleSchedule> engine = new FileHelperEngine<BattleSchedule>(Encoding.UTF8);
                    // Only the first parsed record is used. Any error, including a file with no
                    // records, lands in the catch, which sets BattleSchedule to null.
                    BattleSchedule = engine.ReadString(text)[0];
                }
                catch
                {
                    BattleSchedule = null;
                    UnityEngine.Debug.Log("無法讀取 : " + GameConfig.ButtleSchedulePath + ScheduleID + ".json");
                }
            }
            // The table is cleared before it is rebuilt, so calling this again does not double any
            // handlers.
            eventTable.Clear();
            if (this.BattleSchedule?.BattleSchedules != null)
            {
                BattleSchedule.BattleSchedules.Variables.Clear();
                BattleSchedule.BattleSchedules.SetVariable("WuxiaBattleManager", manager);
                if (BattleSchedule.BattleSchedules.Output is BattleRootNode rootNode)
                {
                    for(var i = 0; i < rootNode.child.Count; i++)
                    {
                        var eventNode = rootNode.child[i];
                        // Each lambda captures its own loop-local node. Children with the same
                        // event type are chained with +=, and they run in child order.
                        eventTable[eventNode.eventType] += () => eventNode.OnEvent();
                    }
                }
            }
        }

        public void DoAction(BattleEventToggleTime time)
        {
            // Times with no registered handlers return quietly.
            if (eventTable[time] == null)
                return;
            eventTable[time]();
        }
    }
}
