/*
 * Drives one button in the nurturance menu tree. SetTree stores a NurturanceOrderTree node, and
 * UpdateButton fills the label, icon, friend gauge or skill/mantra level from that node and the
 * player's data. CheckNotice decides whether the notice badge shows, first from the node itself
 * and then through a breadth-first walk of its descendants. The node's OpenCondition and a maxed
 * skill or mantra set both the _enable flag and the UIDynamic look. Click and submit are forwarded
 * only while _enable is true, and clicks also need a visible cursor.
 */
using Fenratro.Data;
using Fenratro.Manager;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Fenratro.UI.Component;

namespace Fenratro.UI
{
    public class WGNurturanceBtn : WGBtn
    {
        public Text Btn_Name;

        public Image Base;
        public Image Btn_Base;
        public Image Btn;

        /// <summary>
        /// Set only through SetTree, and CheckNotice reads it without a null check, so SetTree must
        /// run before CheckNotice is called directly.
        /// </summary>
        public NurturanceOrderTree tree { get; private set; }

        public UIDynamic dynamic;

        public WGNurturanceNotice Notice;

        public GameObject SkillLevel;

        public Text SkillLevelText;

        public WGNurturanceFriend friend;

        /// <summary>
        /// Format for the StringTable key of a level number; level 3 gives Number_03.
        /// </summary>
        public const string Number_key = "Number_{0:00}";

        public void SetTree(NurturanceOrderTree tree)
        {
            this.tree = tree;
            this.UpdateButton();
        }

        /// <summary>
        /// Returns at once when there is no Notice. Otherwise the badge is hidden first and shows
        /// only if a later check turns it on. Back, Previous and Next nodes never get a badge.
        /// </summary>
        public void CheckNotice()
        {
            if (Notice == null)
                return;

            Notice.HideNotice();

            if (tree.Value.Fuction == NurturanceFunction.Back
                || tree.Value.Fuction == NurturanceFunction.Previous
                || tree.Value.Fuction == NurturanceFunction.Next)
                return;

            // A new node shows the badge and skips every further check, including the walk over
            // its children.
            if (tree.isNew)
            {
                if (Notice != null)
                    Notice.ShowNotice(true);
                return;
            }

            // Each of these five OpenUI checks asks the matching data manager whether something
            // new exists, and the Forge and Shop checks also pass the current round. At most one
            // can match a node, since each tests a different UIType.
            if (tree.Value.Fuction == NurturanceFunction.OpenUI && tree.Value.UIType == OpenUIType.UICommission)
            {
                var need_notice = Game.GameData.Commission.HadNewCommission();
                if (need_notice)
                {
                    if (Notice != null)
                        Notice.ShowNotice(true);
                }
                else
                {
                    if (Notice != null)
                        Notice.HideNotice();
                }
            }

            if (tree.Value.Fuction == NurturanceFunction.OpenUI && tree.Value.UIType == OpenUIType.UIReading)
            {
                var need_notice = Game.GameData.ReadBookManager.HadNewBook();
                if (need_notice)
                {
                    if (Notice != null)
                        Notice.ShowNotice(true);
                }
                else
                {
                    if (Notice != null)
                        Notice.HideNotice();
                }
            }

            if (tree.Value.Fuction == NurturanceFunction.OpenUI && tree.Value.UIType == OpenUIType.UIRefining)
            {
                var need_notice = Game.GameData.Alchemy.HadNewAlchemy();
                if (need_notice)
                {
                    if (Notice != null)
                        Notice.ShowNotice(true);
                }
                else
                {
                    if (Notice != null)
                        Notice.HideNotice();
                }
            }

            if (tree.Value.Fuction == NurturanceFunction.OpenUI && tree.Value.UIType == OpenUIType.UIForge)
            {
                var need_notice = Game.GameData.Forge.HadNewDrawing(Game.GameData.Round.CurrentRound);
                if (need_notice)
                {
                    if (Notice != null)
                        Notice.ShowNotice(true);
                }
                else
                {
                    if (Notice != null)
                        Notice.HideNotice();
                }
            }

            if (tree.Value.Fuction == NurturanceFunction.OpenUI && tree.Value.UIType == OpenUIType.UIShop)
            {
                var need_notice = Game.GameData.Shop.HadNewCommodity(Game.GameData.Round.CurrentRound);
                if (need_notice)
                {
                    if (Notice != null)
                        Notice.ShowNotice(true);
                }
                else
                {
                    if (Notice != null)
                        Notice.HideNotice();
                }
            }
            // 找到孩子

            var find_node = new System.Collections.Generic.List<NurturanceOrderTree>();

            // Breadth-first walk: find_node acts as a queue whose head is removed after all its
            // children are handled, so the subtree below this node is visited level by level.
            find_node.Add(tree);
            while (find_node.Count != 0)
            {
                NurturanceOrderTree element = find_node[0];
                for (int i = 0; i < element.Children.Count; i++)
                {
                    NurturanceOrderTree child = element.Children[i] as NurturanceOrderTree;
                    // Children without data are logged and not queued, so their own subtrees are
                    // never searched.
                    if (child.Value == null)
                    {
                        Logger.Log(child.DoorPlate + " 此門牌無資料");
                        continue;
                    }
                    // Friend children trigger when a rank-up is possible or when the child is new.
                    // This branch passes false to ShowNotice, where the other branches pass true.
                    if (child.Value.Fuction == NurturanceFunction.Firend)
                    {
                        FavorabilityData favor = Game.GameData.Community[child.DoorPlate].Favorability;
                        if (favor.CanRankUp() || child.isNew)
                        {
                            if (Notice != null)
                                Notice.ShowNotice(false);
                            break;
                        }
                    }
                    else if (child.Value.Fuction == NurturanceFunction.OpenUI)
                    {
                        // These checks look at fixed entries in the player's NurturanceOrders
                        // rather than at the child itself. Any OpenUI child therefore triggers the
                        // badge if one of those entries exists and its manager reports something
                        // new.
                        bool cUI_Book = Game.GameData.NurturanceOrder.NurturanceOrders.ContainsKey("Nurturance_07_01")
                            && Game.GameData.ReadBookManager.HadNewBook();
                        bool cUI_Alchemy = Game.GameData.NurturanceOrder.NurturanceOrders.ContainsKey("Nurturance_07_02")
                            && Game.GameData.Alchemy.HadNewAlchemy();
                        bool cUI_Forge = Game.GameData.NurturanceOrder.NurturanceOrders.ContainsKey("Nurturance_07_04")
                            && Game.GameData.Forge.HadNewDrawing(Game.GameData.Round.CurrentRound);
                        bool cUI_Shop = Game.GameData.NurturanceOrder.NurturanceOrders.ContainsKey("Nurturance_07_06")
                            && Game.GameData.Shop.HadNewCommodity(Game.GameData.Round.CurrentRound);
                        if (cUI_Book || cUI_Alchemy || cUI_Forge || cUI_Shop || child.isNew)
                        {
                            if (Notice != null)
                                Notice.ShowNotice(true);
                            break;
                        }
                    }
                    else
                    {
                        if (child.isNew)
                        {
                            if (Notice != null)
                                Notice.ShowNotice(true);
                            break;
                        }
                    }
                    // Only children that did not trigger are queued. A break stops scanning the
                    // rest of that node's children, but nodes already queued are still visited and
                    // may call ShowNotice again.
                    find_node.Add(child);
                }
                find_node.RemoveAt(0);
            }
        }

        private bool _enable = true;

        public bool IsEnable
        {
            get => _enable;
        }

        /// <summary>
        /// CheckNotice runs before the switch, and the Firend case may call ShowNotice(false) again
        /// afterwards when a rank-up is possible.
        /// </summary>
        private void UpdateButton()
        {
            Btn_Name.text = tree.Value.Name;
            CheckNotice();

            var player = Game.GameData.Character[GameConfig.Player];
            bool max_level = false;

            switch (tree.Value.Fuction)
            {
                case NurturanceFunction.Firend:
                    if (friend != null) friend.gameObject.SetActive(true);
                    if (Btn != null) Btn.gameObject.SetActive(false);
                    if (SkillLevel != null) SkillLevel.SetActive(false);

                    FavorabilityData favor = Game.GameData.Community[tree.DoorPlate].Favorability;
                    CommunityData community = Game.GameData.Community[tree.DoorPlate];
                    // The gauge fill is Exp divided by MaxExp, kept within 0 to 1. For example,
                    // Exp 30 and MaxExp 120 give 0.25, and any Exp beyond MaxExp gives 1.
                    float exp_rate = Mathf.Clamp((float)community.Favorability.Exp / (float)community.Favorability.MaxExp, 0f, 1f);
                    bool can_rank_up = favor.CanRankUp();
                    int level = favor.Level;

                    if (can_rank_up)
                    {
                        if (Notice != null)
                            Notice.ShowNotice(false);
                    }

                    if (friend != null) friend.SetFriend(tree.Value.Icon, exp_rate, level);

                    break;
                case NurturanceFunction.Skill:
                    if (friend != null) friend.gameObject.SetActive(false);
                    if (Btn != null && tree.Value.Icon != null)
                    {
                        Btn.gameObject.SetActive(true);
                        Btn.sprite = tree.Value.Icon;
                    }

                    //找到技能等級
                    SkillData skill = player.GetSkill(tree.DoorPlate);
                    // The level badge appears only when the player has this skill. Its text comes
                    // from the Number_key entry for that level and stays unchanged if the entry is
                    // missing.
                    if (SkillLevel != null && skill != null)
                    {
                        SkillLevel.SetActive(true);
                        StringTable level_table = Game.Data.Get<StringTable>(string.Format(Number_key, (object)skill.Level));
                        if (SkillLevelText != null && level_table != null)
                            SkillLevelText.text = level_table.Text;
                        // At max level the button is enabled but left in the disabled look.
                        // max_level then stops the later open-condition branch from calling
                        // OnNormal and undoing it.
                        if (skill.Level == skill.MaxLevel)
                        {
                            max_level = true;
                            _enable = true;
                            dynamic.isEnable = true;
                            dynamic.OnNormal();
                            dynamic.OnDisabled();
                        }
                    }
                    break;
                case NurturanceFunction.Mantra:
                    if (friend != null) friend.gameObject.SetActive(false);
                    if (Btn != null && tree.Value.Icon != null)
                    {
                        Btn.gameObject.SetActive(true);
                        Btn.sprite = tree.Value.Icon;
                    }

                    //找到心法等級
                    MantraData mantra = player.GetMantra(tree.DoorPlate);
                    // Same level badge and max-level handling as the Skill case, using the
                    // player's mantra instead.
                    if (SkillLevel != null && mantra != null)
                    {
                        SkillLevel.SetActive(true);
                        StringTable level_table = Game.Data.Get<StringTable>(string.Format(Number_key, (object)mantra.Level));
                        if (SkillLevelText != null && level_table != null)
                            SkillLevelText.text = level_table.Text;
                        if (mantra.Level == mantra.MaxLevel)
                        {
                            max_level = true;
                            _enable = true;
                            dynamic.isEnable = true;
                            dynamic.OnNormal();
                            dynamic.OnDisabled();
                        }
                    }
                    break;
                // Other functions hide both the friend gauge and the level badge.
                default:
                    if (friend != null) friend.gameObject.SetActive(false);
                    if (Btn != null && tree.Value.Icon != null)
                    {
                        Btn.gameObject.SetActive(true);
                        Btn.sprite = tree.Value.Icon;
                    }
                    if (SkillLevel != null) SkillLevel.SetActive(false);
                    break;
            }
            gameObject.SetActive(true);
            // A missing OpenCondition counts as open. When the condition is false, _enable becomes
            // false, so clicks and submits are dropped even for a maxed entry.
            if (tree.Value.OpenCondition == null || tree.Value.OpenCondition.GetValue<bool>())
            {
                _enable = true;
                dynamic.isEnable = true;
                if (!max_level)
                    dynamic.OnNormal();
            }
            else
            {
                _enable = false;
                dynamic.OnDisabled();
                dynamic.isEnable = false;
            }
        }

        /// <summary>
        /// Clicks are dropped while disabled or while the cursor is hidden. OnSubmit checks only
        /// _enable, so a submit event still goes through with a hidden cursor.
        /// </summary>
        public override void OnPointerClick(PointerEventData eventData)
        {
            if (!_enable)
                return;
            if (!Cursor.visible)
                return;
            base.PointerClick?.Invoke(eventData);
        }

        public override void OnSubmit(BaseEventData eventData)
        {
            if (!_enable)
                return;
            base.Submit?.Invoke(eventData);
        }
    }
}
