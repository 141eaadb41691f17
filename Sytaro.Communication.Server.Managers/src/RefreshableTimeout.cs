/*
 * Completes a task once a full interval passes with no Refresh call. Start runs a repeating timer,
 * and each tick checks and clears the flag that Refresh sets.
 */
using System;
using System.Threading.Tasks;

namespace Sytaro.Communication.Server.Managers
{
	public class RefreshableTimeout 
	{
		System.Timers.Timer _timer;
		public TimeSpan Timeout { get; private set; }
		public TaskCompletionSource<bool> TaskCompletionSource { get; private set; }
		object _lock = new object();
		bool _isRefreshed = false;

		public RefreshableTimeout(TimeSpan timeout)
		{
			Timeout = timeout;
			TaskCompletionSource = new TaskCompletionSource<bool>();
			_timer = new System.Timers.Timer()
			{
				AutoReset = true,
				Interval = timeout.TotalMilliseconds,
			};
			_timer.Elapsed += (x,y) =>
			{
				lock (_lock)
				{
					if (!_isRefreshed)
					{
						TaskCompletionSource?.SetResult(true);
						_timer.Stop();
					}
					// Because every tick clears the flag, a refresh only covers the interval it
					// falls in. With a 10 s timeout and one refresh at 3 s, the tick at 10 s
					// clears it and the tick at 20 s completes the task.
					_isRefreshed = false;
				}
			};
		}

		public void Refresh()
		{
			lock (_lock)
			{
				_isRefreshed = true;
			}
		}

		public void Dispose()
		{
			if (_timer != null)
			{
				_timer.Dispose();
			}
		}

		public Task Start()
		{
			_timer.Start();
			return TaskCompletionSource.Task;
		}
	} // End of class RefreshableTimeout 
} // End of namespace Sytaro.Communication.Server.Managers
