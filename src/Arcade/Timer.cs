/*
 * Frame-counting timer that advances only through calls to Tick. Built with a callback, it starts
 * at once and fires that callback every interval ticks until stopped. Without a callback it must
 * be started by hand and stops itself when the interval is reached, acting as a one-shot that
 * IsRunning can poll. The float constructor truncates.
 */
using System;

namespace Arcade
{
	public class Timer
	{
		private bool running;

		private Action onTick;

		private int tick;

		private int interval;

		public bool IsRunning()
		{
			return running;
		}

		private void SetRunning(bool isRunning)
		{
			running = isRunning;
		}

		public Timer(int ticks, Action action = null)
		{
			interval = ticks;
			if (action != null)
			{
				onTick = action;
				Start();
			}
		}

		public Timer(float ticks, Action action = null)
			: this((int)ticks, action)
		{
		}

		public void ResetTick()
		{
			tick = 0;
		}

		/// <summary>
		/// Does not clear the count; Stop or ResetTick does that.
		/// </summary>
		public void Start()
		{
			SetRunning(true);
		}

		public void Stop()
		{
			SetRunning(false);
			tick = 0;
		}

		public void Tick()
		{
			if (IsRunning())
			{
				tick++;
				// Exact match on the incremented count, so an interval of 0 or less never
				// completes.
				if (tick == interval)
				{
					if (onTick != null)
					{
						tick = 0;
						onTick();
					}
					else
					{
						Stop();
					}
				}
			}
		}
	}
}
