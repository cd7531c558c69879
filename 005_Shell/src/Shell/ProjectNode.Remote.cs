namespace Shell
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.IO;
	using System.Net;
	using System.Threading;
	using System.Xml;
	using System.Xml.Serialization;
	using App.Udp;
	using velnotec.ipTrace.RemoteObject;
	using velnotec.SpeedTrace.Migration;
	using velnotec.SpeedTrace.Migration.TraceOutputV1_1;

	/// <summary>
	/// The remote side of a project: the trace server on this machine, reached over UDP on the
	/// ports of ports.ini (MainForm.ClientPort, MainForm.ServerPort). The server holds one project
	/// at a time, the one last activated; its state changes arrive as UDP_RSState messages.
	/// </summary>
	public partial class ProjectNode
	{
		/// <summary>How long a command waits for the server's answer (ms).</summary>
		private const int CommandTimeout = 3000;
		/// <summary>How often the server is asked whether it runs after it was started.</summary>
		private const int StartTries = 20;

		private static UdpMessenger messenger;
		/// <summary>The project the server holds, the receiver of its state messages.</summary>
		private static ProjectNode remoteNode;
		private static object sync = new object();

		private static IPEndPoint ServerEndPoint
		{
			get { return new IPEndPoint(IPAddress.Loopback, MainForm.ServerPort); }
		}

		/// <summary>
		/// The shell's messenger on the client port, made on first use.
		/// </summary>
		private static UdpMessenger Messenger
		{
			get
			{
				lock (sync)
				{
					if (messenger == null)
					{
						messenger = new UdpMessenger(MainForm.ClientPort);
						messenger.AddAllowedEndPoint(ServerEndPoint);
						messenger.RegisterHandler(typeof(UDP_RSState), new UdpMessenger.MessageHandler(OnServerState));
						messenger.RegisterHandler(typeof(string[]), new UdpMessenger.MessageHandler(OnServerMessage));
						messenger.StartReceiving();
					}
					return messenger;
				}
			}
		}

		/// <summary>The server's answer, or null when it does not answer in time.</summary>
		private static object Send(object message, int timeout)
		{
			object answer;
			bool answered;
			try
			{
				answered = Messenger.SendAndWait(ServerEndPoint, message, out answer, timeout);
			}
			catch (ObjectDisposedException)
			{
				// Mono raises Application.ApplicationExit whenever a thread's message loop ends,
				// as when the in-process analyzer's window closes, and the messenger closes its
				// socket on it: a new messenger takes its place.
				messenger = null;
				answered = Messenger.SendAndWait(ServerEndPoint, message, out answer, timeout);
			}
			return answered ? answer : null;
		}

		private object Command(string command)
		{
			return Send(new string[] { command, configFilename }, CommandTimeout);
		}

		private object Command(string command, uint block)
		{
			return Send(new string[] { command, configFilename, block.ToString() }, CommandTimeout);
		}

		private static bool ServerAnswers()
		{
			return Msg.s_YeahImHere.Equals(Send(new string[] { Msg.s_YouThere }, 500));
		}

		/// <summary>
		/// Hands the project to the server, starting the server when it does not answer. Throws
		/// when the server does not answer or does not take the project.
		/// </summary>
		public void Activate()
		{
			if (!ServerAnswers())
			{
				MainForm.Instance.EnsureServerStarted();
				bool answers = false;
				for (int i = 0; i < StartTries && !answers; i++)
				{
					answers = ServerAnswers();
				}
				if (!answers)
				{
					ReportError("The trace server does not answer", "ERR_SVR_NRE");
					throw new Exception("no trace server");
				}
			}
			remoteNode = this;
			object answer = Command(Msg.s_Configname);
			if (Msg.s_ConfigRequest.Equals(answer))
			{
				answer = Send(new StringClass { content = configuration.Serialize() }, CommandTimeout);
			}
			if (!Msg.s_ConfigOK.Equals(answer))
			{
				remoteNode = null;
				string error = answer == null ? "no answer" : answer.ToString();
				ReportError(error, "ERR_SVR_REJ", configFilename, error);
				throw new Exception("project not taken");
			}
			ErrorMessage = "";
			configActivity = Msg.EnumConfigActivity.Active;
			Apply(Command(Msg.s_RequestState) as UDP_RSState);
			OnConfigArrived(Msg.s_ConfigOK);
		}

		/// <summary>
		/// Takes up the state of the project the server already holds.
		/// </summary>
		public void Attach()
		{
			remoteNode = this;
			Apply(Command(Msg.s_RequestState) as UDP_RSState);
		}

		/// <summary>
		/// The server lets the project go, so nothing goes on referring to it.
		/// </summary>
		public void Shutdown()
		{
			if (remoteNode == this)
			{
				remoteNode = null;
				Command(Msg.s_ClearConfig);
			}
		}

		/// <summary>
		/// Ends the activation: the server lets the project go and ends; the project reports
		/// itself detached. A project the server does not hold has nothing to end.
		/// </summary>
		public bool Deactivate()
		{
			if (remoteNode != this)
			{
				return true;
			}
			remoteNode = null;
			object answer = Command(Msg.s_ClearConfig);
			Send(new string[] { Msg.s_SelfTermination }, CommandTimeout);
			remoteServerState = Msg.EnumState.Detached;
			configActivity = Msg.EnumConfigActivity.Inactive;
			processID = 0;
			OnCollectorEvent(Msg.EnumState.Detached);
			return answer != null;
		}

		/// <summary>
		/// Starts the project's start command (the process to trace).
		/// </summary>
		public bool RunStartCommand()
		{
			ProjectTargetComputerTargetProcessStartCommand command = configuration.Project.TargetComputer[0].TargetProcess[0].StartCommand;
			ProcessStartInfo info = new ProcessStartInfo(command.Location, command.Arguments);
			info.UseShellExecute = false;
			if (command.WorkingDirectory != null && command.WorkingDirectory.Length > 0)
			{
				info.WorkingDirectory = command.WorkingDirectory;
			}
			return Process.Start(info) != null;
		}

		public bool StartRecording()
		{
			return Answered(Command(Msg.s_Start));
		}

		/// <summary>
		/// Stops the recording; the recorded output is then fetched in the background and
		/// arrives through InvokeTraceOutput.
		/// </summary>
		public bool StopRecording()
		{
			bool stopped = Answered(Command(Msg.s_Stop));
			if (stopped)
			{
				Thread transfer = new Thread(new ThreadStart(Transfer));
				transfer.IsBackground = true;
				transfer.Start();
			}
			return stopped;
		}

		/// <summary>
		/// Takes the state the server answers with; false (and the error reported) when it
		/// answers with an error or not at all.
		/// </summary>
		private bool Answered(object answer)
		{
			UDP_RSState state = answer as UDP_RSState;
			if (state == null)
			{
				ReportError("The trace server does not answer", "ERR_SVR_NRE");
				return false;
			}
			Apply(state);
			if (state.Message != null)
			{
				ReportError(state.Message, "ERR_SVR_REJ", configFilename, state.Message);
				return false;
			}
			return true;
		}

		private void Apply(UDP_RSState state)
		{
			if (state != null)
			{
				remoteServerState = state.RemoteServerState;
				processID = state.ProcessID;
				processName = state.ProcessName;
				configActivity = state.ConfigActivity;
			}
		}

		/// <summary>
		/// Shows the error in the Messages window and, with the project's state, in the Trace
		/// State window.
		/// </summary>
		private void ReportError(string error, string code, params object[] args)
		{
			ErrorMessage = error;
			MainForm.AddMessage(code, args);
			MainForm.ShowState(this);
		}

		/// <summary>
		/// A state change of the traced process, pushed by the server (and each answer to a state
		/// request, start or stop).
		/// </summary>
		private static void OnServerState(UdpMessenger sender, UdpMessenger.ReceivedMessage message)
		{
			ProjectNode node = remoteNode;
			UDP_RSState state = message.ReceivedObject as UDP_RSState;
			if (node == null || state == null)
			{
				return;
			}
			node.Apply(state);
			node.OnCollectorEvent(state.RemoteServerState);
			if (state.RemoteServerState == Msg.EnumState.Error)
			{
				node.ReportError(state.Message, "ERR_SVR_REJ", node.configFilename, state.Message);
			}
		}

		/// <summary>
		/// The server going down ends the activation.
		/// </summary>
		private static void OnServerMessage(UdpMessenger sender, UdpMessenger.ReceivedMessage message)
		{
			string[] text = message.ReceivedObject as string[];
			ProjectNode node = remoteNode;
			if (node != null && text != null && text.Length > 0 && text[0] == Msg.s_SrvDown)
			{
				remoteNode = null;
				node.remoteServerState = Msg.EnumState.NotRunning;
				node.OnCollectorEvent(Msg.EnumState.Detached);
			}
		}

		/// <summary>
		/// Fetches the stopped recording from the server, block by block, and hands it on as a
		/// trace output: the .prf text, whose RawData carries the trace words (base64 of the
		/// big-endian words), and the number of words.
		/// </summary>
		private void Transfer()
		{
			try
			{
				if (!(Command(Msg.s_FetchAmountOfLines) is UDP_LinesAndBlockSize))
				{
					throw new Exception("no recording");
				}
				UDP_TraceBufferCounter counter = (UDP_TraceBufferCounter)Command(Msg.s_TraceLength);
				UDP_MemoryInfo memory = (UDP_MemoryInfo)Command(Msg.s_MemoryInfo);
				List<TraceOutputMethod> methods = new List<TraceOutputMethod>();
				UDP_MethodData methodData;
				uint block = 0;
				do
				{
					methodData = (UDP_MethodData)Command(Msg.s_FetchMethodInfo, block++);
					foreach (string line in methodData.SendMessage.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
					{
						TraceOutputMethod method = new TraceOutputMethod();
						method.ID = long.Parse(line.Substring(0, line.IndexOf(' ')));
						method.Name = line.Substring(line.IndexOf(' ') + 1);
						methods.Add(method);
					}
				} while (!methodData.Last);
				List<uint> words = new List<uint>();
				UDP_TraceData traceData;
				block = 0;
				do
				{
					traceData = (UDP_TraceData)Command(Msg.s_FetchTraceData, block++);
					words.AddRange(traceData.TraceData);
				} while (!traceData.Last);
				List<string> debug = new List<string>();
				UDP_DebugData debugData;
				block = 0;
				do
				{
					debugData = (UDP_DebugData)Command(Msg.s_FetchDebug, block++);
					debug.AddRange(debugData.DebugLines);
				} while (!debugData.Last);

				TraceOutput output = TraceOutputMigration.emptyObject();
				output.Project = configuration.Project;
				output.Methods = methods.ToArray();
				output.Infos = string.Join("\n", debug.ToArray());
				output.TraceItems = new TraceOutputTraceItems();
				output.TraceItems.RawData = new TraceOutputTraceItemsRawData();
				output.TraceItems.LastTraceIndex = counter.LastTraceIndex;
				output.TraceItems.LastTraceIndexSpecified = true;
				output.TraceItems.TraceEndIndex = counter.TraceEndIndex;
				output.TraceItems.TraceEndIndexSpecified = true;
				output.TraceItems.ClockSpeed = memory.ClockSpeed;
				SetStart(output.TraceItems, words);
				output.SynchroTime = new TraceOutputSynchroTime();
				output.SynchroTime.Time = new TraceOutputSynchroTimeTime();
				output.SynchroTime.Time.value = memory.SynchroTime;
				output.SynchroTime.Ticks = new TraceOutputSynchroTimeTicks();
				output.SynchroTime.Ticks.count = (long)memory.LpPerformanceCount;
				output.SynchroTime.Frequency = new TraceOutputSynchroTimeFrequency();
				output.SynchroTime.Frequency.value = memory.LpFrequency;

				XmlDocument document = new XmlDocument();
				using (StringWriter writer = new StringWriter())
				{
					new XmlSerializer(typeof(TraceOutput)).Serialize(writer, output);
					document.LoadXml(writer.ToString());
				}
				byte[] raw = new byte[words.Count * 4];
				for (int i = 0; i < words.Count; i++)
				{
					raw[4 * i] = (byte)(words[i] >> 24);
					raw[4 * i + 1] = (byte)(words[i] >> 16);
					raw[4 * i + 2] = (byte)(words[i] >> 8);
					raw[4 * i + 3] = (byte)words[i];
				}
				document.SelectSingleNode("/TraceOutput/TraceItems/RawData").InnerText = Convert.ToBase64String(raw);
				OnTraceOutput(configFilename, document.OuterXml, (uint)words.Count);
			}
			catch (Exception ex)
			{
				MainForm.LogException(ex);
				ReportError(ex.Message, "ERR_OPT_UPF");
			}
		}

		/// <summary>
		/// The start of the recording is the time and thread of its first record (an enter or
		/// exit record that names them).
		/// </summary>
		private static void SetStart(TraceOutputTraceItems items, List<uint> words)
		{
			uint tag = words.Count == 0 ? 0 : words[0] & 0xF;
			if ((tag == 3 && words.Count >= 4) || (tag == 7 && words.Count >= 3))
			{
				items.StartHighTime = ((long)words[1] << 32) | (words[0] & 0xFFFFFFF0);
				items.StartThreadID = words[tag == 3 ? 3 : 2];
			}
		}
	}
}
