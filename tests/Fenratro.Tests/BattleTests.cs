using Fenratro.Data;
using Fenratro.FSM.Battle;
using Fenratro.FSM.Main;
using System.Linq;
using Xunit;
using UnityEngine.EventSystems;
using Fenratro.Battle;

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
            GameBoot.Run(60);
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

        static void RunWhile(System.Func<bool> busy)
        {
            for (int i = 0; i < 3000 && busy(); i++) GameBoot.Run(1);
        }

        [Fact]
        public void AStrikeChosenFromTheUnitMenuTakesHpByTheFormula()
        {
            BattleStateMachine fsm = StartBattle("bta_0001");
            WuxiaUnit ally = fsm.UnitGenerator["btl_ally01"], enemy = fsm.UnitGenerator["btl_enemy01"];
            fsm.CurrentState.OnCellClicked(null, PointerEventData.InputButton.Right);     // back from the first unit's menu
            fsm.CurrentState.OnCellClicked(ally.Cell, PointerEventData.InputButton.Left); // pick the ally
            fsm.UI.unit_menu.OnSkillClick(0);                                             // Strike
            Assert.IsType<UnitAbilityRange>(fsm.CurrentState);
            UnityEngine.Random.InitState(7);
            float random = UnityEngine.Random.Range(0.95f, 1.05f);
            UnityEngine.Random.InitState(7);
            fsm.CurrentState.OnCellSelected(enemy.Cell);
            fsm.CurrentState.OnCellClicked(enemy.Cell, PointerEventData.InputButton.Left);
            RunWhile(() => fsm.CurrentState is UnitPlayAbility);

            // (attack 20 * 2 - defense 5) * random, * Strike's 1 + 0.5 * level 1, / 0.75 for the player's side at level 1
            int damage = (int)((int)((int)(35 * random) * 1.5f) / 0.75f);
            Assert.Equal(100 - damage, enemy.HP);
            Assert.True(ally.IsEndUnit);
        }

        [Fact]
        public void OnItsTurnTheAiStrikesAPlayerUnitAndMovesTowardsOne()
        {
            BattleStateMachine fsm = StartBattle("bta_0001");
            UnityEngine.Random.InitState(3);
            WuxiaUnit far = fsm.UnitGenerator["btl_enemy02"];
            var start = far.Coord;
            int Nearest() => fsm[Faction.Player].ConvertAll(u => Fenratro.Hexagon.HexCoord.Distance(u.Coord, far.Coord)).Min();
            int before = Nearest();
            fsm.UI.unit_menu.OnRestClick();                 // the first unit rests
            RunWhile(() => !(fsm.CurrentState is UnitMenu));
            fsm.UI.unit_menu.OnRestClick();                 // the second too: the turn passes to the enemy
            RunWhile(() => !(fsm.CurrentState is AITurn));
            Assert.Equal(Faction.Enemy, fsm.CurrentFaction);
            RunWhile(() => fsm.CurrentState is AITurn);

            Assert.True(fsm[Faction.Player].Exists(u => u.HP < u.MaxHP));
            Assert.True(Nearest() < before);
            Assert.Equal(2, fsm.Turn);
            Assert.Equal(Faction.Player, fsm.CurrentFaction);
        }

        static void EndPlayerTurn(BattleStateMachine fsm)
        {
            for (int i = 0; i < 4 && fsm.CurrentState is UnitMenu; i++)
            {
                fsm.UI.unit_menu.OnRestClick();
                RunWhile(() => !(fsm.CurrentState is UnitMenu) && !(fsm.CurrentState is AITurn));
            }
            RunWhile(() => !(fsm.CurrentState is UnitMenu));
        }

        [Fact]
        public void MendAppliesGuardWhichRaisesDefenseUntilItsTurnsRunOut()
        {
            BattleStateMachine fsm = StartBattle("bta_0001");
            WuxiaUnit ally = fsm.UnitGenerator["btl_ally01"];
            int defense = ally[BattleProperty.Defense];
            fsm.CurrentState.OnCellClicked(null, PointerEventData.InputButton.Right);
            fsm.CurrentState.OnCellClicked(ally.Cell, PointerEventData.InputButton.Left);
            fsm.UI.unit_menu.OnSkillClick(1);                                             // Mend
            fsm.CurrentState.OnCellSelected(ally.Cell);
            fsm.CurrentState.OnCellClicked(ally.Cell, PointerEventData.InputButton.Left);
            RunWhile(() => fsm.CurrentState is UnitPlayAbility);
            Assert.Equal(defense + 10, ally[BattleProperty.Defense]);

            EndPlayerTurn(fsm);
            Assert.Equal(2, fsm.Turn);
            Assert.Equal(defense + 10, ally[BattleProperty.Defense]);
            EndPlayerTurn(fsm);
            Assert.Equal(3, fsm.Turn);
            Assert.Equal(defense, ally[BattleProperty.Defense]);
        }

        [Fact]
        public void AUnitsLuaScriptRunsAtTheBattleEventItNames()
        {
            BattleStateMachine fsm = StartBattle("bta_0001");
            WuxiaUnit ally = fsm.UnitGenerator["btl_ally01"], enemy = fsm.UnitGenerator["btl_enemy01"];
            int allyMax = ally.MaxHP, enemyMax = enemy.MaxHP;
            ally.AddLua("btl_rally");                       // Config/Battle/Lua/btl_rally.txt: BeginTurn raises MaxHP by 10
            EndPlayerTurn(fsm);

            Assert.Equal(2, fsm.Turn);
            Assert.Equal(allyMax + 10, ally.MaxHP);
            Assert.Equal(enemyMax, enemy.MaxHP);
        }

        [Fact]
        public void StrikingDownTheLastEnemyWinsGivesTheDropsAndEndsTheBattle()
        {
            BattleStateMachine fsm = StartBattle("bta_0001");
            WuxiaUnit ally = fsm.UnitGenerator["btl_ally01"], enemy = fsm.UnitGenerator["btl_enemy01"];
            fsm.UnitGenerator.OnUnitDestory(fsm.UnitGenerator["btl_enemy02"], true);   // one enemy already fallen
            enemy[BattleProperty.HP] = 1;
            int money = Game.GameData.Money;
            fsm.CurrentState.OnCellClicked(null, PointerEventData.InputButton.Right);
            fsm.CurrentState.OnCellClicked(ally.Cell, PointerEventData.InputButton.Left);
            fsm.UI.unit_menu.OnSkillClick(0);
            fsm.CurrentState.OnCellSelected(enemy.Cell);
            fsm.CurrentState.OnCellClicked(enemy.Cell, PointerEventData.InputButton.Left);
            RunWhile(() => !(fsm.CurrentState is EndBattle));

            Assert.Equal(WinLoseType.Win, fsm.WinLose.Type);
            Assert.Equal(money + 100, Game.GameData.Money);                 // (Money,50) counts twice
            Assert.True(Game.GameData.Inventory.ContainsKey("p_tr0102"));
            fsm.UI.settlement.OnAnimationFinish();
            fsm.UI.settlement.OnBattleSettlementClick();
            RunWhile(() => !(Game.FSM.enabledState is InGame));
            Assert.IsType<InGame>(Game.FSM.enabledState);
        }
    }
}
