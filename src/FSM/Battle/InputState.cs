/*
 * Turns key and joystick input into cursor moves for battle states derived from InputState. An
 * enabled state pushes itself onto Game.Input, and all instances share one static table of per-key
 * press state. OnKeyDown moves once. While a direction key stays held, Update adds up its time so
 * that OnKeyHeld repeats the move every KeyDownTime seconds, and the left stick is throttled the
 * same way through isLAMove and isLAMoveTime.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using BehaviourMachine;

using Artemis;
using Artemis.Attributes;
using Artemis.System;

using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;


using QuickGraph;
using System.Collections.Generic;

using Fenratro;
using Fenratro.UI;

using Fenratro.Data;
using Fenratro.Battle;
using Fenratro.Controller;
using Fenratro.FSM.Battle;
namespace Fenratro.FSM.Battle
{
    /// <summary>
    /// Press state for one Key, stored at the key's enum value; heldTime grows in Update only while
    /// isHeld is set.
    /// </summary>
    class BattleInputInfo
    {
        public bool isDown = false;
        public bool isHeld = false;
        public float heldTime = 0f;

        public void Reset()
        {
            isDown = false;
            isHeld = false;
            heldTime = 0f;
        }
    }
    /// <summary>
    /// 作為戰鬥系統的標記使用
    /// </summary>
    public class InputState : BattleState
    {
        protected override void OnEnable()
        {
            // The table is static and built once with 25 entries, so every key reaching the
            // handlers must cast to an index below 25 or the lookup throws.
            if(InputInfos == null)
            {
                InputInfos = new List<BattleInputInfo>();
                for(int i = 0; i < 25;i++ )
                {
                    BattleInputInfo info = new BattleInputInfo();
                    InputInfos.Add(info);
                }
            }
            Game.Input.Push(this);

        }

        const float KeyDownTime = 0.3f;
        static List<BattleInputInfo> InputInfos = null;


        [SerializeField]
        private float axisRotationMultiplier = 0.1f;

        [SerializeField]
        private bool isLAMove = false;

        [SerializeField]
        private float isLAMoveTime = 0.1f;
        public override void OnKeyHeld(Key key)
        {
            BattleInputInfo info =InputInfos[(int)key];
            info.isHeld = true;
            

            // Acts only once heldTime reaches 0.3 seconds, then restarts the count. Example:
            // holding LeftAxisUp for about 0.7 s gives repeated moves near 0.3 s and 0.6 s,
            // besides the first move from OnKeyDown.
            if (info.heldTime >= KeyDownTime)
            {
                info.heldTime = 0;
            }
            else
            {
                return;
            }
                          

            switch (key)
            {
                case Key.LeftAxisUp:
                    OnMove(new Vector2(0f, 1f));
                        break;
                case Key.LeftAxisDown:
                    OnMove(new Vector2(0f, -1f));
                        break;
                case Key.LeftAxisLeft:
                    OnMove(new Vector2(-1f, 0f));
                        break;
                case Key.LeftAxisRight:
                    OnMove(new Vector2(1f, 0f));
                        break;
            }

        }
        public override void OnKeyDown(Key key)
        {
            BattleInputInfo info = InputInfos[(int)key];
            info.isDown = true;
            switch (key)
            {
                case Key.LeftAxisUp:
                        OnMove(new Vector2(0f, 1f));
                        break;
                case Key.LeftAxisDown:
                        OnMove(new Vector2(0f, -1f));
                        break;
                case Key.LeftAxisLeft:
                        OnMove(new Vector2(-1f, 0f));
                        break;
                case Key.LeftAxisRight:
                        OnMove(new Vector2(1f, 0f));
                        break;
            }

        }

        public override void OnKeyUp(Key key)
        {
            BattleInputInfo info = InputInfos[(int)key];
            // Releasing a key clears its state, so the next hold counts from zero.
            info.Reset();
        }

        public override void OnRightAxisMove(Vector2 axis)
        {
        }

        public override void OnLeftAxisMove(Vector2 axis)
        {
            // Stick movement is ignored unless the current input type is Joystick.
            if (!(Input.CurrentInputType == InputType.Joystick)) return;

            // A centred stick stops the timer without resetting it, so a new push continues from
            // the time already built up. With the default starting value of 0.1, the first push
            // moves after about 0.2 s of holding.
            if (axis == Vector2.zero)
            {
                isLAMove = false;
            }
            else
            {
                isLAMove = true;
                if (isLAMoveTime < KeyDownTime) return;
                isLAMoveTime = 0;
                OnMove(axis);
            }
        }
        /// <summary>
        /// Advances the held-key timers and the stick timer by the frame time in seconds; OnKeyHeld
        /// and OnLeftAxisMove read and reset them.
        /// </summary>
        public void Update()
        {
            for (int i = 0; i < InputInfos.Count; i++)
            {
                if (InputInfos[i].isHeld)
                {
                    InputInfos[i].heldTime += Time.deltaTime;
                }
            }


            if (isLAMove)
            {
                isLAMoveTime += Time.deltaTime;
            }


        }
    }

}
