namespace App.Filters {

/// <summary>
/// Progress counters of a filter walk: work done so far, work done at the last report, and the
/// estimated total.
/// </summary>
public struct TimingCounters {
	public uint ExclusiveTicks;
	public uint InclusiveTicks;
	public uint SampleCount;
}
}
