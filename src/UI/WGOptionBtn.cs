/*
 * Button in an option list that shows a message and reports its Index through OnOptionBtnPressed
 * whenever OnPressed is called.
 */
using Fenratro;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Fenratro.UI.Component;

namespace Fenratro.UI
{
	public class WGOptionBtn : WGBtn
	{
		[SerializeField]
		// 訊息
		private WGText message;

		/// <summary>
		/// Index<br/>
		/// <see cref="int"/>。<br/>
		/// 索引用
		/// </summary>
		public int Index;

		[Serializable]
		public class OptionBtnEvent : UnityEvent<int> { }

		public OptionBtnEvent OnOptionBtnPressed = new OptionBtnEvent();

		public void SetMessage(string message) => this.message.Text = message;

		public void OnPressed()
		{
			OnOptionBtnPressed?.Invoke(Index);
		}
	}
}
