/*
 * The game's main state machine: its states are the MainState components on the same GameObject
 * (InitGame first), and the events they send move it between them.
 */
namespace Fenratro.FSM.Main
{
    public class MainStateMachine : GameStateMachine
    {
    }
}
