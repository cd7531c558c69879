/*
 * Builds profiler settings text from a project's first target process. Each optional section of
 * the process, such as the start command, buffer, thread tracing, filters and extra lines, is
 * copied into a ProfilerSettings object only when present. An absent section leaves that object's
 * own values, and ToConfigString renders the result.
 */
using System;
using ProcessMonitor;
using ProjectStorage;
using velnotec.SpeedTrace.Migration.TraceOutputV1_1;

namespace SpeedTraceMonitor
{
	/// <summary>
	/// The tracing configuration the pipe server writes into a collector's shared memory.
	/// </summary>
	public static class ProjectDocumentTracing
	{
		/// <summary>
		/// Gets the settings of the project's first target process as profiler settings text.
		/// </summary>
		public static string GetTracingInfo(this ProjectDocument document)
		{
			// Only index 0 is read, so the project needs at least one target computer holding at
			// least one target process, or this line throws.
			ProjectTargetComputerTargetProcess process = document.Project.TargetComputer[0].TargetProcess[0];
			ProfilerSettings settings = new ProfilerSettings();
			settings.ProcessName = process.Name ?? "";
			// A null or empty name turns name matching off.
			settings.CareForProcessName = settings.ProcessName.Length > 0;
			if ( process.StartCommand != null )
			{
				settings.StartCommandEnabled = process.StartCommand.Enabled;
				settings.Arguments = process.StartCommand.Arguments ?? "";
				settings.AutoRun = process.StartCommand.AutoRun;
			}
			if ( process.TraceBuffer != null )
				settings.BufferLen = (uint)process.TraceBuffer.Limit;
			if ( process.Advanced != null )
				settings.GlobalMemorySize = (uint)process.Advanced.GlobalMemorySize;
			// Every kind other than Single is mapped to Multi.
			if ( process.ThreadTracing != null )
				settings.ThreadModel = process.ThreadTracing.Kind == ProjectTargetComputerTargetProcessThreadTracingKind.Single ? ProfilerSettings.ThreadMode.Single : ProfilerSettings.ThreadMode.Multi;
			if ( process.Filter != null && process.Filter.InclusionList != null )
			{
				settings.FilterIncludeListEnabled = process.Filter.InclusionList.Enabled;
				// A section with no entries still sets its enabled flag; a null entry array counts
				// as empty.
				foreach ( ListEntry entry in process.Filter.InclusionList.ListEntry ?? new ListEntry[0] )
					settings.FilterIncludeList.Add(entry.Value);
			}
			if ( process.Filter != null && process.Filter.ExclusionList != null )
			{
				settings.FilterExcludeListEnabled = process.Filter.ExclusionList.Enabled;
				foreach ( ListEntry entry in process.Filter.ExclusionList.ListEntry ?? new ListEntry[0] )
					settings.FilterExcludeList.Add(entry.Value);
			}
			if ( process.ExtraLines != null )
				settings.ExtraLines = process.ExtraLines.lines ?? "";
			return settings.ToConfigString();
		}
	}
}
