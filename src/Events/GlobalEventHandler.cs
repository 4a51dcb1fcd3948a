/*
 * Base for routed handlers: it registers with the router on construction, unregisters in its
 * finalizer, and casts untyped events to T with as, giving null on a mismatch.
 */
using System;

namespace Fenratro.Events
{
	public class GlobalEventHandler<T> : IEventListener<T>, IEventListener where T : EventArgs
	{
		protected EventRouter router;

		public GlobalEventHandler(EventRouter router)
		{
			this.router = router;
			this.router.AddListener(this);
		}

		~GlobalEventHandler()
		{
			router.RemoveListener(this);
		}

		public void OnEvent(EventArgs e)
		{
			OnEvent(e as T);
		}

		public virtual void OnEvent(T e)
		{
		}
	}
}
