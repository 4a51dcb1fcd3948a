/*
 * Plays a nurturance cinematic while NPC and player bodies are frozen in place, then adds the
 * nurturance reward and sends NURTURANCE_END. The cinematic lives in a static field, so a run
 * paused by OnDisable can be resumed when the state is entered again without CinematicEventArgs.
 * Leaving the state lets those bodies move again.
 */
using System.Collections.Generic;

using Fenratro.Data;
using Fenratro.Flow;
using Fenratro.Actor;
using Fenratro.Utility;
using Fenratro.UI;
using Fenratro.Manager;

using Artemis;
using BehaviourMachine;
using UnityEngine;
using Ext = Fenratro.Utility.Extensions;

namespace Fenratro.FSM.Main
{
    public class InNurturance : MainState
    {
        public static Features.SchedulerComponent cinematic;  // 演出用
        protected override void OnEnable()
        {
            NPCGravity(false);
            PlayerGravity(false);
            Execute();
        }

        /// <summary>
        /// Passing false freezes position and rotation so the body stays put. Passing true keeps
        /// only rotation frozen, so physics can move it again. NPCs without a model are skipped.
        /// </summary>
        private void NPCGravity(bool isopen) {
            IEnumerable<Entity> entities = EntityManager.GetEntities(Features.EntityType.NPC);
            foreach (var item in entities) {
                var npc = item.GetComponent<Features.NpcComponent>()?.Model;
                if (npc != null) {
                    Rigidbody rigidbody = npc.GetComponent<Rigidbody>();
                    if (isopen == true)
                        rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
                    else
                        rigidbody.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotation;
                }
            }
        }

        /// <summary>
        /// Same constraint switch for the player, and it does nothing when no player entity exists.
        /// </summary>
        private void PlayerGravity(bool isopen) {
            var player = Game.EntityManager.GetPlayerEntity();
            if(player == null) return;
            var playerModel = player.GetComponent<Features.ObjectComponent>().Model;
            if (playerModel != null) {
                Rigidbody rigidbody = playerModel.GetComponent<Rigidbody>();
                if (isopen == true)
                    rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
                else
                    rigidbody.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotation;
            }
        }


        private void Execute()
        {
            NpcPause(false);
            HideResidentUI();

            var args = fsm.eventArgs as CinematicEventArgs;
            // Without event args an unfinished cinematic is resumed. With nothing to resume, it
            // logs and exits straight to the reward.
            if (args == null) {
                if (cinematic == null || cinematic.IsComplete()) {
                    Logger.Log("進入演出時出問題, 沒有演出資料", Logger.LogLevel.ERROR);
                    ExitCinematic();
                }
                else {
                    cinematic.Resume();
                }
                return;
            }
            
            if (string.IsNullOrEmpty(args.CinematicId)) {
                Logger.Log("進入演出時出問題, 沒有演出編號", Logger.LogLevel.ERROR);
                ExitCinematic();
                return;
            }

            // A still-running cinematic is ended before a new one replaces it.
            if (cinematic != null && !cinematic.IsComplete()) {
                cinematic.End();
            }
            
            var path = string.Format(GameConfig.CinematicPath, args.CinematicId);
            cinematic = new Features.CinematicComponent(Game.Updater.Frame);
            // ExitCinematic is handed over as the completion callback, so the reward is added when
            // the scheduler calls it.
            cinematic.SetScheduler(path, ExitCinematic);
            cinematic.Execute();
        }

        public void ExitCinematic()
        {
            UINurturance uiNurturance = UI.Get<UINurturance>();
            uiNurturance.AddNurturanceReward();
            SendEvent("NURTURANCE_END");
        }

        protected override void OnDisable() {
            NPCGravity(true);
            PlayerGravity(true);
            if (cinematic == null) return;
            // A finished cinematic is dropped so the next entry cannot resume it, while an
            // unfinished one is only paused.
            if (cinematic.IsComplete()) cinematic = null;
            else cinematic.Pause();
        }
    }
}
