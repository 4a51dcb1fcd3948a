/*
 * Character stats panel. UpdateWidget copies a PropertyInfo's text stats into their labels and its
 * HP and MP into fill bars as current and maximum, then shows the widget. A null PropertyInfo
 * hides the widget and leaves the old values in place.
 */
using Fenratro.Data;
using UnityEngine;

namespace Fenratro.UI
{
    public class WGCharacterProperty : UIWidget
    {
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

        public void UpdateWidget(PropertyInfo propertyInfo)
        {
            if (propertyInfo != null)
            {
                this.attack.Text = propertyInfo.Attack;
                this.defense.Text = propertyInfo.Defense;
                this.hit.Text = propertyInfo.Hit;
                this.dodge.Text = propertyInfo.Dodge;
                this.parry.Text = propertyInfo.Parry;
                this.critical.Text = propertyInfo.Critical;
                this.counterAttack.Text = propertyInfo.CounterAttack;
                this.move.Text = propertyInfo.Move;
                this.hp.SetValue(propertyInfo.Hp, propertyInfo.MaxHp);
                this.mp.SetValue(propertyInfo.Mp, propertyInfo.MaxMp);

                Show();
            }
            else
            {
                Hide();
            }
        }
    }
}
