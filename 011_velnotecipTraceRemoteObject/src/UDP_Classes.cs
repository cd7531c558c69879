/*
 * Defines serializable carrier classes that hold trace data, debug lines, buffer indices, memory
 * and state information as plain fields behind get/set properties, with no validation or logic
 * beyond the stored values. The block classes share First, Last and BlockSize members, but nothing
 * here sets or checks them in any order. Msg gathers the two state enums, a set of static message
 * strings and one shared lock object, and writes client exception text through that lock. The
 * state and memory classes hold enum values from Msg, which ties the carriers to Msg's
 * definitions.
 */
using System;
using D = velnotec.ipTrace.TraceProcessing;

	namespace velnotec.ipTrace.RemoteObject
	{
		/// <summary>
		/// Summary description for UDP_TraceData.
		/// </summary>
		[Serializable]
		public class UDP_TraceData
		{
			bool first;
			uint blockSize;
			/// <summary>
			/// A public field rather than a property, but runtime serialization of a [Serializable]
			/// type copies fields of any visibility, so it travels with the private ones.
			/// </summary>
			public string SendMessage;
			/// <summary>
			/// The setter stores the array reference as given, so changes the caller makes to the
			/// array afterwards show through TraceData.
			/// </summary>
			uint[] traceData;
			bool last;

			public bool First
			{
				get
				{
					return first;
				}
				set
				{
					first = value;
				}
			}

			public uint BlockSize
			{
				get
				{
					return blockSize;
				}
				set
				{
					blockSize = value;
				}
			}

			public uint[] TraceData
			{
				get
				{
					return traceData;
				}
				set
				{
					traceData = value;
				}
			}

			public bool Last
			{
				get
				{
					return last;
				}
				set
				{
					last = value;
				}
			}
			/// <summary>
			/// Leaves every field at its default: false, 0, and null for SendMessage and TraceData.
			/// </summary>
			public UDP_TraceData(){}
		}
		/// <summary>
		/// Summary description for UDP_TraceBufferCounter.
		/// </summary>
		[Serializable]
		public class UDP_TraceBufferCounter
		{
			/// <summary>
			/// The two indices are stored independently; nothing checks that one is below or equal
			/// to the other.
			/// </summary>
			uint  lastTraceIndex;
			uint  traceEndIndex;

			public uint LastTraceIndex
			{
				get
				{
					return lastTraceIndex;
				}
				set
				{
					lastTraceIndex = value;
				}
			}
			public uint  TraceEndIndex
			{
				get
				{
					return traceEndIndex;
				}
				set
				{
					traceEndIndex = value;
				}
			}
			public UDP_TraceBufferCounter(){}
		}
		/// <summary>
		/// Summary description for UDP_DebugData.
		/// </summary>
		[Serializable]
		public class UDP_DebugData
		{
			string sendMessage;
			bool	first;
			bool	last;
			uint	blockSize;
			string[] debugLines;

			/// <summary>
			/// Sets every field explicitly, so SendMessage starts as a non-null string while
			/// DebugLines starts as null and must be checked before use.
			/// </summary>
			public UDP_DebugData()
			{
				sendMessage	  = "";
				first		  = false;
				last		  = false;
				blockSize	  = 0;
				debugLines	  = null;
			}
			public string SendMessage
			{
				get
				{
					return sendMessage;
				}
				set
				{
					sendMessage = value;
				}
			}
			public bool First
			{
				get
				{
					return first;
				}
				set
				{
					first = value;
				}
			}
			public bool Last
			{
				get
				{
					return last;
				}
				set
				{
					last = value;
				}
			}

			public uint BlockSize
			{
				get
				{
					return blockSize;
				}
				set
				{
					blockSize = value;
				}
			}

			public string[] DebugLines
			{
				get
				{
					return debugLines;
				}
				set
				{
					debugLines = value;
				}
			}
		}
		/// <summary>
		/// Summary description for UDP_MethodData.
		/// </summary>
		[Serializable]
		public class UDP_MethodData
		{
			/// <summary>
			/// With no constructor declared, the class still gets a public parameterless one, so
			/// fields start at false, 0 and null.
			/// </summary>
			bool first;
			public string SendMessage;
			uint blockSize;
			bool last;
			public bool First
			{
				get
				{
					return first;
				}
				set
				{
					first = value;
				}
			}

			public uint BlockSize
			{
				get
				{
					return blockSize;
				}
				set{ blockSize = value;	}
			}

			public bool Last
			{
				get
				{
					return last;
				}
				set{last = value;}
			}
		}
		/// <summary>
		/// Summary description for UDP_MemoryInfo.
		/// </summary>
		[Serializable]
		public class UDP_MemoryInfo
		{
			bool			memoryFull;
			int				usedMemory;
			uint			processID;
			/// <summary>
			/// The type of this field must stay serializable; enums from Msg are, so the whole
			/// object can be serialized.
			/// </summary>
			Msg.EnumState	remoteServerState;
			uint  clockSpeed;
			DateTime synchroTime;
			/// <summary>
			/// Count is unsigned and frequency signed, so any arithmetic that combines them needs
			/// an explicit cast.
			/// </summary>
			ulong lpPerformanceCount;
			long  lpFrequency;
			/// <summary>
			/// The object serializes only if ProfilerOverhead's type is itself serializable,
			/// because runtime serialization walks every non-excluded field.
			/// </summary>
			D.ProfilerOverhead profilerOverhead;

			public D.ProfilerOverhead ProfilerOverhead
			{
				get
				{
					return profilerOverhead;
				}
				set
				{
					profilerOverhead = value;
				}
			}
			public long LpFrequency
			{
				get
				{
					return lpFrequency;
				}
				set
				{
					lpFrequency = value;
				}
			}
			public ulong LpPerformanceCount
			{
				get
				{
					return lpPerformanceCount;
				}
				set
				{
					lpPerformanceCount = value;
				}
			}

			public DateTime SynchroTime
			{
				get
				{
					return synchroTime;
				}
				set
				{
					synchroTime = value;
				}
			}

			public uint ClockSpeed
			{
				get
				{
					return clockSpeed;
				}
				set
				{
					clockSpeed = value;
				}
			}

			public bool MemoryFull
			{
				get
				{
					return memoryFull;
				}
				set{ memoryFull = value; }
			}
		
			/// <summary>
			/// The property name differs from its backing field usedMemory; serialized data uses
			/// the field name.
			/// </summary>
			public int MemoryUsed
			{
				get{ return usedMemory; }
				set{ usedMemory = value; }
			}
			public uint ProcessID
			{
				get
				{
					return processID;
				}
				set
				{
					processID = value;
				}
			}

			public Msg.EnumState RemoteServerState
			{
				get
				{
					return remoteServerState;
				}
				set
				{
					remoteServerState = value;
				}
			}
			public UDP_MemoryInfo()
			{}
		}
		/// <summary>
		/// Summary description for UDP_LinesAndBlockSize.
		/// </summary>
		[Serializable]
		public class UDP_LinesAndBlockSize
		{
			uint  nDebugLines;
			uint  nMethodInfoLines;
			uint  nTraceDataLines;
			uint  blockSize;

			/// <summary>
			/// BlockSize defaults to 10 rather than 0, while all three line counts start at zero.
			/// </summary>
			public UDP_LinesAndBlockSize()
			{
				nDebugLines		= 0;
				nMethodInfoLines = 0;
				nTraceDataLines	 = 0;
				blockSize		= 10;
			}
			/// <summary>
			/// Builds one line per value followed by a total summed in uint; for 3 debug, 5 method
			/// and 2 trace lines it ends with "TotalLines: 10", and in the default unchecked
			/// context a sum above uint.MaxValue wraps around.
			/// </summary>
			public string ToMyString()
			{
				return "BlockSize: " + blockSize +
					Environment.NewLine +
					"NDebugLines: " + nDebugLines +
					Environment.NewLine +
					"NMethodInfoLines: " + nMethodInfoLines +
					Environment.NewLine +
					"NTraceDataLines: " + nTraceDataLines +
					Environment.NewLine +
					"TotalLines: " + (nDebugLines + nMethodInfoLines + nTraceDataLines);
			}


			public uint NDebugLines
			{
				get{ return nDebugLines; }
				set{ nDebugLines = value; }
			}
			public uint NMethodInfoLines
			{
				get{ return nMethodInfoLines; }
				set{ nMethodInfoLines = value; }
			}
			public uint NTraceDataLines
			{
				get{ return nTraceDataLines; }
				set{ nTraceDataLines = value; }
			}
			public uint BlockSize
			{
				get{ return blockSize; }
				set{ blockSize = value; }
			}
		}

		/// <summary>
		/// Not marked [Serializable]; it is used only through its nested enums and static members.
		/// </summary>
		public class Msg
		{
			public Msg(){}

			/// <summary>
			/// Takes the shared locker before writing to System.Diagnostics.Trace, so calls through
			/// this method run one at a time.
			/// </summary>
			static public void SaveClientException(string s_exc)
			{
				lock (locker) 
				{
					System.Diagnostics.Trace.WriteLine(s_exc);

				}} 

			static public void SaveServerException(string s_exc)
			{
				 lock (locker) 
				{
				}}

			/// <summary>
			/// Each member has a fixed integer, so casting from or storing the number keeps its
			/// meaning even if members are reordered; a field of this type left unset reads as
			/// NotStarted.
			/// </summary>
			public enum EnumState
			{			
				NotStarted = 0,
				Attached   = 1,
				Waiting    = 2,
				Recording  = 3,
				Stopped	   = 4,
				Detached   = 5,
				Error      = 6,
				Unknown    = 7,
				Idle       = 8,
				Halted     = 9,
				NotRunning = 10
			};
			/// <summary>
			/// Also explicitly numbered; note that Error is 0 here, so an unset field of this type
			/// reads as Error.
			/// </summary>
			public enum EnumConfigActivity
			{
				Error = 0,
				Ready = 1,
				Active= 2,
				Upload = 3,
				Download = 4,
				Unknown = 5,
				Inactive = 6
			};
			/// <summary>
			/// These are mutable static fields rather than constants, so code comparing against
			/// them reads whatever value they currently hold.
			/// </summary>
			public static  string s_TraceCodes_sent = "TraceCodes sent";
			public static  string s_RemoteCall = "RemoteCall";
			public static  string s_MethodTable_sent = "MethodTable sent";
			public static  string s_RemoteServerMethod_is_called = "RemoteServerMethod is called: ";
			public static  string s_UnregisterClient = "UnregisterClient";
			public static  string s_ProcessID = "ProcessID";
			public static  string s_SrvDown = "SrvDown";
			public static  string s_TraceLength = "TraceLength";
			public static  string s_CLRTraceLog = "CLRTraceLog";
			public static  string s_ResetProgressBar = "ResetProgressBar";
			public static  string s_PerformDebugProgress = "PerformDebugProgress";
			public static  string s_DebugTransfered = "DebugTransfered";
			public static  string s_Duration = "Duration";
			public static  string s_SendTraceBlockSize = "SendTraceBlockSize";
			public static  string s_Callback = "Callback";
			public static  string s_TotalLines = "TotalLines";
			public static  string s_ConfigArrivedAcknowledged = "ConfigArrivedAcknowledged";
			/// <summary>
			/// Paired with s_YeahImHere as a question and its expected answer text.
			/// </summary>
			public static  string s_YouThere = "You there?";
			public static  string s_YeahImHere = "Server : Yeah! I'm here";
			public static  string s_HelloFromTheClient = "Hello from the client";
			public static  string s_HelloToTheClient = "Hello to the client";
			public static  string s_CountOfTraceBlocks = "CountOfTraceBlocks";
			public static  string s_LastTraceIndex = "LastTraceIndex";
			public static  string s_TraceEndIndex = "TraceEndIndex";
			public static  string s_Callback_is_registered = "Callback is registered!";
			public static  string s_GetComputerName = "GetComputerName";
			public static  string s_AbortTransfer = "AbortTransfer";
			public static  string s_GetInfos = "GetInfos";
			public static  string s_GetIPAdresses = "GetIPAdresses";
			public static  string s_Alive = "alive";
			public static  string s_Yes = "yes";
			public static  string s_CollectorTraceStateStopped = "Collector.TraceState.Stopped";
			public static  string s_CollectorTraceStateClosed = "Collector.TraceState.Closed";
			public static  string s_FetchAmountOfLines = "FetchAmountOfLines";
			public static  string s_FetchDebug = "FetchDebug";
			public static  string s_FetchMethodInfo = "FetchMethodInfo";
			public static  string s_FetchTraceData = "FetchTraceData";
			public static  string s_MemoryFull = "memoryFull";
			public static  string s_UsedMemory = "usedMemory";
			public static  string s_MemoryInfo = "MemoryInfo";
			public static  string s_ConfigRequest = "ConfigRequest";
			public static  string s_ConnectorFreeMemory = "ConnectorFreeMemory";
			public static  string s_ConfigOK = "configOK";
			public static  string s_ConfigNotOK = "configNotOK";
			public static  string s_GetPerfTime = "GetPerfTime";
			public static  string s_Configname = "Configname";
			public static  string s_Start = "Start";
			public static  string s_Stop = "Stop";
			public static  string s_RequestConfigname = "RequestConfigname";
			public static  string s_RequestState = "RequestState";
			public static  string s_ClearConfig = "ClearConfig";
			public static  string s_SelfTermination = "SelfTermination";
			/// <summary>
			/// Public and static, so code elsewhere can lock on the same object to stay in step
			/// with SaveClientException.
			/// </summary>
			public static object locker = new object();
		};
	
		/// <summary>
		/// Wraps a single string in a serializable object; content starts as null.
		/// </summary>
		[Serializable]
		public class StringClass
		{
			public string content;
		}
		/// <summary>
		/// Summary description for UDP_Ack.
		/// </summary>
		[Serializable]
		public class UDP_Ack
		{
		}

		/// <summary>
		/// Summary description for UDP_FileNotFound.
		/// </summary>
		[Serializable]
		public class UDP_FileNotFound
		{
		}
		/// <summary>
		/// Summary description for UDP_RSState.
		/// </summary>
		[Serializable]
		public class UDP_RSState
		{
			/// <summary>
			/// No initializer, so a new instance reports NotStarted (0) until the setter is called.
			/// </summary>
			Msg.EnumState	remoteServerState;
			/// <summary>
			/// Starts as an empty string and processID as 0 until assigned.
			/// </summary>
			string		processName = "";
			uint		processID = 0;
			/// <summary>
			/// Starts as Ready, unlike a default-initialized field of this type, which would be
			/// Error.
			/// </summary>
			Msg.EnumConfigActivity configActivity = Msg.EnumConfigActivity.Ready;
			/// <summary>
			/// Left null until set, unlike processName.
			/// </summary>
			string message;

			public string Message
			{
				get
				{
					return message;
				}
				set
				{
					message = value;
				}
			}
	
			public Msg.EnumState RemoteServerState
			{
				get
				{
					return remoteServerState;
				}
				set
				{
					remoteServerState = value;
				}
			}

			public uint ProcessID
			{
				get
				{
					return processID;
				}
				set
				{
					processID = value;
				}
			}
			public string ProcessName
			{
				get
				{
					return processName;
				}
				set
				{
					processName = value;
				}
			}
			public Msg.EnumConfigActivity ConfigActivity
			{
				get
				{
					return configActivity;
				}
				set
				{
					configActivity = value;
				}
			}

		}

		/// <summary>
		/// Handlers receive the sender object and a message string; the strings in Msg are
		/// candidates for that message, though nothing here links them.
		/// </summary>
		public delegate void AnimatorCallbackHandler(object o_sender, string s_message);

	}
