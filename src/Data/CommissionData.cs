/*
 * Holds a table of Quest entries plus an IsWatch flag that starts false.
 */
using Fenratro.Flow;

namespace Fenratro.Data
{
    public class CommissionData : TableData<Quest>
    {
        public bool IsWatch = false;
    }
}
