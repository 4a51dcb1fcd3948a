/*
 * Defines a load-game event carrying no data and a handler registered for it with the router.
 */
namespace Fenratro.Events
{
	public class LoadGameEventArgs : System.EventArgs
	{
	}

	public class LoadGameEventHandler : GlobalEventHandler<LoadGameEventArgs>
	{
		public LoadGameEventHandler(EventRouter router) : base(router)
		{
		}

		public override void OnEvent(LoadGameEventArgs e)
		{
		}
	}
}
