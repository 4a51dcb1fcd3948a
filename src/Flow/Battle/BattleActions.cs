/*
 * Defines battle action nodes: each one's GetValue does its work and returns a Status. They cover
 * debug logging, local or global flag arithmetic, HP and MP changes, adding and removing buffs,
 * switching music and adding units. Most of them need WuxiaBattleManager and return Error when it
 * is null. Several accept unit ids written as "party" followed by an index. Those are resolved
 * through Game.GameData.Party to a member id before units are looked up or added. The fields
 * marked InputField are each node's inputs.
 */
using System;
using Fenratro.Battle;
using Fenratro.Data;
using Fenratro.Flow;
using Fenratro.Utility;
using UnityEngine;
using System.Collections.Generic;
using Method = Fenratro.Flow.Method;
using Logger = Fenratro.Logger;

namespace Fenratro.Flow.Battle
{
	[Description("除錯用/訊息")]
	public class DebugBattleAction : BattleActionNode
	{
		[InputField("除錯訊息")]
		public string message;

		public override Status GetValue()
		{
			Logger.Log("DebugBattleAction : " + message);
			return Status.Success;
		}

		public override string ToString() => "印出 " + message;
	}

	public abstract class SetFlagBattleAction : BattleActionNode
	{
		[InputField("旗標名稱")]
		public string flagName = string.Empty;

		[InputField("動作")]
		public Method method;

		[InputField("值")]
		public int value = 0;

		protected abstract void ClearFlag();

		protected abstract int GetFlagValue();

		protected abstract void SetFlagValue(int value);

		/// <summary>
		/// Clear is handled apart from the arithmetic methods, so subclasses can reset the flag
		/// their own way. Every other method reads the current value, changes it and writes it
		/// back, even when the method matches no case and the value is unchanged.
		/// </summary>
		public override Status GetValue()
		{
			if (method == Method.Clear)
			{
				ClearFlag();
			}
			else
			{
				int currentValue = GetFlagValue();
				switch (method)
				{
					case Method.Add:
						currentValue += value;
						break;
					case Method.Sub:
						currentValue -= value;
						break;
					case Method.Assign:
						currentValue = value;
						break;
					default:
						break;
				}
				SetFlagValue(currentValue);
			}
			return Status.Success;
		}

		public override string ToString()
		{
			string methodName = method.ToString();
			// Reflection reads the DisplayNameAttribute on the enum member named by the current
			// method. When that member has no such attribute, the plain enum name stays in the
			// text.
			var display = method.GetType().GetField(method.ToString())
				.GetCustomAttributes(typeof(DisplayNameAttribute), false);
			if (display != null && display.Length > 0)
			{
				methodName = (display[0] as DisplayNameAttribute).Name;
			}

			return $"旗標 {flagName} {methodName} {value}";
		}
	}

	[Description("動作/設定戰鬥旗標")]
	public class SetLocalFlagBattleAction : SetFlagBattleAction
	{
		protected override void ClearFlag() => Graph.SetVariable(flagName, 0);

		/// <summary>
		/// Returns 0 when the graph is not a BattleBehaviourGraph or has no variable with this
		/// name. For example, Add 3 on a missing flag starts from 0 and stores 3.
		/// </summary>
		protected override int GetFlagValue()
		{
			if (Graph is BattleBehaviourGraph battleBehaviourGraph)
			{
				if (battleBehaviourGraph.Variables.ContainsKey(flagName))
					return Graph.GetVariable<int>(flagName);
			}
			return 0;
		}

		protected override void SetFlagValue(int value) => Graph.SetVariable(flagName, value);
	}

	[Description("動作/設定全域旗標")]
	public class SetGlobalFlagBattleAction : SetFlagBattleAction
	{
		protected override void ClearFlag() => Game.GameData.Flag[flagName] = 0;

		/// <summary>
		/// The value is read and written through Game.GameData.Flag, so global flags persist beyond
		/// this graph, unlike the local variant that uses graph variables.
		/// </summary>
		protected override int GetFlagValue()
		{
			return Game.GameData.Flag[flagName];
		}

		protected override void SetFlagValue(int value) => Game.GameData.Flag[flagName] = value;
	}

	public abstract class CalculatorAction : BattleActionNode
	{
		[InputField("修改方式", true)]
		public Method method;

		[InputField("值", true)]
		public int value = 1;

		/// <summary>
		/// Applies the chosen method to current. Given current 10 and value 4: Assign gives 4, Add
		/// 14, Sub 6 and Clear 0; any other method returns 10 unchanged.
		/// </summary>
		public int Execute(int current)
		{
			switch (method)
			{
				case Method.Assign:
					return value;
				case Method.Add:
					return current += value;
				case Method.Sub:
					return current -= value;
				case Method.Clear:
					return 0;
				default:
					return current;
			}
		}

		public override string ToString()
		{
			// The "g" format yields the enum member's name, which EnumDisplayName uses to look up
			// the text shown for it.
			string methodName = EnumDisplayName.GetEnumDisplayName(typeof(Method), method.ToString("g"));
			return $"{methodName} {value}";
		}
	}

	[Description("動作/調整血量(百分比)")]
	public class BattleResultUnitHP : CalculatorAction
	{
		[InputField("部隊編號(可用逗號分開)")]
		public string unitid = "";
		
		/// <summary>
		/// This overload treats value as a percentage of max, truncated toward zero by the int
		/// cast. With max 150 and value 33, Assign gives 49 (49.5 truncated) and Add gives current
		/// + 49. MP uses the single-argument base version instead, so its value is absolute.
		/// </summary>
		public int Execute(int current, int max)
		{
			switch (method)
			{
				case Method.Assign:
					return (int)(max * (value / 100f));
				case Method.Add:
					return current + (int)(max * (value / 100f));
				case Method.Sub:
					return current - (int)(max * (value / 100f));
				case Method.Clear:
					return 0;
				default:
					return current;
			}
		}

		/// <summary>
		/// Runs the same resolution and HP change as GetValue, but against a manager passed in, and
		/// reports nothing back: a bad party entry only logs and returns.
		/// </summary>
		public void GetTestValue(WuxiaBattleManager manager)
		{
			string[] unitIds = unitid.Split(',');
			for (int j = 0; j < unitIds.Length; j++)
			{
				string UnitID = unitIds[j];
				if (UnitID.Contains("party"))
				{
					string Target = UnitID.Substring("party".Length, UnitID.Length - "party".Length);
					int idx = -1;
					Party party = Game.GameData.Party;
					if (int.TryParse(Target, out idx))
					{
						if (idx < party.Count)
						{
							UnitID = party.GetPartyByIndex(idx);
						}
						else
						{
							Logger.LogError($"沒有{idx}號 隊友");
							return;
						}
					}
					else
					{
						Logger.LogError($"調整隊友戰鬥人員血量失敗 {UnitID}");
						return;
					}
				}

				var units = manager.GetUnitsById(UnitID);
				for (int i = 0; i < units.Count; i++)
				{
					var unit = units[i];
					unit.SetHP(Execute(unit.HP, unit.MaxHP));
				}
			}
		}

		public override Status GetValue()
		{
			if (WuxiaBattleManager == null)
				return Status.Error;

			// Each comma-separated id is handled in turn. A bad party entry returns at once, so
			// the HP of units handled for earlier ids in the list has already changed.
			string[] unitIds = unitid.Split(',');
			for (int j = 0; j < unitIds.Length; j++)
			{
				string UnitID = unitIds[j];
				if (UnitID.Contains("party"))
				{
					// Drops the first five characters (the length of "party"), so "party2" leaves
					// "2". The index must then be below party.Count: an index too large returns
					// Failure, and text that does not parse returns Error.
					string Target = UnitID.Substring("party".Length, UnitID.Length - "party".Length);
					int idx = -1;
					Party party = Game.GameData.Party;
					if (int.TryParse(Target, out idx))
					{
						if (idx < party.Count)
						{
							UnitID = party.GetPartyByIndex(idx);
						}
						else
						{
							Logger.LogError($"沒有{idx}號 隊友");
							return Status.Failure;
						}
					}
					else
					{
						Logger.LogError($"調整隊友戰鬥人員血量失敗 {UnitID}");
						return Status.Error;
					}
				}

				// Every unit registered under the id is changed, not just the first one.
				var units = WuxiaBattleManager.GetUnitsById(UnitID);
				for (int i = 0; i < units.Count; i++)
				{
					var unit = units[i];
					unit.SetHP(Execute(unit.HP, unit.MaxHP));
				}
			}
			return Status.Success;
		}
	}

	[Description("動作/調整內力")]
	public class BattleResultUnitMP : CalculatorAction
	{
		[InputField("部隊編號(可用逗號分開)")]
		public string unitid = "";

		public override Status GetValue()
		{
			if (WuxiaBattleManager == null)
				return Status.Error;

			// Follows the same id and party resolution as the HP node, with the same Failure and
			// Error results. It differs only in applying the absolute calculation to MP.
			string[] unitIds = unitid.Split(',');
			for (int j = 0; j < unitIds.Length; j++)
			{
				string UnitID = unitIds[j];
				if (UnitID.Contains("party"))
				{
					string Target = UnitID.Substring("party".Length, UnitID.Length - "party".Length);
					int idx = -1;
					Party party = Game.GameData.Party;
					if (int.TryParse(Target, out idx))
					{
						if (idx < party.Count)
						{
							UnitID = party.GetPartyByIndex(idx);
						}
						else
						{
							Logger.LogError($"沒有{idx}號 隊友");
							return Status.Failure;
						}
					}
					else
					{
						Logger.LogError($"調整隊友戰鬥人員內力失敗 {UnitID}");
						return Status.Error;
					}
				}

				var units = WuxiaBattleManager.GetUnitsById(UnitID);
				for (int i = 0; i < units.Count; i++)
				{
					var unit = units[i];
					unit.MP = Execute(unit.MP);
				}
			}
			return Status.Success;
		}
	}

	[Description("動作/單位加入增益")]
	[System.Serializable]
	public class BattleResultAddBuff : BattleActionNode
	{
		/// <summary>
		/// 戰鬥中單位的實體編號
		/// </summary>
		[InputField("部隊ID")]
		public string unitID;

		[InputField("狀態ID")]
		public string buffId;

		[InputField("是否為增益")]
		public bool isbuffer = true;

		public override Status GetValue()
		{
			if (WuxiaBattleManager == null)
				return Status.Error;

			// FindAll matches every unit whose UnitID equals the field. Each match gets the buff,
			// then BuffEffect is applied with isbuffer to mark it as a buff or a debuff.
			var units = WuxiaBattleManager.UnitGenerator.WuxiaUnits.FindAll(x => x.UnitID == unitID);
			if (units == null)
			{
				return Status.Success;
			}
			for (int i = 0; i < units.Count; i++)
			{
				var unit = units[i];
				unit.AddBuffer(buffId);
				WuxiaBattleManager.BuffEffect(unit,isbuffer);
			}
			return Status.Success;
		}

		public override string ToString()
		{
			return $"{unitID}加入增益 : {buffId}";
		}
	}

	[Description("動作/單位移除增益")]
	[System.Serializable]
	public class BattleResultRmoveBuff : BattleActionNode
	{
		/// <summary>
		/// 戰鬥中單位的實體編號
		/// </summary>
		[InputField("部隊ID")]
		public string unitID;

		[InputField("狀態ID")]
		public string buffId;

		public override Status GetValue()
		{
			if (WuxiaBattleManager == null)
				return Status.Error;

			// Looks up a single unit through the generator's indexer. When there is no unit the
			// node still returns Success, so a missing target does not stop the graph.
			var unit = WuxiaBattleManager.UnitGenerator[unitID];
			
			if (unit == null)
			{
				return Status.Success;
			}
			
			unit.RemoveBuffer(buffId);
			return Status.Success;
		}

		public override string ToString()
		{
			return $"{unitID}移除增益 : {buffId}";
		}
	}
	
	[Description("動作/轉換音樂")]
	[System.Serializable]
	public class BattleResultChangeMusic : BattleActionNode
	{
		/// <summary>
		/// 音樂名
		/// </summary>
		[InputField("音樂名(需加副檔名)")]
		public string MusicName;
		
		[InputField("轉換時間")]
		public float FadeTime;
		
		[InputField("是否連續")]
		public bool Continuous;

		public override Status GetValue()
		{
			if (WuxiaBattleManager == null)
				return Status.Error;

			// Requires a battle manager even though only the music player is used. FadeTime and
			// Continuous are passed through unchanged.
			Game.MusicPlayer.ChangeMusic(MusicName, FadeTime, 1, Continuous);
			
			return Status.Success;
		}

		public override string ToString()
		{
			return $"切換音樂 : {MusicName} 淡出時間 : {FadeTime} 是否連續 : {Continuous}";
		}
	}

	[Description("動作/加入部隊")]
	[System.Serializable]
	public class BattleResultAddUnit : BattleActionNode
	{
		/// <summary>
		/// 戰鬥中單位的實體編號
		/// </summary>
		[InputField("部隊ID")]
		public string UnitID;

		[InputField("陣營")]
		public Faction Faction;

		[InputField("格子編號")]
		public int CellNumber;

		[InputField("放大倍率")]
		public float Magnification = 1f;

		public override Status GetValue()
		{
			if (WuxiaBattleManager == null)
				return Status.Error;

			// In a battle area whose id contains this marker, a random group of enemies is added
			// first. After that, the configured unit below is added as well.
			if (WuxiaBattleManager.BattleArea.Id.Contains("modRandomBattle_bt_")) //野外戰鬥
			{
				//選擇隨機一個怪物ID
				//先劃分怪物版圖
				List<int> EnemyPort = new List<int>();
				
				EnemyPort.Add(104202202);
				EnemyPort.Add(104201203);
				EnemyPort.Add(103203200);
				EnemyPort.Add(103202201);
				EnemyPort.Add(103201202);
				EnemyPort.Add(103200203);
				EnemyPort.Add(102204102);
				EnemyPort.Add(102203101);
				EnemyPort.Add(102202200);
				EnemyPort.Add(102201201);
				EnemyPort.Add(102200202);
				EnemyPort.Add(102101203);
				EnemyPort.Add(101205104);
				EnemyPort.Add(101204103);
				EnemyPort.Add(101203102);
				EnemyPort.Add(101202101);
				EnemyPort.Add(101201200);
				EnemyPort.Add(101200201);
				EnemyPort.Add(101101202);
				EnemyPort.Add(101102203);
				EnemyPort.Add(200205105);
				EnemyPort.Add(200204104);
				EnemyPort.Add(200203103);
				EnemyPort.Add(200202102);
				EnemyPort.Add(200201101);
				EnemyPort.Add(200200200);
				EnemyPort.Add(200101201);
				EnemyPort.Add(200102202);
				EnemyPort.Add(200103203);
				EnemyPort.Add(201204105);
				EnemyPort.Add(201203104);
				EnemyPort.Add(201202103);
				EnemyPort.Add(201201102);
				EnemyPort.Add(201200101);
				EnemyPort.Add(201101200);
				EnemyPort.Add(201102201);
				EnemyPort.Add(201103202);
				EnemyPort.Add(202203105);
				EnemyPort.Add(202202104);
				EnemyPort.Add(202201103);
				EnemyPort.Add(202200102);
				EnemyPort.Add(202101101);
				EnemyPort.Add(202102200);
				EnemyPort.Add(202103201);
				EnemyPort.Add(203202105);
				EnemyPort.Add(203201104);
				EnemyPort.Add(203200103);
				EnemyPort.Add(203101102);
				EnemyPort.Add(203102101);
				EnemyPort.Add(204201105);
				EnemyPort.Add(204200104);
				EnemyPort.Add(204101103);
				EnemyPort.Add(104203201);
				EnemyPort.Add(103204101);
				EnemyPort.Add(102205103);
				EnemyPort.Add(204102102);
				EnemyPort.Add(203103200);
				EnemyPort.Add(202104202);
				EnemyPort.Add(201104203);
				EnemyPort.Add(102102204);
				EnemyPort.Add(101103204);
				EnemyPort.Add(200104204);
				EnemyPort.Add(103101204);
				EnemyPort.Add(104200204);
				EnemyPort.Add(105201204);
				EnemyPort.Add(105202203);
				EnemyPort.Add(106201205);
				EnemyPort.Add(105200205);
				EnemyPort.Add(104101205);
				EnemyPort.Add(103102205);
				EnemyPort.Add(102103205);
				EnemyPort.Add(101104205);
				EnemyPort.Add(200105205);
				EnemyPort.Add(201105204);
				EnemyPort.Add(106200206);
				EnemyPort.Add(105101206);
				EnemyPort.Add(104102206);
				EnemyPort.Add(103103206);
				EnemyPort.Add(102104206);
				EnemyPort.Add(101105206);
				EnemyPort.Add(102105207);
				EnemyPort.Add(103104207);
				EnemyPort.Add(104103207);
				EnemyPort.Add(105102207);
				EnemyPort.Add(107200207);
				EnemyPort.Add(106101207);
				EnemyPort.Add(101106207);
				EnemyPort.Add(200106206);
				EnemyPort.Add(102106208);
				EnemyPort.Add(103105208);
				EnemyPort.Add(104104208);
				EnemyPort.Add(105103208);
				EnemyPort.Add(106102208);
				EnemyPort.Add(107101208);

				// An NPC becomes a candidate only if it has a CharacterInfoId, its key does not
				// contain "test", and its key is also a CharacterInfo key.
				var NPC = Game.Data.Get<Npc>();
				var CharacterInfo = Game.Data.Get<Fenratro.Data.CharacterInfo>();

				List<string> useNPCID = new List<string>();
				List<string> CharacterID = new List<string>();

				foreach (var item in CharacterInfo)
				{
					CharacterID.Add(item.Key);
				}

				foreach (var item in NPC)
				{
					if (!item.Value.CharacterInfoId.IsNullOrEmpty())
					{
						if (!item.Key.Contains("test"))
						{
							for (int i = 0; i < CharacterID.Count; i++)
							{
								if (item.Key == CharacterID[i])
								{
									useNPCID.Add(item.Key);
								}
							}
						}
					}
				}
				
				// Takes the second underscore-separated part of the player's portrait name as the
				// largest number of enemies. For example "x_3" gives range 3, and Random.Range(1,
				// 4) picks 1, 2 or 3, since the integer overload excludes its upper bound.
				int range = Convert.ToInt32(Game.GameData.Exterior[GameConfig.Player].Protrait.Split('_')[1]);

				var randomCount = UnityEngine.Random.Range(1, range + 1);
				
				for (int i = 0; i < randomCount; i++)
				{
					// Each random enemy gets a random candidate NPC id and a random cell from the
					// list above. It joins the Enemy faction with the friend flag false, is scaled
					// by Magnification and is turned to face the nearest enemy.
					var enemy = WuxiaBattleManager.AddUnit(useNPCID.Random(), Faction.Enemy, EnemyPort.Random(), false);
					enemy.transform.localScale = new Vector3(Magnification, Magnification, Magnification);
					WuxiaBattleManager.FacedToNearestEnemy(enemy);
				}

			}
			if (WuxiaBattleManager == null)
				return Status.Error;


			string id = UnitID;
			int cell = CellNumber;
			bool IsFriend = false;
			// A party id marks the unit as a friend for AddUnit. It is resolved to the member's id
			// just as the HP node resolves it: an index at or past party.Count returns Failure,
			// and text that does not parse returns Error.
			if (UnitID.Contains("party"))
			{
				string Target = UnitID.Substring("party".Length, UnitID.Length - "party".Length);
				int idx = -1;
				Party party = Game.GameData.Party;
				IsFriend = true;
				if (int.TryParse(Target, out idx))
				{
					if (idx >= party.Count)
					{
						Logger.LogError($"沒有{idx}號 隊友");
						return Status.Failure;
					}
					id = party.GetPartyByIndex(idx);
				}
				else
				{
					Logger.LogError($"使用Part新增隊友戰鬥人員失敗 {UnitID}");
					return Status.Error;
				}
			}

			var unit = WuxiaBattleManager.AddUnit(id, Faction, cell, IsFriend);
			
			
			// The same factor is applied on all three axes, so the unit is scaled uniformly; the
			// default 1 leaves its size unchanged.
			unit.transform.localScale = new Vector3(Magnification, Magnification, Magnification);
			WuxiaBattleManager.FacedToNearestEnemy(unit);


			return Status.Success;
		}

		public override string ToString()
		{
			return $"加入部隊 : {UnitID} 至 : {CellNumber} 格子";
		}
	}

	[Description("動作/加入複數部隊")]
	[System.Serializable]
	public class BattleResultAddUnits : BattleActionNode
	{
		/// <summary>
		/// 戰鬥中單位的實體編號
		/// </summary>
		[InputField("部隊ID")]
		public string UnitID;

		[InputField("陣營")]
		public Faction Faction;

		[InputField("格子編號")]
		public string CellNumber;

		public override Status GetValue()
		{
			if (WuxiaBattleManager == null)
				return Status.Error;

			// Ids and cells are parallel comma-separated lists. Ids beyond the cell list go to
			// cell 0: "a,b,c" with "3,5" puts a at 3, b at 5 and c at 0. int.Parse throws when a
			// cell entry is not a number.
			string[] UnitIDArray = UnitID.Split(',');
			string[] CellNumberArray = CellNumber.Split(',');
			bool IsFriend = false;

			for (int i = 0; i < UnitIDArray.Length; i++)
			{
				string unitID = UnitIDArray[i];
				IsFriend = false;
				int cell = 0;
				if (i < CellNumberArray.Length)
				{
					cell = int.Parse(CellNumberArray[i]);
				}
				if (unitID.Contains("party"))
				{
					string Target = unitID.Substring("party".Length, unitID.Length - "party".Length);
					int idx = -1;
					Party party = Game.GameData.Party;
					IsFriend = true;
					if (int.TryParse(Target, out idx))
					{
						if (idx >= party.Count)
						{
							Logger.LogError($"沒有{idx}號 隊友");
							// Returning here leaves any units added for earlier ids in the list in
							// the battle.
							return Status.Failure;
						}
						unitID = party.GetPartyByIndex(idx);
					}
					else
					{
						Logger.LogError($"使用Part新增隊友戰鬥人員失敗 {unitID}");
						return Status.Error;
					}
				}
				// Unlike the single-unit node, no scaling is applied here; units keep whatever
				// scale AddUnit gives them.
				var unit = WuxiaBattleManager.AddUnit(unitID, Faction, cell, IsFriend);
				WuxiaBattleManager.FacedToNearestEnemy(unit);
			}

			return Status.Success;
		}

		public override string ToString()
		{
			return $"加入部隊 : {UnitID} 至 : {CellNumber} 格子";
		}
	}
}
