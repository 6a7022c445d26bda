/*
 * Runs the tray icon process. A per-session named mutex lets only one instance run; that instance
 * shows a NotifyIcon with open, update and exit menu items and runs a message loop with no main
 * form. Opening the UI either activates a running UI process or starts a new one. Checking for
 * updates calls a local service over WCF and reports the outcome through FrmNotification toasts.
 */
using EVTEZO.Client.Common;
using EVTEZO.Client.Common.Interface;
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Threading;
using System.Windows.Forms;

namespace EVTEZO.Client.App.Tray
{
    static class Program
    {
        internal static IStringResource Strings { get; } = StringResourceFactory.GetStringResource();
        internal static ILogger Logger { get; } = EVTEZO.Client.Common.Logger.Instance;
        private const string _uiProcessName = "EVTEZO.Client.App.UI";

        /// <summary>
        /// Reads the GuidAttribute of the entry assembly; without one it returns an empty string,
        /// and the mutex name then starts with "_TRAY_".
        /// </summary>
        internal static string AssemblyGuid
        {
            get
            {
                object[] attributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(GuidAttribute), false);
                if (attributes.Length > 0)
                {
                    return ((GuidAttribute)attributes[0]).Value;
                }
                return string.Empty;
            }
        }

        [STAThread]
        static void Main()
        {
            int sessionId = Process.GetCurrentProcess().SessionId;
            // Adding the session ID makes the lock per Windows session, so each logged-on user can
            // run one tray.
            string mutexName = string.Format("{0}_TRAY_{1}", AssemblyGuid, sessionId);

            // Requested as already owned; if another instance holds this name, isNewMutex is false
            // and Main returns without showing anything.
            Mutex mutex = new Mutex(true, mutexName, out bool isNewMutex);
            try
            {
                if (isNewMutex)
                {
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    using (var noti = new NotifyIcon())
                    {
                        noti.Text = Strings.TRAY_TOOLTIP_TEXT;
                        noti.Icon = Tray.Resources.Icons.AppIcon;
                        noti.DoubleClick += OpenUI;
                        noti.MouseClick += Noti_MouseClick;
                        noti.ContextMenuStrip = new ContextMenuStrip();
                        var menus = noti.ContextMenuStrip.Items;

                        menus.Add(Strings.TRAY_MENU_OPEN, null, OpenUI).Font = new Font(System.Drawing.FontFamily.GenericSansSerif, 12f, System.Drawing.FontStyle.Bold);
                        menus.Add(Strings.TRAY_MENU_CHECK_FOR_UPDATE, null, CheckForUpdate);
                        menus.Add(Strings.TRAY_MENU_EXIT, null, Exit_Clicked);
                        noti.Visible = true;
                        // Runs the message loop with no form, so the process keeps going until
                        // Exit_Clicked ends it.
                        Application.Run();
                    }
                }
            }
            finally
            {
                if (mutex != null) { mutex.Dispose(); }
            }
        }

        /// <summary>
        /// An async void event handler, so every failure, from reading configuration to the service
        /// call, is caught here, logged and shown as an error toast.
        /// </summary>
        private static async void CheckForUpdate(object sender, EventArgs e)
        {
            try
            {
                Configuration config = Configuration.GetInstance(null);
                // Connects to the AppCommand endpoint on localhost at the configured port,
                // requests a policy update, and closes the channel before the factory is disposed.
                using (ChannelFactory<IAppServiceHost> factory = new ChannelFactory<IAppServiceHost>(
                        new NetTcpBinding(),
                        new EndpointAddress(string.Format("net.tcp://localhost:{0}/AppCommand", config.AppCommandServiceHostPort))))
                {
                    IAppServiceHost client = factory.CreateChannel();
                    await client.UpdatePolicyAsync();
                    ((ICommunicationObject)client).Close();
                }

                ShowMessage("정책을 업데이트 했습니다.");
            }
            catch (Exception ex)
            {
                ShowMessage("정책을 업데이트 하는 도중 오류가 발생했습니다.");
                Logger.Error(ex);
            }
        }

        private static void ShowMessage(string message)
        {
            // The constructor shows the form and starts its animation, so nothing else needs this
            // reference.
            FrmNotification form = new FrmNotification(message);
        }

        private static void OpenUI(object sender, EventArgs e)
        {
            try
            {
                // If several UI processes are running, only the first one found is activated.
                Process[] uiProcesses = Process.GetProcessesByName(_uiProcessName);

                if(uiProcesses.Length > 0)
                {
                    NativeMethods.ShowWindow(uiProcesses[0].MainWindowHandle, NativeMethods.SW_SHOWNORMAL);
                    NativeMethods.SetForegroundWindow(uiProcesses[0].MainWindowHandle);
                }
                else
                {
                    // Starts the UI executable from this program's base directory with fixed scan
                    // arguments.
                    ProcessStartInfo startInfo = new ProcessStartInfo
                    {
                        FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EVTEZO.Client.App.UI.exe"),
                        WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                        UseShellExecute = true,
                        WindowStyle = ProcessWindowStyle.Normal,
                        Arguments = "/menu:scan /type:fast"
                    };
                    Process.Start(startInfo).Dispose();
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }
        }

        private static void Exit_Clicked(Object sender, EventArgs e)
        {
            // Quit without further ado.
            Environment.Exit(0);
        }

        static void Noti_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // NotifyIcon opens its context menu only on a right click; this calls its
                // non-public ShowContextMenu through reflection so a left click opens it too.
                var mi = typeof(NotifyIcon).GetMethod("ShowContextMenu", BindingFlags.NonPublic | BindingFlags.Instance);
                mi.Invoke(sender, null);
            }
        }
    }
}
