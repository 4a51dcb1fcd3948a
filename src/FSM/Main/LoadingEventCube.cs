/*
 * Creates an EVENTCUBE entity for every event cube whose CreateCondition is null or true, all
 * within one frame. The table list is read once and cached in a static field.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Artemis;
using UnityEngine;
using Fenratro.Data;
using Fenratro.Features;

namespace Fenratro.FSM.Main
{
    class LoadingEventCube : LoadingItem
    {
		static List<EventCube> cubes;

		private int index;

		public LoadingEventCube(float weights) : base(weights)
        {
        }

		public override IEnumerator StartLoading()
        {
			if (cubes == null) cubes = Game.Data.Get<EventCube>().Values.ToList();

			index = 0;
			yield return null;

			if (cubes == null) {
				yield return null;
				OnLoadingFinish?.Invoke();
				yield break;
			}

			while (index < cubes.Count) {
				EventCube eventCube = cubes[index];
				bool condition = eventCube.CreateCondition == null || eventCube.CreateCondition.GetValue<bool>();
				if (condition) {
					// The cube record is passed in wrapped in an object array as the creation
					// argument.
					Game.EntityManager.CreateEntity(EntityType.EVENTCUBE, eventCube.Id, new object[] { eventCube });
				}
				index++;
			}
			yield return null;

			OnLoadingFinish?.Invoke();
		}
    }
}
