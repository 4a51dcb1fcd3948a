/*
 * Shows a studio object with a background texture.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.UI
{
    /// <summary>
    /// 養成介面生成的攝影棚物件: 顯示養成指令的背景圖.
    /// </summary>
    public class NurturanceStudio : MonoBehaviour
    {
        [SerializeField]
        private RawImage background;

        public void ShowNurturanceStudio(Texture texture)
        {
            // The object is activated even when no background image is assigned; only the texture
            // step is skipped.
            gameObject.SetActive(true);
            if (background != null)
                background.texture = texture;
        }
    }
}
