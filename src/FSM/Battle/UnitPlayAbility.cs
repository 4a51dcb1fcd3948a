/*
 * Plays one ability chosen outside this state. On enable it reads the attacker, target cell,
 * defenders and skill from fsm.eventArgs and has the battle manager create an attack, heal or buff
 * event by the skill's damage type. It then awaits processing and sends FINISHED.
 */
using System;

using UnityEngine;
using UnityEngine.EventSystems;

using Fenratro;
using Fenratro.FSM;

using Fenratro.FSM.Battle;

using Fenratro.Battle;
using Fenratro.Data;

using Artemis.Attributes;
using MessagePack;
using QuickGraph;
using UnityEngine.UI;
using Fenratro.UI;

using BehaviourMachine;

using Fenratro.Controller;


using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using MessagePack.Formatters;
using MessagePack.Resolvers;




using Artemis.System;


namespace Fenratro.FSM.Battle
{
    public class UnitPlayAbility : BattleState
    {
        protected override void OnEnable()
        {
            base.OnEnable();
            // fsm.eventArgs must hold a UnitPlayAbilityEventArgs before this state is entered;
            // with any other type the cast yields null and the switch throws.
            UnitPlayAbilityEventArgs eventArgs = fsm.eventArgs as UnitPlayAbilityEventArgs;



            // Heal and MpRecover share the heal event, while Damage and every unlisted type,
            // summons and throws included, use the attack event.
            switch (eventArgs.UseSkill.Item.DamageType)
            {
                case DamageType.Damage:
                    fsm.BattleManager.CreateAttackEvent(eventArgs.Attacker, eventArgs.Point, eventArgs.Defender, eventArgs.UseSkill);
                    Perform(eventArgs.Attacker);
                    break;
                case DamageType.Heal:
                case DamageType.MpRecover:
                    fsm.BattleManager.CreateHealEvent(eventArgs.Attacker, eventArgs.Point, eventArgs.Defender, eventArgs.UseSkill);
                    Perform(eventArgs.Attacker);
                    break;
                case DamageType.Buff:
                    fsm.BattleManager.CreateBuffEvent(eventArgs.Attacker, eventArgs.Point, eventArgs.Defender, eventArgs.UseSkill);
                    Perform(eventArgs.Attacker);
                    break;
                default:
                    fsm.BattleManager.CreateAttackEvent(eventArgs.Attacker, eventArgs.Point, eventArgs.Defender, eventArgs.UseSkill);
                    Perform(eventArgs.Attacker);
                    break;
            }

        }
        /// <summary>
        /// async void, so OnEnable returns immediately, and the state leaves only through FINISHED
        /// after Process completes.
        /// </summary>
        async void Perform(WuxiaUnit unit)
        {
            
            await fsm.BattleManager.Process();

            var avaliableSkills = unit.GetAvailablieSkills();
            SendEvent("FINISHED");
        }
    }
}
