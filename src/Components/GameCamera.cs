/*
 * Exposes one camera component whose settings (mode, target, orbit angles, distance limits, anchor
 * and fixed-point data) are kept as fields and handed whole to the CameraController on the same
 * GameObject. Changing Mode or Target forwards the new state to that controller at once. Shake
 * calls are delegated straight to the controller. Screen transitions either go through action
 * objects or run the controller's coroutines on this component. Initialization must run before
 * mode changes can retarget the player model.
 */
using Fenratro.Controller;
using Fenratro.Data;
using Fenratro.Flow;
using Fenratro.Manager;
using System;
using UnityEngine;
using UnityEngine.UI;
using Logger = Fenratro.Logger;

namespace Fenratro.Components
{

    public class GameCamera : MonoBehaviour
    {
        /// <summary>
        /// 攝影機模式
        /// </summary>
        public enum CameraMode
        {
            [DisplayName("跟隨")]
            Follow,

            [DisplayName("監視器")]
            FixedPoint,

            [DisplayName("自訂")]
            Custom,

            [DisplayName("戰鬥")]
            Battle,

            [DisplayName("限制跟隨")]
            LimitFollow,

            [DisplayName("完全定點")]
            Point,

            [DisplayName("無")]
            None,
        }

        /// <summary>
        /// 平滑類型
        /// </summary>
        public enum CurveType
        {
            [DisplayName("等速")]
            ConstantSpeed,

            [DisplayName("線性上升")]
            LinearUp,

            [DisplayName("線性下降")]
            LinearDown,

            [DisplayName("先升後降")]
            UpToDown
        }

        /// <summary>
        /// 淡出淡入類型
        /// </summary>
        public enum FadeMode
        {
            [DisplayName("黑畫面")]
            Fade,

            [DisplayName("像素化")]
            Pixlate,

            [DisplayName("模糊")]
            Blur
        }

        #region 參數設定

        /// <summary>
        /// 攝影機模式
        /// </summary>
        [SerializeField] private CameraMode mode = CameraMode.Follow;

        /// <summary>
        /// Setting Mode always re-runs OnModeChanged, even when the value is unchanged, so it can
        /// also be used to push edited fields to the controller again.
        /// </summary>
        public CameraMode Mode
        {
            get
            {
                return mode;
            }
            set
            {
                // The field is assigned first because OnModeChanged reads mode to decide whether
                // to retarget.
                mode = value;
                OnModeChanged();
            }
        }

        /// <summary>
        /// 目標
        /// </summary>
        [SerializeField] private Transform target;

        /// <summary>
        /// The setter passes the new transform, null included, straight to Controller.SetTarget, so
        /// the controller stays in step with this field.
        /// </summary>
        public Transform Target
        {
            get
            {
                return target;
            }
            set
            {
                target = value;
                Controller.SetTarget(target);

            }
        }

        /// <summary>
        /// 攝影機速度
        /// </summary>
        [Tooltip("攝影機速度")]
        public float speed = 0.1f;



        #region FixedPoint模式使用
        [Header("FixedPoint模式使用")]
        /// <summary>
        /// 起始位置
        /// </summary>
        [Tooltip("起始位置")]
        public Vector3 from = new Vector3(0.0f, 0.3f, 0.1f);

        /// <summary>
        /// 終點位置
        /// </summary>
        [SerializeField]
        [Tooltip("終點位置")]
        public Vector3 to = new Vector3(0.0f, 0.0f, 0.1f);

        /// <summary>
        /// 旋轉角度
        /// </summary>
        [Tooltip("旋轉角度")]
        public float maxAngle = 360.0f;


        #endregion



        #region Follow模式使用
        /// <summary>
        /// 距離目前值
        /// </summary>
        [Tooltip("距離目前值")]
        [Header("公用參數")]
        public float distance = 40;

        /// <summary>
        /// X旋轉目前值
        /// </summary>
        [Tooltip("X旋轉目前值")]
        public float x = 40.0f;

        /// <summary>
        /// Y旋轉目前值
        /// </summary>
        [Tooltip("Y旋轉目前值")]
        public float y = 40.0f;

        /// <summary>
        /// 水平旋轉速度
        /// </summary>
        [Tooltip("水平旋轉速度")]
        public float VerticalSpeed = 20f;

        /// <summary>
        /// 垂直旋轉速度
        /// </summary>
        [Tooltip("垂直旋轉速度")]
        public float HorizontalSpeed = 20f;

        /// <summary>
        /// 縮放速度
        /// </summary>
        [Tooltip("縮放速度")]
        public float ZoomSpeed = 20f;

        /// <summary>
        /// 轉的速度
        /// </summary>
        [Tooltip("轉的速度")]
        public float SmoothSpeed = 20f;

        /// <summary>
        /// 目標高度微調
        /// </summary>
        [Tooltip("目標高度微調")]
        public Vector3 targetOffset = new Vector3(0, 1.5f, 0.5f);

        [Header("Follow模式使用")]
        /// <summary>
        /// 最小距離
        /// </summary>
        [Tooltip("最小距離")]
        public float minDistance = 4.0f;

        /// <summary>
        /// 最大距離
        /// </summary>
        [Tooltip("最大距離")]
        public float maxDistance = 10.0f;

        /// <summary>
        /// 鎖X旋轉
        /// </summary>
        [Tooltip("鎖X旋轉")]
        public bool xlocked = false;

        /// <summary>
        /// 鎖Y旋轉
        /// </summary>
        [Tooltip("鎖Y旋轉")]
        public bool ylocked = false;

        /// <summary>
        /// Y旋轉最小值
        /// </summary>
        [Tooltip("Y旋轉最小值")]
        public float yMinLimit = -20f;

        /// <summary>
        /// Y旋轉最大值
        /// </summary>
        [Tooltip("Y旋轉最大值")]
        public float yMaxLimit = 80f;
        #endregion



        #region LimitFollow模式使用
        [Header("LimitFollow模式使用")]
        /// <summary>
        /// 限制模式的定位點
        /// </summary>
        [Tooltip("限制模式的定位點")]
        [SerializeField]
        public Vector3 anchorPoint;

        /// <summary>
        /// Write-only; assigning through it records the current orbit as (x, y, distance) in
        /// limitFollowOld and zeroes limitFollowCount before storing the anchor. Writing the public
        /// anchorPoint field directly skips that reset.
        /// </summary>
        public Vector3 AnchorPoint
        {
            set
            {
                limitFollowOld = new Vector3(x, y, distance);
                limitFollowCount = 0;
                anchorPoint = value;
            }
        }
        /// <summary>
        /// 限制模式的移動時間
        /// </summary>
        [Tooltip("限制模式的移動時間")]
        [SerializeField]
        public float changeTime = 0.2f;

        /// <summary>
        /// Written by the AnchorPoint setter, which sets it to 0; hidden from the Inspector.
        /// </summary>
        [HideInInspector]
        public float limitFollowCount = 0;

        /// <summary>
        /// Holds x, y and distance packed into one Vector3 rather than a position; the AnchorPoint
        /// setter fills it.
        /// </summary>
        [HideInInspector]
        public Vector3 limitFollowOld = Vector3.zero;

        #endregion



        #region Point模式使用
        [Header("Point模式使用")]
        /// <summary>
        /// 位置
        /// </summary>
        [Tooltip("位置")]
        public Vector3 positioning = new Vector3(0.0f, 2f, 0.0f);

        /// <summary>
        /// 旋轉
        /// </summary>
        [Tooltip("旋轉")]
        [SerializeField]
        public Vector3 spin = new Vector3(0f, 0f, 0.0f);
        #endregion

        #endregion

        private CameraController _controller;

        public Camera Camera => Controller.Camera;

        public float FieldofView
        {
            get { return Controller.Camera.fieldOfView; }
            set { Controller.Camera.fieldOfView = value; }
        }

        /// <summary>
        /// Fetched lazily with GetComponent and cached, so a CameraController must sit on the same
        /// GameObject. Camera, FieldofView, the shake calls and the transitions all go through it.
        /// </summary>
        public CameraController Controller
        {
            get
            {
                if (_controller == null)
                    _controller = this.gameObject.GetComponent<CameraController>();
                return _controller;
            }
        }

        private void Awake()
        {

        }

        private UnityEngine.Transform player;
        /// <summary>
        /// Looks up the player entity's model through null-conditional calls. The local variable
        /// shadows the field, and the field is only overwritten when a model is found, so an
        /// earlier player transform is kept on failure.
        /// </summary>
        public void Initialization()
        {
            var player = Game.EntityManager.GetPlayerEntity()?.GetComponent<Features.ObjectComponent>()?.Model;

            if(player != null)
            {
                this.player = player.transform;
            }

            // Runs the mode logic once so the found player becomes the target and the controller
            // receives the current parameters.
            OnModeChanged();
        }

        #region 震動 Shake
        /// <summary>
        /// Every argument is passed unchanged to the controller; oncomplete is invoked, if at all,
        /// by the controller.
        /// </summary>
        public void ShakeCamera(float duration, float level, int vibrato, float random, bool snapping, bool fadeOut, int loop, Action oncomplete = null)
        {
            Controller.ShakeCamera(duration, level, vibrato, random, snapping, fadeOut, loop, oncomplete);
        }

        public void StopShake()
        {
            Controller.StopShake();
        }

        public void PauseShake()
        {
            Controller.PauseShake();
        }

        public void ResumeShake()
        {
            Controller.ResumeShake();
        }
        #endregion

        /// <summary>
        /// In every mode except Battle, the target is reset to the player model, or a message is
        /// logged when none was found. Custom then clears it, so the controller sees SetTarget
        /// twice: first the player, then null. Battle leaves the current target untouched. SetParam
        /// always runs last, with this component, whatever the mode.
        /// </summary>
        private void OnModeChanged()
        {
            if (mode != CameraMode.Battle)
            {
                if (player == null)
                {
                    Logger.Log("沒有主角模型, 有點詭異");
                }
                else
                {
                    Target = player;
                }

                if (mode == CameraMode.Custom) Target = null;
            }

            Controller.SetParam(this);

        }

        private void OnTargetChanged()
        {
            if (target == null)
            {
                if (Controller.enabled) Controller.enabled = false;
            }
            else
            {
                if (!Controller.enabled) Controller.enabled = true;
            }
        }

        #region Fade/黑畫面淡出淡入
        /// <summary>
        /// Fade builds a ScreenFadeAction without a camera reference, while Pixlate and Blur pass
        /// this component along. Each action is started through GetValue. A FadeMode value outside
        /// the three cases does nothing, and OnComplete is then never called.
        /// </summary>
        public void DoFade(FadeMode fadeMode, bool isFadeIn, float duration, Action OnComplete)
        {
            switch (fadeMode)
            {
                case FadeMode.Fade:
                    new ScreenFadeAction
                    {
                        isFadeIn = isFadeIn,
                        duration = duration,
                        onCompleted = OnComplete,
                    }.GetValue();
                    break;
                case FadeMode.Pixlate:
                    new ScreenPixlateAction
                    {
                        isFadeIn = isFadeIn,
                        duration = duration,
                        onCompleted = OnComplete,
                        gameCamera = this
                    }.GetValue();
                    break;
                case FadeMode.Blur:
                    new ScreenBlurAction
                    {
                        isFadeIn = isFadeIn,
                        duration = duration,
                        onCompleted = OnComplete,
                        gameCamera = this
                    }.GetValue();
                    break;
            }
        }

        #region Pixlate/像素淡淡出

        /// <summary>
        /// 像素化淡入淡出
        /// </summary>
        /// <param name="isIn">是否進入</param>
        /// <param name="duration">持續時間</param>
        /// <param name="amount">像素化數量</param>
        /// <param name="OnComplete">完成時要執行的方法</param>
        public void Pixlate(bool isIn, float duration, int amount, Action OnComplete)
        {
            // The coroutine is started on this MonoBehaviour, not on the controller, so stopping
            // coroutines here or disabling this object halts it.
            StartCoroutine(Controller.Pixlate(isIn, duration, amount, OnComplete));
        }
        #endregion

        #region Blur/模糊淡淡出

        /// <summary>
        /// 淡出模糊化
        /// </summary>
        /// <param name="isIn">是否是進場效果。true代表是由模糊到正常。false代表由正常到模糊。</param>
        /// <param name="duration">模糊畫面每秒。預設為2。</param>
        /// <param name="OnComplete">完成後做什麼。</param>
        public void Blur(bool isIn = false, float duration = 0.5f, Action OnComplete = null, float blurValue = 2f)
        {
            // blurValue defaults to 2 and, like the other arguments, is passed unchanged to the
            // controller's coroutine.
            StartCoroutine(Controller.Blur(isIn, duration, OnComplete, blurValue));
        }
        #endregion

        #endregion

        #region 設定為戰鬥攝影機
        /// <summary>
        /// Reads the current map's BattleDis as the maximum distance, fixes the minimum at 6 and
        /// starts midway. For example, BattleDis 14 gives distance 6 + (14 − 6) / 2 = 10. It only
        /// edits fields; it neither changes Mode nor calls the controller.
        /// </summary>
        public void SetBattleCamera()
        {
            var mapId = Game.GameData.MapId;
            var map =  Game.Data.Get<Map>(mapId);
            this.maxDistance = map.BattleDis;
            // If BattleDis is below 6, min exceeds max and the midpoint falls below 6. With
            // BattleDis 4, distance is 6 + (4 − 6) / 2 = 5.
            this.minDistance = 6.0f;
            this.distance = minDistance + (maxDistance - minDistance)/2;
            this.xlocked = false;
            // The pitch is fixed at 45 and then locked, while horizontal rotation stays free.
            this.y = 45f;
            this.ylocked = true;
            this.targetOffset = new Vector3(0, 1.5f, 0f);
            speed = 5;
            HorizontalSpeed = 10; 
        }
        #endregion 
    }
}
