/*
 * Row button in the party selection NPC list that can be locked. A locked row ignores clicks and
 * submit, shows a lock marker and tints the portrait. UpdateWidget reads an AdjustCommunityBtnInfo
 * as its first argument, sets the portrait, the party marker and the lock, and then shows the row;
 * a null argument array hides the row.
 */
using Fenratro;
using Fenratro.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.UI
{
    public class WGAdjustCommunityBtn : WGCommunityBtn
    {
        [SerializeField]
        protected GameObject deleteobj;
        [SerializeField]
        protected GameObject lockobj;
        public Color Color_Locked;
        public Color Color_Normal;
        private bool _islock = false;

        /// <summary>
        /// Setting this also updates the lock marker and the portrait color through OnLock.
        /// </summary>
        private bool islock
        {
            get { return _islock; }
            set
            {
                _islock = value;
                OnLock(_islock);
            }
        }

        /// <summary>
        /// A locked row swallows the click, so required and banned NPCs can't be picked or removed.
        /// </summary>
        public override void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
        {
            if (_islock)
                return;
            base.OnPointerClick(eventData);
        }

        public override void OnSubmit(UnityEngine.EventSystems.BaseEventData eventData)
        {
            if (_islock)
                return;
            base.OnSubmit(eventData);
        }

        public override void UpdateWidget(params object[] obj)
        {
            if (obj != null)
            {
                // Only the first argument is read, and it is expected to be an
                // AdjustCommunityBtnInfo.
                AdjustCommunityBtnInfo info = obj[0] as AdjustCommunityBtnInfo;
                protrait.Sprite = info.Protrait;
                party.SetActive(info.IsParty);
                // The selected look is applied only when the row has an index; an index of -1
                // skips it.
                if (Index != -1)
                    OnNormal(info.IsSelected);
                islock = info.IsLock;
                // The delete marker appears only on unlocked rows that are in the party, so
                // required members never show it.
                if (islock)
                    deleteobj.SetActive(false);
                else
                    deleteobj.SetActive(info.IsParty);

                Show();
            }
            else
            {
                Hide();
            }
        }

        /// <summary>
        /// 變更該社區成員頭像狀態
        /// True 為不能選
        /// False 為能選
        /// </summary>
        /// <param name="isLock"></param>
        public void OnLock(bool isLock)
        {
            lockobj.SetActive(isLock);
            if (isLock)
            {
                protrait.Color = Color_Locked;
            }
            else
            {
                protrait.Color = Color_Normal;
            }
        }
    }

    /// <summary>
    /// Adds the lock flag to the community row data; CtrlAdjustment sets it for required and banned
    /// NPCs.
    /// </summary>
    public class AdjustCommunityBtnInfo : CommunityInfo
    {
        public bool IsLock;
    }
}
