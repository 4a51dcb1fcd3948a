/*
 * Carries out a heal or MP-recovery skill with no counter or pursuit follow-up. Process drops the
 * action if the caster is dead. Otherwise HealAsync builds damageInfo through the CalculateDamage
 * override, plays the animation while MP is charged and applies the results in OnHeal. It then
 * waits one second, fires AfterAttack and resets the cooldown.
 */
using Fenratro.Data;
using Fenratro.Utility;
using System.Threading.Tasks;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Fenratro.Battle
{
    public class HealProcessStrategy : BattleProcessStrategy
    {
        public HealProcessStrategy(WuxiaBattleManager manager, IDataProvider data, Resource.IResourceProvider resource) : base(manager, data, resource)
        {
        }

        public override async Task Process(BattleEventArgs arg)
        {
            var e = arg as HealEventArgs;

            if (e.Attacker.IsDead)
            {
                Logger.Log("施放者死亡", Logger.LogLevel.MESSAGE);
                return;
            }

            damageInfo = null;
            await HealAsync(e);
        }

        /// <summary>
        /// Replaces the attack calculation. BattleComputer is reset and given both units before the
        /// skill coefficient and heal point are written into the Damage.
        /// </summary>
        protected override Damage CalculateDamage(WuxiaUnit attacker, WuxiaUnit defender, SkillData skill)
        {
            Damage damage = new Damage(attacker, defender);

            // 實例化傷害計算庫
            BattleComputer.Instantiate.Initialize();
            // 放入戰鬥攻擊中的兩人屬性
            BattleComputer.Instantiate.AttachBattleComputerProperty(attacker, defender);

            damage.skill_coefficient = BattleComputer.Instantiate.Calculate_Skill_Coefficient(skill);

            // 計算物理/內功攻擊力, 加上技能係數的影響
            BattleComputer.Instantiate.Calculate_Heal_Point(damage, skill);

            return damage;
        }

        private async Task<DamageInfo> HealAsync(HealEventArgs e)
        {
            // Unlike the attack flow, damageInfo is created before BeforeAttack fires.
            AddBuffer(e.Attacker, e.Skill, true);
            damageInfo = CreateDamageInfo(e.Attacker, e.Defender, e.Skill);
            manager.OnBattleEvent(BattleEventToggleTime.BeforeAttack);

            e.Attacker.FaceTo(e.Defender[0].transform.position);
            var animation_task = ProcessAnimation(damageInfo);
            ProcessSkillMPCost(e);
            await animation_task;

            await AsyncTools.GetAwaiter(animation_task.Result);

            e.Attacker.Actor.StopCustom();

            OnHeal(damageInfo);

            await AsyncTools.GetAwaiter(1);
            manager.OnBattleEvent(BattleEventToggleTime.AfterAttack);
            e.Skill.CurrentCD = e.Skill.MaxCD;


            return e.Attacker.IsDead ? null : damageInfo;
        }

        private void OnHeal(DamageInfo info)
        {
            var buffers = info.Skill.GetBufferList(false);
            foreach (var damage in info.damages)
            {
                ProcessBillboard(damage, damage.Defender.transform.position);
                // The skill's DamageType picks the effect. Heal goes through Damage with the Heal
                // message and MpRecover raises MP directly, and in both only a positive
                // final_damage counts. Other types apply only buffers.
                if (info.Skill.Item.DamageType == DamageType.Heal)
                {
                    if(damage.final_damage>0)
                        damage.Defender.Damage(damage.final_damage, MessageType.Heal);
                }
                else if (info.Skill.Item.DamageType == DamageType.MpRecover)
                {
                    if (damage.final_damage > 0)
                        damage.Defender.MP += damage.final_damage;
                }

                // Every target receives the whole buffer list, with no dodge check like the one
                // attacks make.
                if (buffers.HasData())
                {
                    for (int i = 0; i < buffers.Count; i++)
                    {
                        damage.Defender.AddBuffer(buffers[i]);
                    }
                }
                                 
                manager.OnBattleEvent(BattleEventToggleTime.AfterDamage);
            }
            
        }
    }
}
