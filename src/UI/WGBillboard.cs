/*
 * Floating billboard that can show text, a sprite or a typed number through three child
 * billboards. Each SetBillBoard overload activates the object, hands the content to the matching
 * child and sets Used. ResetBillboard resets all three children, deactivates the object and clears
 * Used. Used therefore tells callers whether the billboard is currently showing something.
 */
using Fenratro.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.UI
{
    public class WGBillboard : UIWidget
    {
        /// <summary>
        /// 文字字板.
        /// </summary>
        public WGTextBillboard textBillboard;

        /// <summary>
        /// 圖片字板.
        /// </summary>
        public WGImageBillBoard spriteBillBoard;

        /// <summary>
        /// 數字字板.
        /// </summary>
        public WGNumberBillboard numberBillboard;

        /// <summary>
        /// 數字的移動值.
        /// </summary>
        public AnimationCurve[] curves;

        /// <summary>
        /// 是否使用.
        /// </summary>
        public bool Used = false;

        /// <summary>
        /// 設定文字字板.
        /// </summary>
        public void SetBillBoard(string text)
        {
            gameObject.SetActive(true);
            textBillboard.SetBillBoard(text);
            Used = true;
        }

        /// <summary>
        /// Sprite version of the text overload; only the sprite child is filled.
        /// </summary>
        public void SetBillBoard(Sprite sprite)
        {
            this.gameObject.SetActive(true);
            spriteBillBoard.SetBillBoard(sprite);
            Used = true;
        }

        /// <summary>
        /// 設定數字字板.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="number"></param>
        public void SetBillBoard(NumberType type, int number)
        {
            gameObject.SetActive(true);
            numberBillboard.SetBillBoard(type, number);
            Used = true;
        }

        /// <summary>
        /// 重設效果.
        /// </summary>
        public void ResetBillboard()
        {
            // All three children are reset whichever one was set.
            textBillboard.ResetBillboard();
            spriteBillBoard.ResetBillboard();
            numberBillboard.ResetBillboard();
            gameObject.SetActive(false);
            Used = false;
        }
    }
}
