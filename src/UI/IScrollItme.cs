/*
 * Scroll list entry with an index and a RectTransform. It updates its widget from arguments and
 * can hide itself.
 */
using UnityEngine;
using System;

namespace Fenratro.UI
{
    public interface IScrollItme
    {
        int Index{ get; set; }
        RectTransform RectTransform { get; }
        void UpdateWidget(params object[] obj);

        void Hide();
    }
}
