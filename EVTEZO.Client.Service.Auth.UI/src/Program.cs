/*
 * Starts the sign-in window, allowing only one copy at a time through a named mutex built from the
 * assembly's GUID attribute.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Reflection;
using System.Runtime.InteropServices;

namespace EVTEZO.Client.Service.Auth.UI
{
    static class Program
    {
        /// <summary>
        /// Returns the entry assembly's GuidAttribute value, or an empty string if it has none, in
        /// which case the mutex name is just "_AuthUI".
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
        internal static IStringResource Strings { get; } = StringResourceFactory.GetStringResource();

        /// <summary>
        /// 해당 응용 프로그램의 주 진입점입니다.
        /// </summary>
        [STAThread]
        static void Main()
        {
            string mutexId = AssemblyGuid + "_AuthUI";
            // Only the process that creates the mutex shows the form; a second launch skips
            // Application.Run and exits without output.
            using (var mutex = new Mutex(true, mutexId, out bool createdNew))
            {
                if (createdNew)
                {
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    Application.Run(new AuthForm());
                }
            }
        }
    }
}
