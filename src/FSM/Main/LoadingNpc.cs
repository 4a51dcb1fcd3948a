/*
 * Creates NPC entities from the NPC data table within one frame. Each NPC tries its behaviour ids
 * in order and gets at most one entity, built with the first behaviour whose CreateCondition is
 * null or true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using Fenratro.Data;
using Fenratro.Utility;
using Artemis;
using Fenratro.Features;
using Fenratro.Manager;

namespace Fenratro.FSM.Main
{
    class LoadingNpc : LoadingItem
    {
		/// <summary>
		/// Read from data once and shared by every LoadingNpc, so later loads reuse the same list.
		/// </summary>
		static List<Npc> npcs;
		private int index;

		public LoadingNpc(float weights) : base(weights)
		{
		}

        public override IEnumerator StartLoading()
        {
            if (npcs == null) npcs = Game.Data.Get<Npc>().Values.ToList();

            index = 0;
            yield return null;

            if (npcs == null)
            {
                yield return null;
                OnLoadingFinish?.Invoke();
                yield break;
            }

            while (index < npcs.Count)
            {
                Npc npc = npcs[index];
                if (npc.BehaviourId != null)
                    for (int i = 0; i < npc.BehaviourId.Count; i++)
                    {
                        var behaviourId = npc.BehaviourId[i];
                        var behaviour = Game.GameData.Behaviour[behaviourId];

                        // Null behaviour entries are skipped, moving on to the next id.
                        if (behaviour == null) continue;

                        bool condition = behaviour.CreateCondition == null
                            || behaviour.CreateCondition.GetValue<bool>();
                        if (condition)
                        {
                            Game.EntityManager.CreateEntity(EntityType.NPC, npc.Id, npc, behaviourId);
                            // For example, ids [A, B] where A's condition is false and B's is null
                            // create one entity using B.
                            break;
                        }
                    }
                index++;
            }
            yield return null;
            OnLoadingFinish?.Invoke();
        }

    }
}
