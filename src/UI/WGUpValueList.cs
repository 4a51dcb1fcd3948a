/*
 * The rising values of a nurturance turn: one WGValueRunBar per value, found by the bar's object name
 * in the turn's value infos; a bar whose value is not in them is hidden. SetValues shows each bar's
 * value and its change at once, SetRunValues then runs the bars from the old value to the new.
 */
using UnityEngine;

namespace Fenratro.UI
{
    public class WGUpValueList : UIWidget
    {
        [SerializeField] private WGValueRunBar[] values = new WGValueRunBar[0];

        public void SetValues(NurturanceUIInfo info)
        {
            foreach (var bar in values)
            {
                var value = info.GetValueInfo(bar.gameObject.name);
                if (value == null)
                {
                    bar.Hide();
                    continue;
                }
                bar.Show();
                bar.InitValue(value.value, value.max);
                bar.SetUpValue(value.value, value.afteraddvalue, false);
            }
        }

        public void SetRunValues(NurturanceUIInfo info)
        {
            foreach (var bar in values)
            {
                var value = info.GetValueInfo(bar.gameObject.name);
                if (value != null)
                    bar.SetUpValue(value.value, value.afteraddvalue, true);
            }
        }
    }
}
