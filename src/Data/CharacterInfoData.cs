/*
 * The saved state of one character, built from its CharacterInfo row: battle properties, the
 * upgradable (four attributes, temper, arts) properties and their growth per round, equipment,
 * skills with the four equipped columns per weapon, mantras and traits.
 * Equipment bonuses (Equip_Attach), trait bonuses (Extra) and the four-attribute bonus are not
 * saved; AttachEquipEffect, AttachTraitEffect and UpgradeProperty put them back.
 */
using System;
using System.Collections.Generic;
using Fenratro.Utility;
using MessagePack;
using Newtonsoft.Json;

namespace Fenratro.Data
{
    /// <summary>
    /// Keeps one character's saved state and the values derived from it in step. The constructor
    /// copies a CharacterInfo row into the per-part data objects, and afterwards the bonus fields
    /// are rewritten on demand by AttachEquipEffect, AttachTraitEffect and UpgradeProperty.
    /// UpgradeProperty reads current values through GetFormulaProperty, so running it after the
    /// other two lets its formulas see the fields those methods set. OnRoundChange raises
    /// upgradeable levels once per elapsed round. The skill and mantra methods keep the learned
    /// dictionaries, the per-weapon equipped columns, SpecialSkill and WorkMantra consistent when
    /// entries are learned, removed or replaced.
    /// </summary>
    public class CharacterInfoData
    {
        public string Id { get; set; }

        public Element Element { get; set; }

        /// <summary>
        /// 人物屬性
        /// </summary>
        public CharacterPropertyData Property { get; set; } = new CharacterPropertyData();

        /// <summary>
        /// 可升級屬性
        /// </summary>
        public CharacterUpgradeablePropertyData UpgradeableProperty { get; set; } = new CharacterUpgradeablePropertyData();

        /// <summary>
        /// 每回合成長範圍
        /// </summary>
        public CharacterGrowPropertyData GrowProperty { get; set; } = new CharacterGrowPropertyData();

        /// <summary>
        /// Multiplies each random growth roll in OnRoundChange before truncation to int.
        /// </summary>
        public float GrowthFactor { get; set; } = 1f;

        /// <summary>
        /// 最後一次成長的回合
        /// </summary>
        public int Round { get; set; }

        /// <summary>
        /// Equipment slots; the current Weapon slot selects which set of equipped skill columns is
        /// used.
        /// </summary>
        public CharacterEquipData Equip { get; set; } = new CharacterEquipData();

        public CharacterSkillData Skill { get; set; } = new CharacterSkillData();

        public CharacterEquipSkillData EquipSkill { get; set; } = new CharacterEquipSkillData();

        public CharacterMantraData Mantra { get; set; } = new CharacterMantraData();

        public CharacterTraitData Trait { get; set; } = new CharacterTraitData();

        /// <summary>
        /// 運轉中的心法
        /// </summary>
        public string WorkMantra { get; set; }

        /// <summary>
        /// 特殊技能 (也在 Skill 中)
        /// </summary>
        public string SpecialSkill { get; set; }

        /// <summary>
        /// 善行值
        /// </summary>
        public GameValue GoodDeeds { get; set; } = new GameValue();

        /// <summary>
        /// Read through Game.Data on every access and skipped by both MessagePack and JSON, so it
        /// is never stored with the character.
        /// </summary>
        [IgnoreMember, JsonIgnore]
        public IDataProvider Data => Game.Data;

        /// <summary>
        /// Null when WorkMantra is empty or names a mantra that is not learned.
        /// </summary>
        [IgnoreMember, JsonIgnore]
        public MantraData CurrentMantra
            => !WorkMantra.IsNullOrEmpty() && Mantra.ContainsKey(WorkMantra) ? Mantra[WorkMantra] : null;

        [IgnoreMember, JsonIgnore]
        public int HP
        {
            get => Property[CharacterProperty.HP].Value;
            // Shifts Base by the gap between the wanted and current Value, leaving the attachment
            // fields alone; e.g. Value 80 set to 100 adds 20 to Base.
            set => Property[CharacterProperty.HP].Base += value - Property[CharacterProperty.HP].Value;
        }

        [IgnoreMember, JsonIgnore]
        public int MP
        {
            get => Property[CharacterProperty.MP].Value;
            set => Property[CharacterProperty.MP].Base += value - Property[CharacterProperty.MP].Value;
        }

        /// <summary>
        /// Passed to EquipSkill calls, which take a separate path for the player character.
        /// </summary>
        private bool IsPlayer => Id == GameConfig.Player;

        public CharacterInfoData() { }

        /// <summary>
        /// Id is assigned first because Skill, Mantra and IsPlayer all read it; a given id replaces
        /// info.Id. No bonus fields are filled here, so the attach methods and UpgradeProperty must
        /// be called afterwards.
        /// </summary>
        public CharacterInfoData(CharacterInfo info, string id = null)
        {
            Id = id ?? info.Id;
            Element = info.Element;
            Property = new CharacterPropertyData(info.Property);
            UpgradeableProperty = new CharacterUpgradeablePropertyData(info.UpgradeableProperty);
            GrowProperty = new CharacterGrowPropertyData(info.GrowProperty);
            GrowthFactor = info.GrowthFactor;
            Equip = new CharacterEquipData(info.Equip);
            Skill = new CharacterSkillData(info.Skills, Id);
            EquipSkill = new CharacterEquipSkillData(info.Skills, IsPlayer);
            Mantra = new CharacterMantraData(info.Mantras, Id, this);
            Trait = new CharacterTraitData(info.Talents);
            SpecialSkill = info.Special;
        }

        #region 可升級屬性
        public int GetUpgradeableProperty(CharacterUpgradableProperty prop) => UpgradeableProperty[prop].Value;

        public int GetUpgradeablePropertyLevel(CharacterUpgradableProperty prop) => UpgradeableProperty[prop].Level;

        public void SetUpgradeablePropertyLevel(CharacterUpgradableProperty prop, int level) => UpgradeableProperty[prop].Level = level;

        public int GetUpgradeablePropertyExp(CharacterUpgradableProperty prop) => UpgradeableProperty[prop].Exp;

        public int GetUpgradeablePropertyMaxLevel(CharacterUpgradableProperty prop) => UpgradeableProperty[prop].MaxLevel;

        public void SetUpgradeablePropertyMaxLevel(CharacterUpgradableProperty prop, int maxLevel) => UpgradeableProperty[prop].MaxLevel = maxLevel;

        public void AddUpgradeablePropertyExp(CharacterUpgradableProperty prop, int exp) => UpgradeableProperty[prop].AddExp(exp);

        /// <summary>
        /// 依可升級屬性重算人物屬性的四維加成: 人物屬性名稱 (小寫) 的 GameFormula, 代入 GetFormulaProperty
        /// isRecover 時氣血與內力補滿
        /// </summary>
        public void UpgradeProperty(bool isRecover = false)
        {
            // Properties are recomputed in enum order and GetFormulaProperty is rebuilt for each
            // one, so a later property's formula sees the new bonus of earlier ones. A missing
            // formula, or no data provider, gives a bonus of 0.
            foreach (CharacterProperty prop in EnumTool.GetValues<CharacterProperty>())
            {
                GameFormula formula = Data?.Get<GameFormula>(prop.ToString().ToLower());
                Property[prop].Four_Attribute_Attach = formula == null ? 0 : formula.EvaluateToInt(GetFormulaProperty());
            }

            // After the bonus changes, HP and MP are capped at the new maxima, or filled to them
            // when isRecover is set.
            int maxHp = Property[CharacterProperty.Max_HP].Value;
            int maxMp = Property[CharacterProperty.Max_MP].Value;
            HP = isRecover ? maxHp : Math.Min(HP, maxHp);
            MP = isRecover ? maxMp : Math.Min(MP, maxMp);
        }

        /// <summary>
        /// 回合變更: 依成長範圍與成長因子, 每經過一回合各可升級屬性提升若干等級
        /// isLoad 時 (讀檔) 只記下回合
        /// </summary>
        public void OnRoundChange(int round, bool isLoad = false)
        {
            if (!isLoad)
            {
                // One growth step per round from the last recorded Round up to the new one; e.g.
                // Round 3 to 5 runs two steps. If round is not larger, nothing grows but Round is
                // still overwritten.
                for (int r = Round; r < round; r++)
                {
                    foreach (CharacterUpgradableProperty prop in EnumTool.GetValues<CharacterUpgradableProperty>())
                    {
                        ScopeValue grow = GrowProperty[prop];
                        // Properties without a growth range, or with Max of 0 or less, never grow.
                        if (grow == null || grow.Max <= 0)
                            continue;
                        // Unity's integer Range excludes its upper bound, hence Max + 1; with Min
                        // 1, Max 3 and GrowthFactor 1.5 a roll of 3 adds (int)4.5 = 4 levels.
                        int value = UnityEngine.Random.Range(grow.Min, grow.Max + 1);
                        UpgradeableProperty[prop].Level += (int)(value * GrowthFactor);
                    }
                }
            }
            Round = round;
        }

        /// <summary>
        /// 公式變數: 可升級屬性與人物屬性, 名稱小寫
        /// </summary>
        public Dictionary<string, int> GetFormulaProperty()
        {
            // Keys are lowercase enum names; when an upgradeable and a battle property share a
            // name, the battle value wins because it is written second.
            Dictionary<string, int> result = new Dictionary<string, int>();
            foreach (CharacterUpgradableProperty prop in EnumTool.GetValues<CharacterUpgradableProperty>())
            {
                result[prop.ToString().ToLower()] = GetUpgradeableProperty(prop);
            }
            foreach (CharacterProperty prop in EnumTool.GetValues<CharacterProperty>())
            {
                result[prop.ToString().ToLower()] = Property[prop].Value;
            }
            return result;
        }
        #endregion

        #region 裝備與特性效果
        /// <summary>
        /// 重新掛上裝備的非永久戰鬥屬性加成
        /// </summary>
        public void AttachEquipEffect()
        {
            // Clearing every Equip_Attach first makes repeated calls replace the bonuses instead
            // of stacking them.
            foreach (CharacterProperty prop in EnumTool.GetValues<CharacterProperty>())
            {
                Property[prop].Equip_Attach = 0;
            }
            foreach (EquipType type in EnumTool.GetValues<EquipType>())
            {
                Props props = Equip.GetEquip(type);
                if (props?.PropsEffect == null)
                    continue;
                foreach (PropsEffect effect in props.PropsEffect)
                {
                    // Only non-permanent battle-property effects are added here; effects with
                    // isForever set are skipped.
                    if (effect is PropsBattleProperty battle && !battle.isForever)
                        Property[battle.Property].Equip_Attach += battle.Value;
                }
            }
        }

        /// <summary>
        /// 特性對可升級屬性的加成
        /// </summary>
        public void AttachTraitEffect()
        {
            foreach (CharacterUpgradableProperty prop in EnumTool.GetValues<CharacterUpgradableProperty>())
            {
                // Overwrites Extra for every upgradeable property, so this gives the full trait
                // total rather than a delta.
                UpgradeableProperty[prop].Extra = Trait.GetTraitEffect(prop);
            }
        }

        public void LearnTrait(string id)
        {
            Trait.AddTrait(id);
            // The whole trait bonus is recomputed after each change, as it is in AbolishTrait.
            AttachTraitEffect();
        }

        public void AbolishTrait(string id)
        {
            Trait.RemoveTrait(id);
            AttachTraitEffect();
        }
        #endregion

        #region 招式
        public PropsCategory GetWeaponPropsCategory()
        {
            Props weapon = Equip.GetEquip(EquipType.Weapon);
            // Having no weapon counts as Fist, so bare-handed skills get their own column set.
            return weapon == null ? PropsCategory.Fist : weapon.PropsCategory;
        }

        private Dictionary<SkillColumn, string> EquippedSkills()
            => EquipSkill.GetEquipSkill(GetWeaponPropsCategory(), IsPlayer);

        /// <summary>
        /// 目前武器下裝備的四個招式
        /// </summary>
        public string[] GetEquipSkill()
        {
            // Index i is read as SkillColumn i; columns absent from the dictionary, or a null
            // dictionary, leave null entries.
            string[] result = new string[4];
            Dictionary<SkillColumn, string> dict = EquippedSkills();
            if (dict == null)
                return result;
            for (int i = 0; i < result.Length; i++)
            {
                dict.TryGetValue((SkillColumn)i, out result[i]);
            }
            return result;
        }

        public void SetEquipSkill(SkillColumn column, string id)
        {
            EquipSkill.SetEquipSkill(GetWeaponPropsCategory(), column, id, IsPlayer);
        }

        /// <summary>
        /// Returns null for an empty or unlearned id.
        /// </summary>
        public SkillData GetSkill(string id) => !id.IsNullOrEmpty() && Skill.ContainsKey(id) ? Skill[id] : null;

        public SkillData GetSkill(SkillColumn column)
        {
            Dictionary<SkillColumn, string> dict = EquippedSkills();
            if (dict == null || !dict.TryGetValue(column, out string id))
                return null;
            return GetSkill(id);
        }

        /// <summary>
        /// 學習招式; newLearn 時給予學會時的獎勵, autoEquip 時裝到目前武器的空欄位
        /// </summary>
        public void LearnSkill(string id, bool newLearn = false, bool autoEquip = false)
        {
            // Empty or already learned ids are ignored, including the reward and auto-equip steps.
            if (id.IsNullOrEmpty() || Skill.ContainsKey(id))
                return;
            // New skills start at level 1 of 10 and are added before NewLearn runs on them.
            SkillData data = new SkillData() { CharacterId = Id, Id = id, MaxLevel = 10, Level = 1 };
            Skill.Add(id, data);
            if (newLearn)
                data.NewLearn();
            if (autoEquip)
                EquipSkill.AutoEquipSkill(GetWeaponPropsCategory(), id, IsPlayer);
        }

        public void AbolishSkill(string id)
        {
            if (!Skill.ContainsKey(id))
                return;
            Skill.Remove(id);
            // Replaces the skill in the equipped columns with null; SpecialSkill is not cleared
            // here, AbolishSpecial does that.
            EquipSkill.ReplaceEquipSkill(id, null, IsPlayer);
        }

        /// <summary>
        /// 招式升級: 新招式沿用舊招式的等級與經驗, 並取代其裝備欄位
        /// </summary>
        public void ReplaceSkill(string oldId, string newId)
        {
            SkillData old = GetSkill(oldId);
            if (old == null)
            {
                // With no old skill there is nothing to carry over, so newId is learned fresh at
                // level 1.
                LearnSkill(newId);
                return;
            }
            Skill.Remove(oldId);
            if (!Skill.ContainsKey(newId))
                Skill.Add(newId, new SkillData() { CharacterId = Id, Id = newId, MaxLevel = old.MaxLevel, Level = old.Level, Exp = old.Exp });
            EquipSkill.ReplaceEquipSkill(oldId, newId, IsPlayer);
            if (SpecialSkill == oldId)
                SpecialSkill = newId;
        }

        /// <summary>
        /// Exp for an unknown id is ignored.
        /// </summary>
        public void AddSkillExp(string id, int exp) => GetSkill(id)?.AddExp(exp);

        public void LearnSpecial(string id)
        {
            LearnSkill(id);
            // SpecialSkill is set even when the skill was already learned and LearnSkill did
            // nothing.
            SpecialSkill = id;
        }

        public void AbolishSpecial(string id)
        {
            if (SpecialSkill == id)
                SpecialSkill = null;
            // The skill is removed whether or not it was the special one.
            AbolishSkill(id);
        }

        /// <summary>
        /// 招式預估傷害
        /// </summary>
        public int GetPredictionDamage(SkillData skill) => skill.GetPredictionDamage(GetFormulaProperty(), this);
        #endregion

        #region 心法
        public MantraData GetMantra(string id) => !id.IsNullOrEmpty() && Mantra.ContainsKey(id) ? Mantra[id] : null;

        public void LearnMantra(string id)
        {
            if (id.IsNullOrEmpty() || Mantra.ContainsKey(id))
                return;
            // New mantras start at level 1 of 10; empty or known ids are ignored above.
            Mantra.Add(id, new MantraData() { Id = id, CharacterId = Id, MaxLevel = 10, Level = 1 });
        }

        public void AbolishMantra(string id)
        {
            if (!Mantra.ContainsKey(id))
                return;
            Mantra.Remove(id);
            // Stops a removed mantra from staying active.
            if (WorkMantra == id)
                WorkMantra = null;
        }

        public void ReplaceMantra(string oldId, string newId)
        {
            MantraData old = GetMantra(oldId);
            if (old == null)
            {
                LearnMantra(newId);
                return;
            }
            Mantra.Remove(oldId);
            if (!Mantra.ContainsKey(newId))
                Mantra.Add(newId, new MantraData() { Id = newId, CharacterId = Id, MaxLevel = old.MaxLevel, Level = old.Level, Exp = old.Exp });
            if (WorkMantra == oldId)
                WorkMantra = newId;
        }

        public void AddMantraExp(string id, int exp) => GetMantra(id)?.AddExp(exp);
        #endregion
    }
}
