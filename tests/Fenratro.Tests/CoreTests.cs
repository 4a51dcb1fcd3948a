/*
 * Checks core data once GameBoot.Start has run: table rows read through Game.Data, the platform
 * chosen at boot, default new-game data, and an action-language cell parsed into nodes and written
 * back.
 */
using Fenratro.Data;
using Fenratro.Data.Converter;
using Fenratro.Flow;
using Fenratro.Platform;
using Xunit;

namespace Fenratro.Tests
{
    public class CoreTests
    {
        [Fact]
        public void DataTableRowIsReadThroughTheBoundDataManager()
        {
            GameBoot.Start();

            CharacterInfo info = Game.Data.Get<CharacterInfo>("in0101");
            Assert.Equal(1, info.Level);
            Assert.Equal(Element.None, info.Element);
            Assert.Equal(120, info.Property[CharacterProperty.Max_HP]);
            Assert.Equal(10, info.UpgradeableProperty[CharacterUpgradableProperty.Str]);
            Assert.Equal(3, info.GrowProperty[CharacterUpgradableProperty.Str].Max);
            Assert.Equal(new[] { "begin_01" }, info.Talents);
            Assert.Equal("Yun", Game.Data.Get<CharacterExterior>("in0101").Name);
            // An unknown id yields null rather than an exception.
            Assert.Null(Game.Data.Get<CharacterInfo>("no_such_id"));
        }

        [Fact]
        public void TheSteamStandInRefusesSoTheGameGoesOnStandalone()
        {
            GameBoot.Start();

            // The platform chosen at boot ends up as StandalonePlatform.
            Assert.IsType<StandalonePlatform>(Game.Platform);
        }

        [Fact]
        public void NewGameDataPutsThePlayerInThePartyWithHisCharacterInfo()
        {
            GameBoot.Start();

            GameData data = GameData.GetDefault(Game.Kernel);
            Assert.Contains(GameConfig.Player, data.Party);
            CharacterInfoData player = data.Character[GameConfig.Player];
            Assert.Equal(120, player.Property[CharacterProperty.Max_HP].Value);
            // The exterior id may be either of two values, so both are accepted.
            Assert.Contains(data.Exterior[GameConfig.Player].Id, new[] { "in0101", "in0115" });
        }

        [Fact]
        public void ActionLanguageCellIsParsedIntoItsNodesAndWrittenBack()
        {
            // Each node is an object keyed by its type name with its arguments after the colon;
            // the LogicalNode holds a list of two child nodes and one trailing argument.
            string cell = "{ \"LogicalNode\" : [ { \"CheckFlag\" : 1, 1, \"met_teacher\"} , { \"CheckMoney\" : 100, 0}  ], 0} ";

            OutputNode node = OutputNodeConvert.Deserialize(cell);

            var logical = Assert.IsType<LogicalNode>(node);
            var flag = Assert.IsType<CheckFlag>(logical.inputListNode[0]);
            Assert.Equal("met_teacher", flag.flagName);
            Assert.Equal(Operator.Equal, flag.op);
            var money = Assert.IsType<CheckMoney>(logical.inputListNode[1]);
            Assert.Equal(100, money.value);
            Assert.Equal(Operator.GreaterThen, money.op);
            // Serialize gives back the exact input string, spacing included.
            Assert.Equal(cell, OutputNodeConvert.Serialize(node));
        }
    }
}
