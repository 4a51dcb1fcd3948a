/*
 * Lets the player aim a chosen skill. On entry it reads the unit and skill from
 * UnitAbilityRangeEventArgs, clears the walk-path markings and marks the cells the skill can
 * reach. Hovering a reachable cell builds the affected area and, when another unit stands there,
 * shows a predicted heal or attack panel. Clicking a cell in that area filters it by the skill's
 * target type, collects each unit once, and sends PLAYABILITY. Element-change skills skip the grid
 * and open an attribute picker instead. Cancel or a right click leaves with FINISHED.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Fenratro.Controller;
using Fenratro.Data;
using Fenratro.Battle;
using Fenratro.Hexagon;
using Fenratro.UI;

namespace Fenratro.FSM.Battle
{
	/// <summary>
	/// Payload of PLAYABILITY: the attacker, the clicked cell, the skill and the defenders with
	/// duplicates removed.
	/// </summary>
	class UnitPlayAbilityEventArgs : System.EventArgs
	{
		public WuxiaUnit Attacker;
		public WuxiaCell Point;
		public SkillData UseSkill;
		public List<WuxiaUnit> Defender;
	}

	public class UnitAbilityRange : InputState
	{
		WuxiaUnit selectedUnit;
		SkillData skill;

		/// <summary>
		/// attackInRange holds the cells the skill can be aimed at and is null for element-change
		/// skills. targetInRange holds the area affected from the currently aimed cell and is
		/// rebuilt by CalculateTargetRange.
		/// </summary>
		List<WuxiaCell> attackInRange;
		List<WuxiaCell> targetInRange;

		protected override void OnEnable()
		{
			base.OnEnable();

			UnitAbilityRangeEventArgs args = fsm.eventArgs as UnitAbilityRangeEventArgs;
			selectedUnit = args.selectedUnit;
			skill = args.skill;
			if (SelectedUnitWalkPath != null)
			{
				foreach (var item in SelectedUnitWalkPath)
				{
					item.UnMark();
				}
			}
			selectedUnit.Actor.Move = false;

			Logger.Log(" 攻擊距離 " + skill.Item.MinRange + " max " + skill.Item.MaxRange, Logger.LogLevel.MESSAGE);
			ShowAttackRange();

			// If the cursor already rests on a reachable cell, its area is built at once so that a
			// Submit works without moving. Otherwise the target list from an earlier aim is
			// cleared.
			if (attackInRange != null && attackInRange.Contains(SelectedCell))
			{

				CalculateTargetRange(SelectedCell);
				if (targetInRange != null && targetInRange.Count > 0)
				{
					if (targetInRange.Contains(SelectedCell))
					{
						SelectedCell.Mark(CellMarkType.AbilityTarget);
					}
				}
			}
			else
			{
				targetInRange?.Clear();
			}
		}

		/// <summary>
		/// Both lists are unmarked so that no highlighting carries into the next state.
		/// </summary>
		protected override void OnDisable()
		{
			base.OnDisable();

			fsm.UI.CloseAttackInfo();
			fsm.UI.CloseHealInfo();
			if (attackInRange != null)
			{
				foreach (WuxiaCell item in attackInRange)
				{
					item.UnMark();
				}
			}

			if (targetInRange != null)
			{
				foreach (WuxiaCell item in targetInRange)
				{
					item.UnMark();
				}
			}
		}

		void OnCancel()
		{
			SendEvent("FINISHED");
		}

		public override void OnKeyDown(Key key)
		{
			base.OnKeyDown(key);
			switch (key)
			{
				case Key.Cancel:
					// Cancel leaves only when CheckUnitMenu returns false.
					if (!fsm.UI.CheckUnitMenu())
						SendEvent("FINISHED");
					break;
				case Key.Submit:
					// Submit acts as a left click on the cursor cell.
					OnCellClicked(SelectedCell, PointerEventData.InputButton.Left);
					break;
				default:
					break;
			}
		}

		void ShowAttackRange()
		{
			// Music volume drops to 0.5 while the picker is open. It returns to 1.0 either in
			// OnElementSelect or in the cancel callback, which also leaves the state.
			if (skill.Item.DamageType == DamageType.ChangeElement)
			{
				attackInRange = null;
				Game.MusicPlayer.Current_Volume = 0.5f;
				fsm.UI.OpenAttributeList(SelectedUnit.Element, OnElementSelect, () =>
				{
					Game.MusicPlayer.Current_Volume = 1.0f;
					SendEvent("FINISHED");
				});
				return;
			}

			// Line and LineGroup both scan every direction with the same flag; LineCharge passes
			// false instead. Fan rings start at 1 whatever MinRange is, and Ring and RingGroup use
			// MinRange through MaxRange.
			switch (skill.Item.TargetArea)
			{
				case TargetArea.Line:
					attackInRange = fsm.BattleManager.GridGenerator.GetLineRange(selectedUnit.Cell, skill.Item.MinRange, skill.Item.MaxRange, true, HexDirtion.all);
					break;
				case TargetArea.LineGroup:
					attackInRange = fsm.BattleManager.GridGenerator.GetLineRange(selectedUnit.Cell, skill.Item.MinRange, skill.Item.MaxRange, true, HexDirtion.all);
					break;
				case TargetArea.LineCharge:
					attackInRange = fsm.BattleManager.GridGenerator.GetLineRange(selectedUnit.Cell, skill.Item.MinRange, skill.Item.MaxRange, false, HexDirtion.all);
					break;
				case TargetArea.Fan:
					attackInRange = fsm.BattleManager.GridGenerator.GetRingRange(selectedUnit.Cell, 1, skill.Item.MaxRange);
					break;
				case TargetArea.Ring:
				case TargetArea.RingGroup:
					attackInRange = fsm.BattleManager.GridGenerator.GetRingRange(selectedUnit.Cell, skill.Item.MinRange, skill.Item.MaxRange);
					break;
				default:
					break;
			}

            foreach (var item in attackInRange)
            {
				item.Mark(CellMarkType.AbilityRange);
            }
		}

		public override void OnCellDeselected(WuxiaCell cell)
		{
			base.OnCellDeselected(cell);
			fsm.UI.CloseAttackInfo();
			fsm.UI.CloseHealInfo();
			// Re-marking below matters because UnMark clears the range highlight on cells that are
			// in both lists.
			if (targetInRange == null)
				return;
			foreach (WuxiaCell item in targetInRange)
			{
				item.UnMark();
			}
			if (attackInRange != null)
			{
				foreach (WuxiaCell item in attackInRange)
				{
					item.Mark(CellMarkType.AbilityRange);
				}
			}
		}

		public override void OnCellSelected(WuxiaCell cell)
		{
			base.OnCellSelected(cell);
			// Cleared first, so for a cell outside the range the list stays empty and a click
			// there does nothing.
			targetInRange?.Clear();
			if (attackInRange != null)
			{
				if (attackInRange.Contains(cell))
				{
					if (cell.Unit != null && cell.Unit != selectedUnit)
					{
						bool enemy = selectedUnit.IsEnemy(cell.Unit.faction);

						// A heal estimate opens the heal panel only for a non-enemy unit, and
						// enemies get the attack panel. An allied unit under a damaging skill gets
						// no panel. The flag passed is whether the element coefficient exceeds 1.
						Damage estimate_damage = prediction_damage(selectedUnit, cell.Unit);

						if (estimate_damage.IsHeal && !enemy)
						{
							fsm.UI.OpenHealInfo((int)estimate_damage.Hit_Rate, (int)estimate_damage.Critical_Rate, estimate_damage.final_damage, (estimate_damage.element_coefficient > 1f), cell.Unit);
						}
						else if (enemy)
						{
							fsm.UI.OpenAttackInfo((int)estimate_damage.Hit_Rate, (int)estimate_damage.Critical_Rate, estimate_damage.final_damage, estimate_damage.direction, (estimate_damage.element_coefficient > 1f), cell.Unit);
						}
					}

					CalculateTargetRange(cell);

					if (targetInRange != null)
					{
						// The aimed cell is added so that it is marked and clickable even when the
						// area shape leaves it out.
						if (!targetInRange.Contains(cell))
							targetInRange.Add(cell);
						foreach (var item in targetInRange)
						{
							item.Mark(CellMarkType.AbilityTarget);
						}
					}
				}
			}
		}

		/// <summary>
		/// Line and Ring take rings 0 through AOE around the aimed cell. LineGroup and LineCharge
		/// take the whole line from the attacker toward the aimed cell's direction. Fan takes a
		/// 60-degree cone from the attacker toward the cell out to MaxRange. RingGroup copies the
		/// entire attack range, so any aim hits all of it.
		/// </summary>
		void CalculateTargetRange(WuxiaCell cell)
		{
			switch (skill.Item.TargetArea)
			{
				case TargetArea.Line:
					targetInRange = fsm.BattleManager.GridGenerator.GetRingRange(cell, 0, skill.Item.AOE);
					break;
				case TargetArea.LineGroup:
					HexDirtion hexDirtion= selectedUnit.Cell.Coord.Direction(cell.Coord);
					targetInRange = fsm.BattleManager.GridGenerator.GetLineRange(selectedUnit.Cell, skill.Item.MinRange, skill.Item.MaxRange, true,hexDirtion);
					break;
				case TargetArea.LineCharge:
					HexDirtion hexDirtion1 = selectedUnit.Cell.Coord.Direction(cell.Coord);
					targetInRange = fsm.BattleManager.GridGenerator.GetLineRange(selectedUnit.Cell, skill.Item.MinRange, skill.Item.MaxRange, false,hexDirtion1);
					break;
				case TargetArea.Fan:
					targetInRange = fsm.BattleManager.GridGenerator.GetCone60Range(selectedUnit.Cell, cell, skill.Item.MaxRange);
					break;
				case TargetArea.Ring:
					targetInRange = fsm.BattleManager.GridGenerator.GetRingRange(cell, 0, skill.Item.AOE);
					break;
				case TargetArea.RingGroup:
					targetInRange = new List<WuxiaCell>();
					targetInRange.AddRange(attackInRange.ToArray());
					break;
				default:
					break;
			}
		}

		public override void OnCellClicked(WuxiaCell cell, PointerEventData.InputButton btn)
		{
			// A right click behaves like Cancel.
			if (btn == PointerEventData.InputButton.Right)
			{
				if (!fsm.UI.CheckUnitMenu())
					SendEvent("FINISHED");
			}		
			else
			{
				base.OnCellClicked(cell, btn);
				if (targetInRange == null)
					return;
				// Clicks outside the target area are ignored.
				if (targetInRange.Contains(cell))
				{
					cell.Mark(CellMarkType.AbilityTarget);
					List<WuxiaCell> result = new List<WuxiaCell>();
					switch (skill.Item.TargetType)
					{
						case TargetType.Friendly:
							result = targetInRange.FindAll((c) => c.Unit != null && !c.Unit.IsEnemy(selectedUnit.faction));
							break;
						case TargetType.Hostile:
							result = targetInRange.FindAll((c) => c.Unit != null && c.Unit.IsEnemy(selectedUnit.faction));
							break;
						case TargetType.AllUnits:
							result = targetInRange.FindAll((c) => c.Unit != null);
							break;
						// Tile skills need an empty cell. On an occupied cell a string-table
						// message, or the built-in fallback text, is shown and the click is
						// dropped. On an empty cell result stays empty, and the Tile exemption
						// below still sends PLAYABILITY with no defenders.
						case TargetType.Tile:
							if (cell.Unit != null)
							{
								StringTable stringTable = Game.Data.Get<StringTable>("SecondaryInterface1221");
								if (stringTable == null)
									Game.UI.AddMessage("不可指定該處", UIPromptMessage.PromptType.Normal);
								else
									Game.UI.AddMessage(stringTable.Text, UIPromptMessage.PromptType.Normal);
								return;
							}
							else
							{
								break;
							}
						default:
							break;
					}

					//整理 result中的unit，使unit不會重複
					List<WuxiaUnit> defender = new List<WuxiaUnit>();
					foreach ( var _cell in result)
                    {
						if (defender.Contains(_cell.Unit))
                        {
							continue;
                        }
                        else
                        {
							defender.Add(_cell.Unit);
						}
                    }

					// For example, a Hostile skill whose area holds only allies shows the
					// no-target message and stays in this state for another choice.
					if (defender.Count == 0 && skill.Item.TargetType != TargetType.Tile)
					{
						StringTable stringTable = Game.Data.Get<StringTable>("SecondaryInterface1220");
						if (stringTable == null)
							Game.UI.AddMessage("範圍內無可選目標", UIPromptMessage.PromptType.Normal);
						else
							Game.UI.AddMessage(stringTable.Text, UIPromptMessage.PromptType.Normal);
					}
					else
					{
						UnitPlayAbilityEventArgs UnitPlayAbilityEventArgs = new UnitPlayAbilityEventArgs();
						UnitPlayAbilityEventArgs.Attacker = selectedUnit;
						UnitPlayAbilityEventArgs.Point = cell;
						UnitPlayAbilityEventArgs.Defender = defender;
						UnitPlayAbilityEventArgs.UseSkill = skill;
						SendEvent("PLAYABILITY", UnitPlayAbilityEventArgs);
					}
				}
			}
		}

		bool CheckSkillUnit(WuxiaCell cell, SkillData skill, WuxiaUnit attacker)
		{
			return fsm.BattleManager.CheckSkillUnit(cell, skill, attacker);
		}

		/// <summary>
		/// Clears the range marks, queues the element change for the selected unit, and then lets
		/// Perform wait for BattleManager.Process before leaving with FINISHED.
		/// </summary>
		public void OnElementSelect(int _element)
		{
            Game.MusicPlayer.Current_Volume = 1.0f;
			if (attackInRange != null)
			{
				foreach (var item in attackInRange)
				{
					item.UnMark();
				}
			}
			attackInRange?.Clear();

			fsm.BattleManager.CretaeChangeElementEvent(SelectedUnit, _element, skill);
			Perform();
		}

		async void Perform()
		{
			await fsm.BattleManager.Process();

			SendEvent("FINISHED");
		}

		/// <summary>
		/// Builds a preview Damage on the shared BattleComputer. Heal skills compute the skill
		/// coefficient and then the heal points. Other skills take the facing from the attacker's
		/// cell to the defender's cell against the defender's forward vector, then basic damage
		/// (Throwing uses the dart formula), hit rate, critical rate, the element coefficient from
		/// ElementTable, the skill coefficient and the final damage.
		/// </summary>
		Damage prediction_damage(WuxiaUnit _attacker, WuxiaUnit _defender)
		{
			Damage estimate_damage = new Damage(_attacker, _defender);

			// The singleton keeps state between calculations, so Initialize must run before the
			// two units are attached.
			BattleComputer.Instantiate.Initialize();
			BattleComputer.Instantiate.AttachBattleComputerProperty(_attacker, _defender);
			//治療用預估
			if (skill.Item.DamageType == DamageType.Heal)
			{
				estimate_damage.skill_coefficient = BattleComputer.Instantiate.Calculate_Skill_Coefficient(skill);

				BattleComputer.Instantiate.Calculate_Heal_Point(estimate_damage, skill);
			}
            else
            {
				Vector3 forward = (_defender.Cell.transform.position - _attacker.Cell.transform.position);
				estimate_damage.direction = BattleComputer.Instantiate.ProcessTargetOrientation(estimate_damage, forward.normalized, _defender.transform.forward);

				if (skill.Item.DamageType == DamageType.Throwing)
					estimate_damage.basic_damage = BattleComputer.Instantiate.Calculate_Basic_Dart_Damage(false);
				else
					estimate_damage.basic_damage = BattleComputer.Instantiate.Calculate_Basic_Damage(false);

				estimate_damage.Hit_Rate = BattleComputer.Instantiate.Calculate_Hit_Rate(estimate_damage);
				estimate_damage.Critical_Rate = BattleComputer.Instantiate.Calculate_Critical_Rate();
				estimate_damage.element_coefficient = BattleComputer.Instantiate.ProcessElementTable(fsm.BattleManager.ElementTable);

				estimate_damage.skill_coefficient = BattleComputer.Instantiate.Calculate_Skill_Coefficient(skill);
				BattleComputer.Instantiate.Calculate_Final_Damage(estimate_damage, skill);
				//一擊致命
				if (_attacker[BattleLiberatedState.One_Shot] >= 1)
                {
					// With One_Shot at 1 or more, the preview shows damage equal to the defender's
					// current HP.
					estimate_damage.final_damage = estimate_damage.Defender.HP;
				}
			}
			return estimate_damage; 
		}
	}
}
