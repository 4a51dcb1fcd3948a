/*
 * Event arguments for a removed unit, with its dead flag.
 */
namespace Fenratro.Battle
{
    public class UnitDestoryArgs : System.EventArgs
    {
        public bool isDead;

        public UnitDestoryArgs(bool isDead)
        {
            this.isDead = isDead;
        }
    }
}
