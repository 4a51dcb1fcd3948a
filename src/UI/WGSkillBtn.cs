/*
 * Skill button that shows a skill's icon, a lock marker and a cooldown overlay. SetSkill decides
 * between a filled and an empty button. OnCooldownChange can also be called on its own to refresh
 * the overlay as the cooldown changes.
 */
using Fenratro.Controller;
using Fenratro.Data;
using UnityEngine;
using UnityEngine.UI;
using Fenratro.UI.Component;

namespace Fenratro.UI
{
    public class WGSkillBtn : WGBtn
    {
        public SkillData SkillData { get; private set; }

        [SerializeField] private Image icon;
        [SerializeField] private Image mask;
        [SerializeField] private Image skill_lock;
        [SerializeField] private Text cooldown_label;

        protected override void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// 设定技能
        /// </summary>
        /// <param name="_skill">技能指标</param>
        /// <param name="_lock">true:锁, false:正常</param>
        public void SetSkill(SkillData _skill, bool _lock)
        {
            SkillData = _skill;
            // A null skill, or a skill without Item, empties the button: the cooldown is cleared
            // with a max of 1 and the button is hidden, while SkillData still holds what was
            // passed.
            if (_skill != null)
            {
                if (_skill.Item == null)
                {
                    OnCooldownChange(0, 1);
                    Hide();
                }
                else
                {
                    UpdateSkill(_skill);
                    Show();
                }
            }
            else
            {
                OnCooldownChange(0, 1);
                Hide();
            }
            // The lock marker follows _lock whatever the skill state, and only when the prefab has
            // one.
            if(skill_lock != null) skill_lock.gameObject.SetActive(_lock);
        }

        /// <summary>
        /// 更新技能内容
        /// </summary>
        /// <param name="skill">技能对象</param>
        private void UpdateSkill(SkillData skill)
        {
            icon.sprite = skill.Item.Icon;
            icon.gameObject.SetActive(true);

            // Navigation is enabled for a filled button and turned off again by Hide.
            this.gameObject.GetComponent<InputNavigation>().enabled = true;
            OnCooldownChange(skill.CurrentCD, skill.MaxCD);
        }

        public void OnCooldownChange(int cooldown, int maxColdown)
        {
            // Fill is the remaining share of the cooldown, so 2 of 4 gives 0.5. The mask and label
            // show only while the cooldown is not 0.
            float cooldownPercentage = (float)cooldown / (float)maxColdown;
            if (mask != null)
            {
                mask.gameObject.SetActive(cooldown != 0);
                mask.fillAmount = cooldownPercentage;
            }
            if (cooldown_label != null)
            {
                cooldown_label.gameObject.SetActive(cooldown != 0);
                cooldown_label.text = cooldown.ToString();
            }
        }

        public override void Hide()
        {
            this.gameObject.GetComponent<InputNavigation>().enabled = false;
            icon.gameObject.SetActive(false);
            mask.gameObject.SetActive(false);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (SkillData != null)
            {
                SkillData = null;
            }
        }
    }
}
