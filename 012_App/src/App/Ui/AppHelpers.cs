using System;
using System.IO;
using System.Windows.Forms;

namespace App.Ui
{
    /// <summary>
    /// The memory a trace load may use.
    /// </summary>
    public class TraceClock
    {
        /// <summary>
        /// available physical memory in bytes
        /// </summary>
        public static double A()
        {
            return SystemMemory.GetAvailableMemory();
        }
    }

    /// <summary>
    /// Turns a tick count at a tick frequency into a time.
    /// </summary>
    public class TimeFormatter
    {
        /// <summary>
        /// the time in nanoseconds
        /// </summary>
        public static double A(long ticks, long frequency)
        {
            return ticks * (1000000000.0 / frequency);
        }

        /// <summary>
        /// the time as text in the unit that suits it best: 1500000 ns give "1.50 ms"
        /// </summary>
        public static string a(long ticks, long frequency)
        {
            double ns = A(ticks, frequency);
            double abs = Math.Abs(ns);
            if (abs >= 1000000000.0)
                return (ns / 1000000000.0).ToString("N2") + " s";
            if (abs >= 1000000.0)
                return (ns / 1000000.0).ToString("N2") + " ms";
            if (abs >= 1000.0)
                return (ns / 1000.0).ToString("N2") + " µs";
            return ns.ToString("N0") + " ns";
        }
    }

    /// <summary>
    /// Folders of the analyzer (compare 008 StoragePaths).
    /// </summary>
    public class AppPaths
    {
        /// <summary>
        /// the user's folder for the analyzer's settings
        /// </summary>
        public static string a()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SpeedTrace");
        }

        /// <summary>
        /// the program's folder, where the shipped defaults are
        /// </summary>
        public static string A()
        {
            return Path.GetDirectoryName(typeof(AppPaths).Assembly.Location);
        }
    }

    /// <summary>
    /// Shows an error message to the user.
    /// </summary>
    public class ErrorReporter
    {
        public static void A(string message)
        {
            MessageBox.Show(message, "Trace Analyzer", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
