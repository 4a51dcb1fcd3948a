/*
 * What can be targeted: any unit regardless of side, friendly units, hostile units or a floor
 * tile.
 */
using System.ComponentModel;

namespace Fenratro.Data
{
    public enum TargetType
    {
        [DisplayName("全部(敵我不分)")] AllUnits = 0,
        [DisplayName("友方部隊")] Friendly = 1,
        [DisplayName("敵方部隊")] Hostile = 2,
        [DisplayName("地板")] Tile = 3
    }
}
