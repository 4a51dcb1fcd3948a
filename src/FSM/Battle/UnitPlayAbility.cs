using System;

using UnityEngine;
using UnityEngine.EventSystems;

using Fenratro;
using Fenratro.FSM;

using Fenratro.FSM.Battle;

using Fenratro.Battle;
using Fenratro.FiniteStateMachine;
using Fenratro.Data;
using Core.UI;
using Fenratro.DI;

using Artemis.Attributes;
using Artemis.Config;
using MessagePack;
using TriggerHappy;
using QuickGraph;
using UnityEngine.UI;
using Fenratro.UI;
using Fenratro.Extension;

using BehaviourMachine;

using Fenratro.UI.State;
using Fenratro.Controller;
using DOTweenHelper;

using Fenratro.FiniteStateMachine.ECS;
using Fenratro.FiniteStateMachine.ECS.Serialization;

using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using MessagePack.Formatters;
using MessagePack.Resolvers;




using Artemis.System;

using MessagePack.Unity;

namespace Fenratro.FSM.Battle
{
    public class UnitPlayAbility : BattleState
    {
        protected override void OnEnable()
        {
            base.OnEnable();
            UnitPlayAbilityEventArgs eventArgs = fsm.eventArgs as UnitPlayAbilityEventArgs;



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
        async void Perform(WuxiaUnit unit)
        {
            
            await fsm.BattleManager.Process();

            var avaliableSkills = unit.GetAvailablieSkills();
            SendEvent("FINISHED");
        }
    }
}
