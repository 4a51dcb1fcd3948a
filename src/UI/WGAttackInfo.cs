/*
 * Attack preview panel for the selected target in battle. UpdateTarget shows the hit and crit
 * rates, the target's parry and counter totals, the predicted damage, markers for the attack
 * direction, the HP left after the hit and a weakness icon. It then passes the unit to the base
 * UpdateInfo for name, portrait, bars and buffs. Hide also resets the weakness icon and direction
 * markers, so the next preview starts from a blank state.
 */
using UnityEngine;
using Fenratro.Battle;
using UnityEngine.UI;

namespace Fenratro.UI
{
    /// <summary>
    /// 战斗时攻击面板
    /// </summary>
    public class WGAttackInfo : WGBattleInfo
    {
        [SerializeField]
        Text hit_rate = null;

        [SerializeField]
        Text cri_rate = null;

        [SerializeField]
        Text parry_rate = null;

        [SerializeField]
        Text counter_rate = null;

        [SerializeField]
        GameObject att_back = null;

        [SerializeField]
        GameObject att_side = null;

        [SerializeField]
        Text damage = null;

        [SerializeField]
        GameObject image_weak = null;

        [SerializeField]
        private WGFilledMark PreHP = null;

        [SerializeField]
        private GameObject damageTitle = null;

        [SerializeField]
        private GameObject hitTitle = null;

        [SerializeField]
        private GameObject criTitle = null;

        [SerializeField]
        Text display_Assessment = null;
        #region Public Method
        
        public override void Show()
        {
            base.Show();
        }

        /// <summary>
        /// Toggles only the title objects. The values stay as they are.
        /// </summary>
        public void SetPredictInfo(bool show)
        {
            damageTitle.SetActive(show);
            hitTitle.SetActive(show);
            criTitle.SetActive(show);
        }

        /// <summary>
        /// 更新攻击选中目标
        /// </summary>  
        public void UpdateTarget(int _hit_rate,int _cri_rate,int _damage,DamageDirection _dir,bool _is_weak, WuxiaUnit _unit)
        {
            // Negative rates show as 0%, so -5 becomes "0%". There is no upper clamp, so 120 shows
            // "120%".
            hit_rate.text = string.Format("{0}%", (_hit_rate < 0 ? 0 : _hit_rate).ToString());
            cri_rate.text = string.Format("{0}%", (_cri_rate < 0 ? 0 : _cri_rate).ToString());
            // The parry shown is Parry plus Parry_Rate read from the target. For example, 10 and 5
            // give "15%". Counter is built the same way.
            int _parry_rate = _unit[BattleProperty.Parry] + _unit[BattleProperty.Parry_Rate];
            parry_rate.text = string.Format("{0}%", (_parry_rate < 0 ? 0 : _parry_rate).ToString());
            int _counter_rate = _unit[BattleProperty.Counter] + _unit[BattleProperty.Counter_Rate];
            counter_rate.text = string.Format("{0}%", (_counter_rate < 0 ? 0 : _counter_rate).ToString());
            damage.text = _damage.ToString();
            // Front hides both markers. A direction outside these three leaves the markers as they
            // were.
            switch (_dir)
            {
                case DamageDirection.Front:
                    att_back.SetActive(false);
                    att_side.SetActive(false);
                    break;
                case DamageDirection.Back:
                    att_back.SetActive(true);
                    att_side.SetActive(false);
                    break;
                case DamageDirection.Side:
                    att_back.SetActive(false);
                    att_side.SetActive(true);
                    break;
            }

            // The predicted HP stays within 0 to MaxHP. With HP 80 and damage 100 it is 0. With HP
            // 80, MaxHP 100 and damage -30 it is 100.
            int m_hp = Mathf.Clamp(_unit.HP - _damage, 0, _unit.MaxHP);

            PreHP.SetValue(m_hp, _unit.MaxHP);

            display_Assessment.text = string.Format("{0} / {1}", m_hp, _unit.MaxHP);

            image_weak.gameObject.SetActive(_is_weak);

            //修改信息
            UpdateInfo(_unit);
        }


        public override void Hide()
        {
            base.Hide();
            // Resets the weakness icon and direction markers so the next preview starts blank.
            image_weak.gameObject.SetActive(false);
            att_back.SetActive(false);
            att_side.SetActive(false);
        }
        #endregion
    }
}
