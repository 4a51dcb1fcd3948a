/*
 * Plays a summon skill: the caster faces the chosen cell and plays the skill's animation, pays
 * its MP, and the skill's Summonid unit joins the caster's faction on that cell; then the skill
 * cools down. A dead caster, an empty Summonid or a taken cell summons nothing.
 */
using Fenratro.Data;
using Fenratro.Utility;
using System.Threading.Tasks;
using UnityEngine;

namespace Fenratro.Battle
{
    public class SummonProcessStrategy : BattleProcessStrategy
    {
        public SummonProcessStrategy(WuxiaBattleManager manager, IDataProvider data, Resource.IResourceProvider resource) : base(manager, data, resource)
        {
        }

        public override async Task Process(BattleEventArgs arg)
        {
            var e = arg as AttackEventArgs;

            if (e.Attacker.IsDead)
            {
                Logger.Log("施放者死亡", Logger.LogLevel.MESSAGE);
                return;
            }

            damageInfo = null;
            manager.OnBattleEvent(BattleEventToggleTime.BeforeAttack);

            e.Attacker.FaceTo(e.Point.transform.position);
            AnimationClip clip = e.Attacker.Actor.PlayAnimation(e.Skill.Item.Effect);
            ProcessSkillMPCost(e);
            await AsyncTools.GetAwaiter(clip != null ? clip.length : 1.0f);

            e.Attacker.Actor.StopCustom();

            string summonId = e.Skill.Item.Summonid;
            if (!summonId.IsNullOrEmpty() && e.Point.Unit == null)
            {
                manager.AddUnit(summonId, e.Attacker.faction, e.Point.CellNumber, false);
            }

            manager.OnBattleEvent(BattleEventToggleTime.AfterAttack);
            e.Skill.CurrentCD = e.Skill.MaxCD;
        }
    }
}
