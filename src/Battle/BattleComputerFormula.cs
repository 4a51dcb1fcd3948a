/*
 * Shared table of named game formulas that can inherit entries.
 */
using Fenratro.Utility;
using Fenratro.Data;

namespace Fenratro.Battle
{
    public class BattleComputerFormula : InheritableDictionary<string, GameFormula>
    {
        public BattleComputerFormula() { }
    }
}
