/*
 * Flow nodes for the nurturance screen: loading scenes and time stages, transitions, fades,
 * opening and closing orders, swapping the background, and placing NPC or player models. The
 * runnable actions share one pattern. Start calls GetValue and calls OnComplete itself when it
 * returns false. A true result leaves completion to a callback handed to UINurturance. The plain
 * GameAction nodes act at once and return true. Every node returns false outside play mode without
 * doing anything.
 */
using System;
using Newtonsoft.Json;
using Fenratro.Flow;
using Fenratro.FSM.Main;
using Fenratro.UI;
using UnityEngine;
using Fenratro.Features;
using Fenratro.Utility;
using Fenratro.Manager;

namespace Fenratro.Flow
{
    /// <summary>
    /// 養成地圖轉場 
    /// </summary>
    [DescriptionAttribute("動作/養成/切換階段、日夜")]
    [MenuOrderAttribute(2050)]
    public class NurturanceLoadScenesAction : RunnableAction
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
        private GameObject location;
        [JsonIgnore]
        private UINurturance uinurturance;
        public override bool GetValue()
        {
            if (!Application.isPlaying)
                return false;
            LoadingEventArgs eventPass = new LoadingEventArgs();
            eventPass.MapId = mapId;
            eventPass.PlayerPosition = position;
            // The facing comes from applying the Euler rotation to the forward axis. For example,
            // rotation (0, 90, 0) turns (0, 0, 1) into (1, 0, 0).
            eventPass.PlayerForward = (Quaternion.Euler(rotation) * Vector3.forward).normalized;
            eventPass.LoadType = loadType;
            eventPass.IsNextTime = isNextTime;
            eventPass.TimeStage = timeStage;
            eventPass.IsNurturance = true;

            // Any stage other than Begin is passed to the FSM as a LOADING event. Only Begin also
            // asks for NPCs and event cubes to be loaded, and it goes through
            // UINurturance.LoadingTransitions instead.
            if (timeStage != TimeStage.Begin)
            {
                Game.FSM.SendEvent("LOADING", eventPass);
                return false;
            }

            eventPass.IsLoadNpcAndEventCube = true;

            // The UI lookup is cached in the field after the first Begin load and reused by later
            // calls on this node.
            if (uinurturance == null)
                uinurturance = Game.UI.Get<UINurturance>();
            uinurturance.LoadingTransitions(eventPass);

            // Both paths return false, so Start completes the node right after starting the load
            // instead of waiting for it to finish.
            return false;
        }

        public override void Start()
        {
            if (GetValue() == false)
            {
                OnComplete();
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
            var loadStr = EnumDisplayName.GetEnumDisplayName(typeof(LoadType), loadType.ToString());
            var isNextTimeStr = isNextTime ? "切換日夜" : "不切換日夜";
            var timeStageStr = EnumDisplayName.GetEnumDisplayName(typeof(TimeStage), timeStage.ToString());

            return string.Format("{0}\n{1}\n{2}", loadStr, isNextTimeStr, timeStageStr);
        }
    }
    /// <summary>
    /// 養成轉場
    /// </summary>
    [DescriptionAttribute("動作/養成/轉場")]
    public class NurturanceTransitionsAction : RunnableAction
    {
        [InputField("轉出還轉入(true : 轉出)", true)]
        public bool isTransitionOut;

        public override bool GetValue()
        {
            if (!Application.isPlaying)
                return false;
            UINurturance uiNurturance;
            uiNurturance = Game.UI.Get<UINurturance>();
            // The transition always lasts one second. Returning true means Start leaves completion
            // to the OnComplete callback.
            uiNurturance.Transitions(isTransitionOut, 1f, OnComplete);
            return true;
        }

        public override void Start()
        {
            if (GetValue() == false)
            {
                OnComplete();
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
            if(isTransitionOut)
            {
                return "養成轉出";
            }
            else
            {
                return "養成轉入";
            }
        }
    }
    /// <summary>
    /// 畫面淡出淡入
    /// </summary>
    [DescriptionAttribute("動作/養成/畫面淡出或淡入")]
    public class NurturanceFadeAction : RunnableAction
    {
        [InputField("淡入或淡出(打勾 = 淡入，沒打勾 = 淡出)", true)]
        public bool isFadeIn;

        [InputField("持續時間", true)]
        public float duration;

        public override bool GetValue()
        {
            if (!Application.isPlaying)
                return false;
            Fenratro.UI.UINurturance uinurturance = Game.UI.Get<Fenratro.UI.UINurturance>();
            // When the nurturance UI cannot be found, the node completes here and returns true, so
            // Start does not call OnComplete a second time.
            if(uinurturance == null)
            {
                OnComplete();
                return true;
            }
            // Completion comes only from this callback. Resume and Pause are empty for this node.
            uinurturance.NurturanceFade(isFadeIn, duration, OnComplete);
            return true;
        }

        public override void Start()
        {
            if (GetValue() == false)
            {
                OnComplete();
            }
        }
        public override void Stop()
        {

        }
        public override void Pause()
        {

        }
        public override void Resume()
        {

        }
        public override void OnComplete()
        {
            base.OnComplete();
        }
        public override string ToString()
        {
            string isfade = isFadeIn ? "淡入" : "淡出";
            // Example: with duration 1.5 and isFadeIn set, this gives "1.5秒, 淡入".
            return string.Format("{0}秒, {1}", duration, isfade);
        }
    }
    /// <summary>
    /// 新增養成指令
    /// </summary>
    [DescriptionAttribute("動作/養成/新增養成指令")]
    public class NurturanceOpenOrder : GameAction
    {
        [InputField("養成指令id(逗號分開)")]
        public string orderid;

        public override bool GetValue()
        {
            if (!Application.isPlaying)
                return false;
            // The ids are not trimmed, so "a, b" opens "a" and " b" with a leading space.
            string[] orderids = orderid.Split(',');
            for (int i = 0; i < orderids.Length; i++)
            {
                string id = orderids[i];
                Game.GameData.NurturanceOrder.OpenOrder(id);
            }

            return true;
        }
    }
    /// <summary>
    /// 刪除養成指令
    /// </summary>
    [DescriptionAttribute("動作/養成/刪除養成指令")]
    public class NurturanceCloseOrder : GameAction
    {
        [InputField("養成指令id")]
        public string orderid;

        public override bool GetValue()
        {
            if (!Application.isPlaying)
                return false;
            // Takes a single id without splitting, unlike the comma-separated open action.
            Game.GameData.NurturanceOrder.CloseOrder(orderid);
            return true;
        }
    }
    /// <summary>
    /// 轉換演出背景
    /// </summary>
    [DescriptionAttribute("動作/養成/轉換演出背景")]
    public class NurturanceChangeBackground : GameAction
    {
        [InputField("背景id")]
        public string backid;
        public override bool GetValue()
        {
            if (!Application.isPlaying)
                return false;
            UINurturance uinrt = Game.UI.Get<UINurturance>();
            // The format fills argument 0 with the background id and argument 1 with the TimeType
            // name of the current round time, so the same id can load a different sprite for each
            // time of day.
            string path = string.Format(GameConfig.NurturanceBackPath, backid,
            ((Data.TimeType)Game.GameData.Round.CurrentTime).ToString());
            Sprite back = Game.Resource.Load<Sprite>(path);
            Debug.Log("bkpath : " + path + " Sprite back : " + back);
            uinrt.ChangeBackground(back);
            return true;
        }
    }
    /// <summary>
    /// Shared base for placing a character model. It finds the entity from the subclass id, sets
    /// the model's local position and rotation, and activates it. It returns false only when the
    /// entity is missing; a missing ObjectComponent or model still returns true.
    /// </summary>
    abstract public class NurturanceLocateAction : GameAction
    {
        [InputField("位置")]
        public Vector3 position;

        [InputField("旋轉")]
        public Vector3 rotation;

        [JsonIgnore]
        public GameObject obj;

        protected abstract string GetId();

        public override bool GetValue()
        {
            if (!Application.isPlaying)
                return false;
            Artemis.Entity entity = GetEntity(GetId());
            if (entity == null)
                return false;

            ObjectComponent objectComponent = entity.GetBaseComponent<ObjectComponent>();
            // The null-conditional gives a null model when the entity has no ObjectComponent, and
            // that case skips placement.
            GameObject model = objectComponent?.Model;
            if (model != null)
            {
                // The values are local, so they are relative to the model's parent transform.
                model.transform.localPosition = position;
                model.transform.localRotation = Quaternion.Euler(rotation);
                model.SetActive(true);
            }

            return true;
        }

        public override string ToString()
        {
            return string.Format("編號: {0} 定位", GetId());

        }
    }
    [DescriptionAttribute("動作/養成/NPC 定位")]
    public class NpcLocateAction : NurturanceLocateAction
    {
        [InputField("NPC 編號", true)]
        public string npcId;

        protected override string GetId()
        {
            return npcId;
        }
    }
    [DescriptionAttribute("動作/養成/Player 定位")]
    public class PlayerLocateAction : NurturanceLocateAction
    {
        protected override string GetId()
        {
            return GameConfig.Player;
        }
    }
}
