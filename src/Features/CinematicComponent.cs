/*
 * The scheduler of a cinematic (Config/Cinematic): one run that calls back when it has played.
 */
namespace Fenratro.Features
{
    public class CinematicComponent : SchedulerComponent
    {
        public CinematicComponent(UpdaterManager.Updater updater) : base(updater)
        {
        }
    }
}
