/*
 * Shows the skill, item and rest buttons for one battle unit and turns clicks into SkillClick and
 * RestClick callbacks. SetUnit must run first: it stores the unit, subscribes to its property and
 * block events, and fills the buttons from the unit's equipped and learned skills. Skill clicks
 * are checked against restrictions, movement, cooldown and MP before the callback runs. Block is
 * shown while an action is pending, and Hide or the unit's OnBlockAction event clears it. Hover
 * handlers toggle the skill tooltip and the rest and potion panels.
 */
using Fenratro.Battle;
using Fenratro.Data;
using Fenratro.Utility;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Fenratro.UI.Component;

namespace Fenratro.UI
{
    public class WGBattleUnitMenu : UIWidget
    {
        [SerializeField] private WGSkillBtn[] skill_buttons;

        [SerializeField] private WGSkillBtn special_skill_button;

        [SerializeField] private WGBtn equip_button;

        [SerializeField] private WGBtn potion_button;

        [SerializeField] private WGAbilityInfo ability_info;

        [SerializeField] private GameObject rest_info;

        [SerializeField] private GameObject potion_info;

        public System.Action<SkillData> SkillClick;

        public System.Action RestClick;

        [SerializeField] private Image attribute_image;
        [SerializeField] private Image potion_mask;

        [SerializeField] private GameObject Block;

        private WuxiaUnit unit;

        private bool is_show_skill;
        private bool is_show_special;
        private bool is_show_item;

        /// <summary>
        /// Key of the StringTable entry shown as a prompt when the unit's MP is below a skill's
        /// RequestAP.
        /// </summary>
        private const string need_more_mp = "SecondaryInterface1207";

        protected override void Awake()
        {
            base.Awake();
        }

        public override void Show()
        {
            base.Show();
        }

        public override void Hide()
        {
            // Block is turned off before hiding so the menu does not reopen still blocked from a
            // pending action.
            Block.SetActive(false);
            base.Hide();
            ability_info.Hide();
        }

        public void SetUnit(WuxiaUnit _unit, bool _is_show_skill, bool _is_show_special, bool _is_show_item)
        {
            is_show_skill = _is_show_skill;
            is_show_special = _is_show_special;
            is_show_item = _is_show_item;

            // A null unit returns at once, leaving the flags updated but the previous unit, its
            // subscriptions and its buttons untouched.
            if (_unit != null)
            {                
                if (unit != null)
                {
                    unit.PropertyChange -= OnPropertyChanged;
                    unit.OnBlockAction -= SetBlockActive;
                }
                // Removing the handlers from the new unit before adding them keeps a unit passed
                // twice from being subscribed twice, which would run each handler twice per event.
                _unit.PropertyChange -= OnPropertyChanged;
                _unit.OnBlockAction -= SetBlockActive;
                set_all_button(null);
                ability_info.SetUnit(_unit);
                unit = _unit;
            }
            else
                return;

            unit.OnBlockAction += SetBlockActive;
            unit.PropertyChange += OnPropertyChanged;
            set_all_button(unit);
            // Draws the current element icon at once; after this, OnPropertyChanged updates it
            // only when the unit raises an Element change.
            OnElementChange(unit.Element);
        }

        private void OnPropertyChanged(BattleProperty prop, int value)
        {
            switch (prop)
            {
                case BattleProperty.Element:
                    OnElementChange(value);
                    break;
                default:
                    break;
            }
        }

        private void OnElementChange(int element)
        {
            if (attribute_image)
            {
                // The element number is formatted into GameConfig.ElementPath to build the sprite
                // path, and the sprite is loaded only if an attribute image is assigned.
                string path = string.Format(GameConfig.ElementPath, element);
                attribute_image.sprite = Resource.Load<Sprite>(path);
            }
        }

        /// <summary>
        /// Empties every skill button and hides the equip and potion buttons. With is_close_skill,
        /// the skill buttons are also hidden rather than left as empty visible slots.
        /// </summary>
        private void reset_all_button(bool is_close_skill = false)
        {
            special_skill_button.SetSkill(null, true);
            special_skill_button.gameObject.SetActive(!is_close_skill);

            for (int i = 0; i < skill_buttons.Length; i++)
            {
                skill_buttons[i].SetSkill(null, true);
                skill_buttons[i].gameObject.SetActive(!is_close_skill);
            }

            equip_button.gameObject.SetActive(false);
            potion_button.gameObject.SetActive(false);
        }

        private void set_all_button(WuxiaUnit unit)
        {
            reset_all_button();

            if (unit == null)
                return;

            // A unit that is already acting gets no buttons: all skill buttons are hidden, and the
            // early return also skips the item buttons.
            if (unit.IsAction)
            {
                reset_all_button(true);
                return;
            }

            var skills = unit.EquipSkills;
            var learned = unit.LearnedSkills;
            bool is_banned = false;
            // A positive Daze or Seal count marks every filled skill button as banned. The buttons
            // are still filled, so the skills stay visible.
            if (unit[BattleRestrictedState.Daze] > 0
                || unit[BattleRestrictedState.Seal] > 0)
                is_banned = true;
            if (is_show_skill)
            {
                // Equipped slot i maps to skill_buttons[i], so EquipSkills must not be longer than
                // the button array. Empty ids, and ids missing from LearnedSkills, leave the slot
                // empty.
                for (int i = 0; i < skills.Length; i++)
                {
                    if (!skills[i].IsNullOrEmpty() && learned.ContainsKey(skills[i]))
                    {
                        var skill = learned[skills[i]];
                        skill_buttons[i].SetSkill(skill, is_banned);
                    }
                }
            }

            if (is_show_special)
            {
                if (!unit.SpecialSkill.IsNullOrEmpty() && learned.ContainsKey(unit.SpecialSkill))
                {
                    var skill = learned[unit.SpecialSkill];
                    special_skill_button.SetSkill(skill, is_banned);
                }
            }

            if (is_show_item)
            {
                // The potion button is always offered when items are shown, while the equip button
                // depends on the unit's CanEquip.
                equip_button.gameObject.SetActive(unit.CanEquip);
                potion_button.gameObject.SetActive(true);
            }
        }

        private void SetBlockActive(bool active)
        {
            Block.SetActive(active);
        }

        /// <summary>
        /// Indexes below 4 select a regular skill button; any other index selects the special skill
        /// button.
        /// </summary>
        public void OnSkillClick(int _idx)
        {
            if (unit[BattleRestrictedState.Daze] > 0
                || unit[BattleRestrictedState.Seal] > 0)
                return;
            if (unit.IsMoving)
                return;
            if (_idx < 4)
            {
                var skill_data = skill_buttons[_idx].SkillData;
                // A null slot or any remaining cooldown ignores the click without a prompt.
                if (skill_data == null || skill_data.CurrentCD != 0)
                    return;
                // The MP check is waived while the No_Consumption count is non-zero. Otherwise a
                // unit with 3 MP clicking a skill with RequestAP 5 gets the prompt and no
                // callback.
                if (unit.MP < skill_data.Item.RequestAP && unit[BattleLiberatedState.No_Consumption] == 0)
                {
                    var tip_info = Game.Data.Get<StringTable>(need_more_mp).Text;
                    Game.UI.AddMessage(tip_info, UIPromptMessage.PromptType.Special);
                }
                else
                {
                    Block.SetActive(true);
                    SkillClick?.Invoke(skill_data);
                }
            }
            else
            {
                var skill_data = special_skill_button.SkillData;
                if (skill_data == null || skill_data.CurrentCD != 0)
                    return;

                // Unlike regular skills, this branch does not consult No_Consumption, so MP must
                // always cover RequestAP.
                if (unit.MP < skill_data.Item.RequestAP)
                {//特殊絕技不能花複數AP
                    var tip_info = Game.Data.Get<StringTable>(need_more_mp).Text;
                    Game.UI.AddMessage(tip_info, UIPromptMessage.PromptType.Special);
                    return;
                }

                Block.SetActive(true);
                SkillClick?.Invoke(skill_data);
            }
        }

        public void OnSkillHighlighed(int _idx)
        {
            if (_idx < 4)
            {
                var skill_data = skill_buttons[_idx].SkillData;
                if (skill_data != null)
                    ability_info.ShowTip(skill_data);
            }
            else
            {
                var skill_data = special_skill_button.SkillData;
                if (skill_data != null)
                    ability_info.ShowTip(skill_data);
            }
        }

        public void OnSkillUnHighlighed()
        {
            ability_info.Hide();
        }

        public void OnRestHighlighted()
        {
            rest_info.SetActive(true);
        }

        public void OnRestUnHighlighted()
        {
            rest_info.SetActive(false);
        }

        public void OnPotionHighlighted()
        {
            potion_info.SetActive(true);
        }

        public void OnPotionUnHighlighted()
        {
            potion_info.SetActive(false);
        }

        public void OnRestClick()
        {
            // Rest skips the restriction, movement and MP checks that skills go through.
            Block.SetActive(true);
            RestClick?.Invoke();
        }

        public void HideTip()
        {
            ability_info.Hide();
        }
    }
}
