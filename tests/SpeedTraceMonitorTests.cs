using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using ProjectStorage;
using SpeedTraceMonitor;
using velnotec.SpeedTrace.Migration.TraceOutputV1_1;
using Xunit;

// The trace server (009) with the collector stand-in, serving the stand-in traced process
// (stubs/collector/tracedproc), which prints what it receives and records.
[Collection("TracePipe")]
public class SpeedTraceMonitorTests
{
    const string TracedName = "tracedproc";
    /// <summary>
    /// Global memory size, which is added into each segment size checked in the ANSWER lines.
    /// </summary>
    const long GlobalMemory = 65536;
    /// <summary>
    /// Milliseconds allowed for most waits and exits.
    /// </summary>
    const int Wait = 3000;

    /// <summary>
    /// One trace server in its own application domain: the server's state is static, and a
    /// stopped server stays stopped.
    /// </summary>
    public class ServerHost : MarshalByRefObject
    {
        /// <summary>
        /// Filled by the server callbacks and read by tests across the domain boundary, so every
        /// access locks the list.
        /// </summary>
        readonly List<string> events = new List<string>();

        /// <summary>
        /// Sets the static ApplicationData the server reads. Calling it after Start affects
        /// processes launched later, which the refused-allocation test relies on.
        /// </summary>
        public void Configure(string processName, long traceBufferLimit)
        {
            ProjectDocument document = new ProjectDocument();
            ProjectTargetComputerTargetProcess process = document.Project.TargetComputer[0].TargetProcess[0];
            process.Name = processName;
            process.TraceBuffer = new ProjectTargetComputerTargetProcessTraceBuffer();
            process.TraceBuffer.Limit = traceBufferLimit;
            process.Advanced.GlobalMemorySize = GlobalMemory;
            TracePipeServer.ApplicationData = document;
        }

        public bool Start()
        {
            // The first callback records "pid State" on each state change and the second records
            // "error text". Tests match both forms by prefix.
            return TracePipeServer.StartServer(
                traced => Add(traced.ProcessId + " " + traced.State),
                (traced, text) => Add("error " + text));
        }

        void Add(string text) { lock (events) events.Add(text); }

        /// <summary>
        /// Polls every 20 ms for an event starting with text, and returns false once the time is
        /// used up.
        /// </summary>
        public bool WaitFor(string text, int milliseconds)
        {
            for (int waited = 0; waited < milliseconds; waited += 20)
            {
                lock (events)
                    if (events.Any(e => e.StartsWith(text)))
                        return true;
                Thread.Sleep(20);
            }
            return false;
        }

        public string[] Events() { lock (events) return events.ToArray(); }

        TraceProcess Traced(uint pid) { return TracePipeServer.FindTraceProcess(pid); }

        public bool StartRecording(uint pid) { return Traced(pid).StartRecording(); }
        public bool StopRecording(uint pid) { return Traced(pid).StopRecording(false); }
        public string State(uint pid) { return Traced(pid).State.ToString(); }

        public uint[] ReadTraceValues(uint pid)
        {
            bool check = true;
            uint[] items = null;
            // Returns null when the read reports failure, so a failure stays distinct from an
            // empty result.
            return Traced(pid).ReadTraceValues(ref check, 1000, ref items) ? items : null;
        }

        public string[] ReadMethodInfos()
        {
            bool check = true;
            TraceProcess.MethodInfo[] items = null;
            if (!TraceProcess.ReadMethodInfos(ref check, 1000, ref items))
                return null;
            return items.Select(m => m.MethodId + " " + m.MethodName).ToArray();
        }

        public string[] ReadDebugTexts()
        {
            bool check = true;
            string[] items = null;
            return TraceProcess.ReadDebugTexts(ref check, 1000, ref items) ? items : null;
        }

        /// <summary>Stops the server and tells whether both of its threads ended.</summary>
        public bool Stop()
        {
            // Reads the server's ReadPipeThread and ReadSharedMemoryThread fields to check that
            // both threads have ended.
            TracePipeServer.StopServer();
            Func<string, Thread> thread = name => TestWindows.Field<Thread>(typeof(TracePipeServer), name);
            return !thread("ReadPipeThread").IsAlive && !thread("ReadSharedMemoryThread").IsAlive;
        }
    }

    /// <summary>
    /// Fills in the size of the data library's shared structure, which is part of every segment
    /// size checked below.
    /// </summary>
    [DllImport("velnotec.SpeedTrace.Data.dll")]
    static extern bool GetStructureSize(ref uint size);

    /// <summary>A started server in a new domain, the traced processes it served, and their cleanup.</summary>
    sealed class Session : IDisposable
    {
        readonly AppDomain domain;
        public readonly ServerHost Host;
        readonly List<Process> processes = new List<Process>();
        bool stopped;

        public Session(bool configured, long traceBufferLimit = 60000)
        {
            // Copying the current setup lets the new domain load this test assembly and its
            // references.
            domain = AppDomain.CreateDomain("TraceServer", null, AppDomain.CurrentDomain.SetupInformation);
            // Host is a proxy, so each of its calls runs inside the server's domain.
            Host = (ServerHost)domain.CreateInstanceAndUnwrap(typeof(ServerHost).Assembly.FullName, typeof(ServerHost).FullName);
            if (configured)
                Host.Configure(TracedName, traceBufferLimit);
            // Every session starts the server, including an unconfigured one.
            Assert.True(Host.Start());
        }

        public Process Launch()
        {
            var info = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, TracedName))
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            Process process = Process.Start(info);
            processes.Add(process);
            return process;
        }

        /// <summary>Ends a traced process by closing its input and returns what it printed.</summary>
        public static string[] End(Process process)
        {
            // Output is read to the end before WaitForExit, so a full output pipe cannot block the
            // exit.
            process.StandardInput.Close();
            string output = process.StandardOutput.ReadToEnd();
            Assert.True(process.WaitForExit(Wait));
            return output.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public bool Stop()
        {
            stopped = true;
            return Host.Stop();
        }

        public void Dispose()
        {
            // Skips a second stop when the test has already stopped the server.
            if (!stopped)
                Stop();
            foreach (Process process in processes)
            {
                if (!process.HasExited)
                    process.Kill();
                process.WaitForExit(Wait);
                // Removes the segments a process left in /dev/shm, matched by process name and id.
                foreach (string shm in Directory.GetFiles("/dev/shm", "ShMem" + TracedName + process.Id + "_*"))
                    File.Delete(shm);
            }
            // Unloading discards the server's static state, so the next session starts fresh.
            AppDomain.Unload(domain);
        }
    }

    static string[] Lines(string[] output, string tag)
    {
        // Keeps the lines that start with the tag and a space, and strips that prefix.
        return output.Where(l => l.StartsWith(tag + " ")).Select(l => l.Substring(tag.Length + 1)).ToArray();
    }

    [Fact]
    public void StartServerGivesAConfiguredProcessItsSharedMemoryAndConfig()
    {
        using (var session = new Session(true))
        {
            Process traced = session.Launch();
            Assert.True(session.Host.WaitFor(traced.Id + " Attached", Wait));
            string[] output = Session.End(traced);

            uint structureSize = 0;
            GetStructureSize(ref structureSize);
            // The first process served gets segment _0, sized as the structure size plus the
            // 60000-byte buffer plus global memory.
            Assert.Contains("ANSWER ShMem" + TracedName + traced.Id + "_0," + (structureSize + 60000 + GlobalMemory), output);
            // The config lines come straight after the answer line.
            Assert.StartsWith("CONFIG CareForProcessName", output[1]);
            Assert.Contains("ProcessName " + TracedName, output);
            Assert.Contains("BufferLen 60000", output);
            Assert.True(session.Host.WaitFor(traced.Id + " Detached", Wait));
        }
    }

    [Fact]
    public void AProcessIsToldToSkipWhenNothingIsConfigured()
    {
        using (var session = new Session(false))
        {
            Process traced = session.Launch();
            string[] output = Session.End(traced);

            // Without a configuration the process gets only the skip answer and no event is
            // recorded.
            Assert.Equal(new[] { "ANSWER SKIP" }, output);
            Assert.Empty(session.Host.Events());
        }
    }

    [Fact]
    public void StartAndStopRecordingMoveTheCollectorState()
    {
        using (var session = new Session(true))
        {
            Process traced = session.Launch();
            uint pid = (uint)traced.Id;
            Assert.True(session.Host.WaitFor(pid + " Attached", Wait));

            Assert.True(session.Host.StartRecording(pid));
            // The Recording state arrives through an event, while StopRecording returns with the
            // state already Stopped.
            Assert.True(session.Host.WaitFor(pid + " Recording", Wait));
            Assert.True(session.Host.StopRecording(pid));
            Assert.Equal("Stopped", session.Host.State(pid));
            Session.End(traced);
        }
    }

    [Fact]
    public void ReadsReturnWhatTheTracedProcessRecorded()
    {
        using (var session = new Session(true))
        {
            Process traced = session.Launch();
            uint pid = (uint)traced.Id;
            Assert.True(session.Host.WaitFor(pid + " Attached", Wait));
            Assert.True(session.Host.StartRecording(pid));
            Assert.True(session.Host.StopRecording(pid));

            uint[] values = session.Host.ReadTraceValues(pid);
            string[] methods = session.Host.ReadMethodInfos();
            string[] debugTexts = session.Host.ReadDebugTexts();
            string[] output = Session.End(traced);

            Assert.Equal(Lines(output, "TRACE").Select(uint.Parse).ToArray(), values);
            Assert.Equal(70, values.Length);
            Assert.Equal(Lines(output, "METHOD"), methods);
            Assert.Equal(new[] { "recording started", "Fib(4) = 3", "recording stopped" }, debugTexts);
        }
    }

    [Fact]
    public void StopServerEndsTheThreadsAndFreesTheSharedMemory()
    {
        using (var session = new Session(true))
        {
            Process traced = session.Launch();
            Assert.True(session.Host.WaitFor(traced.Id + " Attached", Wait));

            Assert.True(session.Stop());
            Assert.Empty(Directory.GetFiles("/dev/shm", "ShMem" + TracedName + traced.Id + "_*"));
            Assert.True(traced.WaitForExit(Wait));
        }
    }

    // Error paths: the server goes on serving the next traced process.

    [Fact]
    public void AProcessThatVanishesIsDetachedAndTheNextOneIsServed()
    {
        using (var session = new Session(true))
        {
            Process first = session.Launch();
            Assert.True(session.Host.WaitFor(first.Id + " Attached", Wait));
            first.Kill();

            // the server gives a process that is gone 5 seconds before it counts as detached
            Assert.True(session.Host.WaitFor(first.Id + " Detached", 10000));
            Process second = session.Launch();
            Assert.True(session.Host.WaitFor(second.Id + " Attached", Wait));
            // The second process gets segment _1, so the index counts processes served by this
            // server.
            Assert.Contains("ANSWER ShMem" + TracedName + second.Id + "_1,", string.Join("\n", Session.End(second)));
        }
    }

    /// <summary>
    /// libc socket calls used to open a bare connection to the server's pipe.
    /// </summary>
    [DllImport("libc")] static extern int socket(int domain, int type, int protocol);
    [DllImport("libc")] static extern int connect(int socket, byte[] address, int length);
    [DllImport("libc")] static extern int close(int socket);

    [Fact]
    public void AConnectionThatSendsNothingIsDroppedAndTheNextProcessIsServed()
    {
        using (var session = new Session(true))
        {
            Process first = session.Launch();
            Assert.True(session.Host.WaitFor(first.Id + " Attached", Wait));
            Session.End(first);
            Assert.True(session.Host.WaitFor(first.Id + " Detached", Wait));

            // the server's pipe (the collector stand-in's abstract Unix socket): connect, then close
            byte[] address = new byte[] { 1, 0, 0 }.Concat(System.Text.Encoding.ASCII.GetBytes(@"\\.\pipe\ipTraceRS")).ToArray();
            // An AF_UNIX stream socket, with 1, 1 and 0 as Linux defines them.
            int pipe = socket(1, 1, 0);
            Assert.Equal(0, connect(pipe, address, address.Length));
            // Closes without sending anything, which is the empty connection under test.
            close(pipe);

            Process second = session.Launch();
            Assert.True(session.Host.WaitFor(second.Id + " Attached", Wait));
            Assert.Contains("ANSWER ShMem" + TracedName + second.Id + "_1,", string.Join("\n", Session.End(second)));
            // The dropped connection produces no error event.
            Assert.DoesNotContain(session.Host.Events(), e => e.StartsWith("error"));
        }
    }

    [Fact]
    public void ARefusedAllocationIsReportedAndTheNextProcessIsServed()
    {
        uint structureSize = 0;
        GetStructureSize(ref structureSize);
        // a trace buffer of 4 GB: the total size wraps around to 0 bytes
        using (var session = new Session(true, (1L << 32) - structureSize - GlobalMemory))
        {
            Process first = session.Launch();
            Assert.True(session.Host.WaitFor("error Out of memory", Wait));
            // The refused process gets an answer with no segment name.
            Assert.Equal(new[] { "ANSWER " }, Session.End(first));

            // The new limit applies to the next process without restarting the server.
            session.Host.Configure(TracedName, 60000);
            Process second = session.Launch();
            Assert.True(session.Host.WaitFor(second.Id + " Attached", Wait));
            Session.End(second);
        }
    }
}
