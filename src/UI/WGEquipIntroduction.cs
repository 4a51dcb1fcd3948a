/*
 * Introduction of an equipment on the forge screen: what WGPropsIntroduction shows, plus the
 * equipment's level, how many are held and the blacksmith's line.
 */
using UnityEngine;

namespace Fenratro.UI
{
    public class WGEquipIntroduction : WGPropsIntroduction
    {
        [SerializeField] private WGText level;

        [SerializeField] private WGText holdCount;

        [SerializeField] private WGText blacksmithDialog;

        public void UpdateWidget(EquipIntroductionInfo equipIntroductionInfo)
        {
            base.UpdateWidget(equipIntroductionInfo);
            if (equipIntroductionInfo == null) return;
            if (level != null) level.Text = equipIntroductionInfo.Level.ToString();
            if (holdCount != null) holdCount.Text = equipIntroductionInfo.HoldCount;
            if (blacksmithDialog != null) blacksmithDialog.Text = equipIntroductionInfo.BlacksmithDialog;
        }
    }
}
