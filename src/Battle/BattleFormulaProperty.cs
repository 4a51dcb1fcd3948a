using Fenratro.Utility;
using Fenratro.Data;

namespace Fenratro.Battle
{
    public class BattleFormulaProperty : InheritableDictionary<string, int>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:Fenratro.Battle.BattleFormulaProperty"/> class.
        /// </summary>
        public BattleFormulaProperty() { }
    }
}
