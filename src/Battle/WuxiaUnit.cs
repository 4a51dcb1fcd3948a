/*
 * Represents one combatant on the hex battle grid. It loads its character and exterior records
 * from the game tables, builds the model and weapon avatar, and keeps battle values in three
 * layers: the base Attributes, the buffer system and the mantra bonuses, which the indexers add
 * together on every read. Initialize must run first, because it sets info, exterior, BattleBuffer
 * and BattleLuas, and most other members use them. The battle manager drives the unit through turn
 * hooks, while moves run as coroutines that update Cell, step counters and flags, then raise
 * OnMoveEnd and buffer timing events through the manager. HP and MP writes are clamped and copied
 * back into the character data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Fenratro.Actor;
using Fenratro.Animation;
using Fenratro.Data;
using Fenratro.Features.Wearing;
using Fenratro.Hexagon;
using Fenratro.UI;
using Fenratro.Utility;
using UnityEngine;

namespace Fenratro.Battle
{
    public class WuxiaUnit : MonoBehaviour
    {
        /// <summary>
        /// Subscribers are attached straight to the base Attributes object's event. Reads through
        /// the indexers also add the buffer and mantra layers, and this event is not wired to
        /// either of those.
        /// </summary>
        public event Action<BattleProperty, int> PropertyChange
        {
            add { Attributes.BattlePropertyValueChanged += value; }
            remove { Attributes.BattlePropertyValueChanged -= value; }
        }

        private WuxiaBattleManager manager = null;

        [SerializeField]
        WuxiaCell _cell = default;

        public Faction faction = Faction.Single;

        public WuxiaUnit Guarder;

        public string UnitID { get; private set; }
        public string CharacterId { get; private set; }

        public string ExteriorId => exterior.Id;

        public Gender Gender => exterior.Gender;

        public string FullName => exterior.SurName + exterior.Name;

        public string NickName => exterior.Nickname;

        public string Description => exterior.Description;

        public string ProtraitId => exterior.Protrait;

        public UnitActorController Actor { get; private set; }

        public WuxiaCell Cell
        {
            get { return _cell; }
            // The old cell's Unit back-link is cleared before anything else. When null is passed,
            // only a log entry is written, so _cell keeps pointing at the old cell even though
            // that cell no longer lists this unit.
            set
            {
                if (_cell != null)
                {
                    _cell.Unit = null;
                }

                if (value == null)
                {
                    Logger.Log("格子為空值，請檢查格子ID是否正確");
                }
                else
                {
                    _cell = value;
                    _cell.Unit = this;
                }
            }
        }

        /// <summary>
        /// A unit with no cell reports the origin coordinate (0,0,0) instead of throwing.
        /// </summary>
        public HexCoord Coord => Cell == null ? new HexCoord(0, 0, 0) : Cell.Coord;

        /// <summary>
        /// Uses the summed HP, so buffer and mantra HP also keep a unit alive.
        /// </summary>
        public bool IsDead => this[BattleProperty.HP] <= 0;

        public bool IsMoving { get; private set; }

        /// <summary>
        /// Steps still available this turn. CalculationNumber_Of_Movements derives it from Move
        /// minus Moved_Number, and MovementAnimation lowers it by one per cell on a real move.
        /// </summary>
        public int Number_Of_Movements { get; set; }


        /// <summary>
        /// Steps already taken this turn. It is reset to 0 by OnTurnStart and by BackToOriginCell.
        /// </summary>
        public int Moved_Number { get; set; }


        public int PotionCD { get; private set; }

        /// <summary>
        /// Set only when a real (non-preview) move finishes. OnTurnStart, OnUnitEnd's extra-move
        /// branch and BackToOriginCell set it back to false.
        /// </summary>
        public bool IsMoved { get; private set; } = false;

        public bool IsAction { get; set; } = false;

        public bool IsEndUnit = false;

        /// <summary>
        /// True while a SkillMovement coroutine runs. SkillMove calls made in the meantime go into
        /// SkillMovementQueue and are replayed one at a time.
        /// </summary>
        private bool IsSkillMoving = false;

        Queue<SkillMovementData> SkillMovementQueue = new Queue<SkillMovementData>();

        public float MovementSpeed = 5;

        public bool CanEquip { get; set; } = true;

        /// <summary>
        /// A skill counts as usable only if it has an Item, its CurrentCD is exactly 0, and its
        /// RequestAP does not exceed current MP. For example, with MP 30 a skill needing 40 is left
        /// out, while one needing 30 is kept.
        /// </summary>
        public List<SkillData> GetAvailablieSkills()
        {
            List<SkillData> availablieSkills = new List<SkillData>();
            foreach (KeyValuePair<string, SkillData> info in LearnedSkills)
            {
                if (info.Value.Item == null) continue;

                if (info.Value.CurrentCD != 0) continue;

                if (info.Value.Item.RequestAP > MP) continue;

                availablieSkills.Add(info.Value);
            }

            return availablieSkills;
        }

        //攻擊,防禦次數
        public int AttackCount = 0;
        public int DefendCount = 0;

        /// <summary>
        /// Tracks whether mantra effects are attached, so that OnTurnStart re-attaches them only
        /// after DetachMantraEffect has run.
        /// </summary>
        private bool IsRunMantra = false;

        public event EventHandler<UnitDestoryArgs> UnitDestroyed;

        public event Action OnMoveEnd;

        public event Action OnFinishAction;

        public event Action<bool> OnBlockAction;

        public WuxiaCell OriginCell { get; set; }

        public float OriginAngel { get; set; }

        /// <summary>
        /// Lowered by one at each turn start, with a floor of 0.
        /// </summary>
        public EventBasedValue<int> TrickTurn { get; private set; } = new EventBasedValue<int>();

        // 角色資料
        public CharacterInfoData info { get; private set; }

        /// <summary>
        /// Equipped skill ids come from the character data. Empty slots are allowed, and
        /// GetCounterAttackSkill skips them.
        /// </summary>
        public string[] EquipSkills => info.GetEquipSkill();

        public string SpecialSkill => info.SpecialSkill;

        /// <summary>
        /// Avatar is created in Create_model. If the model prefab failed to load, Avatar was never
        /// set.
        /// </summary>
        public void CloseWeapon()
        {
            Avatar.IsActive = false;
        }

        public void OpenWeapon()
        {
            Avatar.IsActive = true;
        }

        /// <summary>
        /// 習得技能列表
        /// 用來追蹤技能冷卻時間
        /// </summary>

        CharacterSkillData _learnedskills;

        /// <summary>
        /// Keeps per-battle copies of the character's skills, so cooldowns are tracked on these
        /// copies rather than on info.Skill. The copies are rebuilt from scratch whenever the
        /// number of skills differs from info.Skill; a rebuild drops the cooldowns held on the old
        /// copies. Swapping one skill for another while keeping the count the same does not cause a
        /// rebuild.
        /// </summary>
        public CharacterSkillData LearnedSkills
        {
            get
            {
                if (_learnedskills == null ||
                    _learnedskills.Count != info.Skill.Count)
                {
                    _learnedskills = new CharacterSkillData();

                    foreach (SkillData skilldata in info.Skill.Values)
                    {
                        SkillData learnedSkill = new SkillData()
                        {
                            CharacterId = info.Id,
                            Id = skilldata.Id,
                            MaxLevel = skilldata.MaxLevel,
                            Level = skilldata.Level,
                        };

                        _learnedskills.Add(learnedSkill.Id, learnedSkill);
                    }
                }

                return _learnedskills;
            }
        }

        public WuxiaBattleBuffer BattleBuffer { get; private set; }

        public MantraData CurrentMantra { get; private set; }

        /// <summary>
        /// Holds one Lua event holder for each buffer order from Zero to Four. The map is handed to
        /// BattleLuaDictionary in Initialize, and OnBattleEvent fires the holders in enum order.
        /// </summary>
        private EnumArray<BufferOrder, LuaBattleEvent> luaEvent = new EnumArray<BufferOrder, LuaBattleEvent>
        {
            { BufferOrder.Zero, new LuaBattleEvent() },
            { BufferOrder.One, new LuaBattleEvent() },
            { BufferOrder.Two, new LuaBattleEvent() },
            { BufferOrder.Three, new LuaBattleEvent() },
            { BufferOrder.Four, new LuaBattleEvent() },
        };

        /// <summary>
        /// Base layer. Every indexer setter writes here, and every indexer getter adds it to the
        /// buffer and mantra layers.
        /// </summary>
        private BattleAttributes Attributes = new BattleAttributes();
        /// <summary>
        /// Mantra layer. Only AttachMantraEffect fills it and only DetachMantraEffect zeroes it.
        /// </summary>
        private BattleAttributes Mantra_Attributes = new BattleAttributes();
        /// <summary>
        /// The order of steps matters. The model needs exterior and info. Base properties must
        /// exist before AttachMantraEffect, because mantra values are computed from the base
        /// Attributes. BattleBuffer must exist before any AddBuffer call. Equipment and trait
        /// buffers are added with the born flag, which keeps RandomRemoveBuffer from ever stripping
        /// them.
        /// </summary>
        public virtual void Initialize(string npcId, string characterId, string exteriorId, WuxiaBattleManager manager, bool isParty)
        {
            UnitID = npcId;
            CharacterId = characterId;
            this.manager = manager;

            info = Game.GameData.Character[characterId];
            exterior = Game.GameData.Exterior[exteriorId];

            transform.position += new Vector3(0, 0, 0);

            Create_model();

            InitBattleProperty(isParty);
            BattleBuffer = new WuxiaBattleBuffer();
            BattleBuffer.Initialized(Game.Resource, manager);
            BattleLuas = new BattleLuaDictionary(luaEvent);

            AttachMantraEffect();

            Props weapon = info.Equip.GetEquip(EquipType.Weapon);
            AttachEquipEffect(weapon);
            Props cloth = info.Equip.GetEquip(EquipType.Cloth);
            AttachEquipEffect(cloth);
            Props jewelry = info.Equip.GetEquip(EquipType.Jewelry);
            AttachEquipEffect(jewelry);

            // Trait buffer ids that are null or empty are skipped. Every other id becomes a born
            // buffer.
            List<string> trait_effect = info.Trait.GetTraitEffect();

            for (int i = 0; i < trait_effect.Count; i++)
            {
                string s = trait_effect[i];
                if (s.IsNullOrEmpty()) { continue; }
                AddBuffer(s, true);
            }

            // Runs after the skills are available through info, because preloading walks
            // LearnedSkills.
            PreloadEffect(this);

        }

        /// <summary>
        /// Does nothing for an empty equipment slot or for gear without a buffer list. Every listed
        /// buffer is added as born.
        /// </summary>
        public void AttachEquipEffect(Props equip)
        {
            if (equip == null) { return; }

            if (equip.BuffList == null) { return; }

            for (int i = 0; i < equip.BuffList.Count; i++)
            {
                AddBuffer(equip.BuffList[i], true);
            }
        }

        /// <summary>
        /// Each property effect assigns rather than adds, so when two effects name the same
        /// property, the last one in the list wins. Its value comes from the mantra level, the max
        /// level and the base-layer value only. Buffer ids are chosen per mantra level, and empty
        /// ids are skipped. IsRunMantra becomes true even when the character has no mantra.
        /// </summary>
        public void AttachMantraEffect()
        {
            CurrentMantra = info.CurrentMantra;

            if (CurrentMantra != null)
            {
                if (CurrentMantra.Item.MantraPropertyEffects != null)
                {
                    for (int i = 0; i < CurrentMantra.Item.MantraPropertyEffects.Count; i++)
                    {
                        MantraPropertyEffect data = CurrentMantra.Item.MantraPropertyEffects[i];
                        Mantra_Attributes[data.Property] = data.GetValue(CurrentMantra.Level, CurrentMantra.MaxLevel, Attributes[data.Property]);
                    }
                }
            }

            if (CurrentMantra != null)
            {
                if (CurrentMantra.Item.BufferEffects != null)
                {
                    for (int i = 0; i < CurrentMantra.Item.BufferEffects.Count; i++)
                    {
                        string id = CurrentMantra.Item.BufferEffects[i].GetBufferId(CurrentMantra.Level);
                        if (id.IsNullOrEmpty()) { continue; }
                        AddBuffer(id, true);
                    }
                }
            }

            IsRunMantra = true;


        }

        /// <summary>
        /// Zeroes the same property slots and removes the same level-based buffer ids that
        /// AttachMantraEffect added. It re-reads info.CurrentMantra, so it clears whichever mantra
        /// is current at call time; it must run before the current mantra changes for the old
        /// effects to be removed.
        /// </summary>
        public void DetachMantraEffect()
        {
            CurrentMantra = info.CurrentMantra;

            if (CurrentMantra != null)
            {
                if (CurrentMantra.Item.MantraPropertyEffects != null)
                {
                    for (int i = 0; i < CurrentMantra.Item.MantraPropertyEffects.Count; i++)
                    {
                        MantraPropertyEffect data = CurrentMantra.Item.MantraPropertyEffects[i];
                        Mantra_Attributes[data.Property] = 0;
                    }
                }
            }

            if (CurrentMantra != null)
            {
                if (CurrentMantra.Item.BufferEffects != null)
                {
                    for (int i = 0; i < CurrentMantra.Item.BufferEffects.Count; i++)
                    {
                        string id = CurrentMantra.Item.BufferEffects[i].GetBufferId(CurrentMantra.Level);
                        if (id.IsNullOrEmpty()) { continue; }
                        RemoveBuffer(id);
                    }
                }
            }

            IsRunMantra = false;
        }

        public void OnBufferEvent(BufferTiming time)
        {
            BattleBuffer.OnBufferEvent(time);
        }

        public BattleLuaDictionary BattleLuas { get; private set; }

        /// <summary>Adds the Lua script Config/Battle/Lua/{name}.txt; its functions run at the battle events named after them.</summary>
        public void AddLua(string name, BufferOrder order = BufferOrder.Zero)
        {
            // The script is tagged with its order, bound to this unit, and then registered through
            // BattleLuas, which wraps the luaEvent map.
            var lua = new BattleLua(new BattleLuaScript(name, order));
            lua.SetBattleUnit(this);
            BattleLuas.Add(lua);
        }

        /// <summary>
        /// Walks every BufferOrder value in enum declaration order, so order Zero scripts react
        /// before order One, and so on.
        /// </summary>
        public void OnBattleEvent(BattleEventToggleTime time)
        {
            foreach (BufferOrder order in Enum.GetValues(typeof(BufferOrder)))
                luaEvent[order]?.OnEvent(time, this);
        }

        /// <summary>
        /// The born flag marks buffers that come from equipment, traits or mantra, as opposed to
        /// buffers applied during combat.
        /// </summary>
        public void AddBuffer(string _buffer_id, bool _is_born = false)
        {
            BattleBuffer.AddBuffer(this, _buffer_id, _is_born);
        }

        public void RemoveBuffer(string buffId)
        {
            BattleBuffer.RemoveBuffer(this, buffId);
        }

        /// <summary>
        /// 以指定方向隨機移除Buffer
        /// </summary>

        public void RandomRemoveBuffer(BufferOriented oriented, int count)
        {
            // Candidates are the non-born buffers whose table orientation matches. Up to count
            // distinct candidates are removed at random. Random.Range with int arguments excludes
            // the upper bound, so an empty list yields rng 0 and the check below ends the loop.
            // For example, with 3 candidates and count 5, three buffers are removed and the fourth
            // pass returns.
            List<BufferInfo> infos = BattleBuffer.GetBuffers();
            List<BufferInfo> del = new List<BufferInfo>();
            for (int i = 0; i < infos.Count; i++)
            {
                BufferInfo info = infos[i];

                if (info.IsBorn) { continue; }

                if (info.Table.Oriented != oriented) { continue; }

                del.Add(info);
            }

            for (int i = 0; i < count; i++)
            {
                int rng = UnityEngine.Random.Range(0, del.Count);

                if (rng >= del.Count)
                {
                    return;
                }

                if (del.Count == 0)
                {
                    return;
                }

                string id = del[rng].BufferId;
                del.Remove(del[rng]);
                RemoveBuffer(id);
            }
        }

        public bool HasBuffer(string id)
        {
            return BattleBuffer.GetBuffer(id) != null;

        }

        public List<BufferInfo> GetBuffers() => BattleBuffer.GetBuffers();

        /// <summary>
        /// Formula values from the character data, as opposed to this unit's battle layers below.
        /// </summary>
        public Dictionary<string, int> GetInfoFormulaProperty() => info.GetFormulaProperty();

        /// <summary>
        /// Builds a dictionary of lowercased enum names to values. It reads only the base
        /// Attributes layer, with no buffer or mantra values. Battle properties are taken in the
        /// collection's iteration order up to and including Element, and the later ones are left
        /// out. Dictionary.Add throws if two names collide.
        /// </summary>
        public Dictionary<string, int> GetFormulaProperty()
        {
            Dictionary<string, int> result = new Dictionary<string, int>();

            foreach (KeyValuePair<NurturanceProperty, int> att in Attributes.NurturanceProperty)
            {
                string name = att.Key.ToString().ToLower();

                result.Add(name, att.Value);
            }

            foreach (KeyValuePair<BattleProperty, int> att in Attributes.BattleProperty)
            {
                string name = att.Key.ToString().ToLower();

                result.Add(name, att.Value);

                if (att.Key == BattleProperty.Element) { break; }
            }

            // 防止自身造成迴圈
            if (result.ContainsKey("defender_max_hp"))
                result["defender_max_hp"] = 0;

            return result;
        }


        CharacterExteriorData exterior;

        AvatarComponent Avatar;

        /// <summary>
        /// 生成角色模型
        /// </summary>
        private void Create_model()
        {
            // The prefab path is built from gender, size and model name. If loading fails, an
            // error is logged and the method returns early, which leaves Actor and Avatar unset.
            string modelname = exterior?.Model ?? GameConfig.Player;

            string path = string.Format(GameConfig.ModelPath, exterior.Gender, exterior.Size, modelname);
            GameObject model = Game.Resource.Load<GameObject>(path);
            if (model == null)
            {
                Logger.Log("找不到路徑 : " + path + " 的 prefab", Logger.LogLevel.ERROR);
                return;
            }

            GameObject instance = model.Instantiate();

            instance.transform.localPosition = new Vector3(0, 0.02f, 0);
            // With worldPositionStays false, the small local height offset set above is kept
            // relative to the unit's transform.
            instance.transform.SetParent(transform, false);


            // The controller is added only when the prefab does not already carry one. Its
            // defaults are then overridden from the exterior data.
            Actor = instance.AddComponentIfNotExist<UnitActorController>();
            if(Actor){
                Actor.OverrideDefault(exterior, "101");
            }


            Props weapon = info.Equip.GetEquip(EquipType.Weapon);


            // The avatar is created active and handheld and shows whatever weapon the character
            // has equipped; the weapon may be null.
            Avatar = new AvatarComponent(instance);
            Avatar.IsActive = true;
            Avatar.IsHandheld = true;
            Avatar.ChangeWeapon(weapon, exterior);

        }

        /// <summary>
        /// Instantiates every effect prefab referenced by the effect event nodes of each learned
        /// skill's track, then destroys all of them at the end. As a result, each prefab has gone
        /// through Game.Resource loading before the skills are used in battle. Skills without a
        /// track, nodes without a prefab name and prefabs that fail to load are skipped.
        /// </summary>
        private void PreloadEffect(WuxiaUnit unit)
        {
            if (unit == null)
            {
                return;
            }

            List<GameObject> effects = new List<GameObject>();

            foreach (KeyValuePair<string, SkillData> item in unit.LearnedSkills)
            {
                AnimatorEventTrack track = ActorController.GetEventTrackByName(item.Value.Item.Effect);

                if (track == null)
                {
                    continue;
                }

                IEnumerable<EffectEventNode> effect_events = track.EventList.Where(x => x is EffectEventNode).Select(x => x as EffectEventNode);

                foreach (EffectEventNode eeNode in effect_events)
                {
                    if (eeNode.prefabName.IsNullOrEmpty())
                    {
                        continue;
                    }

                    string path = string.Format(GameConfig.EffectPrefabPathFormat, eeNode.prefabName);

                    GameObject prefab = Game.Resource.Load<GameObject>(path);

                    if (prefab == null)
                    {
                        Debug.LogError("動作特效檔無法讀取 : " + path);
                        continue;
                    }

                    GameObject go = prefab.Instantiate();

                    go.transform.position = Vector3.zero;

                    effects.Add(go);
                }
            }

            effects.ForEach(x => x.Destroy());
        }

        /// <summary>
        /// Does nothing unless both weapons are given. Otherwise it removes every buffer listed on
        /// the old weapon and then adds the new weapon's buffers as born.
        /// </summary>
        public void ResetWeaponBuffer(Props newWeapon, Props oldWeapon)
        {
            if (newWeapon == null || oldWeapon == null) return;

            for (int i = 0; i < oldWeapon.BuffList.Count; i++)
            {
                RemoveBuffer(oldWeapon.BuffList[i]);
            }

            for (int i = 0; i < newWeapon.BuffList.Count; i++)
            {
                AddBuffer(newWeapon.BuffList[i], true);
            }

        }

        /// <summary>
        /// Reloads base properties from info, shows the new weapon and adds its buffers as born.
        /// Removing the previous weapon's buffers happens only in ResetWeaponBuffer, not here. The
        /// menu is then refreshed with the manager's current skill, special and item flags.
        /// </summary>
        public void OnChangeWeapon()
        {
            UpdateBattleProperty();
            Props newWeapon = info.Equip.GetEquip(EquipType.Weapon);

            Avatar.IsActive = true;
            Avatar.IsHandheld = true;
            Avatar.ChangeWeapon(newWeapon, exterior);

            if (newWeapon != null && newWeapon.BuffList != null)
            {
                for (int i = 0; i < newWeapon.BuffList.Count; i++)
                {
                    AddBuffer(newWeapon.BuffList[i], true);
                }
            }

            manager.BattleFSM.UI.UpdateMenu(this, manager.IsShowSkill, manager.IsShowSpecial, manager.IsShowItem);

        }


        /// <summary>
        /// Resets the turn flags and then ticks cooldowns. While No_CoolDown is 1 or more, every
        /// skill except the special skill drops straight to 0. Otherwise each cooldown goes down by
        /// one with a floor of 0, for example 2, then 1, then 0, then 0. Mantra effects removed by
        /// Fear come back only when Dyspnea is not active.
        /// </summary>
        public virtual void OnTurnStart()
        {
            //回合開始之事件
            IsAction = false;
            IsMoved = false;
            IsEndUnit = false;

            //技能冷卻減時，無冷卻是不需要執行此項
            foreach (KeyValuePair<string, SkillData> item in LearnedSkills)
            {
                if (this[BattleLiberatedState.No_CoolDown] >= 1 && item.Key != info.SpecialSkill)
                {
                    item.Value.CurrentCD = 0;
                    continue;
                }

                item.Value.CurrentCD--;

                if (item.Value.CurrentCD < 0)
                {
                    item.Value.CurrentCD = 0;
                }
            }

            TrickTurn.Value = TrickTurn.Value - 1 < 0 ? 0 : TrickTurn.Value - 1;

            if (!IsRunMantra && this[BattleRestrictedState.Dyspnea] <= 0)
            {
                AttachMantraEffect();
            }

            Moved_Number = 0;

            // Clearing OriginCell means a move made in an earlier turn can no longer be undone by
            // BackToOriginCell.
            OriginCell = null;

            CalculationNumber_Of_Movements();
        }

        /// <summary>
        /// Remaining steps are Move minus steps taken, with 2 less while Crippled, and 0 under
        /// Immobility or Daze. For example, Move 5 with 1 step taken and Crippled gives 2, while
        /// Move 1 with Crippled gives -1.
        /// </summary>
        public void CalculationNumber_Of_Movements()
        {
            Number_Of_Movements = this[BattleProperty.Move] - Moved_Number;

            if (this[BattleRestrictedState.Crippled] > 0)
                Number_Of_Movements -= 2;

            if (this[BattleRestrictedState.Immobility] > 0 || this[BattleRestrictedState.Daze] > 0)
                Number_Of_Movements = 0;
        }

        /// <summary>
        /// Dead units never counter. When no counter skill can be found, nothing happens. Otherwise
        /// the manager builds a counter event that aims the skill at the attacker's cell, with the
        /// attacker as the only target.
        /// </summary>
        public virtual void OnCounterAttack(WuxiaUnit target, float rate_of_counter_for_dodge, CounterEventArgs.CounterType type)
        {
            // 角色死亡時 停止反擊
            if (IsDead) return;

            SkillData currentSkill = GetCounterAttackSkill();

            if (currentSkill == null)
            {
                return;
            }

            List<WuxiaUnit> units = new List<WuxiaUnit>();
            units.Add(target);

            manager.CreateCounterAttackEvent(this, target.Cell, units, currentSkill, rate_of_counter_for_dodge, type);
        }

        /// <summary>
        /// A unit whose UnitID contains "Player" gets a new level-10 skill whose id is chosen by
        /// weapon category; any category not listed keeps the first id. Every other unit uses the
        /// first non-empty equipped slot whose learned skill deals Damage. If there is none, the
        /// method returns null.
        /// </summary>
        private SkillData GetCounterAttackSkill()
        {
            if (UnitID.Contains("Player"))
            {
                string skill_id = "counter_ma010101";

                switch (info.GetWeaponPropsCategory())
                {
                    case PropsCategory.Fist:
                        skill_id = "counter_ma010101";
                        break;
                    case PropsCategory.Leg:
                        skill_id = "counter_ma020101";
                        break;
                    case PropsCategory.Sword:
                        skill_id = "counter_ma030101";
                        break;
                    case PropsCategory.Blade:
                        skill_id = "counter_ma040101";
                        break;
                    case PropsCategory.Long:
                        skill_id = "counter_ma050101";
                        break;
                    case PropsCategory.Short:
                        skill_id = "counter_ma060101";
                        break;
                }

                return new SkillData()
                {
                    CharacterId = info.Id,
                    Id = skill_id,
                    Level = 10
                };
            }
            else
            {
                string id = null;
                for (int i = 0; i < EquipSkills.Length; i++)
                {
                    id = EquipSkills[i];
                    if (id.IsNullOrEmpty())
                    {
                        continue;
                    }

                    SkillData skill = LearnedSkills[id];

                    if (skill.Item.DamageType == DamageType.Damage)
                    {
                        return LearnedSkills[id];
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// With MoveAgain active, steps left and no action taken yet, the unit is given another
        /// move: IsAction becomes true, so only movement remains, and IsEndUnit stays false.
        /// Clearing OriginCell stops any earlier move from being undone. OnFinishAction is raised
        /// on both branches.
        /// </summary>
        public virtual void OnUnitEnd()
        {
            if (this[BattleLiberatedState.MoveAgain] > 0 && Number_Of_Movements > 0 && !IsAction)
            {
                string text = Game.Data.Get<StringTable>("SecondaryInterface1219").Text;
                Game.UI.AddMessage(text, UIPromptMessage.PromptType.Normal);
                IsMoved = false;
                IsEndUnit = false;
                IsAction = true;
            }
            else
            {
                IsEndUnit = true;
            }
            OriginCell = null;
            OnFinishAction?.Invoke();
        }

        /// <summary>
        /// MP regeneration is 5% of MaxMP after moving and 10% otherwise, truncated to an int. For
        /// example, MaxMP 95 gives 4 or 9. The gain goes through the MP setter, so it shows a
        /// billboard, is clamped, and is skipped under No_Consumption.
        /// </summary>
        public virtual void ReCover()
        {
            int mp = 0;

            if (IsMoved)
            {
                mp = (int)(MaxMP * 0.05f);
            }
            else
            {
                mp = (int)(MaxMP * 0.1f);
            }

            MP += mp;
        }

        public virtual void OnTurnEnd()
        {
        }

        /// <summary>
        /// Writes results back to the character: HP is clamped to at least 1, and MP is clamped
        /// between 0 and the character's own maximum. Cooldowns are reset on info.Skill, not on the
        /// LearnedSkills copies.
        /// </summary>
        public void OnBattleEnd()
        {
            info.HP = Mathf.Clamp(this[BattleProperty.HP], 1, info.Property[CharacterProperty.Max_HP].Value);
            info.MP = Mathf.Clamp(this[BattleProperty.MP], 0, info.Property[CharacterProperty.Max_MP].Value);

            foreach (KeyValuePair<string, SkillData> item in info.Skill)
            {
                item.Value.CurrentCD = 0;
            }
        }

        /// <summary>
        /// If either cell is null the request is ignored. While a skill move is running, the
        /// request is queued and started later by SkillMovement.
        /// </summary>
        public virtual void SkillMove(WuxiaCell targetCell, WuxiaCell endCell, float moveTime = 0.1f)
        {
            if (targetCell == null || endCell == null)
                return;

            if (IsSkillMoving)
            {
                SkillMovementData data = new SkillMovementData(targetCell, endCell, moveTime);
                SkillMovementQueue.Enqueue(data);
            }
            else
            {
                StartCoroutine(SkillMovement(targetCell, endCell, moveTime));
            }
        }

        /// <summary>
        /// Preview move: isShowMove is true, so Cell, step counters, IsMoved, OnMoveEnd and
        /// AfterMove are all left alone. The callback runs once the animation ends.
        /// </summary>
        public virtual void Move(WuxiaCell destinationCell, List<WuxiaCell> path, System.Action ShowMoveCallBack)
        {
            StartCoroutine(MovementAnimation(path, destinationCell, MovementSpeed, true, ShowMoveCallBack));
        }
        /// <summary>
        /// 根據路線移動角色位置
        /// </summary>
        /// <param name="destinationCell"></param>
        /// <param name="path"></param>
        public virtual void Move(WuxiaCell destinationCell, List<WuxiaCell> path)
        {
            // Requests made while a move is already running are ignored. The origin cell and yaw
            // are stored for BackToOriginCell, and Cell is switched before the animation starts,
            // so grid occupancy changes at once.
            if (IsMoving) return;
            OriginCell = Cell;
            OriginAngel = transform.eulerAngles.y;
            Cell = destinationCell;
            Logger.Log("Cell : " + Cell.Key + " OriginCell : " + OriginCell.Key);
            StartCoroutine(MovementAnimation(path, Cell, MovementSpeed));
        }

        /// <summary>
        /// 是否為敵對陣營
        /// </summary>
        /// <param name="otherfaction"></param>
        /// <returns></returns>

        public bool IsEnemy(Faction otherfaction)
        {
            // The same faction is never an enemy. Player and Teamofplayer treat each other as
            // allies, while both are hostile to Enemy and Single. A Single unit is hostile to
            // every faction but its own. For example, Enemy against Teamofplayer returns true.
            if (faction == otherfaction)
            {
                return false;
            }

            switch (faction)
            {
                case Faction.Player:
                    if (otherfaction == Faction.Enemy ||
                        otherfaction == Faction.Single)
                        return true;
                    else
                        return false;

                case Faction.Enemy:
                    if (otherfaction == Faction.Player ||
                        otherfaction == Faction.Teamofplayer ||
                        otherfaction == Faction.Single)
                        return true;
                    else
                        return false;

                case Faction.Teamofplayer:
                    if (otherfaction == Faction.Enemy ||
                        otherfaction == Faction.Single)
                        return true;
                    else
                        return false;

                case Faction.Single:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// UnitDestroyed fires right away, before the death clip finishes. The GameObject is
        /// destroyed in the clip's finish callback, and the clip length is returned so the caller
        /// can wait for it.
        /// </summary>
        public virtual float Die()
        {
            AnimationClip clip = Actor[UnitActorController.State.Die];

            Actor.PlayCustom(clip, false, () => { OnDieFinish(this); });

            UnitDestroyed?.Invoke(this, new UnitDestoryArgs(true));

            return clip.length;
        }

        public void OnDieFinish(WuxiaUnit unit)
        {
            DestroyImmediate(gameObject);
        }

        /// <summary>
        /// Speed is distance divided by moveTime, so the unit arrives in about moveTime seconds
        /// whatever the distance. For example, 2 units in 0.1 s gives 20 units/s. Only x and z
        /// change, and height is kept. Cell is switched at the start. When the move ends, the next
        /// queued request is taken.
        /// </summary>
        protected virtual IEnumerator SkillMovement(WuxiaCell targetCell, WuxiaCell endCell, float moveTime)
        {
            IsSkillMoving = true;

            float dis = Vector3.Distance(endCell.transform.position, transform.position);

            float speed = dis / moveTime;

            OriginCell = Cell;
            OriginAngel = transform.eulerAngles.y;
            Cell = endCell;

            Logger.Log("原本位置 : " + OriginCell.Key + " 技能目標 : " + endCell.Key);

            while (Vector2.Distance(
                       new Vector2(transform.position.x, transform.position.z),
                       new Vector2(endCell.transform.position.x, endCell.transform.position.z)) > 0.01f)
            {
                transform.position = Vector3.MoveTowards(transform.position,
                    new Vector3(endCell.transform.position.x, transform.position.y, endCell.transform.position.z),
                    Time.deltaTime * speed);
                yield return 0;
            }

            IsSkillMoving = false;

            if (SkillMovementQueue.Count != 0)
            {
                SkillMovementData skillmovementdata = SkillMovementQueue.Dequeue();

                SkillMove(skillmovementdata.targetCell, skillmovementdata.endCell, skillmovementdata.moveTime);
            }
        }

        /// <summary>
        /// Blocks actions for the whole move and waits one end-of-frame first. A speed of 0 or less
        /// snaps the unit onto the end cell's terrain. For a positive speed, each step uses
        /// MovementSpeed, and the speed argument only decides which branch runs.
        /// </summary>
        protected virtual IEnumerator MovementAnimation(
            List<WuxiaCell> path,
            WuxiaCell endCell,
            float speed,
            bool isShowMove = false,
            Action ShowMoveCallBack = null)
        {
            IsMoving = true;
            OnBlockAction?.Invoke(true);
            yield return new WaitForEndOfFrame();
            if (speed <= 0)
            {
                gameObject.OnTerrain(endCell.transform.position);
                IsMoving = false;
                OnMoveEnd?.Invoke();
                OnBlockAction?.Invoke(false);
                yield break;
            }
            if (path != null)
            {
                Actor.Move = true;
                WuxiaCell start_cell = Cell;

                // The list is reversed in place, so the walk runs from its last element to its
                // first and the caller's list stays reversed afterwards.
                path.Reverse();

                foreach (WuxiaCell cell in path)
                {
                    // Each cell walked costs one step on a real move. Preview moves leave the
                    // counters unchanged.
                    if (!isShowMove)
                    {
                        Number_Of_Movements--;
                        Moved_Number++;
                    }

                    // The unit faces along the flat direction from the previous cell to the next
                    // one.
                    Vector3 dir = new Vector3(cell.transform.position.x, 0, cell.transform.position.z) -
                                 new Vector3(start_cell.transform.position.x, 0, start_cell.transform.position.z);

                    transform.forward = dir.normalized;
                    while (Vector2.Distance(
                               new Vector2(transform.position.x, transform.position.z),
                               new Vector2(cell.transform.position.x, cell.transform.position.z)) > 0.01f)
                    {
                        transform.position = Vector3.MoveTowards(transform.position,
                            new Vector3(cell.transform.position.x, transform.position.y, cell.transform.position.z),
                            Time.deltaTime * MovementSpeed);
                        // Snaps the unit's height to the terrain every frame while it slides
                        // across the cell.
                        gameObject.OnTerrain(transform.position);
                        yield return 0;
                    }

                    start_cell = cell;
                }
            }

            // Only a real move marks the unit as moved, raises OnMoveEnd and triggers the
            // AfterMove buffer timing. The preview callback runs in both cases.
            IsMoving = false;
            OnBlockAction?.Invoke(false);
            if (!isShowMove)
            {
                IsMoved = true;
                OnMoveEnd?.Invoke();
                manager.OnBufferEvent(BufferTiming.AfterMove);
            }
            ShowMoveCallBack?.Invoke();
        }

        #region 變型
        /// <summary>
        /// The height difference is dropped, so the unit turns only around the vertical axis.
        /// </summary>
        public void FaceToPoision(Vector3 position)
        {
            Vector3 dir = position - transform.position;
            dir.y = 0;
            transform.forward = dir;
        }

        /// <summary>
        /// Only the two cells' Unit links are changed. _cell and the transform are not touched.
        /// </summary>
        public void Swap(WuxiaCell s, WuxiaCell e)
        {

            s.Unit = null;

            e.Unit = this;
        }

        public void FaceTo(Vector3 position) => transform.LookAtHorizontal(position);

        /// <summary>
        /// Undoes this turn's move: restores the cell, resets the step count and recomputes the
        /// remaining steps, clears IsMoved, snaps position and yaw back, and fires the BeforeMove
        /// buffer timing. It works only while OriginCell is set.
        /// </summary>
        public void BackToOriginCell()
        {
            if (OriginCell == null) return;
            Cell = OriginCell;

            Moved_Number = 0;
            CalculationNumber_Of_Movements();

            OriginCell = null;
            IsMoved = false;

            transform.position = Cell.transform.position;
            transform.eulerAngles = new Vector3(0, OriginAngel, 0);
            manager.OnBufferEvent(BufferTiming.BeforeMove);
        }

        #endregion

        #region 屬性部分(新)
        /// <summary>
        /// Reads add the base, buffer and mantra layers, while writes replace only the base layer.
        /// For example, base Attack 50, buffer +10 and mantra +5 read as 65; writing 70 stores 70
        /// as the base, so the next read is 85.
        /// </summary>
        public int this[NurturanceProperty prop]
        {
            get => Attributes[prop] + BattleBuffer[prop] + Mantra_Attributes[prop];
            set => Attributes[prop] = value;
        }

        public int this[BattleProperty prop]
        {
            get { return Attributes[prop] + BattleBuffer[prop] + Mantra_Attributes[prop]; }
            set { Attributes[prop] = value; }
        }

        /// <summary>
        /// State sums are cast to byte, so in the default unchecked context a total above 255 wraps
        /// modulo 256.
        /// </summary>
        public byte this[BattlePositiveState prop]
        {
            get { return (byte)(Attributes[prop] + BattleBuffer[prop] + Mantra_Attributes[prop]); }
            set { Attributes[prop] = value; }
        }

        public byte this[BattleNegativeState prop]
        {
            get { return (byte)(Attributes[prop] + BattleBuffer[prop] + Mantra_Attributes[prop]); }
            set { Attributes[prop] = value; }
        }

        public byte this[BattleLiberatedState prop]
        {
            get { return (byte)(Attributes[prop] + BattleBuffer[prop] + Mantra_Attributes[prop]); }
            set { Attributes[prop] = value; }
        }

        /// <summary>
        /// Setting Fear to a positive value removes mantra effects before storing the value. They
        /// return at a later turn start only if Dyspnea is not active.
        /// </summary>
        public byte this[BattleRestrictedState prop]
        {
            get { return (byte)(Attributes[prop] + BattleBuffer[prop] + Mantra_Attributes[prop]); }
            set
            {
                if (prop == BattleRestrictedState.Fear && value > 0)
                {
                    DetachMantraEffect();
                }
                Attributes[prop] = value;
            }
        }


        /// <summary>
        /// Reads only the base layer. The setter also copies the value into the character data as
        /// an Element.
        /// </summary>
        public int Element
        {
            get { return Attributes[BattleProperty.Element]; }
            set
            {
                Attributes[BattleProperty.Element] = value;
                info.Element = (Element)value;
            }
        }

        /// <summary>
        /// The magnitude is always used, and the type decides the sign. Invincibility returns
        /// before any billboard is shown. Other types show a billboard even when they leave HP
        /// unchanged. The result is clamped between 0 and the summed Max_HP and then copied to the
        /// character data.
        /// </summary>
        public void Damage(int value, MessageType type)
        {
            value = Mathf.Abs(value);

            int hp = this[BattleProperty.HP];

            if (type == MessageType.Invincibility)
            {
                return;
            }

            manager.SendBillborard(new BillborardArg() { MessageType = type, Pos = transform.position, Numb = value });

            switch (type)
            {
                case MessageType.Normal:
                case MessageType.CritNumber:
                case MessageType.Crit:
                    hp -= value;
                    break;
                case MessageType.Heal:
                    hp += value;
                    break;
            }

            this[BattleProperty.HP] = Mathf.Clamp(hp, 0, this[BattleProperty.Max_HP]);

            info.HP = this[BattleProperty.HP];
        }

        /// <summary>
        /// Same clamp and copy to the character as Damage, with no billboard.
        /// </summary>
        public void SetHP(int value)
        {
            this[BattleProperty.HP] = Mathf.Clamp(value, 0, this[BattleProperty.Max_HP]);
            info.HP = this[BattleProperty.HP];
        }

        public int HP
        {
            get { return this[BattleProperty.HP]; }
        }

        public int MaxHP
        {
            get { return this[BattleProperty.Max_HP]; }
            set { this[BattleProperty.Max_HP] = value; }
        }

        /// <summary>
        /// The billboard shows the size and direction of the change. Under No_Consumption, the
        /// setter returns after the billboard, so neither a loss nor a gain is applied. For
        /// example, going from MP 40 to 25 shows a drop of 15 and stores 25, clamped between 0 and
        /// Max_MP.
        /// </summary>
        public int MP
        {
            get { return this[BattleProperty.MP]; }
            set
            {
                int mp = value - this[BattleProperty.MP];

                if (mp == 0)
                {
                    return;
                }

                manager.SendBillborard(new BillborardArg() { MessageType = mp < 0 ? MessageType.MPDown : MessageType.MPUp, Pos = transform.position, Numb = Mathf.Abs(mp) });

                if (this[BattleLiberatedState.No_Consumption] > 0){
                    return;
                }

                this[BattleProperty.MP] = Mathf.Clamp(value, 0, this[BattleProperty.Max_MP]);
                info.MP = this[BattleProperty.MP];
            }
        }

        public int MaxMP
        {
            get { return this[BattleProperty.Max_MP]; }
            set { this[BattleProperty.Max_MP] = value; }
        }

        /// <summary>
        /// Float division, so a MaxHP of 0 yields Infinity or NaN instead of an exception.
        /// </summary>
        public float HPPercent
        {
            get { return (float)HP / (float)MaxHP; }
        }

        public float MPPercent
        {
            get { return (float)MP / (float)MaxMP; }
        }

        /// <summary>
        /// Returns only the mantra-layer value for a boxed enum of any of the six property kinds.
        /// Any other argument returns 0.
        /// </summary>
        public int MantraProperty(object _prop)
        {
            if (_prop is NurturanceProperty)
                return Mantra_Attributes[(NurturanceProperty)_prop];

            else if (_prop is BattleProperty)
                return Mantra_Attributes[(BattleProperty)_prop];

            else if (_prop is BattlePositiveState)
                return Mantra_Attributes[(BattlePositiveState)_prop];

            else if (_prop is BattleNegativeState)
                return Mantra_Attributes[(BattleNegativeState)_prop];

            else if (_prop is BattleLiberatedState)
                return Mantra_Attributes[(BattleLiberatedState)_prop];

            else if (_prop is BattleRestrictedState)
                return Mantra_Attributes[(BattleRestrictedState)_prop];


            return 0;
        }

        /// <summary>
        /// Text is parsed as int or byte depending on the enum kind and written to the base layer
        /// through the indexers, so setting Fear also removes mantra effects. Invalid text throws,
        /// and so does a value outside byte range such as "300" for a state. Other argument types
        /// do nothing.
        /// </summary>
        public void SetBaseProperty(object _prop, string text)
        {
            if (_prop is NurturanceProperty)
                this[(NurturanceProperty)_prop] = int.Parse(text);

            if (_prop is BattleProperty)
                this[(BattleProperty)_prop] = int.Parse(text);

            if (_prop is BattlePositiveState)
                this[(BattlePositiveState)_prop] = byte.Parse(text);

            if (_prop is BattleNegativeState)
                this[(BattleNegativeState)_prop] = byte.Parse(text);

            if (_prop is BattleLiberatedState)
                this[(BattleLiberatedState)_prop] = byte.Parse(text);

            if (_prop is BattleRestrictedState)
                this[(BattleRestrictedState)_prop] = byte.Parse(text);

        }

        /// <summary>
        /// Goes through the indexers, so it returns the summed three-layer value, not the base
        /// layer alone.
        /// </summary>
        public int GetBaseProperty(object _prop)
        {
            if (_prop is NurturanceProperty)
                return this[(NurturanceProperty)_prop];

            if (_prop is BattleProperty)
                return this[(BattleProperty)_prop];

            if (_prop is BattlePositiveState)
                return this[(BattlePositiveState)_prop];

            if (_prop is BattleNegativeState)
                return this[(BattleNegativeState)_prop];

            if (_prop is BattleLiberatedState)
                return this[(BattleLiberatedState)_prop];

            if (_prop is BattleRestrictedState)
                return this[(BattleRestrictedState)_prop];

            return 0;
        }

        /// <summary>
        /// Copies the twelve nurturance values and seven combat values from the character data into
        /// the base layer. Move is clamped to between 1 and 10. HP and MP are left as they are.
        /// </summary>
        public void UpdateBattleProperty()
        {
            this[NurturanceProperty.Str] = info.GetUpgradeableProperty(CharacterUpgradableProperty.Str);
            this[NurturanceProperty.Vit] = info.GetUpgradeableProperty(CharacterUpgradableProperty.Vit);
            this[NurturanceProperty.Dex] = info.GetUpgradeableProperty(CharacterUpgradableProperty.Dex);
            this[NurturanceProperty.Spi] = info.GetUpgradeableProperty(CharacterUpgradableProperty.Spi);
            this[NurturanceProperty.Vibrant] = info.GetUpgradeableProperty(CharacterUpgradableProperty.Vibrant);
            this[NurturanceProperty.Cultivated] = info.GetUpgradeableProperty(CharacterUpgradableProperty.Cultivated);
            this[NurturanceProperty.Resolute] = info.GetUpgradeableProperty(CharacterUpgradableProperty.Resolute);
            this[NurturanceProperty.Brave] = info.GetUpgradeableProperty(CharacterUpgradableProperty.Brave);
            this[NurturanceProperty.Zither] = info.GetUpgradeableProperty(CharacterUpgradableProperty.Zither);
            this[NurturanceProperty.Chess] = info.GetUpgradeableProperty(CharacterUpgradableProperty.Chess);
            this[NurturanceProperty.Calligraphy] = info.GetUpgradeableProperty(CharacterUpgradableProperty.Calligraphy);
            this[NurturanceProperty.Painting] = info.GetUpgradeableProperty(CharacterUpgradableProperty.Painting);

            this[BattleProperty.Attack] = info.Property[CharacterProperty.Attack].Value;
            this[BattleProperty.Defense] = info.Property[CharacterProperty.Defense].Value;
            this[BattleProperty.Hit] = info.Property[CharacterProperty.Hit].Value;
            this[BattleProperty.Dodge] = info.Property[CharacterProperty.Dodge].Value;
            this[BattleProperty.Critical] = info.Property[CharacterProperty.Critical].Value;
            this[BattleProperty.Counter] = info.Property[CharacterProperty.Counter].Value;
            this[BattleProperty.Parry] = info.Property[CharacterProperty.Parry].Value;
            this[BattleProperty.Move] = Mathf.Clamp(info.Property[CharacterProperty.Move].Value, 1, 10); ;
        }

        /// <summary>
        /// Party members keep their carried HP and MP, each clamped to at least 1 and at most the
        /// character's maximum. All other units start full. Element is copied last, which also
        /// writes it back into the character data.
        /// </summary>
        public void InitBattleProperty(bool isParty)
        {
            UpdateBattleProperty();

            if (isParty)
            {
                this[BattleProperty.HP] = Mathf.Clamp(info.Property[CharacterProperty.HP].Value, 1, info.Property[CharacterProperty.Max_HP].Value);
                this[BattleProperty.Max_HP] = info.Property[CharacterProperty.Max_HP].Value;
                this[BattleProperty.MP] = Mathf.Clamp(info.Property[CharacterProperty.MP].Value, 1, info.Property[CharacterProperty.Max_MP].Value);
                this[BattleProperty.Max_MP] = info.Property[CharacterProperty.Max_MP].Value;
            }
            else
            {
                this[BattleProperty.HP] = info.Property[CharacterProperty.Max_HP].Value;
                this[BattleProperty.Max_HP] = info.Property[CharacterProperty.Max_HP].Value;
                this[BattleProperty.MP] = info.Property[CharacterProperty.Max_MP].Value;
                this[BattleProperty.Max_MP] = info.Property[CharacterProperty.Max_MP].Value;
            }
            Element = (int)info.Element;
        }
        #endregion
    }
}
