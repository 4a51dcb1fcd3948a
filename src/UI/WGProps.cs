/*
 * Displays an item's icon, amount and name, and hides itself when any of the three is missing.
 */
using Fenratro.Utility;
using UnityEngine;

namespace Fenratro.UI
{
    public class WGProps : MonoBehaviour
    {
        public WGImage Icon;
        public WGText Amount;
        public WGText Name;

        public void SetProps(Sprite icon, string amount, string name)
        {
            if (icon == null || amount.IsNullOrEmpty() || name.IsNullOrEmpty())
            {
                gameObject.SetActive(false);
                return;
            }

            if (Icon != null) Icon.Sprite = icon;
            // The amount gets an "x" prefix, so "5" shows as "x5".
            if (Amount != null) Amount.Text = string.Format("x{0}", amount);
            if (Name != null) Name.Text = name;

            gameObject.SetActive(true);
        }
    }
}
