/*
 * Inventory form that shows a scrolling item list, an introduction panel and an empty-state
 * object, backed by a CtrlFormInventory. The controller is created on first Show, and its OnShow
 * runs after the base show. The remaining public methods either redraw parts of the form or pass
 * list events to the controller: item update, selection, press and the use check.
 */
using Fenratro.Controller;
using Fenratro.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.UI
{
    public class UIFormInventory : UIForm
    {
        /// <summary>
        /// roll列表.
        /// </summary>
        [SerializeField]
        protected WGTabScroll props;

        /// <summary>
        /// 背包物品說明.
        /// </summary>
        [SerializeField]
        protected WGPropsIntroduction propsIntroduction;

        /// <summary>
        /// 如果為沒有任何物品時.
        /// </summary>
        [SerializeField]
        private GameObject empty;

        /// <summary>
        /// 控制器.
        /// </summary>
        protected CtrlFormInventory inventoryController;

        protected override void Awake()
        {
            base.Awake();
            SetInputSelectable(props.Selectable);
        }

        public override void Show()
        {
            // A subclass that assigns its own controller before calling base.Show keeps it, since
            // one is created only when the field is null.
            if (inventoryController == null)
            {
                inventoryController = new CtrlFormInventory(this);
            }
            base.Show();
            inventoryController.OnShow();
        }

        /// <summary>
        /// Rebuilds the list with dataCount entries. A zero or negative count shows the empty
        /// object when one is assigned. Otherwise the empty object is hidden and the first entry is
        /// switched on.
        /// </summary>
        public void UpdateProps(int dataCount)
        {
            props.UpdateWidget(dataCount, false);

            if (dataCount <= 0)
            {
                if (empty != null)
                    empty?.SetActive(true);
            }
            else
            {
                if (empty != null)
                    empty?.SetActive(false);

                props.IsOn(0);
            }
        }

        /// <summary>
        /// 更新WGPropsBtn資訊.
        /// </summary>
        /// <param name="item">位置</param>
        public void OnPropsBtnUpdated(IScrollItme item)
            => inventoryController.UpdatePropsBtn(item);

        /// <summary>
        /// 更新說明.
        /// </summary>
        /// <param name="propsIntroductionInfo"></param>
        public void UpdatePropsIntroduction(PropsIntroductionInfo propsIntroductionInfo)
            => propsIntroduction.UpdateWidget(propsIntroductionInfo);

        /// <summary>
        /// 要顯示的說明.
        /// </summary>
        /// <param name="index">位置</param>
        public void OnPropsBtnIsOn(int index, bool isOn)
        {
            // Only switching an entry on redraws the introduction; switching one off does nothing.
            if (isOn)
                inventoryController.UpdateIntroduction(index);
        }

        /// <summary>
        /// 改為執行使用道具.
        /// </summary>
        public void OnPropsBtnPressed() => inventoryController.CheckPropsCondition();

        /// <summary>
        /// 是否可使用道具.
        /// </summary>
        /// <param name="id"></param>
        public virtual void OnConfirmUseProps(string id = "")
        {

        }

        /// <summary>
        /// 開啟視窗，如果沒有符合條件的話.
        /// </summary>
        /// <param name="message"></param>
        public void OpenConditionFailWindow(string message) => this.UI.OpenMessageWindow(message, null, true);
    }
}
