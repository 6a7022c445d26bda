using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace EVTEZO.Client.App.UI.Launcher
{
    /// <summary>
    /// Explorer's right-click menu runs this as: "PATH" "/menu:NAME" [/timeout MS]. It starts
    /// EVTEZO.Client.App.UI.exe beside it as "/menu:NAME" "PATH", the order the UI reads, and waits
    /// at most MS milliseconds for it.
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            var timeout = 0;
            var timeoutIndex = Array.IndexOf(args, "/timeout");
            if (timeoutIndex >= 0 && timeoutIndex + 1 < args.Length)
            {
                int.TryParse(args[timeoutIndex + 1], out timeout);
            }

            var uiPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "EVTEZO.Client.App.UI.exe");
            using (var process = Process.Start(uiPath, $"\"{args[1]}\" \"{args[0]}\""))
            {
                process.WaitForExit(timeout);
            }
        }
    }
}
