/*
 * Hosts the application's main window: a borderless form that paints its own one-pixel frame,
 * answers hit tests so its edges resize the window and its bare surface drags it, and switches
 * between a scan page and a report page from a left menu. On load it authenticates through a local
 * net.tcp command service and exits if that fails. It then picks the starting page and optional
 * data from the command line. Another window can send WM_COPYDATA requests to open the scan page
 * or the approval window. The approval window gets an access token and the ids returned by a
 * multipart upload of the chosen files; when the export and server hosts differ, the export URL is
 * opened through the shell instead.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net;
using System.Reflection;
using System.Security.Permissions;
using System.ServiceModel;
using System.Text;
using System.Windows.Forms;
using EVTEZO.Client.App.UI.Lib;
using EVTEZO.Client.App.UI.UIControls.Pages;
using EVTEZO.Client.Common;
using EVTEZO.Client.Common.Interface;
using EVTEZO.Client.Common.Interface.DataContracts;
using EVTEZO.Client.Common.UI;
using Microsoft.Win32;

namespace EVTEZO.Client.App.UI
{
    /// <summary>
    /// _web holds the current approval popup and is replaced each time a new one opens, while
    /// _scanPage and _reportPage are created once and bound to the scan and report menu buttons.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// Records whether the left menu is narrow; BtnCollapseMenu_Click flips it and chooses the
        /// panel width from it.
        /// </summary>
        private volatile bool _menuCollapsed;
        private readonly Configuration _configuration;
        private ApprovalForm _web;

        /// <summary>
        /// Both delegates wrap this form's own methods and are invoked only from the WM_COPYDATA
        /// branch of WndProc.
        /// </summary>
        private readonly OpenApprovalPopupDelegate _openApprovalPopupDelegate;
        private readonly OpenScanPageDelegate _openScanPageDelegate;

        private ScanPage _scanPage;
        private ReportPage _reportPage;

        #region Custom Border Code
        #region Variable

        public Color BorderColor { get; set; }
        public Color ActiveBorderColor { get; set; }
        private volatile bool _isActive;

        /// <summary>
        /// Gets or sets a value indicating whether this form is active.
        /// </summary>
        public bool IsActive
        {
            get => _isActive;
            set => _isActive = value;
        }

        /// <summary>
        /// Gets the current color of the form border.
        /// </summary>
        public Color CurrentBorderColor
        {
            get
            {
                // ActiveBorderColor is used only while _isActive is true; WM_NCPAINT draws the
                // frame in whichever color this returns.
                if (!_isActive)
                    return BorderColor;

                return ActiveBorderColor;
            }
        }

        #endregion

        /// <summary>
        /// Keeps WS_BORDER on and the client edge off, so the one-pixel frame painted in WM_NCPAINT
        /// has a non-client strip to occupy; the designer gets the unmodified parameters.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                if (DesignMode) return base.CreateParams;

                var cp = base.CreateParams;

                // Suppress default border
                cp.ExStyle &= ~0x200; // WS_EX_CLIENTEDGE

                cp.Style |= 0x800000;   // WS_BORDER

                return cp;
            }
        }

        /// <summary>
        /// Hit tests and mouse moves within 10 pixels of an edge report the matching resize code,
        /// non-client paint draws a flat frame, and copy-data messages route requests from another
        /// window; anything not marked handled falls through to the base procedure.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        protected override void WndProc(ref Message m)
        {
            var handled = false;
            switch (m.Msg)
            {
                case (int)NativeMethods.WindowMessages.WM_NCHITTEST:
                case (int)NativeMethods.WindowMessages.WM_MOUSEMOVE:
                {
                    var clientSize = Size;
                    // LParam packs the cursor position as two signed 16-bit halves, so the
                    // Point(int) constructor splits it into X and Y; only its low 32 bits are
                    // taken, as a 64-bit LParam does not fit ToInt32 once a half is negative. Hit
                    // tests give screen coordinates, mapped here into client coordinates; mouse
                    // moves give client coordinates already.
                    var mousePos = new Point(unchecked((int)m.LParam.ToInt64()));
                    var formPoint = m.Msg == (int)NativeMethods.WindowMessages.WM_MOUSEMOVE ? mousePos : PointToClient(mousePos);

                    // Eight 10-pixel strips around the form's outer size; for a 792x560 form, (5,
                    // 555) lands in the bottom-left square (0, 550, 10, 10) and (400, 3) in the
                    // top strip (10, 0, 772, 10). Corners and edges never overlap, so enumeration
                    // order does not change the result.
                    var rectCaptions = new Dictionary<int, Rectangle>
                    {
                        { (int)NativeMethods.HitTest.HTBOTTOMLEFT, new Rectangle(0, clientSize.Height - 10, 10, 10) }
                        ,{ (int)NativeMethods.HitTest.HTBOTTOM, new Rectangle(10, clientSize.Height - 10, clientSize.Width - 20, 10) }
                        ,{ (int)NativeMethods.HitTest.HTBOTTOMRIGHT, new Rectangle(clientSize.Width - 10, clientSize.Height - 10, 10, 10) }
                        ,{ (int)NativeMethods.HitTest.HTRIGHT, new Rectangle(clientSize.Width - 10, 10, 10, clientSize.Height - 20) }
                        ,{ (int)NativeMethods.HitTest.HTTOPRIGHT, new Rectangle(clientSize.Width - 10, 0, 10, 10) }
                        ,{ (int)NativeMethods.HitTest.HTTOP, new Rectangle(10, 0, clientSize.Width - 20, 10) }
                        ,{ (int)NativeMethods.HitTest.HTTOPLEFT, new Rectangle(0, 0, 10, 10) }
                        ,{ (int)NativeMethods.HitTest.HTLEFT, new Rectangle(0, 10, 10, clientSize.Height - 20) }
                    };

                    foreach (var entry in rectCaptions)
                    {
                        // A maximized form has no resize zones, so such messages reach the base
                        // handler below.
                        if (WindowState != FormWindowState.Maximized)
                        {
                            if (entry.Value.Contains(formPoint))
                            {
                                // The hit-test code itself is the result the system reads back.
                                m.Result = (IntPtr)entry.Key;
                                handled = true;
                                break;
                            }
                        }
                    }

                    break;
                }

                // Paints a one-pixel rectangle onto the whole-window DC; marking the message
                // handled skips the default frame drawing, and the DC is released after the
                // Graphics object is disposed.
                case (int)NativeMethods.WindowMessages.WM_NCPAINT:
                {
                    var hdc = NativeMethods.GetWindowDC(m.HWnd);
                    using (var g = Graphics.FromHdc(hdc))
                    {
                        using (var pen = new Pen(CurrentBorderColor))
                        {
                            g.DrawRectangle(pen, new Rectangle(0, 0, Width - 1, Height - 1));
                        }
                    }

                    NativeMethods.ReleaseDC(m.HWnd, hdc);
                    handled = true;
                    break;
                }
                case (int)NativeMethods.WindowMessages.WM_COPYDATA:
                    {
                        // WParam carries a request id and the COPYDATASTRUCT in LParam carries the
                        // string payload. Ids other than 1 and 2 are ignored; handled stays false
                        // here, so the message still reaches the base procedure.
                        var id = (long)m.WParam;
                        switch (id)
                        {
                            case 1:  // 문서라이센스 전환화면 호출
                                {
                                    var data = (COPYDATASTRUCT)m.GetLParam(typeof(COPYDATASTRUCT));
                                    // CanSelect on the popup serves as the test for an approval
                                    // window still open; that window is restored and the user is
                                    // told instead of a second one opening.
                                    if (_web.CanSelect)
                                    {
                                        _web.WindowState = FormWindowState.Normal;
                                        MessageBox.Show("작성 중인 반출 신청서가 있습니다.");
                                    }
                                    else
                                    {
                                        _openApprovalPopupDelegate?.Invoke(data.lpData);
                                    }
                                    break;
                                }
                            case 2:  // 검색처리 신청화면 호출
                                {
                                    var data = (COPYDATASTRUCT)m.GetLParam(typeof(COPYDATASTRUCT));
                                    // Uses the same "CUSTOMSCAN|" prefix that MainForm_Load adds
                                    // to /menu:scan start data.
                                    _openScanPageDelegate?.Invoke($"CUSTOMSCAN|{data.lpData}");
                                    break;
                                }
                        }
                    }
                    break;    

            }
 

            if (!handled)
            {
                // An unresolved hit test that the base handler reports as client area becomes a
                // caption hit, so dragging on the form's bare surface moves the window.
                if (m.Msg == (int)NativeMethods.WindowMessages.WM_NCHITTEST)
                {
                    base.WndProc(ref m);
                    if ((int)m.Result == (int)NativeMethods.HitTest.HTCLIENT)
                        m.Result = (IntPtr)NativeMethods.HitTest.HTCAPTION;
                }
                else
                {
                    base.WndProc(ref m);
                }
            }
        }

        /// <summary>
        /// Forces a frame redraw on each resize so the self-painted border follows the new size; in
        /// the designer the handle is recreated first.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            if (DesignMode) RecreateHandle();

            NativeMethods.RedrawWindow(Handle, IntPtr.Zero, IntPtr.Zero,
                NativeMethods.RedrawWindowFlags.Invalidate |
                NativeMethods.RedrawWindowFlags.UpdateNow |
                NativeMethods.RedrawWindowFlags.Frame);
        }

        #endregion

        #region Main


        /// <summary>
        /// The configuration is read before ApprovalForm, which needs UsePTA; _web exists from the
        /// start so CanSelect checks never meet null; designer controls must exist before pages are
        /// added to ContentPanel, and pages before they are bound to menu buttons.
        /// </summary>
        public MainForm()
        {
            _configuration = Configuration.GetInstance(null);
            _web = new ApprovalForm(_configuration.UsePTA);
            _openApprovalPopupDelegate = OpenApprovalPopup;
            _openScanPageDelegate = OpenScanPage;

            #region Custom Border
            this.BorderColor = Palette.FORM_BORDER_DEFAULT;
            this.ActiveBorderColor = Palette.FORM_BORDER_INACTIVE;
            #endregion

            InitializeComponent();
            InitializePageComponent();
            SetLocalizationText();

            // The approval entry is shown only when the configuration enables it.
            BtnLeftMenuApproval.Visible = _configuration.UseApproval;

            // Title DoubleClick과 DragMove Event 지정
            TitlePanel.MouseMove += DragMoveForm;
            // Double-clicking either title panel toggles maximize, as a native caption would.
            TitlePanel.DoubleClick += BtnFrmMax_Click;
            TitleSubPanel.MouseMove += DragMoveForm;
            TitleSubPanel.DoubleClick += BtnFrmMax_Click;

            BtnLeftMenuScan.ContentPage = _scanPage;
            BtnLeftMenuReport.ContentPage = _reportPage;
            CenterToScreen();
        }

        /// <summary>
        /// Both pages fill ContentPanel and start hidden; ShowPage, driven by the menu logic,
        /// decides which one appears. Layout is suspended so the additions and property changes lay
        /// out once.
        /// </summary>
        private void InitializePageComponent()
        {
            _scanPage = new ScanPage(this);
            _reportPage = new ReportPage(this);

            ContentPanel.SuspendLayout();
            SuspendLayout();

            ContentPanel.Controls.Add(_scanPage);
            ContentPanel.Controls.Add(_reportPage);

            _reportPage.Dock = DockStyle.Fill;
            _reportPage.Location = new Point(0, 0);
            _reportPage.Margin = new Padding(3, 60, 3, 60);
            _reportPage.Name = "ReportPage";
            _reportPage.Size = new Size(641, 450);
            _reportPage.TabIndex = 1;
            _reportPage.Visible = false;

            _scanPage.BackColor = Color.White;
            _scanPage.Dock = DockStyle.Fill;
            _scanPage.Location = new Point(0, 0);
            _scanPage.Margin = new Padding(3, 60, 3, 60);
            _scanPage.Name = "ScanPage";
            _scanPage.Size = new Size(641, 450);
            _scanPage.TabIndex = 0;
            _scanPage.Visible = false;

            ContentPanel.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// Replaces the designer-time captions with the localized strings.
        /// </summary>
        private void SetLocalizationText()
        {
            Text = Program.String.MAIN_FORM_TEXT;
            LblProductName.Text = Program.String.MAIN_FORM_TITLE;

            BtnLeftMenuScan.Text = Program.String.MAIN_MENU_SCAN;
            BtnLeftMenuReport.Text = Program.String.MAIN_MENU_REPORT;
            BtnLeftMenuApproval.Text = Program.String.MAIN_MENU_APPROVAL;
            BtnLeftMenuSetting.Text = Program.String.MAIN_MENU_ABOUT;
        }

        private delegate void OpenApprovalPopupDelegate(string filePath);

        private delegate void OpenScanPageDelegate(string data);

        /// <summary>
        /// Only a left-button move acts; mouse capture is released before the HTCAPTION message
        /// goes to the form's own handle, since the panel would otherwise keep the mouse.
        /// </summary>
        protected void DragMoveForm(object sender, MouseEventArgs e)
        {
            if (e == null) return;
            if (e.Button != MouseButtons.Left) return;

            NativeMethods.ReleaseCapture();
            NativeMethods.SendMessage(Handle, 0xA1, (int)NativeMethods.HitTest.HTCAPTION, 0);
        }

        /// <summary>
        /// Draws only the top edge of BottomPanel in the panel border color, separating it from the
        /// content above.
        /// </summary>
        private void BottomPanel_Paint(object sender, PaintEventArgs e)
        {
            ControlPaint.DrawBorder(
                e.Graphics,
                BottomPanel.ClientRectangle,
                Color.Empty,
                1, ButtonBorderStyle.None,   //left
                Palette.PANEL_BORDER_DEFAULT,
                1, ButtonBorderStyle.Solid,
                Color.Empty,
                1, ButtonBorderStyle.None,
                Color.Empty,
                1, ButtonBorderStyle.None);
        }

        /// <summary>
        /// Draws only the right edge of LeftMenuPanel; menu buttons are kept one pixel narrower
        /// than the panel so this line stays visible.
        /// </summary>
        private void LeftMenuPanel_Paint(object sender, PaintEventArgs e)
        {
            ControlPaint.DrawBorder(
                e.Graphics,
                LeftMenuPanel.ClientRectangle,
                Color.Empty,
                1, ButtonBorderStyle.None,   //left
                Color.Empty,
                1, ButtonBorderStyle.None,
                Palette.PANEL_BORDER_DEFAULT,
                1, ButtonBorderStyle.Solid,   //right
                Color.Empty,
                1, ButtonBorderStyle.None);
        }

        /// <summary>
        /// Calls ShowWindow on the first process named like this assembly that has a main window
        /// handle; processes without one are skipped.
        /// </summary>
        private void BtnFrmMin_Click(object sender, EventArgs e)
        {
            var processes = Process.GetProcessesByName(Assembly.GetExecutingAssembly().GetName().Name);
            foreach (var process in processes)
            {
                if (process.MainWindowHandle == IntPtr.Zero) continue;

                NativeMethods.ShowWindow(process.MainWindowHandle, (int)NativeMethods.WindowShowStyle.ShowMinimized);
                break;
            }
        }

        /// <summary>
        /// Toggles between maximized and normal; also wired to the title double-clicks.
        /// </summary>
        private void BtnFrmMax_Click(object sender, EventArgs e)
        {
            WindowState = WindowState == FormWindowState.Maximized
                ? FormWindowState.Normal
                : FormWindowState.Maximized;
        }

        /// <summary>
        /// Ends the whole process with exit code 0 rather than closing the form.
        /// </summary>
        private void BtnFrmClose_Click(object sender, EventArgs e)
        {
            Environment.Exit(0);
        }

        /// <summary>
        /// Authenticates first, then picks a menu button and optional data from the command line,
        /// then selects that button and shows its page.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            var args = Environment.GetCommandLineArgs();

            LeftMenuButton menu = BtnLeftMenuScan;
            var authResult = false;

            try
            {
                // A fresh channel to the local command service on the configured port;
                // Authenticate blocks the UI thread until it returns. An exception is logged and
                // leaves authResult false, so the exit branch below runs.
                using (var channelFactory = new ChannelFactory<IAppServiceHost>(new NetTcpBinding(), new EndpointAddress($"net.tcp://localhost:{_configuration.AppCommandServiceHostPort}/AppCommand")))
                {
                    var proxy = channelFactory.CreateChannel();
                    var result = proxy.Authenticate().GetAwaiter().GetResult();
                    ((ICommunicationObject)proxy).Close();

                    lblUserName.Text = result.UserName;
                    authResult = result.Result;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ex);
            }

            // Failed or unreachable authentication ends the process after a message box.
            if (!authResult)
            {
                MessageBox.Show(this, Program.String.MAIN_ALERT_AUTH, Program.String.MAIN_FORM_TEXT, MessageBoxButtons.OK, MessageBoxIcon.Error);
                Environment.Exit(0);
                return;
            }

            string initData = null;
            // args[0] is the executable path, so args[1] is the menu switch and args[2] the start
            // data, taken only when exactly three arguments exist. For example, "/menu:scan
            // C:\a.doc" gives initData "CUSTOMSCAN|C:\a.doc" for the scan page.
            if (args != null && args.Length > 0)
            {
                var menuKey = args.Length > 1 ? args[1] : "";
                if (args.Length == 3)
                {
                    initData = args[2];
                }
                switch (menuKey)
                {
                    case "/menu:scan":
                        menu = BtnLeftMenuScan;
                        if (!string.IsNullOrEmpty(initData))
                        {
                            initData = $"CUSTOMSCAN|{initData}";
                        }
                        break;
                    case "/menu:report":
                        menu = BtnLeftMenuReport;
                        break;
                    case "/menu:approval":
                        // The popup opens but menu keeps its scan default, so the scan page is
                        // still shown afterwards with initData as given.
                        if (!string.IsNullOrEmpty(initData)) OpenApprovalPopup(initData);
                        else OpenApprovalPopup();
                        break;
                    case "/menu:setting":
                        // The setting button has no ContentPage, so only its selection changes.
                        menu = BtnLeftMenuSetting;
                        break;
                    default:
                        menu = BtnLeftMenuScan;
                        break;
                }
            }

            // When ContentPage is null, the null-conditional call skips showing a page.
            menu.IsSelected = true;
            menu.ContentPage?.ShowPage(initData);
        }
        /// <summary>
        /// 51 leaves room for the 50-pixel collapse button plus the border pixel, and 186 is the
        /// designer width; each LeftMenuButton gets panel width minus one so the right edge from
        /// LeftMenuPanel_Paint stays uncovered. Invalidate repaints that edge at its new position.
        /// </summary>
        private void BtnCollapseMenu_Click(object sender, EventArgs e)
        {
            if (_menuCollapsed)
            {
                _menuCollapsed = false;
                LeftMenuPanel.Width = 186;
                foreach (var control in LeftMenuPanel.Controls)
                {
                    if (control is LeftMenuButton)
                    {
                        (control as LeftMenuButton).Width = LeftMenuPanel.Width - 1;
                    }
                }
            }
            else
            {
                _menuCollapsed = true;
                LeftMenuPanel.Width = 51;
                foreach (var control in LeftMenuPanel.Controls)
                {
                    if (control is LeftMenuButton)
                    {
                        (control as LeftMenuButton).Width = LeftMenuPanel.Width - 1;
                    }
                }
            }
            LeftMenuPanel.Invalidate();
        }

        /// <summary>
        /// Clicking the already selected button does nothing. The approval button, matched by
        /// control name, only opens the popup and never becomes selected; any other button hides
        /// every selected page, then shows its own with empty data.
        /// </summary>
        private void BtnLeftMenu_Click(object sender, EventArgs e)
        {
            var button = sender as LeftMenuButton;
            if (button == null) return;

            if (!button.IsSelected)
            {
                if (button.Name.Equals("BtnLeftMenuApproval", StringComparison.InvariantCulture))
                {
                    OpenApprovalPopup();
                    return;
                }
                foreach (var control in LeftMenuPanel.Controls)
                {
                    var currentButton = control as LeftMenuButton;
                    if (currentButton is null) continue;

                    if (currentButton.IsSelected)
                    {
                        currentButton.IsSelected = false;
                        currentButton.ContentPage?.HidePage();
                    }
                }

                button.IsSelected = true;
                button.ContentPage?.ShowPage("");
            }
        }

        /// <summary>
        /// Marshals to the control's UI thread through Invoke, re-entering itself there, then sets
        /// the property named by propertyName through reflection with invariant culture; a wrong
        /// name fails only at run time.
        /// </summary>
        private void SetControlPropertyThreadSafe(Control control, string propertyName, object propertyValue)
        {
            if (control.InvokeRequired)
            {
                control.Invoke(new SetControlPropertyThreadSafeDelegate(SetControlPropertyThreadSafe), new object[] { control, propertyName, propertyValue });
            }
            else
            {
                control.GetType().InvokeMember(propertyName, BindingFlags.SetProperty, null, control, new[] { propertyValue }, System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Posts the '|'-separated files in filePath as one multipart/form-data request to the
        /// export URL's upload endpoint with the user's default credentials and returns the
        /// response body, which OpenApprovalPopup passes on as file ids. Any exception shows its
        /// message and yields an empty string.
        /// </summary>
        private String PostMultipart(string filePath)
        {
            try
            {
                // The boundary comes from the current tick count in hex, so each request gets a
                // new one.
                var boundary = "---------------------------" + DateTime.Now.Ticks.ToString("x", System.Globalization.CultureInfo.CurrentCulture);
                var boundarybytes = Encoding.ASCII.GetBytes("\r\n--" + boundary + "\r\n");

                var wr = (HttpWebRequest)WebRequest.Create(new Uri(_configuration.ExportUrl+ "api/FileTransfer/EVTEZOUpload/"));

                wr.ContentType = "multipart/form-data; boundary=" + boundary;
                wr.Method = "POST";
                wr.KeepAlive = true;
                wr.Credentials = CredentialCache.DefaultCredentials;

                using (Stream rs = wr.GetRequestStream())
                {

                    if (!string.IsNullOrEmpty(filePath))
                    {
                        // Missing paths are skipped; with an empty filePath the body holds only
                        // the closing boundary.
                        foreach (var file in filePath.Split('|'))
                        {
                            // The file check comes before the boundary, so a path that does not
                            // exist leaves no empty part in the body.
                            if (!File.Exists(file)) continue;
                            rs.Write(boundarybytes, 0, boundarybytes.Length);

                            using (var fileStream = File.OpenRead(file))
                            {
                                var contentType = "application/octet-stream";

                                // The MIME type is the extension's "Content Type" value under
                                // HKEY_CLASSES_ROOT, falling back to application/octet-stream when
                                // the key or value is absent.
                                using (var registryKey = Registry.ClassesRoot.OpenSubKey(Path.GetExtension(file)))
                                {
                                    if ((registryKey != null) && (registryKey.GetValue("Content Type") != null))
                                    {
                                        contentType = registryKey.GetValue("Content Type").ToString();
                                    }
                                }

                                // The field name is the file name without extension and filename
                                // the full name: C:\x\report.pdf gives name "report" and filename
                                // "report.pdf".
                                var formitem = $"Content-Disposition: form-data; name=\"{Path.GetFileNameWithoutExtension(file)}\"; filename=\"{Path.GetFileName(file)}\"\r\nContent-Type: {contentType}\r\n\r\n";
                                var formitembytes = Encoding.UTF8.GetBytes(formitem);
                                rs.Write(formitembytes, 0, formitembytes.Length);

                                // Files are copied in 32 KB chunks rather than loaded whole.
                                var buffer = new byte[32768];
                                int bytesRead;
                                while ((bytesRead = fileStream.Read(buffer, 0, buffer.Length)) != 0)
                                {
                                    rs.Write(buffer, 0, bytesRead);
                                }
                            }
                        }
                    }
                    // close

                    var trailer = Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");
                    rs.Write(trailer, 0, trailer.Length);
                }

                // Closing the request stream above completes the body; GetResponse then sends it
                // and the whole response text is returned.
                using (var wresp = wr.GetResponse())
                {
                    using (var sr = new StreamReader(wresp.GetResponseStream()))
                    {
                        return sr.ReadToEnd();
                    }
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }

            return "";
        }

        /// <summary>
        /// Target of the WM_COPYDATA scan request; does nothing while _scanPage is null.
        /// </summary>
        private void OpenScanPage(string data)
        {
            _scanPage?.ShowPage(data);
        }

        /// <summary>
        /// The embedded window is used only when the export URL and server endpoint share a host,
        /// compared case-insensitively; otherwise the export URL goes to the shell. Given files are
        /// uploaded first and their ids passed to the page with an access token.
        /// </summary>
        private void OpenApprovalPopup(string filePaths = "")
        {
            var configExportUrl = new Uri(_configuration.ExportUrl);
            var configServerUrl = new Uri(_configuration.ServerEndpoint);

            if (configExportUrl.Host.Equals(configServerUrl.Host, StringComparison.InvariantCultureIgnoreCase))
            {
                // The leading slash makes this path replace any path in ExportUrl, keeping only
                // scheme, host and port.
                var url = new Uri(configExportUrl, "/APPROVAL/Legacy/LegacyInterface");
                var fileIds = string.Empty;

                if (!string.IsNullOrEmpty(filePaths))
                {
                    fileIds = PostMultipart(filePaths);  //파일업로드
                }

                string accessToken;

                // With UsePTA the token is the current user's SID and local time joined by "||"
                // and encrypted with AES-256; otherwise it is the AccessToken from the local
                // command service, and a failure there aborts with a message.
                if (_configuration.UsePTA)
                {
                    using (var encryptor = EncryptorFactory.CreateAes256())
                    {
                        var sid = System.Security.Principal.WindowsIdentity.GetCurrent().User.ToString();
                        accessToken = encryptor.Encrypt($"{sid}||{DateTime.Now:yyyy-MM-dd HH:mm:ss}");
                    }
                }
                else
                {
                    try
                    {
                        using (var channelFactory = new ChannelFactory<IAppServiceHost>(new NetTcpBinding(), new EndpointAddress($"net.tcp://localhost:{_configuration.AppCommandServiceHostPort}/AppCommand")))
                        {
                            var proxy = channelFactory.CreateChannel();
                            var result = proxy.Authenticate().GetAwaiter().GetResult();
                            ((ICommunicationObject)proxy).Close();
                            accessToken = result.AccessToken;
                        }
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message);
                        return;
                    }
                }

                // An approval window still open is restored and left as is instead of a new one
                // opening.
                if (_web.CanSelect)
                {
                    _web.WindowState = FormWindowState.Normal;
                    MessageBox.Show("반출 신청 중입니다.");
                    return;
                }

                // Each request builds a new 770x1000 ApprovalForm; showing it with this form as
                // owner keeps it above the main window.
                _web = new ApprovalForm(_configuration.UsePTA)
                {
                    Width = 770,
                    Height = 1000,
                };

                _web.Navigate(url, accessToken, fileIds);
                _web.Show(this);
                _web.Owner = this;
            }
            else
            {
                // Hands the URL to the shell; the returned Process object, if any, is disposed at
                // once.
                using (Process.Start(_configuration.ExportUrl))
                {
                }
            }
        }

        /// <summary>
        /// Clears every selected menu button and hides its page, then shows the report page with
        /// data directly, leaving no button marked as selected.
        /// </summary>
        internal void ShowReportPage(string data)
        {
            foreach (var control in LeftMenuPanel.Controls)
            {
                if (control is LeftMenuButton button && button.IsSelected)
                {
                    button.IsSelected = false;
                    button.ContentPage?.HidePage();
                }
            }

            _reportPage.ShowPage(data);
        }

        /// <summary>
        /// Disposes the pages and the approval window as well as the designer components.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            _reportPage?.Dispose();
            _scanPage?.Dispose();
            _web?.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer-created controls; InitializeComponent assigns all of them.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Panel TitlePanel;
        private Panel TitleButtonPanel;
        private CloseButton BtnFrmClose;
        private MinButton BtnFrmMin;
        private MaxButton BtnFrmMax;
        private Panel TitleSubPanel;
        private Panel BottomPanel;
        private Label LblBottomLastScan;
        private Panel LeftMenuPanel;
        private PictureBox pbTitleIcon;
        private HamburgerButton BtnCollapseMenu;
        private LeftMenuButton BtnLeftMenuScan;
        private LeftMenuButton BtnLeftMenuReport;
        private LeftMenuButton BtnLeftMenuSetting;
        private LeftMenuButton BtnLeftMenuApproval;
        private Panel ContentPanel;
        /// <summary>
        /// Delegate type for the Invoke call in SetControlPropertyThreadSafe.
        /// </summary>
        private delegate void SetControlPropertyThreadSafeDelegate(Control control, string propertyName, object propertyValue);
        private TitleLabel lblUserName;
        private TitleLabel LblProductName;

        /// <summary>
        /// Controls added last dock first, so TitlePanel takes the top 30 pixels, TitleSubPanel the
        /// next 50, BottomPanel the bottom 30, LeftMenuPanel 186 pixels on the left, and
        /// ContentPanel fills the rest. FormBorderStyle None with ControlBox false leaves framing,
        /// resizing and dragging to the custom code above.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.TitlePanel = new System.Windows.Forms.Panel();
            this.TitleButtonPanel = new System.Windows.Forms.Panel();
            this.TitleSubPanel = new System.Windows.Forms.Panel();
            this.pbTitleIcon = new System.Windows.Forms.PictureBox();
            this.BottomPanel = new System.Windows.Forms.Panel();
            this.LblBottomLastScan = new System.Windows.Forms.Label();
            this.LeftMenuPanel = new System.Windows.Forms.Panel();
            this.ContentPanel = new System.Windows.Forms.Panel();
            this.BtnLeftMenuSetting = new EVTEZO.Client.Common.UI.LeftMenuButton();
            this.BtnLeftMenuApproval = new EVTEZO.Client.Common.UI.LeftMenuButton();
            this.BtnLeftMenuReport = new EVTEZO.Client.Common.UI.LeftMenuButton();
            this.BtnLeftMenuScan = new EVTEZO.Client.Common.UI.LeftMenuButton();
            this.BtnCollapseMenu = new EVTEZO.Client.Common.UI.HamburgerButton();
            this.LblProductName = new EVTEZO.Client.Common.UI.TitleLabel();
            this.lblUserName = new EVTEZO.Client.Common.UI.TitleLabel();
            this.BtnFrmClose = new EVTEZO.Client.Common.UI.CloseButton();
            this.BtnFrmMin = new EVTEZO.Client.Common.UI.MinButton();
            this.BtnFrmMax = new EVTEZO.Client.Common.UI.MaxButton();
            this.TitlePanel.SuspendLayout();
            this.TitleButtonPanel.SuspendLayout();
            this.TitleSubPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbTitleIcon)).BeginInit();
            this.BottomPanel.SuspendLayout();
            this.LeftMenuPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // TitlePanel
            // 
            this.TitlePanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(111)))), ((int)(((byte)(198)))));
            this.TitlePanel.Controls.Add(this.TitleButtonPanel);
            this.TitlePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.TitlePanel.Location = new System.Drawing.Point(0, 0);
            this.TitlePanel.Name = "TitlePanel";
            this.TitlePanel.Size = new System.Drawing.Size(792, 30);
            this.TitlePanel.TabIndex = 3;
            // 
            // TitleButtonPanel
            // 
            this.TitleButtonPanel.Controls.Add(this.BtnFrmClose);
            this.TitleButtonPanel.Controls.Add(this.BtnFrmMin);
            this.TitleButtonPanel.Controls.Add(this.BtnFrmMax);
            this.TitleButtonPanel.Dock = System.Windows.Forms.DockStyle.Right;
            this.TitleButtonPanel.Location = new System.Drawing.Point(654, 0);
            this.TitleButtonPanel.Name = "TitleButtonPanel";
            this.TitleButtonPanel.Size = new System.Drawing.Size(138, 30);
            this.TitleButtonPanel.TabIndex = 4;
            // 
            // TitleSubPanel
            // 
            this.TitleSubPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(111)))), ((int)(((byte)(198)))));
            this.TitleSubPanel.Controls.Add(this.LblProductName);
            this.TitleSubPanel.Controls.Add(this.lblUserName);
            this.TitleSubPanel.Controls.Add(this.pbTitleIcon);
            this.TitleSubPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.TitleSubPanel.Location = new System.Drawing.Point(0, 30);
            this.TitleSubPanel.Name = "TitleSubPanel";
            this.TitleSubPanel.Size = new System.Drawing.Size(792, 50);
            this.TitleSubPanel.TabIndex = 4;
            // 
            // pbTitleIcon
            // 
            this.pbTitleIcon.Image = global::EVTEZO.Client.App.UI.Properties.Resources.TitleIcon;
            this.pbTitleIcon.Location = new System.Drawing.Point(1, 1);
            this.pbTitleIcon.Name = "pbTitleIcon";
            this.pbTitleIcon.Padding = new System.Windows.Forms.Padding(15, 12, 15, 13);
            this.pbTitleIcon.Size = new System.Drawing.Size(48, 48);
            this.pbTitleIcon.TabIndex = 2;
            this.pbTitleIcon.TabStop = false;
            // 
            // BottomPanel
            // 
            this.BottomPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(246)))), ((int)(((byte)(246)))), ((int)(((byte)(246)))));
            this.BottomPanel.Controls.Add(this.LblBottomLastScan);
            this.BottomPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.BottomPanel.Location = new System.Drawing.Point(0, 530);
            this.BottomPanel.Name = "BottomPanel";
            this.BottomPanel.Size = new System.Drawing.Size(792, 30);
            this.BottomPanel.TabIndex = 5;
            this.BottomPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.BottomPanel_Paint);
            // 
            // LblBottomLastScan
            // 
            this.LblBottomLastScan.AutoSize = true;
            this.LblBottomLastScan.Location = new System.Drawing.Point(8, 8);
            this.LblBottomLastScan.Name = "LblBottomLastScan";
            this.LblBottomLastScan.Size = new System.Drawing.Size(10, 15);
            this.LblBottomLastScan.TabIndex = 0;
            this.LblBottomLastScan.Text = " ";
            // 
            // LeftMenuPanel
            // 
            this.LeftMenuPanel.Controls.Add(this.BtnLeftMenuSetting);
            this.LeftMenuPanel.Controls.Add(this.BtnLeftMenuApproval);
            this.LeftMenuPanel.Controls.Add(this.BtnLeftMenuReport);
            this.LeftMenuPanel.Controls.Add(this.BtnLeftMenuScan);
            this.LeftMenuPanel.Controls.Add(this.BtnCollapseMenu);
            this.LeftMenuPanel.Dock = System.Windows.Forms.DockStyle.Left;
            this.LeftMenuPanel.Location = new System.Drawing.Point(0, 80);
            this.LeftMenuPanel.Name = "LeftMenuPanel";
            this.LeftMenuPanel.Size = new System.Drawing.Size(186, 450);
            this.LeftMenuPanel.TabIndex = 7;
            this.LeftMenuPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.LeftMenuPanel_Paint);
            // 
            // ContentPanel
            // 
            this.ContentPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ContentPanel.Location = new System.Drawing.Point(151, 80);
            this.ContentPanel.Name = "ContentPanel";
            this.ContentPanel.Size = new System.Drawing.Size(641, 450);
            this.ContentPanel.TabIndex = 8;
            // 
            // BtnLeftMenuSetting
            // 
            this.BtnLeftMenuSetting.BackColor = System.Drawing.Color.White;
            this.BtnLeftMenuSetting.BackColorDown = System.Drawing.Color.FromArgb(((int)(((byte)(178)))), ((int)(((byte)(213)))), ((int)(((byte)(246)))));
            this.BtnLeftMenuSetting.BackColorHover = System.Drawing.Color.FromArgb(((int)(((byte)(219)))), ((int)(((byte)(235)))), ((int)(((byte)(251)))));
            this.BtnLeftMenuSetting.BackColorSelected = System.Drawing.Color.FromArgb(((int)(((byte)(178)))), ((int)(((byte)(213)))), ((int)(((byte)(246)))));
            this.BtnLeftMenuSetting.ContentPage = null;
            this.BtnLeftMenuSetting.ForeColor = System.Drawing.Color.Black;
            this.BtnLeftMenuSetting.Image = global::EVTEZO.Client.App.UI.Properties.Resources.MenuSetting;
            this.BtnLeftMenuSetting.Location = new System.Drawing.Point(0, 160);
            this.BtnLeftMenuSetting.Name = "BtnLeftMenuSetting";
            this.BtnLeftMenuSetting.Size = new System.Drawing.Size(185, 40);
            this.BtnLeftMenuSetting.TabIndex = 4;
            this.BtnLeftMenuSetting.Text = "설정";
            this.BtnLeftMenuSetting.UseVisualStyleBackColor = false;
            this.BtnLeftMenuSetting.Visible = false;
            this.BtnLeftMenuSetting.Click += new System.EventHandler(this.BtnLeftMenu_Click);
            // 
            // BtnLeftMenuApproval
            // 
            this.BtnLeftMenuApproval.BackColor = System.Drawing.Color.White;
            this.BtnLeftMenuApproval.BackColorDown = System.Drawing.Color.FromArgb(((int)(((byte)(178)))), ((int)(((byte)(213)))), ((int)(((byte)(246)))));
            this.BtnLeftMenuApproval.BackColorHover = System.Drawing.Color.FromArgb(((int)(((byte)(219)))), ((int)(((byte)(235)))), ((int)(((byte)(251)))));
            this.BtnLeftMenuApproval.BackColorSelected = System.Drawing.Color.FromArgb(((int)(((byte)(178)))), ((int)(((byte)(213)))), ((int)(((byte)(246)))));
            this.BtnLeftMenuApproval.ContentPage = null;
            this.BtnLeftMenuApproval.ForeColor = System.Drawing.Color.Black;
            this.BtnLeftMenuApproval.Image = global::EVTEZO.Client.App.UI.Properties.Resources.MenuApproval;
            this.BtnLeftMenuApproval.Location = new System.Drawing.Point(0, 120);
            this.BtnLeftMenuApproval.Name = "BtnLeftMenuApproval";
            this.BtnLeftMenuApproval.Size = new System.Drawing.Size(185, 40);
            this.BtnLeftMenuApproval.TabIndex = 3;
            this.BtnLeftMenuApproval.Text = "문서전환(DRM->AIP)";
            this.BtnLeftMenuApproval.UseVisualStyleBackColor = false;
            this.BtnLeftMenuApproval.Click += new System.EventHandler(this.BtnLeftMenu_Click);
            // 
            // BtnLeftMenuReport
            // 
            this.BtnLeftMenuReport.BackColor = System.Drawing.Color.White;
            this.BtnLeftMenuReport.BackColorDown = System.Drawing.Color.FromArgb(((int)(((byte)(178)))), ((int)(((byte)(213)))), ((int)(((byte)(246)))));
            this.BtnLeftMenuReport.BackColorHover = System.Drawing.Color.FromArgb(((int)(((byte)(219)))), ((int)(((byte)(235)))), ((int)(((byte)(251)))));
            this.BtnLeftMenuReport.BackColorSelected = System.Drawing.Color.FromArgb(((int)(((byte)(178)))), ((int)(((byte)(213)))), ((int)(((byte)(246)))));
            this.BtnLeftMenuReport.ContentPage = null;
            this.BtnLeftMenuReport.ForeColor = System.Drawing.Color.Black;
            this.BtnLeftMenuReport.Image = global::EVTEZO.Client.App.UI.Properties.Resources.MenuReport;
            this.BtnLeftMenuReport.Location = new System.Drawing.Point(0, 80);
            this.BtnLeftMenuReport.Name = "BtnLeftMenuReport";
            this.BtnLeftMenuReport.Size = new System.Drawing.Size(185, 40);
            this.BtnLeftMenuReport.TabIndex = 2;
            this.BtnLeftMenuReport.Text = "보고서";
            this.BtnLeftMenuReport.UseVisualStyleBackColor = false;
            this.BtnLeftMenuReport.Click += new System.EventHandler(this.BtnLeftMenu_Click);
            // 
            // BtnLeftMenuScan
            // 
            this.BtnLeftMenuScan.BackColor = System.Drawing.Color.White;
            this.BtnLeftMenuScan.BackColorDown = System.Drawing.Color.FromArgb(((int)(((byte)(178)))), ((int)(((byte)(213)))), ((int)(((byte)(246)))));
            this.BtnLeftMenuScan.BackColorHover = System.Drawing.Color.FromArgb(((int)(((byte)(219)))), ((int)(((byte)(235)))), ((int)(((byte)(251)))));
            this.BtnLeftMenuScan.BackColorSelected = System.Drawing.Color.FromArgb(((int)(((byte)(178)))), ((int)(((byte)(213)))), ((int)(((byte)(246)))));
            this.BtnLeftMenuScan.ContentPage = null;
            this.BtnLeftMenuScan.ForeColor = System.Drawing.Color.Black;
            this.BtnLeftMenuScan.Image = global::EVTEZO.Client.App.UI.Properties.Resources.MenuScan;
            this.BtnLeftMenuScan.Location = new System.Drawing.Point(0, 40);
            this.BtnLeftMenuScan.Name = "BtnLeftMenuScan";
            this.BtnLeftMenuScan.Size = new System.Drawing.Size(185, 40);
            this.BtnLeftMenuScan.TabIndex = 1;
            this.BtnLeftMenuScan.Text = "파일 검사";
            this.BtnLeftMenuScan.UseVisualStyleBackColor = false;
            this.BtnLeftMenuScan.Click += new System.EventHandler(this.BtnLeftMenu_Click);
            // 
            // BtnCollapseMenu
            // 
            this.BtnCollapseMenu.BackColor = System.Drawing.Color.White;
            this.BtnCollapseMenu.ButtonBackColorDown = System.Drawing.Color.FromArgb(((int)(((byte)(178)))), ((int)(((byte)(213)))), ((int)(((byte)(246)))));
            this.BtnCollapseMenu.ButtonBackColorHover = System.Drawing.Color.FromArgb(((int)(((byte)(219)))), ((int)(((byte)(235)))), ((int)(((byte)(251)))));
            this.BtnCollapseMenu.ForeColor = System.Drawing.Color.Black;
            this.BtnCollapseMenu.Location = new System.Drawing.Point(0, 0);
            this.BtnCollapseMenu.Name = "BtnCollapseMenu";
            this.BtnCollapseMenu.Size = new System.Drawing.Size(50, 40);
            this.BtnCollapseMenu.TabIndex = 0;
            this.BtnCollapseMenu.Text = "HamburgerButton";
            this.BtnCollapseMenu.UseVisualStyleBackColor = false;
            this.BtnCollapseMenu.Click += new System.EventHandler(this.BtnCollapseMenu_Click);
            // 
            // LblProductName
            // 
            this.LblProductName.AutoSize = true;
            this.LblProductName.Font = new System.Drawing.Font("Segoe UI", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.LblProductName.ForeColor = System.Drawing.Color.White;
            this.LblProductName.Location = new System.Drawing.Point(49, 5);
            this.LblProductName.Name = "LblProductName";
            this.LblProductName.Size = new System.Drawing.Size(358, 21);
            this.LblProductName.TabIndex = 4;
            this.LblProductName.Text = "Azure Information Protection Plus - Client Scanner";
            // 
            // lblUserName
            // 
            this.lblUserName.Enabled = false;
            this.lblUserName.ForeColor = System.Drawing.Color.White;
            this.lblUserName.Location = new System.Drawing.Point(49, 27);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Size = new System.Drawing.Size(351, 21);
            this.lblUserName.TabIndex = 3;
            // 
            // BtnFrmClose
            // 
            this.BtnFrmClose.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(111)))), ((int)(((byte)(198)))));
            this.BtnFrmClose.ButtonBackColorDown = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(112)))), ((int)(((byte)(122)))));
            this.BtnFrmClose.ButtonBackColorHover = System.Drawing.Color.FromArgb(((int)(((byte)(235)))), ((int)(((byte)(18)))), ((int)(((byte)(39)))));
            this.BtnFrmClose.ButtonBackColorNormal = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(111)))), ((int)(((byte)(198)))));
            this.BtnFrmClose.ForeColor = System.Drawing.Color.White;
            this.BtnFrmClose.Location = new System.Drawing.Point(94, 0);
            this.BtnFrmClose.Name = "BtnFrmClose";
            this.BtnFrmClose.Size = new System.Drawing.Size(46, 30);
            this.BtnFrmClose.TabIndex = 9;
            this.BtnFrmClose.Text = "BtnFrmClose";
            this.BtnFrmClose.UseVisualStyleBackColor = false;
            this.BtnFrmClose.Click += new System.EventHandler(this.BtnFrmClose_Click);
            // 
            // BtnFrmMin
            // 
            this.BtnFrmMin.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(111)))), ((int)(((byte)(198)))));
            this.BtnFrmMin.ButtonBackColorDown = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(89)))), ((int)(((byte)(158)))));
            this.BtnFrmMin.ButtonBackColorHover = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(140)))), ((int)(((byte)(209)))));
            this.BtnFrmMin.ButtonBackColorNormal = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(111)))), ((int)(((byte)(198)))));
            this.BtnFrmMin.ForeColor = System.Drawing.Color.White;
            this.BtnFrmMin.Location = new System.Drawing.Point(1, 0);
            this.BtnFrmMin.Name = "BtnFrmMin";
            this.BtnFrmMin.Size = new System.Drawing.Size(46, 30);
            this.BtnFrmMin.TabIndex = 7;
            this.BtnFrmMin.Text = "BtnFrmMin";
            this.BtnFrmMin.UseVisualStyleBackColor = false;
            this.BtnFrmMin.Click += new System.EventHandler(this.BtnFrmMin_Click);
            // 
            // BtnFrmMax
            // 
            this.BtnFrmMax.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(111)))), ((int)(((byte)(198)))));
            this.BtnFrmMax.ButtonBackColorDown = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(89)))), ((int)(((byte)(158)))));
            this.BtnFrmMax.ButtonBackColorHover = System.Drawing.Color.FromArgb(((int)(((byte)(51)))), ((int)(((byte)(140)))), ((int)(((byte)(209)))));
            this.BtnFrmMax.ButtonBackColorNormal = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(111)))), ((int)(((byte)(198)))));
            this.BtnFrmMax.ForeColor = System.Drawing.Color.White;
            this.BtnFrmMax.Location = new System.Drawing.Point(47, 0);
            this.BtnFrmMax.Name = "BtnFrmMax";
            this.BtnFrmMax.Size = new System.Drawing.Size(46, 30);
            this.BtnFrmMax.TabIndex = 8;
            this.BtnFrmMax.Text = "BtnFrmMax";
            this.BtnFrmMax.UseVisualStyleBackColor = false;
            this.BtnFrmMax.Click += new System.EventHandler(this.BtnFrmMax_Click);
            // 
            // MainForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(792, 560);
            this.ControlBox = false;
            this.Controls.Add(this.ContentPanel);
            this.Controls.Add(this.LeftMenuPanel);
            this.Controls.Add(this.BottomPanel);
            this.Controls.Add(this.TitleSubPanel);
            this.Controls.Add(this.TitlePanel);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Segoe UI", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ForeColor = System.Drawing.Color.Black;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(792, 560);
            this.Name = "MainForm";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Azure Information Protection Plus";
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.TitlePanel.ResumeLayout(false);
            this.TitleButtonPanel.ResumeLayout(false);
            this.TitleSubPanel.ResumeLayout(false);
            this.TitleSubPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbTitleIcon)).EndInit();
            this.BottomPanel.ResumeLayout(false);
            this.BottomPanel.PerformLayout();
            this.LeftMenuPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
