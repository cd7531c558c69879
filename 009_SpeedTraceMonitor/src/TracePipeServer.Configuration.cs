using System;
using ProjectStorage;

namespace SpeedTraceMonitor
{
	/// <summary>
	/// The configuration half of the pipe server: the project whose first target process is
	/// traced, and the shutdown signal for the pipe thread.
	/// </summary>
	public partial class TracePipeServer
	{
		/// <summary>The project to trace; while it is null every collector is told to skip.</summary>
		private static ProjectDocument applicationData = null;

		/// <summary>Gets or sets the project to trace for the next collector that connects.</summary>
		public static ProjectDocument ApplicationData
		{
			get { return applicationData; }
			set { applicationData = value; }
		}

		/// <summary>
		/// Releases the pipe thread waiting in ProcessRecognized for the traced process to detach,
		/// so it sees finalizeRsPipe.
		/// </summary>
		private static void SignalShutdown()
		{
			evExitShmLoop.Set();
		}
	}
}
