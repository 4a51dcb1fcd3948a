/*
 * Builds the floating hint shown above the player while an interactive object is targeted.
 * OnTargetChanged stores an anchor point and sends two lines of text to the view.
 * GetScreenPosition turns that stored point into screen coordinates, so it gives a meaningful
 * position only after OnTargetChanged has run.
 */
using Artemis;
using Fenratro;
using Fenratro.Controller;
using Fenratro.Data;
using Fenratro.UI;
using Fenratro.Features;
using Fenratro.Features.Wearing;
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Fenratro.UI
{
    public class CtrlTarget
    {
        /// <summary>
        /// The click type number is padded to three digits, so click type 3 gives the id 02004003.
        /// </summary>
        const string stringId = "02004{0:000}";
        Vector3 worldPosition;
        UITarget View;

        public CtrlTarget(UITarget view)
        {
            View = view;
        }

        /// <summary>
        /// 按下Q/X時, 要更新UITarget的顯示資訊
        /// </summary>
        /// <param name="info">被選取物件的資訊</param>
        public void OnTargetChanged(InteractiveInfo info)
        {

            Entity entity = Game.EntityManager.GetPlayerEntity();
            AvatarComponent avataer = entity.GetComponent<AvatarComponent>();
            // The anchor sits half a unit above the player's head renderer.
            worldPosition = avataer[RendererType.head].transform.position;
            worldPosition.y += 0.5f;
            ClickType clickType = info.ClickType;
            string id = string.Format(stringId, (int)clickType);
            string text = Game.Data.Get<StringTable>(id)?.Text;//按Q/X時 上方的text
            string remarks = info.Remarks;//按Q/X時 下方的text
            // The top line is the string text for the click type, which is null if that entry is
            // missing; the bottom line is the target's remarks.
            View.UpdateView(new string[2] { text, remarks }, string.Empty);
        }


        /// <summary>
        /// 取得UItarget在螢幕上的位置
        /// </summary>
        /// <returns>回傳要呈現UITarget的位置</returns>
        public Vector3 GetScreenPosition()
        {
            // Without a main camera the error is logged and the origin is returned.
            if (Game.MainCamera == null)
            {
                Debug.LogError("沒有攝影機, 你跟我開玩笑??????");
                return Vector3.zero;
            }

            return Game.MainCamera.Camera.WorldToScreenPoint(worldPosition);
        }
    }
}
