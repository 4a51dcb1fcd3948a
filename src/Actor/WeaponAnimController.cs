/*
 * Folds or unfolds a weapon by queuing open and close clips on a legacy Animation component. Awake
 * finds the clip names by substring and queues the close clip. UnfoldingWeapons queues a clip only
 * when the requested state differs from the stored one.
 */
using UnityEngine;

namespace Fenratro.Actor
{
    public class WeaponAnimController : MonoBehaviour
    {
        public new UnityEngine.Animation anim;
        public void Awake()
        {
            if (anim == null)
                return;
            // A state name containing both words sets both fields, and among several matches the
            // last one wins.
            foreach (AnimationState item in anim)
            {
                if (item.name.Contains("open"))
                    openClipName = item.name;
                if (item.name.Contains("close"))
                    closeClipName = item.name;
            }
            // AlwaysAnimate keeps the clips playing while the weapon is off screen.
            anim.cullingType = AnimationCullingType.AlwaysAnimate;
            anim.PlayQueued(closeClipName);
        }

        private string openClipName = "";
        private string closeClipName = "";
        private bool isOpen = false;

        public void UnfoldingWeapons(bool unfolding)
        {
            if (anim == null)
                return;

            // Repeated requests are ignored; since isOpen starts false, the call in Start queues
            // nothing.
            if (isOpen == unfolding)
                return;
            isOpen = unfolding;
            if (unfolding)
            {
                anim.PlayQueued(openClipName);
            }
            else
            {
                anim.PlayQueued(closeClipName);
            }
        }

        public void Start()
        {
            UnfoldingWeapons(false);
        }

        [ContextMenu("open")]
        public void Open()
        {
            UnfoldingWeapons(true);
        }

        [ContextMenu("close")]
        public void Close()
        {
            UnfoldingWeapons(false);
        }
    }
}
