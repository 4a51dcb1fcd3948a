/*
 * Action that asks the main state machine to load a map by sending a LOADING event with the target
 * map, player placement, load type and time settings. Start sends the event and, when sending was
 * skipped, completes at once; otherwise the action stays open until Resume calls OnComplete, while
 * Stop and Pause do nothing.
 */
using Fenratro.FSM.Main;
using Fenratro.Manager;
using Fenratro.Utility;
using Newtonsoft.Json;
using UnityEngine;

namespace Fenratro.Flow
{

    [MenuOrder(2050)]
    [Description("動作/切換場景、階段、日夜")]
    public class LoadScenesAction : RunnableAction
    {
        [InputField("場景編號", true)]
        public string mapId;

        [InputField("玩家位置")]
        public Vector3 position;

        [InputField("玩家旋轉值")]
        public Vector3 rotation;

        [InputField("載入類型", true)]
        public LoadType loadType;

        [InputField("是否切換日夜", true)]
        public bool isNextTime;

        [InputField("切換到哪個階段", true)]
        public TimeStage timeStage = TimeStage.None;

        [JsonIgnore]
        GameObject location;

        public override bool GetValue()
        {
            if (!UnityEngine.Application.isPlaying) return false;

            LoadingEventArgs loadingEventArgs = new LoadingEventArgs();
            loadingEventArgs.MapId = mapId;
            loadingEventArgs.PlayerPosition = position;
            // Turns Euler angles into a facing direction: a rotation of (0, 90, 0) turns forward
            // (0, 0, 1) into (1, 0, 0).
            loadingEventArgs.PlayerForward = (Quaternion.Euler(rotation) * Vector3.forward).normalized;
            loadingEventArgs.LoadType = loadType;
            loadingEventArgs.IsNextTime = isNextTime;
            loadingEventArgs.TimeStage = timeStage;
            Game.FSM.SendEvent("LOADING", loadingEventArgs);
            return true;
        }

        public override void Start()
        {
            // GetValue returns false only outside play mode, so in play mode completion waits for
            // Resume.
            if (!GetValue())
            {
                OnComplete();
                return;
            }
        }

        public override void Stop()
        {
        }

        public override void Resume()
        {
            OnComplete();
        }

        public override void Pause()
        {
        }

        public override string ToString()
        {
            // The editor label lists load type, day-night choice and stage on separate lines,
            // using the enums' display names.
            string loadStr = EnumDisplayName.GetEnumDisplayName(typeof(LoadType), loadType.ToString());
            string isNextTimeStr = isNextTime ? "切換日夜" : "不切換日夜";
            string timeStageStr = EnumDisplayName.GetEnumDisplayName(typeof(TimeStage), timeStage.ToString());
            return $"{loadStr}\n{isNextTimeStr}\n{timeStageStr}";
        }
    }
}
