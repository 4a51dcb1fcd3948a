/*
 * Draws one party-slot portrait button and defines the data object that feeds it.
 * AdjustProtraitBtnInfo loads the name, portrait, element icon, character data and friend rank
 * from game data as soon as its Id is set. UpdateAdjustProtraitBtnInfo then shows a filled slot
 * when the Id is non-empty. Otherwise it shows an empty slot marked with a question mark when open
 * and a lock when not. The IsOpen and IsMust flags copied from the info also make clicks and
 * submits do nothing. The context-menu methods draw sample states from the editor.
 */
using Fenratro.Data;
using Fenratro.Resource;
using Fenratro.Utility;
using UnityEngine;
using UnityEngine.EventSystems;
using Fenratro.UI.Component;

namespace Fenratro.UI
{
    public class WGAdjustProtraitBtn: WGBtn
    {
        /// <summary>
        /// 隊友選單.
        /// </summary>
        public Sprite Back_Team_Friend;

        /// <summary>
        /// 主角背景.
        /// </summary>
        public Sprite Back_Team_Main;

        /// <summary>
        /// 未開啟標記(鎖).
        /// </summary>
        public Sprite Mark_Lock;

        /// <summary>
        /// 未開啟標記(問號).
        /// </summary>
        public Sprite Mark_Question;

        /// <summary>
        /// 鎖的背景.
        /// </summary>
        public Color Lock_Color;

        /// <summary>
        /// 正常背景.
        /// </summary>
        public Color Normal_Color;

        /// <summary>
        /// 姓名.
        /// </summary>
        public WGText Name;

        /// <summary>
        /// 角色頭像.
        /// </summary>
        public WGImage Head;

        /// <summary>
        /// 好感度.
        /// </summary>
        public WGFriendRank Friend;

        /// <summary>
        /// 五界.
        /// </summary>
        public WGImage Element;

        /// <summary>
        /// 閃爍提示.
        /// </summary>
        public GameObject Notice;

        /// <summary>
        /// 背景.
        /// </summary>
        public WGImage BackGround;

        /// <summary>
        /// 外框.
        /// </summary>
        public WGImage OuterFrame;

        /// <summary>
        /// 開啟標記與閉鎖.
        /// </summary>
        public WGImage Mark;

        /// <summary>
        /// Copied from the last info drawn; a closed or required slot swallows clicks and submits.
        /// </summary>
        bool IsOpen = true;
        bool IsMust = false;

        public override void OnPointerEnter(PointerEventData eventData)
        {
            base.OnPointerEnter(eventData);
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            if (!IsOpen || IsMust)
                return;
            base.OnPointerClick(eventData);
        }

        public override void OnSubmit(BaseEventData eventData)
        {
            if (!IsOpen || IsMust)
                return;

            base.OnSubmit(eventData);
        }

        public void UpdateAdjustProtraitBtnInfo(AdjustProtraitBtnInfo info)
        {
            IsOpen = info.IsOpen;
            IsMust = info.IsMust;

            // Filled slot: shows the name, head and element, and hides the mark. The friend rank
            // is hidden for the player. Required members get the main background and the flashing
            // notice; others get the friend background.
            if (!info.Id.IsNullOrEmpty())
            {
                Name.gameObject.SetActive(true);
                Name.Text = info.FullName;

                Head.gameObject.SetActive(true);
                Head.Sprite = info.Head;

                Element.gameObject.SetActive(true);
                Element.Sprite = info.Element;

                Mark.gameObject.SetActive(false);

                if (info.IsPlayer)
                {
                    Friend.Hide();
                }
                else
                {
                    Friend.Show();
                    Friend.SetFriendRank(info.FriendRank);
                }

                // The colors are reset here because the locked empty state changes the frame
                // color.
                BackGround.gameObject.SetActive(true);
                BackGround.Color = Normal_Color;
                OuterFrame.Color = Normal_Color;

                if (info.IsMust)
                {
                    BackGround.Sprite = Back_Team_Main;
                    Notice.SetActive(true);
                }
                else
                {
                    BackGround.Sprite = Back_Team_Friend;
                    Notice.SetActive(false);

                }
                Mark.gameObject.SetActive(false);
                return;
            }

            // Empty slot: all character parts and the notice are hidden and only the mark shows.
            Name.gameObject.SetActive(false);
            Head.gameObject.SetActive(false);
            Element.gameObject.SetActive(false);
            Friend.Hide();
            Notice.SetActive(false);

            BackGround.gameObject.SetActive(false);
            Mark.gameObject.SetActive(true);

            // 未設定.
            if (info.IsOpen)
            {
                OuterFrame.Color = Normal_Color;
                Mark.Sprite = Mark_Question;
            }
            // 未開啟.
            else
            {
                OuterFrame.Color = Lock_Color;
                Mark.Sprite = Mark_Lock;
            }
        }

        /// <summary>
        /// Sample state reachable from the component's context menu in the Unity editor. IsPlayer
        /// is set before Id because the Id setter loads data right away and reads IsPlayer.
        /// </summary>
        [ContextMenu("test_player")]
        public void test_player()
        {
            AdjustProtraitBtnInfo info = new AdjustProtraitBtnInfo();
            info.IsPlayer = true;
            info.Id = "Player";
            info.IsMust = true;
            UpdateAdjustProtraitBtnInfo(info);
        }
        [ContextMenu("test_team_must")]
        public void test_team_must()
        {
            AdjustProtraitBtnInfo info = new AdjustProtraitBtnInfo();
            info.Id = "in0102";
            info.IsMust = true;
            UpdateAdjustProtraitBtnInfo(info);
        }
        [ContextMenu("test_team")]
        public void test_team()
        {
            AdjustProtraitBtnInfo info = new AdjustProtraitBtnInfo();
            info.Id = "in0103";
            info.IsMust = false;
            UpdateAdjustProtraitBtnInfo(info);
        }
        /// <summary>
        /// An empty Id with the slot open draws the question-mark state; the next sample draws the
        /// lock.
        /// </summary>
        [ContextMenu("test_team_non")]
        public void test_team_non()
        {
            AdjustProtraitBtnInfo info = new AdjustProtraitBtnInfo();
            info.IsOpen = true;
            UpdateAdjustProtraitBtnInfo(info);
        }
        [ContextMenu("test_not_open")]
        public void test_not_open()
        {
            AdjustProtraitBtnInfo info = new AdjustProtraitBtnInfo();
            info.IsOpen = false;
            UpdateAdjustProtraitBtnInfo(info);
        }
    }

    /// <summary>
    /// Setting Id runs GetData at once, so IsPlayer must already hold its final value. Reset writes
    /// the backing field directly and loads nothing.
    /// </summary>
    public class AdjustProtraitBtnInfo
    {
        private string id ="";
        public string Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
                GetData();
            }
        }
        public string FullName;
        public int FriendRank;
        public UnityEngine.Sprite Head;
        public UnityEngine.Sprite Element;
        public CharacterInfoData Character;


        public bool IsPlayer = false;
        public bool IsOpen = true;
        public bool IsMust = false;
        private GameData GameData => Game.GameData;
        private IDataProvider Data => Game.Data;
        private IResourceProvider Resource => Game.Resource;
        /// <summary>
        /// Empty ids load nothing. The player uses the fixed key Player for exterior and character
        /// data. An NPC takes its exterior id from the Npc record and uses that record's Id as the
        /// character key. FriendRank is read from the community entry under the same Id, and the
        /// portrait and element paths follow the GameConfig formats.
        /// </summary>
        private void GetData()
        {
            if (id.IsNullOrEmpty()) return;

            string exteriorId = "Player";
            string characterInfoId = "Player";

            if (!IsPlayer)
            {
                var npcData = Data.Get<Npc>(Id);
                exteriorId = npcData.ExteriorId;
                characterInfoId = npcData.Id;
            }

            var exteriorData = GameData.Exterior[exteriorId];
            Character = GameData.Character[characterInfoId];

            FullName = exteriorData.SurName + exteriorData.Name;
            string protraitPath = string.Format(GameConfig.HeadProtraitPath, exteriorData.Protrait); 

            Head = Resource.Load<UnityEngine.Sprite>(protraitPath);

            string elementPath = string.Format(GameConfig.ElementPath, (int)Character.Element);

            Element = Resource.Load<UnityEngine.Sprite>(elementPath);

            FriendRank = GameData.Community[Id].Favorability.Level;
        }

        /// <summary>
        /// 重置為預設值
        /// </summary>
        public void Reset()
        {
            id ="";
            FullName = "";
            // Reset uses -1 for the rank rather than the field's default of 0.
            FriendRank = -1;
            Head = null;
            Element = null;
            Character = null;

            IsPlayer = false;
            IsOpen = true;
            IsMust = false;
        }
    }
}
