/*
 * Shows a borderless sign-in window that checks the typed email and password, exchanges them for
 * an access token from Azure AD through MSAL's username/password flow, and records the outcome in
 * a result object. A click on the login button, or Enter in either text box, runs BtnLogin_Click,
 * which builds the public client from the shared configuration and stores success or failure in
 * _authResult. The MSAL token cache is loaded from and saved to an encrypted file by the two cache
 * callbacks, which share one lock. WndProc and CreateParams give the window its one-pixel border
 * and make it draggable, and on closing the form writes the serialized result to standard output.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Security;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;

using Microsoft.Identity.Client;

using EVTEZO.Client.Common;
using EVTEZO.Client.Common.Interface.DataContracts;
using EVTEZO.Client.Service.Auth.UI.Lib;

namespace EVTEZO.Client.Service.Auth.UI
{
    public partial class AuthForm : Form
    {
        readonly ILogger _logger = Common.Logger.Instance;
        readonly Common.Configuration _configuration;
        
        /// <summary>
        /// Backs IsActive; WndProc reads it during non-client painting to pick the border colour.
        /// </summary>
        private volatile bool _isActive;
        /// <summary>
        /// Serializes the cache file read in BeforeAccessNotification against the write in
        /// AfterAccessNotification.
        /// </summary>
        private readonly object _lock = new object();
        /// <summary>
        /// Starts as a default result, so AuthForm_FormClosing always has something to serialize;
        /// BtnLogin_Click replaces it on success, or when an exception reaches its outer catch.
        /// </summary>
        private AuthResult _authResult = new AuthResult();

        /// <summary>
        /// The cache file sits under the machine-wide ProgramData folder, so every Windows user on
        /// the machine resolves the same path.
        /// </summary>
        private readonly string _tokenCachePath = Path.Combine(Environment.GetEnvironmentVariable("ProgramData"), @"Landatix\EVTEZO\mip_data\tokenCache.dat");

        /// <summary>
        /// Matches SetControlPropertyThreadSafe's signature so the method can re-invoke itself on
        /// the control's owning thread.
        /// </summary>
        private delegate void SetControlPropertyThreadSafeDelegate(Control control, string propertyName, object propertyValue);

        public Color BorderColor { get; set; }
        public Color ActiveBorderColor { get; set; }
        public bool IsActive
        {
            get => _isActive;
            set => _isActive = value;
        }
        /// <summary>
        /// The colour WndProc draws on WM_NCPAINT: ActiveBorderColor while IsActive is true,
        /// otherwise BorderColor.
        /// </summary>
        public Color CurrentBorderColor => _isActive ? ActiveBorderColor : BorderColor;

        /// <summary>
        /// The palette colours are set before InitializeComponent, and SetLocalizationText must
        /// come after it because it writes to controls that InitializeComponent creates.
        /// </summary>
        public AuthForm()
        {
            _logger.DisableConsoleTarget();

            _configuration = Common.Configuration.GetInstance();

            BorderColor = Common.UI.Palette.FORM_BORDER_DEFAULT;
            ActiveBorderColor = Common.UI.Palette.FORM_BORDER_INACTIVE;

            InitializeComponent();
            SetLocalizationText();

            // The title panel is a child control, so the form's hit-test handling never sees its
            // clicks; DragMoveForm lets it move the window instead.
            TitlePanel.MouseMove += DragMoveForm;
            
            CenterToScreen();

            tbUserId.Focus();
        }

        /// <summary>
        /// Replaces the designer's fixed text with the culture-chosen strings in Program.Strings.
        /// </summary>
        private void SetLocalizationText()
        {
            this.Text = Program.Strings.MAIN_FORM_TEXT;
            this.lblTitle.Text = Program.Strings.MAIN_FORM_TITLE;
            this.lblGuideMsg.Text = Program.Strings.MAIN_GUIDE_MSG;

            // Reading Handle creates the text box's window if needed; EM_SETCUEBANNER then sets
            // placeholder text that shows while the box is empty.
            NativeMethods.SendMessage(tbUserId.Handle, (int)NativeMethods.PlaceholderMsg.EM_SETCUEBANNER, (IntPtr)0, Program.Strings.MAIN_USERID);
            NativeMethods.SendMessage(tbUserPassword.Handle, (int)NativeMethods.PlaceholderMsg.EM_SETCUEBANNER, (IntPtr)0, Program.Strings.MAIN_PASSWORD);

            this.btnLogin.Text = Program.Strings.BUTTON_SIGN_IN;
        }

        /// <summary>
        /// Paints the custom border and reworks hit testing, so the frameless window can be dragged
        /// by its background but not maximized by a double-click.
        /// </summary>
        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
        protected override void WndProc(ref Message m)
        {
            bool FlagDontOverride = false;

            if (m.Msg == (int)NativeMethods.WindowsMessage.WM_NCPAINT)
            {
                IntPtr hDC = NativeMethods.GetWindowDC(m.HWnd);
                // The window DC covers the whole window; for a form 367 pixels wide the rectangle
                // spans x 0 to 366, so its right edge lands on the last pixel.
                using (Graphics g = Graphics.FromHdc(hDC))
                using (Pen p = new Pen(CurrentBorderColor))
                    g.DrawRectangle(p, new Rectangle(0, 0, this.Width - 1, this.Height - 1));

                NativeMethods.ReleaseDC(m.HWnd, hDC);

                // Skipping base.WndProc for WM_NCPAINT keeps the default frame painting from
                // drawing over the custom border.
                FlagDontOverride = true;
            }

            if (FlagDontOverride == false)
            {
                switch (m.Msg)
                {
                    // Base processing runs first so the result reflects the real hit test; only a
                    // hit on the form's own client area becomes HTCAPTION, which makes the system
                    // drag the window, while child controls still get their own clicks.
                    case (int)NativeMethods.WindowsMessage.WM_NCHITTEST:
                        base.WndProc(ref m);
                        if ((int)m.Result == NativeMethods.HTCLIENT)
                            m.Result = (IntPtr)NativeMethods.HTCAPTION;
                        break;
                    // Swallowing the double-click on what the system now treats as caption stops
                    // it from maximizing or restoring the window.
                    case (int)NativeMethods.WindowsMessage.WM_NCLBUTTONDBLCLK:
                        m.Result = IntPtr.Zero;
                        break;
                    default:
                        base.WndProc(ref m);
                        break;
                }
            }
        }

        /// <summary>
        /// Drops the sunken client edge and adds a thin border style; in the designer the
        /// parameters stay unchanged.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                const int WS_EX_CLIENTEDGE = 0x00000200;
                const int WS_BORDER = 0x00800000;

                if (this.DesignMode) return base.CreateParams;

                CreateParams cp = base.CreateParams;
                cp.ExStyle &= (~WS_EX_CLIENTEDGE);
                cp.Style |= WS_BORDER;

                return cp;
            }
        }

        /// <summary>
        /// Releasing capture and sending a caption left-button-down hands the drag to the system's
        /// own move loop, so the window follows the mouse until the button is released; only the
        /// left button starts it.
        /// </summary>
        protected void DragMoveForm(object sender, MouseEventArgs e)
        {
            if (e != null && e.Button == MouseButtons.Left)
            {
                NativeMethods.ReleaseCapture();
                NativeMethods.SendMessage(this.Handle, (int)NativeMethods.WindowsMessage.WM_NCLBUTTONDOWN, (int)NativeMethods.HitTest.HTCAPTION, 0);
            }
        }


        /// <summary>
        /// Draws only a one-pixel top line in PANEL_BORDER_DEFAULT; the other three edges use
        /// ButtonBorderStyle.None.
        /// </summary>
        private void BottomPanel_Paint(object sender, PaintEventArgs e)
        {
            ControlPaint.DrawBorder(
                e.Graphics,
                this.BottomPanel.ClientRectangle,
                Color.Empty, 1, ButtonBorderStyle.None,
                Common.UI.Palette.PANEL_BORDER_DEFAULT, 1, ButtonBorderStyle.Solid,
                Color.Empty, 1, ButtonBorderStyle.None,
                Color.Empty, 1, ButtonBorderStyle.None);
        }

        /// <summary>
        /// Looks up processes named after the executing assembly and minimizes the first one that
        /// has a main window, then stops.
        /// </summary>
        private void BtnFrmMin_Click(object sender, EventArgs e)
        {
            Process[] procs = Process.GetProcessesByName(Assembly.GetExecutingAssembly().GetName().Name);

            foreach (Process proc in procs)
            {
                if (proc.MainWindowHandle != IntPtr.Zero)
                {
                    NativeMethods.ShowWindow(proc.MainWindowHandle, NativeMethods.WindowState.SW_SHOWMINIMIZED);
                    return;
                }
            }
        }

        private void BtnFrmMax_Click(object sender, EventArgs e)
        {
            WindowState = (this.WindowState == FormWindowState.Maximized) ? FormWindowState.Normal : FormWindowState.Maximized;
        }

        private void BtnFrmClose_Click(object sender, EventArgs e)
        {
            Environment.Exit(0);
        }

        private void AuthForm_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Off the owning thread, Invoke re-enters this method there, where InvokeRequired is false
        /// and the property is set by reflection; for example ("Cursor", Cursors.WaitCursor)
        /// assigns this.Cursor.
        /// </summary>
        private void SetControlPropertyThreadSafe(Control control, string propertyName, object propertyValue)
        {
            if (control.InvokeRequired)
            {
                control.Invoke(new SetControlPropertyThreadSafeDelegate(SetControlPropertyThreadSafe), new object[] { control, propertyName, propertyValue });
            }
            else
            {
                control.GetType().InvokeMember(propertyName, BindingFlags.SetProperty, null, control, new object[] { propertyValue }, System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Checks the email first and the password second, stopping at the first failure with a
        /// message and focus on that box.
        /// </summary>
        private void BtnLogin_Click(object sender, EventArgs e)
        {
            if (IsEmailType(tbUserId.Text) == false)
            {
                lblError.Text = Program.Strings.ERROR_ID;
                tbUserId.Focus();
                return;
            }

            // A password made only of spaces is refused here.
            if (string.IsNullOrWhiteSpace(tbUserPassword.Text))
            {
                lblError.Text = Program.Strings.ERROR_PASSWORD;
                tbUserPassword.Focus();
                return;
            }

            lblError.Text = string.Empty;

            // The token request below blocks the UI thread, so the wait cursor is the only busy
            // signal until it is reset after both catch levels.
            SetControlPropertyThreadSafe(this, "Cursor", Cursors.WaitCursor);

            try
            {
                try
                {
                    // Each click builds a new public client from the tenant, client ID and
                    // redirect URI in the shared configuration, with sign-in limited to that
                    // tenant.
                    var pca = PublicClientApplicationBuilder.CreateWithApplicationOptions(new PublicClientApplicationOptions
                    {
                        AzureCloudInstance = AzureCloudInstance.AzurePublic,
                        AadAuthorityAudience = AadAuthorityAudience.AzureAdMyOrg,
                        TenantId = _configuration.AADTenantId,
                        ClientId = _configuration.AADClientId,
                        RedirectUri = _configuration.AADRedirectUri
                    }).Build();

                    // Hooks the file-backed cache in before the request, so cached accounts are
                    // loaded and new tokens are saved.
                    pca.UserTokenCache.SetBeforeAccess(BeforeAccessNotification);
                    pca.UserTokenCache.SetAfterAccess(AfterAccessNotification);

                    // Copies the password text one character at a time into the SecureString that
                    // the username/password call takes.
                    var ssPw = new SecureString();
                    tbUserPassword.Text.ToList().ForEach(ssPw.AppendChar);

                    // The permission scope required for the application  
                    string[] scopes = { $"api://{_configuration.AADClientId}/EVTEZO.LoginUser" };

                    AuthenticationResult aResult = pca.AcquireTokenByUsernamePassword(scopes, tbUserId.Text, ssPw).ExecuteAsync().GetAwaiter().GetResult();

                    _authResult = new AuthResult()
                    {
                        Result = true,
                        UserName = aResult.Account.Username,
                        Message = "",
                        AccessToken = aResult.AccessToken
                    };
                }
                catch (System.Net.Http.HttpRequestException)
                {
                    // A network failure only shows a message; _authResult keeps its previous value
                    // and the form stays open for another try.
                    lblError.Text = Program.Strings.ERROR_CONNECT;
                }
                catch (MsalUiRequiredException ex) when (ex.Message.Contains("AADSTS65001"))
                {
                    // 최초 로그인 시 Azure Portal 권한 부여 요청에 대한 사용자 동의 요청 : 삭제 금지
                    throw;
                }
                catch (MsalServiceException)
                {
                    // 이후 동일 에러 메시지 발생 시 Service Exception으로 에러메시지 노출 : 삭제 금지
                    throw;
                }
                catch (MsalClientException)
                {
                    // A client-side MSAL error likewise only shows a message and leaves
                    // _authResult unchanged.
                    lblError.Text = Program.Strings.ERROR_AUTH;
                }
            }
            catch (Exception ex)
            {
                // Reached by the rethrown AADSTS65001 consent error, by any other
                // MsalServiceException and by any exception the inner catches don't handle; the
                // message is recorded, but lblError stays empty and the form stays open.
                _authResult = new AuthResult()
                {
                    Result = false,
                    UserName = "",
                    Message = ex.Message,
                    AccessToken = ""
                };
            }

            // Runs on every path, because the outer catch takes all exceptions.
            SetControlPropertyThreadSafe(this, "Cursor", Cursors.Arrow);

            // Only a successful sign-in closes the form.
            if (_authResult.Result) Close();
        }

        /// <summary>
        /// Writes only when MSAL reports that the cache changed, creating the folder on the first
        /// save and overwriting the whole file with the encrypted serialized cache.
        /// </summary>
        void AfterAccessNotification(TokenCacheNotificationArgs args)
        {
            if (args.HasStateChanged)
            {
                using (var encryptor = EncryptorFactory.CreateDpapi())
                {
                    lock (_lock)
                    {
                        if (Directory.Exists(Path.GetDirectoryName(_tokenCachePath)) == false)
                        {
                            Directory.CreateDirectory(Path.GetDirectoryName(_tokenCachePath));
                        }
                        File.WriteAllBytes(_tokenCachePath, encryptor.Encrypt(args.TokenCache.SerializeMsalV3()));
                    }
                }
            }
        }

        /// <summary>
        /// Runs before each cache access: an existing file is decrypted and merged into the
        /// in-memory cache, since shouldClearExistingCache is false, and a missing file leaves the
        /// cache as it is.
        /// </summary>
        void BeforeAccessNotification(TokenCacheNotificationArgs args)
        {
            using (var encryptor = EncryptorFactory.CreateDpapi())
            {
                lock (_lock)
                {
                    if (File.Exists(_tokenCachePath))
                    {
                        args.TokenCache.DeserializeMsalV3(encryptor.Decrypt(File.ReadAllBytes(_tokenCachePath)), shouldClearExistingCache: false);
                    }
                }
            }
        }

        private bool IsEmailType(string value)
        {
            const string emailRx = @"^[^@\s]+@[^@\s]+\.[^@\s]+$";

            try
            {
                return Regex.IsMatch(value, emailRx, RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
            }
            catch (RegexMatchTimeoutException)
            {
                return false;
            }
        }

        /// <summary>
        /// Enter submits through PerformClick, so the same validation runs as for a mouse click.
        /// </summary>
        private void TbUserId_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                this.btnLogin.PerformClick();
            }
        }

        private void TbUserPassword_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                this.btnLogin.PerformClick();
            }
        }

        /// <summary>
        /// Falls back to a fresh default result if _authResult is null, and writes the serialized
        /// result to standard output.
        /// </summary>
        private void AuthForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            Console.Write((_authResult ?? new AuthResult()).Serialize());
        }
    }
}
