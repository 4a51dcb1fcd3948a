/*
 * Runs one battle: it keeps the selected cell, unit and walk path and the turn counter, and passes
 * pointer input to the active BattleState. StartBattle, or Start in editor mode, finds or creates
 * the battle manager and then sends FINISHED with InitBattleEventArgs. StartBattle also opens the
 * battle UI and subscribes it to the turn and unit events. Mouse and cursor input swap
 * SelectedCell, calling deselect on the old cell before select on the new one. A click goes to the
 * current selection. OnDestroy tears down the manager and the UI.
 */
using BehaviourMachine;
using Fenratro.Battle;
using Fenratro.Components;
using Fenratro.Controller;
using Fenratro.Data;
using Fenratro.Flow;
using Fenratro.UI;
using Fenratro.Utility;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Fenratro.FSM.Battle
{
	public class BattleStateMachine : GameStateMachine
	{
		/// <summary>
		///  類型 - 玩家
		/// </summary>
		public const string HUMAN = "HUMAN";
		/// <summary>
		///  類型 - 電腦
		/// </summary>
		public const string AI = "AI";
		/// <summary>
		///  類型 - 移動
		/// </summary>
		public const string MOVE = "MOVE";
		/// <summary>
		///  類型 - 范圍
		/// </summary>
		public const string ABILITYRANGE = "ABILITYRANGE";
		/// <summary>
		///  類型 - 執行
		/// </summary>
		public const string PLAYABILITY = "PLAYABILITY";
		/// <summary>
		///  類型 - 取消
		/// </summary>
		public const string CANAEL = "CANAEL";
		/// <summary>
		/// 戰鬥事件 - 開始戰鬥
		/// </summary>
		public const string BEGINBATTLE = "BEGINBATTLE";
		/// <summary>
		/// 戰鬥事件 - 結束戰鬥
		/// </summary>
		public const string ENDBATTLE = "ENDBATTLE";
		/// <summary>
		/// 戰鬥事件 - 開始回合
		/// </summary>
		public const string BEGINTURN = "BEGINTURN";
		/// <summary>
		/// 戰鬥事件 - 結束回合
		/// </summary>
		public const string ENDTURN = "ENDTURN";
		/// <summary>
		/// 戰鬥事件 - 開始角色
		/// </summary>
		public const string BEGINUNIT = "BEGINUNIT";
		/// <summary>
		/// 戰鬥事件 - 結束角色
		/// </summary>
		public const string ENDUNIT = "ENDUNIT";
		/// <summary>
		/// 戰鬥事件 - 觸發事件
		/// </summary>
		public const string ONEVENT = "ONEVENT";

		public const string WAITINPUT = "WAITINPUT";

		public WuxiaBattleManager BattleManager;

		/// <summary>
		/// 選擇的格子
		/// </summary>
		public WuxiaCell SelectedCell { get; private set; } = null;

		/// <summary>
		/// 選擇的角色，
		/// </summary>
		internal WuxiaUnit NowSelectedUnit
		{
			get => _currentUnit;
			set
			{
				// Only a different unit counts as a change, so assigning the same unit raises
				// nothing. Assigning null still raises UnitChange with null, but leaves the
				// listener target on the previous unit.
				if (_currentUnit != value)
				{
					_currentUnit = value;
					if (_currentUnit != null)
						Game.GameListener.target = _currentUnit.transform;
					UnitChange?.Invoke(value);
				}
			}
		}

		/// <summary>
		/// 選擇的角色，
		/// </summary>
		private WuxiaUnit _currentUnit;

		/// <summary>
		/// 角色行走的路徑
		/// </summary>
		internal List<WuxiaCell> SelectedUnitWalkPath = null;

		internal bool NextUnit;

		internal InputManager InputManager => Game.Input;
		
		public int NumberOfPlayers => 4;

		public int NumberOfFaction
		{
			get
			{
				// Returns 0 until a manager is assigned. The other accessors below read
				// BattleManager directly and need it set first.
				if (BattleManager == null)
					return 0;
				return BattleManager.UnitGenerator.NumberOfFaction;
			}
		}

		public int Turn
		{
			get => _turn;
			set
			{
				// Unlike NowSelectedUnit, TurnChange fires on every assignment, even when the
				// value is unchanged.
				_turn = value;
				TurnChange?.Invoke(value);
			}
		}

		private int _turn = 0;

		public Faction CurrentFaction { get; internal set; }

		public Dictionary<string, WuxiaCell> WuxiaCells => BattleManager.GridGenerator.HexInfoList;

		public List<WuxiaUnit> WuxiaUnits => BattleManager.UnitGenerator.WuxiaUnits;

		public List<WuxiaUnit> this[Faction faction] => BattleManager.UnitGenerator[faction];

		public WuxiaBattleUnit UnitGenerator => BattleManager.UnitGenerator;

		public WuxiaBattleWinLose WinLose => BattleManager.BattleWinLose;

		public bool OnEvent = false;

		public BattleState CurrentState => enabledState as BattleState;

		public UIBattle UI { get; private set; }

		/// <summary>
		/// 目前的戰鬥事件時機
		/// </summary>
		public BattleEventToggleTime Time { get; set; }

		/// <summary>
		/// 戰鬥事件觸發時要執行的事件
		/// </summary>
		public event Action<BattleEventToggleTime> BattleEvent;

		/// <summary>
		/// 當回合改變時要觸發的事件
		/// </summary>
		public event Action<int> TurnChange;

		/// <summary>
		/// 角色改變時
		/// </summary>
		public event Action<WuxiaUnit> UnitChange;

		public void OnBattleEvent(BattleEventToggleTime time)
		{
			BattleEvent?.Invoke(time);
		}

		public bool IsEditor = false;

		public void Start()
		{
			if (IsEditor)
			{
				StartBattleEditor();
			}
		}

		private void StartBattleEditor()
		{
			InitBattleEventArgs args = new InitBattleEventArgs
			{
				IsEditor = true
			};

			// The editor path first looks for a manager already in the scene and loads the prefab
			// only if none exists. Even when the prefab is missing, FINISHED is still sent, with
			// args flagged IsEditor.
			if (BattleManager == null)
			{
				BattleManager = FindObjectOfType<WuxiaBattleManager>();
				if (BattleManager == null)
				{
					var prefab = Game.Resource.Load<GameObject>(GameConfig.BattleManager);
					if (prefab == null)
					{
						Logger.LogError($"找不到路徑: {GameConfig.BattleManager} 的prefab");
						SendEvent(FINISHED, args);
						return;
					}
					var obj = prefab.Instantiate();
					BattleManager = obj.GetComponent<WuxiaBattleManager>();
				}
			}

			SendEvent(FINISHED, args);
		}

		public void StartBattle(string battleID)
		{
			InitBattleEventArgs args = new InitBattleEventArgs
			{
				BattleID = battleID
			};

			// This path does not search the scene. If the prefab is missing, it logs and sends
			// FINISHED without opening the UI.
			if (BattleManager == null)
			{
				var prefab = Game.Resource.Load<GameObject>(GameConfig.BattleManager);
				if (prefab == null)
				{
					Logger.LogError($"找不到路徑: {GameConfig.BattleManager} 的prefab");
					SendEvent(FINISHED, args);
					return;
				}
				var obj = prefab.Instantiate();
				BattleManager = obj.GetComponent<WuxiaBattleManager>();
			}

			// 打開戰鬥的UI
			if (UI == null)
			{
				// The UI is opened and wired only while UI is null, so a second StartBattle on the
				// same instance reuses it and does not subscribe the handlers twice.
				UI = Game.UI.Open<UIBattle>();
				UI.Initialize(this);
				UI.ShowLoading();
				SetupEventsForUI();
			}

			// Cleared before FINISHED so the next states start with no pending event. EndBattle
			// stops early while this flag is true.
			OnEvent = false;

			SendEvent(FINISHED, args);
		}

		/// <summary>
		/// 建立監聽
		/// </summary>
		private void SetupEventsForUI()
		{
			// Needs both UI and BattleManager assigned, which StartBattle guarantees before
			// calling it.
			TurnChange += round => UI.battle_round.UpdateRound(round);
			BattleManager.UnitGenerator.UnitAdd += UI.billborard.AddUnit;
			BattleManager.UnitGenerator.UnitRemove += UI.billborard.RemoveUnit;
			BattleManager.UnitGenerator.UpdateUnit += UI.billborard.UpdateUnit;
		}

		public void SendBillborard(BillborardArg arg) => UI.SendBillborard(arg);

		public class AnimationAttackEventArgs : EventArgs
		{
			public bool IsLast = false;
		}

		#region Game Input

		internal void OnMouseMove(float x, float y)
		{
			// 如果是手把模式，不要執行滑鼠事件
			if (InputManager.CurrentInputType == InputType.Joystick)
				return;

			// A miss leaves the previous selection in place, so moving off the grid keeps the last
			// highlighted cell.
			WuxiaCell wxc = _rayCastWuxiaCell(x, y);
			if (wxc == null)
				return;

			if (SelectedCell != wxc)
			{
				if (SelectedCell != null)
					CurrentState?.OnCellDeselected(SelectedCell);

				SelectedCell = wxc;
				CurrentState?.OnCellSelected(wxc);
			}
		}

		/// <summary>
		/// Same deselect-then-select swap as mouse movement, but with no input-type check. A null
		/// cell is ignored.
		/// </summary>
		internal void OnCursorSelected(WuxiaCell c)
		{

			if(c == null)
				return;

			if (SelectedCell != c)
			{
				if (SelectedCell != null)
					CurrentState?.OnCellDeselected(SelectedCell);

				SelectedCell = c;
				CurrentState?.OnCellSelected(c);
			}
		}


		private List<WuxiaCell> list = new List<WuxiaCell>();
		[Utility.Button]
		public void TestNor()
		{

			// Unmarks the cells marked by earlier calls, then marks up to three neighbours of
			// SelectedCell in directions dir to dir+2 wrapped modulo 6; for example, dir 5 gives
			// 5, 0 and 1.
			foreach (var c in list)
			{
				c.UnMark();
			}

			for (int i = dir; i <= dir + 2; i++)
			{
				WuxiaCell c = BattleManager.GridGenerator.GetNeighborByDir(SelectedCell, i % 6);
				if(c != null)
				{
					c.Mark(CellMarkType.AbilityRange);
					list.Add(c);
				}
			}
		}

		public int dir = 0;

		internal void OnMouseDown(float x, float y,PointerEventData.InputButton btn)
		{
			// With nothing selected, the hit cell becomes SelectedCell without an OnCellSelected
			// callback and is clicked at once. Otherwise the stored selection is clicked, wherever
			// the pointer is.
			if (SelectedCell == null)
			{
				WuxiaCell wxc = _rayCastWuxiaCell(x, y);
				if (wxc == null)
					return;

				SelectedCell = wxc;
				CurrentState?.OnCellClicked(wxc,btn);
			}
			else
			{
				CurrentState?.OnCellClicked(SelectedCell, btn);
			}
		}

		private WuxiaCell _rayCastWuxiaCell(float x,float y)
		{
			// Casts from the main camera through Input.mousePosition against the "Grid" layer
			// only, so other colliders cannot block or satisfy the hit.
			Ray ray = Game.MainCamera.Camera.ScreenPointToRay(Input.mousePosition);

			if (Physics.Raycast(ray, out RaycastHit hitInfo, Mathf.Infinity, LayerMask.GetMask("Grid")))
			{
				return hitInfo.transform.GetComponent<WuxiaCell>();
			}
			else
				return null;
		}



		#endregion

		#region Battle Event Callback

		internal void OnUnitDestroyed(object sender, UnitDestoryArgs e)
		{
			// The sender is cast with "as", so a sender that is not a WuxiaUnit reaches the
			// generator as null.
			UnitGenerator.OnUnitDestory(sender as WuxiaUnit, e.isDead);
		}

		#endregion

		[Utility.Button]
		public void Win()
		{
			// Forces a win result before ENDBATTLE, so EndBattle takes the Win branch.
			WinLose.Type = WinLoseType.Win;
			SendEvent( ENDBATTLE);
		}

		public override void OnDestroy()
		{
			// Destroys the manager immediately. The battle UI is closed only if this machine
			// opened it.
			if (BattleManager?.gameObject != null)
			{
				DestroyImmediate(BattleManager.gameObject);
			}
			if (UI != null)
			{
				Game.UI.Close<UIBattle>();
			}
		}
	}
}
