/*
 * Shared base for actions that show or hide scene entities according to their appearance
 * conditions. Each helper reads the entity's component, evaluates the condition, with a missing
 * condition counting as appearing, and toggles the component's Model. Entities without the needed
 * components are skipped and left untouched.
 */
using Artemis;
using Fenratro.Data;
using Fenratro.FSM.NPC;
using Fenratro.Features;
using UnityEngine;

namespace Fenratro.Flow
{
    public abstract class SortOutAction : GameAction
    {
        /// <summary>
        /// 取得登場條件結果, 若不登場 Model 設為 inactive
        /// </summary>
        /// <param name="entity"></param>
        protected void SortOutNpc(Entity entity)
        {
            NPCStateMachine stateMachine = entity.GetComponent<NPCStateMachine>();
            NpcComponent component = entity.GetComponent<NpcComponent>();

            if (component == null || stateMachine == null)
            {
                return;
            }

            // 暫停運算
            stateMachine.IsPause = true;

            CharacterBehaviourData behaviour = component.Behaviour;

            bool appear =
                behaviour.AppearCondition == null
                || behaviour.AppearCondition.GetValue<bool>();
            if (appear)
            {
                // 登場NPC設定active = true

                component.Model.SetActive(true);

                // 有登場的設定為false
                stateMachine.IsPause = false;
            }
            else
            {
                // 不登場NPC設定為active = false
                component.Model.SetActive(false);
            }
        }

        /// <summary>
        /// Same appearance rule as SortOutNpc but for event cubes, which have no state machine to
        /// pause, so only the model's active flag changes.
        /// </summary>
        protected void SortOutEventCube(Entity entity)
        {
            EventCubeComponent eventCubeComponent = entity.GetComponent<EventCubeComponent>();

            if (eventCubeComponent == null)
            {
                return;
            }

            EventCube eventCube = eventCubeComponent.EventCube;

            bool appear =
                eventCube.AppearCondition == null
                || eventCube.AppearCondition.GetValue<bool>();
            if (appear)
            {
                // 登場EventCube設定active = true

                eventCubeComponent.Model.SetActive(true);
            }
            else
            {
                // 不登場EventCube設定為active = false
                eventCubeComponent.Model.SetActive(false);
            }
        }
    }
}
