/*
 * Runs the scan page: the user picks a fast, full or custom scan, sees a summary of the newest
 * report from the reports folder, and watches a running scan. Three panels (loading, start,
 * progress) are stacked at one spot, and SetPanelVisibility shows one of them at a time. ShowPage
 * calls ResetPage, which shows the loading panel, binds the newest report, then asks the local
 * net.tcp AppCommand service whether a scan is running to pick the start or progress panel.
 * Progress events from the pipe server arrive off the UI thread and update controls through
 * SetControlPropertyThreadSafe. They share _scanType and _customScanPath, which only the started
 * event sets, and _runningTime, which the timer handler advances.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Windows.Forms;
using EVTEZO.Client.Common.Interface;
using EVTEZO.Client.Common.Interface.DataContracts;
using EVTEZO.Client.Common.UI;
using Newtonsoft.Json;

namespace EVTEZO.Client.App.UI.UIControls.Pages
{
    /// <summary>
    /// Hosted by MainForm, which it calls back to open the report page for the newest scan.
    /// </summary>
    public class ScanPage : UserControl, IContentPage
    {
        /// <summary>
        /// Matches the signature of SetControlPropertyThreadSafe so that Control.Invoke can call
        /// that method again on the control's own thread.
        /// </summary>
        private delegate void SetControlPropertyThreadSafeDelegate
            (Control control, string propertyName, object propertyValue);

        /// <summary>
        /// Used only by the view-report button, to hand the newest report's key to the main form.
        /// </summary>
        private readonly MainForm _parent;
        /// <summary>
        /// Supplies the AppCommand service port for every endpoint built here and the UseState flag
        /// read by ResetPage.
        /// </summary>
        private readonly Common.Configuration _config;

        /// <summary>
        /// Reports are read from the ProgramData folder, with one JSON file per scan named by its
        /// timestamp.
        /// </summary>
        private readonly string _reportsPath = Path.Combine(Environment.GetEnvironmentVariable("ProgramData"),
            "Landatix\\EVTEZO\\reports");

        /// <summary>
        /// Holds the newest report's file name. It is set only when a report is bound and keeps its
        /// old value otherwise, but the view-report button is disabled in that case.
        /// </summary>
        private string _lastScanInfoKey;

        /// <summary>
        /// Elapsed scan time in ticks. CheckScannerState and ProgressStarted set it from the scan's
        /// start date, and each timer tick adds one second.
        /// </summary>
        private long _runningTime;
        private readonly ProgressPipeServer _progressPipeServer;
        /// <summary>
        /// Built once in the constructor so each cross-thread call reuses the same delegate
        /// instance.
        /// </summary>
        private readonly SetControlPropertyThreadSafeDelegate _setControlPropertyThreadSafeDelegate;
        /// <summary>
        /// Set only by ProgressStarted. The other pipe handlers read it when they switch to the
        /// progress panel, so an event that arrives before any start event sees the enum's default
        /// value.
        /// </summary>
        private ScanType _scanType;
        /// <summary>
        /// Filled from ProgressStarted and shown as the description of a custom scan in place of
        /// the fixed description text.
        /// </summary>
        private string _customScanPath;

        public ScanPage(MainForm parent)
        {
            _parent = parent;
            _config = Common.Configuration.GetInstance();

            // The pipe server is created here but started in ShowPage, so no progress event can
            // reach a handler before InitializeComponent has built the controls.
            _progressPipeServer = new ProgressPipeServer();

            _runningTime = 0;
            _setControlPropertyThreadSafeDelegate = SetControlPropertyThreadSafe;
            _progressPipeServer.ProgressStarted += ProgressPipeServer_ProgressStarted;
            _progressPipeServer.ProgressEnded += ProgressPipeServer_ProgressEnded;
            _progressPipeServer.ProgressNotified += ProgressPipeServer_ProgressNotified;
            _progressPipeServer.ProgressScanned += ProgressPipeServer_ProgressScanned;
            _progressPipeServer.ProgressSleep += ProgressPipeServer_ProgressSleep;
            _progressPipeServer.ProgressStopping += ProgressPipeServer_ProgressStopping;
            _progressPipeServer.ProgressErrorOccurred += ProgressPipeServer_ProgressErrorOccurred;

            // Controls are built before SetLocalizationText, which writes resource strings over
            // the designer's placeholder texts.
            InitializeComponent();
            SetLocalizationText();

            // Subscribed after InitializeComponent because that method assigns null to
            // TimeChanged, which would drop any handler added earlier.
            ThreadTimer.TimeChanged += ThreadTimer_TimeChanged;

            // All three panels are moved to one point, overriding the designer positions, so they
            // overlap and only visibility decides which one is seen.
            PageLoadingPanel.Location = new Point(22, 22);
            ScanStartPanel.Location = new Point(22, 22);
            ScanProgressPanel.Location = new Point(22, 22);
        }

        private void ThreadTimer_TimeChanged()
        {
            // Each tick adds 10,000,000 ticks, which is one second, so the display assumes
            // ThreadTimer fires once per second. For example, after 75 ticks the label reads
            // 00:01:15.
            _runningTime += TimeSpan.TicksPerSecond;
            // The custom format shows only the hours component of the span, so 25 hours of running
            // reads 01:00:00.
            SetControlPropertyThreadSafe(lblProgressTime, "Text",
                TimeSpan.FromTicks(_runningTime).ToString("hh\\:mm\\:ss", CultureInfo.CurrentCulture));
        }

        /// <summary>
        /// Sets only the fixed captions. The last-scan labels get their text from BindLastScanInfo.
        /// </summary>
        private void SetLocalizationText()
        {
            rdoFastScan.Text = Program.String.SCAN_FASTSCAN;
            lblFastScanDesc.Text = Program.String.SCAN_FASTSCAN_DESC;
            rdoFullScan.Text = Program.String.SCAN_FULLSCAN;
            lblFullScanDesc.Text = Program.String.SCAN_FULLSCAN_DESC;
            rdoCustomScan.Text = Program.String.SCAN_CUSTOMSCAN;
            lblCustomScanDesc.Text = Program.String.SCAN_CUSTOMSCAN_DESC;
            btnStartScan.Text = Program.String.SCAN_BUTTON_STARTSCAN;

            lblLastScanTitle.Text = Program.String.SCAN_LASTSCAN;
            lblLastScanResultTitle.Text = Program.String.SCAN_SCANRESULT;
            btnViewReport.Text = Program.String.SCAN_BUTTON_VIEWREPORT;
        }

        /// <summary>
        /// Stopping the timer freezes the clock while the page is hidden. The next ShowPage
        /// recomputes the time from the service's start date. The pipe server keeps running, and
        /// its handlers check Visible before switching panels.
        /// </summary>
        public void HidePage()
        {
            Visible = false;
            ThreadTimer.Stop();
        }

        /// <summary>
        /// The isCrossThread flag selects marshalled property setters when called from the pipe
        /// server's event threads. Both branches apply the same reset: fast scan selected, custom
        /// path cleared, page disabled while the loading panel is shown, then re-enabled after the
        /// report and scanner state are refreshed.
        /// </summary>
        public void ResetPage(bool isCrossThread = false)
        {
            // The timer restarts only when CheckScannerState finds a running scan, so the clock
            // can't keep ticking on the start panel.
            ThreadTimer.Stop();

            if (isCrossThread)
            {
                SetControlPropertyThreadSafe(lblCustomScanDesc, "Visible", true);
                SetControlPropertyThreadSafe(lblCustomScanPath, "Visible", false);
                SetControlPropertyThreadSafe(lblCustomScanPath, "Text", string.Empty);
                SetControlPropertyThreadSafe(this, "Enabled", false);
                SetControlPropertyThreadSafe(rdoFastScan, "Checked", true);

                // When UseState is false the start button is disabled here. This method never
                // re-enables it.
                if (!_config.UseState)
                {
                    SetControlPropertyThreadSafe(btnStartScan, "Enabled", false);
                }
            }
            else
            {
                lblCustomScanDesc.Visible = true;
                lblCustomScanPath.Visible = false;
                lblCustomScanPath.Text = string.Empty;
                Enabled = false;
                rdoFastScan.Checked = true;

                if (!_config.UseState)
                {
                    btnStartScan.Enabled = false;
                }
            }

            // The loading panel is shown first, and CheckScannerState then replaces it with the
            // start panel or the progress panel.
            SetPanelVisibility(0, isCrossThread);

            // The report summary is bound before the service is queried, so it is filled even when
            // the service can't be reached.
            BindLastScanInfo(isCrossThread);
            CheckScannerState(isCrossThread);

            // The page is re-enabled whatever CheckScannerState found, including after a
            // connection error.
            if (isCrossThread)
            {
                SetControlPropertyThreadSafe(this, "Enabled", true);
            }
            else
            {
                Enabled = true;
            }
        }

        /// <summary>
        /// The data argument has the form TYPE or TYPE|path. Unknown types, or CUSTOMSCAN with a
        /// missing or nonexistent folder, fall back to fast scan. ResetPage runs first so the
        /// preselection here isn't overwritten.
        /// </summary>
        public void ShowPage(string data = "")
        {
            // The reset selects fast scan, so the switch below must come after it for a requested
            // scan type to take effect.
            ResetPage();
            
            // The pipe server is started on every show, so it must tolerate Start being called
            // while it is already running.
            _progressPipeServer.Start();

            if (!string.IsNullOrEmpty(data))
            {
                // Only the first two parts are used. For example, "CUSTOMSCAN" alone has one part
                // and falls back to fast scan, while "FULLSCAN" selects the full scan.
                var arguments = data.Split('|');
                // The match is case-sensitive, so a type such as "fullscan" takes the default
                // branch and selects fast scan.
                switch (arguments[0])
                {
                    case "FASTSCAN":
                        rdoFastScan.Checked = true;
                        break;
                    case "FULLSCAN":
                        rdoFullScan.Checked = true;
                        break;
                    case "CUSTOMSCAN":
                        if (arguments.Length > 1 && Directory.Exists(arguments[1]))
                        {
                            lblCustomScanDesc.Visible = false;
                            lblCustomScanPath.Text = arguments[1];
                            lblCustomScanPath.Visible = true;
                            rdoCustomScan.Checked = true;
                        }
                        else
                        {
                            rdoFastScan.Checked = true;
                        }
                        break;
                    default:
                        rdoFastScan.Checked = true;
                        break;
                }
            }
            
            // Pipe events that arrive between Start and this line see Visible as false and skip
            // switching panels, though ProgressStarted still records the scan type and starts the
            // timer.
            Visible = true;
        }

        /// <summary>
        /// Runs on the UI thread from ShowPage or on a pipe thread after a scan ends. The
        /// isCrossThread flag decides whether labels are set directly or marshalled.
        /// </summary>
        private void BindLastScanInfo(bool isCrossThread = false)
        {
            var lastScanShown = false;
            var reportNames = new List<string>();

            if (Directory.Exists(_reportsPath))
            {
                var directoryInfo = new DirectoryInfo(_reportsPath);

                // Only the top folder is listed, so reports in subfolders are never considered.
                foreach (var fileInfo in directoryInfo.EnumerateFiles("*.*", SearchOption.TopDirectoryOnly))
                {
                    // Only files whose whole name parses exactly as yyyyMMddHHmmss count as
                    // reports, so names with extensions or other characters are ignored.
                    if (DateTime.TryParseExact(fileInfo.Name, "yyyyMMddHHmmss", CultureInfo.InvariantCulture,
                        DateTimeStyles.None, out var scanDate))
                    {
                        reportNames.Add(fileInfo.Name);
                    }
                }
            }

            if (reportNames.Count > 0)
            {
                // The fixed-width timestamp names sort ordinally in time order, so the last
                // element after sorting is the newest report.
                reportNames.Sort();

                // For example, of 20240101120000 and 20240305083000 the second sorts last and is
                // read.
                var scanInfoPath = Path.Combine(_reportsPath, reportNames[reportNames.Count - 1]);

                if (File.Exists(scanInfoPath))
                {
                    // The key is the report's file name, which the view-report button passes to
                    // the main form.
                    _lastScanInfoKey = reportNames[reportNames.Count - 1];

                    using (var streamReader = new StreamReader(scanInfoPath))
                    {
                        // The whole file is read and deserialized at once. Only its ScanInfo part
                        // is used for the summary.
                        var scanResult = JsonConvert.DeserializeObject<ScanResult>(streamReader.ReadToEnd());
                        var scanInfo = scanResult.ScanInfo;

                        // The "G" format gives the current culture's short date followed by its
                        // long time.
                        var scanDate = scanInfo.ScanDate.ToString("G", CultureInfo.CurrentCulture);
                        var scanType = scanInfo.ScanType;

                        // The scan type is matched case-insensitively to the enum and localized.
                        // An unrecognized value is shown as the raw string from the report.
                        if (Enum.TryParse(scanType, true, out ScanType parsedScanType))
                        {
                            scanType = ScanTypeToString(parsedScanType);
                        }

                        // Four lines: scan date, localized type, file count and DRM file count,
                        // joined with CRLF so the auto-sized label grows to fit.
                        var scanInfoText = Program.String.REPORT_SCANDATE + ": " + scanDate + "\r\n" +
                                    Program.String.REPORT_SCANTYPE + ": " + scanType + "\r\n" +
                                    string.Format("{0}: {1}\r\n", Program.String.REPORT_FILECOUNT,
                                        scanInfo.FileCount) +
                                    string.Format("{0}: {1}", Program.String.REPORT_FILECOUNT_DRM,
                                        scanInfo.FileCountDRM);
                        // The pending entry shows ResultCountSkip. The result lines appear in the
                        // order DRM, success, pending, failure.
                        var scanResultText = string.Format("{0}: {1}\r\n", Program.String.REPORT_RESULT_DRM,
                                        scanInfo.ResultCountDRM) +
                                    string.Format("{0}: {1}\r\n", Program.String.REPORT_RESULT_OK,
                                        scanInfo.ResultCountSuccess) +
                                    string.Format("{0}: {1}\r\n", Program.String.REPORT_RESULT_PENDING,
                                        scanInfo.ResultCountSkip) +
                                    string.Format("{0}: {1}", Program.String.REPORT_RESULT_FAIL,
                                        scanInfo.ResultCountFail);

                        if (isCrossThread)
                        {
                            SetControlPropertyThreadSafe(lblLastScanInfo, "Text", scanInfoText);
                            SetControlPropertyThreadSafe(lblLastScanResult, "Text", scanResultText);
                            SetControlPropertyThreadSafe(btnViewReport, "Enabled", true);
                        }
                        else
                        {
                            lblLastScanInfo.Text = scanInfoText;
                            lblLastScanResult.Text = scanResultText;
                            btnViewReport.Enabled = true;
                        }

                        // Set only after both labels are filled, so any path that skips the read
                        // falls through to the empty-list branch below.
                        lastScanShown = true;
                    }
                }
            }

            // With no report directory, no timestamped file, or a report that vanished between
            // listing and opening, the empty-list text is shown and the view-report button is
            // disabled.
            if (!lastScanShown)
            {
                if (isCrossThread)
                {
                    SetControlPropertyThreadSafe(lblLastScanInfo, "Text", Program.String.REPORT_EMPTYLIST);
                    SetControlPropertyThreadSafe(lblLastScanResult, "Text", Program.String.REPORT_EMPTYLIST);
                    SetControlPropertyThreadSafe(btnViewReport, "Enabled", false);
                }
                else
                {
                    lblLastScanInfo.Text = Program.String.REPORT_EMPTYLIST;
                    lblLastScanResult.Text = Program.String.REPORT_EMPTYLIST;
                    btnViewReport.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Asks the local service whether a scan is running and shows the progress panel or the
        /// start panel accordingly. A connection failure only shows an error box and leaves the
        /// loading panel visible.
        /// </summary>
        private void CheckScannerState(bool isCrossThread = false)
        {
            try
            {
                // A new binding, endpoint and channel factory are built on each call. Nothing is
                // cached between checks.
                var netTcpBinding = new NetTcpBinding();
                var endpointAddress = new EndpointAddress(string.Format("net.tcp://localhost:{0}/AppCommand",
                    _config.AppCommandServiceHostPort));

                using (var factory = new ChannelFactory<IAppServiceHost>(netTcpBinding, endpointAddress))
                {
                    var client = factory.CreateChannel();

                    // The client channel is closed only after a successful call. If
                    // GetScannerState throws, the catch reports the error and disposing the
                    // factory cleans up.
                    var scanState = client.GetScannerState(true);
                    ((ICommunicationObject) client).Close();

                    // Any running state above zero counts as a scan in progress. Zero or below
                    // shows the start panel.
                    if (scanState.RunningState > 0)
                    {
                        // The elapsed time comes from the service's start date, not from this
                        // page, so reopening the page mid-scan resumes the clock at the true
                        // running time.
                        var runningTime = DateTime.Now - scanState.ScanStartDate;
                        // For example, a scan that started 90 seconds ago starts the clock at
                        // 00:01:30, and each timer tick then adds one second.
                        _runningTime = runningTime.Ticks;
                        ThreadTimer.Start();

                        if (isCrossThread)
                        {
                            SetControlPropertyThreadSafe(lblProgressScanType, "Text",
                                ScanTypeToString(scanState.ScanType));
                            SetControlPropertyThreadSafe(lblProgressScanTypeDesc, "Text",
                                ScanTypeToDescString(scanState.ScanType));
                            SetControlPropertyThreadSafe(lblProgressFileName, "Text", string.Empty);
                            SetControlPropertyThreadSafe(lblProgressTime, "Text",
                                runningTime.ToString("hh\\:mm\\:ss", CultureInfo.CurrentCulture));

                            // Running state 3 is shown as stopping: the bar is full, the label
                            // shows the stopping notice, and the stop button is disabled so a
                            // second stop can't be requested.
                            if (scanState.RunningState == 3)
                            {
                                if (scanProgressBar.Style != ProgressBarStyle.Blocks)
                                {
                                    SetControlPropertyThreadSafe(scanProgressBar, "Style", ProgressBarStyle.Blocks);
                                }

                                SetControlPropertyThreadSafe(lblProgressFileName, "Text",
                                    Program.String.SCAN_NOTIFY_STOPPING);
                                SetControlPropertyThreadSafe(scanProgressBar, "Value", 100);
                                SetControlPropertyThreadSafe(btnProgress, "Enabled", false);
                            }
                            else
                            {
                                // On this cross-thread path, a running scan leaves the stop button
                                // disabled. The UI-thread branch below enables it instead.
                                SetControlPropertyThreadSafe(scanProgressBar, "Value", 0);
                                SetControlPropertyThreadSafe(btnProgress, "Enabled", false);
                            }
                        }
                        else
                        {
                            lblProgressScanType.Text = ScanTypeToString(scanState.ScanType);
                            lblProgressScanTypeDesc.Text = ScanTypeToDescString(scanState.ScanType);
                            lblProgressFileName.Text = string.Empty;
                            lblProgressTime.Text =
                                runningTime.ToString("hh\\:mm\\:ss", CultureInfo.CurrentCulture);

                            if (scanState.RunningState == 3)
                            {
                                if (scanProgressBar.Style != ProgressBarStyle.Blocks)
                                {
                                    scanProgressBar.Style = ProgressBarStyle.Blocks;
                                }

                                lblProgressFileName.Text = Program.String.SCAN_NOTIFY_STOPPING;
                                scanProgressBar.Value = 100;
                                btnProgress.Enabled = false;
                            }
                            else
                            {
                                scanProgressBar.Value = 0;
                                btnProgress.Enabled = true;
                            }
                        }

                        // The progress panel is shown only after its labels and bar are filled, so
                        // the old values never appear.
                        SetPanelVisibility(2, isCrossThread);
                    }
                    else
                    {
                        // The start panel's branch also enables btnProgress through
                        // SetPanelVisibility.
                        SetPanelVisibility(1, isCrossThread);
                    }
                }
            }
            catch (Exception ex)
            {
                // The message box has no owner window, so this catch can show it from the UI
                // thread or a pipe thread.
                MessageBox.Show(
                    string.Format(CultureInfo.CurrentCulture, Program.String.SCAN_ERROR_CONNECTION,
                        ex.Message), Program.String.SCAN_ERROR_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Attached to all three radio buttons but does nothing. The selection is read only when
        /// the start button is clicked.
        /// </summary>
        private void RdoScanType_CheckedChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Click fires every time the custom option is clicked, even when it is already checked, so
        /// the folder dialog opens again each time. Cancelling keeps any earlier path.
        /// </summary>
        private void RdoCustomScan_Click(object sender, EventArgs e)
        {
            using (var dialog = new FolderDialog())
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    lblCustomScanPath.Text = dialog.SelectedPath;
                    lblCustomScanDesc.Visible = false;
                    lblCustomScanPath.Visible = true;
                }
            }
        }

        private async void BtnStartScan_Click(object sender, EventArgs e)
        {
            // The page is disabled for the duration of the service call to block a second start.
            // Every path, including the early return for a missing custom path, re-enables it.
            Enabled = false;

            try
            {
                // A custom scan needs a chosen folder. Without one the user is told to pick a
                // target and no service call is made.
                if (rdoCustomScan.Checked && string.IsNullOrEmpty(lblCustomScanPath.Text))
                {
                    MessageBox.Show(this, Program.String.SCAN_ERROR_MSG_TARGET, Program.String.SCAN_ERROR_TITLE,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Enabled = true;
                    return;
                }

                // Scan type 0 is fast, 1 is full and 2 is custom, matching the casts to ScanType
                // below. The -1 value only arises if no radio button is checked, since the
                // custom-without-path case returned earlier.
                var scanType = rdoFastScan.Checked ? 0 :
                    rdoFullScan.Checked ? 1 :
                    rdoCustomScan.Checked && !string.IsNullOrEmpty(lblCustomScanPath.Text) ? 2 : -1;

                var netTcpBinding = new NetTcpBinding();
                var endpointAddress = new EndpointAddress(string.Format("net.tcp://localhost:{0}/AppCommand",
                    _config.AppCommandServiceHostPort));

                using (var factory = new ChannelFactory<IAppServiceHost>(netTcpBinding, endpointAddress))
                {
                    var client = factory.CreateChannel();
                    // ConfigureAwait(true) resumes on the UI thread, so the controls below can be
                    // set directly without marshalling.
                    var result = await client.StartScanAsync(scanType, lblCustomScanPath.Text).ConfigureAwait(true);
                    ((ICommunicationObject) client).Close();

                    // A service result of 1 or 2 is turned into an exception, so the shared catch
                    // block reports it with the start-error message. Any other value is treated as
                    // success.
                    switch (result)
                    {
                        case 1:
                            throw new Exception(Program.String.SCAN_ERROR_MSG_TEMP);

                        case 2:
                            throw new Exception(Program.String.SCAN_ERROR_MSG_RUNNING);
                    }

                    // If scanType is -1, the cast matches no named case, and both helper methods
                    // return an empty string.
                    lblProgressScanType.Text = ScanTypeToString((ScanType)scanType);
                    // A custom scan shows its chosen folder where the other types show their fixed
                    // description.
                    lblProgressScanTypeDesc.Text = scanType == 2 ? lblCustomScanPath.Text :
                        ScanTypeToDescString((ScanType)scanType);
                    lblProgressFileName.Text = string.Empty;
                    // Only the label is reset here. _runningTime is untouched and the timer isn't
                    // started. ProgressStarted sets both when the service reports the new scan.
                    lblProgressTime.Text = "00:00:00";
                    scanProgressBar.Value = 0;
                    // The stop button is enabled so the user can cancel the scan just started.
                    btnProgress.Enabled = true;

                    // The panel switch runs without marshalling because the await resumed on the
                    // UI thread.
                    SetPanelVisibility(2);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    string.Format(CultureInfo.CurrentCulture, Program.String.SCAN_ERROR_START,
                        ex.Message), Program.String.SCAN_ERROR_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // Reached after success or after the catch, so the page always comes back enabled.
            Enabled = true;
        }

        private void BtnViewReport_Click(object sender, EventArgs e)
        {
            // Passes the key stored by the last successful BindLastScanInfo. The button is enabled
            // only while such a key is bound.
            _parent.ShowReportPage(_lastScanInfoKey);
        }

        /// <summary>
        /// Maps a scan type to its localized name. Values outside the three named types, such as a
        /// cast -1, give an empty string.
        /// </summary>
        private static string ScanTypeToString(ScanType scanType)
        {
            switch (scanType)
            {
                case ScanType.FastScan:
                    return Program.String.SCAN_FASTSCAN;

                case ScanType.FullScan:
                    return Program.String.SCAN_FULLSCAN;

                case ScanType.CustomScan:
                    return Program.String.SCAN_CUSTOMSCAN;

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Same mapping as ScanTypeToString but returns the description text. Callers that handle
        /// custom scans mostly show the folder path instead.
        /// </summary>
        private static string ScanTypeToDescString(ScanType scanType)
        {
            switch (scanType)
            {
                case ScanType.FastScan:
                    return Program.String.SCAN_FASTSCAN_DESC;

                case ScanType.FullScan:
                    return Program.String.SCAN_FULLSCAN_DESC;

                case ScanType.CustomScan:
                    return Program.String.SCAN_CUSTOMSCAN_DESC;

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Records the scan type and path that the other pipe handlers read, and restarts the clock
        /// from the service's start date rather than from zero.
        /// </summary>
        private void ProgressPipeServer_ProgressStarted(object sender, ProgressStartedEventArgs e)
        {
            _scanType = e.ScanType;
            _customScanPath = e.CustomScanPath;
            var runningTime = DateTime.Now - e.ScanStartDate;
            _runningTime = runningTime.Ticks;
            ThreadTimer.Start();

            // Pipe events arrive on a non-UI thread, so every control update goes through
            // SetControlPropertyThreadSafe. The panel labels are filled in only when the page is
            // shown but the progress panel isn't yet visible.
            if (Visible && !ScanProgressPanel.Visible)
            {
                SetControlPropertyThreadSafe(lblProgressScanType, "Text", ScanTypeToString(_scanType));
                SetControlPropertyThreadSafe(lblProgressScanTypeDesc, "Text",
                    _scanType == ScanType.CustomScan ? _customScanPath : ScanTypeToDescString(_scanType));
                SetControlPropertyThreadSafe(lblProgressFileName, "Text", string.Empty);
                SetControlPropertyThreadSafe(lblProgressTime, "Text",
                    runningTime.ToString("hh\\:mm\\:ss", CultureInfo.CurrentCulture));
                // Restores the normal caption, which ProgressErrorOccurred may have replaced with
                // the error caption.
                SetControlPropertyThreadSafe(btnProgress, "Text", Program.String.SCAN_BUTTON_PROGRESS);
                // The stop button stays disabled until a later event or a UI-thread state check
                // enables it.
                SetControlPropertyThreadSafe(btnProgress, "Enabled", false);

                SetPanelVisibility(2, true);
            }
        }

        /// <summary>
        /// Reports the counting phase. The label shows the running count through the
        /// SCAN_NOTIFY_COUNT format string.
        /// </summary>
        private void ProgressPipeServer_ProgressScanned(object sender, ProgressScannedEventArgs e)
        {
            // Like the other progress handlers, this one switches a visible page to the progress
            // panel if it is still on another panel, reusing the stored scan type and path.
            if (Visible && !ScanProgressPanel.Visible)
            {
                SetControlPropertyThreadSafe(lblProgressScanType, "Text", ScanTypeToString(_scanType));
                SetControlPropertyThreadSafe(lblProgressScanTypeDesc, "Text",
                    _scanType == ScanType.CustomScan ? _customScanPath : ScanTypeToDescString(_scanType));

                SetPanelVisibility(2, true);
            }

            // The marquee style is used while files are being counted and the total is still
            // unknown. Notify, sleep and stopping switch the bar back to blocks.
            if (scanProgressBar.Style != ProgressBarStyle.Marquee)
            {
                SetControlPropertyThreadSafe(scanProgressBar, "Style", ProgressBarStyle.Marquee);
            }

            SetControlPropertyThreadSafe(lblProgressFileName, "Text", string.Format(CultureInfo.CurrentCulture,
                Program.String.SCAN_NOTIFY_COUNT, e.ScanCount));
        }

        /// <summary>
        /// Scan end is signalled only by this event. ResetPage then re-reads the reports folder to
        /// show the new report and asks the service for the panel to show.
        /// </summary>
        private void ProgressPipeServer_ProgressEnded(object sender, EventArgs e)
        {
            // The page is reset only if the progress panel is showing, so an end event while the
            // page is hidden or on the start panel changes nothing.
            if (Visible && ScanProgressPanel.Visible)
            {
                // Passes true because this runs on a pipe thread, so every control change in the
                // reset must be marshalled.
                ResetPage(true);
            }
        }

        /// <summary>
        /// Enables the progress button with the error caption. Clicking it still runs
        /// BtnProgress_Click, which asks to confirm a stop.
        /// </summary>
        private void ProgressPipeServer_ProgressErrorOccurred(object sender, EventArgs e)
        {
            if (Visible && ScanProgressPanel.Visible)
            {
                SetControlPropertyThreadSafe(btnProgress, "Text", Program.String.SCAN_BUTTON_ERROR);
                SetControlPropertyThreadSafe(btnProgress, "Enabled", true);
            }
        }

        /// <summary>
        /// Reports a processed file. The label reads, for example, "[3/8] name", where name comes
        /// from e.Data.
        /// </summary>
        private void ProgressPipeServer_ProgressNotified(object sender, ProgressNotifiedEventArgs e)
        {
            if (Visible && !ScanProgressPanel.Visible)
            {
                SetControlPropertyThreadSafe(lblProgressScanType, "Text", ScanTypeToString(_scanType));
                SetControlPropertyThreadSafe(lblProgressScanTypeDesc, "Text",
                    _scanType == ScanType.CustomScan ? _customScanPath : ScanTypeToDescString(_scanType));

                SetPanelVisibility(2, true);
            }

            // Style is checked before it is set, so a marshalled call is made only when the bar
            // actually changes style.
            if (scanProgressBar.Style != ProgressBarStyle.Blocks)
            {
                SetControlPropertyThreadSafe(scanProgressBar, "Style", ProgressBarStyle.Blocks);
            }

            SetControlPropertyThreadSafe(lblProgressFileName, "Text",
                $"[{e.ProcessedCount}/{e.TotalCount}] {e.Data}");
            // Percentage of processed files, with an exact 100 when processed equals total. For
            // example, 3 of 8 gives round(100/8*3) = round(37.5) = 38 under banker's rounding. A
            // TotalCount of 0 with a nonzero ProcessedCount would divide by zero in double
            // arithmetic and produce Infinity, and the cast then yields an out-of-range int.
            SetControlPropertyThreadSafe(scanProgressBar, "Value",
                e.TotalCount != e.ProcessedCount
                    ? (int) Math.Round(100d / e.TotalCount * e.ProcessedCount)
                    : 100);
            SetControlPropertyThreadSafe(btnProgress, "Enabled", false);
        }

        /// <summary>
        /// Shows the sleep notice with a full bar and a disabled button. Panel switching and style
        /// handling follow the same pattern as the other handlers.
        /// </summary>
        private void ProgressPipeServer_ProgressSleep(object sender, EventArgs e)
        {
            if (Visible && !ScanProgressPanel.Visible)
            {
                SetControlPropertyThreadSafe(lblProgressScanType, "Text", ScanTypeToString(_scanType));
                SetControlPropertyThreadSafe(lblProgressScanTypeDesc, "Text",
                    _scanType == ScanType.CustomScan ? _customScanPath : ScanTypeToDescString(_scanType));

                SetPanelVisibility(2, true);
            }

            if (scanProgressBar.Style != ProgressBarStyle.Blocks)
            {
                SetControlPropertyThreadSafe(scanProgressBar, "Style", ProgressBarStyle.Blocks);
            }

            SetControlPropertyThreadSafe(lblProgressFileName, "Text",
                Program.String.SCAN_NOTIFY_SLEEP);
            SetControlPropertyThreadSafe(scanProgressBar, "Value", 100);
            SetControlPropertyThreadSafe(btnProgress, "Enabled", false);
        }

        /// <summary>
        /// Mirrors the stopping case of CheckScannerState: full bar, stopping notice and a disabled
        /// button, so only one stop is requested.
        /// </summary>
        private void ProgressPipeServer_ProgressStopping(object sender, EventArgs e)
        {
            if (Visible && !ScanProgressPanel.Visible)
            {
                SetControlPropertyThreadSafe(lblProgressScanType, "Text", ScanTypeToString(_scanType));
                SetControlPropertyThreadSafe(lblProgressScanTypeDesc, "Text",
                    _scanType == ScanType.CustomScan ? _customScanPath : ScanTypeToDescString(_scanType));

                SetPanelVisibility(2, true);
            }

            if (scanProgressBar.Style != ProgressBarStyle.Blocks)
            {
                SetControlPropertyThreadSafe(scanProgressBar, "Style", ProgressBarStyle.Blocks);
            }

            SetControlPropertyThreadSafe(lblProgressFileName, "Text",
                Program.String.SCAN_NOTIFY_STOPPING);
            SetControlPropertyThreadSafe(scanProgressBar, "Value", 100);
            SetControlPropertyThreadSafe(btnProgress, "Enabled", false);
        }

        /// <summary>
        /// Step 0 shows the loading panel, 1 shows the start panel, and 2 shows the progress panel.
        /// Any other step value leaves the panels as they are.
        /// </summary>
        private void SetPanelVisibility(int step, bool isCrossThread = false)
        {
            if (!isCrossThread)
            {
                switch (step)
                {
                    case 0:
                        ScanStartPanel.Visible = false;
                        ScanProgressPanel.Visible = false;
                        PageLoadingPanel.Visible = true;
                        break;

                    case 1:
                        PageLoadingPanel.Visible = false;
                        ScanProgressPanel.Visible = false;
                        ScanStartPanel.Visible = true;
                        btnProgress.Enabled = true;
                        break;

                    case 2:
                        PageLoadingPanel.Visible = false;
                        ScanStartPanel.Visible = false;
                        ScanProgressPanel.Visible = true;
                        break;
                }
            }
            else
            {
                switch (step)
                {
                    case 0:
                        SetControlPropertyThreadSafe(ScanStartPanel, "Visible", false);
                        SetControlPropertyThreadSafe(ScanProgressPanel, "Visible", false);
                        SetControlPropertyThreadSafe(PageLoadingPanel, "Visible", true);
                        break;

                    case 1:
                        SetControlPropertyThreadSafe(PageLoadingPanel, "Visible", false);
                        SetControlPropertyThreadSafe(ScanProgressPanel, "Visible", false);
                        SetControlPropertyThreadSafe(ScanStartPanel, "Visible", true);
                        SetControlPropertyThreadSafe(btnProgress, "Enabled", true);
                        break;

                    case 2:
                        SetControlPropertyThreadSafe(PageLoadingPanel, "Visible", false);
                        SetControlPropertyThreadSafe(ScanStartPanel, "Visible", false);
                        SetControlPropertyThreadSafe(ScanProgressPanel, "Visible", true);
                        break;
                }
            }
        }

        /// <summary>
        /// Sets a property by name through reflection, re-invoking itself on the control's UI
        /// thread when needed. The name must match a public settable property and the value must
        /// fit its type, or InvokeMember throws.
        /// </summary>
        private void SetControlPropertyThreadSafe(Control control, string propertyName, object propertyValue)
        {
            // The check is made on the given control, which for the page itself is the page's own
            // window handle.
            if (control.InvokeRequired)
            {
                // Invoke blocks the calling pipe thread until the UI thread has applied the value.
                control.Invoke(_setControlPropertyThreadSafeDelegate, control, propertyName, propertyValue);
            }
            else
            {
                // Setting the property by name lets one delegate type serve every property. The
                // value is boxed, so Value and Checked need an int and a bool.
                control.GetType().InvokeMember(
                    propertyName,
                    BindingFlags.SetProperty,
                    null,
                    control,
                    new object[] { propertyValue },
                    CultureInfo.InvariantCulture
                );
            }
        }

        /// <summary>
        /// Only sends the stop request and changes no control itself. The stopping and ended pipe
        /// events then update the page.
        /// </summary>
        private async void BtnProgress_Click(object sender, EventArgs e)
        {
            // Declining the confirmation skips the call entirely, so nothing is sent to the
            // service.
            if (DialogResult.Yes == MessageBox.Show(this, Program.String.SCAN_CONFIRM_STOP,
                Program.String.MAIN_FORM_TEXT, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
            {
                var netTcpBinding = new NetTcpBinding();
                var endpointAddress = new EndpointAddress(string.Format("net.tcp://localhost:{0}/AppCommand",
                    _config.AppCommandServiceHostPort));

                try
                {
                    using (var factory = new ChannelFactory<IAppServiceHost>(netTcpBinding, endpointAddress))
                    {
                        var client = factory.CreateChannel();

                        // ConfigureAwait(false) lets the continuation run off the UI thread. Only the
                        // channel is closed there, and no control is touched afterwards; the error box
                        // below has no owner, so it can be shown from either thread.
                        await client.StopScan().ConfigureAwait(false);
                        ((ICommunicationObject) client).Close();
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(
                        string.Format(CultureInfo.CurrentCulture, Program.String.SCAN_ERROR_CONNECTION,
                            ex.Message), Program.String.SCAN_ERROR_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Disposes the designer's component container when it is set, then lets the base class
        /// dispose the page and its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private IContainer components;
        /// <summary>
        /// The three radio buttons share one parent panel, so at most one is checked.
        /// BtnStartScan_Click reads them in the order fast, full, custom.
        /// </summary>
        private RadioButton rdoFastScan;
        private RadioButton rdoFullScan;
        private RadioButton rdoCustomScan;
        private Label lblFastScanDesc;
        private Label lblFullScanDesc;
        private Label lblCustomScanDesc;
        private Label lblLastScanTitle;
        private Label lblLastScanInfo;
        private Label lblLastScanResultTitle;
        private Label lblLastScanResult;
        private TextButton btnStartScan;
        private FlowLayoutPanel flpLeftPanel;
        private FlowLayoutPanel flpRightPanel;
        private TextButton btnViewReport;
        private Panel ScanPageContentPanel;
        private Label lblCustomScanPath;
        /// <summary>
        /// The three panels below are stacked by the constructor, and SetPanelVisibility shows only
        /// one of them at a time.
        /// </summary>
        private Panel ScanProgressPanel;
        private Label lblLoadingStatus;
        private TextButton btnProgress;
        private ProgressBar scanProgressBar;
        private Label lblProgressScanTypeDesc;
        private Label lblProgressScanType;
        private FlowLayoutPanel flpProgressPanel;
        private Label lblProgressTime;
        private Label lblProgressFileName;
        private Panel ScanStartPanel;
        private Panel PageLoadingPanel;
        /// <summary>
        /// Drives the elapsed-time label. Its TimeChanged handler is cleared in InitializeComponent
        /// and attached again in the constructor.
        /// </summary>
        private ThreadTimer ThreadTimer;

        /// <summary>
        /// Builds the designer layout. The placeholder texts set here are replaced at runtime by
        /// SetLocalizationText, BindLastScanInfo or the progress handlers, and the constructor
        /// moves the panels to their final positions afterwards.
        /// </summary>
        private void InitializeComponent()
        {
            rdoFastScan = new RadioButton();
            rdoFullScan = new RadioButton();
            rdoCustomScan = new RadioButton();
            lblFastScanDesc = new Label();
            lblFullScanDesc = new Label();
            lblCustomScanDesc = new Label();
            lblLastScanTitle = new Label();
            lblLastScanInfo = new Label();
            lblLastScanResultTitle = new Label();
            lblLastScanResult = new Label();
            flpLeftPanel = new FlowLayoutPanel();
            lblCustomScanPath = new Label();
            btnStartScan = new TextButton();
            flpRightPanel = new FlowLayoutPanel();
            btnViewReport = new TextButton();
            ScanPageContentPanel = new Panel();
            PageLoadingPanel = new Panel();
            lblLoadingStatus = new Label();
            ScanStartPanel = new Panel();
            ScanProgressPanel = new Panel();
            flpProgressPanel = new FlowLayoutPanel();
            lblProgressScanType = new Label();
            lblProgressScanTypeDesc = new Label();
            lblProgressTime = new Label();
            scanProgressBar = new ProgressBar();
            lblProgressFileName = new Label();
            btnProgress = new TextButton();
            ThreadTimer = new ThreadTimer();
            flpLeftPanel.SuspendLayout();
            flpRightPanel.SuspendLayout();
            ScanPageContentPanel.SuspendLayout();
            PageLoadingPanel.SuspendLayout();
            ScanStartPanel.SuspendLayout();
            ScanProgressPanel.SuspendLayout();
            flpProgressPanel.SuspendLayout();
            SuspendLayout();

            // rdoFastScan
            rdoFastScan.AutoSize = true;
            rdoFastScan.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            rdoFastScan.Location = new Point(3, 3);
            rdoFastScan.Name = "rdoFastScan";
            rdoFastScan.Size = new Size(76, 19);
            rdoFastScan.TabIndex = 0;
            rdoFastScan.TabStop = true;
            rdoFastScan.Text = "빠른 검사";
            rdoFastScan.UseVisualStyleBackColor = true;
            rdoFastScan.CheckedChanged += RdoScanType_CheckedChanged;

            // rdoFullScan
            rdoFullScan.AutoSize = true;
            rdoFullScan.Font = new Font("Segoe UI", 9F);
            rdoFullScan.Location = new Point(3, 49);
            rdoFullScan.Name = "rdoFullScan";
            rdoFullScan.Size = new Size(76, 19);
            rdoFullScan.TabIndex = 1;
            rdoFullScan.TabStop = true;
            rdoFullScan.Text = "전체 검사";
            rdoFullScan.UseVisualStyleBackColor = true;
            rdoFullScan.CheckedChanged += RdoScanType_CheckedChanged;

            // rdoCustomScan
            rdoCustomScan.AutoSize = true;
            rdoCustomScan.Font = new Font("Segoe UI", 9F);
            rdoCustomScan.Location = new Point(3, 110);
            rdoCustomScan.Name = "rdoCustomScan";
            rdoCustomScan.Size = new Size(115, 19);
            rdoCustomScan.TabIndex = 2;
            rdoCustomScan.TabStop = true;
            rdoCustomScan.Text = "사용자 지정 검사";
            rdoCustomScan.UseVisualStyleBackColor = true;
            rdoCustomScan.CheckedChanged += RdoScanType_CheckedChanged;
            rdoCustomScan.Click += RdoCustomScan_Click;

            // lblFastScanDesc
            lblFastScanDesc.AutoSize = true;
            lblFastScanDesc.Font = new Font("Segoe UI", 9F);
            lblFastScanDesc.ForeColor = Color.FromArgb(111, 111, 111);
            lblFastScanDesc.Location = new Point(3, 28);
            lblFastScanDesc.Margin = new Padding(3);
            lblFastScanDesc.Name = "lblFastScanDesc";
            lblFastScanDesc.Padding = new Padding(16, 0, 0, 0);
            lblFastScanDesc.Size = new Size(299, 15);
            lblFastScanDesc.TabIndex = 3;
            lblFastScanDesc.Text = "이전 검사 이후 생성 또는 변경된 파일을 검사합니다.";

            // lblFullScanDesc
            lblFullScanDesc.AutoSize = true;
            lblFullScanDesc.Font = new Font("Segoe UI", 9F);
            lblFullScanDesc.ForeColor = Color.FromArgb(111, 111, 111);
            lblFullScanDesc.Location = new Point(3, 74);
            lblFullScanDesc.Margin = new Padding(3);
            lblFullScanDesc.Name = "lblFullScanDesc";
            lblFullScanDesc.Padding = new Padding(16, 0, 0, 0);
            lblFullScanDesc.Size = new Size(338, 30);
            lblFullScanDesc.TabIndex = 4;
            lblFullScanDesc.Text = "하드 디스크에서 모든 대상 파일을 검사합니다. 이 검사에는 1시간 이상 걸릴 수 있습니다.";

            // lblCustomScanDesc
            lblCustomScanDesc.AutoSize = true;
            lblCustomScanDesc.Font = new Font("Segoe UI", 9F);
            lblCustomScanDesc.ForeColor = Color.FromArgb(111, 111, 111);
            lblCustomScanDesc.Location = new Point(3, 135);
            lblCustomScanDesc.Margin = new Padding(3);
            lblCustomScanDesc.Name = "lblCustomScanDesc";
            lblCustomScanDesc.Padding = new Padding(16, 0, 0, 0);
            lblCustomScanDesc.Size = new Size(164, 15);
            lblCustomScanDesc.TabIndex = 5;
            lblCustomScanDesc.Text = "검사할 위치를 선택합니다.";

            // lblLastScanTitle
            lblLastScanTitle.AutoSize = true;
            lblLastScanTitle.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblLastScanTitle.Location = new Point(0, 5);
            lblLastScanTitle.Margin = new Padding(0, 5, 0, 0);
            lblLastScanTitle.Name = "lblLastScanTitle";
            lblLastScanTitle.Size = new Size(70, 15);
            lblLastScanTitle.TabIndex = 6;
            lblLastScanTitle.Text = "마지막 검사";

            // lblLastScanInfo
            lblLastScanInfo.AutoSize = true;
            lblLastScanInfo.Font = new Font("Segoe UI", 9F);
            lblLastScanInfo.Location = new Point(0, 25);
            lblLastScanInfo.Margin = new Padding(0, 5, 0, 0);
            lblLastScanInfo.Name = "lblLastScanInfo";
            lblLastScanInfo.Padding = new Padding(10, 0, 0, 0);
            lblLastScanInfo.Size = new Size(177, 60);
            lblLastScanInfo.TabIndex = 7;
            lblLastScanInfo.Text = "검사 시간: 2020-11-02 10:59:00\r\n유형: 빠른 검사\r\n검사 파일 개수: 375\r\nDRM 파일: 21";

            // lblLastScanResultTitle
            lblLastScanResultTitle.AutoSize = true;
            lblLastScanResultTitle.Font = new Font("Segoe UI", 9F, FontStyle.Bold, GraphicsUnit.Point, 0);
            lblLastScanResultTitle.Location = new Point(0, 95);
            lblLastScanResultTitle.Margin = new Padding(0, 10, 0, 0);
            lblLastScanResultTitle.Name = "lblLastScanResultTitle";
            lblLastScanResultTitle.Size = new Size(58, 15);
            lblLastScanResultTitle.TabIndex = 8;
            lblLastScanResultTitle.Text = "처리 결과";

            // lblLastScanResult
            lblLastScanResult.AutoSize = true;
            lblLastScanResult.Font = new Font("Segoe UI", 9F);
            lblLastScanResult.Location = new Point(0, 115);
            lblLastScanResult.Margin = new Padding(0, 5, 0, 0);
            lblLastScanResult.Name = "lblLastScanResult";
            lblLastScanResult.Padding = new Padding(10, 0, 0, 0);
            lblLastScanResult.Size = new Size(107, 30);
            lblLastScanResult.TabIndex = 9;
            lblLastScanResult.Text = "DRM 해제: 21\r\n분류 및 보호: 213";

            // flpLeftPanel
            flpLeftPanel.Controls.Add(rdoFastScan);
            flpLeftPanel.Controls.Add(lblFastScanDesc);
            flpLeftPanel.Controls.Add(rdoFullScan);
            flpLeftPanel.Controls.Add(lblFullScanDesc);
            flpLeftPanel.Controls.Add(rdoCustomScan);
            flpLeftPanel.Controls.Add(lblCustomScanDesc);
            flpLeftPanel.Controls.Add(lblCustomScanPath);
            flpLeftPanel.Controls.Add(btnStartScan);
            flpLeftPanel.FlowDirection = FlowDirection.TopDown;
            flpLeftPanel.Location = new Point(0, 0);
            flpLeftPanel.Name = "flpLeftPanel";
            flpLeftPanel.Size = new Size(344, 256);
            flpLeftPanel.TabIndex = 13;

            // lblCustomScanPath
            lblCustomScanPath.AutoSize = true;
            lblCustomScanPath.Font = new Font("Segoe UI", 9F);
            lblCustomScanPath.ForeColor = Color.FromArgb(111, 111, 111);
            lblCustomScanPath.Location = new Point(3, 156);
            lblCustomScanPath.Margin = new Padding(3);
            lblCustomScanPath.Name = "lblCustomScanPath";
            lblCustomScanPath.Padding = new Padding(16, 0, 0, 0);
            lblCustomScanPath.Size = new Size(16, 15);
            lblCustomScanPath.TabIndex = 11;
            lblCustomScanPath.Visible = false;

            // btnStartScan
            btnStartScan.BackColor = Color.FromArgb(0, 111, 198);
            btnStartScan.ButtonBackColorDown = Color.FromArgb(0, 89, 158);
            btnStartScan.ButtonBackColorHover = Color.FromArgb(51, 140, 209);
            btnStartScan.ButtonBackColorNormal = Color.FromArgb(0, 111, 198);
            btnStartScan.ForeColor = Color.White;
            btnStartScan.Location = new Point(3, 189);
            btnStartScan.Margin = new Padding(3, 15, 0, 0);
            btnStartScan.Name = "btnStartScan";
            btnStartScan.Size = new Size(90, 26);
            btnStartScan.TabIndex = 10;
            btnStartScan.Text = "검사 시작";
            btnStartScan.UseVisualStyleBackColor = false;
            btnStartScan.Click += BtnStartScan_Click;

            // flpRightPanel
            flpRightPanel.Controls.Add(lblLastScanTitle);
            flpRightPanel.Controls.Add(lblLastScanInfo);
            flpRightPanel.Controls.Add(lblLastScanResultTitle);
            flpRightPanel.Controls.Add(lblLastScanResult);
            flpRightPanel.Controls.Add(btnViewReport);
            flpRightPanel.FlowDirection = FlowDirection.TopDown;
            flpRightPanel.Location = new Point(352, 0);
            flpRightPanel.Name = "flpRightPanel";
            flpRightPanel.Size = new Size(208, 256);
            flpRightPanel.TabIndex = 14;

            // btnViewReport
            btnViewReport.BackColor = Color.FromArgb(0, 111, 198);
            btnViewReport.ButtonBackColorDown = Color.FromArgb(0, 89, 158);
            btnViewReport.ButtonBackColorHover = Color.FromArgb(51, 140, 209);
            btnViewReport.ButtonBackColorNormal = Color.FromArgb(0, 111, 198);
            btnViewReport.ForeColor = Color.White;
            btnViewReport.Location = new Point(0, 168);
            btnViewReport.Margin = new Padding(0, 23, 0, 0);
            btnViewReport.Name = "btnViewReport";
            btnViewReport.Size = new Size(90, 26);
            btnViewReport.TabIndex = 11;
            btnViewReport.Text = "보고서 보기";
            btnViewReport.UseVisualStyleBackColor = false;
            btnViewReport.Click += BtnViewReport_Click;

            // ScanPageContentPanel
            ScanPageContentPanel.Controls.Add(PageLoadingPanel);
            ScanPageContentPanel.Controls.Add(ScanStartPanel);
            ScanPageContentPanel.Controls.Add(ScanProgressPanel);
            ScanPageContentPanel.Dock = DockStyle.Fill;
            ScanPageContentPanel.Location = new Point(0, 0);
            ScanPageContentPanel.Name = "ScanPageContentPanel";
            ScanPageContentPanel.Size = new Size(598, 823);
            ScanPageContentPanel.TabIndex = 15;

            // PageLoadingPanel
            PageLoadingPanel.Controls.Add(lblLoadingStatus);
            PageLoadingPanel.Location = new Point(24, 552);
            PageLoadingPanel.Name = "PageLoadingPanel";
            PageLoadingPanel.Size = new Size(560, 256);
            PageLoadingPanel.TabIndex = 17;

            // lblLoadingStatus
            lblLoadingStatus.Dock = DockStyle.Fill;
            lblLoadingStatus.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblLoadingStatus.Location = new Point(0, 0);
            lblLoadingStatus.Name = "lblLoadingStatus";
            lblLoadingStatus.Size = new Size(560, 256);
            lblLoadingStatus.TabIndex = 0;
            lblLoadingStatus.Text = "현재 상태를 확인하고 있습니다..";
            lblLoadingStatus.TextAlign = ContentAlignment.MiddleCenter;

            // ScanStartPanel
            ScanStartPanel.Controls.Add(flpLeftPanel);
            ScanStartPanel.Controls.Add(flpRightPanel);
            ScanStartPanel.Location = new Point(22, 22);
            ScanStartPanel.Name = "ScanStartPanel";
            ScanStartPanel.Size = new Size(560, 256);
            ScanStartPanel.TabIndex = 16;

            // ScanProgressPanel
            ScanProgressPanel.Controls.Add(flpProgressPanel);
            ScanProgressPanel.Location = new Point(24, 288);
            ScanProgressPanel.Name = "ScanProgressPanel";
            ScanProgressPanel.Size = new Size(560, 256);
            ScanProgressPanel.TabIndex = 15;

            // flpProgressPanel
            flpProgressPanel.Controls.Add(lblProgressScanType);
            flpProgressPanel.Controls.Add(lblProgressScanTypeDesc);
            flpProgressPanel.Controls.Add(lblProgressTime);
            flpProgressPanel.Controls.Add(scanProgressBar);
            flpProgressPanel.Controls.Add(lblProgressFileName);
            flpProgressPanel.Controls.Add(btnProgress);
            flpProgressPanel.Dock = DockStyle.Fill;
            flpProgressPanel.FlowDirection = FlowDirection.TopDown;
            flpProgressPanel.Location = new Point(0, 0);
            flpProgressPanel.Name = "flpProgressPanel";
            flpProgressPanel.Size = new Size(560, 256);
            flpProgressPanel.TabIndex = 5;

            // lblProgressScanType
            lblProgressScanType.AutoSize = true;
            lblProgressScanType.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblProgressScanType.Location = new Point(0, 0);
            lblProgressScanType.Margin = new Padding(0, 0, 3, 0);
            lblProgressScanType.Name = "lblProgressScanType";
            lblProgressScanType.Size = new Size(78, 21);
            lblProgressScanType.TabIndex = 1;
            lblProgressScanType.Text = "빠른 검사";

            // lblProgressScanTypeDesc
            lblProgressScanTypeDesc.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            lblProgressScanTypeDesc.AutoSize = true;
            lblProgressScanTypeDesc.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblProgressScanTypeDesc.ForeColor = Color.FromArgb(111, 111, 111);
            lblProgressScanTypeDesc.Location = new Point(3, 31);
            lblProgressScanTypeDesc.Margin = new Padding(3, 10, 3, 10);
            lblProgressScanTypeDesc.Name = "lblProgressScanTypeDesc";
            lblProgressScanTypeDesc.Size = new Size(549, 15);
            lblProgressScanTypeDesc.TabIndex = 2;
            lblProgressScanTypeDesc.Text = "하드 디스크에서 모든 대상 파일을 검사합니다. 이 검사에는 1시간 이상 걸릴 수 있습니다.";

            // lblProgressTime
            lblProgressTime.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            lblProgressTime.AutoSize = true;
            lblProgressTime.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblProgressTime.ForeColor = Color.Black;
            lblProgressTime.Location = new Point(3, 66);
            lblProgressTime.Margin = new Padding(3, 10, 3, 3);
            lblProgressTime.Name = "lblProgressTime";
            lblProgressTime.Size = new Size(549, 15);
            lblProgressTime.TabIndex = 5;
            lblProgressTime.Text = "00:00:00";

            // scanProgressBar
            scanProgressBar.Location = new Point(3, 87);
            scanProgressBar.Name = "scanProgressBar";
            scanProgressBar.Size = new Size(549, 23);
            scanProgressBar.Style = ProgressBarStyle.Marquee;
            scanProgressBar.TabIndex = 3;

            // lblProgressFileName
            lblProgressFileName.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            lblProgressFileName.AutoSize = true;
            lblProgressFileName.Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 0);
            lblProgressFileName.ForeColor = Color.Black;
            lblProgressFileName.Location = new Point(3, 116);
            lblProgressFileName.Margin = new Padding(3, 3, 3, 6);
            lblProgressFileName.Name = "lblProgressFileName";
            lblProgressFileName.Size = new Size(549, 15);
            lblProgressFileName.TabIndex = 6;
            lblProgressFileName.Text = "C:\\Temp\\일찍.docx";
            lblProgressFileName.TextAlign = ContentAlignment.MiddleLeft;

            // btnProgress
            btnProgress.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnProgress.BackColor = Color.FromArgb(0, 111, 198);
            btnProgress.ButtonBackColorDown = Color.FromArgb(0, 89, 158);
            btnProgress.ButtonBackColorHover = Color.FromArgb(51, 140, 209);
            btnProgress.ButtonBackColorNormal = Color.FromArgb(0, 111, 198);
            btnProgress.Enabled = false;
            btnProgress.ForeColor = Color.White;
            btnProgress.Location = new Point(462, 140);
            btnProgress.Name = "btnProgress";
            btnProgress.Size = new Size(90, 26);
            btnProgress.TabIndex = 4;
            btnProgress.Text = "검사중";
            btnProgress.UseVisualStyleBackColor = false;
            btnProgress.Click += BtnProgress_Click;

            // ThreadTimer
            ThreadTimer.TimeChanged = null;

            // ScanPage
            AutoScaleDimensions = new SizeF(7F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            Controls.Add(ScanPageContentPanel);
            Margin = new Padding(0);
            Name = "ScanPage";
            Size = new Size(598, 823);
            flpLeftPanel.ResumeLayout(false);
            flpLeftPanel.PerformLayout();
            flpRightPanel.ResumeLayout(false);
            flpRightPanel.PerformLayout();
            ScanPageContentPanel.ResumeLayout(false);
            PageLoadingPanel.ResumeLayout(false);
            ScanStartPanel.ResumeLayout(false);
            ScanProgressPanel.ResumeLayout(false);
            flpProgressPanel.ResumeLayout(false);
            flpProgressPanel.PerformLayout();
            ResumeLayout(false);
        }
    }
}
