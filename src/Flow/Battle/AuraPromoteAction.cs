/*
 * Puts one buff on the units around the buff's owner, again on each evaluation. It reads the
 * battle manager and the owner's buffer info from graph variables. It strips the buff from every
 * unit, then re-adds it to the units that pass a chain of filters: hex distance, then self
 * inclusion, then faction relative to the owner, then gender.
 */
using System.Collections.Generic;
using Fenratro.Battle;
using Fenratro.Data;
using Fenratro.Flow.Battle;
using Fenratro.Hexagon;

namespace Fenratro.Flow.Battle
{
	[Description("增益動作/條件式範圍增加Buff")]
	public class AuraPromoteAction : BufferActionNode
	{
		[InputField("部隊陣營")]
		public UnitFaction UnitFaction = UnitFaction.All;
		[InputField("部隊性別")]
		public Gender Gender = Gender.All;
		[InputField("距離")]
		public int Distance = 0;
		[InputField("添加的Buff id")]
		public string BuffId = string.Empty;
		[InputField("是否包含自身")]
		public bool HasSelf = true;

		public override Status GetValue()
		{
			WuxiaBattleManager manager = Graph?.GetVariable<WuxiaBattleManager>("WuxiaBattleManager");
			BufferInfo info = Graph?.GetVariable<BufferInfo>("BufferInfo");
			
			WuxiaUnit _attacher = info.Unit;

			List<WuxiaUnit> units = manager.UnitGenerator.WuxiaUnits;

			for (int i = 0; i < units.Count; i++)
			{
				WuxiaUnit unit = units[i];
				// Clearing first lets units that have left the range, or no longer match, lose the
				// buff before it is reapplied.
				unit.RemoveBuffer(BuffId);
			}


			// The distance test is inclusive. With Distance 2, units 0, 1 or 2 hexes away are
			// kept; with 0, only units on the owner's hex are kept.
			units = units.FindAll(x => HexCoord.Distance(_attacher.Coord, x.Coord) <= Distance);
			if (!HasSelf)
			{
				// The later filters run on this list, so the owner may still drop out through the
				// faction or gender tests.
				units.Remove(_attacher);			
			}

			switch (UnitFaction)
			{
				case UnitFaction.All:
					break;
				case UnitFaction.Ally:
					units = units.FindAll(x => !_attacher.IsEnemy(x.faction));
					break;
				case UnitFaction.Enemy:
					units = units.FindAll(x => _attacher.IsEnemy(x.faction));
					break;
			}

			switch (Gender)
			{
				case Gender.All:
					break;
				default:
					units = units.FindAll(x => x.Gender == Gender);
					break;
			}
			
			for (int i = 0; i < units.Count; i++)
			{
				WuxiaUnit unit = units[i];
				unit.AddBuffer(BuffId);
			}

			return Status.Success;
		}
	}
}
