/*
 * Drives the loading state of the main machine. On entry it reads LoadingEventArgs, pauses NPCs,
 * hides resident UI and optionally opens a loading screen. It then builds a queue of loading steps
 * (scene, music, player, NPCs, event cubes, environment, camera, creator wait) and runs them one
 * after another, each step's finish callback starting the next. Time and round-stage changes are
 * applied while the queue is built and can rewrite the target map and the follow-up cinematic.
 * When the queue empties, the next event is chosen from the cinematic id or from the previously
 * enabled state.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Artemis;
using BehaviourMachine;
using Fenratro;
using Fenratro.Actor;
using Fenratro.Art;
using Fenratro.Components;
using Fenratro.Data;
using Fenratro.Features;
using Fenratro.Flow;
using Fenratro.FSM.NPC;
using Fenratro.FSM.Player;
using Fenratro.Manager;
using Fenratro.UI;
using Fenratro.Utility;
using Fenratro.Resource;
using Ninject;
using MessagePack;
using static Fenratro.Features.IEntityManager;
using Game = Fenratro.GameLauncher;

namespace Fenratro.FSM.Main
{
    public class Loading : MainState
    {
        /// <summary>
        /// Steps run strictly in enqueue order; StartLoadingItem dequeues one and chains
        /// StartNextLoading to its finish event.
        /// </summary>
        private Queue<LoadingItem> loadQueue = new Queue<LoadingItem>();

        /// <summary>
        /// Cinematic to play after loading. It is taken from the args on entry but may be replaced
        /// by BeginHandler or ForceHandler while the queue is built.
        /// </summary>
        private string cinematicId;
        private LoadingEventArgs args;

        private float start = 0f;
        private float end = 0f;

        /// <summary>
        /// Total step count and the 1-based index of the step in progress, both fed to the progress
        /// bar.
        /// </summary>
        private int max_count;
        private int cur_count;

        protected override void OnEnable()
        {
            // fsm.eventArgs must be a LoadingEventArgs, because its fields are read below without
            // a null check.
            args = fsm.eventArgs as LoadingEventArgs;
            if (!args.CinematicId.IsNullOrEmpty())
            {
                cinematicId = args.CinematicId;
            }
            else
            {
                cinematicId = null;
            }
            NpcPause(false);
            HideResidentUI();

            if (args.IsShowLoading)
            {
                loading = UI.Open<UILoading>();
                // Nurturance transitions pick the animation from the time of day: Night shows
                // NightToDay, any other time DayToNight.
                if (args.IsNurturance == false)
                {
                    loading.SetPlayType(UILoading.LoadingType.ChangeScene);
                }
                else
                {
                    if (GameData.Round.CurrentTime == (int)TimeType.Night)
                        loading.SetPlayType(UILoading.LoadingType.NightToDay);
                    else
                        loading.SetPlayType(UILoading.LoadingType.DayToNight);
                }
            }

            // Cleared so that no steps left over from an earlier entry run again.
            loadQueue.Clear();

            if (args.IsReturnMain)
                SetReturnMain();
            else
                SetLoading();

            start = Time.realtimeSinceStartup;

            // Counted only after the queue is fully built, so the progress total includes every
            // step.
            max_count = loadQueue.Count;
            cur_count = 0;
            loading.ReSetValue();
            StartNextLoading();
        }

        private void SetReturnMain()
        {
            string[] scenes = new string[] { "M01_01", "M01_02", "M01_05", "M01_03" };
            int rnd = UnityEngine.Random.Range(0, scenes.Length);

            LoadingScene loadingScene = new LoadingScene(0, scenes[rnd]);
            loadQueue.Enqueue(loadingScene);
        }

        protected override void OnDisable()
        {
            loading?.SetPlayTypeAsync(UILoading.LoadingType.Normal);
        }

        private void StartNextLoading()
        {
            // Progress is raised before a step runs: with three steps the bar shows 1/3, 2/3 and
            // 3/3 as each one starts.
            if (loadQueue.Count > 0)
            {
                cur_count++;
                loading.SetValue(cur_count, max_count);
                StartLoadingItem();
            }
            else
            {
                end = Time.realtimeSinceStartup;
                UnityEngine.Debug.Log("Load Time : " + (end - start));

                if (cinematicId.IsNullOrEmpty())
                {
                    // Without a cinematic, the event depends on the state active before loading.
                    // Coming from InBattle sends BATTLE, and coming from EndGame or MenuEndGame
                    // sends MAINMENU; any unlisted state sends FINISHED.
                    var evenId = "FINISHED";
                    //防止loading回主頁卡在開頭動畫
                    switch (fsm.lastEnabledState.stateName)
                    {
                        case "InCinematic": evenId = "CINEMATIC"; break;
                        case "InBattle": evenId = "BATTLE"; break;
                        case "InNurturance": evenId = "NURTURANCE"; break;
                        case "EndGame": evenId = "MAINMENU"; break;
                        case "MenuEndGame": evenId = "MAINMENU"; break;
                    }
                    SendEvent(evenId);
                }
                else
                {
                    switch (fsm.lastEnabledState.stateName)
                    {
                        // If nurturance is left while its cinematic is still incomplete, the
                        // nurturance reward is granted through the UI and the stored cinematic is
                        // cleared before the new one plays.
                        case "InNurturance":

                            if (InNurturance.cinematic != null && !InNurturance.cinematic.IsComplete())
                            {
                                UINurturance ui_nurturance = UI.Get<UINurturance>();
                                ui_nurturance.AddNurturanceReward();

                                InNurturance.cinematic = null;
                            }
                            break;
                    }



                    CinematicEventArgs args = new CinematicEventArgs()
                    {
                        CinematicId = cinematicId
                    };
                    SendEvent("CINEMATIC", args);
                }

            }
        }

        private void StartLoadingItem()
        {
            LoadingItem item = loadQueue.Dequeue();
            // The callback is attached before the coroutine starts, so the chain is in place even
            // if the step finishes during its first synchronous run.
            item.OnLoadingFinish += StartNextLoading;
            StartCoroutine(item.StartLoading());
        }

        /// <summary>
        /// After applying time and stage changes, queues only the environment, camera and
        /// creator-wait steps for the current map; no scene, player, NPC or event cube steps are
        /// added.
        /// </summary>
        private void SetTransitionsLoading()
        {
            ChangeByTime();
            ChangeByTimeStage();

            string mapId = string.IsNullOrEmpty(GameData.MapId) ? GameConfig.DefaultMapId : GameData.MapId;
            Map map = GetMap(mapId);
            string sceneName = map == null ? string.Empty : $"{map.Scenes}_{map.Place}";

            LoadingEnvironment env = new LoadingEnvironment(0, sceneName);
            loadQueue.Enqueue(env);

            LoadingMainCamera main_camera = new LoadingMainCamera(0);
            main_camera.isWriteCamera = args.IsWriteCamera;
            loadQueue.Enqueue(main_camera);

            LoadingWaitForCreator wait_for_creator = new LoadingWaitForCreator(1.0f);
            // Only when arriving from a different map that is not Main does the creator wait get
            // the previous map's scene name.
            if (GameData.PreMapId != GameData.MapId && GameData.PreMapId != "Main")
            {
                Map pre_map = GetMap(GameData.PreMapId);
                if (pre_map != null)
                    wait_for_creator.sceneName = $"{pre_map.Scenes}_{pre_map.Place}";
            }
            loadQueue.Enqueue(wait_for_creator);
        }

        /// <summary>
        /// Builds the full loading plan. ChangeByTime and ChangeByTimeStage must run first, because
        /// they can set args.MapId, LoadType and IsLoadNpcAndEventCube, which every later step
        /// reads.
        /// </summary>
        private void SetLoading()
        {
            ChangeByTime();
            ChangeByTimeStage();

            LoadingAudioListener audioListener = new LoadingAudioListener(0);
            loadQueue.Enqueue(audioListener);

            // mapId and sceneName describe the map that is current before this load; they are
            // compared with the target to decide whether a scene step is needed.
            string mapId = string.IsNullOrEmpty(GameData.MapId) ? GameConfig.DefaultMapId : GameData.MapId;
            Map map = GetMap(mapId);
            string sceneName = map == null ? string.Empty : $"{map.Scenes}_{map.Place}";

            if (args.LoadType != LoadType.UnChange)
            {
                Map loadMap = null;

                Vector3 playerPos = args.PlayerPosition;
                Vector3 playerFwd = args.PlayerForward;

                switch (args.LoadType)
                {
                    case LoadType.Default:
                        loadMap = GetMap(args.MapId);
                        if (loadMap != null)
                        {
                            playerPos = loadMap.DefaultPosition;
                            // Default placement uses the map's spawn point and turns its Euler
                            // rotation into a facing vector; for example, DefaultRotation (0, 90,
                            // 0) gives forward (1, 0, 0). Custom keeps the position and forward
                            // passed in the args.
                            playerFwd = (Quaternion.Euler(loadMap.DefaultRotation) * Vector3.forward).normalized;
                        }
                        break;
                    case LoadType.Custom:
                        loadMap = GetMap(args.MapId);
                        break;
                }

                //equip panel 可能要強制更新
                if (args.IsForceLoadMap)
                {
                    // Blanking the current ids makes the checks below treat the target as a new
                    // map, so its scene is queued even if it is already loaded.
                    mapId = string.Empty;
                    sceneName = string.Empty;
                }


                // A scene step is queued only when the target map differs from the current one and
                // its scene name differs as well. Two maps sharing one scene therefore switch map
                // data and reload NPCs and event cubes without reloading the scene.
                if (loadMap != null && loadMap.Id != mapId)
                {
                    string nextSceneName = $"{loadMap.Scenes}_{loadMap.Place}";

                    if (nextSceneName != sceneName)
                    {
                        LoadingScene map_scene = new LoadingScene(0, nextSceneName);
                        loadQueue.Enqueue(map_scene);
                    }

                    args.IsLoadNpcAndEventCube = true;
                    GameData.SetMap(loadMap.Id);
                }

                if (loadMap != null)
                {
                    string music = loadMap.Music;
                    // A pending music name in GameData overrides the map's music for this one load
                    // and is then cleared.
                    if (!Game.GameData.MusicName.IsNullOrEmpty())
                    {
                        music = Game.GameData.MusicName;
                        Game.GameData.MusicName = string.Empty;
                    }
                    LoadingMusic loadingMusic = new LoadingMusic(0, music, $"{loadMap.Scenes}_{loadMap.Place}");
                    loadQueue.Enqueue(loadingMusic);
                }

                // The player step is queued for every load type other than UnChange, even when no
                // target map was found; in that case it uses the position and forward from the
                // args.
                LoadingPlayer player = new LoadingPlayer(0, playerPos, playerFwd);
                loadQueue.Enqueue(player);
            }

            // Existing NPCs have their schedulers stopped, their pooled objects returned and their
            // entities deleted before a fresh NPC step is queued, so NPCs are rebuilt for the new
            // map or time.
            if (args.IsLoadNpcAndEventCube)
            {
                if (GameConfig.IsLoadNpc)
                {
                    IEnumerable<Entity> npcs = EntityManager.GetEntities(EntityType.NPC);
                    foreach (var entity in npcs)
                    {
                        SchedulerComponent[] scheduler = entity.GetComponents<SchedulerComponent>();
                        for (int i = 0; i < scheduler.Length; ++i)
                        {
                            scheduler[i].Stop();
                        }

                        NPCStateMachine npcStateMachine = entity.GetComponent<NPCStateMachine>();
                        if (npcStateMachine != null)
                            WorldPool.ReturnObjectToPool(npcStateMachine.gameObject);
                        NpcComponent npcComponent = entity.GetComponent<NpcComponent>();
                        if (npcComponent != null)
                            WorldPool.ReturnObjectToPool(npcComponent.Model);
                    }
                    EntityManager.DeleteEntities(EntityType.NPC);
                    LoadingNpc loadingNpc = new LoadingNpc(0);
                    loadQueue.Enqueue(loadingNpc);
                }

                if (GameConfig.IsLoadEventCube)
                {
                    IEnumerable<Entity> eventCubes = EntityManager.GetEntities(EntityType.EVENTCUBE);
                    foreach (Entity entity in eventCubes)
                    {
                        EventCubeComponent ec = entity.GetComponent<EventCubeComponent>();
                        WorldPool.ReturnObjectToPool(ec.Model);
                    }
                    EntityManager.DeleteEntities(EntityType.EVENTCUBE);
                    LoadingEventCube loadingEventCube = new LoadingEventCube(0);
                    loadQueue.Enqueue(loadingEventCube);
                }
            }

            LoadingEnvironment env = new LoadingEnvironment(0, sceneName);
            loadQueue.Enqueue(env);

            LoadingMainCamera main_camera = new LoadingMainCamera(0);
            main_camera.isWriteCamera = args.IsWriteCamera;
            loadQueue.Enqueue(main_camera);

            LoadingWaitForCreator wait_for_creator = new LoadingWaitForCreator(1.0f);
            if (GameData.PreMapId != GameData.MapId && GameData.PreMapId != "Main")
            {
                Map pre_map = GetMap(GameData.PreMapId);
                if (pre_map != null)
                    wait_for_creator.sceneName = $"{pre_map.Scenes}_{pre_map.Place}";
            }
            loadQueue.Enqueue(wait_for_creator);
        }

        private void ChangeByTime()
        {
            // Advancing the time always forces NPCs and event cubes to reload.
            if (args.IsNextTime)
            {
                GameData.Round.NextTime();
                args.IsLoadNpcAndEventCube = true;
            }
        }

        private void ChangeByTimeStage()
        {
            // A stage of None, or one equal to the current stage, leaves the round untouched.
            // Because LoadingEventArgs defaults TimeStage to Begin, a caller that does not set it
            // triggers BeginHandler whenever the round is not already at Begin.
            TimeStage stage = args.TimeStage;
            if (stage == TimeStage.None)
            {
                return;
            }
            if (stage == GameData.Round.CurrentStage)
            {
                return;
            }

            args.IsLoadNpcAndEventCube = true;
            switch (stage)
            {
                case TimeStage.Begin:
                    BeginHandler();
                    break;
                case TimeStage.Force:
                    ForceHandler();
                    break;
                case TimeStage.Free:
                    FreeHandler();
                    break;
                case TimeStage.End:
                    EndHandler();
                    break;
            }
        }

        /// <summary>
        /// Starts a new day round, then moves to the round item's begin map and cinematic if a
        /// begin map is defined. Otherwise it falls through to ForceHandler, which falls through to
        /// FreeHandler in turn, so a round with neither map ends in the Free stage.
        /// </summary>
        private void BeginHandler()
        {
            Game.GameData.Round.NextReoud(TimeType.Day);

            if (Game.GameData.Round.Item != null
                && !string.IsNullOrEmpty(Game.GameData.Round.Item.BeginMapId))
            {
                args.MapId = Game.GameData.Round.Item.BeginMapId;
                args.LoadType = LoadType.Default;
                cinematicId = Game.GameData.Round.Item.BeginCinematicId;
                Game.GameData.Round.SetStage(TimeStage.Begin);
            }
            else
            {
                ForceHandler();
            }
        }

        private void ForceHandler()
        {
            if (Game.GameData.Round.Item != null
                && !string.IsNullOrEmpty(Game.GameData.Round.Item.ForceMapId))
            {
                args.MapId = Game.GameData.Round.Item.ForceMapId;
                args.LoadType = LoadType.Default;
                cinematicId = Game.GameData.Round.Item.ForceCinematicId;
                Game.GameData.Round.SetStage(TimeStage.Force);
            }
            else
            {
                FreeHandler();
            }
        }

        private void FreeHandler()
        {
            Game.GameData.Round.SetStage(TimeStage.Free);
        }

        /// <summary>
        /// The End stage sends the player to the configured player room map with default placement.
        /// </summary>
        private void EndHandler()
        {
            args.MapId = GameConfig.PlayerRoomMapId;
            args.LoadType = LoadType.Default;
            Game.GameData.Round.SetStage(TimeStage.End);
        }

        /// <summary>
        /// A null or empty id returns null without querying the data provider.
        /// </summary>
        private Map GetMap(string mapId)
        {
            return string.IsNullOrEmpty(mapId) ? null : Data.Get<Map>(mapId);
        }

    }
}
