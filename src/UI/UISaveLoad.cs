/*
 * Save/load screen that owns the view while a CtrlSaveLoad, created on the first Show, decides
 * what to show. Show sends "UI" to the state machine, hides the battle UI when in battle, hides
 * the resident UI, pushes input, selects the first slot and blurs the camera; Hide undoes these in
 * turn and fires OnUIHide once. The controller calls back into UpdateTitle and the UpdateSaveLoad
 * overloads, while tab and slot events are forwarded to the controller. A save or load is
 * committed only after a message window returns true.
 */
using UnityEngine;
using Fenratro.Controller;
using Fenratro.Components;
using Fenratro.FSM.Battle;

namespace Fenratro.UI
{
    public class UISaveLoad : UIForm
    {
        [SerializeField] private WGText title = null;
        [SerializeField] private WGTab tab = null;
        [SerializeField] private WGTabScroll saveload = null;

        private CtrlSaveLoad controller;
        private GameCamera camera;

        public System.Action OnEnterMain;

        protected override void Awake()
        {
            base.Awake();
        }
        public override void Show()
        {
            // The controller is kept across shows, so SetSaveLoad and the button handlers require
            // Show to have run at least once, or they hit a null controller.
            if (controller == null)
            {
                controller = new CtrlSaveLoad(this);
            }

            Game.FSM.SendEvent("UI");

            // The battle UI is hidden here and reopened in Hide when the state is still InBattle.
            if (Game.FSM.enabledState.stateName == "InBattle") UI.Hide<UIBattle>();
            UI.HideResidentUI();
            Input?.Push(this);
            base.Show();

            SetInputSelectable(saveload.Selectable);
            saveload.Selectable.SetFirstSelected();

            // When Game.MainCamera is unset, a GameCamera is located in the scene and blurred
            // instead; Hide uses the same fallback to remove the blur.
            if (Game.MainCamera != null) Game.MainCamera.Blur();
            else
            {
                camera = FindObjectOfType<GameCamera>();
                camera.Mode = camera.Mode;
                camera.Blur();
            }
        }
        public override void Hide()
        {
            if (Game.MainCamera != null) Game.MainCamera.Blur(true);
            else
            {
                camera = FindObjectOfType<GameCamera>();
                camera.Mode = camera.Mode;
                camera.Blur(true);
            }

            // The tab is hidden on every close, so the next open starts without it until
            // UpdateSaveLoad shows it for load mode.
            tab.Hide();
            base.Hide();
            // "UI_END" is sent before input is popped and the state-dependent UI is reopened.
            Game.FSM.SendEvent("UI_END");

            Input?.Pop(this);

            if (Game.FSM.enabledState != null)
            {
                // The resident UI is reopened only in the nurturance state.
                if (Game.FSM.enabledState.stateName == "InNurturance" && Game.FSM.enabledState.stateName != "InGame") UI.OpenResidentUI();
                if (Game.FSM.enabledState.stateName == "InBattle") UI.Open<UIBattle>();
            }

            OnUIHide?.Invoke();
            // Cleared after invoking so a handler runs for one hide only.
            OnUIHide = null;
        }
        public void ShowBlur()
        {
            // Both blur helpers act only on Game.MainCamera and do nothing when it is unset,
            // unlike Show and Hide.
            if (Game.MainCamera != null) Game.MainCamera.Blur(false, 0f);
        }
        public void HideBlur()
        {
            if (Game.MainCamera != null) Game.MainCamera.Blur(true, 0f);
        }
        public override void OnKeyDown(Key key)
        {
            switch (key)
            {
                // LT and RT step the tab selection left or right while the tab is visible; in save
                // mode the tab is hidden and the keys go to the base handler.
                case Key.LT:
                    if (tab.isActiveAndEnabled)
                    {
                        tab.Selectable.CurrentSelected = tab.Selectable.FindNavigation(Direction.Left);
                    }
                    else base.OnKeyDown(key);
                    break;
                case Key.RT:
                    if (tab.isActiveAndEnabled)
                    {
                        tab.Selectable.CurrentSelected = tab.Selectable.FindNavigation(Direction.Right);
                    }
                    else base.OnKeyDown(key);
                    break;
                case Key.Cancel:
                    // Hide runs before OnEnterMain, so the screen is closed and input popped
                    // before the callback acts.
                    Hide();
                    OnEnterMain?.Invoke();
                    break;
                default:
                    base.OnKeyDown(key);
                    break;
            }
        }


        public void UpdateTitle(string text)
        {
            title.Text = text;
        }

        /// <summary> 讀取或儲存後更新視窗 </summary>
        public void UpdateSaveLoad()
        {
            // Save mode hides the tabs and loads page 0 directly; load mode shows the tabs and
            // turns on tab 0, leaving page loading to OnTabBtnIsOn.
            if (controller.isSave)
            {
                tab.Hide();
                controller.UpdateSaveLoad(0);
            }
            else
            {
                tab.Show();
                tab.IsOn(0);
            }
        }

        /// <summary> 頁籤按鈕 </summary>
        public void OnTabBtnIsOn(int index, bool isOn)
        {
            // Only the tab being switched on loads a page, so the matching off event of the
            // previous tab is ignored.
            if (isOn) controller.UpdateSaveLoad(index);
        }
        public void SetSaveLoad(bool isSave = true)
        {
            controller.OnShow(isSave);
        }
        public void UpdateSaveLoad(int dataCount, bool isReset, bool reExecute = true)
        {
            saveload.gameObject.SetActive(true);
            saveload.UpdateWidget(dataCount, isReset);
            // A reset moves the selection back to the first slot; reExecute then re-runs the
            // on-handler for the current slot so the controller sees the selection again.
            if (isReset)
            {
                saveload.IsOn(0);
            }
            if (reExecute)
            {
                saveload.ExecuteTabIsOn();
            }
        }
        public void OnSaveLoadUpdated(IScrollItme item) => controller.UpdateSaveLoadBtn(item);
        public void OnSaveLoadBtnIsOn(int index, bool isOn)
        {
            // Only a slot turning on updates the chosen save index.
            if (isOn) controller.UpdateSelectSaveIndex(index);
        }
        public void OnSaveLoadBtnPressed() => controller.ExecuteSaveLoad();

        public void OpenConfirmWindow(string message) => UI.OpenMessageWindow(message, ConfirmWindow_OnResult, false);

        private void ConfirmWindow_OnResult(bool result)
        {
            if (result)
            {
                // When confirmed during battle, the battle state machine is told to end the battle
                // before the controller carries out the save or load; a false result does nothing.
                if (Game.FSM.enabledState.stateName == "InBattle")
                {
                    Fenratro.FSM.Battle.EndBattleEventArgs arg = new Fenratro.FSM.Battle.EndBattleEventArgs();
                    Game.BattleStateMachine.SendEvent("ENDBATTLE",arg);
                }
                controller.ConfirmSaveLoad();
            }
        }

    }
}
