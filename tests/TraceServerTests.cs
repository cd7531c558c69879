using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Serialization;
using App.Udp;
using ProjectStorage;
using velnotec.ipTrace.RemoteObject;
using velnotec.SpeedTrace.Migration.TraceOutputV1_1;
using Xunit;

// The trace server program (009, velnotec.SpeedTrace.Server.exe) started as a child process in a
// folder with its own ports.ini, driven over UDP as the Shell drives it, serving the stand-in traced
// process (stubs/collector/tracedproc). The collector's pipe has one fixed name, so the tests that
// open it run in one collection.
[Collection("TracePipe")]
public class TraceServerTests
{
    const string Config = "trace.xpt";
    const int Wait = 3000;

    sealed class Server : IDisposable
    {
        readonly string folder = Path.Combine(Path.GetTempPath(), "traceserver" + Guid.NewGuid().ToString("N"));
        readonly Process server;
        readonly List<Process> traced = new List<Process>();
        readonly IPEndPoint serverEndPoint;
        public readonly UdpMessenger Client;
        public readonly List<UDP_RSState> States = new List<UDP_RSState>();
        public readonly ManualResetEvent Down = new ManualResetEvent(false);

        public Server()
        {
            int clientPort = FreePort(), serverPort = FreePort();
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "ports.ini"), "ClientPort " + clientPort + "\nServerPort " + serverPort + "\n");
            serverEndPoint = new IPEndPoint(IPAddress.Loopback, serverPort);
            Client = new UdpMessenger(clientPort);
            Client.AddAllowedEndPoint(serverEndPoint);
            Client.RegisterHandler(typeof(UDP_RSState), (m, e) => { lock (States) States.Add((UDP_RSState)e.ReceivedObject); });
            Client.RegisterHandler(typeof(string[]), (m, e) => { if (((string[])e.ReceivedObject)[0] == Msg.s_SrvDown) Down.Set(); });
            Client.StartReceiving();
            server = Process.Start(new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "velnotec.SpeedTrace.Server.exe") + "\"")
            {
                UseShellExecute = false,
                WorkingDirectory = folder,
            });
            object answer = null;
            for (int tries = 0; tries < 20 && answer == null; tries++)
                Client.SendAndWait(serverEndPoint, new[] { Msg.s_YouThere }, out answer, 500);
            Assert.Equal(Msg.s_YeahImHere, answer);
        }

        static int FreePort()
        {
            using (var u = new UdpClient(0)) return ((IPEndPoint)u.Client.LocalEndPoint).Port;
        }

        public object Send(object message)
        {
            object answer;
            Assert.True(Client.SendAndWait(serverEndPoint, message, out answer, Wait));
            return answer;
        }

        public object Command(string command, string config = Config, uint block = 0)
        {
            return Send(new[] { command, config, block.ToString() });
        }

        /// <summary>Hands the server a project that traces the stand-in, as the Shell's project node does.</summary>
        public void Configure()
        {
            ProjectDocument document = new ProjectDocument();
            ProjectTargetComputerTargetProcess process = document.Project.TargetComputer[0].TargetProcess[0];
            process.Name = "tracedproc";
            process.TraceBuffer = new ProjectTargetComputerTargetProcessTraceBuffer();
            process.TraceBuffer.Limit = 60000;
            process.Advanced.GlobalMemorySize = 65536;
            StringWriter xml = new StringWriter();
            new XmlSerializer(typeof(Project)).Serialize(xml, document.Project);
            Assert.Equal(Msg.s_ConfigRequest, Command(Msg.s_Configname));
            Assert.Equal(Msg.s_ConfigOK, Send(new StringClass { content = xml.ToString() }));
        }

        public Process Launch()
        {
            Process process = Process.Start(new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "tracedproc"))
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            });
            traced.Add(process);
            return process;
        }

        public bool WaitForState(Process process, Msg.EnumState state, int milliseconds)
        {
            for (int waited = 0; waited < milliseconds; waited += 20)
            {
                lock (States)
                    if (States.Any(s => s.ProcessID == process.Id && s.RemoteServerState == state))
                        return true;
                Thread.Sleep(20);
            }
            return false;
        }

        /// <summary>The transfer after a stop: counts, then the blocks of each kind until the last.</summary>
        public Recording Transfer()
        {
            var lines = (UDP_LinesAndBlockSize)Command(Msg.s_FetchAmountOfLines);
            var recording = new Recording
            {
                Counter = (UDP_TraceBufferCounter)Command(Msg.s_TraceLength),
                Memory = (UDP_MemoryInfo)Command(Msg.s_MemoryInfo),
            };
            var methods = new List<TraceOutputMethod>();
            var words = new List<uint>();
            var debug = new List<string>();
            UDP_MethodData methodData;
            uint block = 0;
            do
            {
                methodData = (UDP_MethodData)Command(Msg.s_FetchMethodInfo, Config, block++);
                foreach (string line in methodData.SendMessage.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
                    methods.Add(new TraceOutputMethod { ID = long.Parse(line.Split(' ')[0]), Name = line.Substring(line.IndexOf(' ') + 1) });
            } while (!methodData.Last);
            UDP_TraceData traceData;
            block = 0;
            do
            {
                traceData = (UDP_TraceData)Command(Msg.s_FetchTraceData, Config, block++);
                words.AddRange(traceData.TraceData);
            } while (!traceData.Last);
            UDP_DebugData debugData;
            block = 0;
            do
            {
                debugData = (UDP_DebugData)Command(Msg.s_FetchDebug, Config, block++);
                debug.AddRange(debugData.DebugLines);
            } while (!debugData.Last);

            Assert.Equal(new uint[] { (uint)methods.Count, (uint)words.Count, (uint)debug.Count },
                new[] { lines.NMethodInfoLines, lines.NTraceDataLines, lines.NDebugLines });
            recording.Methods = methods.ToArray();
            recording.Words = words.ToArray();
            recording.DebugLines = debug.ToArray();
            return recording;
        }

        public void Dispose()
        {
            try
            {
                if (!server.HasExited)
                {
                    object answer;
                    Client.SendAndWait(serverEndPoint, new[] { Msg.s_SelfTermination }, out answer, Wait);
                    if (!server.WaitForExit(15000))
                        server.Kill();
                }
            }
            finally
            {
                Client.Close();
                foreach (Process process in traced)
                {
                    if (!process.HasExited)
                        process.Kill();
                    process.WaitForExit(Wait);
                    foreach (string shm in Directory.GetFiles("/dev/shm", "ShMemtracedproc" + process.Id + "_*"))
                        File.Delete(shm);
                }
                Directory.Delete(folder, true);
            }
        }

        public bool Exited(int milliseconds) { return server.WaitForExit(milliseconds); }
    }

    /// <summary>What a transfer hands on: the pieces of a trace output.</summary>
    sealed class Recording
    {
        public TraceOutputMethod[] Methods;
        public uint[] Words;
        public string[] DebugLines;
        public UDP_TraceBufferCounter Counter;
        public UDP_MemoryInfo Memory;
    }

    static string[] Lines(string[] output, string tag)
    {
        return output.Where(l => l.StartsWith(tag + " ")).Select(l => l.Substring(tag.Length + 1)).ToArray();
    }

    static string[] End(Process process)
    {
        process.StandardInput.Close();
        string output = process.StandardOutput.ReadToEnd();
        Assert.True(process.WaitForExit(Wait));
        return output.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
    }

    [Fact]
    public void TheServerServesAWholeSessionOfATracedProcess()
    {
        using (var server = new Server())
        {
            server.Configure();
            Process traced = server.Launch();
            Assert.True(server.WaitForState(traced, Msg.EnumState.Attached, Wait));
            var state = (UDP_RSState)server.Command(Msg.s_RequestState);
            Assert.Equal(new object[] { Msg.EnumState.Attached, "tracedproc", (uint)traced.Id, Msg.EnumConfigActivity.Active },
                new object[] { state.RemoteServerState, state.ProcessName, state.ProcessID, state.ConfigActivity });

            Assert.Null(((UDP_RSState)server.Command(Msg.s_Start)).Message);
            Assert.True(server.WaitForState(traced, Msg.EnumState.Recording, Wait));
            Assert.Equal(Msg.EnumState.Stopped, ((UDP_RSState)server.Command(Msg.s_Stop)).RemoteServerState);
            Recording recording = server.Transfer();
            string[] printed = End(traced);

            Assert.Equal(Lines(printed, "METHOD"), recording.Methods.Select(m => m.ID + " " + m.Name));
            Assert.Equal(Lines(printed, "TRACE").Select(uint.Parse), recording.Words);
            Assert.Equal(new object[] { (uint)recording.Words.Length, (uint)recording.Words.Length, (uint)Stopwatch.Frequency, (uint)traced.Id },
                new object[] { recording.Counter.LastTraceIndex, recording.Counter.TraceEndIndex, recording.Memory.ClockSpeed, recording.Memory.ProcessID });
            Assert.Equal(Lines(printed, "DEBUG"), recording.DebugLines);
            Assert.True(server.WaitForState(traced, Msg.EnumState.Detached, 10000));

            Assert.IsType<UDP_Ack>(server.Send(new[] { Msg.s_SelfTermination }));
            Assert.True(server.Down.WaitOne(15000));
            Assert.True(server.Exited(Wait));
        }
    }

    // Error paths: a command for another project than the one the server holds; a traced process
    // that exits while recording is reported detached and takes no start, and what it recorded
    // still transfers.
    [Fact]
    public void CommandsForUnknownProjectsAndTracedProcessesThatExitAreAnswered()
    {
        using (var server = new Server())
        {
            Assert.IsType<UDP_FileNotFound>(server.Command(Msg.s_RequestState));
            server.Configure();
            Assert.IsType<UDP_FileNotFound>(server.Command(Msg.s_Start, "other.xpt"));

            Process traced = server.Launch();
            Assert.True(server.WaitForState(traced, Msg.EnumState.Attached, Wait));
            server.Command(Msg.s_Start);
            Assert.True(server.WaitForState(traced, Msg.EnumState.Recording, Wait));
            traced.Kill();
            // a process that is gone counts as detached after 5 seconds
            Assert.True(server.WaitForState(traced, Msg.EnumState.Detached, 10000));
            var start = (UDP_RSState)server.Command(Msg.s_Start);
            Assert.Equal(new object[] { Msg.EnumState.Detached, "Start failed" }, new object[] { start.RemoteServerState, start.Message });
            // ten calls: an enter of 4 words and an exit of 3 each
            Assert.Equal(70, server.Transfer().Words.Length);
        }
    }
}
