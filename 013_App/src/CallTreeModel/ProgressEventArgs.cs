namespace CallTreeModel {
using System;

public class ProgressEventArgs : EventArgs {
	public string Message;

	/// <summary>
	/// share done, from 0 to 1
	/// </summary>
	public double Progress;
}

/// <summary>
/// Profiler cost per finished call: TimeOverhead for a call that had children, CountOverhead for a
/// leaf call, in counter ticks.
/// </summary>
public struct OverheadTimes {
	public long TimeOverhead;
	public long CountOverhead;
}

public class TimeConverter {
	public static double ToNanoseconds(long ticks, long frequency) {
		return ticks * 1000000000d / frequency;
	}
}

/// <summary>
/// Module and thread details of a session; nothing in the model reads them yet.
/// </summary>
public class ModuleData {
}

public class ThreadData {
}
}
