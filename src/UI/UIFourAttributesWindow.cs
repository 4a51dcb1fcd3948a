/*
 * Window for editing the four attributes. View events go to a CtrlFourAttributesWindow, which
 * computes the values and calls the Update methods here to refresh the WGFourAttributes widget. An
 * add or less press applies one step at once. While the button stays held, FixedUpdate repeats the
 * step until release or loss of highlight clears the hold. Show must run before OpenWindow,
 * because the controller is created in Show.
 */
using Fenratro.Controller;
using Fenratro.Data;
using Fenratro.UI;
using UnityEngine;

namespace Fenratro.UI
{
    public class UIFourAttributesWindow : UICommonWindow
    {
        [SerializeField] private WGFourAttributes fourAttributes;

        private CtrlFourAttributesWindow controller;

        #region 长按处理

        /// <summary>
        /// 检测长按
        /// </summary>
        private bool isDown = false;

        /// <summary>
        /// Seconds the button has been held, summed in fixed steps and reset to 0 on release or
        /// unhighlight.
        /// </summary>
        private float heldTime;

        #endregion

        public override void Show()
        {
            // The controller is created once and reused on later shows.
            if (controller == null)
            {
                controller = new CtrlFourAttributesWindow(this);
            }
            base.Show();
        }

        public override void OpenWindow(params object[] obj)
        {
            base.OpenWindow(obj);
            // The first argument is the group id; a non-string value reaches the controller as
            // null.
            string groupId = obj[0] as string;
            controller.SetFourAttributes(groupId);
        }

        public void UpdateFourAttributes(FourAttributesInfo info) => fourAttributes.UpdateWidget(info);

        public void UpdateStr(string str, string point)
        {
            fourAttributes.UpdateStr(str);
        }

        public void UpdateVit(string vit, string point)
        {
            fourAttributes.UpdateVit(vit);
        }

        public void UpdateDex(string dex, string point)
        {
            fourAttributes.UpdateDex(dex);
        }

        public void UpdateSpr(string spr, string point)
        {
            fourAttributes.UpdateSpr(spr);
        }

        public void UpdateDescription(string descrtiption) => fourAttributes.UpdateDescription(descrtiption);

        public override void OnConfirmBtnPressed()
        {
            // The result is stored through the controller before the base window handles the
            // confirm.
            controller.SetFourAttributeResult();
            base.OnConfirmBtnPressed();
        }

        #region Edit 接口

        public void OnStrHighlighted() => controller.SetStrDescription();

        public void OnVitHighlighted() => controller.SetVitDescription();

        public void OnDexHighlighted() => controller.SetDexDescription();
        public void OnSprHighlighted() => controller.SetSprDescription();

        public void OnFourAttributesUnHighlighted()
        {
            isDown = false;
            heldTime = 0;
            fourAttributes.UpdateDescription(string.Empty);
        }

        /// <summary>
        /// Each press applies one step at once and starts a hold; true adds and false subtracts for
        /// the matching attribute.
        /// </summary>
        public void OnStrAddBtnPressed()
        {
            isDown = true;
            controller.CalculateStr(true);
        }

        public void OnVitAddBtnPressed()
        {
            controller.CalculateVit(true);
            isDown = true;
        }

        public void OnDexAddBtnPressed()
        {
            controller.CalculateDex(true);
            isDown = true;
        }

        public void OnSprAddBtnPressed()
        {
            controller.CalculateSpr(true);
            isDown = true;
        }

        public void OnStrLessBtnPressed()
        {
            controller.CalculateStr(false);
            isDown = true;
        }

        public void OnVitLessBtnPressed()
        {
            controller.CalculateVit(false);
            isDown = true;
        }

        public void OnDexLessBtnPressed()
        {
            controller.CalculateDex(false);
            isDown = true;
        }
        public void OnSprLessBtnPressed()
        {
            controller.CalculateSpr(false);
            isDown = true;
        }

        public void OnFourAttributesReleased()
        {
            isDown = false;
            heldTime = 0;
        }

        private void FixedUpdate()
        {
            if (isDown)
            {
                heldTime += Time.fixedDeltaTime;
                // After more than one second held, the step repeats on every fixed update; at a
                // 0.02 s step that is about fifty repeats per second.
                if (heldTime > 1.0f)
                {
                    controller.ExecuteCalculate();
                }
            }
        }

        public override void OnKeyDown(Key key)
        {
            switch (key)
            {
                case Key.Submit:
                    // Submit is forwarded to Selectable before the base window sees the key; other
                    // keys go only to the base.
                    Selectable.OnKeyDown(key);
                    break;
                default:
                    break;
            }
            base.OnKeyDown(key);
        }

        public override void OnKeyUp(Key key)
        {
            switch (key)
            {
                case Key.Submit:
                    // Releasing Submit ends a hold that a submit press started.
                    OnFourAttributesReleased();
                    break;
                default:
                    break;
            }
            base.OnKeyUp(key);
        }

        #endregion
    }
}
