/*
 * Chooses the uninstaller's mode from the command line. With no arguments the process runs as a
 * Windows service. Otherwise the arguments are scanned into flags, and only a token carrying the
 * entry assembly's GUID, or a task switch, unlocks any work. Anything else ends in an
 * access-denied message. The flags then lead to one of four paths: removing the reboot task and
 * the program's own files, removing services, showing the MainForm window, or a silent
 * UninstallProcess run.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Windows.Forms;
using System.ServiceProcess;
using System.Runtime.InteropServices;
using Microsoft.Win32;

using System.Configuration.Install;


namespace Uninstall
{
    static class Program
    {
        /// <summary>
        /// Assembly Guid
        /// </summary>
        internal static string AssemblyGuid
        {
            get
            {
                var attributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(GuidAttribute), false);

                if (attributes.Length == 0)
                {
                    return string.Empty;
                }

                return ((GuidAttribute)attributes[0]).Value;
            }
        }

        [STAThread]
        private static void Main(string[] args)
        {
            // Service
            if (args.Length == 0)
            {
                ServiceBase[] ServicesToRun = new ServiceBase[] { WindowsService.Instance };
                // ServiceBase.Run blocks until the service stops, so the return after it ends the
                // process.
                ServiceBase.Run(ServicesToRun);

                return;
            }

            if (args.Length != 0)
            {
                // Only the first argument is checked for /force, and it is rejected before any
                // other argument is looked at.
                if (args[0].Equals("/force"))
                {
                    MessageBox.Show(StringResourceFactory.GetStringResource().ERROR_ACCESS_DENIED, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                bool isInteractive = false;
                bool withRestartExplorer = false;
                bool isRemoveTask = false;
                bool existsMandatory = false;
                bool isRemoveSvcTask = false;

                // Arguments are compared ordinally and case-sensitively. A later match overwrites
                // an earlier one, so "/u:G /s:G" ends up silent. Unknown arguments are ignored,
                // and /f alone sets no mandatory flag, so it leads to the access-denied message.
                args.ToList().ForEach(arg =>
                {

                    if (arg.Equals("/u:" + AssemblyGuid))
                    {
                        existsMandatory = true;
                        isInteractive = true;
                        return;
                    }
                    else if (arg.Equals("/s:" + AssemblyGuid))
                    {
                        existsMandatory = true;
                        isInteractive = false;
                        return;
                    }
                    else if (arg.Equals("/f"))
                    {
                        withRestartExplorer = true;
                        return;
                    }
                    else if (arg.Equals("/rmtask"))
                    {
                        existsMandatory = true;
                        isRemoveTask = true;
                        return;
                    }
                    else if (arg.Equals("/rmsvc"))
                    {
                        existsMandatory = true;
                        isRemoveSvcTask = true;
                        return;
                    }
                });

                // The checks run in a fixed priority whatever the argument order: /rmtask over
                // /rmsvc, over interactive, over silent.
                if (existsMandatory)
                {
                    
                    if (isRemoveTask)
                    {
                        UninstallProcess uninstallProcess = new UninstallProcess(null, false);
                        uninstallProcess.UnregisterRebootDelete();
                        uninstallProcess.DeleteSelf();
                        uninstallProcess.DeleteCurrentExe(3);

                        return;
                    }
                    else if (isRemoveSvcTask)
                    {
                        UninstallProcess uninstallProcess = new UninstallProcess(null, false);
                        uninstallProcess.UninstallServices();

                        return;
                    }
                    else if (isInteractive)
                    {
                        // Both settings must be made before the first window is created, since
                        // SetCompatibleTextRenderingDefault throws once a control exists.
                        Application.EnableVisualStyles();
                        Application.SetCompatibleTextRenderingDefault(false);
                        Application.Run(new MainForm(true));
                    }
                    else
                    {
                        // The second argument is true unless /f was given.
                        UninstallProcess uninstallProcess = new UninstallProcess(null, !withRestartExplorer);
                        uninstallProcess.StartProcess();
                    }
                } else
                {
                    MessageBox.Show(StringResourceFactory.GetStringResource().ERROR_ACCESS_DENIED, "ERROR", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
    }
}
