/*
 * Runs a buff skill in battle: it checks that the caster is alive, plays the skill animation while
 * taking the skill's MP cost, waits, and then applies buffs. Self buffs go to the caster and the
 * other buffs go to every defender in the damage info, after which the after-damage battle event
 * fires. The skill cooldown is reset to its maximum once a further one-second wait has passed.
 */
using Fenratro.Data;
using Fenratro.Flow;
using Fenratro.Utility;
using System;
using System.Threading.Tasks;

namespace Fenratro.Battle
{
    public class BuffProcessStrategy : BattleProcessStrategy
    {
        public BuffProcessStrategy(WuxiaBattleManager manager, Data.IDataProvider data, Resource.IResourceProvider resource) : base(manager, data, resource)
        {
        }

        public async override Task Process(BattleEventArgs arg)
        {
            var e = arg as BuffEventArgs;

            // A dead caster ends processing before any animation, MP cost or buff.
            if (e.Attacker.IsDead)
            {
                Logger.Log("施放者死亡");
                return;
            }

            // Clears the damage info left from earlier processing before the new one is built.
            damageInfo = default;

            await BuffAsync(e);
        }

        async Task<DamageInfo> BuffAsync(BuffEventArgs e)
        {
            damageInfo = CreateDamageInfo(e.Attacker, e.Defender, e.Skill);
            // The animation task starts first, so the MP cost is taken while it is already
            // running.
            var animWait = ProcessAnimation(damageInfo, 0f);
            ProcessSkillMPCost(e);
            await animWait;
            // The animation task's result goes to AsyncTools.GetAwaiter, the same call used below
            // with 1f, and is awaited before the buffs apply.
            var asyncHandle = AsyncTools.GetAwaiter(animWait.Result);
            await asyncHandle;

            e.Attacker.Actor.StopCustom();

            OnBuff(damageInfo);

            asyncHandle = AsyncTools.GetAwaiter(1f);
            await asyncHandle;

            // The cooldown is set only after the full sequence, and it is set even if the caster
            // died during it.
            e.Skill.CurrentCD = e.Skill.MaxCD;

            // Returns default rather than the damage info if the caster died during the waits.
            if (e.Attacker.IsDead)
                return default;

            return damageInfo;
        }

        void OnBuff(DamageInfo info)
        {
            // GetBufferList(true) gives the caster's own buffs; HasData guards against an empty
            // result.
            var colleciton = info.Skill.GetBufferList(true);
            if (colleciton.HasData())
            {
                for (int index = 0; index < colleciton.Count; index++)
                {
                    info.Attacker.AddBuffer(colleciton[index]);
                }
            }

            colleciton = info.Skill.GetBufferList();
            if (colleciton.HasData())
            {
                // Every defender entry gets every buff in the list, so a defender listed twice
                // receives each buff twice.
                for (int index = 0; index < info.damages.Count; index++)
                {
                    var damage = info.damages[index];
                    for (int j = 0; j < colleciton.Count; j++)
                    {
                        damage.Defender.AddBuffer(colleciton[j]);
                    }
                }
            }

            // Fires after all buffs are applied.
            manager.OnBattleEvent(BattleEventToggleTime.AfterDamage);
        }
    }
}
