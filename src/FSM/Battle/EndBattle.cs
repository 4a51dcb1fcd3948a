/*
 * Final battle state. It sets the battle event timing to EndBattle and raises it, and stops if a
 * handler set OnEvent. Otherwise it shows the result, and when the result screen finishes,
 * OnBattleFinish fades, closes the battle UI, unhooks mouse input and calls OnBattleEnd on player
 * units. It then routes to the main menu, to BATTLE_END, or to a cinematic chosen by the result.
 */
using Fenratro.Battle;
using Fenratro.Data;
using Fenratro.Flow;
using Fenratro.FSM;
using Fenratro.UI;
using Fenratro.Utility;
using System.Collections.Generic;
using UnityEngine;

namespace Fenratro.FSM.Battle
{
	public class EndBattle : BattleState
	{
		private string movie_id = string.Empty;

		private bool returnMainMenu = false;

		protected override void OnEnable()
		{
			base.OnEnable();

			fsm.Time = BattleEventToggleTime.EndBattle;
			fsm.OnBattleEvent(BattleEventToggleTime.EndBattle);

			if (fsm.OnEvent)
				return;

			EndBattleEventArgs args = fsm.eventArgs as EndBattleEventArgs;

			// When EndBattleEventArgs are given, the result is reset to None, so ShowWinLose
			// finishes at once and movie_id becomes the cinematic.
			if(args != null)
			{
				movie_id = args.MovieId;
				returnMainMenu = args.ReturnMainMenu;
				fsm.WinLose.Type = WinLoseType.None;
			}

			ShowWinLose();
		}

		public void ShowWinLose()
		{
			Dictionary<string, Props> proDict = Game.Data.Get<Props>();
			List<string> proList = new List<string>();
			foreach (KeyValuePair<string, Props> pro in proDict)

				proList.Add(pro.Key);

			switch(fsm.WinLose.Type)
			{
				case WinLoseType.None:
					UnityEngine.Debug.Log("尚無勝負，或是企劃直接結束戰鬥");
					OnBattleFinish();
					break;
				case WinLoseType.Win:
					UnityEngine.Debug.Log("戰鬥" + fsm.WinLose.Type);
					fsm.UI.SetWinLose(fsm.WinLose.Type, OnBattleFinish,fsm.BattleManager.BattleArea.DropProps);
					fsm.BattleManager.BattleArea.AddDropProps();
					// The player level is the second underscore-separated part of the portrait
					// name. The bonus drop chance is (plv-1)²/25: plv 3 gives 4/25 = 0.16, and plv
					// 6 or above always passes.
					int plv = System.Convert.ToInt32(Game.GameData.Exterior[GameConfig.Player].Protrait.Split('_')[1]);

					if (Random.Range(0f, 1f) < (plv - 1) * (plv - 1) / 25f)
					{
						string pro = proList.Random();
						int count = 1;
						// Only ids containing "it5" or "it7" get a count from 1 to plv; all others
						// get 1.
						if (pro.Contains("it5") || pro.Contains("it7"))
							count = Random.Range(1, plv + 1);
						var r = new Flow.RewardProps { propsId = pro, method = Flow.Method.Add, value = count };
						r.GetValue();
					}

					break;
				case WinLoseType.Lose:
					UnityEngine.Debug.Log("戰鬥" + fsm.WinLose.Type);
					fsm.UI.SetWinLose(fsm.WinLose.Type, OnBattleFinish, null);
					break;
			}
		}

		private void OnBattleFinish()
		{
			var curtain = Game.UI.Open<UIBlackScreen>();
			if (curtain != null)
				curtain.DoFade(false);

			fsm.BattleManager.InBattle = false;
			Game.UI.Close<UIBattle>();

			// 取消滑鼠事件
			Game.UI.TouchController.OnMouseMove -= fsm.OnMouseMove;
			Game.UI.TouchController.OnMouseDown -= fsm.OnMouseDown;

			string cinematicId = null;
			switch (fsm.WinLose.Type)
			{
				case WinLoseType.None:
					cinematicId = movie_id;
					break;
				case WinLoseType.Win:
					cinematicId = fsm.BattleManager.BattleArea.AfterWinMovie;
					break;
				case WinLoseType.Lose:
					cinematicId = fsm.BattleManager.BattleArea.AfterLoseMovie;
					break;
			}

			List<WuxiaUnit> units = fsm[Faction.Player];
			foreach(WuxiaUnit unit in units)
			{
				unit.OnBattleEnd();
			}

			// A main-menu return wins over any cinematic. With no cinematic id, BATTLE_END is sent
			// to the main machine.
			if (returnMainMenu)
				Game.FSM.SendEvent("UI_RETURNMENU");
			else if (cinematicId.IsNullOrEmpty())
				Game.FSM.SendEvent("BATTLE_END");
			else
				new RunCinematicAction { cinematicId = cinematicId }.GetValue();
		}

	}
}
