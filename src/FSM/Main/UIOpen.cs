/*
 * Runs the shared enable step, then calls NpcPause(true) while a UI is open.
 */
namespace Fenratro.FSM.Main
{
    public class UIOpen : MainState
    {
        protected override void OnEnable()
        {
            base.OnEnable();
            NpcPause(true);
        }
    }
}
