/*
 * Toggle button used inside a tab bar. Turning it on through IsOn updates the state, tells the
 * owning tab if the button is active, raises OnIsOnChanged with the index and the new state, and
 * then plays the pressed or normal animation. OnNormal sets the state without any of these
 * notifications. Show and Hide act on the animated object, which may be a child rather than this
 * object.
 */
using Fenratro;
using Fenratro.Controller;
using System;
using UnityEngine;
using UnityEngine.Events;
using Fenratro.UI.Component;

namespace Fenratro.UI
{
	public class WGTabBtn : WGBtn
	{
		[SerializeField]
		protected UIDynamic dynamic;
		/// <summary>
		/// 是否處於選擇狀態
		/// </summary>
		[SerializeField]
		private bool isOn;

		private InputNavigation navigation;
		private RectTransform rectTransform;
		/// <summary>
		/// 取得或設置<see cref="WGTabBtn"/>是否為開啟狀態。<br/>
		/// <see cref="bool"/>。<br/>
		/// </summary>
		public bool IsOn
		{
			get => isOn;
			set
			{
				// Setting the same value does nothing, so no event or animation fires.
				if (isOn == value) return;
				Set(value);
				dynamic?.SetTrigger(isOn ? GameConfig.Pressed : GameConfig.Normal);
			}
		}

		public InputNavigation Navigation
		{
			get
			{
				// Looked up once, searching inactive children too, and then cached.
				if (navigation == null)
					navigation = GetComponentInChildren<InputNavigation>(true);
				return navigation;
			}
		}

		public RectTransform RectTransform
		{
			get
			{
				if (rectTransform == null)
					rectTransform = GetComponent<RectTransform>();
				return rectTransform;
			}
		}

		/// <summary>
		/// Index<br/>
		/// <see cref="int"/>。<br/>
		/// 索引用
		/// </summary>
		public int Index { get; set; }

		public WGTab Tab					{ get; set; }

		[Serializable]
		public class TabBtnEvent : UnityEvent<int, bool> { }

		/// <summary>
		/// Raised with the button's Index and its new state on every change made through IsOn.
		/// </summary>
		public TabBtnEvent OnIsOnChanged = new TabBtnEvent();

		protected override void Awake()
		{
			base.Awake();
			// Falls back to a UIDynamic on this object when none is assigned.
			if (dynamic == null)
				dynamic = GetComponent<UIDynamic>();
		}

		protected override void OnEnable()
		{
			dynamic.gameObject.SetActive(true);
			base.OnEnable();

			// A button that is already on tells its tab again when it is re-enabled.
			if (IsOn && Tab != null && IsActive())
				Tab.NotifyToggleOn(this);
		}

		public override void Show()
		{
			// When the animated object is a child, only that child is toggled and this object
			// stays active.
			if (dynamic.gameObject != gameObject)
				dynamic.gameObject.SetActive(true);
			else
				base.Show();
		}

		public override void Hide()
		{
			if (dynamic.gameObject != gameObject)
				dynamic.gameObject.SetActive(false);
			else
				base.Hide();
		}

		private void Set(bool value)
		{
			Set(value, true);
		}

		private void Set(bool value, bool sendCallback)
		{
			if (isOn == value)
				return;

			// Only turning on notifies the tab, and only while a tab is set and the button is
			// active; the callback fires either way unless sendCallback is false.
			isOn = value;
			//如果該選單處於開啟狀態
			if (Tab != null && IsActive())
			{
				//根據 value 執行動作
				if (isOn)
				{
					//給定選項被開啟時，告知父層
					isOn = true;
					Tab.NotifyToggleOn(this);
				}
			}

			if (sendCallback)
				Execute();
		}

		public void Execute()
		{
			OnIsOnChanged.Invoke(Index, IsOn);
		}

		/// <summary>
		/// Flips the state through IsOn, so every notification applies; does nothing while the
		/// button is inactive.
		/// </summary>
		private void InternalTab()
		{
			if (!IsActive())
				return;

			IsOn = !IsOn;
		}

        public virtual void OnHighlighted()
		{
			// Highlight animations are skipped while the button is on, so the on look stays.
			if (IsOn)
				return;

			dynamic?.OnHighlighted();
		}

		public virtual void OnUnHighlighted()
		{
			if (IsOn)
				return;

			dynamic?.OnUnHighlighted();
		}

		/// <summary>
		/// 設定按鈕
		/// </summary>
		/// <param name="isOn">是否為開啟</param>
		public virtual void OnNormal(bool isOn)
		{
			// Sets the state directly without notifying the tab or raising OnIsOnChanged; the on
			// state uses the disabled animation look.
			this.isOn = isOn;
			if (isOn)
				dynamic?.OnDisabled();
			else
				dynamic?.OnNormal();
		}
	}
}
