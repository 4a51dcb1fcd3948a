using Fenratro.Data;
using Fenratro.FSM.Battle;
using Fenratro.FSM.Main;
using Xunit;

namespace Fenratro.Tests
{
    public class BattleTests
    {
        /// <summary>From the world, the main machine's BATTLE event runs InBattle, which starts the battle machine.</summary>
        static BattleStateMachine StartBattle(string battleId)
        {
            GameBoot.Start(5);
            Game.FSM.SendEvent("LOADING", new LoadingEventArgs { MapId = "S0605", LoadType = LoadType.Default });
            for (int i = 0; i < 600 && !(Game.FSM.enabledState is InGame); i++) GameBoot.Run(1);
            Game.FSM.SendEvent("BATTLE", new Fenratro.FSM.Main.BattleEventArgs { BattleId = battleId });
            for (int i = 0; i < 600 && Game.BattleStateMachine == null; i++) GameBoot.Run(1);
            return Game.BattleStateMachine;
        }

        [Fact]
        public void ABattleStartsFromItsDataAndReachesItsFirstTurn()
        {
            BattleStateMachine fsm = StartBattle("bta_0001");

            Assert.NotNull(fsm);
            Assert.Equal(15, fsm.WuxiaCells.Count);
            Assert.Equal(2, fsm[Faction.Player].Count);
            Assert.Equal(2, fsm[Faction.Enemy].Count);
            Assert.Equal(1, fsm.Turn);
            Assert.Equal(Faction.Player, fsm.CurrentFaction);
            Assert.IsType<UnitMenu>(fsm.CurrentState);
        }
    }
}
