/*
 * Describes an achievement change as an id, a value and an Add, Sub, Set or Clear operation. Its
 * handler registers with Game.Event on construction and removes itself in its finalizer.
 */
using System;
using UnityEngine;

namespace Fenratro.Events
{
	public class AchievementEventArgs : EventArgs
	{
		public enum Method
		{
			Add,
			Sub,
			Set,
			Clear,
		}
		public string AchievementId { get; set; }

		public int Value { get; set; }

		public Method OperationMethod { get; set; }
	}

	public class AchievementEventHandler : GlobalEventHandler<AchievementEventArgs>
	{
		public AchievementEventHandler(EventRouter router) : base(router)
		{
			Game.Event.AddListener(this);
		}

		~AchievementEventHandler()
		{
			Game.Event.RemoveListener(this);
		}

		public void OnEvent(AchievementEventArgs e)
		{
		}

	}
}
