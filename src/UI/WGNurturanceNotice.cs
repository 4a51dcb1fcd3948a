/*
 * Notice marker that is shown with either a new mark or a plain mark, and hidden by deactivating
 * the whole object.
 */
using Fenratro;
using Fenratro.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.UI
{
    public class WGNurturanceNotice : UIWidget
    {
        public GameObject NoticeNew;
        public GameObject NoticeMark;



        /// <summary>
        /// 顯示溫養視窗提示
        /// </summary>
        /// <param name="isNew">是否為新提示</param>
        public void ShowNotice(bool isNew)
        {
            gameObject.SetActive(true);
            // After each call exactly one of the two markers is active.
            if (isNew)
            {
                NoticeNew.SetActive(true);
                NoticeMark.SetActive(false);
            }
            else
            {
                NoticeNew.SetActive(false);
                NoticeMark.SetActive(true);
            }
        }

        /// <summary>
        /// 關閉溫養視窗提示
        /// </summary>
        public void HideNotice()
        {
            gameObject.SetActive(false);
        }
    }
}
