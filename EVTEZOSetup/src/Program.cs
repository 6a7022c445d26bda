/*
 * Entry point of the setup executable. It first hooks AssemblyResolve so that libraries embedded
 * as manifest resources are loaded from memory when the runtime cannot find them on disk. A first
 * argument of exactly "/s" runs a silent install without UI; if that throws, the package is
 * forcibly removed instead. Any other command line starts the Windows Forms wizard in MainForm.
 * Exceptions escaping either path are shown in a message box with their stack trace. AssemblyGuid
 * exposes the GUID attribute of the entry assembly.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace EVTEZOSetup
{
    static class Program
    {
        /// <summary>
        /// Reads only the first GuidAttribute on the entry assembly itself, not inherited ones. It
        /// returns an empty string when none is declared.
        /// </summary>
        internal static string AssemblyGuid
        {
            get
            {
                object[] attributes =
                    Assembly.GetEntryAssembly().GetCustomAttributes(
                        typeof (GuidAttribute), false);
                if (attributes.Length == 0)
                {
                    return String.Empty;
                }
                return ((GuidAttribute)attributes[0]).Value;
            }
        }


        [STAThread]
        static void Main(string[] args)
        {
            // Attached before any other work so that later uses of types from the embedded
            // libraries can be satisfied by AssemblyResolve.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(AssemblyResolve);

            try
            {
                // The match is exact and case-sensitive: "/S" or "-s" fall through to the
                // interactive UI.
                if (args.Length > 0 && args[0].Equals("/s"))
                {
                    SetupProcess setupProcess = new SetupProcess(null, false);
                    // Any exception from StartProcess triggers forced removal. The exception
                    // itself is dropped, so a silent run reports nothing to the user.
                    try
                    {
                        // 설치가 실패하면
                        setupProcess.StartProcess();
                    }
                    catch
                    {
                        // 패키지 강제 제거
                        setupProcess.UninstallForce();
                    }
                }
                else
                {
                    Application.EnableVisualStyles();
                    // Must run before the first window is created, which is why it comes ahead of
                    // Application.Run.
                    Application.SetCompatibleTextRenderingDefault(false);
                    Application.Run(new MainForm());
                }
            }

            catch (Exception err)
            {
                // Catches failures from both modes, including errors thrown by UninstallForce in
                // silent mode.
                MessageBox.Show(err.Message + "\r\n" + err.StackTrace, "Error");
            }
        }

        /// <summary>
        /// 리소스에 설치된 라이브러리를 실제 설치 파일로 구성
        /// </summary>
        private static Assembly AssemblyResolve(object sender, ResolveEventArgs args)
        {
            string resolveName = new AssemblyName(args.Name).Name + ".dll";

            Assembly assembly = Assembly.GetExecutingAssembly();
            // Suffix match, case-insensitive, first hit wins. A resource such as
            // "Setup.Libs.Foo.Bar.dll" matches "Foo.Bar.dll", but so would "X.MyFoo.Bar.dll" if it
            // came first.
            string resourceName = assembly.GetManifestResourceNames().FirstOrDefault(x => x.EndsWith(resolveName, StringComparison.InvariantCultureIgnoreCase));

            if (!string.IsNullOrEmpty(resourceName))
            {
                using (Stream resourceStream = assembly.GetManifestResourceStream(resourceName))
                {
                    byte[] assemblyData = new byte[resourceStream.Length];
                    // Reads the whole resource in one call and casts its length to int, so the
                    // resource is loaded from memory rather than from a file.
                    resourceStream.Read(assemblyData, 0, Convert.ToInt32(resourceStream.Length));
                    return Assembly.Load(assemblyData);
                }
            }
            // Returning null tells the runtime this handler has no match, so the original load
            // failure stands.
            return null;
        }
    }
}
