/*
 * Animated value bar that splits a value into segments of barMax units. SetUpValue places the From
 * and To bars for a rise or a fall and picks their colour. When isRun is set it also triggers the
 * animation and starts RunUpValue, which steps the displayed value toward the target.
 * SetCurrentValue clamps the stored value, writes the "value / max" text and colours the bar by
 * how many full segments the value spans. The context menu entries run fixed sample cases.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using Fenratro.Utility;
using UnityEngine;
using Fenratro.Controller;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Fenratro.UI
{
    public partial class WGValueRunBar : UIWidget
    {
        //流动条颜色
        public Color UpColor;
        public Color DownColor;

        /// <summary>
        /// Colour by number of full segments, at index segments − 1. The five entries cover 1 to 5
        /// full segments.
        /// </summary>
        private Color[] valueColor = new Color[]
        {
            new Color(1f,0.9137255f,0.76862746f),
            new Color(1f,0.9372549f,0.28627452f),
            new Color(1f,0.81960785f,0.28627452f),
            new Color(1f,0.7058824f,0.28627452f),
            new Color(1f,0.54901963f,0.28627452f)
        };

        public RectTransform PreValue;
        protected Image PreImage;
        public RectTransform ToValue;
        protected Image ToImage;
        public RectTransform FormValue;
        protected Image FormImage; 
        public WGText display;
        public UIDynamic uidynamic;


        /// <summary>
        /// Segment size. Values wrap by this amount, so 290 shows as 90 within its segment.
        /// </summary>
        private const float barMax = 200f;
        public float runTime = 2f;

        [SerializeField]
        protected RectTransform.Axis axis;
        // 當前值
        protected float value;
        protected float max;
        // 原始距離 / 當前體力距離 
        protected float ratio;
        // 原始長度
        protected float originalSize;

        protected Image ImageFilled = null;

        protected override void Awake()
        {
            // The axis decides whether the bar's length is read from the height or the width of
            // FormValue.
            if(axis == RectTransform.Axis.Vertical)
                originalSize = FormValue.sizeDelta.y;
            else
                originalSize = FormValue.sizeDelta.x;

            PreImage = PreValue.GetComponent<Image>();
            FormImage = FormValue.GetComponent<Image>();
            ToImage = ToValue.GetComponent<Image>();
        }


        public void SetUpValue(float current, float afteradd, bool isRun)
        {
            //down
            if ((afteradd <= current))
            {
                // Compares the stored field, not current. Example: stored 290 and afteradd 90
                // differ by 200, so From starts at 0.
                if(value - afteradd >= barMax)
                    SetFromValue(0);
                else
                    SetFromValue(afteradd);

                // Example: current 290 gives a To length of 90.
                SetToValue(current % barMax);
                ToImage.color = DownColor;
                if (isRun)
                    uidynamic.SetTrigger("ValueDown");
            }
            //up
            else
            {
                SetFromValue(current);
                CalculateUpValueBar(current, afteradd);
                ToImage.color = UpColor;
                if (isRun)
                    uidynamic.SetTrigger("ValueUp");
            }
            if(isRun)
                StartCoroutine(RunUpValue(current, afteradd, runTime));
        }

        protected IEnumerator RunUpValue(float current, float afteradd, float time)
        {
            float new_value = afteradd;
            // The target is capped at max but is not floored at 0.
            if (new_value > max)
            {
                new_value = max;
            }
            yield return new WaitForSeconds(0.3f);
            // Ten steps of 0.1 with 0.2 s waits between them. The final call afterwards sets the
            // exact target whatever float rounding does to the step sum.
            for (float increasePer = 0.1f; increasePer <= 1f; increasePer += 0.1f)
            {
                var value = Mathf.Lerp(current, new_value, increasePer);
                SetCurrentValue(value);
                yield return new WaitForSeconds(0.2f);
            }
            SetCurrentValue(new_value);
            yield return new WaitForSeconds(0.3f);
        }

        public void SetCurrentValue(float value)
        {
            // Only the stored field is clamped; the lines below read the parameter as passed.
            this.value = Mathf.Clamp(value, 0, max);
            // Example: 490 gives 2 full segments and a remainder of 90, so the Pre bar shows and
            // FormImage takes valueColor[1].
            int currentGroup = (int)(value / barMax);
            //剩余体力
            float remainder = value % barMax;
            //最终值
            float realValue = remainder * ratio * originalSize;
            display.Text = $"{value} /  {max}";
            int realValueIndex = currentGroup - 1;
            if (realValueIndex < 0)
            {
                PreImage.gameObject.SetActive(false);
            }
            else
            {
                PreImage.gameObject.SetActive(true);
                FormImage.color = valueColor[realValueIndex];
            }
        }

        public void CalculateUpValueBar(float current, float afteradd)
        {
            // Example: 290 to 490 gives 90 + 200 = 290, which exceeds 200, so To is drawn full.
            // For 50 to 90, 50 + 40 = 90.
            float currentBar = current % barMax;
            float valueBar = afteradd - current;
            if ((valueBar + currentBar) > barMax)
            {
                SetToValue(barMax);
            }
            else
            {
                SetToValue(valueBar + currentBar);
            }
        }

        /// <summary>
        /// Editor-only sample cases: rises within and across a segment, and falls, each with and
        /// without the animation.
        /// </summary>
        [ContextMenu("SetUpValue")]
        public void SetUpValue()
        {
            InitValue(50, 1000);
            SetUpValue(50, 90, false);
        }

        [ContextMenu("SetUpValueRun")]
        public void SetUpValueRun()
        {
            InitValue(50, 1000);
            SetUpValue(50, 90, true);
        }


        [ContextMenu("SetUpValue1")]
        public void SetUpValue1()
        {
            InitValue(290, 1000);
            SetUpValue(290, 490, false);
        }

        [ContextMenu("SetUpValueRun1")]
        public void SetUpValueRun1()
        {
            InitValue(290, 1000);
            SetUpValue(290, 490, true);
        }

        [ContextMenu("SetDownValue")]
        public void SetDownValue()
        {
            InitValue(50, 1000);
            SetUpValue(50, 10, false);
        }

        [ContextMenu("SetDownValue1")]
        public void SetDownValue1()
        {
            InitValue(290, 1000);
            SetUpValue(290, 90, false);
        }

        [ContextMenu("SetDownValueRun")]
        public void SetDownValueRun()
        {
            InitValue(50, 1000);
            SetUpValue(50, 10, true);
        }

        [ContextMenu("SetDownValueRun1")]
        public void SetDownValueRun1()
        {
            InitValue(290, 1000);
            SetUpValue(290, 90, true);
        }
    }
}
