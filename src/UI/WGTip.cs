/*
 * Tooltip made of a fixed pool of WGTitleValue rows found among the children. ShowTip hides every
 * row, then styles and reveals one row per TipInfo in order. SetTipType applies per-type height,
 * offset, colour, alignment and font size. Tips longer than the pool are cut off at the pool size.
 * The Test method fills a random number of rows with sample text for checking layouts in the
 * editor.
 */
using System;
using System.Collections.Generic;
using Fenratro.Features;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Ninject;

namespace Fenratro.UI
{
    public class WGTip : UIWidget
    {
        /// <summary>
        /// Filled once, on the first ResteAll, with child rows including inactive ones; later calls
        /// reuse the cached list.
        /// </summary>
        List<WGTitleValue> Values = null;

        public enum TipType
        {
            VeryBigTitle,
            BigTitle,
            Title,
            TitleValue,
            TitleImportantValue,
            Context,
            TraitContext,
            FacilityContext,
            LevelUP
        }

        #region Tip function
        public void HideTip()
        {
            gameObject.SetActive(false);
        }

        public void ResteAll()
        {
            if (Values == null)
            {
                Values = new List<WGTitleValue>();
                Values.AddRange(GetComponentsInChildren<WGTitleValue>(true));
            }
            for (int i = 0; i < Values.Count; i++)
            {
                Values[i].gameObject.SetActive(false);
            }
        }

        public void ShowTip(List<TipInfo> tipinfos)
        {
            ResteAll();           
            int valuetagg = 0;
            // Rows are consumed in order; when the pool is exhausted the remaining TipInfo entries
            // are dropped.
            for (int i = 0; i < tipinfos.Count; i++)
            {
                if (valuetagg >= Values.Count)
                    break;
                WGTitleValue value = Values[valuetagg];
                TipInfo tipinfo = tipinfos[i];
                SetTipType(value, tipinfo.type, tipinfo.title, tipinfo.value);
                value.gameObject.SetActive(true);
                valuetagg++;
            }
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Colours are written as 0–255 channel values divided by 255f. VeryBigTitle and BigTitle
        /// differ only in title font size, 36 against 26.
        /// </summary>
        public void SetTipType(WGTitleValue titlevalue, TipType type, string title, string value)
        {
            switch (type)
            {
                case TipType.VeryBigTitle:
                    titlevalue.SetHihgt(36);
                    titlevalue.TitleFormat(title, true, Vector2.zero, new Color(242 / 255f, 205 / 255f, 135 / 255f), TextAnchor.MiddleCenter, 36);
                    titlevalue.ValueFromat(value, false, new Vector2(60, 0), Color.white, TextAnchor.MiddleRight, 24);
                    break;
                case TipType.BigTitle:
                    titlevalue.SetHihgt(36);
                    titlevalue.TitleFormat(title, true, Vector2.zero, new Color(242 / 255f, 205 / 255f, 135 / 255f), TextAnchor.MiddleCenter, 26);
                    titlevalue.ValueFromat(value, false, new Vector2(60, 0), Color.white, TextAnchor.MiddleRight, 24);
                    break;
                case TipType.Title:
                    titlevalue.SetHihgt(36);
                    titlevalue.TitleFormat(title, true, Vector2.zero, new Color(196 / 255f, 196 / 255f, 196 / 255f), TextAnchor.MiddleCenter, 24);
                    titlevalue.ValueFromat(value, false, new Vector2(60, 0), Color.white, TextAnchor.MiddleRight, 24);
                    break;
                case TipType.TitleValue:
                    titlevalue.SetHihgt(36);
                    titlevalue.TitleFormat(title, true, new Vector2(15, 0), new Color(255 / 255f, 244 / 255f, 225 / 255f), TextAnchor.MiddleLeft, 24);
                    titlevalue.ValueFromat(value, true, new Vector2(60, 0), Color.white, TextAnchor.MiddleRight, 24);
                    break;
                // The value is drawn larger, at size 28, in its own colour, with the title pushed
                // right by 85.
                case TipType.TitleImportantValue:
                    titlevalue.SetHihgt(36);
                    titlevalue.TitleFormat(title, true, new Vector2(85, 0), new Color(255 / 255f, 244 / 255f, 225 / 255f), TextAnchor.MiddleLeft, 24);
                    titlevalue.ValueFromat(value, true, new Vector2(3, 0), new Color(0, 189 / 255f, 196 / 255f), TextAnchor.MiddleRight, 28);
                    break;
                // Context rows are formatted before the height is set, because the height is read
                // from the title's preferredHeight after the text is assigned; setting it first
                // would measure the old text.
                case TipType.Context:
                    titlevalue.TitleFormat(title, true, new Vector2(0, 0), new Color(255 / 255f, 244 / 255f, 225 / 255f), TextAnchor.MiddleLeft, 24);
                    titlevalue.ValueFromat(value, false, new Vector2(60, 0), Color.white, TextAnchor.MiddleRight, 24);
                    titlevalue.SetHihgt((int)titlevalue.Title.preferredHeight);
                    break;
                case TipType.TraitContext:
                    titlevalue.TitleFormat(title, true, Vector2.zero, new Color(196 / 255f, 196 / 255f, 196 / 255f), TextAnchor.MiddleLeft, 24);
                    titlevalue.ValueFromat(value, false, new Vector2(60, 0), Color.white, TextAnchor.MiddleRight, 24);
                    titlevalue.SetHihgt((int)titlevalue.Title.preferredHeight);
                    break;
                case TipType.FacilityContext:
                    titlevalue.TitleFormat(title, true, new Vector2(0, 0), new Color(255 / 255f, 244 / 255f, 225 / 255f), TextAnchor.MiddleCenter, 24);
                    titlevalue.ValueFromat(value, true, new Vector2(60, 0), Color.white, TextAnchor.MiddleRight, 24);
                    titlevalue.SetHihgt((int)titlevalue.Title.preferredHeight);
                    break;
                case TipType.LevelUP:
                    titlevalue.SetHihgt(36);
                    // LevelUP is the only type passing false for the title flag. Its value uses
                    // its own colour.
                    titlevalue.TitleFormat(title, false, new Vector2(15, 0), new Color(255 / 255f, 244 / 255f, 225 / 255f), TextAnchor.MiddleLeft, 24);
                    titlevalue.ValueFromat(value, true, new Vector2(60, 0), new Color(253 / 255f, 66 / 255f, 13 / 255f), TextAnchor.MiddleRight, 24);
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region Test
        /// <summary>
        /// ContextMenu exposes this in the Unity inspector.
        /// </summary>
        [ContextMenu("test")]
        public void Test()
        {
            gameObject.SetActive(true);           
            ResteAll();
            // The int overload's upper bound is exclusive, so 4 to Values.Count - 1 rows are used
            // and Values[i] stays in range.
            int ranum = UnityEngine.Random.Range(4, Values.Count);
            for (int i = 0; i < ranum; i++)
            {
                // 0 to 8 covers all nine TipType values. TraitContext and FacilityContext get no
                // sample text here.
                var type = (TipType)UnityEngine.Random.Range(0, 9);
                string title = "";
                string value = "";
                switch (type)
                {
                    case TipType.VeryBigTitle:
                        title = "測試超大標題";
                        break;
                    case TipType.BigTitle:
                        title = "測試大標題";
                        break;
                    case TipType.Title:
                        title = "測試標題";
                        break;
                    case TipType.TitleValue:
                        title = "測試數值";
                        value = UnityEngine.Random.Range(0, 9999).ToString();
                        break;
                    case TipType.TitleImportantValue:
                        title = "重要數值";
                        value = UnityEngine.Random.Range(0, 9999).ToString();
                        break;
                    case TipType.Context:
                        title = "這是描述這是描述這是描述這是描述十八這是描述這是描述這是描述這是描三十六這是描述這是描述這是描";
                        break;
                    case TipType.LevelUP:
                        value = "Lv. 1 → Lv. 10";
                        break;
                    default:
                        break;
                }
                SetTipType(Values[i], type, title, value);
                Values[i].gameObject.SetActive(true);
            }
        }
        #endregion
    }
}
