using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration.Install;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;
using EVTEZO.Client.Service.Watchdog;

namespace EVTEZO.Client.Service.Watchdog
{
    /// <summary>
    /// <see cref="https://www.codeproject.com/articles/13140/Create-a-Windows-Service-to-Manage-a-Program"/>를 참고하여 작성함.
    /// </summary>
    internal class Program
    {
        /// <summary>
        /// Reads the GuidAttribute of the entry assembly, or an empty string when it has none. The
        /// watchdog builds per-process mutex names from this value.
        /// </summary>
        internal static string AssemblyGuid
        {
            get
            {
                object[] attributes = Assembly.GetEntryAssembly().GetCustomAttributes(typeof(System.Runtime.InteropServices.GuidAttribute), false);
                return attributes.Length == 0 ? string.Empty : ((System.Runtime.InteropServices.GuidAttribute)attributes[0]).Value;
            }
        }

        /// <summary>
        /// With no arguments the process runs under the service control manager. Exactly one
        /// argument selects install, uninstall or console mode, compared case-insensitively. Any
        /// other input prints usage.
        /// </summary>
        private static void Main(string[] args)
        {
            // Hooked before any other type loads, so dependencies packed as embedded resources can
            // be found when the service types first touch them.
            AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolve;

            if (args.Length == 0)
            {
                ServiceBase.Run(WindowsService.Instance);
            }
            else if (args.Length == 1 && args[0].ToUpper(CultureInfo.InvariantCulture) == "/INSTALL")
            {
                // Installs only when no service with this name exists, compared
                // case-insensitively. Otherwise it prints a message and changes nothing.
                if (!ServiceController.GetServices().Where(s => s.ServiceName.Equals(WindowsService.Instance.ServiceName, StringComparison.InvariantCultureIgnoreCase)).Any())
                {
                    // Removes any leftover event log and event source with the service's name
                    // before the installer runs, so registering the source during install does not
                    // clash with them.
                    if (EventLog.Exists(WindowsService.Instance.ServiceName))
                    {
                        EventLog.Delete(WindowsService.Instance.ServiceName);
                    }

                    if (EventLog.SourceExists(WindowsService.Instance.ServiceName))
                    {
                        EventLog.DeleteEventSource(WindowsService.Instance.ServiceName);
                    }

                    using (TransactedInstaller transactedInstaller = new TransactedInstaller())
                    {
                        using (WindowsServiceInstaller serviceInstaller = new WindowsServiceInstaller())
                        {
                            transactedInstaller.Installers.Add(serviceInstaller);

                            // The installer needs the path of the executable it registers. Without
                            // /assemblypath it would register the wrong image.
                            string[] cmdline = { "/assemblypath=" + Assembly.GetExecutingAssembly().Location };
                            serviceInstaller.Context = new InstallContext(null, cmdline);
                            // A fresh state dictionary is passed, so the install is not tied to
                            // any earlier install state.
                            serviceInstaller.Install(new Hashtable());

                            using (ServiceController sc = new ServiceController(WindowsService.Instance.ServiceName))
                            {
                                // Starts the service right after install instead of waiting for
                                // the next boot.
                                sc.Start();
                            }
                        }
                    }
                }
                else
                {
                    Console.WriteLine("The specified service already exists.");
                }
            }
            else if (args.Length == 1 && args[0].ToUpper(CultureInfo.InvariantCulture) == "/UNINSTALL")
            {
                IEnumerable<ServiceController> services = ServiceController.GetServices().Where(s => s.ServiceName.Equals(WindowsService.Instance.ServiceName, StringComparison.InvariantCultureIgnoreCase));
                if (services.Any())
                {
                    // Only the first match is used. Service names are unique, so there is at most
                    // one.
                    using (ServiceController sc = services.First())
                    {
                        // Stops a running service first and waits up to 10 seconds. The delete
                        // continues even if the wait times out.
                        if (sc.Status == ServiceControllerStatus.Running)
                        {
                            sc.Stop();
                            try
                            {
                                sc.WaitForStatus(ServiceControllerStatus.Stopped, new TimeSpan(0, 0, 10));
                            }
                            catch (System.ServiceProcess.TimeoutException)
                            {
                            }
                        }

                        // Deletion is done by sc.exe rather than by the installer. The call blocks
                        // until sc.exe exits.
                        Process process = Process.Start(new ProcessStartInfo
                        {
                            FileName = "sc.exe",
                            Arguments = "delete " + WindowsService.Instance.ServiceName,
                            WorkingDirectory = Environment.SystemDirectory,
                            UseShellExecute = true,
                        });
                        process.WaitForExit();
                        process.Close();
                    }
                }
                else
                {
                    Console.WriteLine("The specified service does not exist as an installed service");
                }
            }
            else if (args.Length == 1 && args[0].ToUpper(CultureInfo.InvariantCulture) == "/CONSOLE")
            {
                // Console mode runs the same start and stop path as the service. It stops when
                // Enter is pressed.
                WindowsService.Instance.StartService();
                Console.ReadLine();
                WindowsService.Instance.StopService();
            }
            else
            {
                string exeName = Assembly.GetExecutingAssembly().GetName().Name;
                Console.WriteLine();
                Console.WriteLine("Install Service :");
                Console.WriteLine("\t" + exeName + ".exe /install");
                Console.WriteLine();
                Console.WriteLine("Uninstall Service :");
                Console.WriteLine("\t" + exeName + ".exe /uninstall");
                Console.WriteLine();
                Console.WriteLine("Run in console mode :");
                Console.WriteLine("\t" + exeName + ".exe /console");
            }
        }

        private static Assembly AssemblyResolve(object sender, ResolveEventArgs args)
        {
            string resolveName = new AssemblyName(args.Name).Name + ".dll";
            Assembly assembly = Assembly.GetExecutingAssembly();
            string resourceName = assembly.GetManifestResourceNames().FirstOrDefault(x => x.EndsWith(resolveName, StringComparison.InvariantCultureIgnoreCase));
            if (!string.IsNullOrEmpty(resourceName))
            {
                using (var stream = assembly.GetManifestResourceStream(resourceName))
                {
                    byte[] buffer = new byte[stream.Length];
                    // Reads the whole resource in one call into a buffer sized to the stream
                    // length.
                    stream.Read(buffer, 0, buffer.Length);
                    return Assembly.Load(buffer);
                }
            }
            return null;
        }
    }
}
