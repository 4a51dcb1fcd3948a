/*
 * Menu for picking one of five elements, numbered 1 to 5. SetOriginElement records the unit's
 * current element, disables that element's navigation entry and leaves only its animator in
 * disableList enabled. Hover shows a tip and plays a hover trigger, and ignores the origin
 * element. A click stores select_element, plays a click trigger and locks keyboard input.
 * CloseAttributeList passes select_element to the callback and then hides after a short delay.
 * Show pushes the menu onto the input stack and Hide pops it. Cancel hides the menu and then runs
 * the cancel callback.
 */
using Fenratro.Battle;
using Fenratro.Data;
using Fenratro.Controller;

using System.Collections.Generic;
using UnityEngine;
using System;

namespace Fenratro.UI
{
    /// <summary>
    /// 属性选择大菜单
    /// </summary>
    public class UIAttributeList:UIForm
    {
        #region Property
        /// <summary>
        /// Holds 1 to 5 once set. At 0, SetOriginElement has no earlier navigation entry to enable
        /// again.
        /// </summary>
        private int origin_element=0;

        /// <summary>
        /// Only OnElementClick sets this, and it keeps its value across openings, so
        /// CloseAttributeList reports whatever was clicked last.
        /// </summary>
        private int select_element = 0;

        /// <summary>
        /// 面板是否可控制
        /// </summary>
        bool is_ui_animation = false;

        public UIDynamic UIDynamic;

        /// <summary>
        /// 输入控制器
        /// </summary>
        public InputSelectable InputSelectable;

        /// <summary>
        /// 御灵信息
        /// </summary>
        public WGAbilityInfo abilityInfo;

        /// <summary>
        /// Checked in OnKeyDown so that keys are ignored while the opening animation plays.
        /// </summary>
        [SerializeField]
        private Animator UIAnimator = null;

        /// <summary>
        /// Entries 0 to 4 belong to elements 1 to 5. Only the origin element's animator is left
        /// enabled.
        /// </summary>
        [SerializeField]
        private List<Animator> disableList = null;

        Action<int> OnElementSelect;

        Action OnCancel;
        #endregion

        #region Unity Method
        #endregion

        #region Public Method

        /// <summary>
        /// 显示主页面
        /// </summary>
        public override void Show()
        {
            base.Show();
            // Clears the lock set by a click during the previous opening, so keys work again.
            is_ui_animation = false;
            // 推入輸入堆疊
            Input.Push(this);
        }

        /// <summary>
        /// 關閉界面
        /// </summary>
        public override void Hide()
        {
            abilityInfo.Hide();
            base.Hide();
            Input.Pop(this);
        }

        /// <summary>
        /// 設置初始屬性
        /// </summary>
        /// <param name="_element"></param>
        /// <param name="_callback"></param>
        public void SetOriginElement(int _element, Action<int> _callback,Action _oncancel)
        {
            // The previous origin's entry is enabled again before the new one is disabled, so only
            // one entry is ever off. For example, origin 2 followed by SetOriginElement(4) enables
            // entry 1 and disables entry 3.
            if (origin_element > 0)
                InputSelectable.InputNavigations[origin_element - 1].enabled = true;
            origin_element = _element;

            foreach(var anim in disableList)
            {
                anim.enabled = false;
            }

            // Same as enabling disableList[origin_element - 1] for 1 to 5. Any other value leaves
            // every animator disabled.
            switch (origin_element)
            {
                case 1:
                    disableList[0].enabled = true;
                    break;
                case 2:
                    disableList[1].enabled = true;
                    break;
                case 3:
                    disableList[2].enabled = true;
                    break;
                case 4:
                    disableList[3].enabled = true;
                    break;
                case 5:
                    disableList[4].enabled = true;
                    break;
            }

            int arry_index = 0;
            // Converts the 1-based element to the 0-based navigation index. Element 3, for
            // example, disables InputNavigations[2].
            arry_index = _element = _element - 1;
            InputSelectable.InputNavigations[arry_index].enabled = false;

            //刷选值回调  这个系统几乎不用
            OnElementSelect = _callback;
            OnCancel = _oncancel;
        }

        /// <summary>
        /// 具体置焦
        /// </summary>
        /// <param name="_element"></param>
        public void OnElementHover(int _element)
        {
            // Hovering the current element shows no tip and fires no trigger.
            if (origin_element == _element) return;

            List<TipInfo> tips = new List<TipInfo>();
            string id = string.Empty;
            switch (_element)
            {
                case 1:
                    id = "SecondaryInterface1208";
                    UIDynamic.SetTrigger("GoldHover");
                    break;
                case 2:
                    id = "SecondaryInterface1209";
                    UIDynamic.SetTrigger("TreeHover");
                    break;
                case 3:
                    id = "SecondaryInterface1210";
                    UIDynamic.SetTrigger("WaterHover");
                    break;
                case 4:
                    id = "SecondaryInterface1211";
                    UIDynamic.SetTrigger("FireHover");
                    break;
                case 5:
                    id = "SecondaryInterface1212";
                    UIDynamic.SetTrigger("EarthHover");
                    break;
            }
            var stringTable = Game.Data.Get<StringTable>(id);

            // The tip is built and shown only when the string table returned an entry.
            if (stringTable != null)
            {
                TipInfo tipInfo = abilityInfo.CreateTipInfo(WGTip.TipType.Context,
                    stringTable.Text, "");

                tips.Add(tipInfo);

                abilityInfo.ShowTip(tips);
            }
        }

        /// <summary>
        /// 菜单选择
        /// </summary>
        /// <param name="_element"></param>
        public void OnElementClick(int _element)
        {
            // Clicking the current element is ignored, so select_element keeps its earlier value.
            if (origin_element == _element) return;
            //标记选中的元素属性
            select_element = _element;

            // Turns off the origin element's animator before the click animation starts.
            int index = origin_element - 1;
            disableList[index].enabled = false;

            switch (_element)
            {
                case 1:
                    UIDynamic.SetTrigger("GoldClick");
                    break;
                case 2:
                    UIDynamic.SetTrigger("TreeClick");
                    break;
                case 3:
                    UIDynamic.SetTrigger("WaterClick");
                    break;
                case 4:
                    UIDynamic.SetTrigger("FireClick");
                    break;
                case 5:
                    UIDynamic.SetTrigger("EarthClick");
                    break;
            }

            // From here, OnKeyDown ignores all keys until Show runs again.
            is_ui_animation = true;
        }

        /// <summary>
        /// 关闭界面
        /// </summary>
        public void CloseAttributeList()
        {
            //回调选中值
            OnElementSelect?.Invoke(select_element);

            // The callback runs first with the stored choice. DelayHide is async void, so this
            // method returns before the menu actually hides.
            DelayHide();
        }

        /// <summary>
        /// 延迟关闭界面
        /// </summary>
        public async void DelayHide()
        {
            await 0.1f;

            Hide();
        }
        #endregion
        #region Protected Method
        /*用OnKeyDown 来实现上下选择的时候不会有键盘冲突*/
        public override void OnKeyDown(Key key)
        {
            // Input is dropped during a click animation and while layer 0 is in the
            // "Battle_Att_Choose_Open" state.
            if (is_ui_animation) return;
            if (UIAnimator.GetCurrentAnimatorStateInfo(0).IsName("Battle_Att_Choose_Open")) return;
            // Base key handling runs before the Cancel check.
            base.OnKeyDown(key);
            switch (key)
            {
                case Key.Cancel:
                    // Hide runs first, so the menu is already popped from the input stack when
                    // OnCancel is invoked.
                    Hide();
                    OnCancel?.Invoke();
                    return;
            }
        }

        #endregion
    }
}
