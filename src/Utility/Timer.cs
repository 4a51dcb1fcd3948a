/*
 * Game-clock timers measured against Game.Updater.CurrentTime. Running timers sit in the shared
 * static TimeTable, which is kept sorted by TriggedTime so the earliest comes first; Start, Resume
 * and Delay insert by binary search, and Stop removes. Invoke stops the timer and runs the
 * callback; when IsRepeating is set, it then restarts the timer for another Duration from the
 * current time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fenratro.Utility
{
	/// <summary>
	/// 計時器
	/// </summary>
	public sealed class Timer
	{
		private static readonly TimerComparer timerComparer = new TimerComparer();
		public static readonly List<Timer> TimeTable = new List<Timer>();
		private float m_StartTime = 0.0f;
		private float m_PausedTime = 0.0f;
		private Action m_Callback = null;

		public float TriggedTime { get; private set; }
		public float Duration { get; private set; }
		/// <summary>
		/// Goes negative once the trigger time has passed without Invoke.
		/// </summary>
		public float LeftTime { get => TriggedTime - Game.Updater.CurrentTime; }
		public float PassTime { get => Game.Updater.CurrentTime - m_StartTime; }
		/// <summary>
		/// With a Duration of 0 this divides by zero and yields infinity or NaN.
		/// </summary>
		public float NormalizedPassTime { get => PassTime / Duration; }
		public float NormalizedLeftTime { get => 1 - (PassTime / Duration); }

		public bool IsInvoked { get; private set; }
		public bool IsRunning { get; private set; }
		public bool IsRepeating { get; set; }

		/// <param name="time">計時時間 (秒)</param>
		public Timer(float time, Action callback = null)
		{	// 時間 小於 0 則設為 0
			if (time < 0f) { time = 0f; }
			m_Callback = callback;
			Duration = time;
		}
		
		public void Start()
		{
			m_StartTime = Game.Updater.CurrentTime;
			TriggedTime = m_StartTime + Duration;

			int index = TimeTable.BinarySearch(this, timerComparer);
			// BinarySearch returns the complement of the insertion point when no equal time
			// exists: for trigger times 2, 5, 9 and a new 6 it returns ~2, so the timer goes in at
			// index 2.
			if (index < 0) { index = ~index; }
			TimeTable.Insert(index, this);
			IsRunning = true;
		}

		public void Stop()
		{
			var index = TimeTable.IndexOf(this);
			if (index != -1)
			{
				TimeTable.RemoveAt(index);
			}
			IsRunning = false;
		}

		public void Invoke()
		{
			// Stopping first removes the entry, so a repeating Reset, or a callback that restarts
			// the timer, leaves just one entry.
			Stop();
			m_Callback?.Invoke();
			IsInvoked = true;
			if (IsRepeating)
			{
				Reset();
			}
		}

		/// <summary>
		/// 暫停計時器
		/// </summary>
		public void Pause()
		{
			m_PausedTime = Game.Updater.CurrentTime;
			Stop();
		}

		/// <summary>
		/// 回復暫停的範圍計時器
		/// </summary>
		public void Resume()
		{
			// Shifts both times by the paused span: a timer started at 4 for 8 seconds and paused
			// at 10, then resumed at 13, gets start 1 and trigger 15, so 2 seconds remain as
			// before the pause.
			float pauseTime = Game.Updater.CurrentTime - m_PausedTime;
			m_StartTime -= pauseTime;
			TriggedTime += pauseTime;

			int index = TimeTable.BinarySearch(this, timerComparer);
			if (index < 0) { index = ~index; }
			TimeTable.Insert(index, this);
			IsRunning = true;
		}

		/// <summary>
		/// 延遲計時器
		/// </summary>
		/// <param name="time">延遲時間 (秒)</param>
		public void Delay(float time)
		{
			if (IsInvoked)
			{
				Debug.LogError("Callback is invoked !!");
				return;
			}
			// The timer is removed and reinserted because TriggedTime, its sort key, changes.
			Stop();
			TriggedTime += time;
			Duration += time;

			int index = TimeTable.BinarySearch(this, timerComparer);
			if (index < 0) { index = ~index; }
			TimeTable.Insert(index, this);
			IsRunning = true;
		}

		public void Reset()
		{
			Reset(Duration);
		}

		public void Reset(float time)
		{
			IsInvoked = false;
			// Start never removes an existing entry, so Stop comes first to avoid a second one.
			Stop();
			Duration = time;
			Start();
		}

		class TimerComparer : Comparer<Timer>
		{
			public override int Compare(Timer x, Timer y)
			{
				if (x == null)
				{
					return (null == y) ? 0 : -1;
				}

				if (null == y)
				{
					return 1;
				}

				int result = x.TriggedTime.CompareTo(y.TriggedTime);
				if (0 != result)
				{
					return result;
				}

				return x.TriggedTime.CompareTo(y.TriggedTime);
			}
		}

		public override string ToString()
		{
			string method = "NULL !!";
			if (null != m_Callback)
			{
				method = $"{m_Callback.Target}.{m_Callback.Method.Name}";
			}
			return $"TriggedTime = {TriggedTime}" +
				$", Duration = {Duration}" +
				$", LeftTime = {LeftTime}" +
				$", Method = {method}";
		}
	}

}
