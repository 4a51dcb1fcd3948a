/*
 * Window for picking a martial art from a scroll list, created with its controller on first Show
 * and reporting the outcome through a one-shot callback. OpenWindow passes the list data to the
 * controller and stores the callback; ExecuteResult invokes it and then closes, and the Cancel key
 * reports false.
 */
using System;

using UnityEngine;

using Fenratro.Controller;
using Fenratro.Data;
using Fenratro.Utility;
using DG.Tweening;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Fenratro.UI
{
    /// <summary>
    /// 武學修習視窗
    /// </summary>
    public class UIMartialArtsWindow : UIFormMartialArts
    {
        [SerializeField]
        private WGTabScroll martialArts = null;

        /// <summary>
        /// Hides the base member with a typed view of the same controller object.
        /// </summary>
        protected new CtrlMartialArtsWindow controller
        {
            get { return base.controller as CtrlMartialArtsWindow; }
            set { base.controller = value; }
        }
        private event Action<bool> onResult;

        protected override void Awake()
        {
            base.Awake();
            SetInputSelectable(martialArts.Selectable);
        }

        /// <summary>
        /// The controller only exists after the first Show, so OpenWindow relies on Show having
        /// run. The window is pushed onto Input here and popped again in Close.
        /// </summary>
        public override void Show()
        {
            if(this.controller == null)
            {
                this.controller = new CtrlMartialArtsWindow(this);
            }
            base.Show();
            Input?.Push(this);
        }

        public override void Close()
        {
            // Dropping the callback here means a close without ExecuteResult reports nothing.
            this.onResult = null;
            base.Close();
            Input?.Pop(this);
        }

        /// <summary>
        /// MartialArtsWindowType 可以透過把所需的MartialArts參數傳到此Function上以開啟此視窗。
        /// </summary>
        public void OpenWindow(MartialArtsWindowInfo martialArtsWindowInfo, Action<bool> onResult = null)
        {
            controller.SetSortMartialArts(martialArtsWindowInfo);
            this.onResult = onResult;
        }

        /// <summary>
        /// Refreshes the scroll for dataCount rows and selects the first row.
        /// </summary>
        public void UpdateMartialArts(int dataCount)
        {
            martialArts.UpdateWidget(dataCount, false);
            martialArts.IsOn(0);
        }

        #region MartialArts Scroll

        public void OnMartialArtsBtnUpdated(IScrollItme item) => controller.UpdatemartialArtsBtn(item);

        public void OnMartialArtsBtnIsOn(int index, bool isOn)
        {
            if (isOn)
                controller.UpdateIntroduction(index);
        }

        public void OnMartialArtsBtnPressed() => controller.ChangeMartialArts();

        #endregion MartialArts Scroll

        public void ExecuteResult(bool result)
        {
            // The callback runs before Close clears it.
            onResult?.Invoke(result);
            Close();
        }

        public override void OnKeyDown(Key key)
        {
            if(key == Key.Cancel)
            {
                ExecuteResult(false);
                return;
            }
            base.OnKeyDown(key);
        }
    }
}
