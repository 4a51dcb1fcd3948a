/*
 * Opens the talk UI for a routed talk id. With an owner entity, it first binds that entity as the
 * Entity variable on the conditions and behaviours of every talk reachable through NextTalk and
 * FailTalk. It then turns the player toward the NPC, and when the NPC's behaviour allows turning,
 * it delays the first line until the NPC has turned back. Without an owner the first talk is shown
 * straight away.
 */
using Artemis;
using Fenratro.Data;
using Fenratro.Features;
using Fenratro.FSM;
using Fenratro.FSM.NPC;
using Fenratro.FSM.Player;
using Fenratro.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Fenratro.Events
{
	public class TalkEventArgs : System.EventArgs
	{
		public string TalkId { get; set; }

		/// <summary>
		/// Defaults to true and is passed through to SetFirstTalk.
		/// </summary>
		public bool OnUIEnd { get; set; } = true;

		public Entity Owner { get; set; }

		public Action OnViewHide { get; set; }

	}

	public class TalkEventHandler : GlobalEventHandler<TalkEventArgs>
	{
		public TalkEventHandler(EventRouter router) : base(router)
		{
		}

		public override void OnEvent(TalkEventArgs args)
		{
			Talk talk = Game.Data.Get<Talk>(args.TalkId);

			if (talk == null)
			{
				Logger.Log("找不到編號: " + args.TalkId + "的對話", Logger.LogLevel.ERROR);
				return;
			}

			var ui = Game.UI.Open<UITalk>();
			var owner = args.Owner;
			if (owner != null)
			{
				var allTalk = GetAllTalk(talk);
				for (int i = 0; i < allTalk.Count; i++)
				{
					var item = allTalk[i];
					if (item.Condition != null)
						item.Condition.SetVariable("Entity", owner);

					if (item.Behaviour != null)
						item.Behaviour.SetVariable("Entity", owner);
				}

				Entity entity = Game.EntityManager.GetPlayerEntity();
				PlayerStateMachine playerFSM = entity.GetComponent<PlayerStateMachine>();
				ObjectComponent player = entity.GetComponent<ObjectComponent>();
				NPCStateMachine npc = owner.GetComponent<NPCStateMachine>();
				NpcComponent npcInfo = owner.GetComponent<NpcComponent>();

				if (npc != null && npcInfo != null)
				{
					// Uses localPosition with y zeroed. An NPC at (3,0,4) and a player at (0,1,0)
					// give (3,0,4) for the player's turn and (-3,0,-4) for the NPC's.
					Vector3 direction = npcInfo.Model.transform.localPosition - player.Model.transform.localPosition;
					direction.y = 0;
					TrunEventArgs trunArgs = new TrunEventArgs();
					trunArgs.Direction = direction;
					playerFSM.SendEvent("TURN", trunArgs);
					if (npcInfo.Behaviour.IsTurn)
					{
						TrunEventArgs npcArgs = new TrunEventArgs();
						npcArgs.Direction = -direction;
						npcArgs.OnCompleted = () => ui.SetFirstTalk(talk, args.OnViewHide, args.OnUIEnd);
						npc.SendEvent("TURN", npcArgs);
						// Returning here leaves the UI call to the NPC's OnCompleted callback, so
						// the first talk is not shown twice.
						return;
					}
				}
				ui.SetFirstTalk(talk, args.OnViewHide, args.OnUIEnd);
			}
			else
			{
				ui.SetFirstTalk(talk, args.OnViewHide, args.OnUIEnd);
			}
		}

		/// <summary>
		/// Depth-first walk; the Contains check skips talks already collected, so cycles in the
		/// talk graph end.
		/// </summary>
		private List<Talk> GetAllTalk(Talk talk)
		{
			List<Talk> talks = new List<Talk>();
			Stack<Talk> stack = new Stack<Talk>();
			stack.Push(talk);
			while (stack.Count > 0)
			{
				Talk t = stack.Pop();
				talks.Add(t);
				List<Talk> nextTalk = t.NextTalk;
				if (nextTalk != null)
				{
					int count = nextTalk.Count;
					for (int i = 0; i < count; i++)
					{
						if (talks.Contains(nextTalk[i]) == false)
							stack.Push(nextTalk[i]);
					}
				}

				if (t.FailTalk != null)
				{
					if(talks.Contains(t.FailTalk) == false)
					{
						stack.Push(t.FailTalk);
					}
				}
			}
			return talks;
		}
	}
}
