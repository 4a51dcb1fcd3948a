/*
 * Checks the flow pieces directly, each test from a freshly booted game: an event cube's click
 * running its actions and condition, a cinematic stepping over frames, schedules that loop or
 * point past their end, and the flow graph converter refusing bad cells. Results are read back
 * from GameData flags and money after GameBoot.Run has run frames.
 */
using System;
using Artemis;
using Fenratro.Data;
using Fenratro.Data.Converter;
using Fenratro.Features;
using Fenratro.Flow;
using Xunit;

namespace Fenratro.Tests
{
    public class FlowTests
    {
        [Fact]
        public void EventCubeRowClickedRunsItsActionsAndItsConditionThenHolds()
        {
            GameBoot.Start();
            EventCube cube = Game.Data.Get<EventCube>("flow_teacher");
            int money = Game.GameData.Money;
            // The cube's create condition is expected false before the click and true after it, so
            // the click itself is what satisfies it.
            Assert.False(cube.CreateCondition.GetValue<bool>());

            // As EventCubeCreateInfo joins a cube: its InteractiveEvent on the entity's InteractiveComponent.
            Entity entity = Game.EntityManager.CreateEntity(EntityType.EVENTCUBE, cube.Id);
            var interactive = new InteractiveComponent(cube.InteractiveEvent);
            entity.AddComponent(interactive);
            // The click runs the cube's event at once; the assertions below follow without running
            // any frames.
            interactive.OnClick();

            Assert.Equal(1, Game.GameData.Flag["met_teacher"]);
            Assert.Equal(money + 150, Game.GameData.Money);
            Assert.True(cube.CreateCondition.GetValue<bool>());
        }

        [Fact]
        public void CinematicRunsOverFramesInItsNextParallelAndBranchOrder()
        {
            GameBoot.Start();
            var flag = Game.GameData.Flag;
            bool ended = false;
            var cinematic = new CinematicComponent(Game.Updater.Frame);
            cinematic.SetScheduler(string.Format(GameConfig.CinematicPath, "flow_test"), () => ended = true);
            cinematic.Execute();

            // One frame per step: the first frame sets cine_start but not yet cine_side, and the
            // second sets cine_side but not yet cine_true, so the side branch runs a frame after
            // the start rather than with it.
            GameBoot.Run(1);
            Assert.Equal((1, 0), (flag["cine_start"], flag["cine_side"]));
            GameBoot.Run(1);
            Assert.Equal((1, 0), (flag["cine_side"], flag["cine_true"]));
            Assert.False(ended);
            // Ten more frames are enough for the rest; the end callback given to SetScheduler sets
            // ended, and the branch taken is the one that sets cine_true, never cine_false.
            GameBoot.Run(10);
            Assert.True(ended && cinematic.IsComplete());
            Assert.Equal((1, 0), (flag["cine_true"], flag["cine_false"]));
        }

        [Fact]
        public void ScheduleThatLoopsForeverIsCutAtItsStepLimit()
        {
            GameBoot.Start();
            var schedule = new NpcSchedulerComponent(Game.Updater.Frame);
            // The only node's Next is 0, its own index, so the schedule would loop forever; the
            // expected 9001 on laps is the count at which the test name says it is cut.
            schedule.graph = new ScheduleGraph("{ \"Nodes\": [ { \"Node\": \"{ \\\"SetFlagAction\\\" : 1, 1, \\\"laps\\\"} \", \"Next\": 0, \"Prallel\": -1 } ] }");
            schedule.Execute();

            GameBoot.Run(2);

            Assert.True(schedule.IsComplete());
            Assert.Equal(9001, Game.GameData.Flag["laps"]);
        }

        [Fact]
        public void ScheduleWhoseStepPointsJustPastItsEndStopsThere()
        {
            GameBoot.Start();
            var schedule = new NpcSchedulerComponent(Game.Updater.Frame);
            // Next is 1, one past the last index 0, so after the node runs once the schedule ends
            // and steps stays at 1.
            schedule.graph = new ScheduleGraph("{ \"Nodes\": [ { \"Node\": \"{ \\\"SetFlagAction\\\" : 1, 1, \\\"steps\\\"} \", \"Next\": 1, \"Prallel\": -1 } ] }");
            schedule.Execute();

            GameBoot.Run(2);

            Assert.True(schedule.IsComplete());
            Assert.Equal(1, Game.GameData.Flag["steps"]);
        }

        [Fact]
        public void CellWithAnUnknownNodeOrTwoTopNodesIsRefused()
        {
            var converter = new BaseFlowGraphConverter();

            Assert.Throws<ArgumentNullException>(() => converter.StringToField("{ \"NoSuchNode\" : 1} ")); // no type of that name to make
            Assert.Throws<NotSupportedException>(() => converter.StringToField("{ \"RewardMoney\" : 1, 5} { \"RewardMoney\" : 1, 5} "));
        }
    }
}
