/*
 * Switches the behaviour scheduler of an NPC in the current scene. It finds the entity by id,
 * reads its NpcComponent, and writes the new scheduler id into the game data's behaviour table
 * under that NPC's behaviour id.
 */
using UnityEngine;
using Fenratro.Flow;
using Fenratro.Data;
using Fenratro.Components;
using Fenratro.Data.Converter;
using Fenratro.Events;
using Fenratro.Utility;
namespace Fenratro.Flow {
/// <summary> 動作/NPC 設定/當前行為排程 </summary>
[MenuOrder(2085)]
[Description("動作/NPC 設定/當前行為排程")]
public class SetNpcCurrentSchedulerIdAction : GameAction {
	[InputField("npc 編號", true)]
	public string npcId;
	[InputField("排程編號", true)]
	public string schedulerId;

	public override bool GetValue() {
		if (!Application.isPlaying)
			return false;

		var entity = GetEntity(npcId);
		if (entity == null) { Logger.Log($"當前場景中沒有npc : {npcId} , 不能更改當前行為排程"); return false; }

		var npc = entity.GetComponent<Features.NpcComponent>();
		// An entity without an NpcComponent is left alone, yet the node still reports true.
		if (npc != null)
			Game.GameData.Behaviour[npc.Behaviour.Id].SchedulerId = schedulerId;
		
		return true;
	}

	public override string ToString() {
		string scheduler = schedulerId.IsNullOrEmpty() ? "NULL" : schedulerId;
		return $"npc 編號: {npcId} 的當前行為排程變換為{scheduler}";
	}
}
}
