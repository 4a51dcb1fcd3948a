/*
 * Carries an item list and character mapping from CtrlBattle to the inventory window controllers.
 */
using System.Collections.Generic;
using Fenratro.Data;

namespace Fenratro.UI
{
    public class InventoryWindowInfo
    {
        public List<PropsInfo> Sort;
        public CharacterMapping Mapping;
    }
}
