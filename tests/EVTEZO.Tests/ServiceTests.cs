/*
 * Exercises the scan scheduler, the command host, the policy update thread, the right-click menu
 * registry keys and the service run as a console process. Scheduler tests build a scheduler from a
 * fresh configuration without starting it, then reach its private interval calculation, task flag,
 * trigger event and timer callback through reflection. Host tests pair an unstarted scheduler with
 * an unstarted host and drive scan state through the scheduler's private in-progress field and the
 * static ScanStatus. That static is reset in finally blocks because it outlives each test. The
 * console test launches the built service, polls its net.tcp AppCommand endpoint until it answers,
 * then ends it through standard input.
 */
using System;
using System.Reflection;
using System.Threading;
using EVTEZO.Client.Common;
using EVTEZO.Client.Common.Interface.DataContracts;
using EVTEZO.Client.Service;
using EVTEZO.Client.Service.Lib;
using Microsoft.Win32;
using Xunit;

namespace EVTEZO.Tests
{
    public class SchedulerTests
    {
        /// <summary>
        /// Builds an unstarted scheduler for the given schedule and calls its private,
        /// argument-less GetNextInterval. It reads _enableTask only after that call, so enabled is
        /// the flag as it stands once the interval has been computed.
        /// </summary>
        private static TimeSpan NextInterval(ScanSchedule schedule, out bool enabled)
        {
            var config = ConfigurationTests.Fresh();
            config.ScanSchedule = schedule;
            using (var scheduler = new EVTEZOScheduler(Logger.Instance, config, null, withStart: false))
            {
                var next = (TimeSpan)typeof(EVTEZOScheduler).GetMethod("GetNextInterval", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(scheduler, null);
                enabled = (bool)typeof(EVTEZOScheduler).GetField("_enableTask", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(scheduler);
                return next;
            }
        }

        [Fact]
        public void OneTimeScheduleFiresOnceAtItsStart()
        {
            // The start is two hours ahead, so the range allows up to 3 seconds between building
            // the schedule and the calculation reading the clock: next must lie between 1:59:57
            // and 2:00:00.
            var next = NextInterval(new ScanSchedule { Cycle = "one", StartDateTime = DateTime.Now.AddHours(2) }, out var enabled);
            Assert.True(enabled);
            Assert.InRange(next, TimeSpan.FromHours(2) - TimeSpan.FromSeconds(3), TimeSpan.FromHours(2));

            // A one-time start that has already passed yields Timeout.InfiniteTimeSpan, so no
            // further run is planned.
            Assert.Equal(Timeout.InfiniteTimeSpan, NextInterval(new ScanSchedule { Cycle = "one", StartDateTime = DateTime.Now.AddMinutes(-1) }, out enabled));

            // Beyond the timer's range the scheduler only re-checks in an hour, with the task off.
            Assert.Equal(TimeSpan.FromHours(1), NextInterval(new ScanSchedule { Cycle = "one", StartDateTime = DateTime.Now.AddDays(100) }, out enabled));
            Assert.False(enabled);
        }

        [Fact]
        public void RepeatingScheduleFollowsItsGridAndDays()
        {
            // Every 30 minutes from midnight: the next run lands on the next half hour.
            var next = NextInterval(new ScanSchedule { Cycle = "day", StartDateTime = DateTime.Today.AddDays(-1), RepeatDays = 1, UseRepeatTimes = true, RepeatTimes = 30, RepeatTimesType = "minutes" }, out _);
            // at estimates the planned run time, taken after the call. The added second and the 0
            // to 1 range allowed for at.Second absorb the time spent since next was computed.
            var at = DateTime.Now.AddSeconds(1) + next;
            Assert.True(next <= TimeSpan.FromMinutes(30));
            // A minute divisible by 30 means the run falls on :00 or :30. For example, a call at
            // 10:14:20 gives about 15:40 and lands at 10:30.
            Assert.Equal(0, at.Minute % 30);
            Assert.InRange(at.Second, 0, 1);

            // Every second day from yesterday 9:00, no repeats within the day: tomorrow 9:00.
            next = NextInterval(new ScanSchedule { Cycle = "day", StartDateTime = DateTime.Today.AddDays(-1).AddHours(9), RepeatDays = 2, UseRepeatTimes = false }, out _);
            // Runs every second day from yesterday 9:00 fall on yesterday, tomorrow and so on.
            // Today is skipped, and the next run is tomorrow 9:00, with 3 seconds allowed for the
            // elapsed time.
            Assert.InRange(DateTime.Now + next, DateTime.Today.AddDays(1).AddHours(9).AddSeconds(-3), DateTime.Today.AddDays(1).AddHours(9));
        }

        [Fact]
        public void FireScansOnlyWhenItWasArmedForAScan()
        {
            var config = ConfigurationTests.Fresh();
            // A start 100 days out leaves only the hourly re-check armed, so any trigger during
            // the test comes from the explicit StartScan.
            config.ScanSchedule = new ScanSchedule { Cycle = "one", StartDateTime = DateTime.Now.AddDays(100) };
            using (var scheduler = new EVTEZOScheduler(Logger.Instance, config, null, withStart: false))
            using (var fired = new ManualResetEventSlim())
            {
                // Setting the private event's backing field replaces whatever handlers it had with
                // one that signals fired.
                typeof(EVTEZOScheduler).GetField("TaskTriggered", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(scheduler, (EventHandler)((s, e) => fired.Set()));
                scheduler.Start();
                try
                {
                    // The date is far off, so an hourly re-check is armed; a user's scan still runs.
                    Assert.True(scheduler.StartScan(ScanType.FastScan));
                    // The trigger may arrive on another thread, so the test waits up to 5 s.
                    // WaitToStop comes before fired is cleared, so the second check starts from an
                    // event no first run can still set.
                    Assert.True(fired.Wait(5000));
                    scheduler.WaitToStop();
                    fired.Reset();

                    // The date has come within the timer's range: the re-check arms the scan but runs none.
                    config.ScanSchedule = new ScanSchedule { Cycle = "one", StartDateTime = DateTime.Now.AddDays(30) };
                    // The timer callback is invoked directly with a null state instead of waiting
                    // an hour. It sees the new schedule because config is the object given to the
                    // scheduler's constructor.
                    typeof(EVTEZOScheduler).GetMethod("ScanTimerCallback", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(scheduler, new object[] { null });
                    Assert.False(fired.IsSet);
                }
                finally
                {
                    // Stop runs even when an assertion fails, so the started scheduler does not
                    // outlive the test.
                    scheduler.Stop();
                }
            }
        }
    }

    public class AppServiceHostTests
    {
        /// <summary>
        /// Both the scheduler and the host are built unstarted on one fresh configuration. The
        /// scheduler is handed out so tests can set its private fields, and the null arguments
        /// leave the host's other collaborators unset.
        /// </summary>
        private static AppServiceHost Host(out EVTEZOScheduler scheduler)
        {
            var config = ConfigurationTests.Fresh();
            scheduler = new EVTEZOScheduler(Logger.Instance, config, null, withStart: false);
            return new AppServiceHost(Logger.Instance, config, null, null, scheduler, withStart: false);
        }

        [Fact]
        public void StartScanAnswersStartedBusyOrRunning()
        {
            using (var host = Host(out var scheduler))
            {
                try
                {
                    // Result blocks on the task. An answer of 0 means the scan started, and the
                    // scanner state then reports the requested CustomScan type.
                    Assert.Equal(0, host.StartScanAsync((int)ScanType.CustomScan, "C:\\Data").Result);
                    Assert.Equal(ScanType.CustomScan, host.GetScannerState(false).ScanType);

                    // With the scheduler marked in progress, the same request answers 1 (busy).
                    typeof(EVTEZOScheduler).GetField("_isInProgress", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(scheduler, true);
                    Assert.Equal(1, host.StartScanAsync((int)ScanType.FastScan).Result);

                    // The static RunningState of 1 makes the answer 2 (running), checked here
                    // while _isInProgress is still true.
                    EVTEZOScheduler.ScanStatus.RunningState = 1;
                    Assert.Equal(2, host.StartScanAsync((int)ScanType.FastScan).Result);
                }
                finally
                {
                    // RunningState is static and shared by every test in the process, so it goes
                    // back to 0 whatever the outcome.
                    EVTEZOScheduler.ScanStatus.RunningState = 0;
                }
            }
        }

        [Fact]
        public void StopScanStopsOnlyARunningScan()
        {
            using (var host = Host(out _))
            {
                try
                {
                    // With nothing running, StopScan answers false and the state stays idle (0).
                    Assert.False(host.StopScan().Result);
                    Assert.Equal(0, host.GetScannerState(false).RunningState);
                    Assert.Equal(0, host.StartScanAsync((int)ScanType.FastScan).Result);

                    // Starting a scan alone leaves RunningState at 0, so it is set by hand. Only
                    // then does StopScan answer true and record StopRequested.
                    EVTEZOScheduler.ScanStatus.RunningState = 1;
                    Assert.True(host.StopScan().Result);
                    Assert.True(host.GetScannerState(false).StopRequested);
                }
                finally
                {
                    EVTEZOScheduler.ScanStatus.RunningState = 0;
                }
            }
        }
    }

    public class PolicyUpdateManagerTests
    {
        [Fact]
        public void DisposeEndsTheUpdateThread()
        {
            // Because withStart is false, the thread object can be read by reflection before
            // Start, so the test holds the very thread that Start runs.
            var manager = new PolicyUpdateManager(Logger.Instance, ConfigurationTests.Fresh(), withStart: false);
            var thread = (Thread)typeof(PolicyUpdateManager).GetField("_thread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager);
            manager.Start();
            // Polls up to 50 times 100 ms, that is 5 s, since the thread may not be running yet
            // when Start returns.
            for (int i = 0; i < 50 && !thread.IsAlive; i++) Thread.Sleep(100);

            // A thread left waiting on the disposed handle would throw at its next wait and end the process.
            manager.Dispose();
            // IsAlive is checked with no wait, so the test passes only if the thread has ended by
            // the time Dispose returns.
            Assert.False(thread.IsAlive);
        }
    }

    public class RightClickMenuTests
    {
        /// <summary>
        /// True when the key exists under HKEY_CLASSES_ROOT; the opened key is disposed at once.
        /// </summary>
        private static bool Has(string key)
        {
            using (var k = Registry.ClassesRoot.OpenSubKey(key))
                return k != null;
        }

        [Fact]
        public void MenuKeysFollowTheSwitches()
        {
            // The service rebuilds the keys whenever the policy changes one of the switches.
            var config = (Configuration)typeof(WindowsService).GetField("_configuration", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(WindowsService.Instance);
            // Each setter alone changes the registry, as the assertions that follow with no other
            // call show. The configuration belongs to the WindowsService singleton, so these
            // switches are shared process-wide.
            config.UseState = true;
            config.UseRightClickMenu = false;
            config.UseApproval = false;
            Assert.False(Has("Directory\\shell\\EVTEZO"));

            // With the menu on and approval off, only the directory key is written, and its
            // command carries /menu:scan. The key for all files (*) stays absent.
            config.UseRightClickMenu = true;
            Assert.True(Has("Directory\\shell\\EVTEZO\\command"));
            Assert.False(Has("*\\shell\\EVTEZO"));
            Assert.Contains("/menu:scan", (string)Registry.ClassesRoot.OpenSubKey("Directory\\shell\\EVTEZO\\command").GetValue(""));

            // Turning approval on adds the all-files key, whose command carries /menu:approval.
            config.UseApproval = true;
            Assert.Contains("/menu:approval", (string)Registry.ClassesRoot.OpenSubKey("*\\shell\\EVTEZO\\command").GetValue(""));

            // UseState off removes both keys even though both switches remain on.
            config.UseState = false;
            Assert.False(Has("Directory\\shell\\EVTEZO"));
            Assert.False(Has("*\\shell\\EVTEZO"));
        }
    }
}

namespace EVTEZO.Tests
{
    public class ServiceConsoleTests
    {
        [Fact]
        public void ConsoleServiceAnswersOnTheAppCommandEndpoint()
        {
            // The directory menu key is deleted first (false means a missing key is no error), so
            // the final assertion shows the service itself wrote it.
            Registry.ClassesRoot.DeleteSubKeyTree("Directory\\shell\\EVTEZO", false);
            // No policy file left by another test: the service starts with the default policy.
            ConfigurationTests.Fresh();
            var bin = AppDomain.CurrentDomain.BaseDirectory;
            // Runs the built service under mono with /console. Standard input is redirected so the
            // test can end it.
            var start = new System.Diagnostics.ProcessStartInfo("mono", "\"" + System.IO.Path.Combine(bin, "EVTEZO.Client.Service.exe") + "\" /console")
            {
                UseShellExecute = false,
                RedirectStandardInput = true
            };
            // The port clean-up runs netstat.exe, whose stand-in lies in stubs/.
            start.EnvironmentVariables["PATH"] = System.IO.Path.GetFullPath(System.IO.Path.Combine(bin, "..", "stubs")) + ":" + Environment.GetEnvironmentVariable("PATH");
            using (var service = System.Diagnostics.Process.Start(start))
            {
                try
                {
                    ScanStatus state = null;
                    // Up to 60 attempts; each failed one sleeps 500 ms, about 30 s plus connect
                    // time, while the service starts listening.
                    for (int i = 0; i < 60 && state == null; i++)
                    {
                        try
                        {
                            // A new factory is made for each attempt and disposed after it, so a
                            // faulted channel is never reused.
                            using (var factory = new System.ServiceModel.ChannelFactory<EVTEZO.Client.Common.Interface.IAppServiceHost>(new System.ServiceModel.NetTcpBinding(), "net.tcp://localhost:50222/AppCommand"))
                                state = factory.CreateChannel().GetScannerState(true);
                        }
                        catch (Exception)
                        {
                            Thread.Sleep(500);
                        }
                    }
                    Assert.NotNull(state);
                    // The default policy gives an idle scanner with FastScan as its scan type.
                    Assert.Equal(0, state.RunningState);
                    Assert.Equal(ScanType.FastScan, state.ScanType);
                }
                finally
                {
                    // The test relies on an empty line on standard input to end the console run,
                    // then allows 30 s for the exit.
                    service.StandardInput.WriteLine();
                    Assert.True(service.WaitForExit(30000));
                }
            }
            // The start ended by writing the right-click menu the default policy turns on.
            using (var command = Registry.ClassesRoot.OpenSubKey("Directory\\shell\\EVTEZO\\command"))
                Assert.Contains("/menu:scan", (string)command.GetValue(""));
        }
    }
}
