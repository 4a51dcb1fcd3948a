/*
 * Runs the player character as a state machine attached to one entity. OnEnabled caches that
 * entity's object, transform and controller components, and the child states read them together
 * with the tuning fields below. Setting IsPause to false sends BUSY_END and pushes the machine
 * onto the input stack; setting it to true pops it, halts the controller, sends BUSY and drops the
 * interaction prompt. Every frame LateUpdate copies the model position into the entity and a
 * shader global, and while unpaused it picks the nearest reachable interactive entity for the
 * UITarget prompt. Input callbacks go to whichever PlayerState child is active.
 */
using UnityEngine;
using BehaviourMachine;
using Artemis;
using Artemis.Interface;
using Fenratro.Features;
using Fenratro.Controller;
using Fenratro.UI;
using Fenratro.Utility;
using Fenratro.Actor;
using System.Collections.Generic;

namespace Fenratro.FSM.Player
{
    public class PlayerStateMachine : GameStateMachine, IGameComponent, IControllable
    {
        /// <summary>
        /// GameStateMachineBlackboard.FINISHED
        /// </summary>
        public const string FINISHED = "FINISHED";

        /// <summary>
        /// PlayerStateMachineBlackboard.MOVE
        /// </summary>
        public const string MOVE = "MOVE";

        /// <summary>
        /// PlayerStateMachineBlackboard.PATHMOVE
        /// </summary>
        public const string PATHMOVE = "PATHMOVE";

        /// <summary>
        /// PlayerStateMachineBlackboard.TURN
        /// </summary>
        public const string TURN = "TURN";

        /// <summary>
        /// PlayerStateMachineBlackboard.BUSY
        /// </summary>
        public const string BUSY = "BUSY";

        /// <summary>
        /// PlayerStateMachineBlackboard.BUSY_END
        /// </summary>
        public const string BUSY_END = "BUSY_END";

        /// <summary>
        /// Move copies this on entry, so an edit takes effect the next time Move starts; it is the
        /// speed at full stick tilt.
        /// </summary>
        [DisplayName("一段跑最大速度")]
        public float forward1stSpeedMax = 2.5f;

        /// <summary>
        /// Move scales each physics step by speed × this × fixedDeltaTime; at speed 2.5 and a 0.02
        /// s step that is 2.5 × 2.6 × 0.02 = 0.13 units.
        /// </summary>
        [DisplayName("實際移動速度倍數")]
        public float forwardRate = 2.6f;

        [DisplayName("起步時的加速度")]
        public float startRate = 5f;

        [DisplayName("停止時的加速度")]
        public float stopRate = 10f;

        [DisplayName("旋轉速度")]
        public float rotateSpeed = 20f;

        [DisplayName("可站立Layer")]
        public LayerMask groundMask;

        [DisplayName("階梯Layer")]
        public LayerMask stepMask;

        [DisplayName("階梯高度")]
        public float stepHeight = 0.5f;

        [DisplayName("偵測階梯")]
        public float maxDistance = 1f;

        /// <summary>
        /// Used for Move's two wall probes and for the line-of-sight raycast toward interaction
        /// candidates.
        /// </summary>
        [DisplayName("牆壁Layer")]
        public LayerMask forwardMask;

        [DisplayName("跳躍時可以旋轉")]
        public bool jumpTurn = false;

        [DisplayName("跳躍力道")]
        public float jumpForce = 5f;

        [DisplayName("跳躍力量類型")]
        public ForceMode forceMode = ForceMode.Impulse;

        [DisplayName("結束跳躍的高度")]
        public float endDistance = 0f;

        [DisplayName("避免卡住的檢查時間")]
        public float maxTime = 2f;

        [DisplayName("跳躍起步時間")]
        public float startJumpTime = 0.3f;

        float maxTimeCounter;

        [DisplayName("扇形角度")]
        public float maxAngle = 30f;

        /// <summary>
        /// Radius given to SearchRange.IsPointInRange for each candidate in FindNearestEntity.
        /// </summary>
        [DisplayName("可以互動的距離")]
        float interactiveDistance = 2f;

        /// <summary>
        /// Filled by OnPlayerEnter and emptied by OnPlayerLeave; as a set, a repeated enter adds
        /// nothing and a leave for an absent entity does nothing.
        /// </summary>
        HashSet<Entity> nearEntities = new HashSet<Entity>();
        /// <summary>
        /// ClosetHit reads only the first groundHitCount entries of this ten-slot buffer.
        /// </summary>
        internal RaycastHit[] groundHit = new RaycastHit[10];
        internal Ray groundRay = new Ray { direction = Vector3.down };

        internal int groundHitCount;
        /// <summary>
        /// Rewritten at the end of every search; ExecuteInteractive acts only while it is non-null.
        /// </summary>
        private Entity nearestEntity;

        /// <summary>
        /// Null until a child PlayerState is enabled, so the input handlers use null-conditional
        /// calls.
        /// </summary>
        private PlayerState currentState;
        private UITarget uiTarget;

        #region Extension
        internal UIManager UI => Game.UI;
        internal InputManager Input => Game.Input;
        #endregion

        #region IGameComponent
        internal Entity Owner { get; set; }

        internal ObjectComponent ObjectComponent { get; set; }

        internal TransformComponent TransformComponent { get; set; }

        internal MainActorController ActorController { get; set; }

        /// <summary>
        /// Scans the buffered ground hits for the smallest distance; for distances 0.8, 0.3 and 1.2
        /// it returns the 0.3 hit. With groundHitCount 0 it returns a default hit whose distance is
        /// float.MaxValue.
        /// </summary>
        public RaycastHit ClosetHit
        {
            get
            {
                RaycastHit closet = new RaycastHit()
                {
                    distance = float.MaxValue,
                };

                for (int i = 0; i < groundHitCount; i++)
                {
                    // The strict comparison keeps the earlier hit when two distances are equal.
                    if (groundHit[i].distance < closet.distance)
                    {
                        closet = groundHit[i];
                    }
                }
                return closet;
            }
        }

        /// <summary>
        /// 暫停狀態
        /// </summary>
        public bool IsPause
        {
            get
            {
                return isPause;
            }
            set
            {
                // Only a real change runs OnPaused or OnResumed, so repeating a value does not
                // push or pop the input stack twice.
                if (isPause != value)
                {
                    isPause = value;
                    if (isPause)
                    {
                        OnPaused();
                    }
                    else
                    {
                        OnResumed();
                    }
                }
            }
        }

        /// <summary>
        /// Starting true keeps the machine out of input and interaction until IsPause is set false;
        /// setting true first runs nothing.
        /// </summary>
        private bool isPause = true;

        /// <summary>
        /// 啟動
        /// </summary>
        public void OnEnabled(Entity e)
        {
            // Only caches components; pause state is left untouched, so input begins when IsPause
            // is cleared.
            Owner = e;
            ObjectComponent = e.GetComponent<ObjectComponent>();
            TransformComponent = e.GetComponent<TransformComponent>();
            ActorController = e.GetComponent<MainActorController>();
        }

        /// <summary>
        /// 關閉
        /// </summary>
        public void OnDisabled(Entity e)
        {
            // Assigning the field directly skips OnPaused, so disabling does not send BUSY; the
            // input stack is popped here when the machine was unpaused.
            if (!isPause)
            {
                Input.Pop(this);
            }
            isPause = true;
            uiTarget = null;
            ObjectComponent = null;
            TransformComponent = null;
            Owner = null;
            ClearNearestEntity();
        }
        #endregion

        void LateUpdate()
        {
            if (!Application.isPlaying) return;
            if (ObjectComponent == null || ObjectComponent.Model == null) return;
            // The model's local position is copied, and this and the shader update run even while
            // paused; only the interaction search stops.
            TransformComponent.Position = ObjectComponent.Model.transform.localPosition;

            // Publishes the player position to every shader that reads _PlayerPosition.
            Shader.SetGlobalVector("_PlayerPosition", TransformComponent.Position);

            if (IsPause) return;

            FindNearestEntity();
        }

        /// <summary>
        /// 玩家進入範圍
        /// </summary>
        /// <param name="e"></param>
        public void OnPlayerEnter(Entity e)
        {
            nearEntities.Add(e);
        }

        /// <summary>
        /// 玩家離開範圍
        /// </summary>
        /// <param name="e"></param>
        public void OnPlayerLeave(Entity e)
        {
            nearEntities.Remove(e);
        }

        public void ClearNearestEntity()
        {
            nearEntities.Clear();
            nearestEntity = null;
        }

        public void ExecuteInteractive()
        {
            if (nearestEntity == null)
                return;
            // The click runs through the prompt, which SetTarget bound to the chosen entity's
            // OnClick.
            uiTarget?.OnCilck();
        }


        /// <summary>
        /// Sends BUSY_END to the child states, then pushes this machine so it receives input again.
        /// </summary>
        private void OnResumed()
        {
            SendEvent(BUSY_END);
            Input.Push(this);
        }

        private void OnPaused()
        {
            // Pops input first, then halts the controller and empties the nearby set, so nothing
            // is offered while busy.
            Input.Pop(this);
            if(ActorController != null)
            {
                ActorController.StopCustom();
                ActorController.Speed = 0f;
                ActorController.Turn = 0f;
            }
            SendEvent(BUSY);
            ClearNearestEntity();
            uiTarget?.Hide();
        }

        /// <summary>
        /// 找到最近的互動物件
        /// </summary>
        void FindNearestEntity()
        {
            lock (nearEntities)
            {
                Entity nearest = null;
                InteractiveInfo info = null;
                InteractiveComponent interactive = null;
                var playerTransform = ObjectComponent.Model.transform;

                if (nearEntities.Count > 0)
                {
                    // The prompt opens lazily the first time any entity is near and is kept until
                    // OnDisabled.
                    if (uiTarget == null)
                    {
                        uiTarget = UI?.Open<UITarget>();
                    }
                }

                // Holds the best accepted distance. It shrinks only when a candidate passes both
                // checks, so if A at 1.5 is behind a wall and B at 1.8 is clear, B is chosen.
                float distance = float.MaxValue;

                foreach (var entity in nearEntities)
                {    //歷遍所有在角色周圍的的物件
                    TransformComponent transform = entity.GetComponent<TransformComponent>();
                    ObjectComponent objectComponent = entity.GetBaseComponent<ObjectComponent>();

                    if (objectComponent == null)     // 物件沒有在Scene的實體
                    {
                        continue;
                    }

                    if (objectComponent.Model == null)
                    {
                        continue;
                    }

                    if (!objectComponent.Model.activeSelf)
                    {
                        continue;
                    }

                    InteractiveComponent interactiveComponent = entity.GetComponent<InteractiveComponent>();

                    if(transform == null || interactiveComponent == null || interactiveComponent.IsClickEventNull())      //物件沒有位置，或者沒有互動事件
                    {
                        continue;
                    }

                    var toVector = transform.Position - playerTransform.localPosition;
                    float d = toVector.magnitude;

                    // With <=, a later candidate at exactly the same distance replaces an earlier
                    // one.
                    if (d <= distance)   //物件可能會是距離自己最近的物件
                    {
                        // The player and candidate x,z positions and interactiveDistance go to
                        // IsPointInRange; selection needs this result and a clear line.
                        bool inAngle = SearchRange.IsPointInRange(playerTransform.position.x, playerTransform.position.z, interactiveDistance,
                            transform.Position.x, transform.Position.z);

                        // The ray starts one unit above the player and runs the full distance d
                        // toward the candidate; any forwardMask hit in between disqualifies it.
                        Ray ray = new Ray(playerTransform.position + Vector3.up, toVector);
                        bool hasWall = Physics.Raycast(ray, out RaycastHit hit, d, forwardMask);
                        if (hasWall)
                        {
                            "偵測附近的NPC.....射線打到 => ".Log(hit.transform.name);
                        }

                        if (!hasWall && inAngle)
                        {
                            distance = d;
                            nearest = entity;
                            info = nearest?.GetBaseComponent<TargetComponent>().InteractiveInfo;
                            interactive = interactiveComponent;
                        }
                    }

                }

                // The prompt shows only when a candidate was chosen and its ClickType is not None;
                // otherwise, including when no entity is near, it is hidden.
                if (nearest != null && info.ClickType != Data.ClickType.None)
                {
                    uiTarget?.SetTarget(info, interactive.OnClick);
                    uiTarget?.Show();
                }
                else
                {
                    uiTarget?.Hide();
                }

                // Cleared to null whenever no candidate qualifies, which disables
                // ExecuteInteractive.
                nearestEntity = nearest;
            }
            
        }

        protected override void OnEnableState(InternalStateBehaviour childState)
        {
            base.OnEnableState(childState);
            // A child that is not a PlayerState leaves currentState null, and input is then
            // dropped.
            currentState = childState as PlayerState;
        }

        protected override void OnDisableState(InternalStateBehaviour childState)
        {
            base.OnDisableState(childState);
        }

        [Button]
        public void SaveTest()
        {
            // Starts an asynchronous save named SaveTest and does not wait for it.
            Game.SaveAsync("SaveTest");
        }

        #region InputControl
        /// <summary>
        /// Each input callback goes only to the active child state, so states that don't override a
        /// hook ignore it.
        /// </summary>
        public void OnKeyDown(Key key)
        {
            currentState?.OnKeyDown(key);
        }

        public void OnKeyUp(Key key)
        {
            currentState?.OnKeyUp(key);
        }

        public void OnKeyHeld(Key key)
        {
            currentState?.OnKeyHeld(key);
        }

        public void OnRightAxisMove(Vector2 axis)
        {
            currentState?.OnRightAxisMove(axis);
        }

        public void OnLeftAxisMove(Vector2 axis)
        {
            currentState?.OnLeftAxisMove(axis);
        }

        public void OnDPadAxisMove(Vector2 axis)
        {
            currentState?.OnDPadAxisMove(axis);
        }

        public void OnThirdAxisMove(float axis)
        {
            currentState?.OnThirdAxisMove(axis);
        }
        #endregion

    }
}
