/*
 * Nodes that change one stat of the player or of an NPC. SetCharacterProperty runs the stored base
 * value through Execute and clamps HP and MP. It then passes the character's display name and the
 * localized stat name to ShowMessage, which each subclass overrides to pick its template.
 * SetCharacterUpgradableProperty instead adds Execute(0) as experience and asks the character to
 * upgrade. Subclasses supply only the id, through GetId, and the message text; both bases skip
 * everything outside play mode, return false for an empty id and follow the graph's IsShowMessage
 * variable.
 */
using Fenratro.Data;
using Fenratro.UI;
using Fenratro.Utility;
using UnityEngine;

namespace Fenratro.Flow
{
	/// <summary>
	/// 設定角色屬性
	/// </summary>
	public abstract class SetCharacterProperty : CalculatorAction
    {
        [InputField("角色屬性", true)]
        public CharacterProperty property;

        protected abstract string GetId();

        public override bool GetValue()
        {
            if (!Application.isPlaying) return false;
            string id = GetId();
            if (id.IsNullOrEmpty()) return false;
            // Character holds the stats and Exterior holds the name, and both are indexed by the
            // same id.
            var character = Game.GameData.Character[id];
            var exterior = Game.GameData.Exterior[id];

            // Only Base changes: it is read, passed through Execute, and the result overwrites it.
            character.Property[property].Base = Execute(character.Property[property].Base);
            switch (property)
            {
                case CharacterProperty.HP:
                    // HP and MP are kept between 1 and the current maximum's Value. For example,
                    // base 30 minus 50 gives -20, which is stored as 1; base 30 plus 90 gives 120
                    // against a max of 100, which is stored as 100.
                    character.Property[property].Base = Mathf.Clamp(character.Property[property].Base, 1, character.Property[CharacterProperty.Max_HP].Value);
                    break;
                case CharacterProperty.MP:
                    character.Property[property].Base = Mathf.Clamp(character.Property[property].Base, 1, character.Property[CharacterProperty.Max_MP].Value);
                    break;
            }
            string npc_name = $"{exterior.SurName}{exterior.Name}";
            // The stat's display text is keyed by enum name, e.g. HP reads "Property_HP", and it
            // is fetched whether or not a message is shown.
            var stringTable = Game.Data.Get<StringTable>($"Property_{property.ToString()}");

            if (Graph != null)
            {
                bool isShow = (bool)Graph?.GetVariable("IsShowMessage");
                if (!isShow)
                    return true;
            }

            ShowMessage(npc_name, stringTable.Text);
            return true;
        }

        /// <summary>
        /// Empty here, so a subclass that does not override it shows nothing.
        /// </summary>
        protected virtual void ShowMessage(string npc_name, string property_name) { }

        public override string ToString()
        {
            // The label is the stat's display name followed by the base class's own ToString text.
            string propertyStr = EnumDisplayName.GetEnumDisplayName(typeof(CharacterProperty), property.ToString("g"));
            return $"設定編號 : {GetId()} 的 {propertyStr} {base.ToString()}";
        }
    }

    /// <summary>
    /// 獎勵/屬性/玩家/屬性
    /// </summary>
    [Description("獎勵/屬性/玩家/屬性")]
    public class SetPlayerPropertyAction : SetCharacterProperty
    {
        /// <summary>
        /// The player's id comes from GameConfig.Player, so this node needs no id field.
        /// </summary>
        protected override string GetId() => GameConfig.Player;

        protected override void ShowMessage(string npc_name, string property_name)
        {
            string messageText = "{0}";
            switch (method)
            {
                case Method.Add:
                case Method.Assign:
                    // Affiliation uses the same template for both directions, and that template is
                    // posted unformatted, without a name or value.
                    if (property == CharacterProperty.HP)
                        messageText = Game.Data.Get<StringTable>("Reward20103_PlayerHpRecover").Text;
                    else if (property == CharacterProperty.MP)
                        messageText = Game.Data.Get<StringTable>("Reward20105_PlayerMpRecover").Text;
                    else if (property == CharacterProperty.Affiliation)
                        messageText = Game.Data.Get<StringTable>("Reward20107_PlayerXiaConceptionRight").Text;
                    else
                        messageText = Game.Data.Get<StringTable>("Reward20101_PlayerPropertyUp").Text;
                    break;
                case Method.Sub:
                case Method.Clear:
                    if (property == CharacterProperty.HP)
                        messageText = Game.Data.Get<StringTable>("Reward20104_PlayerHpLose").Text;
                    else if (property == CharacterProperty.MP)
                        messageText = Game.Data.Get<StringTable>("Reward20106_PlayerMpLose").Text;
                    else if (property == CharacterProperty.Affiliation)
                        messageText = Game.Data.Get<StringTable>("Reward20107_PlayerXiaConceptionRight").Text;
                    else
                        messageText = Game.Data.Get<StringTable>("Reward20102_PlayerPropertyDown").Text;
                    break;
            }

            string msg = "";

            // HP and MP templates take only the amount, while other stats take the stat name and
            // then the amount. The amount is the configured value, not the clamped change, so
            // healing 50 when only 10 was missing still says 50.
            if (property == CharacterProperty.HP || property == CharacterProperty.MP)
                msg = string.Format(messageText, value);
            else if (property == CharacterProperty.Affiliation)
                msg = messageText;
            else
                msg = string.Format(messageText, property_name, value);

            Game.UI.AddMessage(msg, UIPromptMessage.PromptType.Normal);
        }


    }

    /// <summary>
    /// 獎勵/屬性/NPC/屬性
    /// </summary>
    [Description("獎勵/屬性/NPC/屬性")]
    public class SetNpcPropertyAction : SetCharacterProperty
    {
        /// <summary>
        /// The NPC's character id; an empty value makes GetValue return false before any lookup.
        /// </summary>
        [InputField("NPC 的 Character 編號", true)]
        public string npcId;

        protected override string GetId() => npcId;

        protected override void ShowMessage(string npc_name, string property_name)
        {
            string messageText = "{0}";
            switch (method)
            {
                case Method.Add:
                case Method.Assign:
                    if (property == CharacterProperty.HP)
                        messageText = Game.Data.Get<StringTable>("Reward20203_NpcHpRecover").Text;
                    else if (property == CharacterProperty.MP)
                        messageText = Game.Data.Get<StringTable>("Reward20205_NpcMpRecover").Text;
                    else
                        messageText = Game.Data.Get<StringTable>("Reward20201_NpcPropertyUp").Text;
                    break;
                case Method.Sub:
                case Method.Clear:
                    if (property == CharacterProperty.HP)
                        messageText = Game.Data.Get<StringTable>("Reward20204_NpcHpLose").Text;
                    else if (property == CharacterProperty.MP)
                        messageText = Game.Data.Get<StringTable>("Reward20206_NpcMpLose").Text;
                    else
                        messageText = Game.Data.Get<StringTable>("Reward20202_NpcPropertyDown").Text;
                    break;
            }

            string msg = "";

            // NPC templates put the NPC's name first: HP and MP get name and amount, and any other
            // stat gets name, stat name and amount. Affiliation has no special case here.
            if (property == CharacterProperty.HP || property == CharacterProperty.MP)
                msg = string.Format(messageText, npc_name, value);
            else
                msg = string.Format(messageText, npc_name, property_name, value);

            Game.UI.AddMessage(msg, UIPromptMessage.PromptType.Normal);
        }


    }

    /// <summary>
    /// 設定角色升級屬性
    /// </summary>
    public abstract class SetCharacterUpgradableProperty : CalculatorAction
    {
        [InputField("角色升級屬性", true)]
        public CharacterUpgradableProperty property;

        protected abstract string GetId();

        public override bool GetValue()
        {
            if (!Application.isPlaying) return false;
            string id = GetId();
            if (id.IsNullOrEmpty()) return false;
            var character = Game.GameData.Character[id];
            var exterior = Game.GameData.Exterior[id];

            // Execute runs on zero, so its result is the amount alone rather than a new total, and
            // that amount is added as experience.
            int addValue = Execute(0);
            character.AddUpgradeablePropertyExp(property, addValue);
            // UpgradeProperty is called only after the experience is added, so it sees the new
            // amount.
            character.UpgradeProperty(false);

            string npc_name = $"{exterior.SurName}{exterior.Name}";

            if (Graph != null)
            {
                bool isShow = (bool)Graph?.GetVariable("IsShowMessage");
                if (!isShow)
                    return true;
            }

            ShowMessage(npc_name);
            return true;
        }

        /// <summary>
        /// Empty default; only subclasses that override it post anything.
        /// </summary>
        protected virtual void ShowMessage(string npc_name) { }

        public override string ToString()
        {
            string propertyStr = EnumDisplayName.GetEnumDisplayName(typeof(CharacterUpgradableProperty), property.ToString("g"));
            return $"設定編號 : {GetId()} 的 {propertyStr} {base.ToString()}";
        }
    }

    /// <summary>
    /// 獎勵/屬性/玩家/升級屬性
    /// </summary>
    [Description("獎勵/屬性/玩家/升級屬性")]
    public class SetPlayerUpgradableProperty : SetCharacterUpgradableProperty
    {
        protected override string GetId() => GameConfig.Player;

        protected override void ShowMessage(string npc_name)
        {
            string messageText = "{0}";
            // Only Add and Assign pick a stat template; Sub and Clear keep "{0}", so their message
            // is just the number.
            switch (method)
            {
                case Method.Add:
                case Method.Assign:
                    switch (property)
                    {
                        case CharacterUpgradableProperty.Str:
                            messageText = Game.Data.Get<StringTable>("Reward20301_PlayerStrUp").Text;
                            break;
                        case CharacterUpgradableProperty.Vit:
                            messageText = Game.Data.Get<StringTable>("Reward20302_PlayerVitUp").Text;
                            break;
                        case CharacterUpgradableProperty.Dex:
                            messageText = Game.Data.Get<StringTable>("Reward20303_PlayerDexUp").Text;
                            break;
                        case CharacterUpgradableProperty.Spi:
                            messageText = Game.Data.Get<StringTable>("Reward20304_PlayerSpiUp").Text;
                            break;
                        case CharacterUpgradableProperty.Vibrant:
                            messageText = Game.Data.Get<StringTable>("Reward20305_PlayerVibrantUp").Text;
                            break;
                        case CharacterUpgradableProperty.Cultivated:
                            messageText = Game.Data.Get<StringTable>("Reward20306_PlayerCultivatedUp").Text;
                            break;
                        case CharacterUpgradableProperty.Resolute:
                            messageText = Game.Data.Get<StringTable>("Reward20307_PlayerResoluteUp").Text;
                            break;
                        case CharacterUpgradableProperty.Brave:
                            messageText = Game.Data.Get<StringTable>("Reward20308_PlayerBraveUp").Text;
                            break;
                        case CharacterUpgradableProperty.Zither:
                            messageText = Game.Data.Get<StringTable>("Reward20309_PlayerZitherUp").Text;
                            break;
                        case CharacterUpgradableProperty.Chess:
                            messageText = Game.Data.Get<StringTable>("Reward20310_PlayerChessUp").Text;
                            break;
                        case CharacterUpgradableProperty.Calligraphy:
                            messageText = Game.Data.Get<StringTable>("Reward20311_PlayerCalligraphyUp").Text;
                            break;
                        case CharacterUpgradableProperty.Painting:
							messageText = Game.Data.Get<StringTable>("Reward20312_PlayerPaintingUp").Text;
                            break;
                    }
                    break;
            }

            string msg = "";
            // Integer division drops the remainder, e.g. value 250 shows 2 and 99 shows 0.
            msg = string.Format(messageText, value / 100);

            Game.UI.AddMessage(msg, UIPromptMessage.PromptType.Normal);
        }

    }
}
