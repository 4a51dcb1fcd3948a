/*
 * A Dropdown that fires its animator's Show trigger when the list opens and Close when it closes,
 * by hooking blocker creation and removal.
 */
using UnityEngine;
using UnityEngine.UI;
using Dropdown = UnityEngine.UI.Dropdown;

namespace Fenratro.UI
{
    public class WGOptionDropDown : Dropdown
    {
        public Animator dropDownAni;
        protected override GameObject CreateBlocker(Canvas rootCanvas)
        {
            dropDownAni.SetTrigger("Show");
            return base.CreateBlocker(rootCanvas);
        }

        protected override void DestroyBlocker(GameObject blocker)
        {
            dropDownAni.SetTrigger("Close");
            base.DestroyBlocker(blocker);
        }
    }
}
