/*
 * Runs a scheduled scan on a one-shot System.Threading.Timer that is re-armed on every fire, and
 * lets callers force an immediate run. GetNextInterval turns the configured schedule into the next
 * delay. Through _enableTask it also decides whether that fire should scan or only re-check the
 * schedule. ScanTimerCallback re-arms the timer, marks a run as in progress under _lock and raises
 * TaskTriggered, whose handler drives the scanner and the shared static ScanStatus. Start, Stop,
 * StartScan and ChangeSchedule move the timer, while WaitToStop blocks on _lock until the
 * in-progress flag clears and the callback pulses it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using EVTEZO.Client.Common;
using EVTEZO.Client.Common.Interface.DataContracts;
using MSIP = EVTEZO.Client.Service.Lib.MSIP;

namespace EVTEZO.Client.Service.Lib
{
    /// <summary>
    /// 인증 및 DRM 예약 클래스
    /// </summary>
    class EVTEZOScheduler : IDisposable
    {
        #region Static Fields
        /// <summary>
        /// 보안 조치 상태
        /// </summary>
        public static ScanStatus ScanStatus { get; set; } = new ScanStatus { RunningState = ScanRunningState.NotRunning, ScanType = ScanType.FastScan, ScanStartDate = DateTime.MinValue };
        #endregion
        #region Public Events
        /// <summary>
        /// 주기 실행 이벤트
        /// </summary>
        public event EventHandler TaskTriggered;
        #endregion

        #region Private Fields
        private readonly ILogger _logger;
        private readonly Timer _timer;
        private readonly Common.Configuration _configuration;
        private readonly UserInfoUpdater _userInfoUpdater;
        private readonly List<DRM.IDRM> _drm;
        /// <summary>
        /// True while the schedule should keep re-arming the timer; a callback that finds it false
        /// disables the timer and returns.
        /// </summary>
        private volatile bool _isRunning;
        /// <summary>
        /// True from the moment a callback claims the run until its finally block; while set,
        /// StartScan refuses, ChangeSchedule does nothing and later fires are dropped.
        /// </summary>
        private volatile bool _isInProgress;
        /// <summary>
        /// Whether the fire now armed should scan; false marks a fire that is only the one-hour
        /// re-check for a start more than about 49.7 days away.
        /// </summary>
        private volatile bool _enableTask;

        /// <summary>
        /// Guards the flags and the timer changes, and is also the Monitor object used by
        /// WaitToStop and every Pulse call.
        /// </summary>
        private readonly object _lock = new object();
        #endregion // Private Fields

        public EVTEZOScheduler(ILogger logger, Common.Configuration configuration, UserInfoUpdater userInfoUpdater, bool withStart = true)
        {
            this._logger = logger;
            this._configuration = configuration;
            this._userInfoUpdater = userInfoUpdater;
            this._drm = new List<DRM.IDRM>
            {
                new DRM.MarkanyDRM()
            };

            _enableTask = true;
            // Created with both due time and period infinite, so nothing fires until something
            // calls Change; the infinite period keeps every later arming one-shot.
            _timer = new Timer(
                ScanTimerCallback,
                null,
                Timeout.Infinite,
                Timeout.Infinite
            );
            // The handler is attached before any Start, so the first fire already has a
            // subscriber.
            TaskTriggered += EVTEZOScanner_TaskTriggered;

            // With UseState off, or withStart false, the timer stays idle until Start is called.
            if (withStart && _configuration.UseState)
            {
                Start();
            }
        }

        /// <summary>
        /// 수행작업 시작
        /// </summary>
        public void Start()
        {
            this._isRunning = true;
            // The period stays infinite because ScanTimerCallback sets each following due time
            // itself; a Timeout.InfiniteTimeSpan result, as for a past one-time schedule, leaves
            // the timer disabled.
            this._timer.Change(this.GetNextInterval(), Timeout.InfiniteTimeSpan);
        }

        /// <summary>
        /// 수행 작업 정지
        /// </summary>
        public void Stop()
        {
            // Taking _lock lets a callback already inside its locked section finish re-arming
            // first; the Change below then disables whatever it armed.
            lock (_lock)
            {
                this._isRunning = false;
                this._timer.Change(Timeout.Infinite, Timeout.Infinite);
            }
        }

        /// <summary>
        /// 현재 일정에 수행하는 작업에서 사용자 요청의 긴급스캔을 우선시 하는 기능
        /// </summary>
        /// <param name="scanType"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool StartScan(ScanType scanType, string path = null)
        {
            // The type and path go into the shared static status before the busy check, so they
            // are written even when the request is refused; the trigger handler sets ScanType back
            // to FastScan after each run.
            ScanStatus.ScanType = scanType;
            ScanStatus.CustomScanPath = path;
            var result = false;

            // A run in progress refuses the request, and the method returns false.
            if (!_isInProgress)
            {
                try
                {
                    lock (_lock)
                    {
                        if (this._isRunning)
                        {
                            // Forcing _enableTask makes the immediate fire scan even if the armed
                            // fire was only the hourly re-check; the callback then re-arms from
                            // the schedule, so the normal plan carries on.
                            this._enableTask = true;
                            // A due time of zero queues the callback on a thread-pool thread at
                            // once; when the scheduler is stopped nothing is queued, yet the
                            // method still returns true.
                            this._timer.Change(0, Timeout.Infinite);
                        }

                        // Wakes a thread in WaitToStop, which re-checks _isInProgress and keeps
                        // waiting if it is still set.
                        Monitor.Pulse(_lock);
                        result = true;
                    }
                }
                catch (Exception ex)
                {
                    this._logger.Error(ex);
                }
            }
            else
            {
                this._logger.Info(@"작업이 이미 실행 중 입니다.");
            }

            return result;
        }

        /// <summary>
        /// 설정값 변경
        /// </summary>
        public void ChangeSchedule()
        {
            // Does nothing while stopped or while a run is in progress; the timer then keeps the
            // due time it already has.
            if (_isRunning && !_isInProgress)
            {
                lock (_lock)
                {
                    // Change replaces the pending due time, so the new schedule takes effect
                    // without waiting for the old fire.
                    _timer.Change(GetNextInterval(), Timeout.InfiniteTimeSpan);
                    Monitor.Pulse(_lock);
                }
            }
        }

        /// <summary>
        /// 인증 및 DRM 처리 종료까지 대기
        /// </summary>
        public void WaitToStop()
        {
            lock (_lock)
            {
                // Monitor.Wait releases _lock while blocked, which lets the callback's finally
                // block take it, clear the flag and pulse. The loop re-checks because a pulse from
                // StartScan or ChangeSchedule can wake it while a run is still going.
                while (_isInProgress)
                {
                    Monitor.Wait(_lock);
                }
            }
        }

        public void Dispose()
        {
            _timer?.Dispose();
        }

        /// <summary>
        /// 다음 인터벌 시간 계산 (예약 스캔)
        /// </summary>
        /// <returns></returns>
        private TimeSpan GetNextInterval()
        {
            // Reset on every call, so it ends false only when this call caps a too-distant delay.
            _enableTask = true;
            TimeSpan nextInterval;
            var schedule = _configuration.ScanSchedule;
            // Reading the clock one second ahead makes a fire at, or a moment before, the
            // scheduled time count as already past it, so the next delay moves on instead of being
            // almost zero.
            var now = DateTime.Now.AddSeconds(1);
            if (schedule.Cycle == "one")//단일 스케줄
            {
                // A one-time schedule whose moment has passed gets an infinite delay, which
                // disables the timer.
                if (now > schedule.StartDateTime)
                {
                    nextInterval = Timeout.InfiniteTimeSpan;
                }
                else
                {
                    nextInterval = schedule.StartDateTime - now;
                    // Timer.Change rejects due times above 2^32 − 2 milliseconds, about 49.7 days.
                    // A farther start is therefore re-checked after one hour, with scanning turned
                    // off for that fire.
                    if (nextInterval.TotalMilliseconds >= Math.Pow(2, 32) - 2)
                    {
                        _enableTask = false;
                        nextInterval = TimeSpan.FromHours(1);
                    }
                }
            }
            else //반복 스케줄
            {
                //시작일의 시간값
                var nowTimeOfDay = now.Ticks % TimeSpan.TicksPerDay;
                //설정값의 시간값
                var startTimeOfDay = schedule.StartDateTime.Ticks % TimeSpan.TicksPerDay;
                // Before the first start, the wait is simply the gap to StartDateTime, capped the
                // same way.
                if (now < schedule.StartDateTime)
                {
                    nextInterval = schedule.StartDateTime - now;
                    if (nextInterval.TotalMilliseconds >= Math.Pow(2, 32) - 2)
                    {
                        _enableTask = false;
                        nextInterval = TimeSpan.FromHours(1);
                    }
                }
                else
                {
                    //반복일수 나머지 계산값이 0일인 경우 (반복범위)
                    var dayInCycle = ((now - schedule.StartDateTime.Date).Ticks / TimeSpan.TicksPerDay) % schedule.RepeatDays;
                    // dayInCycle counts whole days since the start date modulo RepeatDays. For
                    // example, RepeatDays 3 and a now five days after the start date give 5 % 3 =
                    // 2, so the else branch waits until today plus 3 − 2 = 1 day at the start time
                    // of day.
                    if (dayInCycle == 0)
                    {
                        //당일이고 시간이 설정보다 이전일때
                        if (nowTimeOfDay < startTimeOfDay)
                        {
                            // On a scan day before today's start time, the wait ends at that time.
                            nextInterval = new TimeSpan(startTimeOfDay - nowTimeOfDay);
                        }
                        else
                        {
                            if (schedule.UseRepeatTimes) //반복 타임 수행 체크
                            {
                                long repeatTicks;
                                // An unknown unit falls back to one day, which always reaches
                                // midnight in the check below and so jumps to the next cycle day.
                                switch (schedule.RepeatTimesType)
                                {
                                    case "hours":
                                        repeatTicks = schedule.RepeatTimes * TimeSpan.TicksPerHour;
                                        break;
                                    case "minutes":
                                        repeatTicks = schedule.RepeatTimes * TimeSpan.TicksPerMinute;
                                        break;
                                    case "seconds":
                                        repeatTicks = schedule.RepeatTimes * TimeSpan.TicksPerSecond;
                                        break;
                                    default:
                                        repeatTicks = TimeSpan.TicksPerDay;
                                        break;
                                }

                                // If the next aligned repeat would pass midnight, it jumps to the
                                // next cycle day at the start time instead of running today.
                                if (nowTimeOfDay + repeatTicks - ((nowTimeOfDay - startTimeOfDay) % repeatTicks) >= TimeSpan.TicksPerDay)
                                {
                                    // Today is day 0 of the cycle here, so adding RepeatDays lands
                                    // on the next scan day.
                                    nextInterval = now.Date.AddDays(schedule.RepeatDays).AddTicks(startTimeOfDay) - now;
                                }
                                else
                                {
                                    nextInterval = new TimeSpan(repeatTicks - ((nowTimeOfDay - startTimeOfDay) % repeatTicks));
                                }
                            }
                            else
                            {
                                // Without repeats within the day, a scan day has one run, so once
                                // its time has passed the wait runs to the next cycle day at the
                                // start time.
                                nextInterval = now.Date.AddDays(schedule.RepeatDays).AddTicks(startTimeOfDay) - now;
                            }
                        }
                    }
                    else
                    {
                        //반복 시작 다음 일정까지 잔여시간 계산
                        //당일의 자정까지 남은 시간 + 남은 반복일 * 하루시간 + 시작시간
                        nextInterval = now.Date.AddDays(schedule.RepeatDays - dayInCycle).AddTicks(startTimeOfDay) - now;
                    }
                }
            }

            _logger.Info($"Task Enabled : {_enableTask}");
            _logger.Info($"Next Interval : {nextInterval}");
            _logger.Info($"Next Schedule : {DateTime.Now + nextInterval}");
            return nextInterval;
        }

        /// <summary>
        /// 검색을 수행 (Server / DRM)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EVTEZOScanner_TaskTriggered(object sender, EventArgs e)
        {
            _logger.Info(@"EVTEZOScanner_TaskTriggerd - START");
            _logger.Debug($"Get RunningState: {ScanStatus.RunningState}");
            // A run already marked as running in the static status, by any scheduler, is skipped
            // without touching the status.
            if (ScanStatus.RunningState == ScanRunningState.NotRunning)
            {
                ScanStatus.RunningState = 1;
                ScanStatus.ScanStartDate = DateTime.Now;
                Common.Logger.Instance.Debug($"Set RunningState: {ScanStatus.RunningState}");
                ScanStatus.NotifyStartProgress();

                try
                {
                    var startTicks = DateTime.Now.Ticks;

                    // The scanner receives the shared DRM list and is disposed when the block
                    // ends, also when it throws.
                    using (var scanner = new MSIP.EVTEZOScanner(_logger, _configuration, _userInfoUpdater, this._drm))
                    {
                        _drm.ForEach(x =>
                        {
                            _logger.Debug("DRM Type: " + x?.GetType().Name);
                        });
                        scanner.Initialize();
                        scanner.StartScan();

                        // Pads each run to at least 15 seconds from startTicks: a scan that took 4
                        // seconds leaves 11 seconds of sleep, while one that took over 15 seconds
                        // sleeps not at all.
                        var remainedTicks = TimeSpan.FromSeconds(15).Ticks - (DateTime.Now.Ticks - startTicks);
                        if (remainedTicks > 0)
                        {
                            // progress 잠시 보여 주기 위한 약지연
                            ScanStatus.NotifyCallbackSleep();
                            Thread.Sleep((int)TimeSpan.FromTicks(remainedTicks).TotalMilliseconds);
                        }
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error(ex);
                }

                // Reached after success and after a caught exception alike, so the status goes
                // back to NotRunning, with FastScan as the type for the next run.
                ScanStatus.RunningState = ScanRunningState.NotRunning;
                ScanStatus.ScanType = ScanType.FastScan;
                Common.Logger.Instance.Debug($"Set RunningState: {ScanStatus.RunningState}");
                ScanStatus.NotifyEndProgress();
            }

            _logger.Info(@"EVTEZOScanner_TaskTriggerd - END");
        }

        /// <summary>
        /// 일정 동작을 실행
        /// </summary>
        /// <param name="state"></param>
        private void ScanTimerCallback(object state)
        {
            bool enableTask;
            lock (_lock)
            {
                // The flag describes the fire that was armed, so it is read before rearming.
                enableTask = this._enableTask;
                if (this._isRunning)
                {
                    // Re-arming before the scan makes the next due time count from this fire, not
                    // from the end of the run; a fire that arrives while this run continues is
                    // logged and dropped below.
                    this._timer.Change(this.GetNextInterval(), Timeout.InfiniteTimeSpan);
                }
                else
                {
                    this._timer.Change(Timeout.Infinite, Timeout.Infinite);
                    return;
                }

                if (_isInProgress)
                {
                    this._logger.Info(@"이전 트리거 동작이 아직 실행 중 입니다.");
                    return;
                }

                this._logger.Info(@"작업 시작을 설정합니다.");
                // Set inside the lock, so a second fire or StartScan sees it as soon as this
                // thread leaves the lock.
                this._isInProgress = true;
            }
            try
            {
                // When the flag was false, this fire was only the one-hour re-check for a
                // distant date, so no scan is run.
                if (enableTask)
                {
                    // The handler runs synchronously on this timer thread, so the in-progress flag
                    // stays set for the whole scan.
                    TaskTriggered?.Invoke(this, new EventArgs());
                }
            }
            catch (Exception ex)
            {
                this._logger.Error(ex);
            }
            finally
            {
                this._logger.Info(@"작업 종료를 설정합니다.");
                // Signal we're done
                lock (_lock)
                {
                    // Cleared under _lock and pulsed, so WaitToStop can wake and see that the run
                    // finished.
                    this._isInProgress = false;
                    Monitor.Pulse(_lock);
                }
            }
        }
    }
}
