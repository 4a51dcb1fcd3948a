/*
 * Elective selection screen. It owns the tab strip, the course list and the introduction panel,
 * and forwards their events to a CtrlElective created on the first Show. The controller calls back
 * into UpdateCourse and UpdateCourseIntroduction with fresh data. Show runs controller.OnShow and
 * then selects tab 0, which flows through UpdateCourses, UpdateCourse and the row and introduction
 * updates. Hide undoes the camera and input changes, then fires continuationTalk and OnUIHide once
 * each and clears them.
 */
using Fenratro.Controller;
using UnityEngine;

namespace Fenratro.UI
{
    public class UIElective : UIForm
    {
        public System.Action continuationTalk;
        [SerializeField] private WGTab tab = null;
        [SerializeField] private WGTabScroll course = null;
        [SerializeField] private WGCourseIntroduction courseIntroduction = null;

        private CtrlElective controller;

        protected override void Awake()
        {
            base.Awake();
            // Makes the course list the selectable target for input navigation.
            SetInputSelectable(course.Selectable);
        }

        public override void Show()
        {
            if (controller == null)
            {
                controller = new CtrlElective(this);
            }
            Game.FSM.SendEvent("UI");
            Game.MainCamera.Blur(false, 0.5f);
            Input?.Push(this);
            base.Show();
            tab.Show();
            controller.OnShow();
            // Must come after controller.OnShow, because selecting a tab reads the per-grade lists
            // that OnShow fills.
            tab.IsOn(0);
        }

        /// <summary>
        /// Has an effect only once the controller exists, that is, after the first Show.
        /// </summary>
        public void SetIsViewMode(bool _isViewMode)
        {
            if (controller != null)
               controller.IsViewMode = _isViewMode;
        }

        public override void Hide()
        {
            tab.Hide();
            base.Hide();
            // UI_END is sent only in view mode.
            if (controller.IsViewMode)
            {
                Game.FSM.SendEvent("UI_END");
            }
            Game.MainCamera.Blur(true, 0.1f);
            Input?.Pop(this);

            // Invoked and then cleared, so a continuation set once runs at most once.
            continuationTalk?.Invoke();
            continuationTalk = null;

            OnUIHide?.Invoke();
            OnUIHide = null;
        }

        public void SetContinuationTalk(System.Action talk = null) => continuationTalk = talk;

        public void HideTabBtn(int index) => tab.HideTabBtn(index);

        public void OnTabBtnIsOn(int index, bool isOn)
        {
            if (isOn)
                controller.UpdateCourses(index);
        }

        public void UpdateCourse(int dataCount, bool isReset)
        {
            course.UpdateWidget(dataCount, isReset);

            // Runs between the list refresh and selecting the first row, so the introduction can
            // be redrawn for row 0.
            controller.SetFirstSelect();

            course.IsOn(0);
        }

        public void OnCourseBtnUpdated(IScrollItme item) => controller.UpdateCourseBtn(item);

        public void UpdateCourseIntroduction(CourseIntroductionInfo courseIntroductionInfo)
            => courseIntroduction.UpdateWidget(courseIntroductionInfo);

        public void OpenConfirmWindow(string message)
            => this.UI.OpenMessageWindow(message, ConfirmWindow_OnResult, false);

        private void ConfirmWindow_OnResult(bool result)
        {
            if (result)
            {
                controller.ConfirmElective();
                // Hide runs right after the choice is recorded, so it also fires and clears
                // continuationTalk.
                Hide();

                continuationTalk?.Invoke();
            }
        }

        /// <summary>
        /// Passes no result callback, so this window only informs the player.
        /// </summary>
        public void OpenConditionFailWindow(string message)
            => this.UI.OpenMessageWindow(message, null, true);

        public void OnCourseBtnIsOn(int index, bool isOn)
        {
            if (isOn)
                controller.UpdateIntroduction(index);
        }

        public void OnCourseBtnPressed() => controller.OpenConfirmWindow();

        public override void OnKeyDown(Key key)
        {
            switch (key)
            {
                // LB and RB move the tab selection left and right.
                case Key.LB:  // Left
                    tab.Selectable.CurrentSelected = tab.Selectable.FindNavigation(Direction.Left);
                    break;

                case Key.RB:  // Right
                    tab.Selectable.CurrentSelected = tab.Selectable.FindNavigation(Direction.Right);
                    break;

                // Cancel closes the screen only in view mode; otherwise it is ignored.
                case Key.Cancel:  // Back
                    if (controller.IsViewMode)
                        Hide();
                    break;

                default:
                    base.OnKeyDown(key);
                    break;
            }
        }

        public void UpdateView(object sender, string name)
        {
        }
    }
}
