/*
 * Controls the settings menu. On show, it enables or disables the menu's buttons based on the game
 * state machine's current state. On request, it opens a confirm window titled with a localized
 * string chosen by the confirm type.
 */
using System.Collections.Generic;
using UnityEngine;
using Fenratro.Data;
using Fenratro.FSM;
namespace Fenratro.UI
{
    public class CtrlSetting : CtrlFrom
    {
        const string returnTitleId = "SecondaryInterface2408";
        const string endGameID = "SecondaryInterface2409";

        /// <summary>
        /// The view this controller drives. It is set once in the constructor.
        /// </summary>
        private UISetting view;
        List<Animator> BtnAnimators;
        public CtrlSetting(UISetting view)
        {
            this.view = view;
        }

        /// <summary>
        /// When the current FSM state is named "InBattle", the button whose GameObject is named
        /// "BtnSave" is disabled and every other button is enabled. In any other state, all buttons
        /// are enabled. The list is kept in BtnAnimators.
        /// </summary>
        public void OnShow(List<Animator> animators)
        {
            switch (Game.FSM.enabledState.stateName)
            {
                case "InBattle":
                    BtnAnimators = animators;
                    for (int i = 0; i < BtnAnimators.Count; i++)
                    {
                        if (BtnAnimators[i].gameObject.name == "BtnSave")
                            view.DisableBtn(BtnAnimators[i]);
                        else
                            view.EnableBtn(BtnAnimators[i]);
                    }
                    break;
                default:
                    BtnAnimators = animators;
                    for (int i = 0; i < BtnAnimators.Count; i++)
                        view.EnableBtn(BtnAnimators[i]);
                    break;
            }
        }

        /// <summary>
        /// The type is passed through to the view together with the title. A type other than Return
        /// or Exit opens nothing. A missing StringTable entry gives a null title because of the ?.
        /// access.
        /// </summary>
        public void OpenConfirmWindow(UISetting.ConfirmType type)
        {
            switch (type)
            {
                case UISetting.ConfirmType.Return:
                    view.OpenConfirmWindow(this.Data.Get<StringTable>(returnTitleId)?.Text, type);
                    break;
                case UISetting.ConfirmType.Exit:
                    view.OpenConfirmWindow(this.Data.Get<StringTable>(endGameID)?.Text, type);
                    break;
                default:
                    break;
            }
        }
    }
}
