/*
 * Draggable marker for one animation event node on an editor time bar. Clicking passes the node to
 * OnNodeClick. Dragging moves the marker horizontally within the bar and passes the new x to
 * OnNodeDrag. SetEventNode places and labels the marker, and SetColor tints it from a shared
 * palette.
 */
using Fenratro.Animation;
using Fenratro.Controller;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Fenratro.UI
{
    public class WGEventNode : UIWidget, IPointerDownHandler, IDragHandler
    {
        #region Fields
        public UnityEngine.UI.Button Btn;
        public AnimatorEventNode node = null;
        public UnityEngine.UI.Image Image;
        public UnityEngine.UI.Text Text;

        /// <summary>
        /// Shared by every node and built once, on the first SetColor call. It holds nine colors,
        /// so valid indices are 0 to 8.
        /// </summary>
        public static List<UnityEngine.Color> ColorList;

        public System.Action<AnimatorEventNode> OnNodeClick;
        public System.Action<float> OnNodeDrag;

        private float levelY = 50f, baseY = 10f;
        private float minX = 0f, maxX = CtrlAnimEffectEditor.MaxTimeBar;
        private int minLevel = 0, maxLevel = 8, level = 5;


        #endregion

        #region Method
        public override void Init(UIController controller)
        {
            base.Init(controller);
        }

        private void initColorLisr()
        {
            if (ColorList != null) return;

            ColorList = new List<UnityEngine.Color>();
            ColorList.Add(Color.white);
            ColorList.Add(Color.green);
            ColorList.Add(Color.red);
            ColorList.Add(Color.black);
            ColorList.Add(Color.yellow);
            ColorList.Add(Color.blue);
            ColorList.Add(Color.magenta);
            ColorList.Add(Color.gray);
            ColorList.Add(Color.cyan);
        }

        public void SetEventNode(AnimatorEventNode node, Vector3 pos)
        {
            this.node = node;
            transform.localPosition = pos;
            // The label is the runtime type name of the event node.
            Text.text = node.GetType().Name;
            gameObject.SetActive(true);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            OnNodeClick?.Invoke(node);
        }

        public void SetColor(int idx)
        {
            initColorLisr();
            Image.color = ColorList[idx];
        }

        public void OnDrag(PointerEventData eventData)
        {
            Vector3 pos = transform.localPosition;
            // x moves by the pointer delta and is clamped between 0 and
            // CtrlAnimEffectEditor.MaxTimeBar, while y and z are kept.
            pos.x = Mathf.Clamp(pos.x + eventData.delta.x, minX, maxX);
            transform.localPosition = pos;
            OnNodeDrag?.Invoke(pos.x);
        }

        public override void Hide()
        {
            base.Hide();
        }
        #endregion
    }

}
