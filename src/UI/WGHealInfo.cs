/*
 * Heal preview. The predicted HP is the unit's HP plus _damage, clamped to the range 0 to MaxHP.
 */
using Fenratro.Battle;
using UnityEngine;

namespace Fenratro.UI {
    public class WGHealInfo : WGBattleInfo {
        [SerializeField]
        private WGFilledMark PreHP;

        [SerializeField]
        private UnityEngine.UI.Text display_Assessment;

        public override void Show() {
            base.Show();
        }

        public void SetPredictInfo(bool show) {
        }

        public void UpdateTarget(int _hit_rate, int _cri_rate, int _damage, bool _is_weak, WuxiaUnit _unit) {
            // Example: HP 80, MaxHP 100 and _damage 30 give 110, clamped to 100, shown as "100 /
            // 100".
            int prehp = Mathf.Clamp(_unit.HP + _damage, 0, _unit.MaxHP);
            PreHP.SetValue(prehp, _unit.MaxHP);
            display_Assessment.text = string.Format("{0} / {1}", prehp, _unit.MaxHP);
            UpdateInfo(_unit);
        }

        public override void Hide() {
            base.Hide();
        }
    }
}
