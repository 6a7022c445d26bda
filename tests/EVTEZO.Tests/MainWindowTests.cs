using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using EVTEZO.Client.App.UI;
using EVTEZO.Client.App.UI.UIControls.Pages;
using EVTEZO.Client.Common;
using EVTEZO.Client.Common.Interface;
using EVTEZO.Client.Common.Interface.DataContracts;
using EVTEZO.Client.Common.UI;
using EVTEZO.Client.Service.Lib;
using Xunit;
using UI = EVTEZO.Client.App.UI.Program;

namespace EVTEZO.Tests
{
    // MainForm can be made but not shown here (its Load signs in through the service and ends the
    // process without it), so the pages are put in a plain form the way
    // MainForm.InitializePageComponent puts them in its content panel: docked, hidden, then shown
    // through ShowPage.
    public class MainWindowTests
    {
        private static readonly string ReportsPath = Path.Combine(Environment.GetEnvironmentVariable("ProgramData"), "Landatix\\EVTEZO\\reports");

        private static T Find<T>(Control root, string name) where T : Control => (T)root.Controls.Find(name, true).Single();

        private static (Form, T) Host<T>(T page) where T : UserControl
        {
            var form = new Form { Width = 800, Height = 700 };
            page.Dock = DockStyle.Fill;
            page.Visible = false;
            form.Controls.Add(page);
            form.Show();
            CreateHandles(page);
            return (form, page);
        }

        // Mono's InvokeRequired is false for a control whose handle is not made yet (Windows asks
        // its parent instead), so a hidden panel set from the pipe thread would get its handles on
        // that thread and every later Invoke to it would hang. The handles are made here, on the UI
        // thread, so the page's Invoke calls reach the UI thread as on Windows.
        private static void CreateHandles(Control control)
        {
            var handle = control.Handle;
            foreach (Control child in control.Controls)
            {
                CreateHandles(child);
            }
        }

        // Pumps the page's messages until the condition holds, then a little longer: the pipe
        // server opens its next instance only after the page's handler returns.
        private static void WaitFor(string step, Func<bool> condition)
        {
            var until = DateTime.Now.AddSeconds(10);
            while (!condition() && DateTime.Now < until)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.True(condition(), step);
            for (var settle = DateTime.Now.AddMilliseconds(300); DateTime.Now < settle; Thread.Sleep(20))
            {
                Application.DoEvents();
            }
        }

        // A report as the service writes it: named by its scan time, its JSON by Common.Interface's Serialize.
        private static void WriteReport(string name, string scanType, params ScanResultRecord[] records)
        {
            Directory.CreateDirectory(ReportsPath);
            var report = new ScanResult
            {
                ScanInfo = new ScanResultInfo
                {
                    ScanDate = DateTime.ParseExact(name, "yyyyMMddHHmmss", CultureInfo.InvariantCulture),
                    ScanType = scanType,
                    FileCount = records.Length,
                    ResultCountSuccess = records.Count(r => r.Result == 1)
                },
                Records = records.ToList()
            };
            File.WriteAllText(Path.Combine(ReportsPath, name), report.Serialize());
        }

        private static ScanResultRecord Record(string name, int result, string labelAfter = null) =>
            new ScanResultRecord { FileName = name, FilePath = "C:\\Docs\\" + name, FileSize = 2048, LabelAfter = labelAfter, Result = result, ProtectAfter = labelAfter != null };

        private static void Check(CheckedComboBox box, string name)
        {
            var list = (CheckedListBox)typeof(CheckedComboBox).GetField("_list", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
            list.SetItemChecked(list.Items.Cast<CheckedComboBoxItem>().ToList().FindIndex(i => i.Name == name), true);
        }

        private static void OpenFilterBox(ReportPage page) =>
            typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(Find<CollapsibleGroupBox>(page, "gbScanRecordFilter"), new object[] { new MouseEventArgs(MouseButtons.Left, 1, 12, 7, 0) });

        [Fact]
        public void ReportPageWithNoReportsAppliesAFilterToAnEmptyGrid()
        {
            var aside = ReportsPath + ".aside";
            if (Directory.Exists(ReportsPath))
            {
                Directory.Move(ReportsPath, aside);
            }
            var (form, page) = Host(new ReportPage(null));
            try
            {
                page.ShowPage();
                Assert.Equal(UI.String.REPORT_EMPTYLIST, ((KeyValuePair<string, string>)Find<ComboBox>(page, "ddlScanDate").SelectedItem).Key);
                OpenFilterBox(page);
                Find<TextBox>(page, "tbFileName").Text = "plan";
                Find<Button>(page, "btnApplyFilter").PerformClick();
                Assert.Equal(0, Find<DataGridView>(page, "scanRecordsGrid").Rows.Count);
            }
            finally
            {
                form.Dispose();
                if (Directory.Exists(aside))
                {
                    Directory.Move(aside, ReportsPath);
                }
            }
        }

        [Fact]
        public void ReportPageListsTheReportsAndItsFiltersNarrowTheGrid()
        {
            WriteReport("20010102030405", "FastScan", Record("old.docx", 1), Record("old.pptx", 0));
            WriteReport("20010203040506", "CustomScan",
                Record("plan.docx", 1, "Secret"), Record("plan.xlsx", 0), Record("memo.docx", 1, "Secret"), Record("memo.pptx", 2));

            var (form, page) = Host(new ReportPage(null));
            try
            {
                // The scan page's "view report" passes the report's name, as MainForm.ShowReportPage does.
                page.ShowPage("20010203040506");

                var dates = Find<ComboBox>(page, "ddlScanDate");
                var grid = Find<DataGridView>(page, "scanRecordsGrid");
                var values = dates.Items.Cast<KeyValuePair<string, string>>().Select(i => i.Value).ToList();
                Assert.Contains("20010102030405", values);
                Assert.Equal("20010203040506", ((KeyValuePair<string, string>)dates.SelectedItem).Value);
                Assert.Equal(UI.String.SCAN_CUSTOMSCAN, Find<Label>(page, "lblScanTypeContent").Text);
                Assert.Equal("4", Find<Label>(page, "lblFileCountContent").Text);
                Assert.Equal(4, grid.Rows.Count);

                // The filter box starts collapsed; a click on its box opens it.
                var filterBox = Find<CollapsibleGroupBox>(page, "gbScanRecordFilter");
                var apply = Find<Button>(page, "btnApplyFilter");
                Assert.False(apply.Visible);
                OpenFilterBox(page);
                Assert.Equal(170, filterBox.Height);
                Assert.True(apply.Visible);

                var results = Find<CheckedComboBox>(page, "ccbResult");
                Assert.Equal(new[] { UI.String.REPORT_SUCCESS, UI.String.REPORT_FAIL, UI.String.REPORT_PENDING }.OrderBy(x => x),
                    results.Items.Cast<CheckedComboBoxItem>().Select(i => i.Name).OrderBy(x => x));
                Check(results, UI.String.REPORT_SUCCESS);
                apply.PerformClick();
                Assert.Equal(2, grid.Rows.Count);

                Check(Find<CheckedComboBox>(page, "ccbLabelAfter"), "Secret");
                Find<TextBox>(page, "tbFileName").Text = "plan";
                apply.PerformClick();
                Assert.Equal("plan.docx", grid.Rows.Cast<DataGridViewRow>().Single().Cells["FileName"].Value);

                // Another date loads that report with every filter cleared.
                dates.SelectedIndex = values.IndexOf("20010102030405");
                Assert.Equal(UI.String.SCAN_FASTSCAN, Find<Label>(page, "lblScanTypeContent").Text);
                Assert.Equal(2, grid.Rows.Count);
                Assert.Empty(results.CheckedItems);
                Assert.Equal("", Find<TextBox>(page, "tbFileName").Text);
            }
            finally
            {
                form.Dispose();
                File.Delete(Path.Combine(ReportsPath, "20010102030405"));
                File.Delete(Path.Combine(ReportsPath, "20010203040506"));
            }
        }

        [Fact]
        public void MainWindowFindsItsCornerOnAScreenLeftOfAndAboveThePrimary()
        {
            using (var form = new MainForm { Location = new Point(-300, -200) })
            {
                // WM_NCHITTEST at (-297, -197): both halves of the LParam are negative.
                var corner = form.PointToScreen(new Point(3, 3));
                var args = new object[] { Message.Create(form.Handle, 0x84, IntPtr.Zero, new IntPtr((uint)(corner.Y << 16 | (ushort)corner.X))) };
                typeof(MainForm).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, args);
                Assert.Equal((-297, -197, 13), (corner.X, corner.Y, (int)((Message)args[0]).Result));
            }
        }

        [Fact]
        public void ScanStatusOutlivesTheWindowClosingThePipeDuringAWrite()
        {
            var status = new ScanStatus { IsPipeServerReady = true };
            var window = new NamedPipeServerStream("EVTEZO.Tests.Progress", PipeDirection.In, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
            var connected = window.BeginWaitForConnection(null, null);
            using (var client = new NamedPipeClientStream(".", "EVTEZO.Tests.Progress", PipeDirection.Out, PipeOptions.Asynchronous))
            {
                client.Connect(1000);
                window.EndWaitForConnection(connected);
                // A write larger than the pipe's buffer is still under way when the window closes its end.
                var write = client.BeginWrite(new byte[1 << 20], 0, 1 << 20, null, client);
                window.Dispose();
                Assert.True(write.AsyncWaitHandle.WaitOne(10000));
                // The pipe hands the ended write to the callback SendMessage gives it, on a pool
                // thread that this test host, unlike the service, survives an exception on.
                typeof(ScanStatus).GetMethod("AsyncSend", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(status, new object[] { write });
            }
            Assert.False(status.IsPipeServerReady);
        }

        [Fact]
        public void ScanPageShowsTheProgressTheServiceSendsThroughThePipe()
        {
            // The service's own command host, idle, answers the page's state query on show and
            // again when a scan ends.
            var config = Configuration.GetInstance();
            var service = new AppServiceHost(Logger.Instance, config, null, null, new EVTEZOScheduler(Logger.Instance, config, null, withStart: false), withStart: false);
            var host = new ServiceHost(service);
            host.AddServiceEndpoint(typeof(IAppServiceHost), new NetTcpBinding(), $"net.tcp://localhost:{config.AppCommandServiceHostPort}/AppCommand");
            host.Open();
            var (form, page) = Host(new ScanPage(null));
            try
            {
                page.ShowPage();
                var startPanel = Find<Panel>(page, "ScanStartPanel");
                var progressPanel = Find<Panel>(page, "ScanProgressPanel");
                var fileName = Find<Label>(page, "lblProgressFileName");
                var bar = Find<ProgressBar>(page, "scanProgressBar");
                var button = Find<Button>(page, "btnProgress");
                Assert.True(startPanel.Visible);

                // The service's ScanStatus sends each message over the real pipe to the page's server.
                var status = new ScanStatus { IsPipeServerReady = true, ScanType = ScanType.FullScan, ScanStartDate = DateTime.Now.AddSeconds(-5) };
                status.NotifyStartProgress();
                WaitFor("begin", () => progressPanel.Visible && Find<Label>(page, "lblProgressScanType").Text == UI.String.SCAN_FULLSCAN);
                Assert.Equal(UI.String.SCAN_FULLSCAN_DESC, Find<Label>(page, "lblProgressScanTypeDesc").Text);

                status.NotifyProgress(8, 3, "C:\\Docs\\plan.docx");
                WaitFor("progress", () => fileName.Text == "[3/8] C:\\Docs\\plan.docx" && bar.Value == 38);

                // A long path comes whole, though the pipe delivers it in more than one read.
                var longPath = "C:\\Docs\\" + string.Join("\\", Enumerable.Repeat("quarterly reports 2001", 40)) + "\\plan.docx";
                status.NotifyProgress(8, 4, longPath);
                WaitFor("long progress", () => fileName.Text == "[4/8] " + longPath && bar.Value == 50);

                // A malformed message is dropped; the next one still arrives.
                using (var sender = new NamedPipeClientStream(".", "EVTEZO.Client.App.UI", PipeDirection.Out))
                {
                    sender.Connect(1000);
                    var malformed = Encoding.UTF8.GetBytes("ERROR-PROC|not base64|");
                    sender.Write(malformed, 0, malformed.Length);
                }
                WaitFor("malformed", () => true);

                status.NotifyErrorProgress("label | failed");
                WaitFor("error", () => button.Text == UI.String.SCAN_BUTTON_ERROR && button.Enabled);

                status.NotifyEndProgress();
                WaitFor("end", () => startPanel.Visible && !progressPanel.Visible);
                Assert.True(status.IsPipeServerReady);

                // Stopping a scan while the service is gone tells the user instead of ending the window.
                host.Close();
                status.NotifyStartProgress();
                WaitFor("begin again", () => progressPanel.Visible);
                status.NotifyErrorProgress("label | failed");
                WaitFor("error again", () => button.Enabled);
                var answered = new List<string>();
                using (var answer = new System.Windows.Forms.Timer { Interval = 100 })
                {
                    answer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList()
                        .ForEach(box => { answered.Add(box.Text); box.DialogResult = DialogResult.Yes; });
                    answer.Start();
                    button.PerformClick();
                    WaitFor("stop", () => answered.Count == 2);
                }
                Assert.Equal(new[] { UI.String.MAIN_FORM_TEXT, UI.String.SCAN_ERROR_TITLE }, answered);
                Assert.True(status.IsPipeServerReady);
            }
            finally
            {
                form.Dispose();
                host.Close();
            }
        }
    }
}
