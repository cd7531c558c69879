using System;
using System.Threading;
using System.Windows.Forms;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace SpeedTraceMonitor
{
	/// <summary>
	/// Communication object for the traced process.
	/// Sends and receives messages to and from the Data.dll.
	/// </summary>
	public class TraceProcess
	{
		// Property Values
		private const int maxThreadsTrace = 5;
		/// <summary>Gets or sets the process name.</summary>
		public string ProcessName { get; set; }
		/// <summary>Gets or sets the process ID.</summary>
		public uint ProcessId { get; set; }
		/// <summary>Gets or sets the state.</summary>
		public CollectorState State { get; set; }
		/// <summary>Gets or sets the last state.</summary>
		public CollectorState LastState { get; set; }
		private int lastRetryCount;
		///<summary>Gets or sets the name for shared memory.</summary>
		public string SharedMemoryName { get; set; }
		private Process localProcess;
		/// <summary>True once the collector reported a state other than NotStarted.</summary>
		public bool IsMonitoring;
		private static uint cTraceValue;
		private static int cMethodInfo;
		private static int cDebugText;
		/// <summary>The process ID for which the process lookup failed.</summary>
		protected uint failedProcessId;

		/// <summary>Connects the shared memory object with the shared memory by opening a file mapping and mapping a view of file for the calling process with the shared memory name string.</summary>
		/// <returns>True if successful, else false.</returns>
		public bool UseSharedMemory()
		{
			return UseMemory(SharedMemoryName);
		}

		/// <summary>
		/// Gets collector version string.
		/// </summary>
		/// <param name="version">Version string.</param>
		/// <returns>True if succesful, else false.</returns>
		public bool ReadCollectorVersion(ref string version)
		{
			return GetCollectorVersion(ref version);
		}

		/// <summary>Sends the start command to the data collector and waits
		/// until the collector reports that it is processing.</summary>
		/// <returns>True if successful, else false.</returns>
		public bool StartRecording()
		{
			// Only Attached or Stopped can take a start command; Recording and Wait already count
			// as started, and any other state returns false.
			if ( State == CollectorState.Attached  || State == CollectorState.Stopped )
			{
				byte[] command = { 10 };

				SendPipeMessage(command, command.Length);

				int timeout = 100;
				// Polls every 10 ms for up to timeout/10 = 10 rounds, so the wait lasts at most
				// about 100 ms before returning.
				for ( uint i = 0; i < timeout/10; i++ )
				{
					CollectorState tmpState = CollectorState.Error;
					GetCollectorState(ref tmpState);
					State = tmpState;
					// Attached counts as processing here, so a collector that stays Attached ends
					// the wait at once.
					bool stateProcessing = State == CollectorState.Recording || State == CollectorState.Wait || State == CollectorState.Attached;
					if ( ! stateProcessing )
						Thread.Sleep(10);
					else
						break;
				}
				// return cannot check State, because the thread is very slow to start in DataCollector
				return(true);
			}
			else if ( State == CollectorState.Recording || State == CollectorState.Wait )
			{
				return(true);
			}
			else
				//RefreshState() is required to start again
				return(false);
		}
		/// <summary>Sends the stop command to the data collector and waits
		/// until the collector stops processing.</summary>
		/// <returns>True if successful, else false.</returns>
		public bool StopRecording(bool useDiff)
		{
			// With useDiff the wait is halved to 1000 ms, i.e. 100 polls of 10 ms; without it, 200
			// polls.
			int timeout = 2000;
			if (useDiff )
				timeout = timeout >> 1;

			// useDiff forces the stop command even when the cached State says the collector is not
			// recording.
			if ( State == CollectorState.Recording || State == CollectorState.Wait || State == CollectorState.Attached || useDiff)
			{
				byte[] command = { 11 };

				SendPipeMessage(command, command.Length);

				for ( uint i = 0; i < timeout/10; i++ )
				{
					CollectorState tmpState = CollectorState.Error;
					GetCollectorState(ref tmpState);
					State = tmpState;
					bool stateProcessing = State == CollectorState.Recording || State == CollectorState.Wait || State == CollectorState.Attached;
					if ( stateProcessing )
						Thread.Sleep(10);
					else
						return(true);
				}
				// The collector still reported Recording, Wait or Attached after every poll, so
				// the stop is treated as failed.
				return(false);
			}
			else
				return(true);
		}
		/// <summary>Gets connection state.</summary>
		/// <returns>True if the state or the retry count changed, else false.</returns>
		public bool RefreshState()
		{
			int retryCount = 0;
			CollectorState tmpState = CollectorState.Attached;

			bool collectorIsConnected = GetCollectorState(ref tmpState);
			GetCollectorStateCount(ref retryCount);
			bool processIsRunning = false;
			bool flagsChanged = false;

			// When the state query fails, the last known state is kept instead of the Attached
			// default.
			if ( ! collectorIsConnected )
				tmpState = LastState;

			if ( tmpState != CollectorState.NotStarted )
			{
				IsMonitoring = true;
				// A process ID whose lookup already failed is not looked up again; failedProcessId
				// is only cleared by a later successful lookup.
				if ( localProcess == null && ProcessId != failedProcessId )
				{
					try
					{
						localProcess = Process.GetProcessById((int)ProcessId);
						if ( localProcess != null && ! localProcess.HasExited )
							processIsRunning = true;
						failedProcessId = 0;
					}
					catch 
					{
						localProcess = null;
						processIsRunning = false;
						failedProcessId = ProcessId;
					}
				}
				else
				{
					try
					{
						if ( ! localProcess.HasExited )
							processIsRunning = true;
					}
					catch
					{
						localProcess = null;
						processIsRunning = false;
					}
				}
				if ( ! processIsRunning )
				{
					// The first poll without a running process only records the time; the state
					// turns Detached once more than 5 seconds have passed since then.
					if ( datetimeWait2Minute == DateTime.MinValue )
						datetimeWait2Minute = DateTime.Now;
					else if ((DateTime.Now - datetimeWait2Minute).TotalSeconds > 5)
						tmpState = CollectorState.Detached;
				}
			}

			State = tmpState;

			// A change in the retry count also counts as a change, so callers are notified even
			// when the state stays the same.
			if ( tmpState != LastState || retryCount != lastRetryCount)
			{
				LastState = tmpState;
				lastRetryCount = retryCount;
				flagsChanged = true;
			}
			return flagsChanged;
		}

		/// <summary>
		/// Reads trace counter from shared memory.
		/// </summary>
		/// <param name="traceBufferUsage"></param>
		/// <param name="traceBufferUsageLimit"></param>
		/// <returns>True if successful, else false.</returns>
		public bool ReadTraceCounter(ref uint traceBufferUsage, ref uint traceBufferUsageLimit )
		{
			return GetTraceCounter(ref traceBufferUsage, ref traceBufferUsageLimit);
		}

		/// <summary>Reads measured value from shared memory.</summary>
		/// <param name="checkTraceValue">Gesets true if available, else false.</param>
		/// <param name="numberOfItems">Length of the items array.</param>
		/// <param name="items">Measured values read from shared memory.</param>
		/// <returns>True if successful, else false.</returns>
		public bool ReadTraceValues(ref bool checkTraceValue, uint numberOfItems, ref uint[] items)
		{
			bool ret = false;
			if ( checkTraceValue )
			{
				uint val = 0;
				// cTraceValue is static and holds the number of values still pending across calls;
				// a fresh count is read only when checkTraceValue is true.
				ret = GetTraceCounter(ref cTraceValue, ref val);
				// Keeps the larger of the two counters, e.g. 40 used and 64 limit gives 64 pending
				// values.
				if ( val > cTraceValue )
					cTraceValue = val;
			}

			if ( cTraceValue == 0)
				return false;

			uint i = 0;
			// Reads at most numberOfItems per call; with 25 pending and 10 requested, this call
			// reads 10 and leaves 15.
			if ( cTraceValue >= numberOfItems )
				i = (uint) numberOfItems;
			else
				i = (uint) cTraceValue;

			items = new uint[i];
			// The pending count is reduced before reading, so values skipped by an early failure
			// are not retried.
			cTraceValue -= i;
				
			for ( int j = 0; j < i; j++ )
				{
					ret = GetTraceValue(ref checkTraceValue, ref items[j]);
					if ( ! ret )
						return false;
				}
			return true;
		}
		/// <summary>
		/// Reads method info count from shared memory.
		/// </summary>
		/// <returns>Reads method info count.</returns>
		public static uint CountMethodInfos()
		{
			int methodInfoCount = 0;
			GetMethodInfoCount(ref methodInfoCount);
			return (uint) methodInfoCount;
		}
		/// <summary>
		/// Reads method infos from shared memory.
		/// </summary>
		/// <param name="checkMethodInfo">True if check method info is required.</param>
		/// <param name="numberOfItems">Number of items which should be read.</param>
		/// <param name="items">Method info.</param>
		/// <returns>True if at least one method info was read, else false.</returns>
		public static bool ReadMethodInfos(ref bool checkMethodInfo, uint numberOfItems, ref MethodInfo[] items)
		{
			bool ret = false;
			if ( checkMethodInfo )
				ret = GetMethodInfoCount(ref cMethodInfo);

			if ( cMethodInfo <= 0)
				return false;

			uint i = 0;
			// Same batching as trace values: cMethodInfo is static and shared by all callers, and
			// is decremented up front.
			if ( cMethodInfo >= numberOfItems )
				i = (uint) numberOfItems;
			else
				i = (uint) cMethodInfo;

			items = new MethodInfo[i];
			cMethodInfo -= (int)i;

			for ( int j = 0; j < i; j++ )
			{
				int methodId = 0; string methodInfoStr = null;
				ret = GetMethodInfoStr(ref checkMethodInfo, ref methodId, ref methodInfoStr);
				// A failed read leaves that entry at its default, with MethodId 0 and a null name,
				// and the method still returns true.
				if ( ret )
				{
					items[j].MethodId = (uint) methodId;
					items[j].MethodName = methodInfoStr;
				}
			}
			return true;
		}
		/// <summary>
		/// No longer supported.
		/// </summary>
		/// <returns>Returns 0 always.</returns>
		public static uint GetLegacyValueCount()
		{
			return 0;
		}
		/// <summary>
		/// ReadTraceValueEntries no longer implemented.
		/// </summary>
		/// <param name="checkMethodInfoShm">No longer supported.</param>
		/// <param name="numberOfItemsPerCall">No longer supported.</param>
		/// <param name="items">No longer supported.</param>
		/// <returns>Always returns false.</returns>
		public bool ReadTraceValueEntries(ref bool checkMethodInfoShm, uint numberOfItemsPerCall, ref TraceValue[] items)
		{
			return false;
		}
		/// <summary>
		/// Reads debug text lines.
		/// </summary>
		/// <param name="checkDebugText">True if check debug text is required.</param>
		/// <param name="numberOfItems">Number of items which should be read.</param>
		/// <param name="items">Debug text items.</param>
		/// <returns>True if successul, else false</returns>
		public static bool ReadDebugTexts(ref bool checkDebugText, uint numberOfItems, ref string[] items)
		{
			if ( checkDebugText )
				GetDebugTextLines(ref cDebugText);
			if ( cDebugText <= 0)
				return false;

			uint i = 0;
			if ( cDebugText >= numberOfItems )
				i = (uint) numberOfItems;
			else
				i = (uint) cDebugText;

			items = new string[i];
			// On a failed read the slot is set to null and false is returned, but the pending
			// count has already been reduced by the whole batch.
			cDebugText -= (int)i;

			for ( int j = 0; j < i; j++ )
			{
				string item = null;
				if (! GetDebugText(ref checkDebugText, ref item) )
				{
					items[j] = null;
					return false;
				}
				items[j] = item;
			}
			return true;
		}
		/// <summary>
		/// Gets debug text lines counter.
		/// </summary>
		/// <returns>Debug text lines counter</returns>
		public static uint CountDebugLines()
		{
			int debugTextLines = 0;
			GetDebugTextLines(ref debugTextLines);
			return (uint)debugTextLines;
		}
		/// <summary>
		/// Gets maximum number of transfer buffer usage and trace counter.
		/// </summary>
		/// <returns>The larger of both values.</returns>
		public uint GetMaxTraceCounter()
		{
			uint traceBufferUsageLimit = 0;
			uint traceBufferUsage = 0;
			// Arguments are passed in swapped order, which has no effect on the result because
			// only the maximum is returned.
			ReadTraceCounter(ref traceBufferUsageLimit, ref traceBufferUsage);
			return Math.Max(traceBufferUsageLimit, traceBufferUsage);
		}
		/// <summary>
		/// Gets system memory used by the Data.dll.
		/// </summary>
		/// <param name="checkMemInfo">True if check memory info is required.</param>
		/// <param name="memInfo">Memory info.</param>
		/// <returns>True if successful, else false.</returns>
		public static bool ReadMemoryInfo(ref bool checkMemInfo, ref int memInfo)
		{
			try
			{
				bool ret = false;
				ret = GetMemoryInfo(ref checkMemInfo, ref memInfo);
				return(ret);
			}
			catch ( Exception ex )
			{
				checkMemInfo = false;
				memInfo = 0;
				// Any exception from the native call, such as a missing DLL, is shown in a message
				// box on the calling thread and reported as false.
				MessageBox.Show(string.Format("GetMemoryInfo failed: {0}", ex.ToString()));
				return false;
			}
		}
		/// <summary>
		/// Gets the count of debug text lines.
		/// </summary>
		/// <param name="count">Count of debug text lines.</param>
		/// <returns>True on success, else false.</returns>
		public static bool ReadDebugLineCount(ref int count)
		{
			return GetDebugTextLines(ref count);
		}

		#region DataCollector.dll interface

		#region "real" Collector_Data interface

		/// <summary>
		/// Ansi marshalling; the Shm functions below use Unicode except GetDebugText, so each
		/// string's encoding must match the native export.
		/// </summary>
		[DllImport("velnotec.SpeedTrace.Data.dll", CharSet=CharSet.Ansi, EntryPoint="GetMemoryInfo")]
		private static extern bool GetMemoryInfo(ref bool checkMemInfo, 
												 ref int memInfo);
		
		[DllImport("velnotec.SpeedTrace.Data.dll", CharSet=CharSet.Ansi, EntryPoint="GetDebugTextLines")]
		private static extern bool GetDebugTextLines(ref int lines);
		
		#endregion // "real" Collector_Data interface

		#region Named pipe communication

		[DllImport("velnotec.SpeedTrace.Data.dll", EntryPoint="SendPipeMessage")]
		private static extern bool SendPipeMessage(byte[] buffer, 
												   int bufferSize);

		#endregion // Named pipe communication

		#region Collector_Shm interface
		[DllImport("velnotec.SpeedTrace.Data.dll", CharSet=CharSet.Ansi, EntryPoint="UseMemory")]
		private static extern bool UseMemory(string name);
		
		[DllImport("velnotec.SpeedTrace.Data.dll", CharSet=CharSet.Unicode, EntryPoint="GetCollectorVersion")]
		private static extern bool GetCollectorVersion(ref string version);

		[DllImport("velnotec.SpeedTrace.Data.dll", CharSet=CharSet.Unicode, EntryPoint="GetTraceCounter")]
		private static extern bool GetTraceCounter(ref uint traceBufferUsage, 
												   ref uint traceBufferUsageLimit);

		[DllImport("velnotec.SpeedTrace.Data.dll", CharSet=CharSet.Unicode, EntryPoint="GetTraceValue")]
		private static extern bool GetTraceValue(ref bool checkTraceValue, 
												 ref uint value);
		
		[DllImport("velnotec.SpeedTrace.Data.dll", CharSet=CharSet.Unicode, EntryPoint="GetMethodInfoCount")]
		private static extern bool GetMethodInfoCount(ref int numberOfMethodInfoItems);
		
		[DllImport("velnotec.SpeedTrace.Data.dll", CharSet=CharSet.Unicode, EntryPoint="GetMethodInfo")]
		private static extern bool GetMethodInfoStr(ref bool checkMethodInfoStr,
													ref int methodId,
													ref string methodName);
		
		[DllImport("velnotec.SpeedTrace.Data.dll", CharSet=CharSet.Ansi, EntryPoint="GetDebugText")]
		private static extern bool GetDebugText(ref bool checkDebugText, 
												ref string lines);

		#endregion // Collector_Shm interface

		#region Collector_Control interface
		
		[DllImport("velnotec.SpeedTrace.Data.dll", EntryPoint="GetCollectorState")]
		private static extern bool GetCollectorState(ref CollectorState state);
		
		[DllImport("velnotec.SpeedTrace.Data.dll", EntryPoint="GetCollectorStateCount")]
		private static extern bool GetCollectorStateCount(ref int retryCount);
		
		[DllImport("velnotec.SpeedTrace.Data.dll", EntryPoint="SetCollectorState")]
		private static extern bool SetCollectorState(CollectorState state);

		#endregion // Collector_Control interface

		#endregion // DataCollector.dll interface

		#region Struct MethodInfo
		/// <summary>
		/// A MethodInfo for method tracing.
		/// </summary>
		[Serializable]
		public struct MethodInfo
		{
			///<summary>The method ID.</summary>
			public uint MethodId;
			///<summary>Method name.</summary>
			public string MethodName;
		};
		#endregion Struct MethodInfo
		
		#region TraceProcess enum
		/// <summary>
		/// An enumeration for all States the TraceProcess can handle and which the Data.dll exports.
		/// </summary>
		public enum CollectorState
		{
			/// <summary>The collector is not yet started.</summary>
			NotStarted = 0,
			/// <summary>The collector is attached to a process.</summary>
			Attached = 1,
			/// <summary>The collector waits for the start command.</summary>
			Wait = 2,
			/// <summary>The collector has recieved the start command and is recording data.</summary>
			Recording = 3,
			/// <summary>The collector has recieved the stop command and has stopped recording data.</summary>
			Stopped = 4,
			/// <summary>The collector has been detached from a traceable process.</summary>
			Detached = 5,
			/// <summary>The collector has an error.</summary>
			Error = 6
		};
		#endregion // TraceProcess enum

		/// <summary>
		/// A trace value entry.
		/// </summary>
		public struct TraceValue
		{
			///<summary>Depth.</summary>
			public uint Depth;
			///<summary>Level.</summary>
			public uint Level;
			///<summary>Total time.</summary>
			public ulong TotalTime;
			///<summary>Maximum time.</summary>
			public ulong MaxTime;
			///<summary>Minimum time.</summary>
			public ulong MinTime;
			///<summary>Call count.</summary>
			public ulong CallCount;
		};

		/// <summary>
		/// A command language for controling the execution of the data collector.
		/// </summary>
		public enum CollectorCommand
		{
			///<summary>Start tracing.</summary>
			Start = 10,
			///<summary>Stop tracing.</summary>
			Stop = 11
		};

		private DateTime datetimeWait2Minute = DateTime.MinValue;
	}
}
