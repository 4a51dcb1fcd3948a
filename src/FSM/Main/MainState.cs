/*
 * Base class for the main machine's states. It exposes the game's managers through short
 * properties and provides helpers that derived states call around transitions. These helpers pause
 * and resume the player and NPCs, hide NPC models and event cubes, switch culling off and on, show
 * resident UI, fade a black screen, save and restore camera info, and toggle camera-change trigger
 * boxes. The loading and nurturance UI references live here so states can share them.
 */
using Artemis;
using BehaviourMachine;
using Fenratro.Actor;
using Fenratro.Art;
using Fenratro.Components;
using Fenratro.Creator;
using Fenratro.Data;
using Fenratro.Features;
using Fenratro.Flow;
using Fenratro.FSM.NPC;
using Fenratro.FSM.Player;
using Fenratro.Resource;
using Fenratro.UI;
using Ninject;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Fenratro.FSM.Main
{
    public class MainState : GameState<MainStateMachine>
    {
        /// <summary>
        /// Set by states that open the loading screen and read by others, such as InitGame's
        /// scene-loaded handler and Loading's exit.
        /// </summary>
        protected UILoading loading;
        protected UINurturance uiNurturance;

        /// <summary>
        /// Each property reads the Game service on every access, so it reflects whatever Game holds
        /// at that moment.
        /// </summary>
        internal IEntityManager EntityManager => Game.EntityManager;
        internal ICullingManager Culling => Game.Culler;
        internal UIManager UI => Game.UI;
        internal GameData GameData => Game.GameData;
        internal GameWorldPool WorldPool => Game.WorldPool;
        internal IDataProvider Data => Game.Data;
        internal IResourceProvider Resource => Game.Resource;

        protected void PlayerPause()
        {
            PlayerStateMachine player = EntityManager.GetComponent<PlayerStateMachine>(GameConfig.Player);
            if (player == null) return;
            player.IsPause = true;
        }

        protected void PlayerResume()
        {
            PlayerStateMachine player = EntityManager.GetComponent<PlayerStateMachine>(GameConfig.Player);
            if (player == null) return;
            player.IsPause = false;
        }
        protected void PlayerStopCustom()
        {
            PlayerStateMachine player = EntityManager.GetComponent<PlayerStateMachine>(GameConfig.Player);
            if (player == null) return;
            player.ActorController.StopCustom();
        }
        /// <summary>
        /// Looks up the nurturance UI once and caches it; later calls reuse the cached reference.
        /// </summary>
        protected void HideNurturance()
        {
            if (uiNurturance == null)
            {
                uiNurturance = Game.UI.Get<UINurturance>();
            }
            if (uiNurturance != null)
            {
                uiNurturance.Hide();
            }
        }

        /// <summary>
        /// Pauses each NPC's state machine. Models are switched off only when isModelActive is
        /// false; passing true leaves models as they are.
        /// </summary>
        protected void NpcPause(bool isModelActive)
        {
            IEnumerable<Entity> npcs = EntityManager.GetEntities(EntityType.NPC);
            foreach (var entity in npcs)
            {
                NPCStateMachine npc_state_machine = entity.GetComponent<NPCStateMachine>();
                if (npc_state_machine != null) npc_state_machine.IsPause = true;
                GameObject obj = entity.GetComponent<NpcComponent>()?.Model;
                if (obj != null)
                {
                    if (isModelActive == false && obj.activeSelf == true)
                        obj.SetActive(isModelActive);
                }
            }
        }

        protected void HideEventCube()
        {
            IEnumerable<Entity> eventCubes = EntityManager.GetEntities(EntityType.EVENTCUBE);
            foreach (var entity in eventCubes)
            {
                GameObject obj = entity.GetComponent<EventCubeComponent>()?.Model;
                obj?.SetActive(false);
            }
        }

        protected void SortOutNpcAndEventCube()
        {
            var flow = new SortOutNpcAndEventCubeAction();
            flow.GetValue();
        }

        protected void CullingPause()
        {
            // The reference transform is cleared along with disabling, so the culler holds no
            // target while paused.
            if (Culling == null) return;
            Culling.ReferenceTransform = null;
            Culling.Enabled = false;
        }
        protected void CullingResume()
        {
            if (Culling == null) return;
            // Resuming needs the player's model as the culling reference; without it, culling
            // stays off.
            GameObject player = EntityManager.GetComponent<ObjectComponent>(GameConfig.Player)?.Model;
            if (player == null) return;
            Culling.ReferenceTransform = player.transform;
            Culling.Enabled = true;
        }

        protected void HideResidentUI()
        {
            if (UI == null) return;
            UI.HideResidentUI();
        }

        protected void OpenResidentUI()
        {
            if (UI == null) return;
            UI.OpenResidentUI();
        }

        /// <summary>
        /// Fade in passes true to DoFade and fade out passes false, both over
        /// GameConfig.BlackScreenFadeTime. Nothing happens if the black screen UI cannot be opened.
        /// </summary>
        protected void BlackScreenFadeIn(System.Action onCompleted = null)
        {
            UIBlackScreen uiBlackScreen = UI.Open<UIBlackScreen>();
            if (uiBlackScreen != null)
                uiBlackScreen.DoFade(true, GameConfig.BlackScreenFadeTime, onCompleted);
        }

        protected void BlackScreenFadeOut(System.Action onCompleted = null)
        {
            UIBlackScreen uiBlackScreen = UI.Open<UIBlackScreen>();
            if (uiBlackScreen != null)
                uiBlackScreen.DoFade(false, GameConfig.BlackScreenFadeTime, onCompleted);
        }

        protected void RecordCameraInfo()
        {
            GameData.RecordCameraInfo();
        }

        protected void WriteCameraInfo()
        {
            GameData.WriteCameraInfo();
        }

        protected void CloseAllChangeCameraValue()
        {
            // FindObjectsOfType returns only active objects, so inactive ChangeCameraValue objects
            // keep their box state.
            ChangeCameraValue[] ccvs = GameObject.FindObjectsOfType<ChangeCameraValue>();
            for (int i = 0; i < ccvs.Length; ++i)
            {
                ccvs[i].Box.enabled = false;
            }
        }

        protected void OpenAllChangeCameraValue()
        {
            ChangeCameraValue[] ccvs = GameObject.FindObjectsOfType<ChangeCameraValue>();
            for (int i = 0; i < ccvs.Length; ++i)
            {
                ccvs[i].Box.enabled = true;
            }
        }
    }
}
