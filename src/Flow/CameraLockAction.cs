/*
 * Makes the main camera follow an entity's model. Subclasses supply the entity id, either from an
 * NPC id field or the player id from GameConfig.
 */
using Fenratro.Data;
using Fenratro.Features;
using UnityEngine;
using Fenratro.Utility;
namespace Fenratro.Flow {
/// <summary> 動作/鏡頭/鎖定物件/抽象類別 </summary>
public abstract class CameraLockAction : GameAction {
	protected abstract string GetId();

	public override bool GetValue() {
		if (!Application.isPlaying)
			return false;
		var entity = GetEntity(GetId());
		// Outside play mode, or with no entity for the id, the camera is untouched and false is
		// returned.
		if (entity == null)
			return false;

		GameObject model = entity.GetBaseComponent<ObjectComponent>().Model;
			// The target is the model's transform, not the entity itself.
			Game.MainCamera.Target = model.transform;
		return true;
	}

	public override string ToString() {
		return $"鏡頭鎖定 : {GetId()}";
	}
}

/// <summary> 動作/鏡頭/鎖定 NPC </summary>
[Description("動作/鏡頭/鎖定 NPC")]
[MenuOrder(2102)]
public class CameraLockNpcAction : CameraLockAction {
	[InputField("NPC 編號", true)]
	public string npcId;

	protected override string GetId() { return npcId; }
}

/// <summary> 動作/鏡頭/鎖定 Player </summary>
[Description("動作/鏡頭/鎖定 Player ")]
[MenuOrder(2103)]
public class CameraLockPlayerAction : CameraLockAction {

	protected override string GetId() { return GameConfig.Player; }
}
}
