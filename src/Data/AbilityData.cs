/*
 * Holds the per-character progress records for skills, mantras and traits, and the tables that
 * group and equip them. AbilityData<T> links a saved Id to its definition through a cached lookup
 * in Game.Data. It moves experience and level up or down, calling OnLevelUp and OnLevelDown as it
 * crosses thresholds. SkillData and MantraData override OnLevelUp to pass the level and the owning
 * character to the definition's reward object. CharacterSkillData and CharacterMantraData build
 * these records from table rows, and CharacterEquipSkillData records, for each weapon category,
 * which skill Id sits in each column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Fenratro.Data.Converter;
using Fenratro.Flow;
using MessagePack;
using Newtonsoft.Json;
using Fenratro.Battle;
using Fenratro.Resource;
using Fenratro.Utility;

namespace Fenratro.Data
{
    /// <summary>
    /// Binds a saved Id to a definition of type T and adds experience handling on top of
    /// Upgradeable; subclasses choose T and the experience needed per level.
    /// </summary>
    public class AbilityData<T> : Upgradeable where T : Item
        {
            /// <summary>
            /// Key used to find the definition in Game.Data; Item itself is marked IgnoreMember and
            /// JsonIgnore, so only this Id is stored and the definition is looked up again after
            /// loading.
            /// </summary>
            public string Id;

            [IgnoreMember, JsonIgnore]
            protected T item;

            [IgnoreMember, JsonIgnore]
            public T Item
            {
                get
                {
                    // The lookup runs only while the cache is empty; a failed lookup returns null
                    // without caching anything, so a later call tries again.
                    if (item == null)
                    {
                        T find = Game.Data.Get<T>(Id);
                        if (find == null) return null;
                        item = find;
                    }

                    return item;
                }
                set
                {
                    // Raises the change notification only when the value really changes, so
                    // assigning the same object twice notifies nobody.
                    if (!Equals(item, value))
                    {
                        item = value;
                        OnPropertyChanged(nameof(Item));
                    }
                }
            }

            /// <summary>
            /// Adds count, which may be negative, to Exp and carries any overflow or shortfall
            /// across levels. With MaxExp 100, Exp 80 and count 50, the total is 130; one pass
            /// subtracts 100 and raises Level, leaving Exp at 30. With Exp 10 and count -30, the
            /// total is -20; Level drops by one and Exp becomes 100 - 20 = 80.
            /// </summary>
            public override void AddExp(int count)
            {
                int totalExp = Exp + count;
                // Common case: the total still fits inside the current level, so only Exp changes.
                if (totalExp < MaxExp && totalExp >= 0)
                {
                    Exp = totalExp;
                }
                else if (totalExp >= MaxExp)
                {
                    // Loops so that one large gain can cross several levels; MaxExp is read again
                    // on each pass rather than once.
                    while (totalExp >= MaxExp)
                    {
                        totalExp = totalExp - MaxExp;
                        // The increment happens on every pass, but OnLevelUp fires only while the
                        // incremented level is at most MaxLevel.
                        if (++Level <= MaxLevel)
                            OnLevelUp(_level);
                    }

                    Exp = totalExp;
                }
                else if (totalExp < 0)
                {
                    while (totalExp < 0)
                    {
                        // Each pass takes one level's worth of experience back from the level; at
                        // level 1 there is nothing to take, so the shortfall is dropped and Exp is
                        // set to 0, which also ends the loop.
                        if (Level > 1)
                        {
                            --Level;
                            OnLevelDown(_level);
                            totalExp = MaxExp + totalExp;
                        }
                        else
                        {
                            Level = 1;
                            totalExp = 0;
                        }
                    }

                    Exp = totalExp;
                }
            }
        }

        /// <summary>
        /// Skill progress for one character, adding the owning character id, a cooldown counter and
        /// a damage prediction built from the skill's formula.
        /// </summary>
        public class SkillData : AbilityData<Skill>
        {
            /// <summary>
            /// Listener called with (new cooldown, MaxCD) whenever CurrentCD changes; it is
            /// excluded from MessagePack, so handlers are never saved.
            /// </summary>
            [IgnoreMember]
            public Action<int, int> CooldownChange;

            /// <summary>
            /// Starts as "0" until an owner is assigned; OnLevelUp passes this id to the reward
            /// object.
            /// </summary>
            private string characterId = "0";

            public string CharacterId
            {
                get => characterId;
                set
                {
                    if (!string.Equals(characterId, value))
                    {
                        characterId = value;
                        OnPropertyChanged(nameof(CharacterId));
                    }
                }
            }

            private int _currentCD;

            [Flow.Filter]
            public int CurrentCD
            {
                get => _currentCD;
                // Both the property notification and CooldownChange fire only on an actual change,
                // so writing the same value every turn does not repeat them.
                set
                {
                    if (_currentCD != value)
                    {
                        _currentCD = value;
                        OnPropertyChanged(nameof(CurrentCD));
                        CooldownChange?.Invoke(value, MaxCD);
                    }
                }
            }

            /// <summary>
            /// Derived from the definition, so it is not serialized; it falls back to 1000 when no
            /// definition is found.
            /// </summary>
            [IgnoreMember, JsonIgnore, Flow.Filter]
            public int MaxCD => Item == null ? 1000 : Item.MaxCD;

            /// <summary>
            /// Evaluates the skill's formula, found in Game.Data under Item.Damage, using the
            /// variables in dict. The skill level is written into dict under "slv" before
            /// evaluation, so this call changes the caller's dictionary. Returns 0 when no formula
            /// exists or when evaluation throws.
            /// </summary>
            public float GetCoefficient(Dictionary<string, int> dict, int skill_level = 0)
            {
                float coefficient = 0;

                GameFormula formula = null;
                formula = Game.Data.Get<GameFormula>(Item.Damage);

                if (formula == null)
                    return 0;

                int level = 0;
                // A positive skill_level lets the caller preview another level; 0 or less means
                // this record's own Level is used.
                if (skill_level > 0)
                {
                    level = skill_level;
                }
                else
                {
                    level = Level;
                }
                try
                {
                    // Overwrites an existing "slv" entry instead of calling Add, which would throw
                    // on a duplicate key.
                    if (dict.ContainsKey("slv"))
                    {
                        dict["slv"] = level;
                    }
                    else
                    {
                        dict.Add("slv", level);
                    }

                    coefficient = formula.Evaluate(dict);
                }
                catch (Exception)
                {
                    // Any exception from evaluation, such as a missing variable, is logged with
                    // the formula Id and turned into a coefficient of 0 rather than passed on.
                    Logger.LogError(formula.Id + " 公式有錯，可能填錯或忘了丟對應參數進去 !!");
                    return 0;
                }


                return coefficient;
            }

            /// <summary>
            /// Predicts this skill's number by combining the coefficient from GetCoefficient with a
            /// base value, according to the skill's Algorithm. The base is the battle unit's Attack
            /// when unit is given, otherwise the Attack property of data.
            /// </summary>
            public int GetPredictionDamage(Dictionary<string, int> dict, CharacterInfoData data,int level = 0,WuxiaUnit unit = null)
            {
                float coefficient = GetCoefficient(dict, level);
                int v = 0;

                switch (item.DamageType)
                {
                    case DamageType.Damage:
                        if (unit != null)
                        {
                            v = Calculate(item.Algorithm, unit[BattleProperty.Attack], coefficient);
                        }
                        else
                            v = Calculate(item.Algorithm, data.Property[CharacterProperty.Attack].Value, coefficient);
                        break;
                    // Heal and MpRecover use a base of 0, so with Addition the result is just the
                    // truncated coefficient: 35.7 gives 35.
                    case DamageType.Heal:
                    case DamageType.MpRecover:
                        v = Calculate(item.Algorithm, 0, coefficient);
                        break;
                    // Summon, Buff and Debuff predict no number, and any damage type not listed
                    // here also leaves v at 0.
                    case DamageType.Summon:
                        v = 0;
                        break;
                    case DamageType.Buff:
                        v = 0;
                        break;
                    case DamageType.Debuff:
                        v = 0;
                        break;
                    case DamageType.Throwing:
                        if (unit != null)
                        {
                            v = Calculate(item.Algorithm, unit[BattleProperty.Attack], coefficient);
                        }
                        else
                            v = Calculate(item.Algorithm, data.Property[CharacterProperty.Attack].Value, coefficient);
                        break;
                }

                return v;
            }

            /// <summary>
            /// Computes value op coefficient and truncates toward zero through the int cast. For
            /// example, Multiplication with 120 and 1.25 gives 150, and Subtraction with 10 and
            /// 12.5 gives -2. Any algorithm not listed gives 0.
            /// </summary>
            public int Calculate(Algorithm algorithm, float value, float coefficient)
            {
                switch (algorithm)
                {
                    case Algorithm.Addition:
                        return (int)(value + coefficient);
                    case Algorithm.Subtraction:
                        return (int)(value - coefficient);
                    case Algorithm.Multiplication:
                        return (int)(value * coefficient);
                    case Algorithm.Division:
                        return (int)(value / coefficient);
                    default:
                        return 0;
                }
            }

            /// <summary>
            /// true returns the list applied to the caster and false the list applied to the
            /// target; the definition's own list is returned, not a copy.
            /// </summary>
            public List<string> GetBufferList(bool myself = false)
            {
                return myself ? Item.SelfBuffList : Item.TargetBuffList;
            }

            /// <summary>
            /// Runs the level-up handling for the current level without changing the level, so a
            /// newly learned skill grants the rewards of its starting level.
            /// </summary>
            public void NewLearn()
            {
                OnLevelUp(_level);
            }

            /// <summary>
            /// Every level needs 100 experience, whatever level is passed.
            /// </summary>
            public override int GetMaxExpByLevel(int level)
            {
                return 100;
            }

            /// <summary>
            /// After the base handling, passes the new level and owner id to the definition's
            /// reward object and calls GetValue, discarding its result. Nothing happens when the
            /// definition or its rewards are missing.
            /// </summary>
            public override void OnLevelUp(int level)
            {
                base.OnLevelUp(level);

                if (Item != null && Item.Rewards != null)
                {
                    Item.Rewards.SetVariable("SkillLevel", level);
                    Item.Rewards.SetVariable("CharacterId", CharacterId);

                    Item.Rewards.GetValue();
                }
            }
        }

        /// <summary>
        /// Serialized by MessagePack as a string-to-SkillData dictionary through the generic
        /// dictionary formatter.
        /// </summary>
        [MessagePackFormatter(typeof(MessagePack.Formatters.GenericDictionaryFormatter<string, SkillData, CharacterSkillData>))]
        public class CharacterSkillData : Fenratro.Utility.EventBasedDictionary<string, SkillData>
        {
            public CharacterSkillData() : base() { }

            /// <summary>
            /// Creates one SkillData per table row, owned by characterid, with MaxLevel fixed at 10
            /// and the row's level; a null table leaves the dictionary empty.
            /// </summary>
            public CharacterSkillData(List<CharacterSkill> table, string characterid)
            {
                if (table == null) return;

                for (int i = 0; i < table.Count; i++)
                {
                    SkillData o = new SkillData()
                    {
                        CharacterId = characterid,
                        Id = table[i].Id,
                        MaxLevel = 10,
                        Level = table[i].Level
                    };
                    // Rows without an Id cannot be used as keys, so they are skipped.
                    if (o.Id == null) continue;
                    Add(o.Id, o);
                }
            }
        }

        /// <summary>
        /// For each player weapon category, maps a skill column to the equipped skill Id.
        /// Non-player characters use only Normal, which stays null until something is placed in it.
        /// </summary>
        public class CharacterEquipSkillData
        {
            public Dictionary<SkillColumn, string> Normal; //NPC一般裝備招式
            public Dictionary<SkillColumn, string> Fist = new Dictionary<SkillColumn, string>(); //主角拳裝備招式
            public Dictionary<SkillColumn, string> Leg = new Dictionary<SkillColumn, string>();
            public Dictionary<SkillColumn, string> Sword = new Dictionary<SkillColumn, string>();
            public Dictionary<SkillColumn, string> Blade = new Dictionary<SkillColumn, string>();
            public Dictionary<SkillColumn, string> Long = new Dictionary<SkillColumn, string>();
            public Dictionary<SkillColumn, string> Short = new Dictionary<SkillColumn, string>();

            public CharacterEquipSkillData()
            {

            }

            /// <summary>
            /// Rows with Column None are not equipped. Player rows go through the two-argument
            /// SetEquipSkill and so land in Fist. Other rows go straight into Normal, where a later
            /// row for the same column overwrites an earlier one.
            /// </summary>
            public CharacterEquipSkillData(List<CharacterSkill> table, bool isPlayer)
            {
                if (table == null) return;

                for (int i = 0; i < table.Count; i++)
                {
                    CharacterSkill o = table[i];
                    if (o.Column == SkillColumn.None) continue;
                    if (isPlayer)
                        SetEquipSkill(o.Column, o.Id);
                    else
                    {
                        if (Normal == null)
                            Normal = new Dictionary<SkillColumn, string>();

                        if (Normal.ContainsKey(o.Column))
                        {
                            Normal[o.Column] = o.Id;
                        }
                        else
                        {
                            Normal.Add(o.Column, o.Id);
                        }
                    }

                }
            }

            /// <summary>
            /// Puts id into col and, if id already sat in another column, moves the skill that was
            /// in col into that column. Example: {0:"A",1:"B"} with col 0 and id "B" becomes
            /// {0:"B",1:"A"}. If col was empty, the old column ends up null. dict is passed by ref
            /// so that a map created here for a null field is stored back into that field.
            /// </summary>
            public void SetEquipSkill(ref Dictionary<SkillColumn, string> dict, SkillColumn col, string id)
            {
                if (dict == null)
                {
                    dict = new Dictionary<SkillColumn, string>();
                }

                //用來記錄，設定的技能是否有在別的槽被裝備過，
                //如果有的話，會將原本那個槽換成，原來本來在設定技能槽 所裝備的技能
                SkillColumn orgCol = SkillColumn.None;
                string orgSwapId = null;

                // The whole map is scanned; if id appears in several columns, the last one
                // enumerated is the one that receives the swapped skill.
                foreach (var pair in dict)
                {
                    if (pair.Value == id)
                    {
                        orgCol = pair.Key;
                    }
                }

                if (dict.ContainsKey(col))
                {
                    if (dict[col] != null)
                        orgSwapId = dict[col];

                    dict[col] = id;
                }
                else
                {
                    dict.Add(col, id);
                }

                // When id was already in col itself, orgCol equals col and orgSwapId equals id, so
                // this write leaves the column unchanged.
                if (orgCol != SkillColumn.None)
                {
                    dict[orgCol] = orgSwapId;
                }
            }

            /// <summary>
            /// Always edits the Fist map.
            /// </summary>
            public void SetEquipSkill(SkillColumn col, string id)
            {
                SetEquipSkill(ref Fist, col, id);
            }

            /// <summary>
            /// When isplayer is true, routes to the map for the weapon category; otherwise routes
            /// to Normal. A category not listed leaves every map untouched.
            /// </summary>
            public void SetEquipSkill(PropsCategory type, SkillColumn col, string id, bool isplayer)
            {

                if (isplayer)
                {
                    switch (type)
                    {
                        case PropsCategory.Fist:
                            SetEquipSkill(ref Fist, col, id);
                            break;
                        case PropsCategory.Leg:
                            SetEquipSkill(ref Leg, col, id);
                            break;
                        case PropsCategory.Sword:
                            SetEquipSkill(ref Sword, col, id);
                            break;
                        case PropsCategory.Blade:
                            SetEquipSkill(ref Blade, col, id);
                            break;
                        case PropsCategory.Long:
                            SetEquipSkill(ref Long, col, id);
                            break;
                        case PropsCategory.Short:
                            SetEquipSkill(ref Short, col, id);
                            break;
                    }
                }
                else
                {
                    SetEquipSkill(ref Normal, col, id);
                }
            }


            /// <summary>
            /// 技能升級功能，需要把所有的技能換成新的
            /// </summary>
            public void ReplaceEquipSkill(string oldid, string newid, bool isplayer)
            {
                // A player may hold the old skill in any category, so all six maps are updated;
                // non-players have only Normal.
                if (isplayer)
                {
                    ReplaceEquipSkill(ref Fist, oldid, newid);
                    ReplaceEquipSkill(ref Leg, oldid, newid);
                    ReplaceEquipSkill(ref Sword, oldid, newid);
                    ReplaceEquipSkill(ref Blade, oldid, newid);
                    ReplaceEquipSkill(ref Long, oldid, newid);
                    ReplaceEquipSkill(ref Short, oldid, newid);
                }
                else
                {
                    ReplaceEquipSkill(ref Normal, oldid, newid);
                }
            }

            /// <summary>
            /// 自動將傳入的技能填到空的欄位上
            /// </summary>
            public void AutoEquipSkill(PropsCategory type, string id, bool isplayer)
            {
                Dictionary<SkillColumn, string> dict = null;

                if (isplayer)
                {
                    switch (type)
                    {
                        case PropsCategory.Fist:
                            auto_equip_skill(ref Fist, id);
                            break;
                        case PropsCategory.Leg:
                            auto_equip_skill(ref Leg, id);
                            break;
                        case PropsCategory.Sword:
                            auto_equip_skill(ref Sword, id);
                            break;
                        case PropsCategory.Blade:
                            auto_equip_skill(ref Blade, id);
                            break;
                        case PropsCategory.Long:
                            auto_equip_skill(ref Long, id);
                            break;
                        case PropsCategory.Short:
                            auto_equip_skill(ref Short, id);
                            break;
                    }
                }
                else
                {
                    auto_equip_skill(ref Normal, id);
                }
            }

            /// <summary>
            /// Puts id into the first of columns 0 to 3 that is missing or holds null, then stops;
            /// if all four are filled, nothing changes. A null map is created first and stored back
            /// through ref.
            /// </summary>
            private void auto_equip_skill(ref Dictionary<SkillColumn, string> dict, string id)
            {
                if (dict == null)
                {
                    dict = new Dictionary<SkillColumn, string>();
                }

                SkillColumn col = SkillColumn.None;

                for (int i = 0; i <= 3; i++)
                {
                    col = (SkillColumn)i;

                    if (dict.ContainsKey(col))
                    {
                        if (dict[col] == null)
                        {
                            dict[col] = id;
                            return;
                        }
                    }
                    else
                    {
                        dict.Add(col, id);
                        return;
                    }
                }

            }

            /// <summary>
            /// Checks only columns 0 to 3 and replaces every one holding oldid, so a skill equipped
            /// in two columns is replaced in both; a null map stays null.
            /// </summary>
            public void ReplaceEquipSkill(ref Dictionary<SkillColumn, string> dict, string oldid, string newid)
            {
                if (dict == null) return;

                for (int i = 0; i <= 3; i++)
                {
                    if (dict.ContainsKey((SkillColumn)i))
                    {
                        if (dict[(SkillColumn)i] != null && dict[(SkillColumn)i] == oldid)
                        {
                            dict[(SkillColumn)i] = newid;
                        }
                    }
                }
            }
            /// <summary>
            /// Returns the live map, so any change the caller makes affects this object. The result
            /// can be null for Normal before its first use, or for a category not listed.
            /// </summary>
            public Dictionary<SkillColumn, string> GetEquipSkill(PropsCategory type, bool isPlayer = false)
            {
                if (isPlayer)
                {
                    switch (type)
                    {
                        case PropsCategory.Fist:
                            return Fist;
                        case PropsCategory.Leg:
                            return Leg;
                        case PropsCategory.Sword:
                            return Sword;
                        case PropsCategory.Blade:
                            return Blade;
                        case PropsCategory.Long:
                            return Long;
                        case PropsCategory.Short:
                            return Short;
                    }
                }
                else
                {
                    return Normal;
                }

                return null;
            }
        }

        /// <summary>
        /// Mantra progress for one character, adding the owner id and text built from the mantra's
        /// effect descriptions.
        /// </summary>
        public class MantraData : AbilityData<Mantra>
        {
            private string characterId = "0";

            public string CharacterId
            {
                get => characterId;
                set
                {
                    if (!string.Equals(characterId, value))
                    {
                        characterId = value;
                        OnPropertyChanged(nameof(CharacterId));
                    }
                }
            }

            /// <summary>
            /// Joins the running-effect descriptions for the current Level with a blank line
            /// between them: entries "a" and "b" give "a\n\nb", with no separator after the last
            /// entry.
            /// </summary>
            public string GetRunEffectDescription()
            {
                string des = "";
                Mantra item = Item;

                for (int i = 0; i < item.MantraRunEffectDescription.Count; i++)
                {
                    string subDes = item.MantraRunEffectDescription[i].GetDescription(Level);
                    des = des + subDes;

                    if (i != item.MantraRunEffectDescription.Count - 1)
                        des += "\n\n";
                }

                return des;
            }

            /// <summary>
            /// Joins the practice effects the same way, but with a single newline and no level
            /// argument; it returns an empty string when the list is missing.
            /// </summary>
            public string GetPracticeEffectDescription()
            {
                string des = "";
                Mantra item = Item;

                if (item.MantraPracticeEffectDescription == null)
                    return des;

                for (int i = 0; i < item.MantraPracticeEffectDescription.Count; i++)
                {
                    string subDes = item.MantraPracticeEffectDescription[i].GetDescription();
                    des += subDes;

                    if (i != item.MantraPracticeEffectDescription.Count - 1)
                        des += "\n";
                }

                return des;
            }

            public override int GetMaxExpByLevel(int level)
            {
                return 100;
            }

            /// <summary>
            /// Works like SkillData.OnLevelUp but uses the mantra's LevelUpRewards and the variable
            /// name "MantraLevel".
            /// </summary>
            public override void OnLevelUp(int level)
            {
                base.OnLevelUp(level);
                if (Item != null && Item.LevelUpRewards != null)
                {
                    Item.LevelUpRewards.SetVariable("MantraLevel", level);
                    Item.LevelUpRewards.SetVariable("CharacterId", CharacterId);

                    Item.LevelUpRewards.GetValue();
                }
            }
        }

        /// <summary>
        /// Uses the project's InheritableDictionaryFormatter rather than the generic dictionary
        /// formatter used for skills.
        /// </summary>
        [MessagePackFormatter(typeof(Fenratro.Data.Converter.InheritableDictionaryFormatter<string, MantraData, CharacterMantraData>))]
        public class CharacterMantraData : Fenratro.Utility.EventBasedDictionary<string, MantraData>
        {
            public CharacterMantraData() : base() { }

            /// <summary>
            /// Builds one MantraData per row with MaxLevel 10. Each row flagged IsWork writes its
            /// Id to info.WorkMantra, so if several rows are flagged, the last one wins.
            /// </summary>
            public CharacterMantraData(List<CharacterMantra> table, string characterid, CharacterInfoData info)
            {
                if (table == null)
                {
                    return;
                }

                for (int i = 0; i < table.Count; i++)
                {
                    MantraData o = new MantraData()
                    {
                        Id = table[i].Id,
                        CharacterId = characterid,
                        MaxLevel = 10,
                        Level = table[i].Level
                    };

                    if (table[i].IsWork)
                    {
                        info.WorkMantra = table[i].Id;
                    }

                    Add(o.Id, o);
                }
            }
        }

        /// <summary>
        /// Trait record that adds nothing to AbilityData except a constructor that takes the Id.
        /// </summary>
        public class TraitData : AbilityData<Trait>
        {
            /// <summary>
            /// 只需要有一個ID後，可以用這個建構
            /// <para>有創建新的特技時，可以使用此建構式</para>
            /// <para>剩下的 AbilityData 的值，都會用預設值來增加</para>
            /// </summary>
            public TraitData(string id)
            {
                Id = id;
            }
        }
}
