/*
 * HP bar that follows a WuxiaUnit. Assigning Unit moves the PropertyChange subscription from the
 * old unit to the new one, syncs the slider at once and colors the fill by faction. After that, HP
 * or Max_HP changes tween the slider to the unit's HPPercent, and other property changes are
 * ignored.
 */
using DG.Tweening;
using Fenratro.Battle;
using Fenratro.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Fenratro.UI
{
    public class WgBar : UIWidget
    {
        [SerializeField] private Slider hp;

        [SerializeField] private Image hp_fill;

        private WuxiaUnit unit;

        private Tweener hpTween;

        public Color Enemy;

        public Color Player;

        public Color Single;

        public WuxiaUnit Unit
        {
            get { return this.unit; }
            set
            {
                // Unsubscribing first keeps the old unit from driving this bar; assigning null
                // only unsubscribes, and the bar keeps its last value.
                if (this.unit != null)
                {
                    this.unit.PropertyChange -= this.OnPropertyChange;
                }

                this.unit = value;

                if (this.unit != null)
                {
                    this.unit.PropertyChange += this.OnPropertyChange;
                    // Fakes an HP change so the bar matches the new unit straight away instead of
                    // waiting for its first event.
                    this.OnPropertyChange(BattleProperty.HP, 0);

                    // Player and Teamofplayer share the Player color; a faction with no case here
                    // keeps the previous fill color.
                    switch (this.unit.faction)
                    {
                        case Faction.Enemy:
                            this.hp_fill.color = this.Enemy;
                            break;
                        case Faction.Player:
                        case Faction.Teamofplayer:
                            this.hp_fill.color = this.Player;
                            break;
                        case Faction.Single:
                            this.hp_fill.color = this.Single;
                            break;
                    }
                }
            }
        }

        private void OnPropertyChange(BattleProperty prop, int value)
        {
            switch (prop)
            {
                case BattleProperty.HP:
                case BattleProperty.Max_HP:
                    float percent = this.unit.HPPercent;
                    // Killing without completing leaves the slider where the old tween reached, so
                    // the new 0.2-second tween starts from there.
                    this.hpTween?.Kill(false);
                    this.hpTween = this.hp.DOValue(percent, 0.2f, false);
                    return;
            }
        }
    }
}
