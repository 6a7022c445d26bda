/*
 * Launches the program or file named by the first command-line argument.
 */
using System.Diagnostics;

namespace EVTEZO.Client.App.Launcher {
    class Program {
        static void Main(string[] args) {
            // Throws IndexOutOfRangeException when started with no arguments.
            Process.Start(args[0]);
        }
    }
}
