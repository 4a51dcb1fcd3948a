/*
 * Scroll list entry that shows one character's portrait and a party marker. OnDisable resets Index
 * to -1. UpdateWidget applies the selection state only while Index is not -1. A null argument
 * array hides the button.
 */
using Fenratro.Controller;
using Fenratro.Data;
using Fenratro.Utility;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Fenratro.UI
{
    //其他面板對象
    public class WGCommunityBtn : WGTabBtn, IScrollItme, IDragHandler
    {
        [SerializeField] protected WGImage protrait;

        [SerializeField] protected GameObject party;

        protected override void OnDisable()
        {
            base.OnDisable();
            Index = -1;
        }

        public void OnDrag(PointerEventData eventData)
        {
            
        }

        public virtual void UpdateWidget(params object[] obj)
        {
            if (obj != null)
            {
                // The first argument must be a CommunityInfo. Any other type makes the cast yield
                // null.
                CommunityInfo relationshipInfo = obj[0] as CommunityInfo;
                protrait.Sprite = relationshipInfo.Protrait;
                party.SetActive(relationshipInfo.IsParty);
                if (Index != -1) OnNormal(relationshipInfo.IsSelected);
                Show();
            }
            else
            {
                Hide();
            }
        }

    }
    public class CommunityInfo
    {
        public Sprite Protrait;
        public bool IsParty;
        public bool IsSelected;
    }
}
