/*
 * Base for NPC states. NPCStateMachine calls Initialization on each of them when its entity is
 * enabled.
 */
namespace Fenratro.FSM.NPC
{
    public abstract class NPCState : GameState<NPCStateMachine>
    {
        public virtual void Initialization() { }
    }
}
