/*
 * Runs countdown timers driven by a time delta passed in by the caller. CreateTimer stores a
 * CTimerData with a new ID and its full span as remaining time. Each RefreshTimer subtracts the
 * delta, fires the callbacks of timers that reach zero, then rearms or removes them according to
 * RunTimes. KillTimer, ResetTimer and KillAll act on the same list by ID.
 */
using System;

using System.Threading;
using UnityEngine;

namespace ZaldaDor.Logic
{
	public class CTimerData
	{
		public int ID;
		public float TimeSpan;
		/// <summary>
		/// Remaining time until the next firing, counted down by RefreshTimer. ResetTimer and each
		/// rearm set it back to TimeSpan.
		/// </summary>
		public float TimeElapsed;
		/// <summary>
		/// A negative value repeats forever. Otherwise it is the number of firings left, with 0 and
		/// 1 both meaning a single firing.
		/// </summary>
		public int RunTimes;
		public TimerCallbackProc TimerProc;
		public TimerCallbackProcCP TimerProcCp;
		public CDataArray funcCD;
		public bool IsValid;

		public CTimerData()
		{
			ID = -1;
			TimeSpan = 0f;
			TimeElapsed = 0f;
			RunTimes = 1;
			TimerProc = null;
			IsValid = true;
			TimerProcCp = null;
			funcCD = new CDataArray();
		}
	}


	public class CTimerManager
	{
		#region 成员变量

		private BetterList<CTimerData> m_TimerSet = null;

		/// <summary>
		/// Shared ID counter. IDs start at 1 and -1 is the failure value, so a valid ID is never
		/// negative. KillAll resets the counter, after which an ID kept from before can match a new
		/// timer.
		/// </summary>
		private static int s_LastTimerID = 0;

		#endregion

		#region 单件
		private static CTimerManager s_Instance = null;
		public static CTimerManager GetInstance()
		{
			if (null != s_Instance)
			{
				return s_Instance;
			}

			s_Instance = new CTimerManager();
			return s_Instance;
		}
		#endregion

		#region Public Method
		/// <summary>
		/// 重置定时器的时间
		/// Reset the specified timer
		/// </summary>
		/// <param name="timerID">Timer ID.</param>
		public bool ResetTimer(int timerID)
		{
			bool result = false;

			for (int i = 0, iCount = m_TimerSet.size; i < iCount; i++)
			{
				CTimerData timer = m_TimerSet[i];
				if (null == timer)
				{
					continue;
				}

				if (timer.ID != timerID)
				{
					continue;
				}

				// Restarts the countdown from the full span. Returns false if no timer has the ID.
				timer.TimeElapsed = timer.TimeSpan;

				result = true;
				break;
			}

			return result;
		}

		public int CreateTimer(float timeSpan, TimerCallbackProcCP timerProcCP, CDataArray cd, int runTimes)
		{
			// A non-positive span or a null callback creates nothing and returns -1.
			if (timeSpan <= 0f || null == timerProcCP)
			{
				return -1;
			}

			CTimerData timerData = new CTimerData();
			timerData.ID = ++s_LastTimerID;
			timerData.TimeSpan = timeSpan;
			timerData.TimeElapsed = timeSpan;
			timerData.TimerProcCp = timerProcCP;
			timerData.funcCD = cd;
			timerData.RunTimes = runTimes;

			m_TimerSet.Add(timerData);

			return timerData.ID;
		}

		/// <summary>
		/// 创建定时器
		/// Create timer for a special task
		/// </summary>
		/// <param name="timeSpan">Time span.</param>
		/// <param name="timerProc">Timer proc.</param>
		/// <param name="runTimes">Run times.</param>
		/// <returns> </returns>
		public int CreateTimer(float timeSpan, TimerCallbackProc timerProc, int runTimes)
		{
			if (timeSpan <= 0f || null == timerProc)
			{
				return -1;
			}

			CTimerData timerData = new CTimerData();
			timerData.ID = ++s_LastTimerID;
			timerData.TimeSpan = timeSpan;
			timerData.TimeElapsed = timeSpan;
			timerData.TimerProc = timerProc;
			timerData.RunTimes = runTimes;

			m_TimerSet.Add(timerData);

			return timerData.ID;
		}

		/// <summary>
		/// 杀死定时器
		/// Kill the specified timer
		/// </summary>
		/// <param name="timerID">Timer ID</param>
		public void KillTimer(int timerID)
		{
			int timerIndex = -1;
			for (int i = 0, iCount = m_TimerSet.size; i < iCount; i++)
			{
				CTimerData timer = m_TimerSet[i];
				if (null == timer)
				{
					continue;
				}

				if (timer.ID == timerID)
				{
					timerIndex = i;
					break;
				}
			}

			if (-1 != timerIndex)
			{
				_KillTimerByIndex(timerIndex);
			}
		}

		/// <summary>
		/// 全部杀死
		/// Kill all timer
		/// </summary>
		public void KillAll()
		{
			m_TimerSet.Clear();
			s_LastTimerID = 0;
		}

		/// <summary>
		/// 遍历定时器
		/// Refresh all related timers
		/// </summary>
		/// <param name="timeSinceLastUpdate">Time since last update.</param>
		public void RefreshTimer(float timeSinceLastUpdate)
		{
			int nListIndex = 0;
			while (nListIndex < m_TimerSet.size)
			{
				CTimerData timer = m_TimerSet[nListIndex];
				if (null == timer)
				{
					nListIndex++;
					continue;
				}

				timer.TimeElapsed -= timeSinceLastUpdate;
				if (timer.TimeElapsed > 0f)
				{
					nListIndex++;
					continue;
				}

				// Both callbacks run when both are set. Either may create or kill timers,
				// including this one.
				if (null != timer.TimerProc)
				{
					timer.TimerProc();
				}

				if (timer.TimerProcCp != null)
				{
					timer.TimerProcCp(timer.funcCD);
				}

				// The list may have changed during the callbacks, so the timer's index is looked
				// up again. If the timer was killed, the index is left as is and the loop
				// continues with whatever entry now sits there.
				int curIndex = _FindTimerIndex(timer);
				if (-1 == curIndex)
				{
					continue;
				}
				nListIndex = curIndex;

				// Overshoot is discarded on rearm. With span 1.0, a delta of 1.3 fires once and
				// sets the remaining time back to 1.0, not 0.7.
				if (timer.RunTimes < 0)
				{
					timer.TimeElapsed = timer.TimeSpan;
				}
				else
				{
					// Example: runTimes 2 fires, drops to 1 and rearms, and the next firing drops
					// it to 0 and removes the timer. runTimes 0 drops to -1, so it is also removed
					// after one firing.
					timer.RunTimes--;
					if (timer.RunTimes <= 0)
					{
						_KillTimerByIndex(nListIndex);
						// The removal shifts the next timer into this slot, so the index isn't
						// advanced.
						continue;
					}
					timer.TimeElapsed = timer.TimeSpan;
				}

				nListIndex++;
			}
		}

		#endregion

		#region Private Method
		/// <summary>
		/// 根据索引杀死定时器
		/// Kill the timer by index
		/// </summary>
		/// <param name="timerIndex">Timer index.</param>
		private void _KillTimerByIndex(int timerIndex)
		{
			m_TimerSet.RemoveAt(timerIndex);
		}

		private int _FindTimerIndex(CTimerData timerData)
		{
			for (int i = 0; i < m_TimerSet.size; i++)
			{
				if (m_TimerSet[i] == timerData)
				{
					return i;
				}
			}
			return -1;
		}
		#endregion

		CTimerManager()
		{
			m_TimerSet = new BetterList<CTimerData>();
		}
	}
}
