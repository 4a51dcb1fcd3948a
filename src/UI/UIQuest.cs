/*
 * Tracked-quest panel with a name and description that can be folded and unfolded by two buttons.
 * Button presses set isLock and start an animation trigger. Animation callbacks (OnNormalEnter,
 * OnCloseExit) or UnLock clear the lock, so highlights and presses are ignored mid-animation.
 * isContentShow remembers the fold state, and Show re-applies it to the panel's UIDynamic.
 */
using Fenratro.Controller;
using Fenratro.Data;
using Fenratro.Events;
using Fenratro.Flow;
using Fenratro.UI;
using UnityEngine;
using DG.Tweening;

namespace Fenratro.UI
{
    public class UIQuest : UIForm
    {
        /// <summary>
        /// One colour per trackable quest slot; the array length also caps how many slots can be
        /// shown.
        /// </summary>
        [SerializeField] Color[] color = new Color[2];
        [SerializeField] WGText questName;
        [SerializeField] WGText description;

        [SerializeField] UIDynamic openBtn;
        [SerializeField] UIDynamic closeBtn;

        /// <summary>
        /// Set by the press handlers and cleared by BackToNormal or UnLock; while set, every button
        /// handler returns immediately.
        /// </summary>
        public bool isLock;

        UIDynamic dynamic;

        bool isContentShow = true;

        CtrlQuest controller;

        protected override void Awake()
        {
            base.Awake();
            if (dynamic == null)
                dynamic = GetComponent<UIDynamic>();
        }

        public override void Show()
        {
            if (controller == null)
                controller = new CtrlQuest(this);

            base.Show();
            // Content shown calls OnDisabled on the panel animation, and content hidden calls
            // OnNormal.
            if (isContentShow)
                dynamic.OnDisabled();
            else
                dynamic.OnNormal();
            controller?.RegisteredView();
        }

        public override void Hide()
        {
            controller?.UnRegisteredView();
            base.Hide();
        }

        public void SetTrackedQuest(int index, string nameStr, string descriptionStr)
        {
            // An index at or past the colour count hides the panel; with two colours, index 2
            // hides it.
            if (index < color.Length)
            {
                questName.Color = color[index];
                questName.Text = nameStr;
                description.Text = descriptionStr;
            }
            else // 計數超過最大任務追蹤數
                Hide();
        }

        // 當滑鼠移到我要追蹤的任務上會觸發
        public void OnOpenBtnHighlighted()
        {
            if (isLock) return;
            openBtn.OnHighlighted();
        }

        public void OnOpenBtnPressed()
        {
            if (isLock) return;
            // Marks the content as shown and locks input, then fires the Show trigger through
            // OnOpenBtnPassedExit.
            isContentShow = isLock = true;
            openBtn.OnPressed();
            OnOpenBtnPassedExit();
        }

        public void OnCloseBtnHighlighted()
        {
            if (isLock) return;
            closeBtn.OnHighlighted();
        }

        public void OnCloseBtnPressed()
        {
            if (isLock) return;
            isLock = true;
            isContentShow = false;
            closeBtn.OnPressed();
            dynamic.SetTrigger(GameConfig.Close);
        }

        // 當我要追蹤的任務物件前進時會觸發
        public void OnNormalEnter() => BackToNormal();

        public void OnDisableEnter() => openBtn.OnDisabled();

        public void OnCloseExit() => BackToNormal();

        private void BackToNormal()
        {
            openBtn.OnNormal();
            closeBtn.OnNormal();
            isLock = false;
        }

        public void OnOpenBtnPassedExit() => dynamic.SetTrigger(GameConfig.Show);

        public void UnLock() => isLock = false;

        public void UpdateView(object sender, string name) { }

        /// <summary>
        /// Runs the talk action with id "mod_BattleSeed" and discards its value.
        /// </summary>
        public void mod_RandomBattle() => new TalkAction() {talkId = "mod_BattleSeed" }.GetValue();
    }
}
