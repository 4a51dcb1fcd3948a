/*
 * Event data holding the selected unit and its chosen skill.
 */
using System;
using Fenratro.Battle;
using Fenratro.Data;

namespace Fenratro.FSM.Battle
{
	public class UnitAbilityRangeEventArgs : EventArgs
	{
		public WuxiaUnit selectedUnit;

		public SkillData skill;
	}
}
