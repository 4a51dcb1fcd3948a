/*
 * Shows short notices on screen in the order they arrive. AddPromptMessage queues a message and
 * plays a sound only when nothing is already showing. Each frame, Update either shows the front
 * Special message alone on SpecialObj, or shows up to five Normal messages, stopping before the
 * first Special. The front message waits, fades out and is removed, and the messages behind it
 * move forward.
 */
using System.Collections.Generic;
using UnityEngine;

using Fenratro.UI.Component;
using Fenratro.Events;

namespace Fenratro.UI
{
    public class UIPromptMessage : UIForm
    {
        public enum PromptType
        {
            Normal,
            Special
        }

        /// <summary>
        /// The queue, where index 0 is always the message that is fading out or about to.
        /// </summary>
        List<PromptMessage> logs = new List<PromptMessage>();

        class PromptMessage
        {
            public string log;
            public PromptType type = PromptType.Normal;

            public PromptMessage(string log, PromptType type = PromptType.Normal)
            {
                this.log = log;
                this.type = type;
            }
        }

        public List<WGTextBillboard> LogObjs;
        public WGTextBillboard SpecialObj;

        bool isPlay = false;

        const float NormalTime = 1.5f;
        const float WaitTime = 1.0f;
        const float SpecialTime = 2.0f;

        /// <summary>
        /// The timers are shared by whichever message is at the front and are reset to their
        /// starting values each time a message is removed.
        /// </summary>
        float NormalTimeCount = NormalTime;
        float WaitTimeCount = WaitTime;
        float SpecialTimeCount = SpecialTime;

        /// <summary>
        /// Clears every billboard, so nothing from the scene setup is visible before the first
        /// message arrives.
        /// </summary>
        public void Awake()
        {
            // 初始化
            for (int i = 0; i < LogObjs.Count; ++i)
            {
                LogObjs[i].ResetBillboard();
            }
            SpecialObj.ResetBillboard();
        }

        public void AddPromptMessage(string log, PromptType type = PromptType.Normal)
        {
            // 把訊息存進去
            logs.Add(new PromptMessage(log, type));

            // isPlay stays true until the queue empties, so a burst of messages plays the sound
            // only once.
            if (!isPlay)
            {
                SoundEventArgs soundEvent = new SoundEventArgs();
                soundEvent.Parent = this.gameObject;
                soundEvent.SoundPath = "Audio/Sound/UI/UISE_upgrade01.wav";
                soundEvent.Delay = 0;
                soundEvent.SoundVolume = 1;
                EventRouter.Send(soundEvent);
                isPlay = true;
            }
        }

        void Update()
        {
            UpdateView();
        }

        private void UpdateView()
        {
            // An empty queue ends the run, and the next message added will play the sound again.
            if(logs.Count <=0 )
            {
                isPlay = false;
                return;
            }

            loglist.Clear();
            bool isNormal = true;

            for (int i = 0; i < logs.Count; i++)
            {
                // A Special at the front is shown alone, and no Normal billboards are updated that
                // frame.
                if(logs[i].type == PromptType.Special && i == 0)
                {
                    UpdateSpecial(logs[i].log);
                    isNormal = false;
                    break;
                }

                // Collects at most five entries (i from 0 to 4) and stops before any Special,
                // which waits until the Normals ahead of it have been removed.
                if (i > 4 || logs[i].type == PromptType.Special)
                {
                    break;
                }

                loglist.Add(logs[i].log);
            }

            if (isNormal)
                UpdateNormal(loglist);
        }
        /// <summary>
        /// Reused every frame and cleared before it is refilled.
        /// </summary>
        List<string> loglist = new List<string>();

        private void UpdateNormal(List<string> loglist)
        {

            // Once the fade runs out, only the front message is removed; the rest move up to the
            // next billboards on the following frame.
            if (NormalTimeCount <= 0)
            {
                logs.RemoveAt(0);
                LogObjs[0].ResetBillboard();
                NormalTimeCount = NormalTime;
                WaitTimeCount = WaitTime;
            }
            else
            {
                for (int i = 0; i < LogObjs.Count; ++i)
                {
                    if (i >= loglist.Count)
                    {
                        LogObjs[i].ResetBillboard();
                    }
                    else
                    {
                        LogObjs[i].SetBillBoard(loglist[i]);
                    }
                }

                // Each Normal message stays fully shown for WaitTime (1.0 s), then fades with
                // alpha equal to the remaining NormalTimeCount, from 1.5 down to 0, so it is on
                // screen for about 2.5 s in total.
                if (WaitTimeCount > 0)
                {
                    WaitTimeCount -= Time.deltaTime;
                }
                else
                {
                    LogObjs[0].SetAlpha(NormalTimeCount);
                    NormalTimeCount -= Time.deltaTime;
                }
            }
        }

        private void UpdateSpecial(string log)
        {
            if (SpecialTimeCount <= 0)
            {
                logs.RemoveAt(0);
                SpecialObj.ResetBillboard();
                SpecialTimeCount = SpecialTime;
                WaitTimeCount = WaitTime;
            }
            else
            {
                SpecialObj.SetBillBoard(log);
                if (WaitTimeCount > 0)
                {
                    WaitTimeCount -= Time.deltaTime;
                }
                else
                {
                    // The alpha is SpecialTimeCount divided by NormalTime, which runs from 2.0/1.5
                    // ≈ 1.33 down to 0 over the 2 s of SpecialTime.
                    SpecialObj.SetAlpha(SpecialTimeCount / NormalTime);
                    SpecialTimeCount -= Time.deltaTime;
                }             
            }
        }

        /// <summary>
        /// Inspector context-menu helpers that queue sample sequences: five Normals, a Special
        /// between Normals, and a Special at the front.
        /// </summary>
        [ContextMenu("test")]
        public void test()
        {
            AddPromptMessage("1111111", PromptType.Normal);
            AddPromptMessage("2222222", PromptType.Normal);
            AddPromptMessage("3333333", PromptType.Normal);
            AddPromptMessage("4444444", PromptType.Normal);
            AddPromptMessage("5555555", PromptType.Normal);
        }

        [ContextMenu("test2")]
        public void test2()
        {
            AddPromptMessage("6666666", PromptType.Normal);
            AddPromptMessage("7777777", PromptType.Normal);
            AddPromptMessage("sssssss", PromptType.Special);
            AddPromptMessage("8888888", PromptType.Normal);
            AddPromptMessage("9999999", PromptType.Normal);
        }

        [ContextMenu("test3")]
        public void test3()
        {
            AddPromptMessage("sssssss", PromptType.Special);
            AddPromptMessage("6666666", PromptType.Normal);
            AddPromptMessage("7777777", PromptType.Normal);
            AddPromptMessage("8888888", PromptType.Normal);
            AddPromptMessage("9999999", PromptType.Normal);
        }
    }
}
