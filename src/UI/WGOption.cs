/*
 * Shows the player's half portrait beside a fixed set of option buttons, with one button filled
 * per option.
 */
using Fenratro.Controller;
using UnityEngine;
using WGUI = UnityEngine.UI;

namespace Fenratro.UI
{
    public class WGOption : UIWidget
    {
        [SerializeField] WGImage playerProtrait;
        [SerializeField] WGOptionBtn[] optionBtns;

        public InputSelectable Selectable;

        protected override void Awake()
        {
            Selectable = GetComponent<InputSelectable>();

            // Each button is given its slot position once, at Awake.
            for (int i = 0; i < optionBtns.Length; i++)
            {
                optionBtns[i].Index = i;
            }
        }

        public void UpdateWidget(OptionInfo info)
        {
            playerProtrait.Sprite = info.PlayerHalfProtrait;
            for (int i = 0; i < optionBtns.Length; i++)
            {
                // Buttons beyond the option count are hidden. With four buttons and two options,
                // buttons 0 and 1 show text and buttons 2 and 3 are hidden.
                if (i >= info.Options.Count)
                {
                    optionBtns[i].Hide();
                    continue;
                }
                optionBtns[i].SetMessage(info.Options[i]);
                optionBtns[i].Show();
            }
        }

        public void SetAllOptionBtnHide()
        {
            for (int i = 0; i < optionBtns.Length; i++)
            {
                optionBtns[i].Hide();
            }
        }
    }

}
