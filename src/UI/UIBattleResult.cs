/*
 * Result panel that shows a victory or defeat caption and raises OnClick on any pointer click on
 * it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Fenratro.UI
{
    public class UIBattleResult : UIForm, IPointerClickHandler
    {
        public System.Action OnClick;
        public Text Text;

        public void SetResult(Fenratro.Data.WinLoseType type)
        {
            // Any value other than Win shows the defeat caption.
            if (type == Fenratro.Data.WinLoseType.Win)
            {
                Text.text = "戰鬥勝利";
            }
            else
            {
                Text.text = "戰鬥失敗";
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            OnClick?.Invoke();
        }
    }
}
