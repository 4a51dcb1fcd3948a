/*
 * Properties of a party member on the adjustment screen: element icon, name, friendship rank, HP and
 * MP bars and the battle properties. A null info hides the widget.
 */
using UnityEngine;

namespace Fenratro.UI
{
    /// <summary>
    /// Copies the member info into each text, bar and icon slot that is set, skipping null ones,
    /// and shows the widget last.
    /// </summary>
    public class WGMemberProperty : UIWidget
    {
        [SerializeField] private WGImage element;

        [SerializeField] private WGText name;

        [SerializeField] private WGFriendRank rank;

        [SerializeField] private WGFilled hp;

        [SerializeField] private WGFilled mp;

        [SerializeField] private WGText attack;

        [SerializeField] private WGText defense;

        [SerializeField] private WGText hit;

        [SerializeField] private WGText dodge;

        [SerializeField] private WGText parry;

        [SerializeField] private WGText critical;

        [SerializeField] private WGText counterAttack;

        [SerializeField] private WGText move;

        public void UpdateMemberProperty(MemberPropertyInfo info)
        {
            // A null info hides the widget and leaves the old values in place until the next
            // non-null update.
            if (info == null)
            {
                Hide();
                return;
            }
            if (element != null) element.Sprite = info.Element;
            if (name != null) name.Text = info.Name;
            if (rank != null) rank.SetFriendRank(info.Rank);
            // Each bar gets its current and maximum value together, so it can show the ratio.
            if (hp != null) hp.SetValue(info.HP, info.Max_HP);
            if (mp != null) mp.SetValue(info.MP, info.Max_MP);
            if (attack != null) attack.Text = info.Attack.ToString();
            if (defense != null) defense.Text = info.Defense.ToString();
            if (hit != null) hit.Text = info.Hit.ToString();
            if (dodge != null) dodge.Text = info.Dodge.ToString();
            if (parry != null) parry.Text = info.Parry.ToString();
            if (critical != null) critical.Text = info.Critical.ToString();
            if (counterAttack != null) counterAttack.Text = info.CounterAttack.ToString();
            if (move != null) move.Text = info.Move.ToString();
            Show();
        }
    }
}
