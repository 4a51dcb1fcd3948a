/*
 * Faction filter: both sides (0), enemy (1) or ally (2).
 */
using System.ComponentModel;

namespace Fenratro.Flow.Battle
{
    public enum UnitFaction
    {
        [DisplayName("敵我雙方")] All = 0,
        [DisplayName("敵方")] Enemy = 1,
        [DisplayName("友方")] Ally = 2
    }
}
