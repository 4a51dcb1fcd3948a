/*
 * Defines flow-graph action nodes that edit a battle's win and lose conditions through
 * WuxiaBattleManager.BattleWinLose. Each GetValue returns Status.Error when no battle manager is
 * set. Otherwise it adds a lose condition, or removes a win or lose condition, under WinLoseID and
 * returns Status.Success. Each lose node passes a WinLoseOption, mostly with a string argument,
 * and ToString supplies the node's label.
 */
using Fenratro.Data;

namespace Fenratro.Flow.Battle
{
	[System.Serializable]
	[Description("動作/移除勝利條件")]
	public class BattleResultWinRemove : BattleResultWinLose
	{
		public override Status GetValue()
		{
			// With no manager nothing is removed, and any win condition with this id stays in
			// place.
			if (WuxiaBattleManager == null) return Status.Error;

			WuxiaBattleManager.BattleWinLose.RemoveWinNode(WinLoseID);

			return Status.Success;
		}

		public override string ToString()
		{
			return $"移除勝利條件 : {WinLoseID}";
		}
	}

	[System.Serializable]
	[Description("動作/增加失敗條件/直接失敗")]
	public class BattleResultLose : BattleResultWinLose
	{
		public override Status GetValue()
		{
			if (WuxiaBattleManager == null) return Status.Error;

			// Uses option None with no extra argument, so only the id and the option are recorded.
			WuxiaBattleManager.BattleWinLose.AddLoseNode(WinLoseID, WinLoseOption.None);

			return Status.Success;
		}

		public override string ToString()
		{
			return $"直接失敗";
		}
	}

	[System.Serializable]
	[Description("動作/增加失敗條件/陣營全滅")]
	public class BattleResultLoseFaction : BattleResultWinLose
	{
		[InputField("選擇陣營")]
		public Faction Faction;

		public override Status GetValue()
		{
			if (WuxiaBattleManager == null) return Status.Error;

			// The faction is sent as its underlying integer in decimal text, so the receiver gets
			// a number rather than the enum name.
			int faction = (int)Faction;

			WuxiaBattleManager.BattleWinLose.AddLoseNode(WinLoseID, WinLoseOption.FactionDefeat, faction.ToString());

			return Status.Success;
		}

		public override string ToString()
		{
			switch (Faction)
			{
				case Faction.Player: return $"玩家陣營全滅失敗";
				case Faction.Enemy: return $"敵方AI陣營全滅失敗";
				case Faction.Teamofplayer: return $"玩家AI陣營全滅失敗";
				// Factions outside these three get an empty label.
				default: return "";
			}
		}
	}

	[System.Serializable]
	[Description("動作/增加失敗條件/到達回合數")]
	public class BattleResultLoseTurn : BattleResultWinLose
	{
		[InputField("第幾回合")]
		public int Turn;

		public override Status GetValue()
		{
			if (WuxiaBattleManager == null) return Status.Error;

			// The turn is passed as text too; for example, Turn 12 becomes "12".
			WuxiaBattleManager.BattleWinLose.AddLoseNode(WinLoseID, WinLoseOption.Turn, Turn.ToString());

			return Status.Success;
		}

		public override string ToString()
		{
			return $"到達 : {Turn}回合數失敗";
		}
	}

	[System.Serializable]
	[Description("動作/增加失敗條件/目標死亡")]
	public class BattleResultLoseTargetDestroy : BattleResultWinLose
	{
		[InputField("目標ID")]
		public string TargetID;

		public override Status GetValue()
		{
			if (WuxiaBattleManager == null) return Status.Error;

			// The target id is passed unchanged, even when it is null or empty.
			WuxiaBattleManager.BattleWinLose.AddLoseNode(WinLoseID, WinLoseOption.TargetDestroy, TargetID);

			return Status.Success;
		}

		public override string ToString()
		{
			return $"目標 : {TargetID}死亡失敗";
		}
	}

	[System.Serializable]
	[Description("動作/增加失敗條件/角色到達目標點")]
	public class BattleResultLoseCharacterExit : BattleResultWinLose
	{
		[InputField("目標ID")]
		public string TargetID;

		public override Status GetValue()
		{
			if (WuxiaBattleManager == null) return Status.Error;

			WuxiaBattleManager.BattleWinLose.AddLoseNode(WinLoseID, WinLoseOption.CharacterExit, TargetID);

			return Status.Success;
		}

		public override string ToString()
		{
			return $"目標 : {TargetID}到達目標點失敗";
		}
	}

	[System.Serializable]
	[Description("動作/增加失敗條件/陣營到達目標點")]
	public class BattleResultLoseFactionExit : BattleResultWinLose
	{
		[InputField("選擇陣營")]
		public Faction Faction;

		public override Status GetValue()
		{
			if (WuxiaBattleManager == null) return Status.Error;

			int faction = (int)Faction;

			// Uses the same integer-as-text encoding as BattleResultLoseFaction, paired with
			// FactionExit.
			WuxiaBattleManager.BattleWinLose.AddLoseNode(WinLoseID, WinLoseOption.FactionExit, faction.ToString());

			return Status.Success;
		}

		public override string ToString()
		{
			switch (Faction)
			{
				case Faction.Player: return $"玩家陣營到達目標點失敗";
				case Faction.Enemy: return $"敵方AI陣營到達目標點失敗";
				case Faction.Teamofplayer: return $"玩家AI陣營到達目標點失敗";
				default: return "";
			}
		}
	}

	[System.Serializable]
	[Description("動作/移除失敗條件")]
	public class BattleResultLoseRemove : BattleResultWinLose
	{
		public override Status GetValue()
		{
			if (WuxiaBattleManager == null) return Status.Error;

			// Removal needs only the id; no option or argument is passed.
			WuxiaBattleManager.BattleWinLose.RemoveLoseNode(WinLoseID);

			return Status.Success;
		}

		public override string ToString()
		{
			return $"移除失敗條件 : {WinLoseID}";
		}
	}
}
