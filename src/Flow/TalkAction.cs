/*
 * Opens a dialogue by sending a TalkEventArgs with the talk id, falling back to the NPC's default
 * talk when none is given, and finishes the node when the talk view hides.
 */
using System;
using Fenratro.Events;
using Fenratro.Features;
using Fenratro.UI;
using UnityEngine;

namespace Fenratro.Flow {

/// <summary> 動作/開啟對話 </summary>
[Description("動作/開啟對話")]
[MenuOrder(2030)]
public class TalkAction : RunnableAction {

	[InputField("對話編號 (不填表示開啟 NPC 預設對話)", true)]
	public string talkId;

	public override bool GetValue() {

        
        // This runs before the play-mode check. A talk id of "mod_BattleSeed" also starts a battle
        // whose id is "modRandomBattle_bt_" plus the current map id.
        mod_CreateRandomBattle(talkId);
		if (!Application.isPlaying)
			return false;

		var entity = GetEntity();
		string _talkId = talkId;
		if (_talkId.IsNullOrEmpty()) {

			if (entity == null) {
				Logger.Log("沒有Enity, 又不填對話編號 = = ???", Logger.LogLevel.ERROR);
				return false;
			}

			var npc = entity.GetComponent<NpcComponent>();
			if (npc == null) {
				Logger.Log("Enity不是Npc要我去哪抓預設對話????", Logger.LogLevel.ERROR);
				return false;
			}
			_talkId = npc.Behaviour.TalkId;
		}
		var eventArgs = new TalkEventArgs();
		eventArgs.TalkId = _talkId;
		eventArgs.Owner = entity;
		// The node completes only when the talk view hides, not when the event is sent.
		eventArgs.OnViewHide = OnComplete;
		Game.Event.Send(eventArgs);
		return true;
	}

	public override void Start() {
		// When no talk could be opened, completing at once keeps the flow from waiting on a view
		// that never shows.
		if (!GetValue()) {
			OnComplete();
		}
	}

	public override void Stop() {
		Game.UI.Hide<UITalk>();
	}

	public override void Resume() {

	}

	public override void Pause() {

	}

	public override string ToString() {
		string _talkId = String.IsNullOrEmpty(talkId) ? "NPC預設對話" : talkId;
		return "對話編號 : " + _talkId;
	}

    public void mod_CreateRandomBattle(string id)
	{
        if ("mod_BattleSeed".Equals(id))
        new BattleAction
        {
            battleId = "modRandomBattle_bt_" + Game.GameData.MapId
        }.GetValue();
	}
}
}
