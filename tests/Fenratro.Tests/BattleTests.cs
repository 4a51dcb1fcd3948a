/*
 * Plays battles through the game's own frame loop and checks their rules end to end. Each test
 * boots the game with GameBoot, loads map S0605 and steps frames until the main machine is in
 * InGame. It then starts a battle, either with the main machine's BATTLE event (StartBattle) or by
 * clicking something in the world. Moves go through the entry points a player uses: cell clicks on
 * the battle machine's current state, the unit menu's handlers, keys set on Input, or
 * EventSystem.Click on a named button. The test then runs frames until the state it waits for and
 * reads back HP, properties, money, inventory or the UI. Where a roll matters, UnityEngine.Random
 * is seeded just before the action.
 */
using Fenratro.Data;
using Fenratro.FSM.Battle;
using Fenratro.FSM.Main;
using System.Linq;
using Xunit;
using UnityEngine.EventSystems;
using Fenratro.Battle;
using Fenratro.UI;

namespace Fenratro.Tests
{
    public class BattleTests
    {
        /// <summary>From the world, the main machine's BATTLE event runs InBattle, which starts the battle machine.</summary>
        static BattleStateMachine StartBattle(string battleId)
        {
            GameBoot.Start(5);
            Game.FSM.SendEvent("LOADING", new LoadingEventArgs { MapId = "S0605", LoadType = LoadType.Default });
            // The loop runs one frame at a time, at most 600 of them, so a load that never
            // finishes ends the wait, and the test then fails at a later step rather than hanging.
            for (int i = 0; i < 600 && !(Game.FSM.enabledState is InGame); i++) GameBoot.Run(1);
            GameBoot.Run(60);
            Game.FSM.SendEvent("BATTLE", new Fenratro.FSM.Main.BattleEventArgs { BattleId = battleId });
            // If no battle machine appears within 600 frames, this returns null and the caller
            // fails on its first use of it.
            for (int i = 0; i < 600 && Game.BattleStateMachine == null; i++) GameBoot.Run(1);
            return Game.BattleStateMachine;
        }

        [Fact]
        public void ClickingTheBanditCampCubeInTheWorldStartsItsBattle()
        {
            GameBoot.Start(5);
            Game.FSM.SendEvent("LOADING", new LoadingEventArgs { MapId = "S0605", LoadType = LoadType.Default });
            GameBoot.RunUntil("InGame");
            GameBoot.Run(60);
            // ec_battle_bandits' click: { "BattleAction" : "bta_0001"}
            GameBoot.ClickEntity("ec_battle_bandits");
            // The click is expected to start the battle named in the entity's click data, so the
            // wait is the same one StartBattle uses.
            for (int i = 0; i < 600 && Game.BattleStateMachine == null; i++) GameBoot.Run(1);

            Assert.Equal("InBattle", GameBoot.State);
            BattleStateMachine fsm = Game.BattleStateMachine;
            Assert.Equal("bta_0001", fsm.BattleManager.BattleArea.Id);
            Assert.Equal(1, fsm.Turn);
            // The battle is expected to open on turn 1 with the first player unit's menu already
            // showing.
            Assert.IsType<UnitMenu>(fsm.CurrentState);
            // the UI event that opens the world's menus is not a battle's
            Game.FSM.SendEvent("UI");
            GameBoot.Run(1);
            // One frame after the world's UI event, the main machine must still be in the battle.
            Assert.Equal("InBattle", GameBoot.State);
        }

        static void Key(UnityEngine.KeyCode key)
        {
            // Two frames follow each press, so the battle handles it before the next key is set.
            UnityEngine.Input.SetKeyDown(key);
            GameBoot.Run(2);
        }

        [Fact]
        public void TheCursorKeysMoveOverTheGridAndCancelOnAUnitShowsItsStatus()
        {
            BattleStateMachine fsm = StartBattle("bta_0001");
            WuxiaUnit ally = fsm.UnitGenerator["btl_ally01"], enemy = fsm.UnitGenerator["btl_enemy01"];
            Key(UnityEngine.KeyCode.W);                     // up, from the player's unit onto the ally
            Assert.Same(ally.Cell, fsm.SelectedCell);
            Key(UnityEngine.KeyCode.Escape);                // back from the menu to choosing a unit
            Assert.IsType<WaitInput>(fsm.CurrentState);
            Key(UnityEngine.KeyCode.D);                     // right, onto the bandit
            Assert.Same(enemy.Cell, fsm.SelectedCell);
            Key(UnityEngine.KeyCode.Escape);
            // Ten frames pass before the status panel is read.
            GameBoot.Run(10);

            // Escape while the cursor is on a unit, with no menu open, is expected to open
            // UIBattleStatus for that unit.
            var status = Game.UI.Get<UIBattleStatus>();
            Assert.True(status.gameObject.activeSelf);
            Assert.Equal(enemy.FullName, status.transform.Find("Name").GetComponent<UnityEngine.UI.Text>().text);
        }

        /// <summary>Back from the first unit's menu to the cursor, then the ally picked: its unit menu opens.</summary>
        static WuxiaUnit OpenAllysMenu(BattleStateMachine fsm)
        {
            WuxiaUnit ally = fsm.UnitGenerator["btl_ally01"];
            // A right click with no cell backs out of the unit menu that opens the battle.
            fsm.CurrentState.OnCellClicked(null, PointerEventData.InputButton.Right);
            fsm.CurrentState.OnCellClicked(ally.Cell, PointerEventData.InputButton.Left);
            return ally;
        }

        static void RunWhile(System.Func<bool> busy)
        {
            // Frames step while busy() holds, at most 3000, so a state that never ends makes the
            // following asserts fail instead of hanging the test.
            for (int i = 0; i < 3000 && busy(); i++) GameBoot.Run(1);
        }

        [Fact]
        public void AStrikeChosenFromTheUnitMenuTakesHpByTheFormula()
        {
            BattleStateMachine fsm = StartBattle("bta_0001");
            WuxiaUnit ally = fsm.UnitGenerator["btl_ally01"], enemy = fsm.UnitGenerator["btl_enemy01"];
            OpenAllysMenu(fsm);                                                           // back from the first unit's menu, pick the ally
            fsm.UI.unit_menu.OnSkillClick(0);                                             // Strike
            Assert.IsType<UnitAbilityRange>(fsm.CurrentState);
            // Seeding 7, drawing one roll and seeding 7 again gives the test the same roll that
            // the strike then draws, as long as the strike's damage roll is the first draw after
            // the click.
            UnityEngine.Random.InitState(7);
            float random = UnityEngine.Random.Range(0.95f, 1.05f);
            UnityEngine.Random.InitState(7);
            fsm.CurrentState.OnCellSelected(enemy.Cell);
            fsm.CurrentState.OnCellClicked(enemy.Cell, PointerEventData.InputButton.Left);
            RunWhile(() => fsm.CurrentState is UnitPlayAbility);

            // (attack 20 * 2 - defense 5) * random, * 1.25 from the side (120 degrees), * Strike's 1 + 0.5 * level 1, / 0.75 for the player's side at level 1
            int damage = (int)((int)((int)(35 * random) * 1.25f * 1.5f) / 0.75f);
            Assert.Equal(100 - damage, enemy.HP);
            // Acting with a skill ends the ally's action for the turn.
            Assert.True(ally.IsEndUnit);
        }

        [Fact]
        public void OnItsTurnTheAiStrikesAPlayerUnitAndMovesTowardsOne()
        {
            BattleStateMachine fsm = StartBattle("bta_0001");
            // Seed 3 fixes the rolls the enemy turn makes.
            UnityEngine.Random.InitState(3);
            WuxiaUnit far = fsm.UnitGenerator["btl_enemy02"];
            var start = far.Coord;
            // Gives the smallest hex distance from the far bandit to any player unit, so a drop
            // shows that the bandit walked towards one.
            int Nearest() => fsm[Faction.Player].ConvertAll(u => Fenratro.Hexagon.HexCoord.Distance(u.Coord, far.Coord)).Min();
            int before = Nearest();
            fsm.UI.unit_menu.OnRestClick();                 // the first unit rests
            RunWhile(() => !(fsm.CurrentState is UnitMenu));
            fsm.UI.unit_menu.OnRestClick();                 // the second too: the turn passes to the enemy
            RunWhile(() => !(fsm.CurrentState is AITurn));
            Assert.Equal(Faction.Enemy, fsm.CurrentFaction);
            // The wait covers the whole enemy turn, up to the hand-back to the player.
            RunWhile(() => fsm.CurrentState is AITurn);

            // At least one player unit must have lost HP to an enemy strike during the AI turn.
            Assert.True(fsm[Faction.Player].Exists(u => u.HP < u.MaxHP));
            Assert.True(Nearest() < before);
            // The turn counter grows only when the round comes back to the player side.
            Assert.Equal(2, fsm.Turn);
            Assert.Equal(Faction.Player, fsm.CurrentFaction);
        }

        static void EndPlayerTurn(BattleStateMachine fsm)
        {
            // Rests whichever unit's menu is open, up to four times. The inner wait stops at the
            // next unit's menu or at the enemy turn. With bta_0001's two player units, two rests
            // reach AITurn, and the outer wait then runs until the next player turn opens a unit
            // menu.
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
            // Defense is read before Mend, so it is the base value.
            int defense = ally[BattleProperty.Defense];
            OpenAllysMenu(fsm);
            fsm.UI.unit_menu.OnSkillClick(1);                                             // Mend
            fsm.CurrentState.OnCellSelected(ally.Cell);
            fsm.CurrentState.OnCellClicked(ally.Cell, PointerEventData.InputButton.Left);
            RunWhile(() => fsm.CurrentState is UnitPlayAbility);
            // Guard adds 10 to Defense as soon as Mend resolves.
            Assert.Equal(defense + 10, ally[BattleProperty.Defense]);

            EndPlayerTurn(fsm);
            Assert.Equal(2, fsm.Turn);
            // Guard still holds after the first full round (turn 2).
            Assert.Equal(defense + 10, ally[BattleProperty.Defense]);
            EndPlayerTurn(fsm);
            Assert.Equal(3, fsm.Turn);
            // By turn 3 Guard has run out and Defense is back to its base.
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
            // The enemy's MaxHP is unchanged: the script runs for the unit that holds it, not for
            // every unit.
            Assert.Equal(enemyMax, enemy.MaxHP);
        }

        [Fact]
        public void AScriptWhoseCountRunsOutIsRemovedAndRunsNoMore()
        {
            BattleStateMachine fsm = StartBattle("bta_0001");
            WuxiaUnit ally = fsm.UnitGenerator["btl_ally01"];
            int allyMax = ally.MaxHP;
            ally.AddLua("btl_rally_once");                  // count = 1, spent at its first BeginTurn
            EndPlayerTurn(fsm);
            // After the first BeginTurn spends its single count, the script is gone from
            // BattleLuas.
            Assert.False(ally.BattleLuas.ContainsKey("btl_rally_once"));
            EndPlayerTurn(fsm);

            Assert.Equal(3, fsm.Turn);
            // MaxHP rose once (+10, not +20), so the removed script did not run at turn 3.
            Assert.Equal(allyMax + 10, ally.MaxHP);
        }

        [Fact]
        public void StrikingDownTheLastEnemyWinsGivesTheDropsAndEndsTheBattle()
        {
            BattleStateMachine fsm = StartBattle("bta_0001");
            WuxiaUnit ally = fsm.UnitGenerator["btl_ally01"], enemy = fsm.UnitGenerator["btl_enemy01"];
            fsm.UnitGenerator.OnUnitDestory(fsm.UnitGenerator["btl_enemy02"], true);   // one enemy already fallen
            // With 1 HP left, the ally's Strike is expected to finish the last enemy.
            enemy[BattleProperty.HP] = 1;
            int money = Game.GameData.Money;
            OpenAllysMenu(fsm);
            fsm.UI.unit_menu.OnSkillClick(0);
            fsm.CurrentState.OnCellSelected(enemy.Cell);
            fsm.CurrentState.OnCellClicked(enemy.Cell, PointerEventData.InputButton.Left);
            RunWhile(() => !(fsm.CurrentState is EndBattle));

            Assert.Equal(WinLoseType.Win, fsm.WinLose.Type);
            Assert.Equal(money + 100, Game.GameData.Money);                 // (Money,50) counts twice
            Assert.True(Game.GameData.Inventory.ContainsKey("p_tr0102"));
            // Ending the settlement animation and clicking the settlement close the battle, and
            // the main machine then goes back to InGame.
            fsm.UI.settlement.OnAnimationFinish();
            fsm.UI.settlement.OnBattleSettlementClick();
            RunWhile(() => !(Game.FSM.enabledState is InGame));
            Assert.IsType<InGame>(Game.FSM.enabledState);
        }

        /// <summary>
        /// Sorted keys let the range checks ignore the order the manager returns cells in.
        /// </summary>
        static string[] Keys(System.Collections.Generic.IEnumerable<WuxiaCell> cells) => cells.Select(c => c.Key).OrderBy(k => k).ToArray();

        [Fact]
        public void AUnitWalksAsFarAsItsMoveAndAnEnemysNeighbourEndsTheWalk()
        {
            BattleStateMachine fsm = StartBattle("bta_0001");
            WuxiaBattleManager manager = fsm.BattleManager;
            WuxiaUnit ally = fsm.UnitGenerator["btl_ally01"];       // at 0,1,-1, Move 3; btl_enemy01 next to it at 1,0,-1
            var range = manager.GetCellRange(ally.Coord, ally.faction, ally[BattleProperty.Move]);

            // 1,1,-2 touches the enemy: it can be entered but not left, so 2,0,-2 (two cells away) is out of reach
            // and 2,1,-3 is reached the long way round; cells with units and the rock at 2,2,-4 are never in range
            Assert.Equal(new[] { "0,2,-2", "1,1,-2", "1,2,-3", "2,1,-3" }, Keys(range));
            // With Move 2, the cell 2,1,-3 drops out, because the long way round (0,2,-2, then
            // 1,2,-3, then 2,1,-3) takes three steps.
            Assert.Equal(new[] { "0,2,-2", "1,1,-2", "1,2,-3" }, Keys(manager.GetCellRange(ally.Coord, ally.faction, 2)));
            var path = manager.GetWalkPath(ally.Cell, manager.HexInfoList["2,1,-3"], range, ally.faction);
            // The path runs from the target back to the start, and both ends are included.
            Assert.Equal(new[] { "2,1,-3", "1,2,-3", "0,2,-2", "0,1,-1" }, path.Select(c => c.Key).ToArray());
        }

        [Fact]
        public void TheFiveElementsGiveTheirBonusOnlyToTheElementThatOvercomesTheDefenders()
        {
            BattleStateMachine fsm = StartBattle("bta_0001");
            WuxiaUnit ally = fsm.UnitGenerator["btl_ally01"], enemy = fsm.UnitGenerator["btl_enemy01"];
            BattleComputer computer = BattleComputer.Instantiate;
            // Sets both units' elements, reattaches them to the computer and returns its element
            // coefficient for that pair, so each assert checks one attacker and defender pairing.
            float Coefficient(Element attacker, Element defender)
            {
                ally.Element = (int)attacker;
                enemy.Element = (int)defender;
                computer.Initialize();
                computer.AttachBattleComputerProperty(ally, enemy);
                return computer.ProcessElementTable(fsm.BattleManager.ElementTable);
            }

            // metal > wood > earth > water > fire > metal: damage_coefficient_of_wuxing 1.5 (player level 1 adds nothing)
            Assert.Equal(1.5f, Coefficient(Element.Metal, Element.Wood));
            Assert.Equal(1.5f, Coefficient(Element.Wood, Element.Earth));
            Assert.Equal(1.5f, Coefficient(Element.Earth, Element.Water));
            Assert.Equal(1.5f, Coefficient(Element.Water, Element.Fire));
            Assert.Equal(1.5f, Coefficient(Element.Fire, Element.Metal));
            Assert.Equal(1f, Coefficient(Element.Wood, Element.Metal));    // the overcome side gets no penalty
            Assert.Equal(1f, Coefficient(Element.Metal, Element.Earth));
            Assert.Equal(1f, Coefficient(Element.Metal, Element.Metal));
            Assert.Equal(1f, Coefficient(Element.None, Element.Wood));
            Assert.Equal(1f, Coefficient(Element.Metal, Element.None));
            ally[BattleProperty.Attack_Weak_Add] = 20;                     // +20% for the attacker, -10% for the defender
            enemy[BattleProperty.Defend_Weak_Sub] = 10;
            // 1.5 * 1.2 * 0.9 = 1.62, compared to four decimal places because the float product
            // need not be exact.
            Assert.Equal(1.5f * 1.2f * 0.9f, Coefficient(Element.Metal, Element.Wood), 4);
        }

        [Fact]
        public void AParriedStrikeDoesAThirdADodgedOneNothingAndEitherMakesTheCounterSure()
        {
            BattleStateMachine fsm = StartBattle("bta_0001");
            WuxiaUnit ally = fsm.UnitGenerator["btl_ally01"], enemy = fsm.UnitGenerator["btl_enemy01"];
            // A Parry_Rate of 100 makes the parry sure, and No_Counter keeps the defender from
            // striking back, so only the attacker's damage shows.
            enemy[BattleProperty.Parry_Rate] = 100;
            enemy[BattleRestrictedState.No_Counter] = 1;
            OpenAllysMenu(fsm);
            fsm.UI.unit_menu.OnSkillClick(0);
            UnityEngine.Random.InitState(7);
            float random = UnityEngine.Random.Range(0.95f, 1.05f);
            UnityEngine.Random.InitState(7);
            fsm.CurrentState.OnCellSelected(enemy.Cell);
            fsm.CurrentState.OnCellClicked(enemy.Cell, PointerEventData.InputButton.Left);
            RunWhile(() => fsm.CurrentState is UnitPlayAbility);

            // A parry divides the rolled damage by 3 before the side and skill factors. With a
            // roll of 1.0: 35 / 3 * 1.25 * 1.5 = 21.875 gives 21, and 21 / 0.75 = 28, leaving 72
            // HP.
            Assert.Equal(100 - (int)((int)((int)(35 * random) / 3f * 1.25f * 1.5f) / 0.75f), enemy.HP);
            Assert.Equal(ally.MaxHP, ally.HP);                              // No_Counter: nothing came back

            // a sure dodge takes all the damage away, unless the attacker is sure to hit
            BattleComputer computer = BattleComputer.Instantiate;
            computer.AttachBattleComputerProperty(ally, enemy);
            // This is a separate Damage with a fixed basic_damage of 35, built outside the battle
            // flow, to test the computer's checks alone.
            var damage = new Damage(ally, enemy) { basic_damage = 35 };
            enemy[BattleProperty.Dodge_Rate] = 100;
            Assert.True(computer.IsDodge(damage));
            damage.IsDodge = true;
            computer.Calculate_Final_Damage(damage, ally.LearnedSkills["btl_strike"]);
            Assert.Equal(0, damage.final_damage);
            ally[BattleLiberatedState.Force_Hit] = 1;
            Assert.False(computer.IsDodge(damage));

            // the counter rate is the defender's Counter_Rate, + 20 after a dodge or + 10 after a parry, within 2 + Counter_Range cells
            enemy[BattleRestrictedState.No_Counter] = 0;
            enemy[BattleProperty.Counter_Rate] = 80;
            // The dodge adds 20 to Counter_Rate 80, which makes 100: a sure counter.
            Assert.True(computer.IsCounterAttack(damage));
            damage.IsDodge = false;
            damage.IsParry = true;
            enemy[BattleProperty.Counter_Rate] = 90;
            // The parry adds 10 to Counter_Rate 90, which also makes 100.
            Assert.True(computer.IsCounterAttack(damage));
            enemy[BattleProperty.Counter_Range] = -2;
            // 2 + (-2) leaves a reach of 0 cells, so no counter is possible even at a rate of 100.
            Assert.False(computer.IsCounterAttack(damage));
        }

        /// <summary>Clicks a button of the unit menu, as a player does.</summary>
        static bool ClickMenu(BattleStateMachine fsm, string button) => EventSystem.Click(fsm.UI.transform.Find("UnitMenu/" + button).gameObject);

        [Fact]
        public void AMedicineUsedFromTheUnitMenuHealsTheUnitSpendsItAndEndsItsAction()
        {
            BattleStateMachine fsm = StartBattle("bta_0001");
            WuxiaUnit ally = OpenAllysMenu(fsm);
            ally[BattleProperty.HP] = 20;
            Game.GameData.Inventory.Add("p_fm2_pill");                      // Healing Pill: (Hp, 50, Add)

            // The click returns true only when it reaches the button.
            Assert.True(ClickMenu(fsm, "Potion"));
            var window = Game.UI.Get<UIBattleInventoryWindow>();
            window.OnPropsBtnPressed();
            // The wait ends once a unit menu shows again after the pill is used.
            RunWhile(() => !(fsm.CurrentState is UnitMenu));

            // The pill adds its 50 to the 20 HP set above, giving 70.
            Assert.Equal(70, ally.HP);
            Assert.Equal(0, Game.GameData.Inventory.PropsCount("p_fm2_pill"));
            // The inventory window is expected to close once the item is used.
            Assert.False(window.isActiveAndEnabled);
            Assert.True(ally.IsEndUnit);
        }

        [Fact]
        public void AWeaponChangedFromTheUnitMenuIsEquippedAndTheUnitMayStillAct()
        {
            BattleStateMachine fsm = StartBattle("bta_0001");
            WuxiaUnit ally = OpenAllysMenu(fsm);
            Game.GameData.Inventory.Add("p_fm2_sword");

            Assert.True(ClickMenu(fsm, "Equip"));
            Game.UI.Get<UIBattleInventoryWindow>().OnPropsBtnPressed();
            GameBoot.Run(2);

            // Equipping moves the sword out of the inventory and onto the ally's weapon slot.
            Assert.Equal("p_fm2_sword", ally.info.Equip.GetEquip(EquipType.Weapon).Id);
            Assert.Equal(0, Game.GameData.Inventory.PropsCount("p_fm2_sword"));
            // Changing a weapon does not end the unit's action, so its menu stays open.
            Assert.False(ally.IsEndUnit);
            Assert.IsType<UnitMenu>(fsm.CurrentState);
        }

        [Fact]
        public void WithNoMedicineHeldThePotionButtonShowsTheEmptyMessageAndNoWindow()
        {
            BattleStateMachine fsm = StartBattle("bta_0001");
            Game.GameData.Inventory.Add("p_fm2_sword");                     // a weapon is no medicine

            Assert.True(ClickMenu(fsm, "Potion"));

            // With no medicine held, no inventory window opens, and a message window says so
            // instead.
            Assert.Null(Game.UI.Get<UIBattleInventoryWindow>());
            var window = Game.UI.Get<UIMessageWindow>();
            Assert.Equal("You have nothing of that kind.", window.transform.Find("Message").GetComponent<UnityEngine.UI.Text>().text);
            Assert.IsType<UnitMenu>(fsm.CurrentState);
        }

        [Fact]
        public void TheQuestFormsBattleButtonStartsTheMapsRandomBattleWhichEndsBackInTheWorld()
        {
            GameBoot.Start(5);
            Game.FSM.SendEvent("LOADING", new LoadingEventArgs { MapId = "S0605", LoadType = LoadType.Default });
            GameBoot.RunUntil("InGame");
            GameBoot.Run(60);
            GameBoot.ClickEntity("ec_story_quest");                         // a tracked quest shows the quest form
            // Clicking the talk message moves the dialogue on to the quest form.
            EventSystem.Click(UnityEngine.Object.FindObjectOfType<UITalk>().transform.Find("Message").gameObject);
            // Seed 4 fixes the random battle's picks, so the enemy count and the opening line
            // below hold.
            UnityEngine.Random.InitState(4);
            Assert.True(EventSystem.Click(Game.UI.Get<UIQuest>().transform.Find("RandomBattle").gameObject));
            for (int i = 0; i < 600 && Game.BattleStateMachine == null; i++) GameBoot.Run(1);

            BattleStateMachine fsm = Game.BattleStateMachine;
            Assert.Equal("modRandomBattle_bt_S0605", fsm.BattleManager.BattleArea.Id);
            // A hexagon of radius r has 1 + 3r(r + 1) cells: 1 + 3 * 8 * 9 = 217.
            Assert.Equal(217, fsm.WuxiaCells.Count);                        // the hexagon of radius 8 its placement needs
            Assert.Equal(2, fsm[Faction.Player].Count);
            Assert.Equal(2, fsm[Faction.Enemy].Count);                      // one at random for each unit the schedule adds (difficulty 1)
            Assert.Equal("Bandits leap out of hiding!", Game.UI.Get<UITalk>().transform.Find("Message/Text").GetComponent<UnityEngine.UI.Text>().text);

            int money = Game.GameData.Money;
            // ToArray takes a snapshot, so the loop does not walk a list that the removals may
            // change.
            foreach (WuxiaUnit enemy in fsm[Faction.Enemy].ToArray())
                fsm.UnitGenerator.OnUnitDestory(enemy, true);
            fsm.UI.unit_menu.OnRestClick();                                 // the unit's end checks the win
            RunWhile(() => !(fsm.CurrentState is EndBattle));
            Assert.Equal(WinLoseType.Win, fsm.WinLose.Type);
            Assert.Equal(money + 40, Game.GameData.Money);                  // (Money,20) counts twice
            fsm.UI.settlement.OnAnimationFinish();
            fsm.UI.settlement.OnBattleSettlementClick();
            RunWhile(() => !(Game.FSM.enabledState is InGame));
            Assert.IsType<InGame>(Game.FSM.enabledState);
        }

        [Fact]
        public void TheForecastShowsTheStrikesDamageBeforeTheDifficultyWhichTheStrikeAloneApplies()
        {
            BattleStateMachine fsm = StartBattle("bta_0001");
            WuxiaUnit enemy = fsm.UnitGenerator["btl_enemy01"];
            OpenAllysMenu(fsm);
            fsm.UI.unit_menu.OnSkillClick(0);
            fsm.CurrentState.OnCellSelected(enemy.Cell);
            // The forecast is read from the AttackInfo/Damage text after the enemy cell is
            // selected, before any roll.
            int forecast = int.Parse(fsm.UI.transform.Find("AttackInfo/Damage").GetComponent<UnityEngine.UI.Text>().text);
            UnityEngine.Random.InitState(2);                                // its dice roll 35 * 1.03: 35
            fsm.CurrentState.OnCellClicked(enemy.Cell, PointerEventData.InputButton.Left);
            RunWhile(() => fsm.CurrentState is UnitPlayAbility);

            // (20 * 2 - 5) * 1.25 from the side (120 degrees) * Strike's 1.5, no dice; the strike then divides the player's side by 0.75 * difficulty 1 (in0101_1)
            Assert.Equal(65, forecast);
            // The dealt damage is the forecast divided by 0.75: 65 / 0.75 = 86.67 truncates to 86,
            // so the enemy is left with 14 HP.
            Assert.Equal((int)(forecast / 0.75f), 100 - enemy.HP);
        }
    }
}
