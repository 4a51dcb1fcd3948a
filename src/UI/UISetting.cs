/*
 * Runs a pause-style settings menu. Show hides the battle or resident UI, pushes this form onto
 * input, plays the opening animation with a camera blur, and then hands control to the per-button
 * animators. Each button locks input with the Block object during a short press delay, then either
 * hides the menu and opens another form, or asks CtrlSetting to open a confirm window. Hide has an
 * animated path, taken by Continue and Cancel, and an immediate path. Only the animated path
 * passes the blur callback that sends "UI_END".
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Fenratro.Controller;
using Fenratro.UI.Component;

namespace Fenratro.UI
{
	public class UISetting : UIForm
	{
		#region "Property"
		[SerializeField]
		private Animator UIAnimator;

		[SerializeField]
		private List<Animator> BtnAnimators;

		[SerializeField]
		private List<WGBtn> Btns;

		[SerializeField]
		private GameObject Block;

		public InputSelectable Selectable;

		public UIDynamic uiDynamic;

		private CtrlSetting controller;

		/// <summary>
		/// Set to UI_end in Show, and passed to Blur only at the end of the animated close.
		/// </summary>
		private System.Action blurFinished;

		public enum ConfirmType
		{
			Return,
			Exit,
		}

		private bool bPlayHideAnimaiton = false;  //是否播放hide動畫

		/// <summary>
		/// Set only when the return-to-title confirm is accepted, so that the immediate Hide
		/// removes the blur.
		/// </summary>
		private bool bReturnMenu = false;

		private float btnPressAniTime = 0.3f;

		private float uiAniTime = 0.5f;

		/// <summary>
		/// True from a button press until Show, or until a confirm window is declined; while true,
		/// Cancel cannot close the menu.
		/// </summary>
		private bool btnIsdown = false;

		#endregion
		protected override void Awake()
		{
			base.Awake();
		}

		public override void Show()
		{
			btnIsdown = false;

			if (UIAnimator.isActiveAndEnabled == true)
			{
				return;  //重複打開檢測
			}

			if(controller == null)
			{
				controller = new CtrlSetting(this);
			}
			if (Game.FSM.enabledState.stateName == "InBattle")  //只有在戦鬥時 UI才需要被關閉
				UI.Hide<UIBattle>();
			UI.HideResidentUI();

			Input?.Push(this);


			base.Show();
			blurFinished = UI_end;
			Game.FSM.SendEvent("UI");

			WaitShowAni();
		}

		async void WaitShowAni()
		{
			BlockActive(true);
			UIAnimator.enabled = true;
			controller.OnShow(BtnAnimators);
			SetInputSelectable(Selectable);
			uiDynamic.SetTrigger("Setting_Opening");
			// The blur starts 0.1 s after the opening trigger, and the panel animator is released
			// 0.5 s after that.
			await AsyncTools.Seconds(0.1f);
			Game.MainCamera.Blur(false, 0.2f, null, 1.5f);
			await AsyncTools.Seconds(uiAniTime);
			// The panel animator and the button animators are never left enabled together: buttons
			// animate only after the opening finishes.
			UIAnimator.enabled = false;
			for (int i = 0; i < BtnAnimators.Count; i++)
			{
				BtnAnimators[i].enabled = true;
			}
			BlockActive(false);
		}

		public override void Hide()
		{
			Selectable.CurrentSelected = null;
			// The animated path returns here, and WaitHideAni later calls base.Hide itself, so the
			// restore steps below do not run twice.
			if (bPlayHideAnimaiton)
			{
				WaitHideAni();
				return;
			}

			Input?.Pop(this);
			if (Game.FSM.enabledState != null)
			{
				// On this immediate path, resident UI reopens only in the "InNurturance" state.
				if (Game.FSM.enabledState.stateName == "InNurturance" && Game.FSM.enabledState.stateName != "InGame")
					UI.OpenResidentUI();
				if (Game.FSM.enabledState.stateName == "InBattle")  //只有在戦鬥時 UI才需要被關閉
					UI.Open<UIBattle>();
			}

			base.Hide();

			UIAnimator.enabled = true;
			for (int i = 0; i < BtnAnimators.Count; i++)
			{
				BtnAnimators[i].enabled = false;
			}

			OnUIHide?.Invoke();
			OnUIHide = null;

			if (bReturnMenu)
			{
				Game.MainCamera.Blur(true, 0.1f, null, 1.5f);
				bReturnMenu = false;
			}

			UIAnimator.enabled = false;
		}

		public void BlockActive(bool active)
		{
			Block.SetActive(active);
		}

		public void EnableBtn(Animator ani)
		{
			// Pairs the animator with its WGBtn by shared GameObject, so both must sit on the same
			// object.
			Animator selectAni = BtnAnimators.Find(x => x == ani);
			selectAni.SetTrigger("Normal");
			WGBtn btn = Btns.Find(x => x.gameObject == selectAni.gameObject);
			btn.enabled = true;
		}

		public void DisableBtn(Animator ani)
		{
			Animator selectAni = BtnAnimators.Find(x => x == ani);
			selectAni.SetTrigger("Disabled");
			WGBtn btn = Btns.Find(x => x.gameObject == selectAni.gameObject);
			btn.enabled = false;
		}

		async void WaitHideAni()
		{
			BlockActive(true);
			UIAnimator.enabled = true;

			for (int i = 0; i < BtnAnimators.Count; i++)
				BtnAnimators[i].enabled = false;

			// Input is popped before the closing animation, so keys stop reaching this form at
			// once.
			Input?.Pop(this);

			uiDynamic.SetTrigger("Setting_Closing");
			await AsyncTools.Seconds(uiAniTime);
			UIAnimator.enabled = false;
			BlockActive(false);
			bPlayHideAnimaiton = false;
			// Restores the battle or resident UI and invokes OnUIHide before base.Hide, then
			// unblurs with the "UI_END" callback.
			if (Game.FSM.enabledState.stateName != "InBattle")
			UI.OpenResidentUI();
			if (Game.FSM.enabledState.stateName == "InBattle")
				UI.Open<UIBattle>();
			OnUIHide?.Invoke();
			OnUIHide = null;
			base.Hide();
			Game.MainCamera.Blur(true, 0.1f, blurFinished, 1.5f);
		}

		void UI_end()
		{
			Game.FSM.SendEvent("UI_END");
		}

		public async void OnContinue()
		{
			btnIsdown = true;
			BlockActive(true);
			// Makes the following Hide take the animated closing path.
			bPlayHideAnimaiton = true;
			await AsyncTools.Seconds(btnPressAniTime);
			BlockActive(false);
			this.Hide();
		}

		public async void OnSaveGame()
		{
			btnIsdown = true;
			BlockActive(true);
			await AsyncTools.Seconds(btnPressAniTime);
			BlockActive(false);
			// Hides at once, with no closing animation, before opening the next form; SetSaveLoad
			// gets true for save and false for load.
			this.Hide();
			UISaveLoad saveLoad = Game.UI.Open<UISaveLoad>();
			saveLoad.SetSaveLoad(true);
		}

		public async void OnLoadGame()
		{
			btnIsdown = true;
			BlockActive(true);
			await AsyncTools.Seconds(btnPressAniTime);
			BlockActive(false);
			this.Hide();
			UISaveLoad saveLoad = Game.UI.Open<UISaveLoad>();
			saveLoad.SetSaveLoad(false);
		}

		public async void OnSetSystem()
		{
			btnIsdown = true;
			BlockActive(true);
			await AsyncTools.Seconds(btnPressAniTime);
			BlockActive(false);
			this.Hide();
			Game.UI.Open<UIOption>();
		}

		public async void OnReturnTitle()
		{
			btnIsdown = true;
			BlockActive(true);
			await AsyncTools.Seconds(btnPressAniTime);
			BlockActive(false);
			// Keeps the menu open; the confirm result decides what happens next.
			controller.OpenConfirmWindow(ConfirmType.Return);
		}

		public async void OnExitGame()
		{
			btnIsdown = true;
			BlockActive(true);
			await AsyncTools.Seconds(btnPressAniTime);
			controller.OpenConfirmWindow(ConfirmType.Exit);
			BlockActive(false);
		}

		public void OpenConfirmWindow(string message, ConfirmType type)
		{
			switch (type)
			{
				case ConfirmType.Return:
					UI.OpenMessageWindow(message, ReturnConfirmWindow_OnResult, false);
					break;
				case ConfirmType.Exit:
					UI.OpenMessageWindow(message, ExitConfirmWindow_OnResult, false);
					break;
			}
		}

		private void ReturnConfirmWindow_OnResult(bool result)
		{
			if (result)
			{
				// Set before Hide so that the immediate path unblurs the camera; battle is then
				// ended via the battle state machine, and otherwise the main FSM gets
				// "UI_RETURNMENU".
				bReturnMenu = true;
				Hide();
				if (Game.FSM.enabledState.stateName == "InBattle")
				{
					var e = new Fenratro.FSM.Battle.EndBattleEventArgs()
					{
						ReturnMainMenu = true,

					};
					Game.BattleStateMachine.SendEvent("ENDBATTLE", e);
				}
				else
				{
					Game.FSM.SendEvent("UI_RETURNMENU");
				}
				Game.MusicPlayer.FocusStop();
			}
			else
				btnIsdown = false;

		}

		private void ExitConfirmWindow_OnResult(bool result)
		{
			if (result)
			{
				// Terminates the process immediately.
				System.Diagnostics.Process.GetCurrentProcess().Kill();
			}
			else
				btnIsdown = false;
		}

		public override void OnKeyDown(Key key)
		{
			switch (key)
			{
				case Key.Cancel:
					// Cancel closes with animation only when neither the opening nor the closing
					// animation is playing (UIAnimator disabled) and no button action is pending;
					// otherwise the key goes to the base form.
					if (UIAnimator.isActiveAndEnabled == false && btnIsdown == false)
					{
						bPlayHideAnimaiton = true;
						Hide();
						return;
					}
					break;
			}
			base.OnKeyDown(key);
		}
	}
}
