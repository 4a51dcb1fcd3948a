/*
 * Routes EventArgs to listeners keyed by the exact runtime type of the event. Listeners are held
 * through weak references, and dead ones are pruned after each dispatch. The constructor creates
 * the built-in handlers, each of which registers itself through GlobalEventHandler's constructor,
 * and keeps them in a strong list so they stay reachable while the router is. Buffered sends are
 * queued and delivered in order when Update runs.
 */
using Fenratro.Resource;
using System;
using System.Collections.Generic;
using Artemis;

namespace Fenratro.Events
{
	public class EventRouter : IEventRouter
	{
		/// <summary>
		/// Maps an EventArgs type to weak references of its listeners; a key is removed once its
		/// list empties.
		/// </summary>
		Dictionary<Type, List<WeakReference>> eventListener = new Dictionary<Type, List<WeakReference>>();
		List<WeakReference> willRemove = new List<WeakReference>();
		List<EventArgs> bufferedEvents = new List<EventArgs>();
		/// <summary>
		/// Strong references to the handlers created below, which keep them from being collected
		/// while only weak references sit in eventListener.
		/// </summary>
		List<IEventListener> listener = new List<IEventListener>();
		public EffectEventHandler EffectHandler { get; private set; }
		public UnfoldingWeaponEventHandler UnfoldingWeaponEventHandler { get; private set; }
		public BattleHitEventHander BattleHitEventHander { get; private set; }
		public BattleMoveEventHander BattleMoveEventHander { get; private set; }
		public BattleCatahEventHander BattleCatahEventHander { get; private set; }
		public ObjectCreateHandler ObjectHandler { get; private set; }

		public EventRouter(IResourceProvider resource, ICoroutineRunner runner, EntityWorld world)
		{
			listener.Add(new SoundEventHandler(this, resource));
			listener.Add(new TalkEventHandler(this));

			this.EffectHandler = new EffectEventHandler(this, resource, runner);
			listener.Add(EffectHandler);

			this.UnfoldingWeaponEventHandler = new UnfoldingWeaponEventHandler(this, resource, runner);
			listener.Add(this.UnfoldingWeaponEventHandler);

			this.BattleHitEventHander = new BattleHitEventHander(this);
			listener.Add(this.BattleHitEventHander);

			this.BattleMoveEventHander = new BattleMoveEventHander(this);
			listener.Add(this.BattleMoveEventHander);

			this.BattleCatahEventHander = new BattleCatahEventHander(this);
			listener.Add(this.BattleCatahEventHander);

			this.ObjectHandler = new ObjectCreateHandler(this, resource);
			listener.Add(this.ObjectHandler);
		}

		public void AddListener<T>(IEventListener<T> listener) where T : EventArgs
		{
			// Registration follows every IEventListener<> interface the runtime type implements,
			// not just T, so one object can receive several event types.
			Type[] interfaces = listener.GetType().GetInterfaces();
			for (int i = 0; i < interfaces.Length; i++)
			{
				Type type = interfaces[i];
				if (type.IsGenericType == false ||
					type.GetGenericTypeDefinition() != typeof(IEventListener<>)) continue;

				type = type.GetGenericArguments()[0];
				WeakReference weakReference = new WeakReference(listener);
				if (eventListener.ContainsKey(type))
				{
					eventListener[type].Add(weakReference);
				}
				else
				{
					List<WeakReference> list = new List<WeakReference>();
					eventListener.Add(type, list);
					list.Add(weakReference);
				}
			}
		}

		public void RemoveListener<T>(IEventListener<T> listener) where T : EventArgs
		{
			Type[] interfaces = listener.GetType().GetInterfaces();
			for (int i = 0; i < interfaces.Length; i++)
			{
				Type type = interfaces[i];
				if (type.IsGenericType == false ||
					type.GetGenericTypeDefinition() != typeof(IEventListener<>)) continue;

				type = type.GetGenericArguments()[0];
				if (eventListener.ContainsKey(type))
				{
					List<WeakReference> weakReferences = eventListener[type];
					// Matches by the referenced object. If no reference matches, Find returns null
					// and Remove does nothing.
					WeakReference weakReference = weakReferences.Find((item) => item.Target == listener);
					weakReferences.Remove(weakReference);
					if (weakReferences.Count == 0)
					{
						eventListener.Remove(type);
					}
				}
				else
				{
					Logger.Log(type.Name + " 無此型別的事件處理器 !!", Logger.LogLevel.ERROR);
				}
			}
		}

		public void Send<T>(T e) where T : EventArgs
		{
			// Dispatch uses the event's runtime type with an exact key match, so an event whose
			// type derives from a registered type reaches no listener and logs an error.
			Type type = e.GetType();
			if (eventListener.ContainsKey(type))
			{
				List<WeakReference> list = eventListener[type];
				for (int i = 0; i < list.Count; i++)
				{
					if (list[i].IsAlive == true)
					{
						// The non-generic OnEvent is called; GlobalEventHandler casts the event
						// back to its T.
						IEventListener _listener = list[i].Target as IEventListener;
						_listener.OnEvent(e);
					}
					else
					{
						// Collected listeners are removed only after the loop, so indexes stay
						// valid during dispatch.
						willRemove.Add(list[i]);
					}
				}

				for (int i = 0; i < willRemove.Count; i++)
				{
					list.Remove(willRemove[i]);
				}

				if (willRemove.Count > 0)
				{
					willRemove.Clear();
					if (list.Count == 0)
					{
						eventListener.Remove(type);
					}
				}
			}
			else
			{
				Logger.Log(type.Name + " 無此型別的事件處理器 !!", Logger.LogLevel.ERROR);
			}
		}

		public void Send<T>(T e, bool buffered) where T : EventArgs
		{
			// The event is queued regardless of the flag's value until Update drains it.
			bufferedEvents.Add(e);
		}

		public void Update()
		{
			if (bufferedEvents.Count == 0) return;

			// Events queued while draining are appended and delivered in the same pass, in order.
			while (bufferedEvents.Count > 0)
			{
				Send(bufferedEvents[0]);
				bufferedEvents.RemoveAt(0);
			}

			bufferedEvents.Clear();
		}
	}
}
