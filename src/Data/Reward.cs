/*
 * Describes one reward row loaded by FileHelpers: a remark, a message flag, a description and a
 * flow graph holding the reward actions. Each property setter skips unchanged values and otherwise
 * raises a change notification. GetValue runs the graph with the message flag passed in as a
 * variable.
 */
using FileHelpers;
using Fenratro.Flow;
using Fenratro.Data.Converter;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Fenratro.Data
{
	public class Reward : Item
	{
		//備註
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[FieldOrder(10), DisplayName("備註")]
		private string remark;

		/// <summary>
		/// 備註
		/// </summary>
		[FieldOrder(10), DisplayName("備註")]
		public string Remark
		{
			get => remark;
			set
			{
				if (string.Equals(remark, value))
					return;
				remark = value;
				OnPropertyChanged();
			}
		}

		//是否顯示訊息
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[FieldOrder(15), DisplayName("是否顯示訊息")]
		private bool isShowMessage = true;

		[FieldOrder(15), DisplayName("是否顯示訊息")]
		public bool IsShowMessage
		{
			get => isShowMessage;
			set
			{
				if (isShowMessage == value)
					return;
				isShowMessage = value;
				OnPropertyChanged();
			}
		}

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[FieldOrder(20), DisplayName("描述")]
		private string description;

		/// <summary>
		/// 描述
		/// </summary>
		[FieldOrder(20), DisplayName("描述")]
		public string Description
		{
			get => description;
			set
			{
				if (string.Equals(description, value))
					return;
				description = value;
				OnPropertyChanged();
			}
		}


		/// <summary>
		/// Read through BaseFlowGraphConverter, so a "0" cell leaves no graph, and GetValue then
		/// does nothing.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		[FieldOrder(30), DisplayName("獎勵內容"), FieldConverter(typeof(BaseFlowGraphConverter))]
		private BaseFlowGraph rewards;

		/// <summary>
		/// 獎勵內容
		/// </summary>
		[FieldOrder(30), DisplayName("獎勵內容"), FieldConverter(typeof(BaseFlowGraphConverter))]
		public BaseFlowGraph Rewards
		{
			get => rewards;
			set
			{
				if (rewards == value)
					return;
				rewards = value;
				OnPropertyChanged();
			}
		}



		public void GetValue()
        {
            try
            {
				// The flag is set before running so the graph can read it. Exceptions are logged
				// with the reward id and not rethrown, so a failing reward does not stop the
				// caller.
				Rewards?.SetVariable("IsShowMessage", IsShowMessage);
				Rewards?.GetValue();
			}
			catch(System.Exception e)
            {
				Logger.LogError("Reward Id = "+Id+" 執行錯誤 !!");
				Logger.LogError(e);
            }
		}

		public List<string> GetRewardText()
		{
			return null;
		}


	}
}
