using System.Diagnostics;

namespace Terminate
{
    class Program
    {
        static void Terminate(string processName)
        {
            // The name excludes ".exe"; if nothing matches, nothing is closed.
            var processes = Process.GetProcessesByName(processName);

            foreach (var process in processes)
            {
                // An attempt to close gracefully, if fails the user should deal with it manually.
                process.CloseMainWindow();
            }
        }

        static void Main(string[] args)
        {
            // Requires one argument; with none, args[0] throws.
            Terminate(args[0]);
        }
    }
}
