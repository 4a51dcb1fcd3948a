/*
 * Main-game state for a battle. On entry it records the camera, fades to black and hides the
 * player model. Given a battle id, it starts the battle FSM prefab if the battle map is already
 * loaded; otherwise it sends LOADING, and a later entry without BattleEventArgs starts the battle
 * from the stored id. Leaving restores the player, camera and flags, unless the battle manager
 * still reports InBattle.
 */
using BehaviourMachine;
using Fenratro.Components;
using Fenratro.Data;
using UnityEngine;

namespace Fenratro.FSM.Main
{
	public class InBattle : MainState
	{
		GameObject battleFSM;
		string battleId;
		bool battleEnd;

		// 進入戰鬥
		protected override void OnEnable()
		{
			GameCamera gc = Game.MainCamera;
			UnityEngine.Debug.Log("進戰鬥紀錄 ~~~~~~~~~~~~: " + gc.Mode);
			RecordCameraInfo();
			BlackScreenFadeOut(Execute);
			GameData.InBattle = true;
		}

		private void Execute()
		{
			NpcPause(false);
			UI.HideAll();
			// 讓玩家消失
			Artemis.Entity player = EntityManager.GetPlayerEntity();
			player.GetComponent<Features.ObjectComponent>().Model.SetActive(false);

			BattleEventArgs battleArgs = fsm.eventArgs as BattleEventArgs;
			if (battleArgs == null)
			{
				// Without BattleEventArgs, a finished battle or a missing id exits. An unstarted
				// battle starts. An FSM that already exists is left alone.
				if (battleEnd || string.IsNullOrEmpty(battleId))
				{
					ExitBattle();
				}
				else if (battleFSM == null)
				{
					StartBattle();
				}
			}
			else
			{
				if (string.IsNullOrEmpty(battleArgs.BattleId))
				{
					Logger.LogError("進入戰鬥時出問題, 沒有戰鬥編號");
					ExitBattle();
					return;
				}
				Initialization(battleArgs.BattleId);
				BattleArea ba = Data.Get<BattleArea>(this.battleId);
				BattleGrid bg = Data.Get<BattleGrid>(ba?.BattleMap);
				// A missing area, grid or map id all end up here, because of the null-conditional
				// chain.
				if (string.IsNullOrEmpty(bg?.MapId))
				{
					Logger.LogError("進入戰鬥時出問題, 沒有戰鬥場景編號");
					ExitBattle();
				}
				else if (bg.MapId == GameData.MapId)
				{
					StartBattle();
				}
				else
				{
					LoadingEventArgs args = new LoadingEventArgs
					{
						MapId = bg.MapId,
						LoadType = LoadType.Default
					};
					SendEvent("LOADING", args);
				}
			}
		}

		private void Initialization(string battleId)
		{
			this.battleId = battleId;
			battleFSM = null;
			battleEnd = false;
		}

		/// <summary>
		/// 開始戰鬥
		/// </summary>
		private void StartBattle()
		{
			// 指定 FSM
			GameObject stateMachine = Resource.Load<GameObject>(GameConfig.BattleFSMPath);
			if (stateMachine == null)
			{
				Logger.LogError($"找不到路徑: {GameConfig.BattleFSMPath} 的prefab");
				ExitBattle();
			}
			else
			{
				battleFSM = stateMachine.Instantiate();
				Battle.BattleStateMachine fsm = battleFSM.GetComponent<Battle.BattleStateMachine>();
				// If the prefab lacks the component, battleFSM stays set but no battle starts.
				if (fsm)
				{
					fsm.StartBattle(battleId);
					Game.BattleStateMachine = fsm;
				}
			}
		}

		/// <summary>
		/// 結束戰鬥
		/// </summary>
		private void ExitBattle()
		{
			SendEvent("BATTLE_END");
		}

		// 離開戰鬥
		protected override void OnDisable()
		{
			// Skips cleanup while the battle is running, so leaving for loading keeps the battle
			// instance. EndBattle clears InBattle before leaving.
			if (Game.BattleStateMachine != null && Game.BattleStateMachine.BattleManager.InBattle)
				return;
			battleEnd = true;
			// 戰鬥FSM製除
			if (battleFSM != null)
			{
				// Destroyed after half a second rather than at once.
				GameObject.Destroy(battleFSM, 0.5f);
				battleFSM = null;
				Game.BattleStateMachine = null;
			}
			// 玩家重新現身
			Artemis.Entity player = EntityManager.GetPlayerEntity();
			if (player != null)
			{
				GameObject model = player.GetComponent<Features.ObjectComponent>().Model;
				if (model != null)
					model.SetActive(true);
			}
			else
			{
				Debug.LogError("結束戰鬥找不到玩家!!!");
			}
			GameData.InBattle = false;
			WriteCameraInfo();
		}
	}

	public class BattleEventArgs : System.EventArgs
	{
		public string BattleId { get; set; }

		public BattleEventArgs() { }
	}
}
