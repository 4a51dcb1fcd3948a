/*
 * The daily schedule of an NPC entity (Config/Schedule/{behaviour's SchedulerId}); the NPC's state
 * machine pauses it while the NPC is paused and resumes (or first starts) it when the NPC resumes.
 */
namespace Fenratro.Features
{
    public class NpcSchedulerComponent : SchedulerComponent
    {
        public NpcSchedulerComponent(UpdaterManager.Updater updater) : base(updater)
        {
        }
    }
}
