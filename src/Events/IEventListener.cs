/*
 * Listener contracts: a non-generic OnEvent for any EventArgs, and a typed overload for one
 * subtype.
 */
using System;

namespace Fenratro.Events
{
	public interface IEventListener
	{
		void OnEvent(EventArgs e);
	}

	public interface IEventListener<T> : IEventListener
		where T : EventArgs
	{
		void OnEvent(T e);
	}
}
