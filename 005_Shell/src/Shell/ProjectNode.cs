namespace Shell
{
	using System;
	using System.IO;
	using ProjectStorage;
	using velnotec.ipTrace.Common.Errors;
	using velnotec.ipTrace.RemoteObject;

	/// <summary>
	/// A project of the Workspace Explorer: its configuration file (Path + ConfigFilename), the
	/// configuration being edited and the one last saved, and its remote side, the trace server
	/// that traces the project's process.
	/// </summary>
	public partial class ProjectNode : ErrorObject
	{
		private ProjectDocument configuration;
		private ProjectDocument configurationOriginal;
		private string configFilename = "";
		private string path = "";
		private uint processID;
		private string processName = "";
		private Msg.EnumState remoteServerState = Msg.EnumState.NotStarted;
		private Msg.EnumConfigActivity configActivity = Msg.EnumConfigActivity.Inactive;

		/// <summary>The project's configuration is read by the server.</summary>
		public event MessageHandler InvokeConfigArrived;
		/// <summary>The state of the traced process changed.</summary>
		public event StateChangedHandler InvokeCollectorEvents;
		/// <summary>A trace output arrived: config filename, output data, number of records.</summary>
		public event TraceLineHandler InvokeTraceOutput;

		public ProjectNode()
		{
		}

		/// <summary>
		/// A node for the configuration stored (or to be stored) in the given file.
		/// </summary>
		public ProjectNode(ProjectDocument configuration, string fileName)
		{
			this.configuration = configuration;
			this.path = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(fileName)) + System.IO.Path.DirectorySeparatorChar;
			this.configFilename = System.IO.Path.GetFileName(fileName);
			this.Text = configFilename;
		}

		/// <summary>The configuration as edited.</summary>
		public ProjectDocument Configuration
		{
			get { return configuration; }
			set { configuration = value; }
		}

		/// <summary>The configuration as last saved; null while the project was never saved.</summary>
		public ProjectDocument ConfigurationOriginal
		{
			get { return configurationOriginal; }
			set { configurationOriginal = value; }
		}

		/// <summary>The file name of the project, e.g. config1.xpt.</summary>
		public string ConfigFilename
		{
			get { return configFilename; }
			set { configFilename = value; }
		}

		/// <summary>The folder of the project file, ending with a separator.</summary>
		public string Path
		{
			get { return path; }
			set { path = value; }
		}

		public string GetConfigPath()
		{
			return path + configFilename;
		}

		public uint ProcessID
		{
			get { return processID; }
			set { processID = value; }
		}

		public string ProcessName
		{
			get { return processName; }
			set { processName = value; }
		}

		public Msg.EnumState RemoteServerState
		{
			get { return remoteServerState; }
			set { remoteServerState = value; }
		}

		public Msg.EnumConfigActivity ConfigActivity
		{
			get { return configActivity; }
			set { configActivity = value; }
		}

		/// <summary>
		/// The state shown in the Trace State window.
		/// </summary>
		public override string StateText
		{
			get
			{
				string text = remoteServerState.ToString() + " / " + configActivity.ToString();
				if (processID != 0)
				{
					text += " / " + processName + " (" + processID.ToString() + ")";
				}
				return text;
			}
		}

		protected void OnConfigArrived(string message)
		{
			MessageHandler handler = InvokeConfigArrived;
			if (handler != null)
			{
				handler(this, message);
			}
		}

		protected void OnCollectorEvent(Msg.EnumState state)
		{
			StateChangedHandler handler = InvokeCollectorEvents;
			if (handler != null)
			{
				handler(this, state);
			}
		}

		protected void OnTraceOutput(string configName, string data, uint recordCount)
		{
			TraceLineHandler handler = InvokeTraceOutput;
			if (handler != null)
			{
				handler(configName, data, recordCount);
			}
		}
	}
}
