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

        public Server()
        {
            int clientPort = FreePort(), serverPort = FreePort();
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "ports.ini"), "ClientPort " + clientPort + "\nServerPort " + serverPort + "\n");
            serverEndPoint = new IPEndPoint(IPAddress.Loopback, serverPort);
            Client = new UdpMessenger(clientPort);
            Client.AddAllowedEndPoint(serverEndPoint);
            Client.RegisterHandler(typeof(UDP_RSState), (m, e) => { lock (States) States.Add((UDP_RSState)e.ReceivedObject); });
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
    }

    // Error paths: a command for another project than the one the server holds; a traced process
    // that exits while recording is reported detached and takes no start, and what it recorded
    // is still counted for the transfer; the next configuration waits for the next process.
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
            Assert.Equal(70u, ((UDP_LinesAndBlockSize)server.Command(Msg.s_FetchAmountOfLines)).NTraceDataLines);
            // a new configuration waits for a new process
            server.Configure();
            Assert.Equal(Msg.EnumState.NotStarted, ((UDP_RSState)server.Command(Msg.s_RequestState)).RemoteServerState);
            Process second = server.Launch();
            Assert.True(server.WaitForState(second, Msg.EnumState.Attached, Wait));
        }
    }
}
