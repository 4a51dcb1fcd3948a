/*
 * View for the reading panel, which works with a CtrlReading controller that is created on the
 * first Show. Show sends the "UI" FSM event, blurs the camera, pushes input, shows the tabs, lets
 * the controller prepare and then selects tab 0. Hide undoes these steps in its own order and runs
 * OnUIHide once. Tab and book selections call the controller, which pushes data back through the
 * Update methods. Only one of the three introduction widgets stays visible at a time. Pressing a
 * book leads to a confirmation window. A confirmed reading calls ConfirmReading and closes the
 * panel without running OnUIHide.
 */
using UnityEngine;
using Fenratro.Data;
using Fenratro.Controller;
using System.Collections.Generic;
using Fenratro.Resource;
using Fenratro.UI.Component;

namespace Fenratro.UI
{
    public class UIReading : UIForm
    {
        #region Properites

        [SerializeField]
        private WGTab tab = null;

        [SerializeField]
        private WGTabScroll book = null;

        [SerializeField]
        private WGBookIntroduction bookIntroduction = null;

        [SerializeField]
        private WGNpcTalk npcTalk = null;

        [SerializeField]
        private WGSkillsIntroduction skillsIntroduction = null;

        [SerializeField]
        private WGMantraIntroduction mantraIntroduction = null;

        [SerializeField]
        private WGMixedStudyIntroduction mixedStudyIntroduction = null;

        /// <summary>
        /// Indexed by the tab index passed to UpdateTabNotice, so it needs at least as many entries
        /// as there are tabs.
        /// </summary>
        [SerializeField]
        private List<GameObject> TabNotices;

        private CtrlReading controller;

        public System.Action continuationTalk;

        public System.Action<string> onReading;

        #endregion

        #region Unity Method

        protected override void Awake()
        {
            base.Awake();


           // Awake points input at the book scroll. Show switches it to the tab's selectable.
           SetInputSelectable(book.Selectable);
        }


        #endregion

        #region Public Method

        public override void Show()
        {
            if (controller == null)
            {
                controller = new CtrlReading(this);
            }
            // Paired with the "UI_END" event sent in Hide.
            Game.FSM.SendEvent("UI");
            Game.MainCamera.Blur(false, 0.5f, null, 1.5f);

            // 推入輸入堆疊
            Input?.Push(this);

            base.Show();
            tab.Show();
            // The controller prepares its data after the tabs are shown and before tab 0 is
            // selected.
            controller.OnShow();

            SetInputSelectable(tab.Selectable);
            tab.IsOn(0);
        }

        public override void Hide()
        {
            tab.Hide();

            base.Hide();
            Game.FSM.SendEvent("UI_END");
            Game.MainCamera.Blur(true,0.1f, null, 1.5f);

            // 從輸入堆疊推出
            Input?.Pop(this);

            // Cleared after it runs, so a later Hide does not repeat the callback.
            OnUIHide?.Invoke();
            OnUIHide = null;
        }

        // 當Tab被按下時
        public void OnTabBtnIsOn(int index, bool isOn)
        {
            if (isOn)
                controller.UpdateBooks(index);
        }

        public void OnBooksBtnIsOn(int index, bool isOn)
        {
            if (isOn)
                controller.UpdateIntroduction(index);
        }

        /// <summary>
        /// 更新書頁
        /// </summary>
        /// <param name="dataCount"></param>
        /// <param name="isReset">true = 會重新將列表歸零</param>
        public void UpdateBook(int dataCount, bool isReset)
        {
            book.UpdateWidget(dataCount, isReset);
            // With no books, the controller fills the empty state. Otherwise the controller marks
            // the first book and that book is selected, which shows its introduction.
            if (dataCount == 0)
                controller.UpdateNoneBook();
            else //當有書的時候，在顯示第一本的介紹
            {
                controller.SetFirstSelect();
                book.IsOn(0);
            }
        }

        public void UpdateTabNotice(int index,bool isOn)
        {
            TabNotices[index].SetActive(isOn);
        }

        public void OnBookBtnUpdated(IScrollItme item) => controller.UpdateBookBtn(item);

        /// <summary>
        /// 更新書籍介紹
        /// </summary>
        public void UpdateBookIntroduction(BookIntroductionInfo bookIntroductionInfo) => bookIntroduction.UpdateWidget(bookIntroductionInfo);

        /// <summary>
        /// 更新NPC對話
        /// </summary>
        public void UpdataNPCTalk(NPCTalk npcTalkInfo) => npcTalk.UpdateWidget(npcTalkInfo);

        /// <summary>
        /// 更新武學介紹
        /// </summary>
        public void UpdateSkillIntroduction(SkillsIntroductionInfo skillsIntroductionInfo)
        {
            // Showing one introduction hides the other two. The same pattern is used for mantra
            // and mixed study.
            skillsIntroduction.UpdateWidget(skillsIntroductionInfo);
            mantraIntroduction.Hide();
            mixedStudyIntroduction.Hide();
        }

        /// <summary>
        /// 更新心法介紹
        /// </summary>
        public void UpdateMantraIntroduction(MantraIntroductionInfo mantraIntroductionInfo)
        {
            mantraIntroduction.UpdateWidget(mantraIntroductionInfo);
            skillsIntroduction.Hide();
            mixedStudyIntroduction.Hide();
        }

        /// <summary>
        /// 更新融會貫通介紹
        /// </summary>
        /// <param name="mixedStudyIntroductionInfo"></param>
        public void UpdateMixedStudyIntroduction(MixedStudyIntroductionInfo mixedStudyIntroductionInfo)
        {
            mixedStudyIntroduction.UpdateWidget(mixedStudyIntroductionInfo);
            skillsIntroduction.Hide();
            mantraIntroduction.Hide();
        }


        /// <summary>
        /// 當書本按鈕被按下時
        /// </summary>
        public void OnBookBtnPressed() => controller.OpenConfirmWindow();

        /// <summary>
        /// 開啟是否確認歸還對話視窗
        /// </summary>
        public void OpenConfirmWindow(string message) => UI.OpenMessageWindow(message, ConfirmWindow_OnResult, false);
        
        public void OnReading(string movie_id)
        {
            onReading?.Invoke(movie_id);
        }

        private void ConfirmWindow_OnResult(bool result)
        {
            if (result)
            {
                controller.ConfirmReading();

                // Cleared before Hide, so a confirmed reading closes the panel without running the
                // hide callback.
                OnUIHide = null;
                Hide();
            }
        }

        public void OpenConditionFailWindow(string message) => UI.OpenMessageWindow(message);

        #endregion

        #region Protected Method

        /// <summary>
        /// Cancel closes the panel and returns before the base handler. All other keys go to the
        /// base.
        /// </summary>
        public override void OnKeyDown(Key key)
        {
            switch (key)
            {
                case Key.Cancel:
                    Hide();
                    return;
            }
            base.OnKeyDown(key);
        }

        #endregion
    }
}
