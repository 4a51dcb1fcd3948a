/*
 * Plays the cinematic named by CinematicEventArgs. Entry changes the music, stops the player,
 * hides nurturance, records camera info, blocks camera value changes and fades to black. Execute
 * then hides event cubes and resident UI, sets the camera to Custom mode and starts the scheduler,
 * whose callback sends CINEMATIC_END. Disabling pauses an unfinished run and restores camera info
 * and camera value changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Fenratro.Components;
using Fenratro.Data;
using Fenratro.Features;
using Fenratro.FSM;
using Fenratro.FSM.Main;
using Fenratro.Utility;
using UnityEngine;

namespace Fenratro.FSM.Main
{
    public class InCinematic : MainState
    {
        /// <summary>
        /// Held per state instance and kept across disable, so an unfinished run can be resumed.
        /// </summary>
        private SchedulerComponent cinematic;  // 演出用


        /// <summary>
        /// Instantiates, at the origin, every effect prefab named by effect events on the animation
        /// tracks of the graph's PlayAnimationAction nodes. After await 1f completes it destroys
        /// them all, so each prefab has been loaded once before playback.
        /// </summary>
        private async Task PreloadEffect(SchedulerComponent graph) {
            var playAnimationActions = graph.graph.List
                .Where(x => x.Node is Flow.PlayAnimationAction)
                .Select(x => x.Node as Flow.PlayAnimationAction)
                .ToList();

            var effects = new List<GameObject>();
            for (int i = 0; i < playAnimationActions.Count; i++) {
                var playAnimationAction = playAnimationActions[i];
                if (playAnimationAction.animationClipInfos == null) continue;
                for (int j = 0; j < playAnimationAction.animationClipInfos.Count; j++) {
                    if (playAnimationAction.animationClipInfos[j] == null) continue;
                    var animationClipName = playAnimationAction.animationClipInfos[j].ClipName;
                    var track = Actor.ActorController.GetEventTrackByName(animationClipName);
                    // Null clip infos, clips without an event track and empty prefab names are
                    // skipped. A prefab that fails to load is logged and skipped.
                    if (track == null) continue;

                    var effectList = track.EventList
                        .Where(x => x is Animation.EffectEventNode)
                        .Select(x => x as Animation.EffectEventNode);
                    foreach (var effectAction in effectList) {
                        if (effectAction.prefabName.IsNullOrEmpty()) continue;
                        var path = string.Format(GameConfig.EffectPrefabPathFormat, effectAction.prefabName);
                        var effectPrefab = Resource.Load<GameObject>(path);
                        if (effectPrefab == null) {
                            Debug.LogError("動作特效檔無法讀取 : " + path);
                            continue;
                        }
                        var effect = effectPrefab.Instantiate();
                        effect.transform.position = Vector3.zero;
                        effects.Add(effect);
                    }
                }
            }
            await 1f;

            effects.ForEach(x => x.Destroy());
        }

        protected override void OnEnable()
        {
            var mapid = GameData.MapId;
            var mapdata = Game.Data.Get<Map>(mapid);

            Game.MusicPlayer.ChangeMusic(mapdata.Music);
            PlayerStopCustom();
            HideNurturance();
            var maincam = Game.MainCamera;
            Debug.Log("進演出紀錄 -----------------: " + maincam.Mode);
            RecordCameraInfo();
            CloseAllChangeCameraValue();
            // Execute runs as the fade's callback, so the screen is black before the cinematic is
            // set up.
            BlackScreenFadeOut(Execute);
        }

        private async void Execute()
        {
            NpcPause(false);
            HideEventCube();
            HideResidentUI();
            if (Game.MainCamera != null)
                Game.MainCamera.Mode = GameCamera.CameraMode.Custom;


            var args = fsm.eventArgs as CinematicEventArgs;
            // With no args, an unfinished cinematic is resumed; otherwise it logs and sends
            // CINEMATIC_END at once.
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

            // Ends any still-running cinematic before replacing it.
            if (cinematic != null && !cinematic.IsComplete()) {
                cinematic.End();
            }
            
            var path = string.Format(GameConfig.CinematicPath, args.CinematicId);
            Logger.Log("進入演出編號 : " + args.CinematicId);
            cinematic = new CinematicComponent(Game.Updater.Frame);
            cinematic.SetScheduler(path, ExitCinematic);
            // When IsPreloadEffect is on, playback starts only after preloading finishes.
            if (GameConfig.IsPreloadEffect) await PreloadEffect(cinematic);
            cinematic.Execute();
        }

        public void ExitCinematic()
        {
            SendEvent("CINEMATIC_END");
        }

        protected override void OnDisable()
        {
            if (cinematic != null) {
                // Dropping a finished cinematic means a later entry without args exits instead of
                // resuming.
                if (cinematic.IsComplete()) cinematic = null;
                else cinematic.Pause();
            }
            WriteCameraInfo();
            OpenAllChangeCameraValue();
        }
    }

    /// <summary>
    /// Carries the cinematic id through fsm.eventArgs. Both InCinematic and InNurturance format it
    /// into GameConfig.CinematicPath.
    /// </summary>
    public class CinematicEventArgs : EventArgs
    {
        public string CinematicId { get; set; }
    }
}
