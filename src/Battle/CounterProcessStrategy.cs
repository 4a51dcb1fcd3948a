/*
 * Runs a counter, pursuit or support strike made in reaction to another action. Process checks
 * that a target exists and that both sides are alive, then hands off to CounterAttackAsync. That
 * method shows a billboard for the counter type and builds damage through the overridden
 * CalculateDamage. It scales each hit by the counter rate, plays the animation, applies damage and
 * buffers in OnDamage, then resolves deaths and any damage reflected back to the attacker. Timing
 * comes from awaited delays, so each stage finishes before the next one starts.
 */
using FileHelpers;
using Fenratro.Data;
using Fenratro.Flow.Battle;
using Fenratro.Resource;
using Fenratro.Utility;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace Fenratro.Battle
{
    public class CounterProcessStrategy : BattleProcessStrategy
    {

        public CounterProcessStrategy(WuxiaBattleManager manager, IDataProvider data, IResourceProvider resource) 
            : base(manager, data, resource)
        {

        }

        public async override Task Process(BattleEventArgs arg)
        {
            CounterEventArgs e = arg as CounterEventArgs;

            // With no defenders there is nothing to hit, so the counter is skipped; only
            // Defender[0] is checked for death.
            if (!e.Defender.HasData())
            {
                Logger.Log("攻擊技能 沒有打到人");
                return;
            }
            if (e.Attacker.IsDead || e.Defender[0].IsDead)
            {
                Logger.Log("攻擊單位或防禦單位死亡 跳過攻擊");
                return;
            }
            // 反擊開始...
            
            damageInfo = null;
            
            // The returned DamageInfo is not used here; Process only waits for the whole counter
            // sequence to finish.
            await CounterAttackAsync(e);// 反擊流程
            
            
        }
        // 反擊流程
        private async Task<DamageInfo> CounterAttackAsync(CounterEventArgs e)
        {
            // The two 0.3-second waits place the buffer effect between short pauses before the
            // counter message appears.
            await AsyncTools.Delay(0.3f);

            BufferEffect(e.Attacker.gameObject, e.Attacker.transform.position);

            await AsyncTools.Delay(0.3f);
            //during counter就只有噴訊息....其他都回合結束時做
            switch (e.Type)
            {
                case CounterEventArgs.CounterType.Counter:
                    
                    manager.SendBillborard(new BillborardArg() { Pos = e.Attacker.transform.position, Numb = 0, MessageType = MessageType.CounterAttack });
                    break;

                case CounterEventArgs.CounterType.Pursuit:
                    
                    manager.SendBillborard(new BillborardArg() { Pos = e.Attacker.transform.position, Numb = 0, MessageType = MessageType.Pursuit });
                    break;

                case CounterEventArgs.CounterType.Support:
                    
                    manager.SendBillborard(new BillborardArg() { Pos =e.Attacker.transform.position, Numb = 0, MessageType = MessageType.Support });
                    break;
            }

            // 轉方向再fershow
            e.Attacker.FaceTo(e.Defender[0].transform.position);
            // 產生計算需要的傷害結果(評估攻擊結果)
            damageInfo = CreateDamageInfo(e.Attacker, e.Defender, e.Skill);

            // For each hit, CurrentDamage is set before the DuringCounter buffer event fires, so
            // buffer handlers can read and change that hit. The counter rate is applied only after
            // them.
            foreach (var damage in damageInfo.damages)
            {
                BattleGlobalVariable.CurrentDamage = damage;
                manager.OnBufferEvent(BufferTiming.DuringCounter);
                // The multiply is truncated by the int cast: with 101 damage and a rate of 0.5,
                // the result is 50.
                damage.final_damage = (int)(damage.final_damage * e.Rate_Of_Counter_For_Dodge);
            }

            // 演出技能流程(顯示計算結果)
            float pureEmitTime = await ProcessAnimation(damageInfo);
            // The wait uses the emit time returned by ProcessAnimation, so damage is applied only
            // after the visible hit.
            await AsyncTools.Delay(pureEmitTime);
            e.Attacker.Actor.StopCustom();
            // Health changes happen here, after the animation, so the death checks below see the
            // updated state.
            OnDamage(damageInfo);


            float actionTime = 0f;
            // 處理死亡事件
            foreach (Damage damage in damageInfo.damages)
            {
                manager.OnBattleEvent(BattleEventToggleTime.BeforeDead);

                // A guarded hit moves both the defender and the guarding unit back onto their
                // cells' positions; death is not checked for that entry.
                if (damage.guarded)
                {
                    damage.Defender.transform.position = damage.Defender.Cell.transform.position;
                    damage.GuardedUnit.transform.position = damage.GuardedUnit.Cell.transform.position;

                }
                else if (damage.Defender.IsDead)
                {
                    float time = damage.Defender.Die();
                    // Only the longest death animation is kept, so several deaths end in a single
                    // wait instead of a sum of waits.
                    if (time > actionTime)
                        actionTime = time;
                    // 處理死亡
                    manager.UnitGenerator.OnUnitDestory(damage.Defender, true);
                    manager.OnBattleEvent(BattleEventToggleTime.AfterDead);
                }
                

            }
            // Reflected damage always uses the Normal message type. If it kills the attacker, the
            // attacker's death animation is awaited right away.
            if (damageInfo.DamageToAttacker != 0)
            {
                // 只判斷有沒有攻擊被彈，若技能出現反噬傷害，扭到手，則判給原本英雄
                damageInfo.Attacker.Damage(damageInfo.DamageToAttacker, MessageType.Normal);
                if(damageInfo.Attacker.IsDead)
                {
                    float time = damageInfo.Attacker.Die();
                    manager.UnitGenerator.OnUnitDestory(damageInfo.Attacker, true);
                    manager.OnBattleEvent(BattleEventToggleTime.AfterDead);
                    await AsyncTools.Delay(time);
                }
            }

            // The fixed 1-second pause comes before the wait for the longest defender death.
            await AsyncTools.Delay(1f);

            await AsyncTools.Delay(actionTime);

            // 是否能繼續傷害..反擊事件可以進行播放動畫
            if (e.Attacker.IsDead) return null;
            // 執行後回傳Counter的傷害值
            return damageInfo;
        }

        /// <summary>
        /// Applies each hit's damage and then the skill's buffer list to that hit's defender.
        /// AfterDamage fires once per hit.
        /// </summary>
        private void OnDamage(DamageInfo info)
        {
            // 更改血量   
            List<string> bufferstrings = info.Skill.GetBufferList(false);
            foreach(Damage damage in info.damages)
            {

                ProcessBillboard(damage ,damage.Defender.transform.position);
                
                // Invincible hits still go through Damage, but with the Invincibility message
                // type. Non-invincible hits with zero or negative damage are skipped.
                if (damage.IsInvincibility)
                {
                    
                    damage.Defender.Damage(damage.final_damage, MessageType.Invincibility);
                }
                else if(damage.final_damage > 0)
                {
                    damage.Defender.Damage(damage.final_damage, MessageType.Normal);
                }

                // Buffers are added whether or not damage was dealt, so a zero-damage hit still
                // applies every listed buffer.
                if (bufferstrings.HasData())
                {
                    for (var i = 0; i < bufferstrings.Count; i++)
                    {
                        damage.Defender.AddBuffer(bufferstrings[i], false);
                    }
                }
                
                manager.OnBattleEvent(BattleEventToggleTime.AfterDamage);
            }
        }


        /// <summary>
        /// Builds a counter hit on the shared BattleComputer instance: Initialize, then attach the
        /// pair, then compute the parts. The skill coefficient comes from Calculate_Counter_Damage
        /// instead of the skill's normal value.
        /// </summary>
        protected override Damage CalculateDamage(WuxiaUnit attacker, WuxiaUnit defender, SkillData skill)
        {
            Damage result = new Damage(attacker, defender);
            // 計算傷害
            BattleComputer.Instantiate.Initialize();
            BattleComputer.Instantiate.AttachBattleComputerProperty(attacker, defender);
            result.basic_damage = BattleComputer.Instantiate.Calculate_Basic_Damage(true);
            result.element_coefficient = BattleComputer.Instantiate.ProcessElementTable(manager.ElementTable);
            result.skill_coefficient = BattleComputer.Instantiate.Calculate_Counter_Damage();
            // 反擊並不會累加入全域buff ex:狩獵 所有傷害提升15%
            BattleComputer.Instantiate.Calculate_Final_Damage(result, skill);
            // An Invincibility state count of one or more marks the hit, and OnDamage then reports
            // it with the Invincibility message type.
            if (defender[BattleLiberatedState.Invincibility] >= 1)
            {
                result.IsInvincibility = true;
            }
            return result;
        }
    }
}
