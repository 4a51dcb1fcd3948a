/*
 * Shared base for battle action strategies. Each subclass implements Process for one kind of
 * battle event, and the helpers here compute damage, charge skill costs and drive the animation
 * callbacks. CreateDamageInfo runs CalculateDamage once per defender. CalculateDamage works
 * through the BattleComputer singleton in a fixed order: reset, attach both units, direction, base
 * damage, critical, hit and dodge, parry, counter, element, skill coefficient, final damage, then
 * overrides and level scaling. HitTarget, PushOrChatch, SkillMove and OnEffectPostProcess read the
 * protected damageInfo field, and each returns at once while it is null.
 */
using Artemis.Manager;
using Fenratro.Animation;
using Fenratro.Battle;
using Fenratro.Data;
using Fenratro.Events;
using Fenratro.Flow;
using Fenratro.Hexagon;
using Fenratro.Resource;
using Fenratro.Utility;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Fenratro.Battle
{
    public abstract class BattleProcessStrategy : IBattleProcessStrategy
    {
        const float pushSpeedPerSecond = 0.1f;

        #region 封裝資料
        /// <summary>
        /// Battle manager that receives buffer events and supplies the grid, element table and
        /// billboards.
        /// </summary>
        protected WuxiaBattleManager manager;
        protected IResourceProvider resource;
        protected IDataProvider data;
        /// <summary>
        /// Result of the current action, read by the animation callbacks below. CreateDamageInfo
        /// returns a new instance without storing it here.
        /// </summary>
        protected DamageInfo damageInfo;
        #endregion

        /// <summary>
        /// Each subclass runs one whole action for its event type here, usually awaiting animations
        /// and movement.
        /// </summary>
        public abstract Task Process(BattleEventArgs e);

        public BattleProcessStrategy(WuxiaBattleManager manager,IDataProvider data, IResourceProvider resource)
        {
            this.manager = manager;
            this.data = data;
            this.resource = resource;
        }

        /// <summary>
        /// 依照條件過濾單位
        /// </summary>
        /// <param name="e"></param>
        /// <param name="filter"></param>
        /// <returns></returns>
        protected List<WaitUntil> FilterUnit(AttackEventArgs e, System.Func<WaitUntil, bool> filter) {
            return null;
        }

        /// <summary>
        /// 處理技能消耗
        /// </summary>
        /// <param name="e"></param>
        protected void ProcessSkillMPCost(AttackEventArgs e)
        {

            // Extra HP or MP expense applies only when at least one of the attacker's expense
            // properties is positive; otherwise only the skill's base RequestAP is paid.
            if (e.Attacker[BattleProperty.Skill_HP_Expend] > 0 ||
                e.Attacker[BattleProperty.Skill_MP_Expend] > 0)
            {

                //耗損人物最大生命
                var eatHp = Mathf.CeilToInt(e.Attacker.MaxHP * BattleComputer.Instantiate.ChangeValueToCoefficient(e.Attacker[BattleProperty.Skill_HP_Expend]));

                //技能最大消耗AP
                var apCost = (e.Skill.Item.RequestAP) +
                    Mathf.CeilToInt((e.Skill.Item.RequestAP) * BattleComputer.Instantiate.ChangeValueToCoefficient(e.Attacker[BattleProperty.Skill_MP_Expend]));

                //玩家生命大於吃的血量
                if (e.Attacker.HP > eatHp && e.Attacker.MP > apCost)
                {
                    // Both conditions are strict, so the boosted cost is paid only when the unit
                    // keeps some HP and MP afterwards. For example, a coefficient of 0.1 on MaxHP
                    // 500 gives eatHp 50, and RequestAP 30 with a coefficient of 0.5 gives apCost
                    // 30 + 15 = 45.
                    e.Attacker.Damage(eatHp, MessageType.Normal);
                    e.Attacker.MP -= apCost;
                }
                else
                {
                    // If the unit cannot afford the boosted cost, it falls back to the base
                    // RequestAP and loses no HP.
                    e.Attacker.MP -= e.Skill.Item.RequestAP;
                }
            }
            else
            {
                e.Attacker.MP -= e.Skill.Item.RequestAP;
            }
        }

        /// <summary>
        /// Same cost rule as the attack overload, applied to buff skills.
        /// </summary>
        protected void ProcessSkillMPCost(BuffEventArgs e)
        {
            if (e.Attacker[BattleProperty.Skill_HP_Expend] > 0 ||
               e.Attacker[BattleProperty.Skill_MP_Expend] > 0)
            {

                //耗損人物最大生命
                var eatHp = Mathf.CeilToInt(e.Attacker.MaxHP * BattleComputer.Instantiate.ChangeValueToCoefficient(e.Attacker[BattleProperty.Skill_HP_Expend]));

                //技能最大消耗AP
                var apCost = (e.Skill.Item.RequestAP) +
                    Mathf.CeilToInt((e.Skill.Item.RequestAP) * BattleComputer.Instantiate.ChangeValueToCoefficient(e.Attacker[BattleProperty.Skill_MP_Expend]));

                //玩家生命大於吃的血量
                if (e.Attacker.HP > eatHp && e.Attacker.MP > apCost)
                {
                    e.Attacker.Damage(eatHp, MessageType.Normal);
                    e.Attacker.MP -= apCost;
                }
                else
                {
                    e.Attacker.MP -= e.Skill.Item.RequestAP;
                }
            }
            else
            {
                e.Attacker.MP -= e.Skill.Item.RequestAP;
            }
        }

        /// <summary>
        /// Same cost rule as the attack overload, applied to heal skills.
        /// </summary>
        protected void ProcessSkillMPCost(HealEventArgs e)
        {
            if (e.Attacker[BattleProperty.Skill_HP_Expend] > 0 ||
              e.Attacker[BattleProperty.Skill_MP_Expend] > 0)
            {

                //耗損人物最大生命
                var eatHp = Mathf.CeilToInt(e.Attacker.MaxHP * BattleComputer.Instantiate.ChangeValueToCoefficient(e.Attacker[BattleProperty.Skill_HP_Expend]));

                //技能最大消耗AP
                var apCost = (e.Skill.Item.RequestAP) +
                    Mathf.CeilToInt((e.Skill.Item.RequestAP) * BattleComputer.Instantiate.ChangeValueToCoefficient(e.Attacker[BattleProperty.Skill_MP_Expend]));

                //玩家生命大於吃的血量
                if (e.Attacker.HP > eatHp && e.Attacker.MP > apCost)
                {
                    e.Attacker.Damage(eatHp, MessageType.Normal);
                    e.Attacker.MP -= apCost;
                }
                else
                {
                    e.Attacker.MP -= e.Skill.Item.RequestAP;
                }
            }
            else
            {
                e.Attacker.MP -= e.Skill.Item.RequestAP;
            }
        }

        /// <summary>
        /// 處理死亡
        /// </summary>
        /// <param name="e"></param>
        [System.Obsolete]
        protected void ProcessDead(AttackEventArgs e)
        {
        }

        protected virtual Damage CalculateDamage(WuxiaUnit attacker, WuxiaUnit defender, SkillData skill)
        {
            // Builds one attacker-versus-defender result. The order of the steps below matters,
            // because each BattleComputer call reads state that the earlier calls set.
            var damage = new Damage(attacker, defender);

            //緩存 目前傷害
            BattleGlobalVariable.CurrentDamage = damage;
            //受到攻擊前觸發
            attacker.OnBufferEvent(BufferTiming.BeforeAttack);
            //被攻擊前觸發
            defender.OnBufferEvent(BufferTiming.BeforeDefend);

            //初始化屬性
            BattleComputer.Instantiate.Initialize();

            //把更新的屬性更新計算機裡
            BattleComputer.Instantiate.AttachBattleComputerProperty(attacker, defender);

            //攻擊者防禦者朝向方向
            damage.direction = BattleComputer.Instantiate.ProcessTargetOrientation(damage, attacker.transform.forward, defender.transform.forward);

            // Side and back hits raise a manager-level buffer event before damage is computed;
            // front hits raise nothing.
            if (damage.direction == DamageDirection.Side)
            {
                manager.OnBufferEvent(BufferTiming.DuringSideAttack);
            }
            else if (damage.direction == DamageDirection.Back)
            {
                manager.OnBufferEvent(BufferTiming.DuringBackAttack);
            }

            //計算暗器的傷害
            if (skill.Item.DamageType == DamageType.Throwing)
            {
                // Throwing skills use the dart formula; every other damage type uses the basic
                // formula.
                damage.basic_damage = BattleComputer.Instantiate.Calculate_Basic_Dart_Damage(true);
            }
            else
            {
                damage.basic_damage = BattleComputer.Instantiate.Calculate_Basic_Damage(true);
            }

            //計算是否致命
            damage.IsCritical = BattleComputer.Instantiate.IsCritical();
            // A non-critical hit uses a multiplier of 1, so the critical coefficient only scales
            // critical hits.
            damage.coefficient_of_critical = damage.IsCritical ? BattleComputer.Instantiate.Coefficient_Of_Critical() : 1;

            //不致命才判定
            if (!damage.IsCritical)
            {
                // Hit and dodge are rolled only for non-critical hits; a critical keeps whatever
                // IsHit and IsDodge the Damage constructor set.
                damage.IsHit = BattleComputer.Instantiate.IsHit(damage);
                damage.IsDodge = BattleComputer.Instantiate.IsDodge(damage);
            }
            else
            {
                manager.OnBufferEvent(BufferTiming.DuringCritical);
            }

            //計算是否反擊
            damage.IsParry = BattleComputer.Instantiate.IsParry(damage);

            if (damage.IsParry)
            {
                manager.OnBufferEvent(BufferTiming.DuringParry);
            }

            damage.IsCounterAttack = BattleComputer.Instantiate.IsCounterAttack(damage);

            //計算屬性讓西%數
            damage.element_coefficient = BattleComputer.Instantiate.ProcessElementTable(manager.ElementTable);

            //計算技能傷害係數
            damage.skill_coefficient = BattleComputer.Instantiate.Calculate_Skill_Coefficient(skill);

            //計算最終傷害
            BattleComputer.Instantiate.Calculate_Final_Damage(damage,skill);

            //一擊斃命
            if (attacker[BattleLiberatedState.One_Shot] >= 1)
            {
                // A One_Shot state of 1 or more overrides the computed value with the defender's
                // whole current HP.
                damage.final_damage = damage.Defender.HP;
            }
            //無敵HP 
            if (defender[BattleLiberatedState.Invincibility] >= 1)
            {
                // Invincibility only sets a flag here; final_damage is left as computed.
                damage.IsInvincibility = true;
            }

            Logger.Log($"{attacker.FullName}的攻擊實際造成傷害 : {damage.final_damage}");

            // Counters increase after the damage is settled but before the After buffers fire.
            attacker.AttackCount++;
            defender.DefendCount++;

            //受到攻擊後觸發
            attacker.OnBufferEvent(BufferTiming.AfterAttack);
            //被攻擊後觸發
            defender.OnBufferEvent(BufferTiming.AfterDefend);

            //敵人後期增幅
            var lv= Game.GameData.Exterior[GameConfig.Player].Protrait.Split('_')[1];

            // Level scaling applies only when the second underscore-separated part of the player's
            // Protrait is "1" to "6"; any other value leaves damage unchanged. The Split index
            // requires at least one underscore.
            if (lv.Equals("1") ||
                lv.Equals("2") ||
                lv.Equals("3") ||
                lv.Equals("4") ||
                lv.Equals("5") ||
                lv.Equals("6"))
            {
                var level = System.Convert.ToInt32(lv);

                if (attacker.faction == Faction.Enemy && attacker[BattleLiberatedState.One_Shot] < 1)
                {
                    // Enemy damage is multiplied by level × 0.75 and truncated, e.g. 100 becomes
                    // 75 at level 1 and 150 at level 2. One_Shot attackers are excluded, so a
                    // lethal hit stays equal to the defender's HP.
                    damage.final_damage = (int)((float)damage.final_damage * (float)level*0.75f);
                }
                else if(attacker.faction == Faction.Player && attacker[BattleLiberatedState.One_Shot] < 1)
                {
                    // Player damage is divided by level × 0.75 and truncated, e.g. 100 becomes 133
                    // at level 1 and 66 at level 2.
                    damage.final_damage = (int)(damage.final_damage/ (float)(level * 0.75f));
                }
            }

            return damage;
        }

        #region 機率函數
        protected bool ProbabilityRandom(int propValue, float value, ref float damageValue, bool force = false)
        {
            // Unity's integer Random.Range excludes the maximum, so roll is 1 to 99. A propValue
            // of 30 succeeds on 30 of 99 rolls, 99 or more always succeeds, and 0 never does
            // unless force is set.
            int roll = Random.Range(1, 100);

            if (force || roll <= propValue)
            {
                // On success, the caller's value is multiplied in place through the ref parameter;
                // on failure, it is left untouched.
                damageValue *= value;
                return true;
            }

            return false;
        }
        #endregion

        #region 輔助函數
        protected DamageInfo CreateDamageInfo(WuxiaUnit attacker, List<WuxiaUnit> defenders, SkillData skill)
        {
            // The new info is published globally before any damage is calculated. Each
            // CalculateDamage call then overwrites CurrentDamage, so after the loop it holds the
            // last defender's damage.
            var damageInfo = new DamageInfo(attacker, skill);

            //緩存目前傷害
            BattleGlobalVariable.CurrentDamageInfo = damageInfo;

            if (defenders == null)
            {
                // A null defender list yields an info with no damages, as does an empty list.
                return damageInfo;
            }

            foreach (var defender in defenders)
            {
                // Damages are added in defender order; OnEffectPostProcess with OnlySelect relies
                // on index 0 being the first defender.
                var dmg = CalculateDamage(attacker, defender, skill);
                damageInfo.damages.Add(dmg);
            }

            return damageInfo;
        }

        protected void BufferEffect(GameObject obj, Vector3 position)
        {
            var path = string.Format(GameConfig.EffectPrefabPathFormat, "Effect_Prefab/0_atk_effect_cn/effect_buff");
            var effect = resource.Load<GameObject>(path);
            effect.transform.position = position;
            // The loaded prefab is positioned before Instantiate so that the copy appears at the
            // given position; the copy is destroyed after half a second.
            var eff = effect.Instantiate();
            Object.Destroy(eff, 0.5f);

            // 播放音效
            var arg = new SoundEventArgs
            {
                Parent = obj,
                SoundPath = "Audio/Sound/Battle/BTSE_Special.wav",
                Delay = 0,
                Is3D = false,
                SoundVolume = 1
            };

            // The sound is attached to obj and plays in 2D, with no delay and at full volume.
            Game.Event.Send(arg);
        }

        protected void ProcessBlock(Damage damage)
        {

        }
        #endregion

        /// <summary>
        /// 增加一個Buffer到指定單位
        /// </summary>
        /// <param name="unit">指定單位</param>
        /// <param name="skill">技能</param>
        /// <param name="is_self">指定自己 否則就是敵人</param>
        protected void AddBuffer(WuxiaUnit unit, SkillData skill, bool is_self = false)
        {
            var bufferId = skill.GetBufferList(is_self);

            // Nothing is added when HasData reports no buffer ids; otherwise each id in the
            // selected list is added to the unit in order.
            if (bufferId.HasData())
            {
                for (int i = 0; i < bufferId.Count; i++)
                {
                    unit.AddBuffer(bufferId[i], false);
                }
            }
        }

        public virtual void OnEffectPostProcess(EffectEventArgs e)
        {
            if (damageInfo == null)
                return;

            // A fresh target list replaces whatever the effect event carried, and is filled with
            // the defenders' actor objects.
            e.Target = new List<GameObject>();

            if (e.OnlySelect)
            {
                // OnlySelect expects at least one damage entry and targets only the first
                // defender.
                var damage = damageInfo.damages[0];
                e.Target.Add(damage.Defender.Actor.gameObject);
            }
            else
            {
                for (int i = 0; i < damageInfo.damages.Count; i++)
                {
                    var damage = damageInfo.damages[i];
                    e.Target.Add(damage.Defender.Actor.gameObject);
                }
            }
        }

        public void HitTarget(bool isLastNode)
        {
            if (damageInfo == null)
                return;

            // Each defender gets exactly one reaction, checked in priority order: dodge, then
            // block for parry or invincibility, then big hurt, then plain hurt.
            for (int i = 0; i < damageInfo.damages.Count; i++)
            {
                var damage = damageInfo.damages[i];

                if (damage.IsDodge)
                {
                    damage.Defender.Actor.Dodge = true;
                }
                else if (damage.IsParry || damage.IsInvincibility)
                {
                    damage.Defender.Actor.Block = true;
                }
                else if (damage.IsCritical && isLastNode)
                {
                    // A critical gets the big reaction only on the last hit node; earlier nodes of
                    // a critical play the plain hurt.
                    damage.Defender.Actor.BigHurt = true;
                }
                else
                {
                    damage.Defender.Actor.Hurt = true;
                }
            }
        }

        public void PushOrChatch(BattleCatchEventArgs e)
        {
            if (damageInfo == null)
                return;

            for (int i = 0; i < damageInfo.damages.Count; i++)
            {
                var damage = damageInfo.damages[i];

                // Counterattacks never push or pull, so this strategy type skips every entry.
                if (this is CounterProcessStrategy)               
                    continue;
                

                if (damageInfo.Skill.Item.PushDistance != 0)
                {
                    // Dodged defenders are not moved, and a skill with PushDistance 0 moves no
                    // one.
                    if (!damage.IsDodge)
                    {
                        PushOrChatch(damage.Attacker, damage.Defender, damageInfo.Skill);
                    }                  
                }
            }
        }

        public void PushOrChatch(WuxiaUnit attacker,WuxiaUnit defender,SkillData skill) {
            if (skill.Item.PushDistance == 0)
                return;

            // A negative distance pulls the defender toward the attacker. A positive one pushes it
            // away by that many cells as computed by FindPushCell.
            if (skill.Item.PushDistance < 0)
            {
                var catchCell = manager.GridGenerator.FindCatchCell(attacker.Cell, defender.Cell);
                //自己格挪到這個位子

                if (catchCell != null)
                {
                    // The defender keeps facing the attacker's cell while moving over 0.3 seconds.
                    // If no catch cell is found, the defender stays put.
                    defender.SkillMove(attacker.Cell, catchCell, 0.3f);
                }
            }
            else
            {
                var pushCell = manager.GridGenerator.FindPushCell(attacker.Cell, defender.Cell, skill.Item.PushDistance);
                //自己格挪到這個位子
                defender.SkillMove(attacker.Cell, pushCell, 0.3f);
            }
        }
        
        public void SkillMove(BattlMoveEventArgs e)
        {
            if (damageInfo == null)
                return;

            WuxiaUnit target = null;
            // The moving unit is found from the mover object's parents, so the mover must sit
            // under a WuxiaUnit.
            WuxiaUnit self = e.Mover.GetComponentInParent<WuxiaUnit>();
            float mag = float.MaxValue;

            for (int i = 0; i < damageInfo.damages.Count; i++)
            {
                var damage = damageInfo.damages[i];
                var dis = HexCoord.Distance(damage.Defender.Cell.Coord, self.Cell.Coord);

                //測試誰最近
                if (mag > dis)
                {
                    mag = dis;
                    target = damage.Defender;
                }
            }

            WuxiaCell face = null;
            WuxiaCell moveTo = null;

            switch (e.Move)
            {
                case BattleMoveEventNode.MoveTo.Self:
                    // Moving to Self returns the unit to OriginCell, its cell before the action.
                    moveTo = self.OriginCell;
                    break;
                case BattleMoveEventNode.MoveTo.TargetFront:
                    moveTo = manager.GridGenerator.FindTargetFrontCell(self.Cell, target.Cell);
                    break;
                case BattleMoveEventNode.MoveTo.TargetBack:
                    moveTo = manager.GridGenerator.FindTargetBackCell(self.Cell, target.Cell);
                    break;
            }

            switch (e.Face)
            {
                case BattleMoveEventNode.FaceTo.Not:
                    // FaceTo.Not looks toward OriginCell; FaceTo.End looks where the unit is
                    // heading; FaceTo.Target looks at the nearest defender.
                    face = self.OriginCell;
                    break;
                case BattleMoveEventNode.FaceTo.End:
                    face = moveTo;
                    break;
                case BattleMoveEventNode.FaceTo.Target:
                    face = target.Cell;
                    break;
            }

            // An unlisted Move or Face value leaves the matching cell null when passed to
            // SkillMove.
            self.SkillMove(face, moveTo, e.MoveTime);
        }

        protected DamageDirection GetDirection(WuxiaUnit attacker, Damage damage) => GetDirection(attacker, damage.Defender);

        protected DamageDirection GetDirection(WuxiaUnit attacker, WuxiaUnit defender)
        {
            // Only the angle between the two forward vectors counts, not the units' positions.
            // Facing the same way gives 0° (Back), perpendicular gives 90° (Side) and facing each
            // other gives 180° (Front).
            var angle = Vector3.Angle(attacker.transform.forward, defender.transform.forward);

            //目標正面是面對攻擊方像九十度 背面是彼此同向
            //如果攻擊方像相對目標 則兩者向量角度約為0度
            //攻擊者在目標後方
            if (angle <= 60)
            {
                //後方
                return DamageDirection.Back;
            }
            else if (angle <= 120)
            {
                //側方
                return DamageDirection.Side;
            }
            else
            {
                //正面
                return DamageDirection.Front;
            }
        }

        protected void OnDefenderFaceTo(WuxiaUnit Attacker,List<WuxiaUnit> Defender)
        {
            foreach (var item in Defender)
            {
                // Turns every defender toward the attacker's world position.
                item.FaceTo(Attacker.transform.position);
            }
        }

        protected void ProcessBillboard(Damage damage,Vector3 position)
        {
            //屬性傷害
            if (damage.element_coefficient > 1.0f)
            {
                var billArg = new BillborardArg()
                {
                    Pos = position,
                    Numb = damage.final_damage,
                    MessageType = MessageType.Weak
                };
                manager.SendBillborard(billArg);
            }

            //攻擊判定
            if (damage.IsInvincibility)
            {
                var billArg = new BillborardArg()
                {
                    MessageType = MessageType.Invincibility,
                    Pos = position,
                    Numb = damage.final_damage
                };
                manager.SendBillborard(billArg);
            }
            else if (damage.IsDodge)
            {
                var billArg = new BillborardArg()
                {
                    Pos = position,
                    Numb = damage.final_damage,
                    MessageType = MessageType.Dodge
                };

                manager.SendBillborard(billArg);


            }
            else if (!damage.IsHit)
            {
                var billArg = new BillborardArg()
                {
                    Pos = damage.Attacker.transform.position,
                    Numb = damage.final_damage,
                    MessageType = MessageType.Miss
                };

                manager.SendBillborard(billArg);
            }
            else if (damage.IsParry)
            {
                var billArg = new BillborardArg()
                {
                    Pos = position,
                    Numb = damage.final_damage,
                    MessageType = MessageType.Parry
                };

                manager.SendBillborard(billArg);
            }
            else if (damage.IsCritical)
            {
                var billArg = new BillborardArg()
                {
                    Pos = position,
                    Numb = damage.final_damage,
                    MessageType = MessageType.Crit
                };

                manager.SendBillborard(billArg);
            }
        }

        /// <summary>
        /// 播放特效正確計時
        /// </summary>
        /// <param name="effect"></param>
        /// <returns></returns>
        protected virtual async Task<float> ProcessAnimation(DamageInfo damageInfo, float attackAnimationLength = 0)
        {
            var effect = damageInfo.Skill.Item.Effect;
            //強制播放動畫
            var anim = damageInfo.Attacker.Actor.PlayAnimation(effect);

            // The caller gets the clip length in seconds for timing, or 1 second when
            // PlayAnimation returns null.
            await 0;

            return anim != null ? anim.length : 1.0f;
        }
    }
}
