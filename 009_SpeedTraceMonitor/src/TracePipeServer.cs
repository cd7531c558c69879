using System;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Text;
using velnotec.SpeedTrace.Migration.TraceOutputV1_1;

namespace SpeedTraceMonitor
{
	/// <summary>
	/// Named pipe server which creates one TraceProcess object for the connected process
	/// and polls its state in an own thread.
	/// </summary>
	public partial class TracePipeServer
	{
		// Constants
		private const bool GUIDir = true;
		/// <summary>
		/// The local named pipe that collectors connect to; StopServer also sends the close request
		/// to this name.
		/// </summary>
		private const string PipeName = @"\\.\pipe\ipTraceRS";

		// struct ProcessInfo
		/// <summary>Struct <c>ProcessInfo</c> used for containing process data.
		///<list>
		///<item><c>ProcessId</c> gets or sets the process ID.</item>
		///<item><c>ProcessName</c> gets or sets the process name.</item></list>
		/// </summary>
		private struct ProcessInfo
		{
			/// <summary>Gets or sets the process ID.</summary>
			public int ProcessId;
			/// <summary>Gets or sets the process name.</summary>
			public string ProcessName;
		};

		///<summary>Object for every process which should be traced.</summary>
        private static TraceProcess TracingObject = new TraceProcess();

		/// <summary>Thread for the Read Pipe function.</summary>
		private static Thread ReadPipeThread = null;
		/// <summary>Thread for the Read Shared Memory function.</summary>
		private static Thread ReadSharedMemoryThread = null;

		/// <summary>Signals a state change of a traced process.</summary>
		public delegate void ProcessCallback(TraceProcess traced);
		/// <summary>Signals an error of a traced process.</summary>
		public delegate void ErrorCallback(TraceProcess traced, string text);

		private static ProcessCallback infoDelegate;
		private static ErrorCallback errorDelegate;

		/// <summary>Process data received from the pipe.</summary>
		private static ProcessInfo tracingInfo;

		/// <summary>A process wich should be traced. It is served by the ReadPipeThread.</summary>
		private static TraceProcess tracedProcessObject = null;
		private static int shmNameExtension = 0;

		/// <summary>
		/// Released by SignalStateChange when the traced process detaches, which ends the wait in
		/// ProcessRecognized.
		/// </summary>
		private static AutoResetEvent evExitShmLoop = new AutoResetEvent(false);

		//first state is to wait for a connect to the pipe
		//the state WaitNewConnectionPossible should guarantee that only
		//one pipe connection exist until the point the old pipe connection terminates
		private enum ConnectionState { WaitConnect, WaitNewConnectionPossible };
		private static ConnectionState pipeStateInfo = ConnectionState.WaitConnect;

		//Server state
		private enum ServerState { NotStarted, Inactive, Wait, Running, Stopped };

		private static bool finalizeRsPipe = false;
		/// <summary>
		/// Used only as a lock object for the state polling loop; the string instance itself serves
		/// as the monitor.
		/// </summary>
		private static string _lockSignal = "";

		#region DataCollector.dll interface

		[DllImport("velnotec.SpeedTrace.Data.dll", EntryPoint="CreateServerPipe")]
		private static extern bool CreateServerPipe(string pipeName);

		[DllImport("velnotec.SpeedTrace.Data.dll", EntryPoint="SendPipeClose")]
		private static extern bool SendPipeClose(string pipeName);

		[DllImport("velnotec.SpeedTrace.Data.dll", EntryPoint="ClosePipe")]
		private static extern bool ClosePipe();

		[DllImport("velnotec.SpeedTrace.Data.dll", EntryPoint="ConnectPipe")]
		private static extern bool ConnectPipe();

		[DllImport("velnotec.SpeedTrace.Data.dll", EntryPoint="DisconnectPipe")]
		private static extern bool DisconnectServerPipe();

		[DllImport("velnotec.SpeedTrace.Data.dll", EntryPoint="ReceivePipeMessage")]
		private static extern bool ReceivePipeMessage(byte[] buffer, int bufferSize);

		[DllImport("velnotec.SpeedTrace.Data.dll", EntryPoint="SendPipeMessage")]
		private static extern bool SendPipeMessage(byte[] buffer, int bufferSize);

		[DllImport("velnotec.SpeedTrace.Data.dll", EntryPoint="AllocateSharedMemory")]
		private static extern bool AllocateSharedMemory(string name, uint size);

		[DllImport("velnotec.SpeedTrace.Data.dll", EntryPoint="FreeSharedMemory")]
		private static extern bool FreeSharedMemory(string name);

		[DllImport("velnotec.SpeedTrace.Data.dll", CharSet=CharSet.Ansi, EntryPoint="UseMemory")]
		private static extern bool UseMemory(string name);

		[DllImport("velnotec.SpeedTrace.Data.dll", EntryPoint="GetStructureSize")]
		private static extern bool GetStructureSize(ref uint size);

		[DllImport("velnotec.SpeedTrace.Data.dll", EntryPoint="WriteTraceConfig")]
		private static extern bool WriteTraceConfig(string traceConfig);

		[DllImport("velnotec.SpeedTrace.Data.dll", EntryPoint="GetCollectorState")]
		private static extern bool GetCollectorState(ref TraceProcess.CollectorState state);

		[DllImport("velnotec.SpeedTrace.Data.dll", EntryPoint="SetCollectorState")]
		private static extern bool SetCollectorState(TraceProcess.CollectorState state);

		#endregion // DataCollector.dll interface

		#region static TracePipeServer constructor
		/// <summary>
		/// Set initalise all variables.
		/// </summary>
		static TracePipeServer()
		{
			TracingObject = new TraceProcess();
			ReadPipeThread = null;
			ReadSharedMemoryThread = null;
			applicationData = null;
			infoDelegate = null;
			errorDelegate = null;
			tracedProcessObject = null;
			shmNameExtension = 0;
			evExitShmLoop = new AutoResetEvent(false);
			pipeStateInfo = ConnectionState.WaitConnect;
			finalizeRsPipe = false;
			_lockSignal = "";
		}
		#endregion // static TracePipeServer constructor

		#region StartServer()
		/// <summary>
		/// Opens the server pipe and starts the background threads reading the pipe and the shared memory.
		/// </summary>
		/// <param name="info">State change signal.</param>
		/// <param name="error">Error signal.</param>
		/// <returns>True if succes full, else false.</returns>
		public static bool StartServer ( ProcessCallback info, ErrorCallback error )
		{
			bool ok = false;
			try
			{
				infoDelegate = info;
				errorDelegate = error;
				
				//open named pipe
				try
				{
					ok = CreateServerPipe(PipeName);
				}
				catch ( DllNotFoundException e )
				{
					ok = false;
					// tracedProcessObject is still null on first start, so the error callback must
					// accept a null process.
					error.Invoke(tracedProcessObject, e.Message);
				}
				catch ( Exception e)
				{
					ok = false;
					error.Invoke(tracedProcessObject, e.ToString());
				}

				if ( ok )
				{
					//start read pipe thread and shared memory thread
					ReadPipeThread = new Thread(new ThreadStart(ReadOffPipe));
					ReadPipeThread.Start();
					ReadSharedMemoryThread = new Thread(new ThreadStart(ReadOffSharedMemory));
					ReadSharedMemoryThread.Start();
				}
			}
			catch ( Exception e)
			{
				error.Invoke(tracedProcessObject, e.ToString());
				ok = false;
			}
			return ok;
		}
		#endregion // StartServer()

		#region StopServer()
		/// <summary>
		/// Stops the background threads and closes the server pipe.
		/// </summary>
		/// <returns>Always true.</returns>
		public static bool StopServer()
		{
			try
			{
				// Set before the close request so both loops see the flag when their blocking
				// calls return.
				finalizeRsPipe = true;
				SignalShutdown();
				// Sends a close message to our own pipe so the pipe thread, blocked in ConnectPipe
				// or ReceivePipeMessage, wakes and sees finalizeRsPipe.
				SendPipeClose(PipeName);
				// Each join waits at most 5 seconds; a thread still blocked after that is left
				// running.
				ReadPipeThread.Join(5000);
				ReadSharedMemoryThread.Join(5000);
				ClosePipe();
			}
			catch {}
			return true;
		}
		#endregion //StopServer()

		#region FindTraceProcess(uint processId)
		/// <summary>
		/// Gets the traced process object with the given process ID.
		/// </summary>
		/// <param name="processId">The process ID.</param>
		/// <returns>The traced process object or null.</returns>
		public static TraceProcess FindTraceProcess(uint processId)
		{
			if ( tracedProcessObject == null )
				return null;
			if ( processId == tracedProcessObject.ProcessId )
				return tracedProcessObject;
			return null;
		}
		#endregion // FindTraceProcess(uint processId)

		#region ReadOffPipe()
		/// <summary>
		/// Reads from the connection server pipe in an loop and fills the ProcessInfo struct.
		/// If the process is recognized, creates a new TraceProcess object and writes a shared memory name to the Data.dll.
		/// Signals errors to the error callback.
		/// </summary>
		private static void ReadOffPipe()
		{
			tracingInfo = new ProcessInfo();
			//Wait until process is connected to pipe
			while ( true )
			{
				try
				{
					bool ok = true;
					ok = ConnectPipe();
					if ( ok == false )
						WaitForPipeError("ConnectPipe() failed");

					if ( finalizeRsPipe )
					{
						ClosePipe();
						break;
					}

					//read from pipe
					ok = ReadPipeMessage(ref tracingInfo);
					if ( ok == false || tracingInfo.ProcessId == -1 )
					{
						// A message naming the pipe itself with ID -1 ends the loop; a failed read
						// drops the connection and waits for the next one.
						if ( tracingInfo.ProcessName == PipeName && tracingInfo.ProcessId == -1 )
							break;
						if ( ok == false )
						{
							DisconnectPipe();
							continue;
						}
					}
					// Select configuration for this connected collector
                    ProjectTargetComputerTargetProcess conf = null;
					if ( applicationData != null )
						conf = applicationData.Project.TargetComputer[0].TargetProcess[0];

					try
					{
						if ( conf == null )
						{
							ProcessUnrecognized(conf);
							Thread.Sleep(100);
							continue;
						}
						else if ( (tracingInfo.ProcessName.ToLower() == "velnotec.speedtrace.speedtracepro.exe") || 
							(tracingInfo.ProcessName.ToLower() == "velnotec.speedtrace.server.exe") || 
							(tracingInfo.ProcessName.ToLower() == "velnotec.speedtrace.traceanalyzer.exe" ) ||
							((conf.Name.ToLower() != tracingInfo.ProcessName.ToLower()) && conf.Name.Length > 0) )
						{
							ProcessUnrecognized(conf);
						}
						else
						{
							ProcessRecognized(conf);
						}
					}
					catch ( Exception e1 )
					{
						System.Diagnostics.Trace.WriteLine(e1.ToString());
						// Errors whose message starts with "object" are only traced, not reported
						// to the error callback.
						if( !e1.Message.ToLower().StartsWith("object"))
							WaitForPipeError(e1.Message);
						DisconnectPipe();
					}
					if ( finalizeRsPipe )
					{
						ClosePipe();
						break;
					}
				}
				catch ( Exception e )
				{
					System.Diagnostics.Trace.WriteLine(e.ToString());
				}
			}
		}
		#endregion // ReadOffPipe()

		#region ProcessUnrecognized( ProjectTargetComputerTargetProcess tracingobject )
		/// <summary>
		/// Tells the connected collector to skip tracing and disconnects the pipe.
		/// </summary>
		/// <param name="tracingobject">The configured target process.</param>
		/// <returns>True if successful, else false.</returns>
		private static bool ProcessUnrecognized( ProjectTargetComputerTargetProcess tracingobject )
		{
			bool ok = SendTracingInfo("SKIP");
			if ( ! ok )
				throw new Exception("Disable tracing failed");
			// Gives the collector time to read the SKIP reply before the pipe is disconnected.
			Thread.Sleep(1000);
			if ( finalizeRsPipe )
				return false;

			ok = DisconnectPipe();

			if ( ! ok )
				throw new Exception("DisconnectPipe() failed");
			return true;
		}
		#endregion // ProcessUnrecognized( ProjectTargetComputerTargetProcess tracingobject )

		#region ProcessRecognized( ProjectTargetComputerTargetProcess tracingobject )
		/// <summary>
		/// Creates a new TraceProcess object, allocates the shared memory, writes the trace configuration
		/// and sends the shared memory name to the collector.
		/// </summary>
		/// <param name="tracingobject">The configured target process.</param>
		/// <returns>True if successful, else false.</returns>
		private static bool ProcessRecognized( ProjectTargetComputerTargetProcess tracingobject )
		{
			
			bool ok = false;

			//Only one process can be traced at a time!
			if ( tracedProcessObject != null )
			{
				ok = FreeSharedMemory(tracedProcessObject.SharedMemoryName);
				if ( ! ok )
					throw new Exception("FreeSharedMemory() failed");
			}

			tracedProcessObject = new TraceProcess(); 
			tracedProcessObject.State = TraceProcess.CollectorState.NotStarted;
			tracedProcessObject.LastState = TraceProcess.CollectorState.NotStarted;
			tracedProcessObject.ProcessName = tracingInfo.ProcessName;
			tracedProcessObject.ProcessId = (uint)tracingInfo.ProcessId;
			// The increasing suffix keeps names unique when the same process name and ID
			// reconnect, e.g. ShMemapp.exe1234_0 and then ShMemapp.exe1234_1.
			string ShmName = "ShMem"+tracingInfo.ProcessName+tracingInfo.ProcessId+"_"+shmNameExtension++;
			tracedProcessObject.SharedMemoryName = ShmName;

			long itsTraceBufferSize = tracingobject.TraceBuffer.Limit; 
			uint structureSize = 0; //get size of DC struct
			GetStructureSize(ref structureSize);
			// Size is the collector structure plus trace buffer limit plus global memory, cut to
			// uint; totals above 4 GB wrap around.
			uint shmTotalSize = (uint)(structureSize + itsTraceBufferSize + tracingobject.Advanced.GlobalMemorySize);
			ok = AllocateSharedMemory(ShmName, shmTotalSize);
			if ( ! ok )
				throw new Exception("Out of memory - trace buffer value too high !");

			ok = UseMemory(ShmName);
			if ( ! ok )
				throw new Exception("UseMemory() failed");

			string traceConfig = applicationData.GetTracingInfo();
			if (!WriteTraceConfig(traceConfig))
                throw new Exception("WriteTraceConfig() failed");

			// The reply has the form "name,size" and ends with a zero byte added by
			// SendTracingInfo.
			string sendShm= ShmName+","+shmTotalSize;
			ok = SendTracingInfo(sendShm);

			if ( ! ok )
				throw new Exception("SendTracingInfo() failed");

			// Holds this pipe connection open and blocks the pipe thread until the traced process
			// detaches, so no second collector is accepted meanwhile.
			pipeStateInfo = ConnectionState.WaitNewConnectionPossible;
			evExitShmLoop.Reset();
			evExitShmLoop.WaitOne();
			pipeStateInfo = ConnectionState.WaitConnect;

			if ( finalizeRsPipe )
				return false;

			ok = DisconnectPipe();

			if ( ! ok )
				throw new Exception("DisconnectPipe() failed");
			return true;
		}
		#endregion // ProcessRecognized( ProjectTargetComputerTargetProcess tracingobject )

		#region ReadOffSharedMemory()
		/// <summary>
		/// Reads from the shared memory and signals a changed state of the traced process.
		/// </summary>
		private static void ReadOffSharedMemory()
		{
			bool ok = true;
			while ( true )
			{
				try
				{
					// Polls the traced process state about every 100 ms.
					Thread.Sleep(100);
					if ( finalizeRsPipe )
					{
						if ( tracedProcessObject != null )
						{
							if ( tracedProcessObject.SharedMemoryName != null )
							{
								ok = FreeSharedMemory(tracedProcessObject.SharedMemoryName);
								if ( ! ok )
									WaitForPipeError("FreeSharedMemory() failed");
							}
						}
						ClosePipe();
						break;
					}

					lock (_lockSignal)
					{
						if (tracedProcessObject != null && tracedProcessObject.SharedMemoryName != null && tracedProcessObject.RefreshState())
						{
							SignalStateChange(tracedProcessObject);
						}
					}
				}
				catch ( Exception e )
				{
					System.Diagnostics.Trace.WriteLine(e.ToString());
				}
			}
		}
		#endregion // ReadOffSharedMemory()

		#region SignalStateChange(TraceProcess traced)
		private static void SignalStateChange(TraceProcess traced)
		{
			try
			{
				// Tests the shared tracedProcessObject rather than the traced argument; both are
				// the same object when called from the poll loop.
				if ( tracedProcessObject.State == TraceProcess.CollectorState.Error )
					errorDelegate.Invoke(traced, null);
				else
					infoDelegate.Invoke(traced);

				// The release is sent only while ProcessRecognized is waiting, so a detach at
				// another time does not leave the event set.
				if ( traced.State == TraceProcess.CollectorState.Detached && pipeStateInfo == ConnectionState.WaitNewConnectionPossible )
					evExitShmLoop.Set();
			}
			catch ( Exception e )
			{
				System.Diagnostics.Trace.WriteLine(e.ToString());
			}
		}
		#endregion // SignalStateChange(TraceProcess traced)

		#region WaitForPipeError(string text)
		private static void WaitForPipeError(string text)
		{
			System.Diagnostics.Trace.WriteLine(text);
			if ( errorDelegate != null )
				errorDelegate.Invoke(tracedProcessObject, text);
		}
		#endregion // WaitForPipeError(string text)

		#region ReadPipeMessage(ref ProcessInfo process)
		private static bool ReadPipeMessage(ref ProcessInfo process)
		{
			byte[] buffer = new byte[256];
			// Only a failed receive is no message: a process ID may have a zero lowest byte.
			if ( ! ReceivePipeMessage(buffer, 256) )
				return false;

			// Process ID is a little-endian 32-bit value in bytes 0..3; for example, bytes 0xD2
			// 0x04 0 0 give 1234, and all 0xFF bytes give -1.
			process.ProcessId = (((buffer[3]*256+buffer[2])*256+buffer[1])*256+buffer[0]);
			StringBuilder s = new StringBuilder(256);

			// The name begins at byte 4 and ends at the first zero byte or at the end of the
			// 256-byte buffer; each byte becomes one char.
			for ( int i = 4; i < buffer.Length && buffer[i] != 0; i++ )
				s.Append((char) buffer[i]);
			process.ProcessName = s.ToString();
			
			return true;
		}
		#endregion // ReadPipeMessage(ref ProcessInfo process)

		#region SendTracingInfo(string msg)
		private static bool SendTracingInfo(string msgstr)
		{
			byte[] buffer = new byte[msgstr.Length+1];
			int i = 0;
			for ( ; i < msgstr.Length; ++i )
			{
				// Each char is cut to its low byte, so only single-byte characters arrive
				// unchanged.
				buffer[i] = (byte)msgstr[i];
			}
			buffer[i] = 0;
			return SendPipeMessage(buffer, buffer.Length);
		}
		#endregion // SendTracingInfo(string msg)

		#region DisconnectPipe()
		private static bool DisconnectPipe()
		{
			System.Diagnostics.Trace.WriteLine("DisconnectPipe()");
			return DisconnectServerPipe();
		}
		#endregion // DisconnectPipe()
	}
}
