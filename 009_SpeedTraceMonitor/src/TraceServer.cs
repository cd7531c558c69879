using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using App.Udp;
using ProjectStorage;
using velnotec.ipTrace.RemoteObject;
using velnotec.SpeedTrace.Migration.TraceOutputV1_1;

namespace SpeedTraceMonitor
{
	/// <summary>
	/// The trace server program, velnotec.SpeedTrace.Server.exe, which the Shell starts: it holds the
	/// named mutex the Shell watches, serves the Shell's commands over UDP and the traced processes
	/// through the TracePipeServer.
	/// A command is a string array: the Msg command, then the project's config name, then an
	/// argument (the block index of a fetch). Replies are a Msg string or one of the UDP_ payloads;
	/// a command naming another project than the one the server holds gets UDP_FileNotFound.
	/// </summary>
	public class TraceServer
	{
		/// <summary>Lines of method infos or debug texts in one transfer block.</summary>
		private const uint BlockSize = 50;
		/// <summary>Trace values in one transfer block; it must fit in one UDP datagram.</summary>
		private const uint TraceBlockSize = 8192;

		private static int clientPort = 10000;
		private static int serverPort = 20000;
		private static UdpMessenger messenger;
		private static IPEndPoint clientEndPoint;
		private static ManualResetEvent terminate = new ManualResetEvent(false);
		private static object commandLock = new object();

		/// <summary>The config name of the project in TracePipeServer.ApplicationData.</summary>
		private static string configName;
		/// <summary>The config name announced by s_Configname whose configuration is awaited.</summary>
		private static string requestedConfigName;
		/// <summary>The traced process last reported by the TracePipeServer, until a configuration follows its detach.</summary>
		private static TraceProcess traced;

		// the data of the last recording, read at s_FetchAmountOfLines
		private static TraceProcess.MethodInfo[] methods;
		private static uint[] traceValues;
		private static string[] debugLines;

		#region Main
		/// <summary>
		/// Starts the server with the ports of ports.ini in the working directory and serves until
		/// s_SelfTermination.
		/// </summary>
		/// <returns>0 after a termination, 1 if the server is already running or can't start.</returns>
		public static int Main(string[] args)
		{
			ReadPorts();
			bool createdNew;
			Mutex mutex = new Mutex(true, string.Format("SpeedTrace.Server.{0}", serverPort), out createdNew);
			if ( ! createdNew )
				return 1;

			// The pipe first: a second server, which finds it taken, leaves the UDP port to the first.
			if ( ! TracePipeServer.StartServer(new TracePipeServer.ProcessCallback(OnStateChanged), new TracePipeServer.ErrorCallback(OnError)) )
			{
				mutex.ReleaseMutex();
				return 1;
			}
			messenger = new UdpMessenger(serverPort);
			clientEndPoint = new IPEndPoint(IPAddress.Loopback, clientPort);
			messenger.AddAllowedEndPoint(clientEndPoint);
			messenger.RegisterHandler(typeof(string[]), new UdpMessenger.MessageHandler(OnCommand));
			messenger.RegisterHandler(typeof(StringClass), new UdpMessenger.MessageHandler(OnConfiguration));
			messenger.StartReceiving();

			terminate.WaitOne();
			TracePipeServer.StopServer();
			messenger.Send(clientEndPoint, new string[] { Msg.s_SrvDown });
			messenger.Close();
			mutex.ReleaseMutex();
			return 0;
		}
		#endregion // Main

		#region ReadPorts()
		/// <summary>
		/// Reads the lines "ClientPort n" and "ServerPort n" of ports.ini, as the Shell does; without
		/// the file the ports stay 10000 and 20000.
		/// </summary>
		private static void ReadPorts()
		{
			if ( ! File.Exists("ports.ini") )
				return;
			foreach ( string line in File.ReadAllLines("ports.ini") )
			{
				if ( line.StartsWith("ServerPort") )
					serverPort = Convert.ToInt32(line.Substring("ServerPort".Length));
				if ( line.StartsWith("ClientPort") )
					clientPort = Convert.ToInt32(line.Substring("ClientPort".Length));
			}
		}
		#endregion // ReadPorts()

		#region TracePipeServer callbacks
		private static void OnStateChanged(TraceProcess process)
		{
			traced = process;
			messenger.Send(clientEndPoint, GetState(null));
		}

		private static void OnError(TraceProcess process, string text)
		{
			// StartServer reports a missing collector before there is a messenger
			if ( messenger == null )
			{
				Console.Error.WriteLine(text);
				return;
			}
			if ( process != null )
				traced = process;
			UDP_RSState state = GetState(text);
			state.RemoteServerState = Msg.EnumState.Error;
			messenger.Send(clientEndPoint, state);
		}
		#endregion // TracePipeServer callbacks

		#region OnConfiguration
		/// <summary>
		/// The project configuration (the Project's XML) announced by s_Configname: it becomes the
		/// TracePipeServer's ApplicationData. Replies s_ConfigOK or s_ConfigNotOK.
		/// </summary>
		private static void OnConfiguration(UdpMessenger sender, UdpMessenger.ReceivedMessage message)
		{
			lock ( commandLock )
			{
				string reply = Msg.s_ConfigNotOK;
				try
				{
					if ( requestedConfigName != null )
					{
						XmlSerializer serializer = new XmlSerializer(typeof(Project));
						Project project = (Project)serializer.Deserialize(new StringReader(((StringClass)message.ReceivedObject).content));
						ProjectDocument document = ProjectDocument.Create(project);
						if ( document != null )
						{
							TracePipeServer.ApplicationData = document;
							configName = requestedConfigName;
							// a process that has detached is gone: the server waits for the next one
							if ( traced != null && traced.State == TraceProcess.CollectorState.Detached )
								traced = null;
							reply = Msg.s_ConfigOK;
						}
					}
				}
				catch ( Exception e )
				{
					Trace.WriteLine(e.ToString());
				}
				requestedConfigName = null;
				message.Reply(reply);
			}
		}
		#endregion // OnConfiguration

		#region OnCommand
		private static void OnCommand(UdpMessenger sender, UdpMessenger.ReceivedMessage message)
		{
			lock ( commandLock )
			{
				object reply = null;
				string[] command = (string[])message.ReceivedObject;
				try
				{
					reply = Execute(command);
				}
				catch ( Exception e )
				{
					Trace.WriteLine(e.ToString());
					reply = GetState(e.Message);
				}
				if ( reply != null )
					message.Reply(reply);
				// ends Main once the acknowledgement is sent
				if ( command[0] == Msg.s_SelfTermination )
					terminate.Set();
			}
		}

		private static object Execute(string[] command)
		{
			string name = command.Length > 1 ? command[1] : null;
			uint block = command.Length > 2 ? Convert.ToUInt32(command[2]) : 0;

			if ( command[0] == Msg.s_YouThere )
				return Msg.s_YeahImHere;
			if ( command[0] == Msg.s_SelfTermination )
				return new UDP_Ack();
			if ( command[0] == Msg.s_Configname )
			{
				requestedConfigName = name;
				return Msg.s_ConfigRequest;
			}
			if ( configName == null || name != configName )
				return new UDP_FileNotFound();

			if ( command[0] == Msg.s_ClearConfig )
			{
				TracePipeServer.ApplicationData = null;
				configName = null;
				return Msg.s_ConfigOK;
			}
			if ( command[0] == Msg.s_RequestState )
				return GetState(null);
			if ( command[0] == Msg.s_Start )
			{
				if ( traced == null )
					return GetState("No traced process");
				return GetState(traced.StartRecording() ? null : "Start failed");
			}
			if ( command[0] == Msg.s_Stop )
			{
				if ( traced == null )
					return GetState("No traced process");
				return GetState(traced.StopRecording(false) ? null : "Stop failed");
			}
			if ( command[0] == Msg.s_FetchAmountOfLines )
				return ReadRecording();
			if ( command[0] == Msg.s_TraceLength )
			{
				UDP_TraceBufferCounter counter = new UDP_TraceBufferCounter();
				uint lastTraceIndex = 0, traceEndIndex = 0;
				if ( traced != null )
					traced.ReadTraceCounter(ref lastTraceIndex, ref traceEndIndex);
				counter.LastTraceIndex = lastTraceIndex;
				counter.TraceEndIndex = traceEndIndex;
				return counter;
			}
			if ( command[0] == Msg.s_MemoryInfo )
				return GetMemoryInfo();
			if ( command[0] == Msg.s_FetchMethodInfo )
			{
				UDP_MethodData data = new UDP_MethodData();
				StringBuilder lines = new StringBuilder();
				uint count = GetBlock(methods, block, BlockSize, data);
				for ( uint i = 0; i < count; i++ )
					lines.Append(methods[block * BlockSize + i].MethodId).Append(' ').Append(methods[block * BlockSize + i].MethodName).Append('\n');
				data.SendMessage = lines.ToString();
				return data;
			}
			if ( command[0] == Msg.s_FetchTraceData )
			{
				UDP_TraceData data = new UDP_TraceData();
				uint count = GetBlock(traceValues, block, TraceBlockSize, data);
				data.TraceData = new uint[count];
				Array.Copy(traceValues, block * TraceBlockSize, data.TraceData, 0, count);
				return data;
			}
			if ( command[0] == Msg.s_FetchDebug )
			{
				UDP_DebugData data = new UDP_DebugData();
				uint count = GetBlock(debugLines, block, BlockSize, data);
				data.DebugLines = new string[count];
				Array.Copy(debugLines, block * BlockSize, data.DebugLines, 0, count);
				return data;
			}
			return null;
		}
		#endregion // OnCommand

		#region Transfer
		/// <summary>
		/// Reads the method infos, trace values and debug texts of the traced process for the
		/// transfer and tells their counts.
		/// </summary>
		private static UDP_LinesAndBlockSize ReadRecording()
		{
			ArrayList methodList = new ArrayList();
			ArrayList valueList = new ArrayList();
			ArrayList debugList = new ArrayList();
			if ( traced != null )
			{
				bool check = true;
				TraceProcess.MethodInfo[] methodItems = null;
				while ( TraceProcess.ReadMethodInfos(ref check, BlockSize, ref methodItems) )
					methodList.AddRange(methodItems);
				check = true;
				uint[] valueItems = null;
				while ( traced.ReadTraceValues(ref check, TraceBlockSize, ref valueItems) )
					valueList.AddRange(valueItems);
				check = true;
				string[] debugItems = null;
				while ( TraceProcess.ReadDebugTexts(ref check, BlockSize, ref debugItems) )
					debugList.AddRange(debugItems);
			}
			methods = (TraceProcess.MethodInfo[])methodList.ToArray(typeof(TraceProcess.MethodInfo));
			traceValues = (uint[])valueList.ToArray(typeof(uint));
			debugLines = (string[])debugList.ToArray(typeof(string));

			UDP_LinesAndBlockSize lines = new UDP_LinesAndBlockSize();
			lines.NMethodInfoLines = (uint)methods.Length;
			lines.NTraceDataLines = (uint)traceValues.Length;
			lines.NDebugLines = (uint)debugLines.Length;
			lines.BlockSize = BlockSize;
			return lines;
		}

		/// <summary>
		/// Sets First, Last and BlockSize of a transfer block and returns its number of items.
		/// </summary>
		private static uint GetBlock(Array items, uint block, uint size, object data)
		{
			if ( items == null )
				throw new InvalidOperationException("No transfer: " + Msg.s_FetchAmountOfLines + " first");
			uint length = (uint)items.Length;
			uint start = Math.Min(block * size, length);
			uint count = Math.Min(size, length - start);
			bool first = block == 0, last = start + count >= length;
			if ( data is UDP_MethodData )
			{
				((UDP_MethodData)data).First = first;
				((UDP_MethodData)data).Last = last;
				((UDP_MethodData)data).BlockSize = count;
			}
			else if ( data is UDP_TraceData )
			{
				((UDP_TraceData)data).First = first;
				((UDP_TraceData)data).Last = last;
				((UDP_TraceData)data).BlockSize = count;
			}
			else
			{
				((UDP_DebugData)data).First = first;
				((UDP_DebugData)data).Last = last;
				((UDP_DebugData)data).BlockSize = count;
			}
			return count;
		}

		private static UDP_MemoryInfo GetMemoryInfo()
		{
			UDP_MemoryInfo info = new UDP_MemoryInfo();
			bool memoryFull = false;
			int memoryUsed = 0;
			if ( traced != null )
			{
				TraceProcess.ReadMemoryInfo(ref memoryFull, ref memoryUsed);
				info.ProcessID = traced.ProcessId;
				info.RemoteServerState = (Msg.EnumState)traced.State;
			}
			info.MemoryFull = memoryFull;
			info.MemoryUsed = memoryUsed;
			// the collector stamps its records with the performance counter that Stopwatch reads
			info.ClockSpeed = (uint)Stopwatch.Frequency;
			info.SynchroTime = DateTime.Now;
			info.LpPerformanceCount = (ulong)Stopwatch.GetTimestamp();
			info.LpFrequency = Stopwatch.Frequency;
			info.ProfilerOverhead = new velnotec.ipTrace.TraceProcessing.ProfilerOverhead();
			return info;
		}
		#endregion // Transfer

		/// <summary>The state of the traced process, with a message for a failed command.</summary>
		private static UDP_RSState GetState(string text)
		{
			UDP_RSState state = new UDP_RSState();
			state.ConfigActivity = configName != null ? Msg.EnumConfigActivity.Active : Msg.EnumConfigActivity.Ready;
			state.RemoteServerState = Msg.EnumState.NotStarted;
			if ( traced != null )
			{
				state.RemoteServerState = (Msg.EnumState)traced.State;
				state.ProcessName = traced.ProcessName;
				state.ProcessID = traced.ProcessId;
			}
			state.Message = text;
			return state;
		}
	}
}
