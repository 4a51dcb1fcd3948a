/*
 * Relationship screen for one community. It shows a portrait, texts, favourite items, favour
 * levels and a favour bar, offers gift and travel actions, and closes on Cancel. Show creates
 * CtrlRelationship on first use, sends "UI" to the game FSM, hides the resident UI and pushes
 * itself onto input. Hide undoes each of those steps and sends "UI_END". SetRelationship stores
 * the community id and both callbacks before passing them to the controller. After a successful
 * gift, it is called again with the stored values to reload the screen.
 */
using Fenratro.Controller;
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.UI
{
    public class UIRelationship: UIForm
    {
        [SerializeField]
        private Image community_attribute;

        [SerializeField]
        private Text  community_name;

        [SerializeField]
        private Image community_head;

        [SerializeField]
        private Text  community_introduction;

        [SerializeField]
        private WGFavItem[] community_fav_item;

      
        [SerializeField]
        private WGFavorability[] community_fav_level;
        [SerializeField]
        private InputSelectable input_selectable;

        [SerializeField]
        private GameObject gift_tip;

        [SerializeField]
        private GameObject travel_tip;

        [SerializeField]
        private Slider expbar;

        [SerializeField]
        private Image current_level_icon;
        [SerializeField]
        private Animator expbarAni;

        /// <summary>
        /// The last arguments given to SetRelationship, kept so PropsWindow_OnResult can repeat the
        /// call.
        /// </summary>
        string currentId;
        System.Action currentClose;
        System.Action currentClick;
        private CtrlRelationship controller;
        public override void Show()
        {
            if (controller == null)
            {
                controller = new CtrlRelationship(this);
            }
            Game.FSM.SendEvent("UI");
            UI.HideResidentUI();
            base.Show();
            Input.Push(this);
            SetInputSelectable(input_selectable);
            // Clears the current selection so the screen opens with nothing selected.
            input_selectable.CurrentSelected = null;
        }
        public override void Hide()
        {
            UI.OpenResidentUI();
            base.Hide();
            Input.Pop(this);
            input_selectable.CurrentSelected = null;
            Game.FSM.SendEvent("UI_END");
        }

        public void SetRelationship(string _community_id,System.Action _on_relationship_close,System.Action _on_travel_click)
        {
            currentId = _community_id;
            currentClose = _on_relationship_close;
            currentClick = _on_travel_click;
            controller.SetRelationship(_community_id,_on_relationship_close,_on_travel_click);
        }

        public void OnTravelHover()
        {
            travel_tip.SetActive(true);
            gift_tip.SetActive(false);
        }
        public void OnGiftHover()
        {
            gift_tip.SetActive(true);
            travel_tip.SetActive(false);
        }
        public void OnTravelExit()
        {
            travel_tip.SetActive(false);
        }
        public void OnGiftExit()
        {
            gift_tip.SetActive(false);
        }
        public void OnTravelClick()
        {
            // The tip is hidden first, then the controller handles travel, then the screen closes
            // through Hide.
            OnTravelExit();

            controller.TravelClick();

            Hide();
        }

        public void OnGiftClick()
        {
            OnGiftExit();
            // The gift flow starts in the controller. OpenPropsWindow and OpenInventoryEmptyWindow
            // are the view calls it can use.
            controller.SortInventory();
        }

        public void OpenPropsWindow(InventoryWindowInfo inventoryWindowInfo)
        {
            var window = UI.Open< UIGiftInvertoryWindow>();
            window.OpenWindow(inventoryWindowInfo, PropsWindow_OnResult);
        }
        public void PropsWindow_OnResult(bool _result, string _used_props_id)
        {
            // A cancelled or failed pick changes nothing. On success the controller shows the
            // reaction to the used prop, then the screen reloads.
            if (_result)
            {
                controller.ShowReflect(_used_props_id);
                SetRelationship(currentId,currentClose,currentClick);
            }
        }
        public void OpenInventoryEmptyWindow(string message) => UI.OpenMessageWindow(message);

        public void UpdateRelationship(RelationshipInfo info)
        {
            community_attribute.sprite = info.CommunityAttribute;
            community_name.text = info.CommunityName;
            community_head.sprite = info.CommunityHead;
            community_introduction.text = info.CommunityIntroduction;
            // Each loop stops at the shorter of the slot array and the data list. Slots past the
            // data keep their old content. Example: 4 item slots and 2 items leave slots 2 and 3
            // unchanged.
            for (int i = 0; i < community_fav_item.Length && i < info.FavItemInfos.Count; i++)
                community_fav_item[i].SetFavItem(info.FavItemInfos[i].Name, info.FavItemInfos[i].Icon);
            for (int i = 0; i < community_fav_level.Length && i < info.FavLevelInfos.Count; i++)
            {
                community_fav_level[i].LockFavorability(info.FavLevelInfos[i].IsLock);
                community_fav_level[i].SetFavorability(info.FavLevelInfos[i].IsCurrent, info.FavLevelInfos[i].Title, info.FavLevelInfos[i].Content);
            }
            expbar.value = info.FavValue;
        }


        public override void OnKeyDown(Key key)
        {
            switch (key)
            {
                case Key.Cancel:
                    // Cancel runs the controller's close handling, then Hide, and returns so the
                    // base handler never sees it. Other keys fall through to base.OnKeyDown.
                    controller.OnRelationshipClose();
                    Hide();
                    return;
                default:
                    break;
            }

            base.OnKeyDown(key);
        }
    }
}
