using System;
using System.Windows.Forms;

namespace Shell
{
    /// The shell's start: runs the main window.
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
