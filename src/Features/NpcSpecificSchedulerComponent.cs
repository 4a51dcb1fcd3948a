/*
 * A schedule given to an NPC for a particular occasion; while the NPC holds one, its state machine
 * pauses and resumes this one instead of the daily schedule.
 */
namespace Fenratro.Features
{
    public class NpcSpecificSchedulerComponent : NpcSchedulerComponent
    {
        public NpcSpecificSchedulerComponent(UpdaterManager.Updater updater) : base(updater)
        {
        }
    }
}
