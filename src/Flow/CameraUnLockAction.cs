/*
 * Clears the main camera's follow target, undoing a lock; it runs without a play-mode check.
 */
using Fenratro.Features;
using Fenratro.Utility;
namespace Fenratro.Flow {
/// <summary> 動作/鏡頭/解鎖 NPC 或  Player </summary>
[Description("動作/鏡頭/解鎖 NPC 或  Player ")]
[MenuOrder(2104)]
public class CameraUnLockAction : GameAction{

	public override bool GetValue() {
		Game.MainCamera.Target = null;
		return true;
	}

	public override string ToString() {
		return "解鎖角色";
	}
}
}
