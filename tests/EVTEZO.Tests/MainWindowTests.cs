using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Windows.Forms;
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
    // MainForm itself cannot be made under Mono (its OnResize calls user32 RedrawWindow), so the
    // pages are put in a plain form the way MainForm.InitializePageComponent puts them in its
    // content panel: docked, hidden, then shown through ShowPage.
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

        // A report as the service writes it: named by its scan time, its JSON by 003's Serialize.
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
                typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(filterBox, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 12, 7, 0) });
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

                status.NotifyErrorProgress("label | failed");
                WaitFor("error", () => button.Text == UI.String.SCAN_BUTTON_ERROR && button.Enabled);

                status.NotifyEndProgress();
                WaitFor("end", () => startPanel.Visible && !progressPanel.Visible);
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
