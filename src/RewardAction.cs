/*
 * Flow-graph reward actions that change a character's upgradable properties, skills, mantras,
 * specials and traits, then can post a UI prompt about it. Each abstract base gets a character id
 * from GetId, which returns either the fixed player id or an NPC id set in the editor. It then
 * fetches that character's info and exterior records from Game.GameData, applies the change, and
 * calls a virtual ShowMessage that the player and NPC subclasses override with their own
 * string-table template. When the action belongs to a Graph, that graph's IsShowMessage variable
 * decides whether the prompt appears. The player variants of learn and replace also open or close
 * entries in the nurturance order manager, and they do this after the base change has run.
 */
using UnityEngine;
using Fenratro.Manager;
using Fenratro.Data;
using Fenratro.Utility;

//獎勵相關的節點
namespace Fenratro
{
    namespace Flow
    {
        /// <summary>
        /// Builds the reward prompt for an upgradable-property change on an NPC. The property,
        /// method and value fields are inherited from SetCharacterUpgradableProperty.
        /// </summary>
        [Description("獎勵/屬性/NPC/升級屬性")]
        public class SetNpcUpgradableProperty : SetCharacterUpgradableProperty
        {
            /// <summary>
            /// Character key for the NPC. GetId returns it unchanged.
            /// </summary>
            [InputField("NPC 的 Character 編號")]
            public string npcId;

            protected override string GetId() => npcId;

            /// <summary>
            /// Picks one string-table template per property, and only when the method is Assign or
            /// Add. For any other method, or a property with no case below, the template stays
            /// "{0}", so the prompt shows just the NPC name.
            /// </summary>
            protected override void ShowMessage(string npc_name)
            {
                string messageText = "{0}";
                // Every property case has the same shape: an inner switch on method that replaces
                // the template only for Assign or Add. Adding a new property therefore needs a new
                // outer case, or its prompt falls back to the bare name.
                switch (property)
                {
                    case CharacterUpgradableProperty.Str:
                        {
                            switch (method)
                            {
                                case Method.Assign:
                                case Method.Add:
                                    messageText = Game.Data.Get<StringTable>("Reward20401_NpcStrUp").Text;
                                    break;
                            }
                        }
                        break;

                    case CharacterUpgradableProperty.Vit:
                        {
                            switch (method)
                            {
                                case Method.Assign:
                                case Method.Add:
                                    messageText = Game.Data.Get<StringTable>("Reward20402_NpcVitUp").Text;
                                    break;
                            }
                        }
                        break;

                    case CharacterUpgradableProperty.Dex:
                        {
                            switch (method)
                            {
                                case Method.Assign:
                                case Method.Add:
                                    messageText = Game.Data.Get<StringTable>("Reward20403_NpcDexUp").Text;
                                    break;
                            }
                        }
                        break;

                    case CharacterUpgradableProperty.Spi:
                        {
                            switch (method)
                            {
                                case Method.Assign:
                                case Method.Add:
                                    messageText = Game.Data.Get<StringTable>("Reward20404_NpcSpiUp").Text;
                                    break;
                            }
                        }
                        break;

                    case CharacterUpgradableProperty.Vibrant:
                        {
                            switch (method)
                            {
                                case Method.Assign:
                                case Method.Add:
                                    messageText = Game.Data.Get<StringTable>("Reward20405_NpcVibrantUp").Text;
                                    break;
                            }
                        }
                        break;

                    case CharacterUpgradableProperty.Cultivated:
                        {
                            switch (method)
                            {
                                case Method.Assign:
                                case Method.Add:
                                    messageText = Game.Data.Get<StringTable>("Reward20406_NpcCultivatedUp").Text;
                                    break;
                            }
                        }
                        break;

                    case CharacterUpgradableProperty.Resolute:
                        {
                            switch (method)
                            {
                                case Method.Assign:
                                case Method.Add:
                                    messageText = Game.Data.Get<StringTable>("Reward20407_NpcResoluteUp").Text;
                                    break;
                            }
                        }
                        break;

                    case CharacterUpgradableProperty.Brave:
                        {
                            switch (method)
                            {
                                case Method.Assign:
                                case Method.Add:
                                    messageText = Game.Data.Get<StringTable>("Reward20408_NpcBraveUp").Text;
                                    break;
                            }
                        }
                        break;

                    case CharacterUpgradableProperty.Zither:
                        {
                            switch (method)
                            {
                                case Method.Assign:
                                case Method.Add:
                                    messageText = Game.Data.Get<StringTable>("Reward20409_NpcZitherUp").Text;
                                    break;
                            }
                        }
                        break;

                    case CharacterUpgradableProperty.Chess:
                        {
                            switch (method)
                            {
                                case Method.Assign:
                                case Method.Add:
                                    messageText = Game.Data.Get<StringTable>("Reward20410_NpcChessUp").Text;
                                    break;
                            }
                        }
                        break;

                    case CharacterUpgradableProperty.Calligraphy:
                        {
                            switch (method)
                            {
                                case Method.Assign:
                                case Method.Add:
                                    messageText = Game.Data.Get<StringTable>("Reward20411_NpcCalligraphyUp").Text;
                                    break;
                            }
                        }
                        break;

                    case CharacterUpgradableProperty.Painting:
                        {
                            switch (method)
                            {
                                case Method.Assign:
                                case Method.Add:
                                    messageText = Game.Data.Get<StringTable>("Reward20412_NpcPaintingUp").Text;
                                    break;
                            }
                        }
                        break;

                }
                string message_text = "";
                // The template receives the NPC name first and the amount second. The amount is
                // value divided by 100, so a stored 500 is shown as 5.
                message_text = messageText.ParametersFormat(npc_name, value / 100);
                // Property prompts use the Normal prompt type. Skill, mantra and special learning
                // prompts use Special.
                Game.UI.AddMessage(message_text, UI.UIPromptMessage.PromptType.Normal);
            }
        }

        /// <summary>
        /// Base for learning or abolishing one skill, by id, on the character that GetId returns.
        /// </summary>
        public abstract class SetSkill : GameAction
        {
            /// <summary>
            /// Assign and Add both learn the skill. Sub and Clear both abolish it.
            /// </summary>
            [InputField("修改方式")]
            public Method method;
            /// <summary>
            /// Skill id. It is checked against the Skill table before anything on the character
            /// changes.
            /// </summary>
            [InputField("值")]
            public string value = "";

            protected abstract string GetId();

            /// <summary>
            /// Returns false outside play mode, for an empty character id, when there is no game
            /// data, or when the id is not in the Skill table. Otherwise it applies the change and
            /// returns true, whether or not a prompt is shown.
            /// </summary>
            public override bool GetValue()
            {
                if (!Application.isPlaying)
                    return false;
                string characterId = GetId();
                if (characterId.IsNullOrEmpty())
                    return false;

                GameData data = Game.GameData;
                if (data == null)
                    return false;

                // Both records are looked up by the same id. The exterior record supplies the
                // surname plus given name passed to ShowMessage. For the player variant this is
                // the player's name, and the player templates ignore it.
                CharacterInfoData character_data = data.Character[characterId];
                CharacterExteriorData character_exs = data.Exterior[characterId];
                string npc_name = character_exs.SurName + character_exs.Name;

                // The id is validated before the switch, so an unknown id logs an error and leaves
                // the character unchanged.
                Skill skill = Game.Data.Get<Skill>(value);
                if (skill == null)
                {
                    Logger.LogError("無此技能ID : " + value + " 無法習得技能");
                    return false;
                }    

                // Assign and Add call the same LearnSkill with false as the second argument. Sub
                // and Clear call the same AbolishSkill, so the four methods collapse into two
                // behaviours.
                switch (this.method)
                {
                    case Method.Assign:
                        character_data.LearnSkill(value, false);
                        break;
                    case Method.Add:
                        character_data.LearnSkill(value, false);
                        break;
                    case Method.Sub:
                        character_data.AbolishSkill(value);
                        break;
                    case Method.Clear:
                        character_data.AbolishSkill(value);
                        break;
                }
                // The skill entry is read back after the change so its item's display name can go
                // into the prompt.
                SkillData skill_data = character_data.Skill[value];

                // With no Graph the prompt is always shown. With a Graph, a false IsShowMessage
                // skips the prompt but still returns true, so the change counts as done.
                if (Graph != null)
                {
                    bool is_show_message = (bool)Graph?.GetVariable("IsShowMessage");
                    if (!is_show_message)
                        return true;
                }
                ShowMessage(npc_name, skill_data.Item.Name);

                return true;
            }

            /// <summary>
            /// Empty by default, so a subclass that does not override it shows no prompt.
            /// </summary>
            protected virtual void ShowMessage(string npc_name, string skill_name)
            { }

            /// <summary>
            /// Editor summary text. Sub and Clear read as delete (刪除), and every other method reads
            /// as add (新增). The text is followed by the character id and the skill id.
            /// </summary>
            public override string ToString()
            {
                string methodText = "新增";
                switch (method)
                {
                    case Method.Sub:
                    case Method.Clear:
                        methodText = "刪除";
                        break;
                }

                return "設定編號 : {0} {1} 技能 {2} ".ParametersFormat(GetId(), methodText, value);
            }
        }

        /// <summary>
        /// Player version. It does the same learn or abolish as SetSkill, plus opening or closing
        /// the matching skill entry in the nurturance order manager.
        /// </summary>
        [Description("獎勵/武學/玩家/習得技能")]
        public class SetPlayerSkill : SetSkill
        {
            /// <summary>
            /// GameConfig.Player supplies the player's character id.
            /// </summary>
            protected override string GetId() => GameConfig.Player;

            /// <summary>
            /// Runs the base change first and returns false if it failed, so an unknown skill id
            /// never reaches the order manager. A suppressed prompt still counts as success here.
            /// </summary>
            public override bool GetValue()
            {
                if (!Application.isPlaying)
                    return false;

                if (!base.GetValue())
                    return false;

                // The id and game data are fetched again because the base method keeps them in
                // locals.
                string characterId = GetId();

                if (characterId.IsNullOrEmpty())
                    return false;

                GameData data = Game.GameData;
                if (data == null)
                    return false;

                CharacterInfoData character_data = data.Character[characterId];
                var nurturance_order_manager = data.NurturanceOrder;

                // Mirrors the base switch: the learning methods open the skill's order entry and
                // the removing methods close it, using the same skill id.
                switch (this.method)
                {
                    case Method.Assign:
                        nurturance_order_manager.OpenSkillOrder(value);
                        break;
                    case Method.Add:
                        nurturance_order_manager.OpenSkillOrder(value);
                        break;
                    case Method.Sub:
                        nurturance_order_manager.CloseSkillOrder(value);
                        break;
                    case Method.Clear:
                        nurturance_order_manager.CloseSkillOrder(value);
                        break;
                }
                return true;
            }

            /// <summary>
            /// Fills the learn template with the skill name only. For Sub or Clear the template
            /// stays "{0}", so the prompt is just the skill name.
            /// </summary>
            protected override void ShowMessage(string npc_name, string skill_name)
            {
                string messageText = "{0}";
                switch (method)
                {
                    case Method.Assign:
                    case Method.Add:
                        messageText = Game.Data.Get<StringTable>("Reward30101_PlayerLearnSkill").Text;
                        break;
                }
                string message_text = "";
                message_text = messageText.ParametersFormat(skill_name);
                Game.UI.AddMessage(message_text, UI.UIPromptMessage.PromptType.Special);
            }
        }

        /// <summary>
        /// NPC version. The character id comes from the editor and there is no order-manager step.
        /// </summary>
        [Description("獎勵/武學/NPC/習得技能")]
        public class SetNpcSkill : SetSkill
        {
            [InputField("NPC 的 Character 編號")]
            public string npcId;

            protected override string GetId() => npcId;

            /// <summary>
            /// The template receives the NPC name, then the skill name. For Sub or Clear the "{0}"
            /// template yields just the NPC name.
            /// </summary>
            protected override void ShowMessage(string npc_name, string skill_name)
            {
                string messageText = "{0}";
                switch (method)
                {
                    case Method.Assign:
                    case Method.Add:
                        messageText = Game.Data.Get<StringTable>("Reward30201_NpcLearnSkill").Text;
                        break;
                }
                string message_text = "";
                message_text = messageText.ParametersFormat(npc_name, skill_name);
                Game.UI.AddMessage(message_text, UI.UIPromptMessage.PromptType.Special);
            }
        }

        /// <summary>
        /// Base for recomputing the experience of a skill the character has already learned. The
        /// arithmetic comes from CalculatorAction, through its method and value fields and Execute.
        /// </summary>
        public abstract class SetSkillEXP : CalculatorAction
        {
            /// <summary>
            /// Skill id to change. It must already be a key in the character's Skill collection.
            /// </summary>
            [InputField("編號")]
            public string Id;

            protected abstract string GetId();

            /// <summary>
            /// Returns false outside play mode, for an empty character id, a missing character
            /// record, or a skill the character has not learned. This action never learns a skill.
            /// </summary>
            public override bool GetValue()
            {
                if (!Application.isPlaying)
                    return false;

                string characterId = GetId();
                if (characterId.IsNullOrEmpty())
                    return false;
                CharacterInfoData character_data = Game.GameData.Character[characterId];
                CharacterExteriorData character_exs = Game.GameData.Exterior[characterId];
                string npc_name = character_exs.SurName + character_exs.Name;
                if (character_data == null)
                    return false;
                // Only an existing skill entry is changed. An unknown Id returns false without
                // logging anything.
                if (!character_data.Skill.ContainsKey(Id))
                    return false;

                // Execute from CalculatorAction maps the current Exp to the new value, and the
                // result is written straight back to the same entry.
                character_data.Skill[Id].Exp = Execute(character_data.Skill[Id].Exp);

                // AddExp is called with zero after the direct assignment. It adds no experience,
                // so whatever else AddExp does runs against the Exp just stored.
                character_data.Skill[Id].AddExp(0);

                SkillData skill_data = character_data.Skill[Id];
                if (Graph != null)
                {
                    bool is_show_message = (bool)Graph?.GetVariable("IsShowMessage");
                    if (!is_show_message)
                        return true;
                }
                // The prompt receives the configured value, not the resulting Exp. Adding 50 to an
                // Exp of 120 therefore reports 50, not 170.
                ShowMessage(npc_name, skill_data.Item.Name, value);
                return true;
            }

            /// <summary>
            /// Empty by default; the player and NPC subclasses supply the text.
            /// </summary>
            protected virtual void ShowMessage(string npc_name, string skill_name,int exp)
            { }

            /// <summary>
            /// Editor summary listing the character id, the skill id, the method's enum name and
            /// the value.
            /// </summary>
            public override string ToString()
            {
                return "設定編號 : {0} {1} 技能經驗 {2} {3} ".ParametersFormat(GetId(), Id,  method, value);
            }
        }

        /// <summary>
        /// Player version. Unlike SetPlayerSkill, it has no order-manager step.
        /// </summary>
        [Description("獎勵/武學/玩家/技能經驗")]
        public class SetPlayerSkillEXP : SetSkillEXP
        {

            protected override string GetId() => GameConfig.Player;


            /// <summary>
            /// The template receives the skill name, then the amount. For Sub or Clear the "{0}"
            /// template shows only the skill name.
            /// </summary>
            protected override void ShowMessage(string npc_name, string skill_name,int exp)
            {
                string messageText = "{0}";
                switch (method)
                {
                    case Method.Assign:
                    case Method.Add:
                        messageText = Game.Data.Get<StringTable>("Reward30301_PlayerGetSkillExp").Text;
                        break;
                }
                string message_text= "";
                message_text= messageText.ParametersFormat( skill_name, exp);
                Game.UI.AddMessage(message_text, UI.UIPromptMessage.PromptType.Normal);
            }
        }

        /// <summary>
        /// NPC version, keyed by the editor-set npcId.
        /// </summary>
        [Description("獎勵/武學/NPC/技能經驗")]
        public class SetNpcSkillEXP : SetSkillEXP
        {
            [InputField("NPC 的 Character 編號")]
            public string npcId;

            protected override string GetId() => npcId;

            /// <summary>
            /// The template receives the NPC name, then the skill name, then the amount. Other
            /// methods leave "{0}", which shows the NPC name.
            /// </summary>
            protected override void ShowMessage(string npc_name, string skill_name, int exp)
            {
                string messageText = "{0}";
                switch (method)
                {
                    case Method.Assign:
                    case Method.Add:
                        messageText = Game.Data.Get<StringTable>("Reward30401_NpcGetSkillExp").Text;
                        break;
                }
                string message_text = "";
                message_text = messageText.ParametersFormat(npc_name, skill_name, exp);
                Game.UI.AddMessage(message_text, UI.UIPromptMessage.PromptType.Normal);
            }
        }

        /// <summary>
        /// Base for swapping one learned skill for another through CharacterInfoData.ReplaceSkill.
        /// </summary>
        public abstract class ReplaceSkill : GameAction
        {
            [InputField("舊的技能ID")]
            public string OldID = "";

            /// <summary>
            /// The new skill is read from the character's Skill collection after the swap to name
            /// it in the prompt.
            /// </summary>
            [InputField("新的技能ID")]
            public string NewID = "";


            protected abstract string GetId();

            /// <summary>
            /// Unlike SetSkill, neither id is checked against the Skill table, and the method
            /// always returns true once the character id is non-empty.
            /// </summary>
            public override bool GetValue()
            {
                if (!Application.isPlaying)
                    return false;
                string characterId = GetId();
                if (characterId.IsNullOrEmpty())
                    return false;
                CharacterInfoData character_data = Game.GameData.Character[characterId];
                CharacterExteriorData character_exs = Game.GameData.Exterior[characterId];
                string npc_name = character_exs.SurName + character_exs.Name;
                if (character_data != null)
                {
                    // The old and new ids are handed to ReplaceSkill as a pair, and the swap
                    // itself happens there.
                    character_data.ReplaceSkill(OldID, NewID);
                }
                SkillData skill_data = character_data.Skill[NewID];

                if(Graph != null)
                {
                    bool is_show_message = (bool)Graph?.GetVariable("IsShowMessage");
                    if (!is_show_message)
                        return true;
                }
                // The prompt names the new skill, not the old one.
                ShowMessage(npc_name, skill_data.Item.Name);
                return true;
            }
            protected virtual void ShowMessage(string npc_name, string skill_name)
            { }
            /// <summary>
            /// Editor summary: the character id, then the old skill id and the id it is replaced by
            /// (取代成).
            /// </summary>
            public override string ToString()
            {
                return "設定編號 : {0} 技能 {1} 取代成 {2}".ParametersFormat( GetId(), OldID, NewID);
            }
        }

        /// <summary>
        /// Player version. After the base swap it moves the nurturance order entry from the old
        /// skill to the new one.
        /// </summary>
        [Description("獎勵/武學/玩家/取代技能")]
        public class ReplacePlayerSkill : ReplaceSkill
        {
            protected override string GetId() => GameConfig.Player;

            /// <summary>
            /// The base return value is not checked, so the order step below runs whenever the
            /// player id is non-empty.
            /// </summary>
            public override bool GetValue()
            {
                if (!Application.isPlaying)
                    return false;
                base.GetValue();

                string characterId = GetId();
                if (characterId.IsNullOrEmpty())
                    return false;
                var nurturance_order_manager = Game.GameData.NurturanceOrder;
                // The old entry is closed before the new one is opened. A missing order manager
                // skips both calls but still returns true.
                if (nurturance_order_manager != null)
                {
                    nurturance_order_manager.CloseSkillOrder(OldID);
                    nurturance_order_manager.OpenSkillOrder(NewID);
                }

                return true;
            }
            /// <summary>
            /// There is no method switch here: a replace always uses the power-up template with the
            /// new skill's name.
            /// </summary>
            protected override void ShowMessage(string npc_name, string skill_name)
            {
                string messageText = "{0}";
                messageText = Game.Data.Get<StringTable>("Reward30501_PlayerSkillPowerUp").Text;
                string message_text = "";
                message_text = messageText.ParametersFormat(skill_name);
                Game.UI.AddMessage(message_text, UI.UIPromptMessage.PromptType.Special);
            }
        }
        /// <summary>
        /// NPC version of the skill swap, with no order-manager step.
        /// </summary>
        [Description("獎勵/武學/NPC/取代技能")]
        public class ReplaceNPCSkill : ReplaceSkill
        {
            [InputField("NPC 的 Character 編號")]
            public string npcId;

            protected override string GetId() => npcId;
            /// <summary>
            /// The power-up template receives the NPC name, then the new skill name.
            /// </summary>
            protected override void ShowMessage(string npc_name, string skill_name)
            {
                string messageText = "{0}";
                messageText = Game.Data.Get<StringTable>("Reward30601_NpcSkillPowerUp").Text;
                string message_text = "";
                message_text = messageText.ParametersFormat(npc_name, skill_name);
                Game.UI.AddMessage(message_text, UI.UIPromptMessage.PromptType.Special);
            }
        }

        /// <summary>
        /// Base for learning or abolishing one mantra by id. It follows the same steps and return
        /// rules as SetSkill.
        /// </summary>
        public abstract class SetMantra : GameAction
        {
            /// <summary>
            /// Assign and Add both learn the mantra. Sub and Clear both abolish it.
            /// </summary>
            [InputField("修改方式")]
            public Method method;
            /// <summary>
            /// Mantra id. It is checked against the Mantra table before the character changes.
            /// </summary>
            [InputField("值")]
            public string value = "";

            protected abstract string GetId();

            public override bool GetValue()
            {
                if (!Application.isPlaying)
                    return false;
                string characterId = GetId();
                if (characterId.IsNullOrEmpty())
                    return false;

                GameData data = Game.GameData;
                if (data == null)
                    return false;

                CharacterInfoData character_data = data.Character[characterId];
                CharacterExteriorData character_exs = data.Exterior[characterId];
                string npc_name = character_exs.SurName + character_exs.Name;

                // An id missing from the Mantra table logs an error and returns false before any
                // change.
                Mantra mantra = Game.Data.Get<Mantra>(value);
                if (mantra == null)
                {
                    Logger.LogError("無此心法ID : " + value + " 無法習得心法");
                    return false;
                }

                // LearnMantra takes only the id. The skill path passes an extra flag, but this one
                // does not.
                switch (this.method)
                {
                    case Method.Assign:
                        character_data.LearnMantra(value);
                        break;
                    case Method.Add:
                        character_data.LearnMantra(value);
                        break;
                    case Method.Sub:
                        character_data.AbolishMantra(value);
                        break;
                    case Method.Clear:
                        character_data.AbolishMantra(value);
                        break;
                }

                // The mantra entry is read back after the change to get its display name.
                MantraData mantra_data = character_data.Mantra[value];

                // Same gate as the other actions: no Graph means the prompt is always shown, and a
                // false IsShowMessage skips it but still returns true.
                if (Graph != null)
                {
                    bool is_show_message = (bool)Graph?.GetVariable("IsShowMessage");
                    if (!is_show_message)
                        return true;
                }
                ShowMessage(npc_name, mantra_data.Item.Name);
                return true;
            }

            protected virtual void ShowMessage(string npc_name, string mantra_name)
            { }

            /// <summary>
            /// Editor summary. Sub and Clear read as delete and all else as add, followed by the
            /// character id and the mantra id (心法).
            /// </summary>
            public override string ToString()
            {
                string methodText = "新增";
                switch (method)
                {
                    case Method.Sub:
                    case Method.Clear:
                        methodText = "刪除";
                        break;
                }

                return "設定編號 : {0} {1} 心法 {2} ".ParametersFormat(GetId(), methodText, value);
            }
        }

        /// <summary>
        /// Player version. It adds opening or closing of the mantra's nurturance order entry.
        /// </summary>
        [Description("獎勵/武學/玩家/習得心法")]
        public class SetPlayerMantra : SetMantra
        {
            protected override string GetId() => GameConfig.Player;

            /// <summary>
            /// The base runs first; if it fails, for example on an unknown mantra id, the order
            /// manager is left untouched.
            /// </summary>
            public override bool GetValue()
            {
                if (!Application.isPlaying)
                    return false;
                if (!base.GetValue())
                    return false;

                string characterId = GetId();

                if (characterId.IsNullOrEmpty())
                    return false;

                GameData data = Game.GameData;
                if (data == null)
                    return false;

                CharacterInfoData character_data = data.Character[characterId];
                var nurturance_order_manager = data.NurturanceOrder;

                // Learning methods open the mantra order entry and removing methods close it,
                // mirroring the base switch.
                switch (this.method)
                {
                    case Method.Assign:
                        nurturance_order_manager.OpenMantraOrder(value);
                        break;
                    case Method.Add:
                        nurturance_order_manager.OpenMantraOrder(value);
                        break;
                    case Method.Sub:
                        nurturance_order_manager.CloseMantraOrder(value);
                        break;
                    case Method.Clear:
                        nurturance_order_manager.CloseMantraOrder(value);
                        break;
                }
                return true;
            }

            /// <summary>
            /// Fills the learn template with the mantra name only. For Sub or Clear the prompt is
            /// the bare mantra name.
            /// </summary>
            protected override void ShowMessage(string npc_name, string mantra_name)
            {
                string messageText = "{0}";
                switch (method)
                {
                    case Method.Assign:
                    case Method.Add:
                        messageText = Game.Data.Get<StringTable>("Reward30701_PlayerLearnMantra").Text;
                        break;
                }
                string message_text = "";
                message_text = messageText.ParametersFormat(mantra_name);
                Game.UI.AddMessage(message_text, UI.UIPromptMessage.PromptType.Special);
            }
        }

        /// <summary>
        /// NPC version, with no order-manager step.
        /// </summary>
        [Description("獎勵/武學/NPC/習得心法")]
        public class SetNpcMantra : SetMantra
        {
            [InputField("NPC 的 Character 編號")]
            public string npcId;

            protected override string GetId() => npcId;

            /// <summary>
            /// The template receives the NPC name, then the mantra name.
            /// </summary>
            protected override void ShowMessage(string npc_name, string mantra_name)
            {
                string messageText = "{0}";
                switch (method)
                {
                    case Method.Assign:
                    case Method.Add:
                        messageText = Game.Data.Get<StringTable>("Reward30801_NpcLearnMantra").Text;
                        break;
                }
                string message_text = "";
                message_text = messageText.ParametersFormat(npc_name, mantra_name);
                Game.UI.AddMessage(message_text, UI.UIPromptMessage.PromptType.Special);
            }
        }

        /// <summary>
        /// Base for recomputing the experience of a mantra the character already has, using
        /// CalculatorAction's Execute.
        /// </summary>
        public abstract class SetMantraEXP : CalculatorAction
        {
            /// <summary>
            /// Mantra id. It must already be a key in the character's Mantra collection.
            /// </summary>
            [InputField("編號")]
            public string Id;

            protected abstract string GetId();

            /// <summary>
            /// Returns false outside play mode, for an empty character id, a missing character
            /// record, or a mantra the character lacks.
            /// </summary>
            public override bool GetValue()
            {
                if (!Application.isPlaying)
                    return false;

                string characterId = GetId();
                if (characterId.IsNullOrEmpty())
                    return false;
                CharacterInfoData character_data = Game.GameData.Character[characterId];
                CharacterExteriorData character_exs = Game.GameData.Exterior[characterId];
                string npc_name = character_exs.SurName + character_exs.Name;
                if (character_data == null)
                    return false;
                if (!character_data.Mantra.ContainsKey(Id))
                    return false;

                // The new Exp is computed from the current one and stored back before AddExp runs.
                character_data.Mantra[Id].Exp = Execute(character_data.Mantra[Id].Exp);

                // A zero AddExp adds nothing; it runs AddExp's own processing on the value just
                // set.
                character_data.Mantra[Id].AddExp(0);

                MantraData mantra_data = character_data.Mantra[Id];
                if (Graph != null)
                {
                    bool is_show_message = (bool)Graph?.GetVariable("IsShowMessage");
                    if (!is_show_message)
                        return true;
                }
                // Reports the configured value rather than the resulting Exp.
                ShowMessage(npc_name, mantra_data.Item.Name, value);
                return true;
            }

            protected virtual void ShowMessage(string npc_name, string mantra_name, int exp)
            { }

            /// <summary>
            /// Editor summary using the same wording (技能經驗) as the skill experience action. It
            /// lists the character id, the mantra id, the method and the value.
            /// </summary>
            public override string ToString()
            {
                return "設定編號 : {0} {1} 技能經驗 {2} {3} ".ParametersFormat(GetId(), Id, method, value);
            }
        }

        /// <summary>
        /// Player version of the mantra experience action. It has no order-manager step.
        /// </summary>
        [Description("獎勵/武學/玩家/心法經驗")]
        public class SetPlayerMantraEXP : SetMantraEXP
        {
            protected override string GetId() => GameConfig.Player;

            /// <summary>
            /// The template receives the mantra name, then the amount. Other methods fall back to
            /// the bare mantra name.
            /// </summary>
            protected override void ShowMessage(string npc_name, string mantra_name, int exp)
            {
                string messageText = "{0}";
                switch (method)
                {
                    case Method.Assign:
                    case Method.Add:
                        messageText = Game.Data.Get<StringTable>("Reward30901_PlayerGetMantraExp").Text;
                        break;
                }
                string message_text = "";
                message_text = messageText.ParametersFormat(mantra_name, exp);
                Game.UI.AddMessage(message_text, UI.UIPromptMessage.PromptType.Normal);
            }
        }

        /// <summary>
        /// NPC version, keyed by the editor-set npcId.
        /// </summary>
        [Description("獎勵/武學/NPC/心法經驗")]
        public class SetNpcMantraEXP : SetMantraEXP
        {
            [InputField("NPC 的 Character 編號")]
            public string npcId;

            protected override string GetId() => npcId;

            /// <summary>
            /// The template receives the NPC name, the mantra name and the amount, in that order.
            /// </summary>
            protected override void ShowMessage(string npc_name, string mantra_name, int exp)
            {
                string messageText = "{0}";
                switch (method)
                {
                    case Method.Assign:
                    case Method.Add:
                        messageText = Game.Data.Get<StringTable>("Reward31001_NpcGetMantraExp").Text;
                        break;
                }
                string message_text = "";
                message_text = messageText.ParametersFormat(npc_name, mantra_name, exp);
                Game.UI.AddMessage(message_text, UI.UIPromptMessage.PromptType.Normal);
            }
        }

        /// <summary>
        /// Base for swapping one mantra for another through CharacterInfoData.ReplaceMantra.
        /// </summary>
        public abstract class ReplaceMantra : GameAction
        {
            /// <summary>
            /// The editor labels read as skill ids, but both values are passed and looked up as
            /// mantra ids.
            /// </summary>
            [InputField("舊的技能ID")]
            public string OldID = "";

            [InputField("新的技能ID")]
            public string NewID = "";


            protected abstract string GetId();

            /// <summary>
            /// Neither id is checked against the Mantra table. The result is true once the
            /// character id is non-empty.
            /// </summary>
            public override bool GetValue()
            {
                if (!Application.isPlaying)
                    return false;
                string characterId = GetId();
                if (characterId.IsNullOrEmpty())
                    return false;
                CharacterInfoData character_data = Game.GameData.Character[characterId];
                CharacterExteriorData character_exs = Game.GameData.Exterior[characterId];
                string npc_name = character_exs.SurName + character_exs.Name;
                if (character_data != null)
                {
                    character_data.ReplaceMantra(OldID, NewID);
                }
                // The prompt names the new mantra, read from the Mantra collection after the swap.
                MantraData mantra_data = character_data.Mantra[NewID];

                if (Graph != null)
                {
                    bool is_show_message = (bool)Graph?.GetVariable("IsShowMessage");
                    if (!is_show_message)
                        return true;
                }
                ShowMessage(npc_name, mantra_data.Item.Name);
                return true;
            }
            protected virtual void ShowMessage(string npc_name, string mantra_name)
            { }
            /// <summary>
            /// Editor summary: the character id, then the old id and the id it becomes.
            /// </summary>
            public override string ToString()
            {
                return "設定編號 : {0} 技能 {1} 取代成 {2}".ParametersFormat(GetId(), OldID, NewID);
            }
        }

        /// <summary>
        /// Player version. After the base swap it moves the nurturance order entry from the old
        /// mantra to the new one.
        /// </summary>
        [Description("獎勵/武學/玩家/取代心法")]
        public class ReplacePlayerMantra : ReplaceMantra
        {
            protected override string GetId() => GameConfig.Player;

            /// <summary>
            /// The base result is not checked. The order step runs whenever the player id is
            /// non-empty, closing the old entry before opening the new one.
            /// </summary>
            public override bool GetValue()
            {
                if (!Application.isPlaying)
                    return false;
                base.GetValue();

                string characterId = GetId();
                if (characterId.IsNullOrEmpty())
                    return false;
                var nurturance_order_manager = Game.GameData.NurturanceOrder;
                if (nurturance_order_manager != null)
                {
                    nurturance_order_manager.CloseMantraOrder(OldID);
                    nurturance_order_manager.OpenMantraOrder(NewID);
                }

                return true;
            }
            /// <summary>
            /// Always uses the mantra power-up template with the new mantra's name, whatever
            /// happened in the base.
            /// </summary>
            protected override void ShowMessage(string npc_name, string mantra_name)
            {
                string messageText = "{0}";
                messageText = Game.Data.Get<StringTable>("Reward31101_PlayerMantraPowerUp").Text;
                string message_text = "";
                message_text = messageText.ParametersFormat(mantra_name);
                Game.UI.AddMessage(message_text, UI.UIPromptMessage.PromptType.Special);
            }
        }
        /// <summary>
        /// NPC version of the mantra swap, with no order-manager step.
        /// </summary>
        [Description("獎勵/武學/NPC/取代心法")]
        public class ReplaceNPCMantra : ReplaceMantra
        {
            [InputField("NPC 的 Character 編號")]
            public string npcId;

            protected override string GetId() => npcId;
            /// <summary>
            /// The power-up template receives the NPC name, then the new mantra name.
            /// </summary>
            protected override void ShowMessage(string npc_name, string mantra_name)
            {
                string messageText = "{0}";
                messageText = Game.Data.Get<StringTable>("Reward31201_NpcMantraPowerUp").Text;
                string message_text = "";
                message_text = messageText.ParametersFormat(npc_name, mantra_name);
                Game.UI.AddMessage(message_text, UI.UIPromptMessage.PromptType.Special);
            }
        }

        /// <summary>
        /// Base for learning or abolishing a special. Its id is validated against the Skill table
        /// and afterwards read from the character's Skill collection, so specials use skill ids.
        /// </summary>
        public abstract class SetSpecial : GameAction
        {
            [InputField("修改方式")]
            public Method method;
            /// <summary>
            /// Id of the special, which must exist in the Skill table.
            /// </summary>
            [InputField("值")]
            public string value = "";

            protected abstract string GetId();

            public override bool GetValue()
            {
                if (!Application.isPlaying)
                    return false;
                string characterId = GetId();
                if (characterId.IsNullOrEmpty())
                    return false;

                GameData data = Game.GameData;
                if (data == null)
                    return false;

                CharacterInfoData character_data = data.Character[characterId];
                CharacterExteriorData character_exs = data.Exterior[characterId];
                string npc_name = character_exs.SurName + character_exs.Name;

                Skill skill = Game.Data.Get<Skill>(value);
                if (skill == null)
                {
                    Logger.LogError("無此心法ID : " + value + " 無法習得心法");
                    return false;
                }

                // Assign and Add call LearnSpecial. Sub and Clear call AbolishSpecial.
                switch (this.method)
                {
                    case Method.Assign:
                        character_data.LearnSpecial(value);
                        break;
                    case Method.Add:
                        character_data.LearnSpecial(value);
                        break;
                    case Method.Sub:
                        character_data.AbolishSpecial(value);
                        break;
                    case Method.Clear:
                        character_data.AbolishSpecial(value);
                        break;
                }

                // The special is read from the Skill collection, not a separate one, to name it in
                // the prompt.
                SkillData role_skill = character_data.Skill[value];

                // The prompt is gated by the Graph's IsShowMessage exactly as in the other
                // actions.
                if (Graph != null)
                {
                    bool is_show_message = (bool)Graph?.GetVariable("IsShowMessage");
                    if (!is_show_message)
                        return true;
                }
                ShowMessage(npc_name, role_skill.Item.Name);
                return true;
            }

            protected virtual void ShowMessage(string npc_name, string skill_name)
            { }

            /// <summary>
            /// Editor summary. Sub and Clear read as delete and all else as add, followed by the
            /// character id and the special id (特殊技能).
            /// </summary>
            public override string ToString()
            {
                string methodText = "新增";
                switch (method)
                {
                    case Method.Sub:
                    case Method.Clear:
                        methodText = "刪除";
                        break;
                }

                return "設定編號 : {0} {1} 特殊技能 {2} ".ParametersFormat(GetId(), methodText, value);
            }
        }

        /// <summary>
        /// Player version of learning a special. It has no order-manager step.
        /// </summary>
        [Description("獎勵/武學/玩家/習得特技")]
        public class SetPlayerSpecial : SetSpecial
        {
            protected override string GetId() => GameConfig.Player;

            /// <summary>
            /// Fills the learn template with the special's name only. Other methods show the bare
            /// name.
            /// </summary>
            protected override void ShowMessage(string npc_name, string skill_name)
            {
                string messageText = "{0}";
                switch (method)
                {
                    case Method.Assign:
                    case Method.Add:
                        messageText = Game.Data.Get<StringTable>("Reward31301_PlayerLearnUniqueSkill").Text;
                        break;
                }
                string message_text = "";
                message_text = messageText.ParametersFormat( skill_name);
                Game.UI.AddMessage(message_text, UI.UIPromptMessage.PromptType.Special);
            }
        }

        /// <summary>
        /// NPC version, keyed by the editor-set npcId.
        /// </summary>
        [Description("獎勵/武學/NPC/習得特技")]
        public class SetNpcSpecial : SetSpecial
        {
            [InputField("NPC 的 Character 編號")]
            public string npcId;

            protected override string GetId() => npcId;
            /// <summary>
            /// The template receives the NPC name, then the special's name.
            /// </summary>
            protected override void ShowMessage(string npc_name, string skill_name)
            {
                string messageText = "{0}";
                switch (method)
                {
                    case Method.Assign:
                    case Method.Add:
                        messageText = Game.Data.Get<StringTable>("Reward31401_NpcLearnUniqueSkill").Text;
                        break;
                }
                string message_text = "";
                message_text = messageText.ParametersFormat(npc_name, skill_name);
                Game.UI.AddMessage(message_text, UI.UIPromptMessage.PromptType.Special);
            }
        }

        /// <summary>
        /// Base for giving a character a new special through LearnSpecial. Only the new id is
        /// supplied.
        /// </summary>
        public abstract class ReplaceSpecial : GameAction
        {
            /// <summary>
            /// Id of the special to learn, read back from the Skill collection for the prompt.
            /// </summary>
            [InputField("新ID")]
            public string NewID = "";


            protected abstract string GetId();

            /// <summary>
            /// No old id is passed, so anything done with a special the character already held
            /// happens inside LearnSpecial. Returns true once the character id is non-empty.
            /// </summary>
            public override bool GetValue()
            {
                if (!Application.isPlaying)
                    return false;
                string characterId = GetId();
                if (characterId.IsNullOrEmpty())
                    return false;
                CharacterInfoData character_data = Game.GameData.Character[characterId];
                CharacterExteriorData character_exs = Game.GameData.Exterior[characterId];
                string npc_name = character_exs.SurName + character_exs.Name;
                if (character_data != null)
                {
                    character_data.LearnSpecial(NewID);
                }
                SkillData role_skill = character_data.Skill[NewID];

                if (Graph != null)
                {
                    bool is_show_message = (bool)Graph?.GetVariable("IsShowMessage");
                    if (!is_show_message)
                        return true;
                }
                ShowMessage(npc_name, role_skill.Item.Name);
                return true;
            }
            protected virtual void ShowMessage(string npc_name, string skill_name)
            { }
            /// <summary>
            /// Editor summary: the character id and the id the special is replaced by.
            /// </summary>
            public override string ToString()
            {
                return "設定編號 : {0} 特殊技能取代成 {1}".ParametersFormat(GetId(), NewID);
            }
        }

        /// <summary>
        /// Player version. Unlike the skill and mantra replacements, it makes no order-manager
        /// change.
        /// </summary>
        [Description("獎勵/武學/玩家/取代特技")]
        public class ReplacePlayerSpecial : ReplaceSpecial
        {
            protected override string GetId() => GameConfig.Player;

            /// <summary>
            /// Always uses the special power-up template with the new special's name.
            /// </summary>
            protected override void ShowMessage(string npc_name, string skill_name)
            {
                string messageText = "{0}";
                messageText = Game.Data.Get<StringTable>("Reward31302_PlayerUniqueSkillPowerUp").Text;
                string message_text = "";
                message_text = messageText.ParametersFormat(skill_name);
                Game.UI.AddMessage(message_text, UI.UIPromptMessage.PromptType.Special);
            }
        }

        /// <summary>
        /// NPC version of the special replacement.
        /// </summary>
        [Description("獎勵/武學/NPC/取代特技")]
        public class ReplaceNPCSpecial : ReplaceSpecial
        {
            [InputField("NPC 的 Character 編號")]
            public string npcId;

            protected override string GetId() => npcId;

            /// <summary>
            /// The power-up template receives the NPC name, then the new special's name.
            /// </summary>
            protected override void ShowMessage(string npc_name, string skill_name)
            {
                string messageText = "{0}";
                messageText = Game.Data.Get<StringTable>("Reward31402_NpcUniqueSkillPowerUp").Text;
                string message_text = "";
                message_text = messageText.ParametersFormat(npc_name, skill_name);
                Game.UI.AddMessage(message_text, UI.UIPromptMessage.PromptType.Special);
            }
        }

        /// <summary>
        /// Base for learning or abolishing a trait by id, validated against the Trait table.
        /// ShowMessage is empty here, so a prompt appears only through a subclass override.
        /// </summary>
        public abstract class SetTrait : GameAction
        {
            [InputField("修改方式")]
            public Method method;
            /// <summary>
            /// Trait id, checked against the Trait table before any change.
            /// </summary>
            [InputField("值")]
            public string value = "";

            protected abstract string GetId();

            public override bool GetValue()
            {
                if (!Application.isPlaying)
                    return false;
                string characterId = GetId();
                if (characterId.IsNullOrEmpty())
                    return false;

                GameData data = Game.GameData;
                if (data == null)
                    return false;

                CharacterInfoData character_data = data.Character[characterId];
                CharacterExteriorData character_exs = data.Exterior[characterId];
                string npc_name = character_exs.SurName + character_exs.Name;

                // An id missing from the Trait table logs an error and returns false, leaving the
                // character unchanged.
                Trait trait = Game.Data.Get<Trait>(value);
                if (trait == null)
                {
                    Logger.LogError("無此特質ID : " + value + " 無法習得特質");
                    return false;
                }

                // Assign and Add both call LearnTrait. Sub and Clear both call AbolishTrait.
                switch (this.method)
                {
                    case Method.Assign:
                        character_data.LearnTrait(value);
                        break;
                    case Method.Add:
                        character_data.LearnTrait(value);
                        break;
                    case Method.Sub:
                        character_data.AbolishTrait(value);
                        break;
                    case Method.Clear:
                        character_data.AbolishTrait(value);
                        break;
                }

                // The trait is read back from the character's Trait collection after the change to
                // get its display name.
                TraitData trait_data = character_data.Trait[value];

                if (Graph != null)
                {
                    bool is_show_message = (bool)Graph?.GetVariable("IsShowMessage");
                    if (!is_show_message)
                        return true;
                }
                // Called only when there is no Graph or the Graph's IsShowMessage is true.
                ShowMessage(npc_name, trait_data.Item.Name);
                return true;
            }

            protected virtual void ShowMessage(string npc_name, string trait_name)
            { }

            /// <summary>
            /// Editor summary. Sub and Clear read as delete and all else as add, followed by the
            /// character id and the trait id (特質).
            /// </summary>
            public override string ToString()
            {
                string methodText = "新增";
                switch (method)
                {
                    case Method.Sub:
                    case Method.Clear:
                        methodText = "刪除";
                        break;
                }

                return "設定編號 : {0} {1} 特質 {2} ".ParametersFormat(GetId(), methodText, value);
            }
        }
    }
}
