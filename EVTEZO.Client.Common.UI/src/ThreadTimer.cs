using System;
using System.ComponentModel;
using System.Threading;

namespace EVTEZO.Client.Common.UI
{
    internal delegate void TimeChanged();

    /// <summary>
    /// One-shot System.Threading.Timer re-armed on each tick, so each tick lands near the start of
    /// a wall-clock second.
    /// </summary>
    internal class ThreadTimer: Component
    {
        /// <summary>
        /// Called on a thread-pool thread, not the UI thread; handlers must marshal UI access
        /// themselves.
        /// </summary>
        public TimeChanged TimeChanged { get; set; }

        private readonly Timer _timer;
        private volatile bool _isRunningTimer;  // Timer 동작 여부
        private readonly object _lock;

        public ThreadTimer()
        {
            _lock = new object();
            _isRunningTimer = false;
            _timer = new Timer(ThreadTimer_Tick, null, Timeout.Infinite, Timeout.Infinite);
            _isRunningTimer = true;
            // Created stopped; nothing fires until Start is called.
            _timer.Change(Timeout.Infinite, Timeout.Infinite);
        }

        public void Start()
        {
            _isRunningTimer = true;
            // First tick comes at the next full second, not one second after Start.
            _timer.Change(GetDueTime(), Timeout.Infinite);
        }

        public void Stop()
        {
            // The lock lets Stop complete a running re-arm first, so a tick cannot schedule
            // another one after Stop.
            lock (_lock)
            {
                _isRunningTimer = false;
                _timer.Change(Timeout.Infinite, Timeout.Infinite);
            }
        }

        private void ThreadTimer_Tick(object state)
        {
            lock (_lock)
            {
                if (_isRunningTimer)
                {
                    // Re-arming happens before the handler runs, so a slow handler does not delay
                    // the next tick; a handler longer than one second can overlap the next one.
                    _timer.Change(GetDueTime(), Timeout.Infinite);
                }
            }

            // Is not in lock
            try
            {
                // Exceptions are swallowed so a failing handler cannot end the process from a pool
                // thread.
                TimeChanged?.Invoke();
            }
            catch (Exception)
            {
                // ignored
            }
            finally
            {
                lock (_lock) { Monitor.Pulse(_lock); }
            }
        }

        // 내부에 하위 Process에 대한 시간을 고려하여 업데이트는 시간 - (1초에서의 ms) 한 시간을 반환
        private static int GetDueTime()
        {
            // Milliseconds left until the next second; at 12:00:00.250 this gives 750. It is never
            // 0; the range is 1 to 1000.
            return (1000 - DateTime.Now.Millisecond);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // As in Stop, the lock keeps a tick in flight from re-arming the disposed timer.
                lock (_lock)
                {
                    _isRunningTimer = false;
                    _timer?.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
