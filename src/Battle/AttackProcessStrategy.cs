/*
 * Runs one attack skill from start to finish and then lets other units react to it. Process turns
 * away actions with no target or a dead caster and awaits AttackAsync. Only when that returns
 * damage entries does it run the pursuit, counter and support-counter checks, in that order.
 * AttackAsync builds the damageInfo field shared with the base class and stages facing, guard
 * positions and effects. It then waits on the skill animation and applies HP and MP damage,
 * deaths, drain and reflected damage, with timed pauses between them. OnDamage applies each hit
 * and totals the drain and reflect amounts that AttackAsync settles afterwards.
 */
using Fenratro.Data;
using Fenratro.Utility;
using System.Threading.Tasks;
using UnityEngine;

namespace Fenratro.Battle
{
    public class AttackProcessStrategy : BattleProcessStrategy
    {
        public AttackProcessStrategy(WuxiaBattleManager manager, IDataProvider data, Resource.IResourceProvider resource) : base(manager, data, resource)
        {
        }

        /// <summary>
        /// Expects an AttackEventArgs. When the attacker dies during the attack, AttackAsync
        /// returns null, so no follow-up reactions run.
        /// </summary>
        public override async Task Process(BattleEventArgs arg)
        {
            var e = arg as AttackEventArgs;
            // 目標被跳過
            if (!e.Defender.HasData())
            {
                Logger.Log("攻擊技能 沒有打到人", Logger.LogLevel.MESSAGE);
                return;
            }

            // 施放者死亡
            if (e.Attacker.IsDead)
            {
                Logger.Log("攻擊單位死亡 跳過攻擊", Logger.LogLevel.MESSAGE);
                return;
            }

            // Clears the damageInfo field shared with the base class before AttackAsync fills it
            // for this action.
            damageInfo = null;
            var attack = AttackAsync(e);
            await attack;

            // An attack with no damage entries, or one the attacker did not survive, triggers no
            // pursuit or counters.
            if (attack.Result == null || !attack.Result.damages.HasData())
                return;

            // The order sets which reactions are queued first: pursuit, then the defenders' own
            // counters, then supporters.
            ProcessPursuitAttack(attack.Result);
            ProcessCounterAttack(attack.Result);
            ProcessSupportCounter(attack.Result);
        }

        /// <summary>
        /// 處理追擊
        /// </summary>
        /// <param name="attack"></param>
        void ProcessPursuitAttack(DamageInfo attack)
        {
            // 敵方 存活者 有追擊能力
            var attackers = manager.UnitGenerator.WuxiaUnits.FindAll(unit =>
            {
                // Candidates are units not hostile to the attacker's faction with a positive
                // Pursuit_Attack value. This can include the attacker itself, which the loop below
                // skips for each damage entry.
                return !attack.Attacker.IsEnemy(unit.faction) && unit[BattleProperty.Pursuit_Attack] > 0;
            });

            var damages = attack.damages;
            for (int i = 0; i < attackers.Count; i++)
            {
                WuxiaUnit pursuitAttacker = attackers[i];
                foreach (var item in damages)
                {
                    if (pursuitAttacker == item.Attacker)
                    {
                        // 施放者 = 攻擊目標 不能追擊自己
                        continue;
                    }

                    // Each candidate tries the damage entries in order and stops at its first
                    // success. A unit therefore pursues at most once per attack, always with a
                    // multiplier of 1.
                    bool isPursuitAttack = BattleComputer.Instantiate.IsPursuitAttack(pursuitAttacker[BattleProperty.Pursuit_Attack], pursuitAttacker, item.Defender);
                    if (isPursuitAttack)
                    {
                        pursuitAttacker.OnCounterAttack(item.Defender, 1, CounterEventArgs.CounterType.Pursuit);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// 我方是否有人反擊對方
        /// </summary>
        /// <param name="attack"></param>
        void ProcessCounterAttack(DamageInfo attack)
        {
            // 對方死亡則不會反擊
            foreach (var item in attack.damages)
            {
                // The IsCounterAttack flag on each hit decides the counter. Each flagged defender
                // strikes back once at the attacker, using that hit's damage_add_of_counter.
                if(!item.IsCounterAttack)
                {
                    continue;
                }

                item.Defender.OnCounterAttack(attack.Attacker, item.damage_add_of_counter, CounterEventArgs.CounterType.Counter);
            }
        }

        /// <summary>
        /// 援護反擊
        /// </summary>
        /// <param name="attack"></param>
        void ProcessSupportCounter(DamageInfo attack)
        {
            foreach (var item in attack.damages)
            {
                // Supporters are found again for every damage entry: units friendly to that
                // entry's defender with a positive Support_Counter value.
                var supporters = manager.UnitGenerator.WuxiaUnits.FindAll(unit =>
                {
                    return !item.Defender.IsEnemy(unit.faction) && unit[BattleProperty.Support_Counter] > 0;
                });

                for (int i = 0; i < supporters.Count; i++)
                {
                    WuxiaUnit supporter = supporters[i];

                    if (supporter == item.Defender)
                        continue;

                    // There is no break here, so a supporter succeeds once per damage entry it is
                    // checked against. For example, two hit allies can give the same supporter two
                    // counters.
                    bool isSupportCounter = BattleComputer.Instantiate.IsSupportCounter(supporter[BattleProperty.Support_Counter], supporter, attack.Attacker);
                    if (isSupportCounter)
                    {
                        supporter.OnCounterAttack(attack.Attacker, 1, CounterEventArgs.CounterType.Support);
                    }
                }
            }
        }

        private async Task<DamageInfo> AttackAsync(AttackEventArgs e)
        {
            AddBuffer(e.Attacker, e.Skill, true);
            manager.OnBattleEvent(BattleEventToggleTime.BeforeAttack);

            // 面朝目標有多個單位時，面朝第一個
            e.Attacker.FaceTo(e.Defender[0].transform.position);

            // 生成戰鬥訊息
            damageInfo = CreateDamageInfo(e.Attacker, e.Defender, e.Skill);

            // 計算怪物面向
            OnDefenderFaceTo(e.Attacker, e.Defender);

            #region 顯示攻擊到的圖像
            // These flags pick one effect for the whole attack. Any critical wins over any miss,
            // and a miss is an entry that was neither hit nor dodged.
            bool hasCritical = false;
            bool miss = false;
            for (int i = 0; i < damageInfo.damages.Count; i++)
            {
                Damage item = damageInfo.damages[i];
                if (item.IsCritical) hasCritical = true;
                if (!item.IsHit && !item.IsDodge)
                {
                    miss = true;
                }

                if (item.guarded)
                {
                    // A guarded defender is moved half a unit in front of its guardian and turned
                    // to face the way the guardian faces, while the guardian steps half a unit
                    // back. Both return to their cell positions after damage is applied.
                    item.Defender.transform.position = item.GuardedUnit.transform.position + (item.GuardedUnit.transform.forward * 0.5f);
                    item.Defender.transform.forward = item.GuardedUnit.transform.forward;
                    item.GuardedUnit.transform.position -= item.GuardedUnit.transform.forward * 0.5f;
                    item = null;
                }
            }

            if (hasCritical)
            {
                // Each branch frames its effect with 0.3-second pauses, so a critical or a miss
                // adds 0.6 seconds before the animation.
                await AsyncTools.GetAwaiter(0.3f);
                BufferEffect(e.Attacker.gameObject, e.Attacker.transform.position);
                await AsyncTools.GetAwaiter(0.3f);
            }
            else if (miss)
            {
                await AsyncTools.GetAwaiter(0.3f);
                manager.BuffEffect(e.Attacker, false);
                await AsyncTools.GetAwaiter(0.3f);
            }
            #endregion

            // The animation task starts before MP is charged, so the cost is applied while it
            // plays. Its result is then awaited as a further delay.
            var animation_task = ProcessAnimation(damageInfo);
            ProcessSkillMPCost(e);
            await animation_task;
            await AsyncTools.GetAwaiter(animation_task.Result);

            e.Attacker.Actor.StopCustom();

            // HP damage and the drain totals come first, then a 0.2-second pause, then MP damage
            // from mp_damage.
            OnDamage(damageInfo);
            await AsyncTools.GetAwaiter(0.2f);

            OnMpDamage(damageInfo);
            // Holds the longest death time among the defenders, so the attack waits for it once
            // instead of once per death.
            float time = 0;

            foreach (var item in damageInfo.damages)
            {
                // 和自己綁定的 钲受影响
                if (item.guarded)
                {
                    item.Defender.transform.position = item.Defender.Cell.transform.position;
                    item.GuardedUnit.transform.position = item.GuardedUnit.Cell.transform.position;
                }
                // 死亡判斷
                if (item.Defender.IsDead)
                {
                    // Set before BeforeDead fires so that event and buffer handlers can read which
                    // damage caused the death.
                    BattleGlobalVariable.CurrentDamageInfo = damageInfo;
                    BattleGlobalVariable.CurrentDamage = item;

                    manager.OnBattleEvent(BattleEventToggleTime.BeforeDead);
                    manager.OnBufferEvent(BufferTiming.BeforeDead);

                    float dieTime = item.Defender.Die();

                    if (dieTime > time)
                    {
                        time = dieTime;
                    }

                    // The dead unit is passed to the unit generator between the BeforeDead and
                    // AfterDead events.
                    manager.UnitGenerator.OnUnitDestory(item.Defender, true);

                    manager.OnBattleEvent(BattleEventToggleTime.AfterDead);
                    manager.OnBufferEvent(BufferTiming.AfterDead);
                }
            }
            
            // OnDamage built up these totals. Each nonzero total adds a 0.2-second pause before it
            // is applied to the attacker.
            if(damageInfo.DamageHPRecover != 0)
            {
                await AsyncTools.GetAwaiter(0.2f);
                damageInfo.Attacker.Damage(damageInfo.DamageHPRecover, MessageType.Heal);
            }

            if (damageInfo.DamageMPRecover != 0)
            {
                await AsyncTools.GetAwaiter(0.2f);
                damageInfo.Attacker.MP += damageInfo.DamageMPRecover;
            }

            // Reflected damage can kill the attacker. Its death runs the same event sequence and
            // waits for its die time, and the null return then stops all follow-ups.
            if (damageInfo.DamageToAttacker != 0)
            {
                await AsyncTools.GetAwaiter(0.2f);
                damageInfo.Attacker.Damage(damageInfo.DamageToAttacker, MessageType.Normal);

                if (damageInfo.Attacker.IsDead)
                {
                    BattleGlobalVariable.CurrentDamageInfo = damageInfo;

                    manager.OnBattleEvent(BattleEventToggleTime.BeforeDead);
                    manager.OnBufferEvent(BufferTiming.BeforeDead);

                    float attackerDieTime = damageInfo.Attacker.Die();

                    manager.UnitGenerator.OnUnitDestory(damageInfo.Attacker, true);

                    manager.OnBattleEvent(BattleEventToggleTime.AfterDead);
                    manager.OnBufferEvent(BufferTiming.AfterDead);

                    await AsyncTools.GetAwaiter(attackerDieTime);
                }
            }

            // A fixed one-second pause comes first, then the longest defender death time, and only
            // then does AfterAttack fire.
            await AsyncTools.GetAwaiter(1);

            await AsyncTools.GetAwaiter(time);
            manager.OnBattleEvent(BattleEventToggleTime.AfterAttack);

            // The cooldown is reset at the end of the whole sequence, whether or not the attacker
            // survived.
            e.Skill.CurrentCD = e.Skill.MaxCD;

            return e.Attacker.IsDead ? null : damageInfo;
        }

        private void OnMpDamage(DamageInfo info)
        {
            foreach (var item in info.damages)
            {
                // mp_damage is subtracted as it is; any clamping depends on the MP setter.
                item.Defender.MP -= item.mp_damage;
            }
        }

        private void OnDamage(DamageInfo info)
        {
            foreach (var damage in info.damages)
            {
                // The billboard is shown for every entry, including misses and invincible hits.
                ProcessBillboard(damage, damage.Defender.transform.position);

                // Invincible hits still go through Damage with their final_damage, under the
                // Invincibility message. Otherwise only positive damage is applied, as Crit or
                // Normal.
                if (damage.IsInvincibility)
                {
                    damage.Defender.Damage(damage.final_damage, MessageType.Invincibility);
                }
                else if (damage.final_damage > 0)
                {
                    MessageType damageType = damage.IsCritical ? MessageType.Crit : MessageType.Normal;
                    damage.Defender.Damage(damage.final_damage, damageType);
                }

                // 打人補血
                if (damage.Attacker[BattleProperty.Damage_HP_Recover] > 0)
                {
                    // Drain is a truncated percentage of final_damage. For example, 150 damage
                    // with Damage_HP_Recover 20 adds (int)(150 × 0.2) = 30 HP, which AttackAsync
                    // heals later.
                    damageInfo.DamageHPRecover += (int)(damage.final_damage * (damage.Attacker[BattleProperty.Damage_HP_Recover] * 0.01f));
                }

                // 打人補魔
                if (damage.Attacker[BattleProperty.Damage_MP_Recover] > 0)
                {
                    // MP drain moves MP from one unit to another. The same truncated amount is
                    // taken from the defender now and given to the attacker after a pause in
                    // AttackAsync.
                    int value = (int)(damage.final_damage * (damage.Attacker[BattleProperty.Damage_MP_Recover] * 0.01f));
                    damage.Defender.MP -= value;
                    damageInfo.DamageMPRecover += value;
                }

                if(damage.Defender[BattleProperty.DamageBack] > 0)
                {
                    // Reflection uses the defender's DamageBack percent. For example, 200 damage
                    // at 15 adds 30 for the attacker, and totals from several defenders add up.
                    damageInfo.DamageToAttacker += (int)(damage.final_damage * (damage.Defender[BattleProperty.DamageBack] * 0.01f));
                }

                // Dodged hits get none of the skill's buffers. AfterDamage still fires once per
                // entry.
                if (!damage.IsDodge)
                {
                    AddBuffer(damage.Defender, info.Skill);
                }
                manager.OnBattleEvent(BattleEventToggleTime.AfterDamage);
            }
        }
    }
}
