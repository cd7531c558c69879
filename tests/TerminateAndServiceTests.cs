/*
 * Runs two programs as a user would and checks their effects. First, the non-public static Main of
 * Terminate.Program is loaded by reflection and given the name of a running child process, which
 * must then exit. Second, a service is started under mono-service, stopped with SIGTERM, and its
 * counter log and event log files are checked.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

public class TerminateAndServiceTests
{
    static readonly string Bin = Path.GetDirectoryName(typeof(TerminateAndServiceTests).Assembly.Location);

    [Fact]
    public void TerminateClosesTheProcessesOfTheGivenName()
    {
        // The name ends with this process's id modulo 100000, e.g. id 123456 gives stterm23456, so
        // concurrent test runs usually choose different names.
        string name = "stterm" + Process.GetCurrentProcess().Id % 100000;
        string exe = Path.Combine(Path.GetTempPath(), name);
        // The copy of sleep makes the child's process name equal to that name.
        File.Copy("/bin/sleep", exe, true);
        var child = Process.Start(exe, "300");
        try
        {
            // Gives the child time to start before Terminate looks it up.
            Thread.Sleep(300);
            var main = System.Reflection.Assembly.Load("Terminate").GetType("Terminate.Program").GetMethod("Main", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            main.Invoke(null, new object[] { new[] { name } });
            Assert.True(child.WaitForExit(5000));
        }
        finally
        {
            // Kills the child if Terminate left it running, so it does not linger for 300 seconds.
            if (!child.HasExited) child.Kill();
            File.Delete(exe);
        }
    }

    [Fact]
    public void ServiceUnderTheServiceHostLogsACounterEverySecondAndItsStartAndStop()
    {
        string dir = Path.Combine(Path.GetTempPath(), "stsrvc1_" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        var psi = new ProcessStartInfo("mono-service", "-l:" + dir + "/lock -d:" + dir + " " + Path.Combine(Bin, "stsrvc1.exe")) { UseShellExecute = false };
        psi.EnvironmentVariables["MONO_EVENTLOG_TYPE"] = "local:" + dir + "/events";
        psi.EnvironmentVariables.Remove("MONO_IOMAP");
        Process.Start(psi).WaitForExit(10000);
        // On Linux the backslashes stay inside one file name, placed in dir.
        string log = Path.Combine(dir, "c:\\tmp\\st_srvc1.log");
        Thread.Sleep(3500);
        int pid = int.Parse(File.ReadAllText(Path.Combine(dir, "lock")).Trim());
        Process.Start("kill", "-TERM " + pid).WaitForExit();
        // Polls for up to 5 s (50 × 100 ms) until the lock file is gone, the sign that the service
        // has stopped.
        for (int i = 0; i < 50 && File.Exists(Path.Combine(dir, "lock")); i++) Thread.Sleep(100);

        // The file name holds backslashes, which MONO_IOMAP in this process would turn into folders.
        var cat = new ProcessStartInfo("cat", "'" + log + "'") { UseShellExecute = false, RedirectStandardOutput = true };
        string[] lines = Process.Start(cat).StandardOutput.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        // About 3.5 s of one-second ticks gives roughly three lines; the range leaves slack for
        // timing.
        Assert.InRange(lines.Length, 2, 5);
        for (int i = 0; i < lines.Length; i++)
            Assert.Equal("timerHdl: count = " + (i + 1), lines[i]);
        string events = string.Join("\n", Array.ConvertAll(Directory.GetFiles(Path.Combine(dir, "events", "DoDyLog"), "*.log"), File.ReadAllText));
        Assert.Contains("st_srvc1 started", events);
        Assert.Contains("st_srvc1 stopped", events);
        Process.Start("rm", "-rf " + dir).WaitForExit();
    }
}
